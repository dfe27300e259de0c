/*
 * Keeps one static client link to the quanovel proxy server through the Mrs native networking API.
 * Connect opens a TCP or UDP connection, and the native callbacks then run connect, ECDH key
 * exchange and a proxy check sent through the injected A.ClientSessionBase. Each Send_ method
 * packs at most one request, builds an option bit mask from its reliable and encrypt flags, and
 * writes one record to the proxy handle that OnKeyExchange stores. Received records arrive in
 * OnReadRecordCallback, which unpacks them by payload type into reused static response fields and
 * hands each one to the matching handler on the session object. Initialize must run before
 * Connect, because the key-exchange, disconnect and error callbacks and most received records call
 * into that object.
 */
using AOT;
using AlneTec;
using PelnoTia;
using PelnoTia.Definitions;
using UnityEngine;

namespace quanovel {

    //
    // QuanovelClientSessionToProxyServer
    //
class QuanovelClientSessionToProxyServer {
    /// <summary>
    /// Stores the session object that every later callback uses. The callbacks dereference
    /// s_Database with no null check, so this must be called with a real object before Connect. A
    /// second call replaces the object for all later callbacks.
    /// </summary>
    public static void Initialize(A.ClientSessionBase database)
    {
        s_Database = database;
    }


    // 
    // サーバーへのコネクトを行う
    //
    /// <summary>指定したホスト名、ポート番号に対して接続要求を行う</summary>
    /// <param name="host">接続先ホスト名</param>
    /// <param name="port">接続先ポート番号</param>
    /// <returns>結果</returns>
    public static bool Connect(
        Mrs.MrsConnectionType     type,
        string               host,
        ushort               port
    ) {
        //コネクト処理
        s_pConnectModule = Mrs.mrs_connect (
            type,
            host,
            port,
            A.ServerSettingsAccess.Current().ServerConnectWaitTime
        );
        // A zero handle from mrs_connect means no connection was started. The failure is logged
        // for the requested protocol, no callbacks are registered and false is returned.
        // s_pConnectModule stays zero, so a later Disconnect only clears the disconnect flag.
        if (s_pConnectModule == System.IntPtr.Zero) {
            if (type == Mrs.MrsConnectionType.TCP) {
                QuanovelLogger.MRSEXT_LOG_ERR (
                    "TCP connection failed to quanovel_proxy_server. last error={0}",
                    Mrs.mrs_get_last_error()
                );
            }
            else if (type == Mrs.MrsConnectionType.UDP) {
                QuanovelLogger.MRSEXT_LOG_ERR (
                    "UDP connection failed to quanovel_proxy_server. last error={0}",
                    Mrs.mrs_get_last_error()
                );
            }
            else {
                // Any type other than TCP or UDP logs the type value itself instead of the
                // library's last error.
                QuanovelLogger.MRSEXT_LOG_ERR (
                    "Invalid connect protocol to quanovel_proxy_server. type={0}",
                    type
                );
            }
            return false;
        }
        // The handle is registered with QuanovelVersion here and unregistered by
        // ForgetRemoteConnection in Disconnect, so the two calls stay paired for each successful
        // connect.
        QuanovelVersion.RemoteConnection = s_pConnectModule;

        // 接続や切断、エラー発生時等に取得するコールバック関数を設定する
        Mrs.mrs_set_connect_callback (s_pConnectModule, OnConnectCallback);
        // The callbacks are attached only after mrs_connect returned a live handle. They are
        // static and reach the session through s_Database, because the native side calls them with
        // only a connection handle and its data pointer.
        Mrs.mrs_set_disconnect_callback (s_pConnectModule, OnDisconnectCallback);
        Mrs.mrs_set_error_callback (s_pConnectModule, OnErrorCallback);
        Mrs.mrs_set_read_record_callback (s_pConnectModule, OnReadRecordCallback);

        // The start of the connection is logged at info level whenever logLevel is not None, while
        // the callbacks below log their success messages only when logLevel is Full.
        if (type == Mrs.MrsConnectionType.TCP) {
            if (NormerelNetwork.logLevel != NormerelLogLevel.None) {
                QuanovelLogger.MRSEXT_LOG_INFO (
                    "TCP connect start to quanovel_proxy_server."
                );
            }
        }
        else if (type == Mrs.MrsConnectionType.UDP) {
            if (NormerelNetwork.logLevel != NormerelLogLevel.None) {
                QuanovelLogger.MRSEXT_LOG_INFO (
                    "UDP connect start to quanovel_proxy_server."
                );
            }
        }


        // 切断をエラーとして扱うようにする
        QuanovelClientSessionToProxyServer.isUntrustedDisconnect = true;

        // True only means the connection was started and its callbacks set. The outcome arrives
        // later through the registered callbacks, starting with OnConnectCallback.
        return true;
    }

    // 
    // サーバーとの切断処理を行う
    //
    /// <summary>サーバーとの切断処理を行う</summary>
    public static void Disconnect()
    {
        // 切断をエラーとして扱わないようにする
        QuanovelClientSessionToProxyServer.isUntrustedDisconnect = false;

        // 接続中なら切断処理を行う
        if(s_pConnectModule != System.IntPtr.Zero) {
            // Clearing isUntrustedDisconnect above happens even when no connection is open, so any
            // later disconnect callback is not logged as a server error. The handle is
            // unregistered from QuanovelVersion while it is still open, and only then closed.
            QuanovelVersion.ForgetRemoteConnection (s_pConnectModule);
            Mrs.mrs_close (s_pConnectModule);
            s_pConnectModule = System.IntPtr.Zero;
            // s_pProxyModule is cleared as well, so every Send_ method writes to a zero handle
            // until the next key exchange sets it again. A second Disconnect call finds
            // s_pConnectModule zero and skips this block.
            s_pProxyModule = System.IntPtr.Zero;
        }
    }


    // 
    // 更新処理
    //
    /// <summary>
    /// 更新処理
    /// </summary>
    public static void Update() {
    }
    

