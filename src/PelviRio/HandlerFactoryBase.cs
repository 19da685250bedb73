using System.Collections.Generic;

namespace PelviRio
{
    /// <summary>
    /// The handlers of the network replies, by command id (the id of the handler's GetProtocolMessage()).
    /// The subclass registers them in its constructor.
    /// </summary>
    public class HandlerFactoryBase
    {
        private readonly Dictionary<string, INetworkHandlerBase> m_Handlers = new Dictionary<string, INetworkHandlerBase>();

        // The protocol factory is not needed: each handler builds its own command from the reply.
        public HandlerFactoryBase(ProtocolFactoryBase factory)
        {
        }

        protected void RegisterHandler(INetworkHandlerBase handler)
        {
            // The id is taken once, at registration, from the handler's own command.
            string id = handler.GetProtocolMessage().GetId();
            if (m_Handlers.ContainsKey(id))
            {
                GameDebug.LogError("HandlerFactory: handler for " + id + " registered twice");
            }
            // A duplicate is reported, but the later handler still replaces the earlier one.
            m_Handlers[id] = handler;
        }

        // The handler for a command id, or null.
        public INetworkHandlerBase GetHandler(string id)
        {
            INetworkHandlerBase handler;
            // A null id returns null rather than throwing.
            if (id != null && m_Handlers.TryGetValue(id, out handler))
            {
                return handler;
            }
            return null;
        }
    }
}
