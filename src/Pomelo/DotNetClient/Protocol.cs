/*
 * Four enums name package kinds, message kinds, and the states of a transport reader and of a
 * protocol session.
 */
namespace Pomelo.DotNetClient
{
    public enum PackageType
    {
        /// <summary>
        /// Each member has an explicit value, so adding or reordering members leaves existing
        /// numbers unchanged.
        /// </summary>
        PKG_HANDSHAKE = 0x01,
        PKG_HANDSHAKE_ACK = 0x02,
        PKG_HEARTBEAT = 0x03,
        PKG_DATA = 0x04,
        PKG_KICK = 0x05
    }

    public enum MessageType
    {
        MSG_REQUEST = 0x00,
        MSG_NOTIFY = 0x01,
        MSG_RESPONSE = 0x02,
        MSG_PUSH = 0x03
    }

    public enum TransportState
    {
        readHead = 0x01,
        readBody = 0x02,
        closed = 0x03
    }

    public enum ProtocolState
    {
        start = 0x01,
        handshaking = 0x02,
        working = 0x03,
        closed = 0x04
    }
}