    // プロクシ認証要求
    public static void Send_Proxy_Check (
        bool                         isReliable,
        bool                         isEncrypt,
        ref STREAM.ProxyCheckRequest request
    ) {
        // Packs the request into a fresh buffer, which the using block disposes after the write.
        // If Pack fails, the method returns with nothing sent and nothing logged, so the caller
        // gets no sign of the failure.
        using (mrs.Buffer b = new mrs.Buffer (0)) {
            mrs.Buffer w = b;
            if (!request.Pack (ref w)) {
                return;
            }
            // The option mask starts at 0, which is reliable and unencrypted. Unreliable adds bits
            // 2 and 4 together, and encryption adds bit 1. For example, isReliable false and
            // isEncrypt true gives 2|4|1 = 7.
            ushort option = 0;
            // reliableが指定されていないなら
            if (!isReliable){
                option |= 2;     // unreliable送信を指示
                option |= 4;    // nonocequence送信を指示
            }
            // encriptの方が指定されているなら
            if (isEncrypt) {
                option |= 1;            // 暗号化を指示
            }

            // Writes through s_pProxyModule, which only OnKeyExchange sets to a connection handle,
            // so the call order is Connect, key exchange, then sends. The payload type comes from
            // the request, and the bytes and length come from the packed buffer.
            Mrs.mrs_write_record (
                s_pProxyModule,
                option, // オプション
                request.payloadType,    // ペイロード識別子
                b.GetDataRaw(),
                b.GetDataLen()
            );
        }
    }

    // マスターサーバー認証要求
    public static void Send_Master_Check (
        bool                          isReliable,
        bool                          isEncrypt,
        ref STREAM.MasterCheckRequest request
    ) {
        // Same pack-then-write sequence as Send_Proxy_Check, here for a MasterCheckRequest. A Pack
        // failure again returns silently before any option bits are computed.
        using (mrs.Buffer b = new mrs.Buffer (0)) {
            mrs.Buffer w = b;
            if (!request.Pack (ref w)) {
                return;
            }
            // With isReliable true and isEncrypt true the mask is just 1. Bits 2 and 4 are only
            // ever set together, never one without the other.
            ushort option = 0;
            // reliableが指定されていないなら
            if (!isReliable){
                option |= 2;     // unreliable送信を指示
                option |= 4;    // nonocequence送信を指示
            }
            // encriptの方が指定されているなら
            if (isEncrypt) {
                option |= 1;            // 暗号化を指示
            }

            // Like every sender here, this goes to s_pProxyModule, not to s_pConnectModule, so it
            // also relies on key exchange having finished.
            Mrs.mrs_write_record (
                s_pProxyModule,
                option, // オプション
                request.payloadType,    // ペイロード識別子
                b.GetDataRaw(),
                b.GetDataLen()
            );
        }
    }

    // ロビー強制参加要求
    public static void Send_Master_Lobby_ForceJoin (
        bool                                isReliable,
        bool                                isEncrypt,
        ref STREAM.MasterLobbyForceJoinRequest request
    ) {
        // Packs a MasterLobbyForceJoinRequest. The payload type written is whatever the request
        // carries in payloadType, not a value fixed by this method.
        using (mrs.Buffer b = new mrs.Buffer (0)) {
            mrs.Buffer w = b;
            if (!request.Pack (ref w)) {
                return;
            }
            // Example: isReliable false and isEncrypt false gives 2|4 = 6, which is unreliable and
            // unsequenced without encryption.
            ushort option = 0;
            // reliableが指定されていないなら
            if (!isReliable){
                option |= 2;     // unreliable送信を指示
                option |= 4;    // nonocequence送信を指示
            }
            // encriptの方が指定されているなら
            if (isEncrypt) {
                option |= 1;            // 暗号化を指示
            }

            Mrs.mrs_write_record (
                s_pProxyModule,
                option, // オプション
                request.payloadType,    // ペイロード識別子
                b.GetDataRaw(),
                b.GetDataLen()
            );
        }
    }

    // ロビー退出要求
    public static void Send_Master_Lobby_Leave (
        bool     isReliable,
        bool     isEncrypt
    ) {
        // No buffer is packed here. The record carries a null payload of length 0, so only the
        // option bits and a fixed payload type are sent, and nothing can stop the method before
        // the write.
        ushort option = 0;
        // reliableが指定されていないなら
        if (!isReliable){
            option |= 2;     // unreliable送信を指示
            option |= 4;    // nonocequence送信を指示
        }
        // encriptの方が指定されているなら
        if (isEncrypt) {
            option |= 1;            // 暗号化を指示
        }

        // The payload type is a literal instead of a request's payloadType, because this call has
        // no request object to take it from.
        Mrs.mrs_write_record (
            s_pProxyModule,
            option, // オプション
            2010,   // ロビー退出要求
            null,
            0
        );
    }

    // ルーム作成要求
    public static void Send_Master_Room_Create (
        bool                            isReliable,
        bool                            isEncrypt,
        ref STREAM.MasterRoomCreateRequest request
    ) {
        // Room creation uses the same fresh-buffer pattern. The buffer lives only for this call,
        // so nothing packed here carries over to the next send.
        using (mrs.Buffer b = new mrs.Buffer (0)) {
            mrs.Buffer w = b;
            if (!request.Pack (ref w)) {
                return;
            }
            // Reliable and encrypted gives 1, reliable and plain gives 0, and unreliable gives 6,
            // or 7 when encrypted.
            ushort option = 0;
            // reliableが指定されていないなら
            if (!isReliable){
                option |= 2;     // unreliable送信を指示
                option |= 4;    // nonocequence送信を指示
            }
            // encriptの方が指定されているなら
            if (isEncrypt) {
                option |= 1;            // 暗号化を指示
            }

            // Received MasterRoomCreateResponse records are unpacked and passed to
            // HandleRoomCreateResponse by OnReadRecordCallback.
            Mrs.mrs_write_record (
                s_pProxyModule,
                option, // オプション
                request.payloadType,    // ペイロード識別子
                b.GetDataRaw(),
                b.GetDataLen()
            );
        }
    }

