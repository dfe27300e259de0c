/*
 * Room RPC routing kinds: values 0 to 3 are contiguous, while the test kind sits apart at 255, the
 * largest byte value.
 */
namespace quanovel.STREAM
{
    public enum ROOM_RPC_TYPE
    {
        ROOM_RPC_FOR_TARGET = 0, //!< 指定対象にRPC
        ROOM_RPC_FOR_PLAYER = 1, //!< 指定プレイヤーにRPC
        ROOM_RPC_FOR_INSTANTIATE = 2, //!< 指定メソッドありのPrefabにRPC
        ROOM_RPC_FOR_INSTANTIATE_SCENE = 3, //!< 指定メソッドありのPrefabにRPC。Sceneに配置したオブジェクトである
        ROOM_RPC_FOR_TEST = 255, //!< テスト用RPC
    }
}
