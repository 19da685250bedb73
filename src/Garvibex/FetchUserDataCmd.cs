/*
 * Requests saved user data by SocialUserID, DeviceID and an integer Force. The reply carries six
 * string content blocks, a RespondCode, and integer ServerProgress, ServerCoin and ServerCash
 * values. The six content field names match those that UploadAllUserDataCmd sends.
 */
using PelviRio;


namespace Garvibex
{
    public class FetchUserDataCmd : ProtocolMessage
    {
        public string SocialUserID;
        public string CharacterContent;
        public string CurrencyContent;
        public string InfoContent;
        public string LevelContent;
        public string NoticeContent;
        public string PackageContent;
        public int RespondCode;
        public int ServerProgress;
        public int ServerCoin;
        public int ServerCash;
        public string DeviceID;
        public int Force;

        public FetchUserDataCmd()
        {
            Id = "fetchuserdata";

            JSONKEY_REQUEST = "fetchuserdata_request";
            JSONKEY_RESPOND = "fetchuserdata_respond";
        }

        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("SocialUserID", ref SocialUserID);
                ar.DoSomething("DeviceID", ref DeviceID);
                ar.DoSomething("Force", ref Force);
            }
            else if (ar.IsReceiving())
            {
                // DeviceID and Force are read back first, so after a reply they hold the reply's
                // values instead of the ones sent. SocialUserID is not read and keeps its sent
                // value.
                ar.DoSomething("DeviceID", ref DeviceID);
                ar.DoSomething("Force", ref Force);
                ar.DoSomething("CharacterContent", ref CharacterContent);
                ar.DoSomething("CurrencyContent", ref CurrencyContent);
                ar.DoSomething("InfoContent", ref InfoContent);
                ar.DoSomething("LevelContent", ref LevelContent);
                ar.DoSomething("NoticeContent", ref NoticeContent);
                ar.DoSomething("PackageContent", ref PackageContent);
                ar.DoSomething("RespondCode", ref RespondCode);
                ar.DoSomething("ServerProgress", ref ServerProgress);
                ar.DoSomething("ServerCoin", ref ServerCoin);
                ar.DoSomething("ServerCash", ref ServerCash);
            }
        }
    }
}
