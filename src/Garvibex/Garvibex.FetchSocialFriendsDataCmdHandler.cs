/*
 * On a successful social-friends reply, passes cmd.FriendsData to UserInfoData.SetFriends, the
 * same setter FetchUserInfoHandler uses for its friend list. No event is fired, nothing is written
 * to file here, and failures are only logged.
 */
using SimpleJson;
using PelviRio;

namespace Garvibex
{
    public class FetchSocialFriendsDataCmdHandler : INetworkHandlerBase
    {
        public FetchSocialFriendsDataCmdHandler()
        {
        }

        public void Execute(JsonObject param)
        {
            FetchSocialFriendsDataCmd cmd = new FetchSocialFriendsDataCmd();
            ArchiveI ar = new ArchiveI(param);
            ar.DoSomething(cmd);

            if (cmd.code == CmdCode.RespondSuccess) {
                Singleton<UserDataManager>.Instance.UserInfoData.SetFriends(cmd.FriendsData);
            } else {
                GameDebug.LogError ("cmd:" + cmd.GetId () + ",receive error:" + cmd.code.ToString ());
            }
        }

        private static IProtocolMessageBase ProtocolMessage = new FetchSocialFriendsDataCmd();

        public IProtocolMessageBase GetProtocolMessage()
        {
            return ProtocolMessage;
        }

    }
}
