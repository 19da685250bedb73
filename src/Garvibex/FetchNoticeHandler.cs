/*
 * Applies a notice-fetch response to local user data. Each returned notice becomes a SystemNotice
 * entry. Type 0 notices go into the notice box, Type 1 notices are set as the game notice along
 * with their picture data, and any other type is stored nowhere. The highest notice id seen is
 * saved as LastNoticeId. Notice box and currency data are then written to file, and the notice-box
 * refresh event fires. A non-success code changes nothing and logs nothing.
 */
using SimpleJson;
using UnityEngine;
using PelviRio;

namespace Garvibex
{
    public class FetchNoticeHandler : INetworkHandlerBase
    {
        private static IProtocolMessageBase ProtocolMessage = new FetchNoticeCmd();

        //获取通知
        public void Execute(JsonObject param)
        {
            FetchNoticeCmd message = new FetchNoticeCmd();
            ArchiveI archive = new ArchiveI(param);
            archive.DoSomething(message);

            if (message.code == CmdCode.RespondSuccess)
            {
                // The loop starts from the stored id, so LastNoticeId never moves down even if
                // every returned id is lower.
                string curNoticeId = Singleton<UserDataManager>.Instance.UserCurrencyData.LastNoticeId;
                UnityEngine.Debug.Log("get notice count:"+message.Data.Count);

                for (int i = 0; i < message.Data.Count; i++)
                {
                    var notice = message.Data[i];
                    UserNoticeData data = new UserNoticeData(NoticeType.SystemNotice, notice.NoticeId, notice.Title, notice.Content, notice.EndTime, notice.Attachment);
                    if (notice.Type == 0)//文本
                    {
                        Singleton<UserDataManager>.Instance.UserNoticeBoxData.AddNotice(data);
                    }
                    else if (notice.Type == 1)//图片
                    {
                        Singleton<UserDataManager>.Instance.UserNoticeBoxData.SetGameNotice(data, notice.PicData);
                    }

                    //直接比较不行，因为id长度可能会不一样，所以转成数字比较
                    if (int.Parse(notice.NoticeId) > int.Parse(curNoticeId))
                    {
                        curNoticeId = notice.NoticeId;
                    }
                }
                Singleton<UserDataManager>.Instance.UserCurrencyData.LastNoticeId = curNoticeId;
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.NoticeBoxData);
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CurrencyData);

                Singleton<EventSystem>.Instance.FireRefreshNoticeBoxEvent(this, null);
            }
        }

        public IProtocolMessageBase GetProtocolMessage()
        {
            return ProtocolMessage;
        }
    }
}
