/*
 * Turns the reply to a friend search into a ReturnSearchInfoArg. It fires
 * FireReturnSearchInfoEvent with a null sender on both paths, so listeners always get an answer.
 */
using System;
using SimpleJson;
using PelviRio;

namespace Garvibex
{
    public class FetchFriendInfoHandler : INetworkHandlerBase
    {
        public FetchFriendInfoHandler()
        {
        }

        public void Execute(JsonObject param)
        {
            FetchFriendInfoCmd cmd = new FetchFriendInfoCmd ();
            ArchiveI ar = new ArchiveI (param);
            ar.DoSomething (cmd);

            ReturnSearchInfoArg arg = new ReturnSearchInfoArg ();

            if (cmd.code == CmdCode.RespondSuccess) {
                arg.Success = true;
                // A new FriendInfo is filled field by field from the command. On failure Info is
                // not assigned here, and only Success = false tells listeners to skip it.
                arg.Info = new FriendInfo();
                arg.Info.UDID = cmd.UDID;
                arg.Info.Name = cmd.Name;
                arg.Info.IconIndex = cmd.IconIndex;
                arg.Info.Progress = cmd.Progress;
                arg.Info.TotalStar = cmd.TotalStar;
                arg.Info.ActiveDate = cmd.ActiveDate;

            } else {
                GameDebug.LogError ("cmd:" + cmd.GetId () + ",receive error:" + cmd.code.ToString ());
                arg.Success = false;
            }
            Singleton<EventSystem>.Instance.FireReturnSearchInfoEvent(null,arg);
        }

        private static IProtocolMessageBase ProtocolMessage = new FetchFriendInfoCmd();

        public IProtocolMessageBase GetProtocolMessage()
        {
            return ProtocolMessage;
        }

    }
}
