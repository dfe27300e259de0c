/*
 * Message IDs for master-server traffic, numbered contiguously from 2000 to 2043. They never
 * overlap the other ID blocks: resolver in the 0s, proxy-resolver in the 1000s, room-master in the
 * 3000s, room in the 4000s, and master-proxy at 5000. A result ID is always its request ID plus
 * one; for example, ROOM_CREATE 2013 is answered by ROOM_CREATERESULT 2014. The lone IDs 2010
 * (lobby leave) and 2043 (disconnect) have no result, so requests sit on even numbers before 2010
 * and on odd numbers after it.
 */
namespace quanovel.STREAM
{
    /// <summary>
    /// No underlying type is given, so values are int. Because the IDs are contiguous, a value v is
    /// a defined ID exactly when 2000 &lt;= v &lt; MASTER_FUNCID_MAX (2044).
    /// </summary>
    public enum MASTER_FUNCID
    {
        //! QUANOVEL_connectServerへの接続可否要求
        MASTER_FUNCID_QUERYCONNECTMASTER = 2000,

        //! QUANOVEL_connectServerへの接続可否応答
        MASTER_FUNCID_QUERYCONNECTMASTERRESULT = 2001,

        //! QUANOVEL_connectServerへのヘルスチェック要求
        MASTER_FUNCID_QUERYHEALTHCHECKMASTER = 2002,

        //! QUANOVEL_connectServerへのヘルスチェック応答
        MASTER_FUNCID_QUERYHEALTHCHECKMASTERRESULT = 2003,

        //! MasterへのProxy死活監視要求
        MASTER_FUNCID_PROXY_CHECK = 2004,

        //! MasterからのProxy死活監視応答
        MASTER_FUNCID_PROXY_CHECKRESULT = 2005,

        //! MasterへのMaster死活監視要求
        MASTER_FUNCID_MASTER_CHECK = 2006,

        //! MasterからのMaster死活監視応答
        MASTER_FUNCID_MASTER_CHECKRESULT = 2007,

        //! ロビー：JoinLobbyForceの要求処理
        MASTER_FUNCID_MASTER_LOBBY_FORCEJOIN = 2008,

        //! ロビー：JoinLobbyForceの結果返却処理
        MASTER_FUNCID_MASTER_LOBBY_FORCEJOINRESULT = 2009,

        //! ロビー：（ロビー退室処理）
        MASTER_FUNCID_MASTER_LOBBY_LEAVE = 2010,

        //! ロビー：ロビー情報取得の要求
        MASTER_FUNCID_MASTER_LOBBY_UPDATE = 2011,

        //! ロビー：ロビー情報取得の要求の応答
        MASTER_FUNCID_MASTER_LOBBY_UPDATERESULT = 2012,

        //! ルーム：CreateRoomの要求処理
        MASTER_FUNCID_MASTER_ROOM_CREATE = 2013,

        //! ルーム：CreateRoomの結果返却処理
        MASTER_FUNCID_MASTER_ROOM_CREATERESULT = 2014,

        //! ルーム：JoinRoomの要求処理
        MASTER_FUNCID_MASTER_ROOM_FORCEJOIN = 2015,

        //! ルーム：JoinRoomの結果返却処理
        MASTER_FUNCID_MASTER_ROOM_FORCEJOINRESULT = 2016,

        //! ルーム：SearchJoinRoomの要求処理処理
        MASTER_FUNCID_MASTER_ROOM_JOIN = 2017,

        //! ルーム：SearchJoinRoomの結果返却処理
        MASTER_FUNCID_MASTER_ROOM_JOINRESULT = 2018,

        //! ルーム：Joinrandomの要求処理
        MASTER_FUNCID_MASTER_ROOM_RANDOMJOIN = 2019,

        //! ルーム：Joinrandomの結果返却処理
        MASTER_FUNCID_MASTER_ROOM_RANDOMJOINRESULT = 2020,

