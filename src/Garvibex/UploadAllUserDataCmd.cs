/*
 * Uploads the full user data set. SocialUserID, DeviceID, six string content blocks, Progress and
 * ShowResult are written, and only ShowResult is read from the reply. The six content field names
 * match the six that FetchUserDataCmd reads.
 */
using System;

using PelviRio;


namespace Garvibex
{
    public class UploadAllUserDataCmd : ProtocolMessage
    {
        public string SocialUserID;
        public string DeviceID;

        public string CharacterContent;
        public string CurrencyContent;
        public string InfoContent;
        public string LevelContent;
        public string NoticeContent;
        public string PackageContent;

        public int Progress;

        public int ShowResult;

        public UploadAllUserDataCmd()
        {
            Id = "uploadalluserdata";

            JSONKEY_REQUEST = "uploadalluserdata_request";
            JSONKEY_RESPOND = "uploadalluserdata_respond";
        }

        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("SocialUserID", ref SocialUserID);
                ar.DoSomething("DeviceID", ref DeviceID);
                ar.DoSomething("CharacterContent", ref CharacterContent);
                ar.DoSomething("CurrencyContent", ref CurrencyContent);
                ar.DoSomething("InfoContent", ref InfoContent);
                ar.DoSomething("LevelContent", ref LevelContent);
                ar.DoSomething("NoticeContent", ref NoticeContent);
                ar.DoSomething("PackageContent", ref PackageContent);
                ar.DoSomething("Progress", ref Progress);
                // ShowResult is sent, and on a reply it is overwritten by the value read, so after
                // a round trip it holds the reply's value.
                ar.DoSomething("ShowResult", ref ShowResult);
            }
            else
            {
                // This nested check works the same way as the else-if in the other commands. An
                // archive that is neither sending nor receiving touches no fields here.
                if (ar.IsReceiving())
                {
                    ar.DoSomething("ShowResult", ref ShowResult);
                }
            }

        }
    }
}
