namespace quanovel.STREAM
{
    /// <summary>RoomServerから返答要求 InstantiatePrefab時にRoomServerに送る送信先情報</summary>
    public enum TARGETS_TYPE
    {
        /// <summary>
        /// 0 and 1 match ROOM_RPC_NORMEREL_TARGETS, but 2 means a single player here.
        /// </summary>
        TARGETS_ALL = 0,     //<! 全プレイヤー
        TARGETS_OTHERS = 1,     //<! 送信元以外の全プレイヤー
        TARGETS_PLAYER = 2,     //<! 単一のプレイヤー
    }
}
