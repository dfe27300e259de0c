namespace PelnoTia
{
    /// <summary>
    /// Default is 0, Query is 2 and Random follows at 3, the same numbers as LOBBYKIND_ID. Value 1
    /// is unused.
    /// </summary>
    public enum LobbyKind : byte
    {
        //NOTABLE: Values MUST match 
        // quanovel.STREAM.LOBBYKIND_ID.LOBBYKIND_DEFAULT
        // quanovel.STREAM.LOBBYKIND_ID.LOBBYKIND_SQL
        // quanovel.STREAM.LOBBYKIND_ID.LOBBYKIND_RANDOM


        /// <summary>
        /// デフォルトタイプのロビー（列挙される部屋一覧は20部屋までの制限あり）
        /// </summary>
        Default,

        /// <summary>
        /// 部屋の情報更新までSQLクエリ発行で検索を行うタイプ（404部屋から先まで情報を列挙する）
        /// </summary>
        Query = 2,

        /// <summary>
        /// ジョインランダム用に最適化されたロビータイプ（個別の部屋とのやり取りは行われない）
        /// </summary>
        Random
    }
}
