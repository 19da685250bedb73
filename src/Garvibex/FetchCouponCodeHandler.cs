/*
 * Turns a coupon-code fetch response into an event. ArchiveI fills a new FetchCouponCodeCmd from
 * the JSON, and the result is wrapped in a CouponCodeArg. The coupon-code respond event then fires
 * whatever the response code was.
 */
using SimpleJson;
using PelviRio;

namespace Garvibex
{
    public class FetchCouponCodeHandler : INetworkHandlerBase
    {
        private static IProtocolMessageBase ProtocolMessage = new FetchCouponCodeCmd();

        //获取兑换码信息
        public void Execute(JsonObject param)
        {
            FetchCouponCodeCmd message = new FetchCouponCodeCmd();
            ArchiveI archive = new ArchiveI(param);
            archive.DoSomething(message);

            CouponCodeArg msg = new CouponCodeArg();
            if (message.code == CmdCode.RespondSuccess)
            {
                msg.cmdSuccess = true;
                msg.cmd = message;
            }
            else
            {
                msg.cmdSuccess = false;
                GameDebug.LogError("cmd:" + message.GetId() + ",receive error:" + message.code);
            }
            // This fires on failure too, with cmdSuccess false and cmd not assigned, so listeners
            // must check cmdSuccess before reading cmd.
            Singleton<EventSystem>.Instance.FireCouponCodeRespondEvent(this, msg);
        }

        public IProtocolMessageBase GetProtocolMessage()
        {
            return ProtocolMessage;
        }
    }
}
