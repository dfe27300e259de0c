/*
 * Start and end markers come in pairs, each with an even start and the next odd end; for example,
 * the transform view uses 2 and 3. The attribute kinds appear in this order within a stream array.
 */
namespace quanovel.STREAM
{
    /// <summary>
    /// Update時の挙動制御属性
    /// Stream配列では配列先頭から数えて以下の属性、そして属性内の範囲で実データを格納する。
    /// </summary>
    public enum STREAM_ATTRIBUTE
    {
        STREAM_ATTR_NORMEREL_ANIMATOR_VIEW_START = 0,    //!< <Sender>NormerelAnimatorView開始
        STREAM_ATTR_NORMEREL_ANIMATOR_VIEW_END = 1,    //!< </Sender>NormerelAnimatorView終了

        STREAM_ATTR_NORMEREL_TRANSFORM_VIEW_START = 2,    //!< <Sender>NormerelTransformView開始
        STREAM_ATTR_NORMEREL_TRANSFORM_VIEW_END = 3,    //!< </Sender>NormerelTransformView終了

        /// <summary>
        /// Custom-object data is bracketed by 4 and 5, after the animator and transform view pairs.
        /// </summary>
        STREAM_ATTR_OTHER_OBJECT_START = 4,    //!< <Sender>自作するオブジェクトの開始
        STREAM_ATTR_OTHER_OBJECT_END = 5,    //!< </Sender>自作するオブジェクトの終了
    }
}
