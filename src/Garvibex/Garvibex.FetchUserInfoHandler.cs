/*
 * Applies the reply that refreshes the user's profile. On success it copies the name and icon and
 * replaces the friend list. It turns incoming friend messages, bonuses and a level reset into
 * notice-box entries, then saves and asks the server to delete the delivered messages. Every
 * success also saves the info data, runs FetSystemNotice and resets GameManager's user-info timer.
 * A failure code is only logged.
 */
using SimpleJson;
using PelviRio;

namespace Garvibex
{
    public class FetchUserInfoHandler : INetworkHandlerBase
    {
        public FetchUserInfoHandler()
        {
        }

        public void Execute(JsonObject param)
        {
            FetchUserInfoCmd cmd = new FetchUserInfoCmd ();
            ArchiveI ar = new ArchiveI (param);
            ar.DoSomething (cmd);

            if (cmd.code == CmdCode.RespondSuccess) {

                Singleton<UserDataManager>.Instance.UserInfoData.Name = cmd.Name;
                Singleton<UserDataManager>.Instance.UserInfoData.IconIndex = cmd.IconIndex;

                // SetFriends runs before the message loop, so IsFriendMax and IsFriend below see
                // the friend list from this reply.
                Singleton<UserDataManager>.Instance.UserInfoData.SetFriends(cmd.Friends); 
                bool needsave = false;
                if(cmd.FriendsMessage.Count > 0)
                {
                    for(int i = 0; i < cmd.FriendsMessage.Count; ++i)
                    {
                        FriendsMessageData data = cmd.FriendsMessage[i];
                        NoticeType type = NoticeType.None;
                        // NoticeType arrives as a string and is matched against the enum names. A
                        // string that matches none leaves type at None, and the message is
                        // dropped.
                        if(data.NoticeType == NoticeType.AddFriendNotice.ToString())
                        {
                            type = NoticeType.AddFriendNotice;
                            // A friend request is dropped when the friend list is full, when the
                            // sender is already a friend, or when a request from the same sender
                            // is already in the notice box.
                            if(Singleton<UserDataManager>.Instance.UserInfoData.IsFriendMax())
                            {
                                continue;
                            }
                            if(Singleton<UserDataManager>.Instance.UserInfoData.IsFriend(data.FromUDID))
                            {
                                continue;
                            }
                            if(Singleton<UserDataManager>.Instance.UserNoticeBoxData.HadSameTypeNotice(NoticeType.AddFriendNotice, data.FromUDID))
                            {
                                continue;
                            }
                        }else if(data.NoticeType == NoticeType.SendEnergyNotice.ToString())
                        {
                            type = NoticeType.SendEnergyNotice;
                            // An energy gift is dropped if the same sender already has one waiting
                            // or if IsHadEnoughEnergyNotice returns true.
                            if(Singleton<UserDataManager>.Instance.UserNoticeBoxData.HadSameTypeNotice(NoticeType.SendEnergyNotice, data.FromUDID) 
                                || Singleton<UserDataManager>.Instance.UserNoticeBoxData.IsHadEnoughEnergyNotice())
                            {
                                continue;
                            }
                        }else if(data.NoticeType == NoticeType.RequestEnergyNotice.ToString())
                        {
                            type = NoticeType.RequestEnergyNotice;
                            if(Singleton<UserDataManager>.Instance.UserNoticeBoxData.HadSameTypeNotice(NoticeType.RequestEnergyNotice, data.FromUDID))
                            {
                                continue;
                            }
                        }else if(data.NoticeType == NoticeType.RequestUnLockNotice.ToString())
                        {
                            // Unlock requests are added with no duplicate check.
                            type = NoticeType.RequestUnLockNotice;
                        }else if(data.NoticeType == NoticeType.RespondUnLockNotice.ToString())                        {
                            type = NoticeType.RespondUnLockNotice;
                            // An unlock response is kept only if NoticeArg is above the unlocked
                            // level. With UnLockLevelId 12, a NoticeArg of 10 or 12 is dropped and
                            // 15 is added.
                            if(Singleton<UserDataManager>.Instance.UserLevelData.UnLockLevelId >= data.NoticeArg)
                            {
                                continue;
                            }
                        }
                        if(type != NoticeType.None)
                        {
                            UserNoticeData noticedata = new UserNoticeData(type, data.FromUDID, data.FromName, data.FromIconIndex, data.FromProgress, data.NoticeArg);
                            Singleton<UserDataManager>.Instance.UserNoticeBoxData.AddNotice(noticedata);
                        }
                        
                    }
                    // needsave is set whenever the reply had any messages, even if every one was
                    // skipped, so the delete request still goes out.
                    needsave = true;

                    // The notice-box refresh fires once after the loop, with a null argument.
                    Singleton<EventSystem>.Instance.FireRefreshNoticeBoxEvent(this,null);
                }

                if(cmd.Bonus.Count > 0){
                    needsave = true;

                    for(int i = 0; i< cmd.Bonus.Count; i++){
                        BonusData data = cmd.Bonus[i];
                        // Each bonus becomes a notice with no duplicate check.
                        UserNoticeData noticedata = new UserNoticeData(data.Title, data.Content,data.Attachment);
                        Singleton<UserDataManager>.Instance.UserNoticeBoxData.AddNotice(noticedata);
                    }
                }

                // A ResetLevel of 0 or below adds nothing; any positive value adds one notice
                // built from it.
                if(cmd.ResetLevel > 0){
                    needsave = true;

                    UserNoticeData noticedata = new UserNoticeData(cmd.ResetLevel);
                    Singleton<UserDataManager>.Instance.UserNoticeBoxData.AddNotice(noticedata);
                }

                if(needsave == true)
                {
                    // The notice box is written to file before DelFriendsMessageCmd is sent, so
                    // the messages are stored locally before the server is asked to remove them.
                    // That command's reply is decoded by DelFriendsMessageHandler.
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.NoticeBoxData);

                    DelFriendsMessageCmd delcmd = new DelFriendsMessageCmd();
                    delcmd.UDID = (string)Singleton<UserDataManager>.Instance.UserInfoData.UDID;
                    NetworkManager.Instance.Send(delcmd);
                }

                Singleton<UserDataManager>.Instance.WriterToFile (UserDataType.InfoData);
                Singleton<UserDataManager>.Instance.UserNoticeBoxData.FetSystemNotice();
                Singleton<GameManager>.Instance.ResetUserInfoTimer();


            } else {
                GameDebug.LogError ("cmd:" + cmd.GetId () + ",receive error:" + cmd.code.ToString ());
            }
        }

        private static IProtocolMessageBase ProtocolMessage = new FetchUserInfoCmd();

        public IProtocolMessageBase GetProtocolMessage()
        {
            return ProtocolMessage;
        }

    }
}
