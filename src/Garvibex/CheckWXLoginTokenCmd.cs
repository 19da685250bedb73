/*
 * Sends LoginCode, RefreshToken and ChannelId. The reply fills CheckCode, SocialUDID, NickName and
 * HeadImgUrl, and it also fills RefreshToken again.
 */
using PelviRio;

namespace Garvibex
{
    public class CheckWXLoginTokenCmd : ProtocolMessage
    {
        public string LoginCode;
        public string RefreshToken;
        public int ChannelId;
        public string CheckCode;
        public string SocialUDID;
        public string NickName;
        public string HeadImgUrl;

        public CheckWXLoginTokenCmd()
        {
            Id = "checkwxtoken";

            JSONKEY_REQUEST = "checkwxtoken_request";
            JSONKEY_RESPOND = "checkwxtoken_respond";
        }

        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("LoginCode", ref LoginCode);
                ar.DoSomething("RefreshToken", ref RefreshToken);
                ar.DoSomething("ChannelId", ref ChannelId);
            }
            else if (ar.IsReceiving())
            {
                ar.DoSomething("CheckCode", ref CheckCode);
                ar.DoSomething("SocialUDID", ref SocialUDID);
                ar.DoSomething("NickName", ref NickName);
                ar.DoSomething("HeadImgUrl", ref HeadImgUrl);
                // RefreshToken is the only field handled in both directions. The value read here
                // overwrites the one that was sent, so after a reply the object holds the reply's
                // token.
                ar.DoSomething("RefreshToken", ref RefreshToken);
            }
        }

    }
}