        //! ルーム：ルーム退室処理
        MASTER_FUNCID_MASTER_ROOM_LEAVE = 2021,

        //! ルーム：ルーム退室処理の結果返却処理
        MASTER_FUNCID_MASTER_ROOM_LEAVERESULT = 2022,

        //! ルーム：MaxPlayer変更処理
        MASTER_FUNCID_MASTER_ROOM_UPDATEMAXPLAYERS = 2023,

        //! ルーム：MaxPlayer変更処理の結果返却処理
        MASTER_FUNCID_MASTER_ROOM_UPDATEMAXPLAYERSRESULT = 2024,

        //! ルーム：ルーム公開状態変更処理
        MASTER_FUNCID_MASTER_ROOM_UPDATEISVISIBLE = 2025,

        //! ルーム：ルーム公開状態変更処理の結果返却処理
        MASTER_FUNCID_MASTER_ROOM_UPDATEISVISIBLERESULT = 2026,

        //! ルーム：ルーム入室状態変更処理
        MASTER_FUNCID_MASTER_ROOM_UPDATEISOPEN = 2027,

        //! ルーム：ルーム入室状態変更処理の結果返却処理
        MASTER_FUNCID_MASTER_ROOM_UPDATEISOPENRESULT = 2028,

        //! ルーム：ルーム情報変更処理
        MASTER_FUNCID_MASTER_ROOM_UPDATEROOMPARAMETERS = 2029,

        //! ルーム：ルーム情報変更処理の結果返却処理
        MASTER_FUNCID_MASTER_ROOM_UPDATEROOMPARAMETERSRESULT = 2030,

        //! ルーム：ロビー情報変更処理
        MASTER_FUNCID_MASTER_ROOM_UPDATELOBBYPARAMETERS = 2031,

        //! ルーム：ロビー情報変更処理の結果返却処理
        MASTER_FUNCID_MASTER_ROOM_UPDATELOBBYPARAMETERSRESULT = 2032,

        //! ルーム：ルーム情報取得処理
        MASTER_FUNCID_MASTER_ROOM_UPDATE = 2033,

        //! ルーム：ルーム情報取得処理の結果返却処理
        MASTER_FUNCID_MASTER_ROOM_UPDATERESULT = 2034,

        //! プレイヤー情報確認をマスターに要求する処理
        MASTER_FUNCID_MASTER_SEARCHPLAYERS = 2035,

        //! プレイヤー情報確認をマスターに要求する処理の返却
        MASTER_FUNCID_MASTER_SEARCHPLAYERSRESULT = 2036,

        //! サーバの統計情報を更新するためのメッセージ
        MASTER_FUNCID_MASTER_STATS_UPDATE = 2037,

        //! サーバの統計情報を更新するためのメッセージの返却
        MASTER_FUNCID_MASTER_STATS_UPDATERESULT = 2038,

        // プレイヤー情報変更
        MASTER_FUNCID_MASTER_ROOM_UPDATEPLAYERPARAMETERS = 2039,
        /// <summary>
        /// The result for the player-parameter change request just above (2039 + 1), keeping the
        /// odd-request, even-result pattern used after 2010.
        /// </summary>
        MASTER_FUNCID_MASTER_ROOM_UPDATEPLAYERPARAMETERSRESULT = 2040,

        // プレイヤー名変更
        MASTER_FUNCID_MASTER_UPDATEPLAYERNAME = 2041,
        /// <summary>
        /// The result for the player-name change request 2041; the next ID, 2043, has no result
        /// partner and is followed directly by MAX.
        /// </summary>
        MASTER_FUNCID_MASTER_UPDATEPLAYERNAMERESULT = 2042,

        //! クライアントからのロビー切断
        MASTER_FUNCID_QUERYDISCONNECTMASTER = 2043,

        // Enum最大値
        MASTER_FUNCID_MAX = 2044,
    };
}
