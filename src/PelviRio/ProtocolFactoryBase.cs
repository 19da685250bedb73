namespace PelviRio
{
    /// <summary>
    /// Factory of protocol messages handed to the handler factory. Each handler builds its own command
    /// from the reply (INetworkHandlerBase.Execute), so nothing is asked of it.
    /// </summary>
    public class ProtocolFactoryBase
    {
    }
}
