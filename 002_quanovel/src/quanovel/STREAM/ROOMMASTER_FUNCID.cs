/*
 * IDs 3000 to 3012 for room-master traffic. Connect, health check, player login, player logout and
 * host-ID update each pair a request with a result one higher: 3000/3001, 3002/3003, 3006/3007,
 * 3008/3009 and 3010/3011. Set-address 3004, set-weight 3005 and disconnect 3012 stand alone.
 * Set-address and set-weight sit at the same offsets 4 and 5 as in PROXYRESOLVER_FUNCID, and MAX
 * 3013 is one past the last ID.
 */
namespace quanovel.STREAM
{
    public enum ROOMMASTER_FUNCID
    {
        //! RoomServerへの接続可否要求
        ROOMMASTER_FUNCID_QUERYCONNECTROOMMASTER = 3000,

        //! RoomServerへの接続可否要求の結果
        ROOMMASTER_FUNCID_QUERYCONNECTROOMMASTERRESULT = 3001,

        //! RoomServerへのヘルスチェック要求
        ROOMMASTER_FUNCID_QUERYHEALTHCHECKROOMMASTER = 3002,

        //! RoomServerへのヘルスチェック要求の結果
        ROOMMASTER_FUNCID_QUERYHEALTHCHECKROOMMASTERRESULT = 3003,

        //! RoomServerへのアドレス登録要求
        ROOMMASTER_FUNCID_ROOMMASTER_SETADDRESS = 3004,

        //! RoomServerへの重みづけ更新要求
        ROOMMASTER_FUNCID_ROOMMASTER_SETWEIGHT = 3005,

        //! RoomServerへのプレイヤーログイン要求
        ROOMMASTER_FUNCID_ROOMMASTER_LOGINPLAYER = 3006,

        //! RoomServerへのプレイヤーログイン要求の結果
        ROOMMASTER_FUNCID_ROOMMASTER_LOGINPLAYERRESULT = 3007,

        //! RoomServerへのプレイヤーログアウト要求
        ROOMMASTER_FUNCID_ROOMMASTER_LOGOUTPLAYER = 3008,

        //! RoomServerへのプレイヤーログアウト要求の結果
        ROOMMASTER_FUNCID_ROOMMASTER_LOGOUTPLAYERRESULT = 3009,

        //! RoomServerへのホストID更新通知
        ROOMMASTER_FUNCID_ROOMMASTER_UPDATEHOSTID = 3010,

        //! RoomServerへのホストID更新通知要求の結果
        ROOMMASTER_FUNCID_ROOMMASTER_UPDATEHOSTIDRESULT = 3011,

        //! RoomServerへの切断要求
        ROOMMASTER_FUNCID_QUERYDISCONNECTROOMMASTER = 3012,

        // 最大値指定
        ROOMMASTER_FUNCID_MAX = 3013,
    };
}
