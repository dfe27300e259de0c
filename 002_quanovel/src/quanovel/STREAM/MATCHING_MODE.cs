/*
 * Matching modes 0 to 2, numbered the same as MatchmakingMode's FillRoom, SerialMatching and
 * RandomMatching.
 */
namespace quanovel.STREAM
{
    //! マッチングを行うための設定
    public enum MATCHING_MODE
    {
        MATCHINGMODE_DEFAULT = 0,   //!< UniformMatchingを行わない
        MATCHINGMODE_UNIFORM = 1,   //!< Uniform(最初に見つかった部屋に入る)
        MATCHINGMODE_RANDOM = 2,   //!< RandomMatching(部屋の最大人数内でランダムに入る)
    };
}
