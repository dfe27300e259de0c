/*
 * Runs the client's static session with a room server: login, host-id updates, RPCs and buffered
 * RPCs go out, and server messages come back through native callbacks to a QuanovelNetworkClient.
 * Initialize stores that client, and Connect opens the connection and registers the callbacks;
 * OnConnectCallback then starts an ECDH key exchange, and OnKeyExchange stores the room handle and
 * tells the client it may begin sending. Each Send_ method packs a request, builds a flag word
 * from its reliability and encryption arguments, and writes the record on that handle. A flag
 * raised by Connect and cleared by PrepareTrustedDisconnect or Disconnect decides whether a
 * dropped connection is reported as a server fault or as the client leaving on its own.
 */
using System;
using UnityEngine;
using PelnoTia;
using AOT;

namespace quanovel
{
    /// <summary>
    /// All state is static, so there is one room connection per process; a second Connect replaces
    /// the stored handles of the first.
    /// </summary>
    class QuanovelClientSessionToRoomServer
    {
        //  切断時自発的ではないか
        private static bool isUntrustedDisconnect = false;

        //  双方向リンク
        private static QuanovelNetworkClient s_Database = null;

        //  Socket
        private static IntPtr s_pConnectModule = IntPtr.Zero;            //  mrs connection module
        /// <summary>
        /// Every Send_ method writes on this handle. It is IntPtr.Zero until OnKeyExchange stores
        /// it and again after Disconnect, so sends only reach the server between those two points.
        /// </summary>
        private static IntPtr s_pRoomModule = IntPtr.Zero;             //  mrs quanovel-room module

        //  受信ユーザーデータの定義
        private static quanovel.STREAM.RoomLoginPlayerResponse s_RoomLoginPlayerResponse = new quanovel.STREAM.RoomLoginPlayerResponse();
        /// <summary>
        /// One reusable object per incoming message type. OnReadRecordCallback unpacks each record
        /// into the matching field and passes that same object by ref to the client, so the next
        /// record of the same type fills it again.
        /// </summary>
        private static quanovel.STREAM.RoomJoinedPlayerResponse s_RoomJoinedPlayerResponse = new quanovel.STREAM.RoomJoinedPlayerResponse();
        private static quanovel.STREAM.RoomLeftPlayerResponse s_RoomLeftPlayerResponse  = new quanovel.STREAM.RoomLeftPlayerResponse();
        private static quanovel.STREAM.RoomUpdateHostIdResponse s_RoomUpdateHostIdResponse  = new quanovel.STREAM.RoomUpdateHostIdResponse();
        private static quanovel.STREAM.RoomRPCResponse s_RoomRPCResponse = new quanovel.STREAM.RoomRPCResponse();
        private static quanovel.STREAM.RoomRPCBufferResponse s_RoomRPCBufferResponse  = new quanovel.STREAM.RoomRPCBufferResponse();
        private static quanovel.STREAM.RoomServerSVC_InstantiateSceneObjectRequest s_RoomServerInstantiateSceneObjectRequest = new quanovel.STREAM.RoomServerSVC_InstantiateSceneObjectRequest();
        private static quanovel.STREAM.RoomServerSVC_DestroySceneObjectRequest s_RoomServerDestroySceneObjectRequest = new quanovel.STREAM.RoomServerSVC_DestroySceneObjectRequest();
        private static quanovel.STREAM.RoomServerSVC_RPCRequest s_RoomServerRPCRequest = new quanovel.STREAM.RoomServerSVC_RPCRequest();

        //
        //  初期化
        //
        public static void Initialize( QuanovelNetworkClient database )
        {
            s_Database = database;
        }

