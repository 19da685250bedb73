/*
 * Shows a leaderboard for one level with two tabs, friends and world, built as a grid of
 * RankItemData rows. InitPanel fixes the level and the user's score and resets to the friends tab.
 * ToggleClick switches tabs, and both paths end in RefreshGird. The score source is the wanted
 * pool, the weekly battle or the per-level score, chosen by the type of the level GameManager
 * currently holds. While a friend or world list is unavailable, the loading image shows over an
 * empty grid, and RefreshRankHandler rebuilds the grid once it fires for the same level and tab.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio.UI;
using PelviRio;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using System;

namespace Garvibex.UI
{
    public class RankPanel : UIPanelBase,IToggleManager
    {
        public UGUI_Gird m_Gird;
        public Text m_Score;
        public GameObject m_LoadingImage;
        public ToggleManager m_Toggle;
        private RankType m_SelectType = RankType.Friend;
        private int m_RankLevelid;
        private int m_MyScore;
        /// <summary>
        /// Guards RegistEvent so the handler is added only once.
        /// </summary>
        private bool m_Registed;

        void Start()
        {
            RegistEvent();
        }

        void OnDestroy()
        {
            UnRegistEvent();
        }

        private void RegistEvent()
        {
            if (!m_Registed)
            {
                m_Registed = true;
                Singleton<EventSystem>.Instance.RefreshRankHandler += RefreshRank;
            }
        }

        private void UnRegistEvent()
        {
            // The event system singleton may already be gone when the panel is destroyed, and then
            // the unsubscribe is skipped.
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.RefreshRankHandler -= RefreshRank;
            }
        }

        private void RefreshRank(object obj, RefreshRankArg arg)
        {
            // Events for another level or the other tab are ignored, so they cannot overwrite the
            // list being shown.
            if (arg.Levelid == m_RankLevelid && arg.type == m_SelectType)
            {
                RefreshGird();
            }
        }

        public void InitPanel(int levelid)
        {
            int myscore = RefreshMyScore(levelid);
            // Rebuilds only when the level or the user's score differs from the last call.
            // Reopening on the same level with the same score keeps the current grid and tab.
            if (m_RankLevelid != levelid || m_MyScore != myscore)
            {
                m_MyScore = myscore;
                m_RankLevelid = levelid;
                m_SelectType = RankType.Friend;
                RefreshGird();
                // Passes this panel as the toggle manager, so tab clicks come back through
                // ToggleClick.
                m_Toggle.Init(this, 1);
            }
        }

        /// <summary>
        /// Null or empty names leave the icons untouched. Otherwise each grid item is cast to
        /// RankItem and its target icon sprite is replaced; whether the icon is enabled does not
        /// change.
        /// </summary>
        public void SetRankItemsTargetIcon(string imgName)
        {
            if (string.IsNullOrEmpty(imgName))
            {
                return;
            }
            else
            {
                for (int i = 0; i < m_Gird.Items.Count; i++)
                {
                    RankItem item = (RankItem)m_Gird.Items[i];
                    if (item != null)
                    {
                        item.m_TargetIcon.sprite = SpriteUtility.GetSprite(imgName);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the user's score and also writes it to the score label. The level type comes
        /// from GameManager's current level, not from levelid, which is used only for the per-level
        /// score.
        /// </summary>
        public int RefreshMyScore(int levelid)
        {
            int score = 0;
            LevelType type = Singleton<GameManager>.Instance.CurrentLevelData.LevelType;
            if (type == LevelType.Wanted)
            {
                score = Singleton<UserDataManager>.Instance.UserInfoData.GetWantedScore(Singleton<GameManager>.Instance.CurrentLevelData.LevelPool);
            }
            else if(type == LevelType.WeekBattle)
            {
                score = Singleton<UserDataManager>.Instance.UserInfoData.WeekBattleWeekScore;
            }
            else
            {
                score = Singleton<UserDataManager>.Instance.UserLevelData.GetScoreByLevelid(levelid);
            }
            
            m_Score.text = score.ToString();
            return score;
        }

        /// <summary>
        /// Repeats the score lookup of RefreshMyScore, using the stored level id and leaving the
        /// label alone.
        /// </summary>
        public void RefreshGird()
        {
            int myscore = 0;
            LevelType type = Singleton<GameManager>.Instance.CurrentLevelData.LevelType;
            if (type == LevelType.Wanted)
            {
                myscore = Singleton<UserDataManager>.Instance.UserInfoData.GetWantedScore(Singleton<GameManager>.Instance.CurrentLevelData.LevelPool);
            }
            else if (type == LevelType.WeekBattle)
            {
                myscore = Singleton<UserDataManager>.Instance.UserInfoData.WeekBattleWeekScore;
            }
            else
            {
                myscore = Singleton<UserDataManager>.Instance.UserLevelData.GetScoreByLevelid(m_RankLevelid);
            }
            
            // The grid is emptied before branching, so a branch that ends on the loading image
            // leaves no rows.
            m_Gird.ClearData(true);
            m_Gird.ClearItem();
            m_LoadingImage.SetActive(false);
            if (m_SelectType == RankType.Friend)
            {
                // With no friends, the lookup is skipped and only the user's own row is shown, at
                // rank 1.
                if (Singleton<UserDataManager>.Instance.UserInfoData.GetFriendsUDID().Count > 0)
                {
                    List<FriendScore> scorelist = null;
                    if (type == LevelType.Wanted)
                    {
                        scorelist = Singleton<UserDataManager>.Instance.UserInfoData.GetFriendsWantedScore(Singleton<GameManager>.Instance.CurrentLevelData.LevelPool);
                    }
                    else if (type == LevelType.WeekBattle)
                    {
                        scorelist = Singleton<UserDataManager>.Instance.UserInfoData.GetFriendsWeekBattleScore();
                    }
                    else
                    {
                        scorelist = Singleton<UserDataManager>.Instance.UserInfoData.GetFriendsScore(m_RankLevelid);
                    }
                    
                    // A null list means the scores are not available yet; an empty list still
                    // builds a grid holding only the user's row.
                    if (scorelist == null)
                    {
                        RefreshLoadingImage();
                    }
                    else
                    {
                        m_LoadingImage.SetActive(false);
                        m_Gird.ClearData(true);
                        List<RankItemData> list = new List<RankItemData>();
                        list.Add(new RankItemData(myscore));
                        for (int i = 0; i < scorelist.Count; i++)
                        {
                            // Scores whose UDID has no matching friend info are dropped.
                            FriendInfo info = Singleton<UserDataManager>.Instance.UserInfoData.GetFriendInfoByUDID(scorelist[i].UDID);
                            if (info != null)
                            {
                                list.Add(new RankItemData(info, scorelist[i]));
                            }
                        }
                        // Sorting uses RankItemData.CompareTo, highest first, and ranks are the
                        // 1-based positions afterwards. For example, user 500 and friends 800 and
                        // 300 give rank 1 to 800, rank 2 to the user and rank 3 to 300. List.Sort
                        // is not stable, so equal scores may come out in any order.
                        list.Sort();
                        for (int i = 0; i < list.Count; i++)
                        {
                            list[i].SetRank(i + 1);
                            m_Gird.AddData(list[i]);
                        }
                        m_Gird.Validate();
                    }
                }
                else
                {
                    m_Gird.ClearData(true);
                    RankItemData mydata = new RankItemData(myscore);
                    mydata.SetRank(1);
                    m_Gird.AddData(mydata);
                    m_Gird.Validate();
                }
            }
            else if (m_SelectType == RankType.World)
            {
                List<UserScore> data = null;
                // Without network a message is shown and data stays null, so the loading image
                // shows as well.
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    Singleton<GameUIManager>.Instance.ShowMessage(StringType.Rank_NoNetWork);
                }
                else if (type == LevelType.Wanted)
                {
                    data = Singleton<UserDataManager>.Instance.UserInfoData.GetWantedRank(Singleton<GameManager>.Instance.CurrentLevelData.LevelPool);
                }
                else if(type == LevelType.WeekBattle)
                {
                    data = Singleton<UserDataManager>.Instance.UserInfoData.GetWeekBattleRank();
                }
                else
                {
                    data = Singleton<UserDataManager>.Instance.UserInfoData.GetRank(m_RankLevelid);
                }
                if (data == null)
                {
                    RefreshLoadingImage();
                }
                else
                {
                    m_LoadingImage.SetActive(false);
                    // The user's server entry is removed so the local score appears exactly once.
                    data.RemoveAll(s => (ObscuredString)s.UDID == Singleton<UserDataManager>.Instance.UserInfoData.UDID);
                    // Inserts the user before the first entry with a strictly lower score, which
                    // assumes the list is in descending order. Example: scores 900, 700 and 400
                    // with a user score of 700 put the user at index 2, rank 3, behind the equal
                    // 700.
                    if (data.Count > 0)
                    {
                        bool isInsert = false;
                        for (int i = 0; i < data.Count; i++)
                        {
                            if (myscore > int.Parse(data[i].Score))
                            {
                                UserScore msc = new UserScore();
                                msc.UDID = Singleton<UserDataManager>.Instance.UserInfoData.UDID;
                                msc.IconIndex = (int)Singleton<UserDataManager>.Instance.UserInfoData.IconIndex;
                                msc.Name = (string)(Singleton<UserDataManager>.Instance.UserInfoData.Name);
                                msc.Score = myscore.ToString();
                                data.Insert(i, msc);
                                isInsert = true;
                                break;
                            }
                        }
                        // If no entry scored lower, the user is appended only while the list holds
                        // fewer than 30 entries; with 30 or more the user gets no row.
                        if (!isInsert && data.Count < 30)
                        {
                            UserScore msc = new UserScore();
                            msc.UDID = Singleton<UserDataManager>.Instance.UserInfoData.UDID;
                            msc.IconIndex = (int)Singleton<UserDataManager>.Instance.UserInfoData.IconIndex;
                            msc.Name = (string)(Singleton<UserDataManager>.Instance.UserInfoData.Name);
                            msc.Score = myscore.ToString();
                            data.Add(msc);
                        }
                    }
                    else
                    {
                        // An empty world list still shows the user alone at rank 1.
                        UserScore msc = new UserScore();
                        msc.UDID = Singleton<UserDataManager>.Instance.UserInfoData.UDID;
                        msc.IconIndex = (int)Singleton<UserDataManager>.Instance.UserInfoData.IconIndex;
                        msc.Name = (string)(Singleton<UserDataManager>.Instance.UserInfoData.Name);
                        msc.Score = myscore.ToString();
                        data.Add(msc);
                    }
                    m_Gird.ClearData(true);
                    // Ranks follow list position, not any ranking sent by the server.
                    for (int i = 0; i < data.Count; i++)
                    {
                        RankItemData mydata = new RankItemData(data[i]);
                        mydata.SetRank(i + 1);
                        m_Gird.AddData(mydata);
                    }
                    m_Gird.Validate();
                }
            }
        }

        private void RefreshLoadingImage()
        {
            m_LoadingImage.SetActive(true);
        }

        public void ToggleClick(int index)
        {
            // The toggle index is cast straight to RankType, and only an actual change triggers a
            // rebuild.
            RankType type = (RankType)index;
            if (type != m_SelectType)
            {
                m_SelectType = type;
                RefreshGird();
            }
        }

        public void OnAddFriendButtonClick()
        {
            Singleton<GameUIManager>.Instance.OpenPanel<AddFriendPanel>(UIPanelType.AddFriendPanel);
        }
    }
}
