/*
 * Protocol IDs in which 0 means none, so TCP through WSS sit one above ConnectionProtocol.
 */
namespace quanovel.STREAM
{
    public enum PROTOCOL_ID
    {
        PROTOCOL_NONE = 0,
        PROTOCOL_TCP = 1,
        PROTOCOL_UDP = 2,
        PROTOCOL_WS = 3,
        PROTOCOL_WSS = 4,
    };
}