        //
        //  接続
        //
        public static bool Connect( Mrs.MrsConnectionType type, string host, ushort port )
        {
            // Any transport is attempted here; the type changes only the log text on failure and
            // on start.
            s_pConnectModule = Mrs.mrs_connect( type, host, port, QuanovelNetworkSettings.GetServerSettings().ServerConnectWaitTime );
            if ( s_pConnectModule == IntPtr.Zero ){
                // TCP and UDP failures are logged with the last error, and any other type is
                // logged as an invalid protocol; the flag is left as it was.
                if (type == Mrs.MrsConnectionType.TCP) {
                    QuanovelLogger.MRSEXT_LOG_ERR("TCP connection failed to quanovel_room_server. last error={0}", Mrs.mrs_get_last_error());
                } else if (type == Mrs.MrsConnectionType.UDP) {
                    QuanovelLogger.MRSEXT_LOG_ERR("UDP connection failed to quanovel_room_server. last error={0}", Mrs.mrs_get_last_error());
                } else {
                    QuanovelLogger.MRSEXT_LOG_ERR("Invalid connect protocol to quanovel_room_server. type={0}", type.ToString());
                }
                // False only when no handle was returned; the callbacks were not registered.
                return false;
            }

            //  version
            PelnoTia.QuanovelVersion.RemoteConnection = s_pConnectModule;

            //  callback
            Mrs.mrs_set_connect_callback( s_pConnectModule, OnConnectCallback );
            Mrs.mrs_set_disconnect_callback( s_pConnectModule, OnDisconnectCallback );
            Mrs.mrs_set_error_callback( s_pConnectModule, OnErrorCallback );
            Mrs.mrs_set_read_record_callback( s_pConnectModule, OnReadRecordCallback );

            // The start is logged at info level unless logging is set to Quiet, and only for TCP
            // or UDP.
            if (type == Mrs.MrsConnectionType.TCP) {
                if (AlneTec.NormerelNetwork.logLevel != NormerelLogLevel.Quiet) {
                    QuanovelLogger.MRSEXT_LOG_INFO("TCP connect start to quanovel_room_server.");
                }
            } else if (type == Mrs.MrsConnectionType.UDP) {
                if (AlneTec.NormerelNetwork.logLevel != NormerelLogLevel.Quiet) {
                    QuanovelLogger.MRSEXT_LOG_INFO("UDP connect start to quanovel_room_server.");
                }
            }

            //  "Internal Error"が出るような切断を信頼していない切断として設定
            isUntrustedDisconnect = true;

            // From here until PrepareTrustedDisconnect or Disconnect clears the flag, a drop
            // reported by OnDisconnectCallback counts as a server fault.
            return true;
        }

        //
        //  信頼しているインターナルエラーではない切断により別のサーバーへの接続を一旦行うための切断前実行処理
        //
        public static void PrepareTrustedDisconnect()
        {
            //  "Internal Error"が出るような切断を信頼している切断として設定
            isUntrustedDisconnect = false;
        }
        //
        //  切断
        //
        public static void Disconnect()
        {
            // Clearing the flag before closing means any disconnect callback handled after this
            // goes through OnSelfDisconnect rather than OnResetLobbyView.
            isUntrustedDisconnect = false;

            // A second call does nothing because of this guard; OnDisconnectCallback and
            // OnErrorCallback both end here.
            if ( s_pConnectModule != IntPtr.Zero ){
                PelnoTia.QuanovelVersion.ForgetRemoteConnection( s_pConnectModule );
                Mrs.mrs_close( s_pConnectModule );
                s_pConnectModule = IntPtr.Zero;
                // After this the Send_ methods pass IntPtr.Zero until a new key exchange stores a
                // handle.
                s_pRoomModule = IntPtr.Zero;
            }
        }

        //
        //  更新
        //
        public static void Update()
        {
        }

        //
        //  部屋ログイン
        //
        public static void Send_Room_LoginPlayer( bool isReliable, bool isEncrypt, ref quanovel.STREAM.RoomLoginPlayerRequest request )
        {
            // Every Send_ method follows these steps: pack the request, build the flag word, write
            // the record with the request's own payload type.
            using (mrs.Buffer buffer = new mrs.Buffer(0))
            {
                // The record is written from buffer after Pack has run, and the using block
                // disposes buffer once the write call returns.
                mrs.Buffer packBuffer = buffer;

                //  全データをバッファに格納できたら送信する
                if (!request.Pack(ref packBuffer)) {
                    // A request that fails to pack is dropped with no log and no error to the
                    // caller.
                    return;
                }

                // payload_typeの生成
                ushort payload_type = 0;

                //  reliable設定
                if (!isReliable) {
                    // Bit 2 marks an unreliable send and bit 4 a non-sequenced one, and they are
                    // only ever set together. Example: isReliable false and isEncrypt true give
                    // 2|4|1 = 7; isReliable true and isEncrypt false give 0.
                    payload_type |= 2;

                    //  unreliableの場合ノンシーケンス
                    payload_type |= 4;
                }

                //  encrypt-flag設定
                if (isEncrypt) {
                    // Bit 1 is independent of the reliability bits, so an encrypted reliable send
                    // carries the word 1.
                    payload_type |= 1;
                }

                //  指定データセットを送信する
                Mrs.mrs_write_record(s_pRoomModule, payload_type, request.payloadType, buffer.GetDataRaw(), buffer.GetDataLen());
            }
        }

