namespace PelnoTia
{
    /// <summary>Normerelからのコールバックメソッド名</summary>
    public enum NormerelNetworkingMessage : int
    {
        /// <summary>Normerelホストに接続完了されたときのコールバック</summary>
        OnConnectedToNormerel,

        /// <summary>部屋から退出したときのコールバック</summary>
        OnLeftRoom,

        /// <summary>このクライアントのホスト権限が変更されたときのコールバック</summary>
        OnHostChanged,

        /// <summary>部屋作成に失敗したときのコールバック</summary>
        OnCreateRoomFailed,

        /// <summary>部屋のジョインに失敗したときのコールバック</summary>
        OnJoinRoomFailed,

        /// <summary>部屋が作成されたときのコールバック</summary>
        OnCreatedRoom,

        /// <summary>ロビーにINした際のコールバック</summary>
        OnJoinedLobby,

        /// <summary>ロビーから退去した際のコールバック</summary>
        OnLeftLobby,

        /// <summary>サーバから切断されたときのコールバック</summary>
        OnDisconnectedFromServer,

        /// <summary>サーバの接続に失敗したときのコールバック</summary>
        OnConnectionFail,

        /// <summary>独自認証が失敗したときのコールバック</summary>
        OnCustomAuthenticationFailed,

        /// <summary>サーバに接続に失敗したときのコールバック</summary>
        OnConnectToServerFailed,

        /// <summary>部屋リストの情報が更新されたときのコールバック</summary>
        OnReceivedRoomListUpdate,

        /// <summary>ルームにジョインしたときのコールバック</summary>
        OnJoinedRoom,

        /// <summary>他のプレイヤーがルームにイン&apos;他のプレイヤーがルームにイン</summary>
        OnOtherPlayerConnected,

        /// <summary>他のプレイヤーがルームから退出&apos;他のプレイヤーがルームから退出</summary>
        OnOtherPlayerDisconnected,

        /// <summary>ジョインランダムが失敗したとき&apos;ジョインランダムが失敗したときのコールバック</summary>
        OnNormerelRandomJoinFailed,

        /// <summary>サーバへの接続が成功時のコールバック</summary>
        OnConnectedToServer,

        /// <summary>NormerelViewによるシリアライズ</summary>
        OnNormerelSerializeView,

        /// <summary>ネットワークインスタンシエイト時のNormerelView生成</summary>
        OnNormerelInstantiate,

        /// <summary>繋げられるの接続数の上限に達した際のコールバック</summary>
        OnNormerelMaxConnectionReached,

        /// <summary>ロビ−で変更された部屋の情報をプレイヤーに通知するコールバック</summary>
        OnNormerelCustomRoomParametersChanged,

        /// <summary>プレイヤーの情報変更を通知するコールバック&apos;</summary>
        OnNormerelPlayerParametersChanged,

        /// <summary>プレイヤー検索情報更新を通知する</summary>
        OnUpdatedSearchPlayers,

        /// <summary>オーナーシップのリクエストを受けた時は実行される</summary>
        OnOwnershipRequest,

        /// <summary>ロビー統計情報を通知するコールバック</summary>
        OnLobbyStatisticsUpdate,
    }
}
