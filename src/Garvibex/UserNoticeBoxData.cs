/*
 * Keeps the player's notice inbox: a system list, a friend list, a single game notice with an
 * optional picture, a weekly battle notice, a friend message id counter and the time the game
 * notice was last shown. ReadFromFile rebuilds this state from JSON and drops entries whose time
 * has run out. WriteToFile stores it back under the same keys. AddNotice, ReadNotice and
 * DelMessage route notices by NoticeType into one of the two lists and refresh the matching UI
 * new-mask. The game notice picture lives as a file under the persistent data path, written by
 * SetGameNotice and reloaded by ReadFromFile.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using PelviRio;
using Garvibex.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJson;

namespace Garvibex
{
    public class UserNoticeBoxData : IUserData
    {
        private List<UserNoticeData> m_SystemBox = new List<UserNoticeData>();
        private List<UserNoticeData> m_FriendBox = new List<UserNoticeData>();
        private UserNoticeData m_GameNotice;
        private Sprite m_GameNoticePic;
        private UserNoticeData m_WeekBattleNotice;
        /// <summary>
        /// Last id handed out by GetFriendsMessageId; it is saved, so ids keep counting across
        /// sessions.
        /// </summary>
        private ObscuredInt m_FriendIdIndex = 0;
        /// <summary>
        /// Empty means the current game notice has not been shown since it was set, which
        /// GetGameNotice treats as due.
        /// </summary>
        private ObscuredString m_LastShowGameNoticeTime = string.Empty;
        /// <summary>
        /// Cap on entries per list, enforced only when AddNotice inserts.
        /// </summary>
        private int m_MaxBoxCount = 100;

        /// <summary>
        /// JSON keys of the saved inbox; ReadFromFile and WriteToFile must use the same strings.
        /// </summary>
        private static readonly ObscuredString SYSTEMKEY = "systembox";
        private static readonly ObscuredString FRIENDKEY = "friendbox";
        private static readonly ObscuredString GAMENOTICEKEY = "game";
        private static readonly ObscuredString WEEKBATTLENOTICEKEY = "weekbattle";
        private static readonly ObscuredString FRIENDIDINDEXKEY = "friendidindex";
        private static readonly ObscuredString LASTSHOWGAMENOTICETIMEKEY = "gametime";

        public int Progress
        {
            get
            {
                // Total count of system and friend notices; the game and weekly notices are not
                // counted.
                return m_SystemBox.Count + m_FriendBox.Count;
            }
        }

        public bool ReadFromFile(JsonObject data)
        {
            // ClearData empties both lists and resets the id counter; the game notice, weekly
            // notice and last-shown time are replaced only when their keys are read below.
            ClearData();
            object systemdata = null;
            object frienddata = null;
            data.TryGetValue(SYSTEMKEY, out systemdata);
            data.TryGetValue(FRIENDKEY, out frienddata);
            JsonUtility.TryGetInt(data, FRIENDIDINDEXKEY, out m_FriendIdIndex);
            JsonUtility.TryGetString(data, LASTSHOWGAMENOTICETIMEKEY, out m_LastShowGameNoticeTime);
            if (systemdata != null)
            {
                List<object> list = (List<object>)systemdata;
                if (list != null)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        JsonObject jsondata = (JsonObject)list[i];
                        UserNoticeData noticedata = new UserNoticeData();
                        noticedata.ReadFromFile(jsondata);
                        // Each notice's expiry stamp is turned into time left. Only notices with
                        // positive time left are kept, and that time is cached in InvalidTime.
                        TimeSpan invalidtime = Singleton<TimeManager>.Instance.GetLeftTime(noticedata.NoticeInvalidTimeStamp);
                        if (invalidtime.TotalHours > 0)
                        {
                            noticedata.InvalidTime = invalidtime;
                            m_SystemBox.Add(noticedata);
                        }
                    }
                }
            }
            if (frienddata != null)
            {
                List<object> list = (List<object>)frienddata;
                if (list != null)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        JsonObject jsondata = (JsonObject)list[i];
                        UserNoticeData noticedata = new UserNoticeData();
                        noticedata.ReadFromFile(jsondata);
                        TimeSpan invalidtime = Singleton<TimeManager>.Instance.GetLeftTime(noticedata.NoticeInvalidTimeStamp);
                        if (invalidtime.TotalHours > 0)
                        {
                            noticedata.InvalidTime = invalidtime;
                            m_FriendBox.Add(noticedata);
                        }
                    }
                }
            }

            object gamenotice = null;
            data.TryGetValue(GAMENOTICEKEY, out gamenotice);
            if (gamenotice != null)
            {
                m_GameNotice = new UserNoticeData();
                m_GameNotice.ReadFromFile((JsonObject)gamenotice);
                TimeSpan invalidtime = Singleton<TimeManager>.Instance.GetLeftTime(m_GameNotice.NoticeInvalidTimeStamp);
                // An expired game notice is discarded; an unexpired one with a picture also needs
                // its image file to load, or it is discarded too.
                if (invalidtime.TotalHours <= 0)
                {
                    m_GameNotice = null;
                }
                else if (m_GameNotice.HadPic)
                {
                    // Path is PersistentDataPath plus "/not-" plus the notice id, the same file
                    // SetGameNotice wrote.
                    string picpath = GetNoticePicPath(m_GameNotice.NoticeId);
                    m_GameNoticePic = GameUtility.GetSpriteFromPath(picpath);
                    if (m_GameNoticePic == null)
                    {
                        GameDebug.Log("get pic from file, but is null");
                        m_GameNotice = null;
                    }
                }
            }

            object weeknotice = null;
            data.TryGetValue(WEEKBATTLENOTICEKEY, out weeknotice);
            if (weeknotice != null)
            {
                m_WeekBattleNotice = new UserNoticeData();
                m_WeekBattleNotice.ReadFromFile((JsonObject)weeknotice);
                TimeSpan invalidtime = Singleton<TimeManager>.Instance.GetLeftTime(m_WeekBattleNotice.NoticeInvalidTimeStamp);
                // The weekly notice is dropped once its remaining time is zero or negative.
                if (invalidtime.TotalSeconds <= 0)
                {
                    m_WeekBattleNotice = null;
                }
            }
            return true;
        }

        public void WriteToFile(JsonObject data)
        {
            JsonArray systemarray = new JsonArray();
            foreach (var notice in m_SystemBox)
            {
                JsonObject jsondata = new JsonObject();
                notice.WriteToFile(jsondata);
                systemarray.Add(jsondata);
            }
            data.Add(SYSTEMKEY.ToString(), systemarray);

            JsonArray friendarray = new JsonArray();
            foreach (var notice in m_FriendBox)
            {
                JsonObject jsondata = new JsonObject();
                notice.WriteToFile(jsondata);
                friendarray.Add(jsondata);
            }
            data.Add(FRIENDKEY.ToString(), friendarray);
            data.Add(FRIENDIDINDEXKEY.ToString(), (int)m_FriendIdIndex);
            data.Add(LASTSHOWGAMENOTICETIMEKEY.ToString(), (string)m_LastShowGameNoticeTime);

            // Absent game or weekly notices are simply not written, so ReadFromFile sees no key
            // and leaves that notice unset.
            if (m_GameNotice != null)
            {
                data.Add(GAMENOTICEKEY.ToString(), JsonUtility.AddTToJsonObject(m_GameNotice));
            }
            if (m_WeekBattleNotice != null)
            {
                data.Add(WEEKBATTLENOTICEKEY.ToString(), JsonUtility.AddTToJsonObject(m_WeekBattleNotice));
            }

        }

        public void ClearData()
        {
            m_SystemBox.Clear();
            m_FriendBox.Clear();
            m_FriendIdIndex = 0;
        }

        public void SetDefaultValue()
        {

        }

        public List<UserNoticeData> GetDataByType(NoticeType type)
        {
            // Returns a new list holding the entries, so callers can change it without touching
            // the stored box; any other type yields an empty list.
            List<UserNoticeData> list = new List<UserNoticeData>();
            if (type == NoticeType.SystemNotice)
            {
                list.AddRange(m_SystemBox);
            }
            else if (type == NoticeType.FriendsNotice)
            {
                list.AddRange(m_FriendBox);
            }
            return list;
        }

        public void ClearFriendsNotice()
        {
            m_FriendBox.Clear();
        }

        public void AddNotice(UserNoticeData data)
        {
            bool isSystem = false;
            List<UserNoticeData> list = new List<UserNoticeData>();
            // System, bonus and level-reset notices go to the system box, and the five friend
            // interaction types go to the friend box. Any other type ends in a fresh local list
            // that is not stored, and it triggers a friend mask refresh.
            if (data.NoticeType == NoticeType.SystemNotice || data.NoticeType == NoticeType.BonusNotice
                || data.NoticeType == NoticeType.ResetLevelNotice)
            {
                isSystem = true;
                list = m_SystemBox;
            }
            else if (data.NoticeType == NoticeType.SendEnergyNotice || data.NoticeType == NoticeType.AddFriendNotice
                || data.NoticeType == NoticeType.RequestUnLockNotice || data.NoticeType == NoticeType.RequestEnergyNotice
                || data.NoticeType == NoticeType.RespondUnLockNotice)
            {
                list = m_FriendBox;
            }

            // A notice whose id is already in the box is ignored, with no insert and no mask
            // refresh.
            if (!list.Exists(s => { return s.NoticeId == data.NoticeId ? true : false; }))
            {
                if (list.Count >= m_MaxBoxCount)
                {
                    // With exactly 100 entries the loop runs once and removes the last entry, so
                    // after the front insert the box holds 100 again.
                    for (int i = 0; i <= list.Count - m_MaxBoxCount; ++i)
                    {
                        list.RemoveAt(list.Count - 1);
                    }
                }
                // Newest notices go at index 0, which is why trimming removes from the end.
                list.Insert(0, data);
                if (isSystem)
                {
                    GameUIManager.Instance.RefreshNewMask(NewMaskType.SystemNotice, NewMaskShowType.PointMask);
                }
                else
                {
                    GameUIManager.Instance.RefreshNewMask(NewMaskType.FriendNotice, NewMaskShowType.PointMask);
                }
            }
        }

        public void SetGameNotice(UserNoticeData data, string NoticePicData)
        {
            // The picture arrives as Base64 text; Convert.FromBase64String throws FormatException
            // on malformed input.
            if (!string.IsNullOrEmpty(NoticePicData))
            {
                //解析Base64文件
                byte[] picbytes = Convert.FromBase64String(NoticePicData);
                m_GameNoticePic = GameUtility.GetSpriteFromBytes(picbytes);
                if (m_GameNoticePic != null)
                {
                    // Only when a sprite can be built is the notice made current and the
                    // last-shown time reset, so the next GetGameNotice shows it. The raw bytes are
                    // saved to the file that ReadFromFile reloads. If the sprite fails, the
                    // previous game notice stays.
                    data.HadPic = true;
                    m_GameNotice = data;
                    m_LastShowGameNoticeTime = string.Empty;
                    string picpath = GetNoticePicPath(data.NoticeId);
                    File.WriteAllBytes(picpath, picbytes);

                }
                else
                {
                    GameDebug.Log("the notice had pic but con't create sprite! id:" + data.NoticeId);
                }
            }
            else if (!string.IsNullOrEmpty(data.NoticeInfo))
            {
                //没有图片则作为文本处理
                GameDebug.Log("notice pic is null");
                // With no picture but some text, the notice becomes a text-only game notice; with
                // neither, nothing changes.
                m_GameNotice = data;
                m_LastShowGameNoticeTime = string.Empty;
            }
        }

        public UserNoticeData GetGameNotice(bool force)
        {
            UserNoticeData noticedata = null;
            if (m_GameNotice != null)
            {
                // Returns the notice only while it is unexpired and due. It is due when it was
                // never shown since set, when force is passed, or when more than 12 hours have
                // passed since it was last shown. Each time it is returned, the new stamp is saved
                // at once.
                TimeSpan sub = Singleton<TimeManager>.Instance.GetLeftTime(m_GameNotice.NoticeInvalidTimeStamp);
                if (sub.TotalHours > 0)
                {
                    if (string.IsNullOrEmpty(m_LastShowGameNoticeTime) || force)
                    {
                        noticedata = m_GameNotice;
                        m_LastShowGameNoticeTime = Singleton<TimeManager>.Instance.GetTimeNowStamp();
                        Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.NoticeBoxData);
                    }
                    else
                    {
                        TimeSpan lastspan = Singleton<TimeManager>.Instance.GetLeftTime(m_LastShowGameNoticeTime);
                        // Negating the time left until the last-shown stamp gives hours elapsed.
                        // For example, shown 13 hours ago gives -13 left and 13 elapsed, which is
                        // over 12, so it shows again.
                        double hour = -lastspan.TotalHours;
                        if (hour > 12f)
                        {
                            noticedata = m_GameNotice;
                            m_LastShowGameNoticeTime = Singleton<TimeManager>.Instance.GetTimeNowStamp();
                            Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.NoticeBoxData);
                        }
                    }
                }
            }
            return noticedata;
        }

        public Sprite GetGameNoticePic()
        {
            return m_GameNoticePic;
        }

        private string GetNoticePicPath(string noticeid)
        {
            return string.Format("{0}/not-{1}", Singleton<AssetManager>.Instance.PersistentDataPath,
                noticeid);
        }

        public bool HadGameNotice()
        {
            return m_GameNotice == null ? false : true;
        }

        public List<UserItemData> GetAttachMent(UserNoticeData data)
        {
            List<UserItemData> attachment = new List<UserItemData>();
            if (data != null)
            {
                List<UserNoticeData> list = new List<UserNoticeData>();
                // Only system and bonus notices are searched; for any other type the list stays
                // empty and nothing is returned.
                if (data.NoticeType == NoticeType.SystemNotice || data.NoticeType == NoticeType.BonusNotice)
                {
                    list = m_SystemBox;
                }
                for (int i = 0; i < list.Count; ++i)
                {
                    if (list[i].NoticeId == data.NoticeId)
                    {
                        // The attachments are moved out and the stored list is cleared, so a
                        // second call for the same notice returns an empty list.
                        attachment.AddRange(list[i].AttachMent);
                        list[i].AttachMent.Clear();
                        break;
                    }
                }
            }
            return attachment;
        }

        public void ReadNotice(UserNoticeData data)
        {
            if (data != null)
            {
                bool isSystem = false;
                List<UserNoticeData> list = new List<UserNoticeData>();
                if (data.NoticeType == NoticeType.SystemNotice || data.NoticeType == NoticeType.BonusNotice
                    || data.NoticeType == NoticeType.ResetLevelNotice)
                {
                    isSystem = true;
                    list = m_SystemBox;
                }
                else if (data.NoticeType == NoticeType.AddFriendNotice || data.NoticeType == NoticeType.RequestEnergyNotice
                    || data.NoticeType == NoticeType.RequestUnLockNotice || data.NoticeType == NoticeType.RespondUnLockNotice
                    || data.NoticeType == NoticeType.SendEnergyNotice)
                {
                    list = m_FriendBox;
                }

                // Marks the first entry with a matching id as read, then refreshes the mask for
                // that box even if no entry matched.
                for (int i = 0; i < list.Count; ++i)
                {
                    if (list[i].NoticeId == data.NoticeId)
                    {
                        list[i].IsRead = true;
                        break;
                    }
                }

                if (isSystem)
                {
                    GameUIManager.Instance.RefreshNewMask(NewMaskType.SystemNotice);
                }
                else
                {
                    GameUIManager.Instance.RefreshNewMask(NewMaskType.FriendNotice);
                }
            }
        }

        public int GetFriendsMessageId()
        {
            // Increments before returning, so the first id after ClearData is 1.
            m_FriendIdIndex++;
            return (int)m_FriendIdIndex;
        }

        public bool DelMessage(string noticeId)
        {
            bool result = false;
            bool issystem = false;
            // The friend box is searched first and the system box only if no friend entry matched.
            // The friend mask is refreshed when the id is found in neither.
            for (int i = 0; i < m_FriendBox.Count; ++i)
            {
                if (m_FriendBox[i].NoticeId == noticeId)
                {
                    result = true;
                    m_FriendBox.RemoveAt(i);
                    break;
                }
            }
            if (!result)
            {
                for (int i = 0; i < m_SystemBox.Count; ++i)
                {
                    if (m_SystemBox[i].NoticeId == noticeId)
                    {
                        result = true;
                        issystem = true;
                        m_SystemBox.RemoveAt(i);
                        break;
                    }
                }
            }
            if (issystem)
            {
                GameUIManager.Instance.RefreshNewMask(NewMaskType.SystemNotice);
            }
            else
            {
                GameUIManager.Instance.RefreshNewMask(NewMaskType.FriendNotice);
            }
            return result;
        }

        public bool HadNewSystemNotice()
        {
            bool result = false;
            for (int i = 0; i < m_SystemBox.Count; ++i)
            {
                if (!m_SystemBox[i].IsRead)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        public bool HadNewFriendNotice()
        {
            bool result = false;
            for (int i = 0; i < m_FriendBox.Count; ++i)
            {
                // Send-energy notices count as new whenever the player has received less energy
                // today than the daily maximum, whether read or not; other friend notices count
                // only while unread.
                if (m_FriendBox[i].NoticeType == NoticeType.SendEnergyNotice)
                {
                    if (Singleton<UserDataManager>.Instance.UserInfoData.HadGetEnergyCount < Singleton<UserDataManager>.Instance.UserInfoData.MaxGetEnergyOnDay)
                    {
                        result = true;
                        break;
                    }
                }
                else if (!m_FriendBox[i].IsRead)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        public void FetSystemNotice()
        {
            if (Singleton<UserDataManager>.Instance.UserInfoData.HadUDID())
            {
                // Sent only when the player has a UDID. It carries the level progress, language,
                // channel and last notice id so the server can pick which notices to return.
                NetworkManager.Instance.Send(
                     new FetchNoticeCmd()
                     {
                         UDID = Singleton<UserDataManager>.Instance.UserInfoData.UDID,
                         Version = BuildUtility.GetGameVersion(),
                         progress = Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex,
                         Debug = "0",
                         Lang = GameUtility.GetLanguageString(),
                         ChannelId = PlatFormManager.Instance.GetChannelType(),
                         LastNoticeID = Singleton<UserDataManager>.Instance.UserCurrencyData.LastNoticeId
                     });
            }
        }

        public bool HadSameTypeNotice(NoticeType type, string fromUDID)
        {
            bool result = false;
            // Checks only the friend box for a notice of the given type from the same sender.
            for (int i = 0; i < m_FriendBox.Count; ++i)
            {
                if (m_FriendBox[i].NoticeType == type && m_FriendBox[i].FromUDID == fromUDID)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        public bool IsHadEnoughEnergyNotice()
        {
            bool result = false;
            int count = 0;
            for (int i = 0; i < m_FriendBox.Count; ++i)
            {
                if (m_FriendBox[i].NoticeType == NoticeType.SendEnergyNotice)
                {
                    count++;
                }
            }
            // Energy already received today plus pending send-energy notices is compared with the
            // daily maximum. For example, 3 received plus 2 pending against a maximum of 5 gives
            // true.
            if (Singleton<UserDataManager>.Instance.UserInfoData.HadGetEnergyCount + count
                >= Singleton<UserDataManager>.Instance.UserInfoData.MaxGetEnergyOnDay)
            {
                result = true;
            }
            return result;
        }


    }
}