        //
        //  Send_Room_UpdateHostId
        //
        public static void Send_Room_UpdateHostId( bool isReliable, bool isEncrypt, ref quanovel.STREAM.RoomUpdateHostIdRequest request )
        {
            // Same steps as Send_Room_LoginPlayer; only the request type differs.
            using (mrs.Buffer buffer = new mrs.Buffer(0))
            {
                mrs.Buffer packBuffer = buffer;

                //  全データをバッファに格納できたら送信する
                if (!request.Pack(ref packBuffer)) {
                    // As in the login send, a packing failure returns silently.
                    return;
                }

                // payload_typeの生成
                ushort payload_type = 0;

                //  reliable設定
                if (!isReliable) {
                    // An unreliable host-id update, encrypted or not, gets 6 or 7 in the flag
                    // word.
                    payload_type |= 2;

                    //  unreliableの場合ノンシーケンス
                    payload_type |= 4;
                }

                //  encrypt-flag設定
                if (isEncrypt) {
                    payload_type |= 1;
                }

                //  指定データセットを送信する
                Mrs.mrs_write_record(s_pRoomModule, payload_type, request.payloadType, buffer.GetDataRaw(), buffer.GetDataLen());
            }
        }

        //
        //  Send_Room_RPC
        //
        public static void Send_Room_RPC( bool isReliable, bool isEncrypt, ref quanovel.STREAM.RoomRPCRequest request )
        {
            // Same pack, flag and write steps, here for a RoomRPCRequest.
            using (mrs.Buffer buffer = new mrs.Buffer(0))
            {
                mrs.Buffer packBuffer = buffer;

                //  全データをバッファに格納できたら送信する
                if (!request.Pack(ref packBuffer)) {
                    return;
                }

                // payload_typeの生成
                ushort payload_type = 0;

                //  reliable設定
                if (!isReliable) {
                    // Example: isReliable false and isEncrypt false give 2|4 = 6.
                    payload_type |= 2;

                    //  unreliableの場合ノンシーケンス
                    payload_type |= 4;
                }

                //  encrypt-flag設定
                if (isEncrypt) {
                    payload_type |= 1;
                }

                //  指定データセットを送信する
                Mrs.mrs_write_record(s_pRoomModule, payload_type, request.payloadType, buffer.GetDataRaw(), buffer.GetDataLen());
            }
        }

        //
        //  Send_Room_RPCBuffer
        //
        public static void Send_Room_RPCBuffer( bool isReliable, bool isEncrypt, ref quanovel.STREAM.RoomRPCBufferRequest request )
        {
            // Same steps again, for a RoomRPCBufferRequest.
            using (mrs.Buffer buffer = new mrs.Buffer(0))
            {
                mrs.Buffer packBuffer = buffer;

                //  全データをバッファに格納できたら送信する
                if (!request.Pack(ref packBuffer)) {
                    return;
                }

                // payload_typeの生成
                ushort payload_type = 0;

                //  reliable設定
                if (!isReliable) {
                    payload_type |= 2;

                    //  unreliableの場合ノンシーケンス
                    payload_type |= 4;
                }

                //  encrypt-flag設定
                if (isEncrypt) {
                    // With isReliable true and isEncrypt true the flag word is just 1.
                    payload_type |= 1;
                }

                //  指定データセットを送信する
                Mrs.mrs_write_record(s_pRoomModule, payload_type, request.payloadType, buffer.GetDataRaw(), buffer.GetDataLen());
            }
        }

        //
        //  callback
        //

