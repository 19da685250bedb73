/*
 * Uploads a single Content string tagged with a DataType, along with SocialUserID, DeviceID, Force
 * and Progress. The reply returns RespondCode and ServerProgress. CanSendMulti is set. Compared
 * with UploadAllUserDataCmd, it carries one content string instead of six.
 */
using System;

using PelviRio;


namespace Garvibex
{
    public class UploadUserDataCmd : ProtocolMessage
    {
        public string SocialUserID;
        public string DeviceID;

        public string DataType;
        public int Force;
        public int Progress;
        public string Content;

        public int RespondCode;
        public int ServerProgress;

        public UploadUserDataCmd()
        {
            Id = "uploaduserdata";

            JSONKEY_REQUEST = "uploaduserdata_request";
            JSONKEY_RESPOND = "uploaduserdata_respond";

            CanSendMulti = true;
        }

        public override void Serialize(IArchive ar)
        {
            base.Serialize(ar);

            if (ar.IsSending())
            {
                ar.DoSomething("SocialUserID", ref SocialUserID);
                ar.DoSomething("DeviceID", ref DeviceID);
                ar.DoSomething("DataType", ref DataType);
                ar.DoSomething("Force", ref Force);
                ar.DoSomething("Progress", ref Progress);
                ar.DoSomething("Content", ref Content);
            }
            else if (ar.IsReceiving())
            {
                // The reply fields are separate from Progress, so the sent value is kept alongside
                // ServerProgress.
                ar.DoSomething("RespondCode", ref RespondCode);
                ar.DoSomething("ServerProgress", ref ServerProgress);
            }
        }
    }
}
