/*
 * Gives the link code stable entry points by forwarding each call one-to-one to a member of
 * A.ClientSessionBase, adding no state or checks of its own. The response and request structs
 * travel by ref, so the handlers see the caller's struct without a copy.
 */
using PelnoTia;
using quanovel.STREAM;

namespace quanovel
{
    /// <summary>
    /// A.ClientSessionBase under the names that the resolver and room link classes call.
    /// </summary>
    internal abstract class QuanovelNetworkClient : A.ClientSessionBase
    {
        public void OnResolveAddressResponse(ref ResolverResolveAddressResponse response) { HandleResolveAddressResponse(ref response); }
        public void OnPeerConnectionHardLimitOver() { ReportMaxConnectionReached(); }
        /// <summary>
        /// SetJoinRejectDetails and OnResponsePlayerLogin are virtual, so a subclass can add work
        /// or replace the forwarding; the other entry points cannot be overridden.
        /// </summary>
        public virtual void SetJoinRejectDetails(DisconnectCause cause) { ReportConnectionFailure(cause); }
        /// <summary>
        /// The room login is sent from here, so it always follows the key exchange.
        /// </summary>
        public void OnRoomServerKeyExchanged() { SendRoomLogin(); }
        /// <summary>
        /// A self-initiated disconnect and a lobby view reset both end in the same OnRoomLinkClosed
        /// call.
        /// </summary>
        public void OnSelfDisconnect() { OnRoomLinkClosed(); }
        public void OnResetLobbyView() { OnRoomLinkClosed(); }
        public virtual void OnResponsePlayerLogin(ref RoomLoginPlayerResponse response) { HandleRoomLoginResponse(ref response); }
        public void OnResponseJoinedPlayer(ref RoomJoinedPlayerResponse response) { HandlePlayerJoinedResponse(ref response); }
        public void OnResponseLeftPlayer(ref RoomLeftPlayerResponse response) { HandlePlayerLeftResponse(ref response); }
        public void OnResponseUpdateHostId(ref RoomUpdateHostIdResponse response) { HandleHostIdUpdateResponse(ref response); }
        public void OnResponseRPC(ref RoomRPCResponse response) { HandleRpcResponse(ref response); }
        public void OnResponseRPCBuffer(ref RoomRPCBufferResponse response) { HandleRpcBufferResponse(ref response); }
        public void OnRoomServerInstantiateSceneObjectRequest(ref RoomServerSVC_InstantiateSceneObjectRequest request) { HandleInstantiateSceneObjectRequest(ref request); }
        public void OnRoomServerDestroySceneObjectRequest(ref RoomServerSVC_DestroySceneObjectRequest request) { HandleDestroySceneObjectRequest(ref request); }
        public void OnRoomServerRPCRequest(ref RoomServerSVC_RPCRequest request) { HandleServerRpcRequest(ref request); }
    }
}
