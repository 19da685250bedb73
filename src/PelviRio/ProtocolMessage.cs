namespace PelviRio
{
    /// <summary>
    /// Base of every network command (…Cmd). A subclass sets Id (and the other settings) in its constructor
    /// and overrides Serialize, calling base.Serialize(ar) first.
    /// On the wire a request carries "id" and a reply carries "code" (see NetworkManager).
    /// </summary>
    public class ProtocolMessage : IProtocolMessageBase, ISerializable
    {
        // Command id: the last part of the URL path and the key the handler is registered under.
        public string Id;
        // Keys of the request/reply in the old envelope; kept for reference, the wire format does not use them.
        public string JSONKEY_REQUEST;
        public string JSONKEY_RESPOND;
        // False: a second Send of the same id is dropped while the first is still waiting to be sent or answered.
        public bool CanSendMulti;
        // Which server URL the request goes to.
        public ServerType Server = ServerType.Game;
        // Every command is sent as JSON (there is no protobuf codec); BI commands say so explicitly.
        public CmdSendType SendType = CmdSendType.Protobuf;
        // Result of the request, read from the reply's "code" (or set by NetworkManager when the request failed).
        public CmdCode code = CmdCode.None;

        public string GetId()
        {
            return Id;
        }

        /// <summary>
        /// Only one branch runs. Sending writes the command's "id", receiving reads the reply's
        /// "code". Subclasses call this first, so those keys are handled before their own fields.
        /// </summary>
        public virtual void Serialize(IArchive ar)
        {
            if (ar.IsSending())
            {
                ar.DoSomething("id", ref Id);
            }
            else if (ar.IsReceiving())
            {
                // The archive reads into an int, so the enum goes through a local and is cast
                // back. When sending, code is never written.
                int value = (int)code;
                ar.DoSomething("code", ref value);
                code = (CmdCode)value;
            }
        }
    }
}
