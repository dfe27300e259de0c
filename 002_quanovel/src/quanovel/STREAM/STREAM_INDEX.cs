/*
 * Fixed slots at the head of a stream array; after four header values, user data begins at index
 * 4.
 */
namespace quanovel.STREAM
{
    public enum STREAM_INDEX
    {
        STREAM_INDEX_GAMEOBJECT_NAME = 0,    //!< GameObject名が格納される
        STREAM_INDEX_NORMEREL_VIEW_ID = 1,    //!< NormerelViewのIDが格納される
        STREAM_INDEX_IS_COMPRESSED = 2,    //!< 圧縮情報が格納される
        STREAM_INDEX_RESERVED = 3,    //!< 圧縮されたデータのうち、圧縮前のサイズ数が格納される
        STREAM_INDEX_FIRST_VALUE = 4,    //!< 実データの開始値
    }
}
