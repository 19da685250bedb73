/*
 * Handles replies to recommended-friend requests, including the one FetchUDIDHandler sends right
 * after a UDID is first stored. On success cmd.Friends goes straight to
 * UserInfoData.SetRecommendFriend, no event is fired, and failures are only logged.
 */
using SimpleJson;
using PelviRio;

namespace Garvibex
{
    public class FetchRecommendFriendHandler : INetworkHandlerBase
    {
        public FetchRecommendFriendHandler()
        {
        }

        public void Execute(JsonObject param)
        {
            FetchRecommendFriendCmd cmd = new FetchRecommendFriendCmd ();
            ArchiveI ar = new ArchiveI (param);
            ar.DoSomething (cmd);

            if (cmd.code == CmdCode.RespondSuccess) {
                Singleton<UserDataManager>.Instance.UserInfoData.SetRecommendFriend(cmd.Friends);
            } else {
                GameDebug.LogError ("cmd:" + cmd.GetId () + ",receive error:" + cmd.code.ToString ());
            }
        }

        /// <summary>
        /// Each handler type shares one static instance.
        /// </summary>
        private static IProtocolMessageBase ProtocolMessage = new FetchRecommendFriendCmd();

        public IProtocolMessageBase GetProtocolMessage()
        {
            return ProtocolMessage;
        }

    }
}
