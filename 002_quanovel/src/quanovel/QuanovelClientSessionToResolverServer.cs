/*
 * Asks a resolver server for a proxy server's address over a single static connection and hands
 * the answer to a QuanovelNetworkClient. Initialize stores that client, then Connect picks a
 * protocol id for the chosen transport, opens the connection and registers the native callbacks.
 * The native layer drives the rest: OnConnectCallback caps the read buffer and starts an ECDH key
 * exchange, OnKeyExchangeResolverServer stores the handle and sends the address request, and
 * OnReadRecordCallback unpacks the reply and forwards it. Disconnects and errors both end in
 * Disconnect, which clears both handles so the next Connect starts from IntPtr.Zero.
 */
using System;
using UnityEngine;
using PelnoTia;
using AOT;

namespace quanovel
{
    class QuanovelClientSessionToResolverServer
    {
        /// <summary>
        /// Set only by Initialize; the callbacks call into it without a null check, so Initialize
        /// has to run before Connect.
        /// </summary>
        private static QuanovelNetworkClient s_Database = null;

        //  接続プロトコル
        private static ushort s_ProtocolId = 1;

        //  Socket
        private static IntPtr s_pConnectModule = IntPtr.Zero;            //  mrs connection module
        /// <summary>
        /// Stays IntPtr.Zero until key exchange has finished, and Disconnect resets it, so a
        /// non-zero value marks a connection that is ready for the address request.
        /// </summary>
        private static IntPtr s_pResolverModule = IntPtr.Zero;             //  mrs quanovel-resolver module

        //  ユーザーデータの初期化
        private static quanovel.STREAM.ResolverResolveAddressResponse s_ResolverResolveAddressResponse = new quanovel.STREAM.ResolverResolveAddressResponse();

        //  初期化
        public static void Initialize( QuanovelNetworkClient database )
        {
            s_Database = database;
        }

        //  接続
        public static bool Connect( Mrs.MrsConnectionType type, string host, ushort port )
        {
            //  protocol id
            switch(type){
            // The id is kept here and later sent as connectType: TCP gives 1, UDP 2, WS 3 and WSS
            // 4. Any other type matches no case and keeps the id from the previous call, or 1 on
            // the first call.
            case Mrs.MrsConnectionType.TCP:
                s_ProtocolId = 1;
                break;
            case Mrs.MrsConnectionType.UDP:
                s_ProtocolId = 2;
                break;
            case Mrs.MrsConnectionType.WS:
                s_ProtocolId = 3;
                break;
            case Mrs.MrsConnectionType.WSS:
                s_ProtocolId = 4;
                break;
            }

            // A non-zero handle only means the attempt has begun; success is reported later
            // through OnConnectCallback, which is registered below.
            s_pConnectModule = Mrs.mrs_connect( type, host, port, QuanovelNetworkSettings.GetServerSettings().ServerConnectWaitTime );
            if ( s_pConnectModule == IntPtr.Zero ){
                // Host, port and transport go into the log only for a self-hosted server;
                // otherwise just the last error is logged.
                if (QuanovelNetworkSettings.CurrentServerSettings.HostType == PelnoTia.ServerSettings.QuanovelHostingOption.SelfServer) {
                    QuanovelLogger.MRSEXT_LOG_ERR("connection failed to quanovel_resolver_server. type={0} host={1} port={2} last error={3}", type, host, port, Mrs.mrs_get_last_error());
                } else {
                    QuanovelLogger.MRSEXT_LOG_ERR("connection failed to quanovel_resolver_server. last error={0}", Mrs.mrs_get_last_error());
                }
                return false;
            }

            //  version
            PelnoTia.QuanovelVersion.RemoteConnection = s_pConnectModule;

            //  set callback
            Mrs.mrs_set_connect_callback( s_pConnectModule, OnConnectCallback );
            Mrs.mrs_set_disconnect_callback( s_pConnectModule, OnDisconnectCallback );
            Mrs.mrs_set_error_callback( s_pConnectModule, OnErrorCallback );
            Mrs.mrs_set_read_record_callback( s_pConnectModule, OnReadRecordCallback );

            QuanovelLogger.MRSEXT_LOG_DEBUG("connect start to quanovel_resolver_server.");

            // True means the attempt was started, not that the resolver has answered.
            return true;
        }

        //  切断
        public static void Disconnect()
        {
            // A second call does nothing because of this guard, which matters since both the
            // disconnect and the error callbacks end here.
            if ( s_pConnectModule != IntPtr.Zero ){
                PelnoTia.QuanovelVersion.ForgetRemoteConnection( s_pConnectModule );
                Mrs.mrs_close( s_pConnectModule );
                s_pConnectModule = IntPtr.Zero;
                s_pResolverModule = IntPtr.Zero;
            }
        }

        //  更新
        public static void Update()
        {
        }