    // ルーム参加要求
    public static void Send_Master_Room_Join (
        bool                            isReliable,
        bool                            isEncrypt,
        ref STREAM.MasterRoomJoinRequest request
    ) {
        // Packs a MasterRoomJoinRequest into its own buffer. A Pack failure ends the call quietly,
        // and the buffer is still disposed on the way out.
        using (mrs.Buffer b = new mrs.Buffer (0)) {
            mrs.Buffer w = b;
            if (!request.Pack (ref w)) {
                return;
            }
            ushort option = 0;
            // reliableが指定されていないなら
            if (!isReliable){
                option |= 2;     // unreliable送信を指示
                option |= 4;    // nonocequence送信を指示
            }
            // encriptの方が指定されているなら
            if (isEncrypt) {
                option |= 1;            // 暗号化を指示
            }

            // The same handle, mask and packed length rules as the other senders apply to the join
            // request.
            Mrs.mrs_write_record (
                s_pProxyModule,
                option, // オプション
                request.payloadType,    // ペイロード識別子
                b.GetDataRaw(),
                b.GetDataLen()
            );
        }
    }

    /// <summary>
    /// Sends a MasterRoomForceJoinRequest with the same option rules as the other senders. The read
    /// callback passes received MasterRoomForceJoinResponse records to HandleRoomForceJoinResponse.
    /// </summary>
    public static void Send_Master_Room_ForceJoin (
        bool                                 isReliable,
        bool                                 isEncrypt,
        ref STREAM.MasterRoomForceJoinRequest request
    ) {
        using (mrs.Buffer b = new mrs.Buffer (0)) {
            mrs.Buffer w = b;
            if (!request.Pack (ref w)) {
                return;
            }
            // The mask is recomputed on every call, so the flags given to one send never affect
            // the next.
            ushort option = 0;
            // reliableが指定されていないなら
            if (!isReliable){
                option |= 2;     // unreliable送信を指示
                option |= 4;    // nonocequence送信を指示
            }
            // encriptの方が指定されているなら
            if (isEncrypt) {
                option |= 1;            // 暗号化を指示
            }

            Mrs.mrs_write_record (
                s_pProxyModule,
                option, // オプション
                request.payloadType,    // ペイロード識別子
                b.GetDataRaw(),
                b.GetDataLen()
            );
        }
    }

    /// <summary>
    /// Sends a MasterRoomRandomJoinRequest. Which room is meant is left to the packed request and
    /// the server, and the read callback passes the received random-join response to
    /// HandleRoomRandomJoinResponse.
    /// </summary>
    public static void Send_Master_Room_RandomJoin (
        bool                                  isReliable,
        bool                                  isEncrypt,
        ref STREAM.MasterRoomRandomJoinRequest request
    )
    {
        using (mrs.Buffer b = new mrs.Buffer (0)) {
            mrs.Buffer w = b;
            if (!request.Pack (ref w)) {
                return;
            }
            ushort option = 0;
            // reliableが指定されていないなら
            if (!isReliable){
                option |= 2;     // unreliable送信を指示
                option |= 4;    // nonocequence送信を指示
            }
            // encriptの方が指定されているなら
            if (isEncrypt) {
                option |= 1;            // 暗号化を指示
            }

            // The payload type comes from request.payloadType, so the struct given here decides
            // which record type the proxy receives.
            Mrs.mrs_write_record (
                s_pProxyModule,
                option, // オプション
                request.payloadType,    // ペイロード識別子
                b.GetDataRaw(),
                b.GetDataLen()
            );
        }
    }

    // プレイヤー検索要求
    public static void Send_Master_SearchPlayes (
        bool                              isReliable,
        bool                              isEncrypt,
        ref STREAM.MasterSearchPlayersRequest request
    )
    {
        // Packs a MasterSearchPlayersRequest. Received MasterSearchPlayersResponse records reach
        // HandleSearchPlayersResponse through the read callback.
        using (mrs.Buffer b = new mrs.Buffer (0)) {
            mrs.Buffer w = b;
            if (!request.Pack (ref w)) {
                return;
            }
            ushort option = 0;
            // reliableが指定されていないなら
            if (!isReliable){
                option |= 2;     // unreliable送信を指示
                option |= 4;    // nonocequence送信を指示
            }
            // encriptの方が指定されているなら
            if (isEncrypt) {
                option |= 1;            // 暗号化を指示
            }

            Mrs.mrs_write_record (
                s_pProxyModule,
                option, // オプション
                request.payloadType,    // ペイロード識別子
                b.GetDataRaw(),
                b.GetDataLen()
            );
        }
    }

    // ルーム更新要求
    public static void Send_Master_Room_UpdateMaxPlayers (
        bool                                   isReliable,
        bool                                   isEncrypt,
        ref STREAM.MasterRoomUpdateMaxPlayersRequest request
    )
    {
        // Each room update sender packs one group of fields in its own request type, so changing
        // several room properties takes several calls and several records.
        using (mrs.Buffer b = new mrs.Buffer (0)) {
            mrs.Buffer w = b;
            if (!request.Pack (ref w)) {
                return;
            }
            ushort option = 0;
            // reliableが指定されていないなら
            if (!isReliable){
                option |= 2;     // unreliable送信を指示
                option |= 4;    // nonocequence送信を指示
            }
            // encriptの方が指定されているなら
            if (isEncrypt) {
                option |= 1;            // 暗号化を指示
            }

            // The max-player change is written as one record. A received
            // MasterRoomUpdateMaxPlayersResponse goes to HandleMaxPlayersUpdateResponse.
            Mrs.mrs_write_record (
                s_pProxyModule,
                option, // オプション
                request.payloadType,    // ペイロード識別子
                b.GetDataRaw(),
                b.GetDataLen()
            );
        }
    }

