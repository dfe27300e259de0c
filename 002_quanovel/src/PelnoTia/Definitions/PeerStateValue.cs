/*
 * Byte peer states with values 0, 1, 3, 4 and 10; no member uses 2.
 */
namespace PelnoTia.Definitions
{
    /// <summary>通信の接続状態</summary>
    public enum PeerStateValue : byte
    {
        Disconnected,
        Connecting,
        Connected = 3,
        Disconnecting,
        InitializingApplication = 10,
    }
}
