/*
 * Handles the reply to an add-friend request. The JSON payload and a new AddFriendCmd both go to
 * ArchiveI.DoSomething, and then the command's code decides the branch.
 */
using SimpleJson;
using PelviRio;

namespace Garvibex
{
    public class AddFriendHandler : INetworkHandlerBase
    {
        public AddFriendHandler()
        {
        }

        public void Execute(JsonObject param)
        {
            AddFriendCmd cmd = new AddFriendCmd ();
            ArchiveI ar = new ArchiveI (param);
            ar.DoSomething (cmd);

            if (cmd.code == CmdCode.RespondSuccess) {
                // A success reply with an empty UDID means the friend is already on the list, so
                // it is only logged. Otherwise the whole command goes to RefreshFriendInfo.
                if(!string.IsNullOrEmpty(cmd.UDID))
                {
                    Singleton<UserDataManager>.Instance.UserInfoData.RefreshFriendInfo(cmd);
                }
                else
                {
                    GameDebug.Log("already had this friend");
                }

            } else {
                GameDebug.LogError ("cmd:" + cmd.GetId () + ",receive error:" + cmd.code.ToString ());
            }
        }

        private static IProtocolMessageBase ProtocolMessage = new AddFriendCmd();

        public IProtocolMessageBase GetProtocolMessage()
        {
            return ProtocolMessage;
        }

    }
}