    // ルーム更新要求
    public static void Send_Master_Room_UpdateIsVisible (
        bool                                  isReliable,
        bool                                  isEncrypt,
        ref STREAM.MasterRoomUpdateIsVisibleRequest request
    )
    {
        // Packs the visibility change. If Pack returns false, nothing is sent and the caller is
        // not told.
        using (mrs.Buffer b = new mrs.Buffer (0)) {
            mrs.Buffer w = b;
            if (!request.Pack (ref w)) {
                return;
            }
            ushort option = 0;
            // reliableが指定されていないなら
            if (!isReliable){
                option |= 2;     // unreliable送信を指示
                option |= 4;    // nonocequence送信を指示
            }
            // encriptの方が指定されているなら
            if (isEncrypt) {
                option |= 1;            // 暗号化を指示
            }

            // A received visibility response is passed to HandleIsVisibleUpdateResponse.
            Mrs.mrs_write_record (
                s_pProxyModule,
                option, // オプション
                request.payloadType,    // ペイロード識別子
                b.GetDataRaw(),
                b.GetDataLen()
            );
        }
    }

    // ルーム更新要求
    public static void Send_Master_Room_UpdateIsOpen (
        bool                                isReliable,
        bool                                isEncrypt,
        ref STREAM.MasterRoomUpdateIsOpenRequest request
    )
    {
        // Packs the open-flag change. The rules for the reliable and encrypt flags match every
        // other sender in this class.
        using (mrs.Buffer b = new mrs.Buffer (0)) {
            mrs.Buffer w = b;
            if (!request.Pack (ref w)) {
                return;
            }
            ushort option = 0;
            // reliableが指定されていないなら
            if (!isReliable){
                option |= 2;     // unreliable送信を指示
                option |= 4;    // nonocequence送信を指示
            }
            // encriptの方が指定されているなら
            if (isEncrypt) {
                option |= 1;            // 暗号化を指示
            }

            // A received open-flag response is passed to HandleIsOpenUpdateResponse.
            Mrs.mrs_write_record (
                s_pProxyModule,
                option, // オプション
                request.payloadType,    // ペイロード識別子
                b.GetDataRaw(),
                b.GetDataLen()
            );
        }
    }

    // ルーム更新要求
    public static void Send_Master_Room_UpdateRoomParameters (
        bool                                     isReliable,
        bool                                     isEncrypt,
        ref STREAM.MasterRoomUpdateRoomParametersRequest request
    )
    {
        // Packs room parameters. How large they may be is not checked here, because this method
        // only sends whatever Pack produced.
        using (mrs.Buffer b = new mrs.Buffer (0)) {
            mrs.Buffer w = b;
            if (!request.Pack (ref w)) {
                return;
            }
            ushort option = 0;
            // reliableが指定されていないなら
            if (!isReliable){
                option |= 2;     // unreliable送信を指示
                option |= 4;    // nonocequence送信を指示
            }
            // encriptの方が指定されているなら
            if (isEncrypt) {
                option |= 1;            // 暗号化を指示
            }

            // The length sent is b.GetDataLen(), the number of bytes Pack wrote, so an empty
            // parameter set still produces a record of that packed length.
            Mrs.mrs_write_record (
                s_pProxyModule,
                option, // オプション
                request.payloadType,    // ペイロード識別子
                b.GetDataRaw(),
                b.GetDataLen()
            );
        }
    }

    // ルーム更新要求
    public static void Send_Master_Room_UpdateLobbyParameters (
        bool                                     isReliable,
        bool                                     isEncrypt,
        ref STREAM.MasterRoomUpdateLobbyParametersRequest request
    )
    {
        // Packs lobby parameters, using the same buffer lifetime and silent Pack failure as the
        // room parameter sender.
        using (mrs.Buffer b = new mrs.Buffer (0)) {
            mrs.Buffer w = b;
            if (!request.Pack (ref w)) {
                return;
            }
            ushort option = 0;
            // reliableが指定されていないなら
            if (!isReliable){
                option |= 2;     // unreliable送信を指示
                option |= 4;    // nonocequence送信を指示
            }
            // encriptの方が指定されているなら
            if (isEncrypt) {
                option |= 1;            // 暗号化を指示
            }

            // A received lobby parameter response is passed to
            // HandleLobbyParametersUpdateResponse.
            Mrs.mrs_write_record (
                s_pProxyModule,
                option, // オプション
                request.payloadType,    // ペイロード識別子
                b.GetDataRaw(),
                b.GetDataLen()
            );
        }
    }

    // ルーム退出要求
    public static void Send_Master_Room_Leave (
        bool     isReliable,
        bool     isEncrypt
    ) {
        // Like the lobby leave sender, this builds only the option mask. There is no request to
        // pack, so no buffer is created.
        ushort option = 0;
        // reliableが指定されていないなら
        if (!isReliable){
            option |= 2;     // unreliable送信を指示
            option |= 4;    // nonocequence送信を指示
        }
        // encriptの方が指定されているなら
        if (isEncrypt) {
            option |= 1;            // 暗号化を指示
        }

        // The record has a null payload and a length of 0, so the payload type alone tells the
        // proxy what is requested.
        Mrs.mrs_write_record (
            s_pProxyModule,
            option, // オプション
            2021,   // ルーム退出要求
            null,
            0
        );
    }

    // ルーム内プレイヤーパラメータ
    public static void Send_Master_Room_UpdatePlayerParameters (
        bool                                isReliable,
        bool                                isEncrypt,
        ref STREAM.MasterRoomUpdatePlayerParametersRequest request
    )
    {
        // Packs player parameters. A received MasterRoomUpdatePlayerParametersResponse is passed
        // to HandlePlayerParametersUpdateResponse.
        using (mrs.Buffer b = new mrs.Buffer (0)) {
            mrs.Buffer w = b;
            if (!request.Pack (ref w)) {
                return;
            }
            ushort option = 0;
            // reliableが指定されていないなら
            if (!isReliable){
                option |= 2;     // unreliable送信を指示
                option |= 4;    // nonocequence送信を指示
            }
            // encriptの方が指定されているなら
            if (isEncrypt) {
                option |= 1;            // 暗号化を指示
            }

            // Written to s_pProxyModule with the mask built above, so sending before key exchange
            // finishes uses the zero handle.
            Mrs.mrs_write_record (
                s_pProxyModule,
                option, // オプション
                request.payloadType,    // ペイロード識別子
                b.GetDataRaw(),
                b.GetDataLen()
            );
        }
    }