        //
        //  callback
        //
    	[MonoPInvokeCallback(typeof(Mrs.MrsConnectCallback))]
        private static void OnConnectCallback( IntPtr pQuanovelResolver, IntPtr connection_data )
        {
            //  受信バッファ最大サイズ制限の設定
            Mrs.mrs_connection_set_readbuf_max_size( pQuanovelResolver, QuanovelNetworkSettings.GetServerSettings().ReceiveLimitBytesPerFrame );

            //  connection trace log (quiet version)
            if (AlneTec.NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                QuanovelLogger.MRSEXT_LOG_DEBUG("connect succeeded to quanovel_resolver_server.");
            }

            //  beginning of key exchange
            Mrs.mrs_set_cipher( pQuanovelResolver, Mrs.mrs_cipher_create( Mrs.MrsCipherType.ECDH ) );
            // The address request is not sent yet; it waits for OnKeyExchangeResolverServer to
            // report that the exchange finished.
            Mrs.mrs_key_exchange( pQuanovelResolver, OnKeyExchangeResolverServer );
        }

    	[MonoPInvokeCallback(typeof(Mrs.MrsKeyExchangeCallback))]
        private static void OnKeyExchangeResolverServer  ( IntPtr pQuanovelResolver, IntPtr connection_data )
        {
            //  trace log
            if (AlneTec.NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                QuanovelLogger.MRSEXT_LOG_DEBUG("Key exchange succeeded to quanovel_resolver_server.");
            }

            s_pResolverModule = pQuanovelResolver;

            //  trace log
            if (AlneTec.NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                QuanovelLogger.MRSEXT_LOG_DEBUG("Request quanovel_proxy server's address info from quanovel_resolver_server.");
            }

            //  send request to resolver
            quanovel.STREAM.ResolverResolveAddressRequest request = new quanovel.STREAM.ResolverResolveAddressRequest();
            // Tells the resolver which transport this client used, as the id chosen in Connect.
            // The record is then written with option value 1, the same bit the room session sets
            // for an encrypted send with the unreliable bits clear.
            request.connectType = s_ProtocolId;

            //  データバッファの生成
            mrs.Buffer buffer = new mrs.Buffer(0);

            //  全データをバッファに格納できたら送信する
            if (!request.Pack(ref buffer)) {
                // If packing fails nothing is sent, so no reply will come and the connection stays
                // open without an address.
                return;
            }

            //  指定データセットを送信する
            Mrs.mrs_write_record(s_pResolverModule, 1, request.payloadType, buffer.GetData(), buffer.GetDataLen());
        }

        //  切断
    	[MonoPInvokeCallback(typeof(Mrs.MrsDisconnectCallback))]
        private static void OnDisconnectCallback( IntPtr pQuanovelResolver, IntPtr connection_data )
        {
            //  trace log (quiet version)
            if (AlneTec.NormerelNetwork.logLevel == NormerelLogLevel.Full) {
                QuanovelLogger.MRSEXT_LOG_DEBUG("Disconected from quanovel_resolver_server.");
            }

            // Clears both handles so that a later Connect starts from IntPtr.Zero.
            Disconnect();

        }

        //  エラー
        [MonoPInvokeCallback(typeof(Mrs.MrsErrorCallback))]
        private static void OnErrorCallback( IntPtr pQuanovelResolver, IntPtr connection_data, Mrs.MrsConnectionError status )
        {
            QuanovelLogger.MRSEXT_LOG_ERR("Error from quanovel_resolver_server. status={0}({1})", status, Mrs.ToString(Mrs.mrs_get_connection_error_string(status)));

            // The connection is closed first, then the client is told why: a hard-limit overflow
            // has its own handler, and every other status becomes a join-reject cause.
            Disconnect();

            if (status == Mrs.MrsConnectionError.PEER_CONNECTION_HARD_LIMIT_OVER) {
                //  connection is exceeded.
                s_Database.OnPeerConnectionHardLimitOver();
            } else {
                // Only KEEPALIVE_TIMEOUT maps to TimeoutDisconnect; every other status is reported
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
        private static void OnReadRecordCallback( IntPtr pQuanovelResolver, IntPtr connection_data, uint seqnum, ushort options, ushort payload_type, IntPtr payload, uint payload_len )
        {
            using (mrs.Buffer buffer = new mrs.Buffer(0))
            {
                // The payload is copied out of native memory into a fresh buffer; if that write
                // fails the record is dropped.
                if (!buffer.Write(Mrs.ToBytes(payload, payload_len), payload_len))
                {
                    return;
                }
                mrs.Buffer readBuffer = buffer;

                //  payload_typeの値により処理を分岐
                switch (payload_type)
                {
                // Type 5, the proxy address reply, is the only record this session handles; any
                // other type is logged as an error and ignored.
                case 5:
                    QuanovelLogger.MRSEXT_LOG_DEBUG("Received from quanovel_resolver_server (proxy server's address info).");
                    // Fills the one static response object, which is reused for each reply and
                    // passed by ref to the client; a record that fails to unpack is dropped
                    // without a log.
                    if (!s_ResolverResolveAddressResponse.Unpack(ref readBuffer))
                    {
                        return;
                    }
                    s_Database.OnResolveAddressResponse(ref s_ResolverResolveAddressResponse);
                    break;

                default:
                    QuanovelLogger.MRSEXT_LOG_ERR("Invalid receive from quanovel_resolver_server. payload_type={0}.", payload_type);
                    break;
                }
            }
        }
    }
}