        //  接続
    	[MonoPInvokeCallback(typeof(Mrs.MrsConnectCallback))]
        private static void OnConnectCallback( IntPtr pQuanovelRoom, IntPtr connection_data )
        {
            //  受信バッファ最大サイズ制限の設定
            Mrs.mrs_connection_set_readbuf_max_size( pQuanovelRoom, QuanovelNetworkSettings.GetServerSettings().ReceiveLimitBytesPerFrame );

            //  connection trace log (quiet version)
            if (QuanovelNetworkSettings.GetServerSettings().HostProtocol == PelnoTia.Definitions.ConnectionProtocol.TCP) {
                // The success log is chosen by HostProtocol in the server settings, not by the
                // type passed to Connect; other protocols log nothing here.
                if (AlneTec.NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                    QuanovelLogger.MRSEXT_LOG_DEBUG("TCP connect succeeded to quanovel_room_server.");
                }
            } else if (QuanovelNetworkSettings.GetServerSettings().HostProtocol == PelnoTia.Definitions.ConnectionProtocol.UDP) {
                if (AlneTec.NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                    QuanovelLogger.MRSEXT_LOG_DEBUG("UDP connect succeeded to quanovel_room_server.");
                }
            }

            //  beginning of key exchange
            Mrs.mrs_set_cipher( pQuanovelRoom, Mrs.mrs_cipher_create( Mrs.MrsCipherType.ECDH ) );
            // Nothing is sent until OnKeyExchange reports the exchange finished.
            Mrs.mrs_key_exchange( pQuanovelRoom, OnKeyExchange );
        }

    	[MonoPInvokeCallback(typeof(Mrs.MrsKeyExchangeCallback))]
        private static void OnKeyExchange  ( IntPtr pQuanovelRoom, IntPtr connection_data )
        {
            //  trace log
            if (AlneTec.NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                QuanovelLogger.MRSEXT_LOG_DEBUG("Key exchange succeeded to quanovel_room_server.");
            }

            // The handle is stored before the client is notified, so any send made from
            // OnRoomServerKeyExchanged already has a handle to write on.
            s_pRoomModule = pQuanovelRoom;
            s_Database.OnRoomServerKeyExchanged();
        }

        //  切断
    	[MonoPInvokeCallback(typeof(Mrs.MrsDisconnectCallback))]
        private static void OnDisconnectCallback( IntPtr pQuanovelRoom, IntPtr connection_data )
        {
            if (AlneTec.NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                QuanovelLogger.MRSEXT_LOG_DEBUG("Disconected from quanovel_room_server.");
            }
            // A drop while the flag is still set was not announced by PrepareTrustedDisconnect or
            // Disconnect, so it is logged as an internal error and the lobby view is reset;
            // otherwise the client is told it disconnected on its own. Both paths end in
            // Disconnect, which clears the flag and the handles.
            if( isUntrustedDisconnect )
            {
                QuanovelLogger.MRSEXT_LOG_ERR("Internal ERROR from quanovel_room_server. (perhaps server down.)");

                s_Database.OnResetLobbyView();

                Disconnect();
            }
            else
            {
                s_Database.OnSelfDisconnect();

                Disconnect();
            }

        }

        //  エラー
        [MonoPInvokeCallback(typeof(Mrs.MrsErrorCallback))]
        private static void OnErrorCallback( IntPtr pQuanovelRoom, IntPtr connection_data, Mrs.MrsConnectionError status )
        {
            // Every error resets the lobby view before the connection is closed and the cause is
            // passed on.
            QuanovelLogger.MRSEXT_LOG_ERR("Error from quanovel_room_server. status={0}({1})", status, Mrs.ToString(Mrs.mrs_get_connection_error_string(status)));

            s_Database.OnResetLobbyView();
            Disconnect();

            // A hard-limit overflow goes to its own handler instead of a join-reject cause.
            if (status == Mrs.MrsConnectionError.PEER_CONNECTION_HARD_LIMIT_OVER) {
                //  connection is exceeded.
                s_Database.OnPeerConnectionHardLimitOver();
            } else {
                // Only KEEPALIVE_TIMEOUT becomes TimeoutDisconnect; every other status is reported
                // as ExceptionOnConnect.
                DisconnectCause disconnectCause = DisconnectCause.ExceptionOnConnect;
                switch(status){
                    case Mrs.MrsConnectionError.KEEPALIVE_TIMEOUT:
                        disconnectCause = DisconnectCause.TimeoutDisconnect;
                        break;
                }
                s_Database.SetJoinRejectDetails(disconnectCause);
            }
        }