    // プレイヤー名更新
    public static void Send_Master_UpdatePlayerName (
        bool                                isReliable,
        bool                                isEncrypt,
        ref STREAM.MasterUpdatePlayerNameRequest request
    )
    {
        // Packs the new player name. A received name update response is passed to
        // HandlePlayerNameUpdateResponse.
        using (mrs.Buffer b = new mrs.Buffer (0)) {
            mrs.Buffer w = b;
            if (!request.Pack (ref w)) {
                return;
            }
            ushort option = 0;
            // reliableが指定されていないなら
            if (!isReliable){
                option |= 2;     // unreliable送信を指示
                option |= 4;    // nonocequence送信を指示
            }
            // encriptの方が指定されているなら
            if (isEncrypt) {
                option |= 1;            // 暗号化を指示
            }

            // This is the last sender, and it follows the same pack, mask and write sequence.
            Mrs.mrs_write_record (
                s_pProxyModule,
                option, // オプション
                request.payloadType,    // ペイロード識別子
                b.GetDataRaw(),
                b.GetDataLen()
            );
        }
    }


    //
    // 各種イベントハンドル(static)
    //

    // コネクションコールバック
    [MonoPInvokeCallback (typeof(Mrs.MrsConnectCallback))]
    private static void OnConnectCallback (
        System.IntPtr pQuanovelProxy,
        System.IntPtr connection_data
    ) {
        // ローカルでどれくらいのデータ量を受信したら受信処理をするかを設定します
        Mrs.mrs_connection_set_readbuf_max_size (
            pQuanovelProxy,
            A.ServerSettingsAccess.Current().ReceiveLimitBytesPerFrame
        );

        // The success log line is picked from the HostProtocol setting, not from the type given to
        // Connect, so it reports the configured protocol. A protocol other than TCP or UDP logs
        // nothing here.
        if (A.ServerSettingsAccess.Current().HostProtocol == ConnectionProtocol.TCP) {
            if (NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                QuanovelLogger.MRSEXT_LOG_DEBUG (
                    "TCP connect succeeded to quanovel_proxy_server."
                );
            }
        } else if (A.ServerSettingsAccess.Current().HostProtocol == ConnectionProtocol.UDP) {
            if (NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                QuanovelLogger.MRSEXT_LOG_DEBUG (
                    "UDP connect succeeded to quanovel_proxy_server."
                );
            }
        }

        // A new ECDH cipher is created and attached to the connection on every connect, before key
        // exchange starts, so each connection gets its own cipher.
        Mrs.mrs_set_cipher (
            pQuanovelProxy,
            Mrs.mrs_cipher_create (Mrs.MrsCipherType.ECDH)
        );
        // The result of the key exchange is delivered to OnKeyExchange, which continues the
        // handshake. Until then s_pProxyModule stays zero.
        Mrs.mrs_key_exchange (
            pQuanovelProxy,
            OnKeyExchange
        );
    }

    // 鍵交換処理コールバック
    [MonoPInvokeCallback (typeof(Mrs.MrsKeyExchangeCallback))]
    private static void OnKeyExchange (
        System.IntPtr pQuanovelProxy,
        System.IntPtr connection_data
    ) {
        // Logged only when logLevel is Full, like the other callback success messages.
        if (NormerelNetwork.logLevel == NormerelLogLevel.Full) {
            QuanovelLogger.MRSEXT_LOG_DEBUG (
                "Key exchange succeeded to quanovel_proxy_server."
            );
        }

        // プロクシ接続の初期化
        s_pProxyModule = pQuanovelProxy;
        // s_pProxyModule is set from the callback's handle before SendProxyCheck runs, so the send
        // path already has a handle when the session object sends its proxy check.
        s_Database.SendProxyCheck();
    }

    // 接続解除時のコールバック
    [MonoPInvokeCallback (typeof(Mrs.MrsDisconnectCallback))]
    private static void OnDisconnectCallback (
        System.IntPtr pQuanovelProxy,
        System.IntPtr connection_data
    ) {
        // This debug line is written for every disconnect, whether the client asked for it or not.
        if (NormerelNetwork.logLevel == NormerelLogLevel.Full) {
            QuanovelLogger.MRSEXT_LOG_DEBUG (
                "Disconnected from quanovel_proxy_server."
            );
        }

        // isUntrustedDisconnect is true from a successful Connect until Disconnect runs, so a
        // disconnect the client did not ask for is also logged as an internal error.
        if (isUntrustedDisconnect) {
            QuanovelLogger.MRSEXT_LOG_ERR (
                "Internal ERROR from quanovel_proxy_server. (perhaps server down.)"
            );
        }

        // The session is told the link is lost while the handles are still set. The following
        // Disconnect then closes the connection, zeroes both handles and clears
        // isUntrustedDisconnect.
        s_Database.OnMasterLinkLost();

        // コネクションの切断
        Disconnect();
    }

    // エラー発生時のコールバック
    [MonoPInvokeCallback (typeof(Mrs.MrsErrorCallback))]
    private static void OnErrorCallback (
        System.IntPtr         pQuanovelProxy,
        System.IntPtr connection_data,
        Mrs.MrsConnectionError status
    ) {
        // Errors are logged unconditionally, whatever logLevel is, with the numeric status and the
        // library's text for it.
        QuanovelLogger.MRSEXT_LOG_ERR (
            "Error from quanovel_proxy_server. status={0}({1})",
            status,
            Mrs.ToString (Mrs.mrs_get_connection_error_string (status))
        );

        // The lost link is reported and the connection closed before the failure cause is
        // reported. The Report methods below therefore run with s_pConnectModule and
        // s_pProxyModule already zero.
        s_Database.OnMasterLinkLost();

        // コネクションの切断
        Disconnect();

        // Reaching the hard connection limit gets its own report. Every other status goes to
        // ReportConnectionFailure with a cause.
        if (status == Mrs.MrsConnectionError.PEER_CONNECTION_HARD_LIMIT_OVER) {
            s_Database.ReportMaxConnectionReached();
        } else {
            // The cause defaults to ExceptionOnConnect, and only KEEPALIVE_TIMEOUT is mapped to
            // TimeoutDisconnect. A keepalive timeout gives
            // ReportConnectionFailure(TimeoutDisconnect), and any other status below the limit
            // gives ExceptionOnConnect.
            DisconnectCause cause = DisconnectCause.ExceptionOnConnect;
            switch(status)
            {
                case Mrs.MrsConnectionError.KEEPALIVE_TIMEOUT:
                    cause = DisconnectCause.TimeoutDisconnect;
                    break;
            }
            s_Database.ReportConnectionFailure(cause);
        }
    }

