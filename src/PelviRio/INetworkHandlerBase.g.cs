using SimpleJson;

namespace PelviRio
{
	public interface INetworkHandlerBase {
	    void Execute(JsonObject cmd);
	    IProtocolMessageBase GetProtocolMessage();
	}
}