        //  受信
    	[MonoPInvokeCallback(typeof(Mrs.MrsReadRecordCallback))]
        private static void OnReadRecordCallback( IntPtr pQuanovelRoom, IntPtr connection_data, uint seqnum, ushort options, ushort payload_type, IntPtr payload, uint payload_len )
        {
            // The buffer is built directly from the native payload pointer and length.
            using (mrs.Buffer buffer = new mrs.Buffer(payload,payload_len))
            {
                mrs.Buffer readBuffer = buffer;

                //  payload_typeの値により処理を分岐
                switch (payload_type)
                {
                // Each known payload type maps to one message field: 4005 login result, 4007
                // player joined, 4009 player left, 4011 host id, 4013 RPC, 4015 RPC buffer, and
                // 4017 to 4019 the SVC instantiate, destroy and RPC messages. The record is
                // unpacked into that field and forwarded by ref.
                case 4005:
                    if (AlneTec.NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                        QuanovelLogger.MRSEXT_LOG_DEBUG("Receive from quanovel_room_server (player login result).");
                    }
                    // A record that fails to unpack is dropped with no log, and the client handler
                    // is not called.
                    if (!s_RoomLoginPlayerResponse.Unpack(ref readBuffer))
                    {
                        return;
                    }
                    s_Database.OnResponsePlayerLogin(ref s_RoomLoginPlayerResponse);
                    break;

                case 4007:
                    if (AlneTec.NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                        QuanovelLogger.MRSEXT_LOG_DEBUG("Receive from quanovel_room_server (joined another player).");
                    }
                    if (!s_RoomJoinedPlayerResponse.Unpack(ref readBuffer))
                    {
                        return;
                    }
                    s_Database.OnResponseJoinedPlayer(ref s_RoomJoinedPlayerResponse);
                    break;

                case 4009:
                    if (AlneTec.NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                        QuanovelLogger.MRSEXT_LOG_DEBUG("Receive from quanovel_room_server (left another player).");
                    }
                    if (!s_RoomLeftPlayerResponse.Unpack(ref readBuffer))
                    {
                        return;
                    }
                    s_Database.OnResponseLeftPlayer(ref s_RoomLeftPlayerResponse);
                    break;

                case 4011:
                    if (AlneTec.NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                        QuanovelLogger.MRSEXT_LOG_DEBUG("Receive from quanovel_room_server (update host id).");
                    }
                    if (!s_RoomUpdateHostIdResponse.Unpack(ref readBuffer))
                    {
                        return;
                    }
                    s_Database.OnResponseUpdateHostId(ref s_RoomUpdateHostIdResponse);
                    break;

                case 4013:
                    if (AlneTec.NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                        QuanovelLogger.MRSEXT_LOG_DEBUG("Receive from quanovel_room_server (RPC).");
                    }
                    if (!s_RoomRPCResponse.Unpack(ref readBuffer))
                    {
                        return;
                    }
                    s_Database.OnResponseRPC(ref s_RoomRPCResponse);
                    break;

                case 4015:
                    if (AlneTec.NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                        QuanovelLogger.MRSEXT_LOG_DEBUG("Receive from quanovel_room_server (RPC buffer).");
                    }
                    if (!s_RoomRPCBufferResponse.Unpack(ref readBuffer))
                    {
                        return;
                    }
                    s_Database.OnResponseRPCBuffer(ref s_RoomRPCBufferResponse);
                    break;

                case 4017:
                    if (AlneTec.NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                        QuanovelLogger.MRSEXT_LOG_DEBUG("Receive from quanovel_room_server (SVC_INSTANTIATE).");
                    }
                    if (!s_RoomServerInstantiateSceneObjectRequest.Unpack(ref readBuffer))
                    {
                        return;
                    }
                    s_Database.OnRoomServerInstantiateSceneObjectRequest(ref s_RoomServerInstantiateSceneObjectRequest);
                    break;

                case 4018:
                    if (AlneTec.NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                        QuanovelLogger.MRSEXT_LOG_DEBUG("Receive from quanovel_room_server (SVC_DESTROY).");
                    }
                    if (!s_RoomServerDestroySceneObjectRequest.Unpack(ref readBuffer))
                    {
                        return;
                    }
                    s_Database.OnRoomServerDestroySceneObjectRequest(ref s_RoomServerDestroySceneObjectRequest);
                    break;

                case 4019:
                    if (AlneTec.NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                        QuanovelLogger.MRSEXT_LOG_DEBUG("Receive from quanovel_room_server (SVC_RPC).");
                    }
                    if (!s_RoomServerRPCRequest.Unpack(ref readBuffer))
                    {
                        return;
                    }
                    s_Database.OnRoomServerRPCRequest(ref s_RoomServerRPCRequest);
                    break;

                // Any other type, including numbers between the handled ones such as 4006, is
                // logged as an error and ignored.
                default:
                    QuanovelLogger.MRSEXT_LOG_ERR("Invalid receive from quanovel_room_server. payload_type={0}.", payload_type);
                    break;
                }
            }
        }
    }
}