    // 受信時のコールバック
    [MonoPInvokeCallback (typeof(Mrs.MrsReadRecordCallback))]
    private static void OnReadRecordCallback (
        System.IntPtr          pQuanovelProxy,
        System.IntPtr      connection_data,
        uint               seqnum,
        ushort             options,
        ushort             payload_type,
        System.IntPtr payload,
        uint               payload_len
    ) {
        // The payload arrives as a native pointer and length, so it is copied into a managed
        // buffer before any Unpack. If that write fails, the record is dropped without a log.
        using (mrs.Buffer b = new mrs.Buffer (0)) {
            // コピーに失敗していたら
            if (!b.Write (
                Mrs.ToBytes (payload, payload_len),
                payload_len
            )) {
                return;
            }
            // r is the reader passed by ref to whichever Unpack the payload type selects.
            mrs.Buffer r = b;

            // Each known payload type is unpacked into its static response field and passed by ref
            // to the matching session handler. seqnum and options play no part in the dispatch.
            switch (payload_type) {
                //
                // プロクシ接続認証要求OK応答受信
                //
                case 2005: {
                    if (NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                        QuanovelLogger.MRSEXT_LOG_DEBUG (
                            "Received from quanovel_proxy_server (result of quanovel_proxy_server's authentication)."
                        );
                    }

                    // 受信データ展開処理
                    if (!s_ProxyCheckResponse.Unpack (ref r)) {
                        // A return here leaves the whole callback, not just the switch, so a
                        // record that fails to unpack is dropped with no log. The using block
                        // still disposes the buffer.
                        return;
                    }

                    // データベースに展開
                    s_Database.HandleProxyCheckResponse (ref s_ProxyCheckResponse);
                }
                break;

                //
                // マスター認証要求応答受信
                //
                case 2007: {
                    // The master check result goes through the same steps: an optional debug log,
                    // then Unpack, then the handler.
                    if (NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                        QuanovelLogger.MRSEXT_LOG_DEBUG (
                            "Received from quanovel_proxy_server (result of quanovel_master_server's authentication)."
                        );
                    }

                    // 受信データ展開処理
                    if (!s_MasterCheckResponse.Unpack (ref r)) {
                        // On an Unpack failure the handler is not called, and the shared response
                        // field may hold partly unpacked data until the next record of this type.
                        return;
                    }

                    // データベースに展開
                    s_Database.HandleMasterCheckResponse (ref s_MasterCheckResponse);
                }
                break;

                //
                // ロビー強制参加要求OK応答受信
                //
                case 2009:
                // Unlike the other cases, this one has no braces, but its statements still run
                // only for this label and end at the break.
                if (NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                    QuanovelLogger.MRSEXT_LOG_DEBUG (
                        "Received from quanovel_proxy_server (result of force join lobby)."
                    );
                }

                // 受信データ展開処理
                if (!s_MasterLobbyForceJoinResponse.Unpack (ref r)) {
                    return;
                }

                // データベースに展開
                s_Database.HandleLobbyForceJoinResponse (ref s_MasterLobbyForceJoinResponse);
                break;

                //
                // ロビー情報更新応答受信
                //
                case 2012: {
                    // Lobby update records are handled the same way, and each one refills
                    // s_MasterLobbyUpdateResponse.
                    if (NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                        QuanovelLogger.MRSEXT_LOG_DEBUG(
                            "Received from quanovel_proxy_server (update lobby stats)."
                        );
                    }

                    // 受信データ展開処理
                    if (!s_MasterLobbyUpdateResponse.Unpack (ref r)) {
                        return;
                    }

                    // データベースに展開
                    s_Database.HandleLobbyUpdateResponse (ref s_MasterLobbyUpdateResponse);
                }
                break;

                //
                // ルーム作成OK応答受信
                //
                case 2014: {
                    // The room creation result is unpacked into the shared field and handed to
                    // HandleRoomCreateResponse.
                    if (NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                        QuanovelLogger.MRSEXT_LOG_DEBUG (
                            "Received from quanovel_proxy_server (result of create room)."
                        );
                    }

                    // 受信データ展開処理
                    if (!s_MasterRoomCreateResponse.Unpack (ref r)) {
                        return;
                    }

                    // データベースに展開
                    s_Database.HandleRoomCreateResponse (ref s_MasterRoomCreateResponse);
                }
                break;

                // The room force-join result goes to HandleRoomForceJoinResponse.
                case 2016: {
                    if (NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                        QuanovelLogger.MRSEXT_LOG_DEBUG (
                            "Received from quanovel_proxy_server (result of force join room)."
                        );
                    }

                    // 受信データ展開処理
                    if (!s_MasterRoomForceJoinResponse.Unpack (ref r)) {
                        return;
                    }

                    // データベースに展開
                    s_Database.HandleRoomForceJoinResponse (ref s_MasterRoomForceJoinResponse);
                }
                break;

                //
                // ルーム入室OK応答受信
                //
                case 2018: {
                    // The room join result goes to HandleRoomJoinResponse after it has been
                    // unpacked.
                    if (NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                        QuanovelLogger.MRSEXT_LOG_DEBUG (
                            "Received from quanovel_proxy_server (result of join room)."
                        );
                    }

                    // 受信データ展開処理
                    if (!s_MasterRoomJoinResponse.Unpack (ref r)) {
                        return;
                    }

                    // データベースに展開
                    s_Database.HandleRoomJoinResponse (ref s_MasterRoomJoinResponse);
                }
                break;

                //
                // ルームランダム入室OK応答受信
                //
                case 2020: {
                    // The random join result goes to HandleRoomRandomJoinResponse.
                    if (NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                        QuanovelLogger.MRSEXT_LOG_DEBUG (
                            "Received from quanovel_proxy_server (result of random join room)."
                        );
                    }

                    // 受信データ展開処理
                    if (!s_MasterRoomRandomJoinResponse.Unpack (ref r)) {
                        return;
                    }

                    // データベースに展開
                    s_Database.HandleRoomRandomJoinResponse (ref s_MasterRoomRandomJoinResponse);
                }
                break;

                //
                // ルーム退出応答受信
                //
                case 2022: {
                    // The room leave result goes to HandleRoomLeaveResponse.
                    if (NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                        QuanovelLogger.MRSEXT_LOG_DEBUG (
                            "Received from quanovel_proxy_server (result of left room)."
                        );
                    }

                    // 受信データ展開処理
                    if (!s_MasterRoomLeaveResponse.Unpack (ref r)) {
                        return;
                    }

                    // データベースに展開
                    s_Database.HandleRoomLeaveResponse (ref s_MasterRoomLeaveResponse);
                }
                break;

                //
                // ルーム更新応答
                //
                case 2024: {
                    // Room update records each carry a single property group and have their own
                    // field and handler, starting here with max players.
                    if (NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                        QuanovelLogger.MRSEXT_LOG_DEBUG(
                            "Received from quanovel_proxy_server (update room max player info)."
                        );
                    }

                    // 受信データ展開処理
                    if (!s_MasterRoomUpdateMaxPlayersResponse.Unpack (ref r)) {
                        return;
                    }

                    // データベースに展開
                    s_Database.HandleMaxPlayersUpdateResponse (ref s_MasterRoomUpdateMaxPlayersResponse);
                }
                break;

                //
                // ルーム更新応答
                //
                case 2026: {
                    // The visibility flag update is unpacked and handled separately from the open
                    // flag update.
                    if (NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                        QuanovelLogger.MRSEXT_LOG_DEBUG(
                            "Received from quanovel_proxy_server (update room visible flag)."
                        );
                    }

                    // 受信データ展開処理
                    if (!s_MasterRoomUpdateIsVisibleResponse.Unpack (ref r)) {
                        return;
                    }

                    // データベースに展開
                    s_Database.HandleIsVisibleUpdateResponse (ref s_MasterRoomUpdateIsVisibleResponse);
                }
                break;

                //
                // ルーム更新応答
                //
                case 2028: {
                    // The open flag update goes to HandleIsOpenUpdateResponse.
                    if (NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                        QuanovelLogger.MRSEXT_LOG_DEBUG(
                            "Received from quanovel_proxy_server (update room open flag)."
                        );
                    }

                    // 受信データ展開処理
                    if (!s_MasterRoomUpdateIsOpenResponse.Unpack (ref r)) {
                        return;
                    }

                    // データベースに展開
                    s_Database.HandleIsOpenUpdateResponse (ref s_MasterRoomUpdateIsOpenResponse);
                }
                break;

                //
                // ルーム更新応答
                //
                case 2030: {
                    // The room parameter update goes to HandleRoomParametersUpdateResponse.
                    if (NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                        QuanovelLogger.MRSEXT_LOG_DEBUG(
                            "Received from quanovel_proxy_server (update room parameter)."
                        );
                    }

                    // 受信データ展開処理
                    if (!s_MasterRoomUpdateRoomParametersResponse.Unpack (ref r)) {
                        return;
                    }

                    // データベースに展開
                    s_Database.HandleRoomParametersUpdateResponse (ref s_MasterRoomUpdateRoomParametersResponse);
                }
                break;

                //
                // ルーム更新応答
                //
                case 2032: {
                    // The lobby parameter update goes to HandleLobbyParametersUpdateResponse.
                    if (NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                        QuanovelLogger.MRSEXT_LOG_DEBUG(
                            "Received from quanovel_proxy_server (update lobby parameter)."
                        );
                    }

                    // 受信データ展開処理
                    if (!s_MasterRoomUpdateLobbyParametersResponse.Unpack (ref r)) {
                        return;
                    }

                    // データベースに展開
                    s_Database.HandleLobbyParametersUpdateResponse (ref s_MasterRoomUpdateLobbyParametersResponse);
                }
                break;

                //
                // ルーム更新情報
                //
                case 2034: {
                    // General room information uses its own response type, apart from the
                    // single-property updates above.
                    if (NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                        QuanovelLogger.MRSEXT_LOG_DEBUG(
                            "Received from quanovel_proxy_server (update room info)."
                        );
                    }

                    // 受信データ展開処理
                    if (!s_MasterRoomUpdateResponse.Unpack (ref r)) {
                        return;
                    }

                    // データベースに展開
                    s_Database.HandleRoomUpdateResponse (ref s_MasterRoomUpdateResponse);
                }
                break;

                //
                // 検索プレイヤーOK応答受信
                //
                case 2036: {
                    // Search results are unpacked into s_MasterSearchPlayersResponse and then
                    // passed to the handler.
                    if (NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                        QuanovelLogger.MRSEXT_LOG_DEBUG (
                            "Received from quanovel_proxy_server (result of search player)."
                        );
                    }

                    // 受信データ展開処理
                    if (!s_MasterSearchPlayersResponse.Unpack (ref r)) {
                        return;
                    }

                    // データベースに展開
                    s_Database.HandleSearchPlayersResponse (ref s_MasterSearchPlayersResponse);
                }
                break;

                //
                // マスターサーバー統計情報受信
                //
                case 2038: {
                    // Master server stats records are unpacked and passed to
                    // HandleStatsUpdateResponse. No Send_ method in this class sends a request for
                    // them.
                    if (NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                        QuanovelLogger.MRSEXT_LOG_DEBUG(
                            "Received from quanovel_proxy_server (quanovel_master_server's stats info)."
                        );
                    }

                    // 受信データ展開処理
                    if (!s_MasterStatsUpdateResponse.Unpack (ref r)) {
                        return;
                    }

                    // データベースに展開
                    s_Database.HandleStatsUpdateResponse (ref s_MasterStatsUpdateResponse);
                }
                break;

                //
                // プレイヤーパラメータ更新応答
                //
                case 2040: {
                    // The player parameter update goes to HandlePlayerParametersUpdateResponse.
                    if (NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                        QuanovelLogger.MRSEXT_LOG_DEBUG(
                            "Received from quanovel_proxy_server (update player parameter)."
                        );
                    }

                    // 受信データ展開処理
                    if (!s_MasterRoomUpdatePlayerParametersResponse.Unpack (ref r)) {
                        return;
                    }

                    // データベースに展開
                    s_Database.HandlePlayerParametersUpdateResponse (ref s_MasterRoomUpdatePlayerParametersResponse);
                }
                break;

                //
                // プレイヤー名更新応答
                //
                case 2042: {
                    // The player name update goes to HandlePlayerNameUpdateResponse, the last
                    // known payload type.
                    if (NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                        QuanovelLogger.MRSEXT_LOG_DEBUG(
                            "Received from quanovel_proxy_server (update player name)."
                        );
                    }

                    // 受信データ展開処理
                    if (!s_MasterUpdatePlayerNameResponse.Unpack (ref r)) {
                        return;
                    }

                    // データベースに展開
                    s_Database.HandlePlayerNameUpdateResponse (ref s_MasterUpdatePlayerNameResponse);
                }
                break;

                // 異常パケット受信
                default:
                    // Unknown payload types are logged at error level whatever logLevel is, and
                    // are otherwise ignored.
                    QuanovelLogger.MRSEXT_LOG_ERR (
                        "Invalid receive from quanovel_proxy_server. payload_type={0}.",
                        payload_type
                    );
                    break;
            }
        }
    }


