namespace PelnoTia
{
    /// <summary>ネットワーク送信先の指定</summary>
    public enum NormerelTargets : int
    {
        /// <summary>全クライアント</summary>
        All,

        /// <summary>自分以外の全クライアント</summary>
        Others,

        /// <summary>ホストだけに送信</summary>
        Host,

        /// <summary>ルーム内の指定数のプレイヤー</summary>
        LimitedPlayer,

        /// <summary>全クライアントに送信後、新規クライアントにも送信</summary>
        AllBuffered,

        /// <summary>他クライアントのみ送信後、新規クライアントにも送信</summary>
        OthersBuffered,

        /// <summary>Normerelルーム用サーバ経由で全クライアントに送信</summary>
        AllViaServer,

        /// <summary>Normerelルーム用サーバ経由で全クライアントに送信後、新規クライアントにも送信</summary>
        AllBufferedViaServer
    }
}
