namespace PelnoTia
{
    /// <summary>
    /// Normerelから切断された際の理由
    /// </summary>
    public enum DisconnectCause : int
    {
        /// <summary>ネットワークに接続した際に何らかのExceptionが発生した場合</summary>
        ExceptionOnConnect = 1023,

        /// <summary>サーバ側からこのプレイヤーに対して切断命令がされた場合</summary>
        DisconnectByServer = 1041,



        // 1001番台 - 接続先の通信規格の違いによる影響 -

        /// <summary>通信規格の違い：マッチングサーバと通信規格が違う場合</summary>
        MismatchMrsVersionWithResolverServer = -1001,

        /// <summary>通信規格の違い：マッチングサーバとこのMUNのバージョンが違う場合</summary>
        MismatchQuanovelVersionWithResolverServer = -1002,



        // 2001番台 - ロビICサーバとの通信に関するエラー -

        /// <summary>通信規格の違い：ロビーICサーバと通信規格が違う場合</summary>
        MismatchMrsVersionWithProxyServer = -2001,

        /// <summary>通信規格の違い：ロビーICサーバとこのMUNのバージョンが違う場合</summary>
        MismatchQuanovelVersionWithProxyServer = -2002,



        /// <summary>独自認証を行ったがNGの場合</summary>
        FailedToCustomAuth = -2003,

        /// <summary>ロビーに入る(JoinLobbyやJoinRandomLobby)に失敗した場合</summary>
        FailedToEntryClient = -2004,



        // 3001番台 - ロビーサーバと通信に関するエラー -

        /// <summary>通信規格の違い：ロビーサーバと通信規格が違う場合</summary>
        MismatchMrsVersionWithMasterServer = -3001,

        /// <summary>通信規格の違い：ロビーサーバとこのMUNのバージョンが違う場合</summary>
        MismatchQuanovelVersionWithMasterServer = -3002,


        ///<summary>ロビーサーバまたは同時接続数に制限がある場合に、同時接続数が一定のプレイヤー数に達している</summary>
        MaxConnectionReached = -3010,


        // 4001番台 - 部屋サーバとの通信に関するエラー -

        /// <summary>通信規格の違い：ルームサーバと通信規格が違う場合</summary>
        MismatchMrsVersionWithRoomServer = -4001,

        /// <summary>通信規格の違い：ルームサーバとこのMUNのバージョンが違う場合</summary>
        MismatchQuanovelVersionWithRoomServer = -4002,



        ///<summary>タイムアウト切断時</summary>
        TimeoutDisconnect = 1040,
    }
}
