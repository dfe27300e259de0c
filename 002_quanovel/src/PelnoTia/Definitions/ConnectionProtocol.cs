/*
 * Transport choice stored as a byte; each value is one lower than its PROTOCOL_ID counterpart.
 */
namespace PelnoTia.Definitions
{
    /// <summary>通信のプロトコル種別(TCP/UDP)</summary>
    public enum ConnectionProtocol : byte
    {
        TCP,
        UDP,
        WS,
        WSS
    };
}