    // static 変数
    private static bool isUntrustedDisconnect = false;               // 切断検知の有効無効

    // データベース
    private static A.ClientSessionBase s_Database = null;

    // コネクションモジュール
    private static System.IntPtr s_pConnectModule = System.IntPtr.Zero;

    // プロクシとの送受信に使用するモジュール
    private static System.IntPtr s_pProxyModule = System.IntPtr.Zero;

    // 各種レスポンス(送受信の使いまわし用)
    private static STREAM.ProxyCheckResponse              s_ProxyCheckResponse = new STREAM.ProxyCheckResponse();
    /// <summary>
    /// Each response type, including s_ProxyCheckResponse above, has one static instance that is
    /// reused for every record of that type. Unpack refills it and the same field is passed by ref
    /// to the handler, so the next record of that type overwrites its contents.
    /// </summary>
    private static STREAM.MasterCheckResponse              s_MasterCheckResponse = new STREAM.MasterCheckResponse();
    private static STREAM.MasterLobbyForceJoinResponse     s_MasterLobbyForceJoinResponse = new STREAM.MasterLobbyForceJoinResponse();
    private static STREAM.MasterLobbyUpdateResponse        s_MasterLobbyUpdateResponse = new STREAM.MasterLobbyUpdateResponse();
    private static STREAM.MasterRoomCreateResponse         s_MasterRoomCreateResponse = new STREAM.MasterRoomCreateResponse();
    private static STREAM.MasterRoomForceJoinResponse      s_MasterRoomForceJoinResponse = new STREAM.MasterRoomForceJoinResponse();
    private static STREAM.MasterRoomJoinResponse           s_MasterRoomJoinResponse = new STREAM.MasterRoomJoinResponse();
    private static STREAM.MasterRoomRandomJoinResponse     s_MasterRoomRandomJoinResponse = new STREAM.MasterRoomRandomJoinResponse();
    private static STREAM.MasterRoomLeaveResponse          s_MasterRoomLeaveResponse = new STREAM.MasterRoomLeaveResponse();
    private static STREAM.MasterRoomUpdateMaxPlayersResponse s_MasterRoomUpdateMaxPlayersResponse = new STREAM.MasterRoomUpdateMaxPlayersResponse();
    private static STREAM.MasterRoomUpdateIsVisibleResponse s_MasterRoomUpdateIsVisibleResponse = new STREAM.MasterRoomUpdateIsVisibleResponse();
    private static STREAM.MasterRoomUpdateIsOpenResponse s_MasterRoomUpdateIsOpenResponse = new STREAM.MasterRoomUpdateIsOpenResponse();
    private static STREAM.MasterRoomUpdateRoomParametersResponse s_MasterRoomUpdateRoomParametersResponse = new STREAM.MasterRoomUpdateRoomParametersResponse();
    private static STREAM.MasterRoomUpdateLobbyParametersResponse s_MasterRoomUpdateLobbyParametersResponse = new STREAM.MasterRoomUpdateLobbyParametersResponse();
    private static STREAM.MasterRoomUpdateResponse         s_MasterRoomUpdateResponse = new STREAM.MasterRoomUpdateResponse();
    private static STREAM.MasterSearchPlayersResponse      s_MasterSearchPlayersResponse = new STREAM.MasterSearchPlayersResponse();
    private static STREAM.MasterStatsUpdateResponse        s_MasterStatsUpdateResponse = new STREAM.MasterStatsUpdateResponse();
    private static STREAM.MasterRoomUpdatePlayerParametersResponse s_MasterRoomUpdatePlayerParametersResponse = new STREAM.MasterRoomUpdatePlayerParametersResponse();
    private static STREAM.MasterUpdatePlayerNameResponse   s_MasterUpdatePlayerNameResponse = new STREAM.MasterUpdatePlayerNameResponse();
}

} // end namespace quanovel

// end of file
