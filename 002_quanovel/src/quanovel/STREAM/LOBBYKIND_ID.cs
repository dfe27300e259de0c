/*
 * Lobby kinds 0, 2 and 3, the same numbers that LobbyKind uses for Default, Query and Random.
 */
namespace quanovel.STREAM
{
    public enum LOBBYKIND_ID
    {
        LOBBYKIND_DEFAULT = 0,//!< 基本的なロビーシステム
        LOBBYKIND_SQL = 2,//!< 旧LOBBYKIND_MATCHINGを参考にした、「MUNに設定されているものとは別のデータベースに接続して使うマッチング専用ロビー」
        LOBBYKIND_RANDOM = 3,//!< クイックマッチ専用ロビーのパターン
    }
}
