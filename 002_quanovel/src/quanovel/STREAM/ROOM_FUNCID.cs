namespace quanovel.STREAM
{
    //! RoomServerから返答処理、返答要求の際利用するID。
    public enum ROOM_FUNCID
    {
        //! RoomServerへの接続可否要求
        ROOM_FUNCID_QUERYCONNECTROOM = 4000,

        //! RoomServerへの接続可否要求の結果
        ROOM_FUNCID_QUERYCONNECTROOMRESULT = 4001,

        //! RoomServerへのヘルスチェック要求
        ROOM_FUNCID_QUERYHEALTHCHECKROOM = 4002,

        //! RoomServerへのヘルスチェック要求の結果
        ROOM_FUNCID_QUERYHEALTHCHECKROOMRESULT = 4003,

        //! RoomServerへのプレイヤーログイン要求
        ROOM_FUNCID_ROOM_LOGINPLAYER = 4004,

        //! RoomServerへのプレイヤーログイン要求の結果
        ROOM_FUNCID_ROOM_LOGINPLAYERRESULT = 4005,

        //! RoomServerへのプレイヤー入室確定通知
        ROOM_FUNCID_ROOM_JOINEDPLAYER = 4006,

        //! RoomServerへのプレイヤー入室確定通知要求の結果
        ROOM_FUNCID_ROOM_JOINEDPLAYERRESULT = 4007,

        //! RoomServerへのプレイヤー退出通知
        ROOM_FUNCID_ROOM_LEFTPLAYER = 4008,

        //! RoomServerへのプレイヤー退出通知要求の結果
        ROOM_FUNCID_ROOM_LEFTPLAYERRESULT = 4009,

        //! RoomServerへのホストID更新通知
        ROOM_FUNCID_ROOM_UPDATEHOSTID = 4010,

        //! RoomServerへのホストID更新通知要求の結果
        ROOM_FUNCID_ROOM_UPDATEHOSTIDRESULT = 4011,

        //! RoomServerへのRPC処理
        ROOM_FUNCID_ROOM_RPC = 4012,

        //! RoomServerへのRPC処理の結果
        ROOM_FUNCID_ROOM_RPCRESULT = 4013,

        //! RoomServerへのRPCバッファ処理
        ROOM_FUNCID_ROOM_RPC_BUFFER = 4014,

        //! RoomServerへのRPCバッファ処理の結果
        ROOM_FUNCID_ROOM_RPC_BUFFERRESULT = 4015,

        //! RoomServerへの切断要求
        ROOM_FUNCID_QUERYDISCONNECTROOM = 4016,

        //! RoomServerから返答要求 Room以下に配置するInstantiate
        ROOM_FUNCID_SERVERSVC_INSTANTIATE = 4017,

        //! RoomServerから返答要求 Room以下に配置したInstantiate済みのオブジェクトを削除する
        ROOM_FUNCID_SERVERSVC_DESTROY = 4018,

        //! RoomServerから返答要求 Room以下に配置したInstantiate済みのオブジェクトへのRPC
        ROOM_FUNCID_SERVERSVC_RPC = 4019,

        // 最大値指定
        ROOM_FUNCID_MAX = 4020,
    };
}
