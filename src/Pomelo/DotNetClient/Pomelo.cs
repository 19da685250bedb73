/*
 * Names network connection states, from the initial CLOSED through connecting and connected to
 * disconnected, timeout or error, each carrying a Description attribute with readable text.
 */
using System.ComponentModel;

namespace Pomelo.DotNetClient
{
    public enum NetWorkState
    {
        [Description("initial state")]
        CLOSED,
        [Description("connecting server")]
        CONNECTING,
        [Description("server connected")]
        CONNECTED,
        [Description("disconnected with server")]
        DISCONNECTED,
        [Description("connect timeout")]
        TIMEOUT,
        [Description("netwrok error")]
        ERROR
    }
}
