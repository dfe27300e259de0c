/*
 * Result codes where 0 is success and negative values are failures, grouped by server in
 * thousands. Each group has a base value, -1000, -2000, -3000 or -4000, as its general failure.
 * Within a group, x001 is the protocol mismatch and x002 the version mismatch. Many of these
 * numbers reappear unchanged as DisconnectCause members.
 */
namespace quanovel.STREAM
{
    public enum ERRORCODE_ID
    {
        // 全体の成否
        RESULT_SUCCESS = 0,        //!< 処理の成功
        /// <summary>
        /// This is a generic failure, separate from the four per-server base values below.
        /// </summary>
        RESULT_FAILURE = -1,                                    //!< 処理の失敗
        /// <summary>
        /// The resolver group base; its specific failures count down from -1001 to -1003.
        /// </summary>
        RESULT_FAILURE_RESOLVER = -1000,                //!< 処理の失敗：ResolverServer関連

        // 1001番台 - 接続先の通信規格の違いによる影響
        RESULT_FAILURE_RESOLVER_MISMATCH_MRS_VERSION = -1001,     //!< ResolverServerの通信規格の違い
        RESULT_FAILURE_RESOLVER_MISMATCH_QUANOVEL_VERSION = -1002,     //!< ResolverServerのバージョンと、このMUNのバージョンが違う
        /// <summary>
        /// No DisconnectCause member uses -1003, so this failure has no disconnect counterpart.
        /// </summary>
        RESULT_FAILURE_RESOLVER_QUANOVEL_PROXY_NOT_FOUND = -1003,     //!< MUNに接続可能なProxyServerが見つからなかった


        /// <summary>
        /// The proxy group base; DisconnectCause reuses -2001 through -2004 with the same meanings.
        /// </summary>
        RESULT_FAILURE_PROXY = -2000,                  //!< 処理の失敗 : ProxyServer関連
        // 2001番台 - Proxyサーバに関するエラー
        RESULT_FAILURE_PROXY_MISMATCH_MRS_VERSION = -2001,        //!< ProxyServerの通信規格の違い
        RESULT_FAILURE_PROXY_MISMATCH_QUANOVEL_VERSION = -2002,        //!< ProxyServerのバージョンと、このMUNのバージョンが違う
        RESULT_FAILURE_PROXY_DENYED_CUSTOM_AUTH = -2003,      //!< 独自認証を行ったがNGだった
        RESULT_FAILURE_PROXY_ENTRY_CLIENT = -2004,                //!< 入室に失敗した


        /// <summary>
        /// The master group base; its block runs from -3001 to -3021, the largest of the four, and
        /// only -3001, -3002 and -3010 recur in DisconnectCause.
        /// </summary>
        RESULT_FAILURE_MASTER = -3000,                 //!< 処理の失敗 : LobbyServer関連
        // 3001番台 - MasterServerに関するエラー
        RESULT_FAILURE_MASTER_MISMATCH_MRS_VERSION = -3001,       //!< MasterServerの通信規格の違い
        RESULT_FAILURE_MASTER_MISMATCH_QUANOVEL_VERSION = -3002,       //!< MasterServerのバージョンと、このMUNのバージョンが違う
        RESULT_FAILURE_MASTER_UNCREATED_MATCHING_DATABASE = -3003,//!< MatchingのDBが作られていない
        RESULT_FAILURE_MASTER_MISMATCHED_MATCHING_DATABASE = -3004,   //!< MatchingのDBが正しく更新されていない
        RESULT_FAILURE_MASTER_UNCREATED_CLIENT_DATABASE = -3005,  //!< CObjServerのDBが作られていない
        RESULT_FAILURE_MASTER_MISMATCHED_CLIENT_DATABASE = -3006, //!< CObjServerのDBが正しく更新されていない
        RESULT_FAILURE_MASTER_UNUPDATE_CLIENT_DATABASE = -3007,   //!< CObjServerのDBの更新ができていない
        RESULT_FAILURE_MASTER_UNUPDATE_ROOM_DATABASE = -3008,     //!< RObjServerのDBの更新ができていない
        RESULT_FAILURE_MASTER_UNUPDATE_LOBBY_DATABASE = -3009,    //!< LObjServerのDBの更新ができていない
        /// <summary>
        /// This has the same number as DisconnectCause.MaxConnectionReached.
        /// </summary>
        RESULT_FAILURE_MASTER_CLIENT_MAX_OVER = -3010,            //!< サーバへの接続希望者数が定められた上限を超えている
        RESULT_FAILURE_MASTER_LOBBY_MAX_OVER = -3011,             //!< 指定された同時接続数が定められた上限を超えている
        RESULT_FAILURE_MASTER_ROOM_MAX_OVER = -3012,              //!< 指定された同時接続数が定められた上限を超えている
        RESULT_FAILURE_MASTER_MISMATCHED_LOBBY = -3013,           //!< 申請したロビーにJoinされていないのに部屋作成しようとした
        RESULT_FAILURE_MASTER_UNSUPPORTED_LOBBY_KIND = -3014,     //!< 申請したロビーサーバDTTにフォーマットが決められていない
        RESULT_FAILURE_MASTER_FAILED_FORCEJOIN_LOBBY = -3015,     //!< リクエストに対してForceJoin出来なかった
        RESULT_FAILURE_MASTER_FAILED_JOIN_LOBBY = -3016,          //!< リクエストに対してJoin出来なかった
        RESULT_FAILURE_MASTER_MISMATCHED_ROOM = -3017,            //!< 既に指定した部屋にいる、もしくは指定した部屋がない等
        RESULT_FAILURE_MASTER_ALREADY_CREATED_ROOM = -3018,       //!< すでに部屋が作成済み
        RESULT_FAILURE_MASTER_CLOSED_ROOM = -3019,                //!< ルームオープンで雛形を作成しようとしたときに、既に対応するルーム種別毎の雛形が存在していたときに発生
        RESULT_FAILURE_MASTER_UNCREATE_ROOM = -3020,              //!< ユーザースクリプトから呼び出したMasterProxyClass::CreateRoomに失敗した
        RESULT_FAILURE_MASTER_UNUPDATE_ROOM_FILTER = -3021,       //!< 指定した部屋見つからなかった


        /// <summary>
        /// The room group base; only -4001 and -4002 are defined beneath it.
        /// </summary>
        RESULT_FAILURE_ROOM = -4000,                   //!< 処理の失敗 : RoomServer関連
        // 4001番台 - Roomサーバに関するエラー
        RESULT_FAILURE_ROOM_MISMATCH_MRS_VERSION = -4001,         //!< RoomServerの通信規格の違い
        RESULT_FAILURE_ROOM_MISMATCH_QUANOVEL_VERSION = -4002,         //!< RoomServerのバージョンと、このMUNのバージョンが違う
    }
}
