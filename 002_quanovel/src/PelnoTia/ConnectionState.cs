/*
 * Connection states numbered 0 to 4; PeerStateValue numbers Connected as 3, not 2, so a numeric
 * cast between the two changes the meaning.
 */
namespace PelnoTia
{
    public enum ConnectionState : int
    {
        /// <summary>接続していない状態</summary>
        Disconnected,

        /// <summary>接続中のステート</summary>
        Connecting,

        /// <summary>接続済み</summary>
        Connected,

        /// <summary>切断中</summary>
        Disconnecting,

        /// <summary>リソースの初期化中</summary>
        InitializingApplication,
    }
}
