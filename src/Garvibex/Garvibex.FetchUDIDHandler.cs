/*
 * Handles the reply that assigns this user's UDID, which is accepted only while none is stored
 * locally. Friend notices are then cleared, the UDID is saved to the info file, and follow-up
 * requests for user info and recommended friends are sent with it. Platform and analytics hooks
 * run after that. A reply that arrives once a UDID already exists is logged as an error and
 * changes nothing.
 */
using SimpleJson;
using PelviRio;

namespace Garvibex
{
    public class FetchUDIDHandler : INetworkHandlerBase
    {
        public FetchUDIDHandler()
        {
        }

        public void Execute(JsonObject param)
        {
            FetchUDIDCmd cmd = new FetchUDIDCmd ();
            ArchiveI ar = new ArchiveI (param);
            ar.DoSomething (cmd);

            if (cmd.code == CmdCode.RespondSuccess) {

                if(string.IsNullOrEmpty((string)Singleton<UserDataManager>.Instance.UserInfoData.UDID))
                {
                    Singleton<UserDataManager>.Instance.UserNoticeBoxData.ClearFriendsNotice();
                    Singleton<UserDataManager>.Instance.UserInfoData.UDID = cmd.UDID;
                    UnityEngine.Debug.Log("set udid:"+cmd.UDID);
                    // The info file is written before the follow-up commands go out, so the stored
                    // UDID persists even if their replies never arrive.
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);

                    FetchUserInfoCmd fetchcmd = new FetchUserInfoCmd();
                    // Both follow-up commands read the UDID back from UserInfoData, so they carry
                    // the value just taken from cmd.UDID. Their replies are the command types that
                    // FetchUserInfoHandler and FetchRecommendFriendHandler decode.
                    fetchcmd.UDID = (string)Singleton<UserDataManager>.Instance.UserInfoData.UDID;
                    fetchcmd.ChannelId = string.Empty;
                    fetchcmd.ExtraStr = Singleton<PlatFormManager>.Instance.GetSDKExtra();
                    fetchcmd.ChannelInt = Singleton<PlatFormManager>.Instance.GetChannelType();
                    NetworkManager.Instance.Send(fetchcmd);

                    FetchRecommendFriendCmd frf = new FetchRecommendFriendCmd();
                    frf.UDID = (string)Singleton<UserDataManager>.Instance.UserInfoData.UDID;
                    NetworkManager.Instance.Send(frf);

                    Singleton<PlatFormManager>.Instance.ReportCreatUDID();
                    Singleton<PlatFormManager>.Instance.AddFriendWhenGetUdid();
                    Singleton<PlatFormManager>.Instance.DelayLoginEnd();
                    if(LevelManager.Instance.CurrentLevel != Level.Invalid)
                    {
                        Singleton<GameAnalysisManager>.Instance.SetUserId();
                    }
                }else{
                    GameDebug.LogError("cmd fetch udid respondsuccess,but there is already had udid!!!");
                }
            } else {
                GameDebug.LogError ("cmd:" + cmd.GetId () + ",receive error:" + cmd.code.ToString ());
            }
        }

        private static IProtocolMessageBase ProtocolMessage = new FetchUDIDCmd();

        public IProtocolMessageBase GetProtocolMessage()
        {
            return ProtocolMessage;
        }

    }
}
