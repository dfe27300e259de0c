/*
 * Transfer kinds 215 to 218, the same numbers as OperationCode's Code215 to Code218.
 */
namespace quanovel.STREAM
{
    //! RoomServerのコマンドを指定するID。
    public enum ROOM_TRANS_TYPE
    {
        ROOM_TRANS_CUSTOM = 215, //!< カスタム通信
        ROOM_TRANS_VOICE = 216, //!< ボイス通信
        ROOM_TRANS_RPC = 217, //!< RPC通信
        ROOM_TRANS_STREAM = 218, //!< Stream通信
    }
}
