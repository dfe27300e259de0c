/*
 * Capacity limits; the 255 caps equal the largest byte value, so those counts fit in one byte.
 */
namespace quanovel.STREAM
{
    public enum MAX_LIMIT
    {
        LOBBY_LIST_MAX = 255,                          //!< 最大ロビー数
        ROOM_LIST_MAX = 255,                           //!< 最大ルーム数
        PLAYER_MAX = 255,                              //!< 最大プレイヤー数
        /// <summary>
        /// Players allow 10 parameter keys, fewer than the 15 allowed for rooms, lobbies and custom
        /// auth.
        /// </summary>
        PLAYER_PARAMETERS_MAX = 10,                    //!< プレイヤーが持てるパラメータキー数
        ROOM_PARAMETERS_MAX = 15,                      //!< ルームが持てるパラメータキー数
        LOBBY_PARAMETERS_MAX = 15,                     //!< ロビーが持てるパラメータキー数
        ROOM_RPC_BUFFER_MAX = 255,                     //!< ルームが持てるRPCバッファ数
        CUSTOM_AUTH_PARAMETERS_MAX = 15,
    }
}
