namespace PelnoTia
{
    /// <summary>
    /// Normerelコンソールに吐き出されるログのレベル
    /// </summary>
    public enum NormerelLogLevel : int
    {
        /// <summary>エラーのみ吐く</summary>
        ErrorsOnly,

        /// <summary>必要な情報だけ吐く&apos;必要な情報だけ吐く</summary>
        Informational,

        /// <summary>全部の情報を吐く&apos;全部の情報を吐く</summary>
        Full,

        /// <summary>No notices.</summary>
        None,

        /// <summary>Fewer notices.</summary>
        Quiet
    }
}
