/*
 * Runs a client network session across a resolver, a proxy and a room server. Outgoing calls
 * become request structs, and incoming replies become calls to the abstract On... callbacks that a
 * subclass implements. ConnectToResolver opens the first link, and HandleResolveAddressResponse
 * replaces it with a proxy link. HandleProxyCheckResponse and HandleMasterCheckResponse then chain
 * through SendMasterCheck into OnMasterChecked, which marks the peer Connected. Room create and
 * join requests go through the proxy; their success handlers set roomAction and open the room
 * server link, whose login reply reaches ReportRoomEntered. In a room, the Send... methods frame
 * values into byte payloads that are sent at once or held in four reliable caches until
 * FlushReliableRequests batches them, and HandleRpcResponse decodes such payloads by their first
 * byte; ResetSessionState has to run before any of this because the caches, queue and tables it
 * creates are used without null checks.
 */
namespace A
{
    using PelnoTia;
    using mrs;
    using quanovel;
    using static Mrs;
    using Definitions = PelnoTia.Definitions;
    using quanovel.STREAM;
    using quanovel.STREAM.Extensions;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Base class for the client session. It drives the resolver, proxy and room server steps and
    /// hands what arrives to the abstract On... handlers that subclasses implement. All fields stay
    /// null until ResetSessionState() runs, because the constructor sets nothing.
    /// </summary>
    internal abstract class ClientSessionBase : PelnoTia.MonoBehaviour
    {
        /// <summary>
        /// ConnectToResolver writes appName, appVersion and authId, and only SendMasterCheck reads
        /// them. A master check sent before ConnectToResolver therefore carries the empty strings
        /// set by ResetSessionState.
        /// </summary>
        private string appName;
        private string appVersion;
        private string authId;
        /// <summary>
        /// Holds whatever table ConnectToResolver receives, null included. SendProxyCheck encodes
        /// it only when it is non-null, and only for the two web-server auth types.
        /// </summary>
        private Hashtable authParameters;
        /// <summary>
        /// ResetSessionState sets this to an empty string and GetCachedName returns it; no other
        /// method in this class writes it.
        /// </summary>
        private string cachedName;
        /// <summary>
        /// SendMasterCheck writes this from the proxy check reply, and SendRoomLogin reads it back
        /// to report it to the room server.
        /// </summary>
        private ulong proxyClientUid;
        /// <summary>
        /// OnMasterChecked writes this. SendMasterCheck sends the value held at that moment: 0
        /// after ResetSessionState, or the uid from an earlier master check. SendRoomLogin also
        /// sends it.
        /// </summary>
        private uint masterClientUid;
        /// <summary>
        /// ReportRoomEntered writes this, and it is copied into each RoomRPCRequest and into
        /// SendHostIdUpdate. It stays 0 until a room login succeeds after ResetSessionState.
        /// </summary>
        private ulong roomId;
        /// <summary>
        /// SendRoomLeave and OnRoomLinkClosed write this. OnRoomLinkClosed compares against it so
        /// that its lobby step runs once for each SessionStamp value.
        /// </summary>
        private string leaveStamp;
        /// <summary>
        /// These are the four reliable caches, chosen by the encrypt and useJson flags of the
        /// queuing methods. FlushReliableRequests drains them in the order encryptedJson,
        /// encrypted, json, plain, which differs from the order in which they are declared here.
        /// </summary>
        private List<RoomRPCRequest> encryptedJsonRequests;
        private List<RoomRPCRequest> jsonRequests;
        private List<RoomRPCRequest> encryptedRequests;
        private List<RoomRPCRequest> plainRequests;
        /// <summary>
        /// stateNumber and stateFlag are only reset and exposed through their accessors; no method
        /// in this class reads them for its own logic.
        /// </summary>
        private int stateNumber;
        private bool stateFlag;
        /// <summary>
        /// Goes from Disconnected (after a reset or a failed resolver connect) to Connecting (once
        /// the resolver connect is accepted) to Connected (in OnMasterChecked). SetPeerStateValue
        /// also lets other code in the assembly set it.
        /// </summary>
        private Definitions.PeerStateValue peerState;
        /// <summary>
        /// Records the last room step: Create, Join or RandomJoin from the success handlers,
        /// LeaveRoom from MarkRoomLeftAndDisconnect, and LeaveLobby from ReportLobbyLeft. Its byte
        /// value becomes the step code in ReportRoomEntered and in a failed room login.
        /// OnRoomLinkClosed branches on LeaveRoom.
        /// </summary>
        private RoomStep roomAction;
        /// <summary>
        /// The lobby chosen by the last create, force-join or random-join request. When the client
        /// is not in a lobby, a success handler adopts it as NormerelNetwork.lobby and then clears
        /// it. ResetSessionState does not touch it.
        /// </summary>
        private PelnoTia.LobbyInfo pendingLobby;
        /// <summary>
        /// Scratch list reused for every 0xd8 frame in HandleRpcResponse. It is cleared at the
        /// start of each frame and copied out with ToArray before the handler sees it.
        /// </summary>
        private ArrayList voiceParameters;
        /// <summary>
        /// Buffer size hint that SendViewData reads and raises.
        /// </summary>
        private uint objectStreamBufferSize;
        /// <summary>
        /// Buffer size hint shared by SendEvent and SendEventToView. It only grows, and
        /// ResetSessionState does not reset it.
        /// </summary>
        private uint eventBufferSize;
        /// <summary>
        /// Staging queue for one outgoing batch in FlushRequests. It is created with room for 255
        /// requests, the same count at which FlushRequests sends a batch.
        /// </summary>
        private Queue<RoomRPCRequest> sendQueue;

        /// <summary>
        /// Every result leaves this class through these callbacks. OnStepResult receives an
        /// MrsMethods carrying a step code, built directly or through StepFailure.Create.
        /// OnMessageReceived receives a code with byte-keyed parameters. OnEventReceived,
        /// OnViewDataReceived and OnObjectStreamReceived receive payloads decoded by
        /// HandleRpcResponse or HandleServerRpcRequest. OnMasterLinkLost runs after
        /// ReportConnectionFailure and ReportMaxConnectionReached raise their messages.
        /// </summary>
        public abstract void OnMasterLinkLost();
        public abstract void OnStatusChanged(Definitions.StatusCode statusCode);
        public abstract void OnViewDataReceived(int viewId, object[] eventData, byte[] actionData, int actionDataSize);
        public abstract void OnEventReceived(byte eventCode, object[] data);
        public abstract void OnObjectStreamReceived(object[] eventData, NormerelPlayer userData, int viewID, short actionLabel);
        public abstract void OnMessageReceived(Definitions.MessageData messageData);
        public abstract void OnStepResult(MrsMethods Method);
        public abstract void OnHostIdUpdated(int hostId);

        protected ClientSessionBase()
        {
        }

        protected internal string GetCachedName()
        {
            return this.cachedName;
        }

        /// <summary>
        /// The cast to long drops the fractional part of TotalMilliseconds, so 1500.9 milliseconds
        /// becomes 1500.
        /// </summary>
        protected internal long GetUnixTimeMilliseconds()
        {
            // Milliseconds since the Unix epoch, as a long.
            return (long) (DateTime.UtcNow - new DateTime(0x7b2, 1, 1)).TotalMilliseconds;
        }

        protected internal ulong GetProxyClientUid()
        {
            return this.proxyClientUid;
        }

        protected internal uint GetMasterClientUid()
        {
            return this.masterClientUid;
        }

        protected internal ulong GetRoomId()
        {
            return this.roomId;
        }

        protected internal int GetStateNumber()
        {
            return this.stateNumber;
        }

        protected internal void SetStateNumber(int value)
        {
            this.stateNumber = value;
        }

        protected internal bool GetStateFlag()
        {
            return this.stateFlag;
        }

        protected internal void SetStateFlag(bool value)
        {
            this.stateFlag = value;
        }

        protected internal Definitions.PeerStateValue GetPeerStateValue()
        {
            return this.peerState;
        }

        internal void SetPeerStateValue(Definitions.PeerStateValue value)
        {
            this.peerState = value;
        }

        /// <summary>
        /// Every failed lobby or room reply ends here with that step's code (for example 0xe3 from
        /// HandleRoomCreateResponse) and the server result cast to short.
        /// </summary>
        protected internal void ReportStepFailure(byte code, short result)
        {
            this.OnStepResult(global::A.StepFailure.Create(code, result));
        }

        /// <summary>
        /// Creates new caches, queue, tables and ArrayList rather than clearing the old ones, and
        /// puts every scalar back to 0, false, empty or None. pendingLobby, objectStreamBufferSize
        /// and eventBufferSize keep their values.
        /// </summary>
        protected internal void ResetSessionState()
        {
            this.appName = string.Empty;
            this.appVersion = string.Empty;
            this.authId = string.Empty;
            this.authParameters = new Hashtable();
            this.cachedName = string.Empty;
            this.proxyClientUid = 0;
            this.masterClientUid = 0;
            this.roomId = 0;
            this.leaveStamp = string.Empty;
            this.encryptedJsonRequests = new List<RoomRPCRequest>();
            this.jsonRequests = new List<RoomRPCRequest>();
            this.encryptedRequests = new List<RoomRPCRequest>();
            this.plainRequests = new List<RoomRPCRequest>();
            this.stateNumber = 0;
            this.stateFlag = false;
            this.peerState = Definitions.PeerStateValue.Disconnected;
            this.roomAction = RoomStep.None;
            this.voiceParameters = new ArrayList(10);
            this.sendQueue = new Queue<RoomRPCRequest>(0xff);
        }

        /// <summary>
        /// Keeps the app and auth data for the later proxy and master checks, then opens the
        /// resolver link with the configured HostProtocol. A false result comes with an
        /// OnConnectToServerFailed message and peerState Disconnected. True only means Connect
        /// accepted the call: peerState is Connecting, and the next step runs in
        /// HandleResolveAddressResponse.
        /// </summary>
        public bool ConnectToResolver(string appAddress, ushort appPort, string appName, string appVersion, string authId, Hashtable authParameters)
        {
            this.appName = appName;
            this.appVersion = appVersion;
            this.authId = authId;
            this.authParameters = authParameters;
            // The four protocols map one to one onto connection types. A HostProtocol outside them
            // leaves NONE, which is passed to Connect as is. HandleResolveAddressResponse and the
            // room success handlers use the same mapping.
            MrsConnectionType tcp = MrsConnectionType.NONE;
            switch (global::A.ServerSettingsAccess.Current().HostProtocol)
            {
                case Definitions.ConnectionProtocol.TCP:
                {
                    tcp = MrsConnectionType.TCP;
                    break;
                }
                case Definitions.ConnectionProtocol.UDP:
                {
                    tcp = MrsConnectionType.UDP;
                    break;
                }
                case Definitions.ConnectionProtocol.WS:
                {
                    tcp = MrsConnectionType.WS;
                    break;
                }
                case Definitions.ConnectionProtocol.WSS:
                {
                    tcp = MrsConnectionType.WSS;
                    break;
                }
            }
            if (!QuanovelClientSessionToResolverServer.Connect(tcp, appAddress, appPort))
            {
                NetworkingMessages.Raise(PelnoTia.NormerelNetworkingMessage.OnConnectToServerFailed, new object[] { PelnoTia.DisconnectCause.ExceptionOnConnect });
                this.peerState = Definitions.PeerStateValue.Disconnected;
                return false;
            }
            this.peerState = Definitions.PeerStateValue.Connecting;
            return true;
        }

        /// <summary>
        /// Raises the connection-failed message with the given cause, then runs OnMasterLinkLost.
        /// peerState is not changed here.
        /// </summary>
        public void ReportConnectionFailure(PelnoTia.DisconnectCause cause)
        {
            NetworkingMessages.Raise(PelnoTia.NormerelNetworkingMessage.OnConnectionFail, new object[] { cause });
            this.OnMasterLinkLost();
        }

        /// <summary>
        /// Same sequence as ReportConnectionFailure, but with the max-connection message and
        /// ExceptionOnConnect as its argument.
        /// </summary>
        public void ReportMaxConnectionReached()
        {
            NetworkingMessages.Raise(PelnoTia.NormerelNetworkingMessage.OnNormerelMaxConnectionReached, new object[] { PelnoTia.DisconnectCause.ExceptionOnConnect });
            this.OnMasterLinkLost();
        }

        /// <summary>
        /// Builds the proxy check from the global server settings. None sends isUseCustomAuth 0.
        /// WebServer_AppointClient also sends the client's own auth server address.
        /// WebServer_AppointServer sends isUseClientCustomAuthServerAddress 0 and no address. Any
        /// other auth type leaves the request fields as new ProxyCheckRequest() created them.
        /// </summary>
        public void SendProxyCheck()
        {
            ProxyCheckRequest request = new ProxyCheckRequest();
            switch (NormerelNetworkSettings.NormerelServerSettings.CustomAuthType)
            {
                case ServerSettings.CustomAuthenticationType.None:
                {
                    request.isUseCustomAuth = 0;
                    break;
                }
                case ServerSettings.CustomAuthenticationType.WebServer_AppointClient:
                {
                    request.isUseCustomAuth = 1;
                    request.isUseClientCustomAuthServerAddress = 1;
                    request.customAuthServerAddress = new Text(NormerelNetworkSettings.NormerelServerSettings.CustomAuthServerAddress);
                    request.isIgnoreCustomAuthError = NormerelNetworkSettings.NormerelServerSettings.CustomAuth_IgnoreError ? ((byte) 1) : ((byte) 0);
                    // Auth parameters go out only when ConnectToResolver stored a non-null table.
                    // Their length field is the encoded array length cast to ushort.
                    if (this.authParameters != null)
                    {
                        request.customAuthParameters = global::A.TableCodec.ToKeyValues(ref this.authParameters);
                        request.customAuthParametersLen = (ushort) request.customAuthParameters.Length;
                    }
                    break;
                }
                case ServerSettings.CustomAuthenticationType.WebServer_AppointServer:
                {
                    request.isUseCustomAuth = 1;
                    request.isUseClientCustomAuthServerAddress = 0;
                    request.isIgnoreCustomAuthError = NormerelNetworkSettings.NormerelServerSettings.CustomAuth_IgnoreError ? ((byte) 1) : ((byte) 0);
                    if (this.authParameters != null)
                    {
                        request.customAuthParameters = global::A.TableCodec.ToKeyValues(ref this.authParameters);
                        request.customAuthParametersLen = (ushort) request.customAuthParameters.Length;
                    }
                    break;
                }
            }
            // On a non-negative result, HandleProxyCheckResponse continues with SendMasterCheck
            // using the uid from the reply.
            QuanovelClientSessionToProxyServer.Send_Proxy_Check(true, true, ref request);
        }

        /// <summary>
        /// The proxy uid is stored before sending, because SendRoomLogin() reports it to the room server later.
        /// </summary>
        private void SendMasterCheck(ulong proxyClientUid)
        {
            this.proxyClientUid = proxyClientUid;
            // clientUid is the master uid held now, which is 0 on a first check after
            // ResetSessionState. isUpdateLobbyInfo is 1 only when EnableGetLobbyData is set.
            // HandleMasterCheckResponse delivers whatever lobbyInfo entries the reply holds.
            MasterCheckRequest request = new MasterCheckRequest {
                appName = new Text(this.appName),
                quanovelVer = new Text(this.appVersion),
                authId = new Text(this.authId),
                clientName = new Text(LocalPlayerName.Current()),
                clientUid = this.GetMasterClientUid(),
                isUpdateLobbyInfo = AlneTec.NormerelNetwork.EnableGetLobbyData ? ((byte) 1) : ((byte) 0)
            };
            QuanovelClientSessionToProxyServer.Send_Master_Check(true, true, ref request);
        }

        /// <summary>
        /// Called only from HandleMasterCheckResponse after a non-negative result. With
        /// autoJoinLobby, the OnConnectedToServer message is skipped and a lobby join request goes
        /// out instead. The subclass then learns of the connection through ReportLobbyJoined once
        /// that join succeeds.
        /// </summary>
        private void OnMasterChecked(uint masterClientUid)
        {
            this.peerState = Definitions.PeerStateValue.Connected;
            this.masterClientUid = masterClientUid;
            if (AlneTec.NormerelNetwork.autoJoinLobby)
            {
                this.SendLobbyJoin(AlneTec.NormerelNetwork.lobby.Name, AlneTec.NormerelNetwork.lobby.Kind);
            }
            else
            {
                NetworkingMessages.Raise(PelnoTia.NormerelNetworkingMessage.OnConnectedToServer, new object[0]);
            }
        }

        /// <summary>
        /// Sends both uids collected by the earlier checks to the room server; each is 0 if its
        /// check has not run since ResetSessionState. HandleRoomLoginResponse passes a successful
        /// result to ReportRoomEntered.
        /// </summary>
        public void SendRoomLogin()
        {
            RoomLoginPlayerRequest request = new RoomLoginPlayerRequest {
                clientUidForMasterServer = this.GetMasterClientUid(),
                clientUidForProxyServer = this.GetProxyClientUid()
            };
            QuanovelClientSessionToRoomServer.Send_Room_LoginPlayer(true, true, ref request);
        }

        /// <summary>
        /// When roomAction is LeaveRoom, as set by MarkRoomLeftAndDisconnect() after leaving a room, the lobby rejoin or connected
        /// message runs only when SessionStamp.Current() differs from the stamp saved by SendRoomLeave() or by an earlier pass
        /// here. Storing the new value makes it run once for each value. Any other roomAction
        /// leaves the room through SendRoomLeave().
        /// </summary>
        public void OnRoomLinkClosed()
        {
            if (this.roomAction == RoomStep.LeaveRoom)
            {
                // Code 0xfe is reported on every close in the LeaveRoom state, before the stamp
                // check. HandleRoomLeaveResponse reports the same code with result 0 just before
                // it sets LeaveRoom.
                MrsMethods method = new MrsMethods();
                method.SetCode(0xfe);
                this.OnStepResult(method);
                // Example: SendRoomLeave stores stamp s1. If the link closes while
                // SessionStamp.Current() still returns s1, only the step result above goes out. If
                // it returns s2, the lobby rejoin or connected message runs and s2 is stored, so
                // another close under s2 adds nothing.
                if (this.leaveStamp != SessionStamp.Current())
                {
                    this.leaveStamp = SessionStamp.Current();
                    if (AlneTec.NormerelNetwork.autoJoinLobby)
                    {
                        this.SendLobbyJoin(AlneTec.NormerelNetwork.lobby.Name, AlneTec.NormerelNetwork.lobby.Kind);
                    }
                    else
                    {
                        NetworkingMessages.Raise(PelnoTia.NormerelNetworkingMessage.OnConnectedToServer, new object[0]);
                    }
                }
            }
            else
            {
                // In any state other than LeaveRoom, including None and LeaveLobby, a closed room
                // link starts a master room leave through SendRoomLeave.
                this.SendRoomLeave();
            }
        }

        /// <summary>
        /// Lobby kind goes out as 2 for Query, 3 for Random and 0 for any other kind; the room
        /// request methods encode it the same way. On success, HandleLobbyForceJoinResponse
        /// delivers the room list and then calls ReportLobbyJoined.
        /// </summary>
        protected internal void SendLobbyJoin(string lobbyName, PelnoTia.LobbyKind lobbyKind)
        {
            MasterLobbyForceJoinRequest request = new MasterLobbyForceJoinRequest();
            request.lobbyInfo.lobbyName = new Text(lobbyName);
            if (lobbyKind == PelnoTia.LobbyKind.Query)
            {
                request.lobbyInfo.lobbyKind = 2;
            }
            else if (lobbyKind == PelnoTia.LobbyKind.Random)
            {
                request.lobbyInfo.lobbyKind = 3;
            }
            else
            {
                request.lobbyInfo.lobbyKind = 0;
            }
            QuanovelClientSessionToProxyServer.Send_Master_Lobby_ForceJoin(true, true, ref request);
        }

        /// <summary>
        /// HandleLobbyForceJoinResponse gives ReportStepFailure this same step code 0xe5, so both
        /// outcomes arrive under one code. The room success handlers also call this method when the
        /// client was not in a lobby, after adopting pendingLobby.
        /// </summary>
        protected internal void ReportLobbyJoined()
        {
            MrsMethods method = new MrsMethods();
            method.SetCode(0xe5);
            this.OnStepResult(method);
            NetworkingMessages.Raise(PelnoTia.NormerelNetworkingMessage.OnJoinedLobby, new object[0]);
        }

        /// <summary>
        /// Sends message code 0xe0 carrying the lobby name under 0xd5, kind under 0xd4, player
        /// count under 0xe5, room count under 0xe4 and the remove flag under 0xef.
        /// HandleMasterCheckResponse always passes false; HandleLobbyUpdateResponse passes the
        /// server's flag.
        /// </summary>
        protected internal void DeliverLobbyInfo(SummaryLobbyInfo lobbyInfo, bool isRemove)
        {
            Definitions.MessageData messageData = new Definitions.MessageData {
                Code = 0xe0,
                Parameters = new Dictionary<byte, object>()
            };
            messageData.Parameters.Add(0xd5, lobbyInfo.lobbyName.text);
            messageData.Parameters.Add(0xd4, lobbyInfo.lobbyKind);
            messageData.Parameters.Add(0xe5, lobbyInfo.playerCount);
            messageData.Parameters.Add(0xe4, lobbyInfo.roomCount);
            messageData.Parameters.Add(0xef, isRemove);
            this.OnMessageReceived(messageData);
        }

        /// <summary>
        /// Sends message code 230. Its 0xde entry maps each room name to a table of that room's
        /// custom parameters plus these byte keys: 0xff max players, 0xfe visible, 0xfd open, 0xfc
        /// player count as int, and 0xf8 host id. The loop is bounded by roomInfoLen rather than
        /// roomInfos.Length, so roomInfoLen must not exceed the array length. Example: two rooms
        /// give a 0xde table with two entries.
        /// </summary>
        protected internal void DeliverRoomList(SummaryRoomInfo[] roomInfos, uint roomInfoLen)
        {
            Hashtable parameters = new Hashtable();
            for (uint i = 0; i < roomInfoLen; i++)
            {
                SummaryRoomInfo info = roomInfos[i];
                Hashtable roomTable = global::A.TableCodec.ToHashtable(ref info.roomParameters, info.roomParametersLen);
                // Hashtable.Add throws on an existing key. The decoded custom parameters must
                // therefore not already hold these byte keys, and room names within one list must
                // differ, since each name becomes a key in parameters.
                roomTable.Add((byte) 0xff, info.maxPlayers);
                roomTable.Add((byte) 0xfe, 0 != info.isVisible);
                roomTable.Add((byte) 0xfd, 0 != info.isOpen);
                roomTable.Add((byte) 0xfc, (int) info.playersLen);
                roomTable.Add((byte) 0xf8, info.hostId);
                parameters.Add(info.name.text, roomTable);
            }
            Definitions.MessageData messageData = new Definitions.MessageData {
                Code = 230,
                Parameters = new Dictionary<byte, object>()
            };
            messageData.Parameters.Add(0xde, parameters);
            this.OnMessageReceived(messageData);
        }

        /// <summary>
        /// Does not wait for a reply: ReportLobbyLeft drops the room link and reports step 0xe4 as
        /// soon as the leave request is handed to the proxy.
        /// </summary>
        protected internal void SendLobbyLeave()
        {
            QuanovelClientSessionToProxyServer.Send_Master_Lobby_Leave(true, true);
            this.ReportLobbyLeft();
        }

        /// <summary>
        /// roomAction is set to LeaveLobby before the room server is disconnected, so it already holds LeaveLobby
        /// when the disconnect happens.
        /// </summary>
        protected internal void ReportLobbyLeft()
        {
            this.roomAction = RoomStep.LeaveLobby;
            QuanovelClientSessionToRoomServer.Disconnect();
            MrsMethods method = new MrsMethods();
            method.SetCode(0xe4);
            this.OnStepResult(method);
        }

        /// <summary>
        /// Creates a room through the proxy, and HandleRoomCreateResponse opens the room server
        /// link on success. The lobby is kept in pendingLobby so that handler can adopt it when the
        /// client is not already in a lobby.
        /// </summary>
        protected internal void SendRoomCreate(string roomName, byte maxPlayers, bool isVisible, bool isOpen, PelnoTia.LobbyInfo lobbyInfo, Hashtable customRoomParameters, string[] customLobbyParameters)
        {
            // A null or empty name becomes a new Guid string, so each unnamed create sends a
            // different name.
            if ((roomName == null) || (string.Empty == roomName))
            {
                roomName = Guid.NewGuid().ToString();
            }
            // A null lobby becomes an empty-named lobby of kind 0, which the mapping below sends
            // as lobby kind 0.
            if (lobbyInfo == null)
            {
                lobbyInfo = new PelnoTia.LobbyInfo(string.Empty, 0);
            }
            this.pendingLobby = lobbyInfo;
            MasterRoomCreateRequest request = new MasterRoomCreateRequest();
            // Protocol numbers 1, 2, 3 and 4 are sent for TCP, UDP, WS and WSS; any other
            // HostProtocol leaves protocol as the new request had it. SendRoomJoin,
            // SendRoomForceJoin and SendRoomRandomJoin use the same numbers.
            switch (global::A.ServerSettingsAccess.Current().HostProtocol)
            {
                case Definitions.ConnectionProtocol.TCP:
                {
                    request.protocol = 1;
                    break;
                }
                case Definitions.ConnectionProtocol.UDP:
                {
                    request.protocol = 2;
                    break;
                }
                case Definitions.ConnectionProtocol.WS:
                {
                    request.protocol = 3;
                    break;
                }
                case Definitions.ConnectionProtocol.WSS:
                {
                    request.protocol = 4;
                    break;
                }
            }
            request.roomInfo.name = new Text(roomName);
            request.roomInfo.maxPlayers = maxPlayers;
            request.roomInfo.isVisible = isVisible ? ((byte) 1) : ((byte) 0);
            request.roomInfo.isOpen = isOpen ? ((byte) 1) : ((byte) 0);
            // The room parameter and lobby parameter lengths are taken from the encoded arrays and
            // cast to ushort.
            request.roomInfo.roomParameters = global::A.TableCodec.ToKeyValues(ref customRoomParameters);
            request.roomInfo.roomParametersLen = (ushort) request.roomInfo.roomParameters.Length;
            request.roomInfo.lobbyParameters = global::A.TextCodec.ToTexts(ref customLobbyParameters);
            request.roomInfo.lobbyParametersLen = (ushort) request.roomInfo.lobbyParameters.Length;
            request.lobbyInfo.lobbyName = new Text(lobbyInfo.Name);
            request.lobbyInfo.lobbyKind = 0;
            if (lobbyInfo.Kind == PelnoTia.LobbyKind.Query)
            {
                request.lobbyInfo.lobbyKind = 2;
            }
            else if (lobbyInfo.Kind == PelnoTia.LobbyKind.Random)
            {
                request.lobbyInfo.lobbyKind = 3;
            }
            // playerParametersLen is the table's Count, read before encoding, not the encoded
            // array length used for room parameters. The global player's customParameters must be
            // non-null, because Count is read directly.
            Hashtable customPlayerParameters = AlneTec.NormerelNetwork.player.customParameters;
            request.roomInfo.playerParametersLen = (ushort) customPlayerParameters.Count;
            request.roomInfo.playerParameters = global::A.PlayerParameterCodec.ToKeyValues(ref customPlayerParameters);
            QuanovelClientSessionToProxyServer.Send_Master_Room_Create(true, true, ref request);
        }

        /// <summary>
        /// Joins a named room. Unlike the other room requests it does not set pendingLobby, so when
        /// the client is not in a lobby, HandleRoomJoinResponse adopts whatever lobby an earlier
        /// create, force-join or random-join request left there.
        /// </summary>
        protected internal void SendRoomJoin(string roomName)
        {
            MasterRoomJoinRequest request = new MasterRoomJoinRequest();
            switch (global::A.ServerSettingsAccess.Current().HostProtocol)
            {
                case Definitions.ConnectionProtocol.TCP:
                {
                    request.protocol = 1;
                    break;
                }
                case Definitions.ConnectionProtocol.UDP:
                {
                    request.protocol = 2;
                    break;
                }
                case Definitions.ConnectionProtocol.WS:
                {
                    request.protocol = 3;
                    break;
                }
                case Definitions.ConnectionProtocol.WSS:
                {
                    request.protocol = 4;
                    break;
                }
            }
            request.roomName = new Text(roomName);
            Hashtable customPlayerParameters = AlneTec.NormerelNetwork.player.customParameters;
            request.playerParametersLen = (ushort) customPlayerParameters.Count;
            request.playerParameters = global::A.PlayerParameterCodec.ToKeyValues(ref customPlayerParameters);
            QuanovelClientSessionToProxyServer.Send_Master_Room_Join(true, true, ref request);
        }

        /// <summary>
        /// Builds the same fields as SendRoomCreate and stores pendingLobby the same way, but
        /// passes roomName through unchanged, even when it is null or empty.
        /// </summary>
        protected internal void SendRoomForceJoin(string roomName, byte maxPlayers, bool isVisible, bool isOpen, PelnoTia.LobbyInfo lobbyInfo, Hashtable customRoomParameters, string[] customLobbyParameters)
        {
            if (lobbyInfo == null)
            {
                lobbyInfo = new PelnoTia.LobbyInfo(string.Empty, 0);
            }
            this.pendingLobby = lobbyInfo;
            MasterRoomForceJoinRequest request = new MasterRoomForceJoinRequest();
            switch (global::A.ServerSettingsAccess.Current().HostProtocol)
            {
                case Definitions.ConnectionProtocol.TCP:
                {
                    request.protocol = 1;
                    break;
                }
                case Definitions.ConnectionProtocol.UDP:
                {
                    request.protocol = 2;
                    break;
                }
                case Definitions.ConnectionProtocol.WS:
                {
                    request.protocol = 3;
                    break;
                }
                case Definitions.ConnectionProtocol.WSS:
                {
                    request.protocol = 4;
                    break;
                }
            }
            request.roomInfo.name = new Text(roomName);
            request.roomInfo.maxPlayers = maxPlayers;
            request.roomInfo.isVisible = isVisible ? ((byte) 1) : ((byte) 0);
            request.roomInfo.isOpen = isOpen ? ((byte) 1) : ((byte) 0);
            request.roomInfo.roomParameters = global::A.TableCodec.ToKeyValues(ref customRoomParameters);
            request.roomInfo.roomParametersLen = (ushort) request.roomInfo.roomParameters.Length;
            request.roomInfo.lobbyParameters = global::A.TextCodec.ToTexts(ref customLobbyParameters);
            request.roomInfo.lobbyParametersLen = (ushort) request.roomInfo.lobbyParameters.Length;
            request.lobbyInfo.lobbyName = new Text(lobbyInfo.Name);
            request.lobbyInfo.lobbyKind = 0;
            if (lobbyInfo.Kind == PelnoTia.LobbyKind.Query)
            {
                request.lobbyInfo.lobbyKind = 2;
            }
            else if (lobbyInfo.Kind == PelnoTia.LobbyKind.Random)
            {
                request.lobbyInfo.lobbyKind = 3;
            }
            Hashtable customPlayerParameters = AlneTec.NormerelNetwork.player.customParameters;
            request.roomInfo.playerParametersLen = (ushort) customPlayerParameters.Count;
            request.roomInfo.playerParameters = global::A.PlayerParameterCodec.ToKeyValues(ref customPlayerParameters);
            QuanovelClientSessionToProxyServer.Send_Master_Room_ForceJoin(true, true, ref request);
        }

        /// <summary>
        /// Null room parameters become an empty table, and a null filter becomes an empty string,
        /// before encoding. matchingMode goes out as its byte value, and the room parameters sit at
        /// the top level of the request rather than inside a roomInfo.
        /// </summary>
        protected internal void SendRoomRandomJoin(byte maxPlayers, Definitions.MatchmakingMode matchingMode, PelnoTia.LobbyInfo lobbyInfo, string keyValueFilter, Hashtable customRoomParameters)
        {
            if (customRoomParameters == null)
            {
                customRoomParameters = new Hashtable();
            }
            if (lobbyInfo == null)
            {
                lobbyInfo = new PelnoTia.LobbyInfo(string.Empty, 0);
            }
            this.pendingLobby = lobbyInfo;
            if (keyValueFilter == null)
            {
                keyValueFilter = string.Empty;
            }
            MasterRoomRandomJoinRequest request = new MasterRoomRandomJoinRequest();
            switch (global::A.ServerSettingsAccess.Current().HostProtocol)
            {
                case Definitions.ConnectionProtocol.TCP:
                {
                    request.protocol = 1;
                    break;
                }
                case Definitions.ConnectionProtocol.UDP:
                {
                    request.protocol = 2;
                    break;
                }
                case Definitions.ConnectionProtocol.WS:
                {
                    request.protocol = 3;
                    break;
                }
                case Definitions.ConnectionProtocol.WSS:
                {
                    request.protocol = 4;
                    break;
                }
            }
            request.maxPlayers = maxPlayers;
            request.matchingMode = (byte) matchingMode;
            request.lobbyInfo.lobbyName = new Text(lobbyInfo.Name);
            request.lobbyInfo.lobbyKind = 0;
            if (lobbyInfo.Kind == PelnoTia.LobbyKind.Query)
            {
                request.lobbyInfo.lobbyKind = 2;
            }
            else if (lobbyInfo.Kind == PelnoTia.LobbyKind.Random)
            {
                request.lobbyInfo.lobbyKind = 3;
            }
            request.keyValueFilter = new Text(keyValueFilter);
            request.roomParameters = global::A.TableCodec.ToKeyValues(ref customRoomParameters);
            request.roomParametersLen = (ushort) request.roomParameters.Length;
            Hashtable customPlayerParameters = AlneTec.NormerelNetwork.player.customParameters;
            request.playerParametersLen = (ushort) customPlayerParameters.Count;
            request.playerParameters = global::A.PlayerParameterCodec.ToKeyValues(ref customPlayerParameters);
            QuanovelClientSessionToProxyServer.Send_Master_Room_RandomJoin(true, true, ref request);
        }

        /// <summary>
        /// Stores roomId before any callback, so sends made from inside OnStepResult already carry
        /// the new room. The step code is roomAction's byte value, so a room reached through
        /// HandleRoomCreateResponse reports RoomStep.Create.
        /// </summary>
        protected internal void ReportRoomEntered(quanovel.STREAM.RoomInfo roomInfo, ulong roomId, int playerId)
        {
            this.roomId = roomId;
            MrsMethods evObj = new MrsMethods();
            evObj.SetCode((byte) this.roomAction);
            evObj.SetResult(0);
            evObj.GetValues()[global::A.StepValueKey.RoomName] = roomInfo.name.text;
            evObj.GetValues()[global::A.StepValueKey.MaxPlayers] = roomInfo.maxPlayers;
            evObj.GetValues()[global::A.StepValueKey.LocalPlayerId] = playerId;
            evObj.GetValues()[global::A.StepValueKey.IsVisible] = 0 != roomInfo.isVisible;
            evObj.GetValues()[global::A.StepValueKey.IsOpen] = 0 != roomInfo.isOpen;
            evObj.GetValues()[global::A.StepValueKey.RoomParameters] = global::A.TableCodec.ToHashtable(ref roomInfo.roomParameters, roomInfo.roomParametersLen);
            evObj.GetValues()[global::A.StepValueKey.LobbyParameters] = global::A.TextCodec.ToStrings(ref roomInfo.lobbyParameters, roomInfo.lobbyParametersLen);
            this.OnStepResult(evObj);
            // The host id, then each player's info, follow the step result, with one player
            // message per entry in roomInfo.players up to playersLen.
            this.DeliverHostId(roomInfo);
            for (ushort i = 0; i < roomInfo.playersLen; i++)
            {
                this.DeliverPlayerInfo(roomInfo.players[i]);
            }
        }

        protected internal void DeliverHostId(quanovel.STREAM.RoomInfo roomInfo)
        {
            this.OnHostIdUpdated(roomInfo.hostId);
        }

        /// <summary>
        /// Sends message code 0xff with the player id under 0xfe and the decoded parameters under
        /// 0xf9. The player name is added under byte key 0xff only when decoding succeeds. When
        /// TryToHashtable returns false, its out value is still sent under 0xf9, without the name.
        /// </summary>
        protected internal void DeliverPlayerInfo(quanovel.STREAM.PlayerInfo playerInfo)
        {
            Hashtable hashtable;
            if (global::A.PlayerParameterCodec.TryToHashtable(ref playerInfo.parameters, playerInfo.parametersLen, out hashtable))
            {
                hashtable.Add((byte) 0xff, playerInfo.name.text);
            }
            Definitions.MessageData messageData = new Definitions.MessageData {
                Code = 0xff,
                Parameters = new Dictionary<byte, object>()
            };
            messageData.Parameters.Add(0xfe, playerInfo.id);
            messageData.Parameters.Add(0xf9, hashtable);
            this.OnMessageReceived(messageData);
        }

        /// <summary>
        /// A removal entry carries only 0xfb = true. Other entries use the same keys as
        /// DeliverRoomList(SummaryRoomInfo[], uint).
        /// </summary>
        protected internal void DeliverRoomUpdate(SummaryRoomInfo roomInfo, bool isRemove)
        {
            Hashtable hashtable;
            Hashtable parameters = new Hashtable();
            if (isRemove)
            {
                hashtable = new Hashtable();
                hashtable.Add((byte) 0xfb, isRemove);
            }
            else
            {
                hashtable = global::A.TableCodec.ToHashtable(ref roomInfo.roomParameters, roomInfo.roomParametersLen);
                hashtable.Add((byte) 0xff, roomInfo.maxPlayers);
                hashtable.Add((byte) 0xfe, 0 != roomInfo.isVisible);
                hashtable.Add((byte) 0xfd, 0 != roomInfo.isOpen);
                hashtable.Add((byte) 0xfc, (int) roomInfo.playersLen);
                hashtable.Add((byte) 0xf8, roomInfo.hostId);
            }
            // Each message carries a single room keyed by its name, in the same 0xde layout as
            // DeliverRoomList but under message code 0xe5.
            parameters.Add(roomInfo.name.text, hashtable);
            Definitions.MessageData messageData = new Definitions.MessageData {
                Code = 0xe5,
                Parameters = new Dictionary<byte, object>()
            };
            messageData.Parameters.Add(0xde, parameters);
            this.OnMessageReceived(messageData);
        }

        /// <summary>
        /// The name count is cast to ushort, so 70000 names, for example, become 4464 and only that
        /// many are copied. HandleSearchPlayersResponse reports the reply as step code 0xde.
        /// </summary>
        protected internal void SendSearchPlayers(string[] playerNames)
        {
            MasterSearchPlayersRequest request = new MasterSearchPlayersRequest {
                playerNamesLen = (ushort) playerNames.Length
            };
            for (ushort i = 0; i < request.playerNamesLen; i++)
            {
                request.playerNames[i].text = playerNames[i];
            }
            QuanovelClientSessionToProxyServer.Send_Master_SearchPlayes(true, true, ref request);
        }

        /// <summary>
        /// These update requests change nothing locally. Each reply handler turns the server's
        /// value into a room property change; for max players, the value goes under byte key 0xff.
        /// </summary>
        protected internal void SendMaxPlayersUpdate(byte maxPlayers)
        {
            MasterRoomUpdateMaxPlayersRequest request = new MasterRoomUpdateMaxPlayersRequest {
                maxPlayers = maxPlayers
            };
            QuanovelClientSessionToProxyServer.Send_Master_Room_UpdateMaxPlayers(true, true, ref request);
        }

        /// <summary>
        /// HandleIsVisibleUpdateResponse reports a visibility reply as a room property under byte
        /// key 0xfe.
        /// </summary>
        protected internal void SendIsVisibleUpdate(bool isVisible)
        {
            MasterRoomUpdateIsVisibleRequest request = new MasterRoomUpdateIsVisibleRequest {
                isVisible = isVisible ? ((byte) 1) : ((byte) 0)
            };
            QuanovelClientSessionToProxyServer.Send_Master_Room_UpdateIsVisible(true, true, ref request);
        }

        /// <summary>
        /// HandleIsOpenUpdateResponse reports an open-state reply as a room property under byte key
        /// 0xfd.
        /// </summary>
        protected internal void SendIsOpenUpdate(bool isOpen)
        {
            MasterRoomUpdateIsOpenRequest request = new MasterRoomUpdateIsOpenRequest {
                isOpen = isOpen ? ((byte) 1) : ((byte) 0)
            };
            QuanovelClientSessionToProxyServer.Send_Master_Room_UpdateIsOpen(true, true, ref request);
        }

        /// <summary>
        /// Room parameters are encoded with the same TableCodec used for room creation.
        /// HandleRoomParametersUpdateResponse decodes the reply's parameters back into a room
        /// property change.
        /// </summary>
        protected internal void SendRoomParametersUpdate(Hashtable customRoomParameters)
        {
            MasterRoomUpdateRoomParametersRequest request = new MasterRoomUpdateRoomParametersRequest {
                roomParameters = global::A.TableCodec.ToKeyValues(ref customRoomParameters)
            };
            request.roomParametersLen = (ushort) request.roomParameters.Length;
            QuanovelClientSessionToProxyServer.Send_Master_Room_UpdateRoomParameters(true, true, ref request);
        }

        /// <summary>
        /// Room property change with player id 0. DeliverPlayerParametersChanged(int, Hashtable) is the
        /// same message with a real player id.
        /// </summary>
        protected internal void DeliverRoomPropertiesChanged(Hashtable customRoomParameters)
        {
            // The update handlers pass single-key tables here: 0xff max players, 0xfe visible,
            // 0xfd open and 0xf8 host id. These are the same byte keys DeliverRoomList puts in
            // each room's table.
            Definitions.MessageData messageData = new Definitions.MessageData {
                Code = 0xfd,
                Parameters = new Dictionary<byte, object>()
            };
            messageData.Parameters.Add(0xfb, customRoomParameters);
            messageData.Parameters.Add(0xfd, 0);
            this.OnMessageReceived(messageData);
        }

        protected internal void DeliverLobbyParametersChanged(string[] customLobbyParameters)
        {
            // The lobby parameter array travels as a room property change whose table holds it
            // under byte key 250, with player id 0 as in DeliverRoomPropertiesChanged.
            Hashtable parameters = new Hashtable();
            parameters.Add((byte) 250, customLobbyParameters);
            Definitions.MessageData messageData = new Definitions.MessageData {
                Code = 0xfd,
                Parameters = new Dictionary<byte, object>()
            };
            messageData.Parameters.Add(0xfb, parameters);
            messageData.Parameters.Add(0xfd, 0);
            this.OnMessageReceived(messageData);
        }

        protected internal void SendLobbyParametersUpdate(string[] customLobbyParameters)
        {
            MasterRoomUpdateLobbyParametersRequest request = new MasterRoomUpdateLobbyParametersRequest {
                lobbyParameters = global::A.TextCodec.ToTexts(ref customLobbyParameters)
            };
            request.lobbyParametersLen = (ushort) request.lobbyParameters.Length;
            QuanovelClientSessionToProxyServer.Send_Master_Room_UpdateLobbyParameters(true, true, ref request);
        }

        /// <summary>
        /// Goes to the room server rather than the proxy, and carries the roomId stored by
        /// ReportRoomEntered. HandleHostIdUpdateResponse reports a host id reply as a room property
        /// under 0xf8.
        /// </summary>
        protected internal void SendHostIdUpdate(int hostId)
        {
            RoomUpdateHostIdRequest request = new RoomUpdateHostIdRequest {
                roomId = this.roomId,
                hostId = hostId
            };
            QuanovelClientSessionToRoomServer.Send_Room_UpdateHostId(true, true, ref request);
        }

        /// <summary>
        /// HandlePlayerParametersUpdateResponse calls this only when the reply's parameters decode.
        /// </summary>
        protected internal void DeliverPlayerParametersChanged(int playerId, Hashtable customPlayerParameters)
        {
            Definitions.MessageData messageData = new Definitions.MessageData {
                Code = 0xfd,
                Parameters = new Dictionary<byte, object>()
            };
            messageData.Parameters.Add(0xfb, customPlayerParameters);
            messageData.Parameters.Add(0xfd, playerId);
            this.OnMessageReceived(messageData);
        }

        /// <summary>
        /// Object-stream frames are measured against ObjectStreamSendLimitBytesPerFrame, not the
        /// RPC limit. Each request ends up in exactly one place: dropped and deleted, held in one
        /// of the four reliable caches until FlushReliableRequests() flushes it, or sent at once and deleted.
        /// </summary>
        private void QueueObjectStream(bool reliable, byte bufferType, int senderId, int[] targetIds, byte[] sendBuf, int sendBufLen, bool encrypt, bool useJson)
        {
            // If the target count, cast to ushort, exceeds 255, it is logged and dropped before
            // any request is taken from RoomRPCRequestManager, so there is nothing to delete.
            if (((ushort) targetIds.Length) > 0xff)
            {
                quanovel.QuanovelLogger.MRSEXT_LOG_ERR(Private.PrivateClass.I(), new object[] { targetIds.Length, (ushort) 0xff });
            }
            else
            {
                RoomRPCRequest evParameter = RoomRPCRequestManager.New();
                evParameter.roomId = this.roomId;
                evParameter.targets = bufferType;
                evParameter.senderId = senderId;
                evParameter.targetIdsLen = (ushort) targetIds.Length;
                for (ushort i = 0; i < evParameter.targetIdsLen; i++)
                {
                    evParameter.targetIds[i] = targetIds[i];
                }
                evParameter.data.CopyFrom(sendBuf, sendBufLen);
                // Size is measured after the payload is copied in. Example: with a limit of 1024,
                // a request whose Size() is 1100 is logged and deleted, while one of 1000 goes on.
                if (evParameter.Size() > global::A.ServerSettingsAccess.Current().ObjectStreamSendLimitBytesPerFrame)
                {
                    quanovel.QuanovelLogger.MRSEXT_LOG_ERR(Private.PrivateClass.i(), new object[] { evParameter.Size(), global::A.ServerSettingsAccess.Current().ObjectStreamSendLimitBytesPerFrame });
                    RoomRPCRequestManager.Delete(ref evParameter);
                }
                else if (reliable)
                {
                    if (encrypt)
                    {
                        if (useJson)
                        {
                            this.encryptedJsonRequests.Add(evParameter);
                        }
                        else
                        {
                            this.encryptedRequests.Add(evParameter);
                        }
                    }
                    else if (useJson)
                    {
                        this.jsonRequests.Add(evParameter);
                    }
                    else
                    {
                        this.plainRequests.Add(evParameter);
                    }
                }
                else
                {
                    // Unreliable requests go out at once, with false as the first flag, and are
                    // deleted as soon as the send call returns. Cached requests later go through
                    // Send_Room_RPCBuffer with true as that flag.
                    QuanovelClientSessionToRoomServer.Send_Room_RPC(false, encrypt, ref evParameter);
                    RoomRPCRequestManager.Delete(ref evParameter);
                }
            }
        }

        /// <summary>
        /// Same steps as QueueRpc, checked against RpcSendLimitBytesPerFrame; only the log texts
        /// differ. SendActionToTarget is its caller.
        /// </summary>
        private void QueueTargetedAction(bool reliable, byte bufferType, int senderId, int[] targetIds, byte[] sendBuf, int sendBufLen, bool encrypt, bool useJson)
        {
            if (((ushort) targetIds.Length) > 0xff)
            {
                quanovel.QuanovelLogger.MRSEXT_LOG_ERR(Private.PrivateClass.I(), new object[] { targetIds.Length, (ushort) 0xff });
            }
            else
            {
                RoomRPCRequest evParameter = RoomRPCRequestManager.New();
                evParameter.roomId = this.roomId;
                evParameter.targets = bufferType;
                evParameter.senderId = senderId;
                evParameter.targetIdsLen = (ushort) targetIds.Length;
                for (ushort i = 0; i < evParameter.targetIdsLen; i++)
                {
                    evParameter.targetIds[i] = targetIds[i];
                }
                evParameter.data.CopyFrom(sendBuf, sendBufLen);
                if (evParameter.Size() > global::A.ServerSettingsAccess.Current().RpcSendLimitBytesPerFrame)
                {
                    quanovel.QuanovelLogger.MRSEXT_LOG_ERR(Private.PrivateClass.J(), new object[] { evParameter.Size(), global::A.ServerSettingsAccess.Current().RpcSendLimitBytesPerFrame });
                    RoomRPCRequestManager.Delete(ref evParameter);
                }
                else if (reliable)
                {
                    if (encrypt)
                    {
                        if (useJson)
                        {
                            this.encryptedJsonRequests.Add(evParameter);
                        }
                        else
                        {
                            this.encryptedRequests.Add(evParameter);
                        }
                    }
                    else if (useJson)
                    {
                        this.jsonRequests.Add(evParameter);
                    }
                    else
                    {
                        this.plainRequests.Add(evParameter);
                    }
                }
                else
                {
                    QuanovelClientSessionToRoomServer.Send_Room_RPC(false, encrypt, ref evParameter);
                    RoomRPCRequestManager.Delete(ref evParameter);
                }
            }
        }

        /// <summary>
        /// Wraps a framed payload in a RoomRPCRequest for the current roomId, then drops it, caches
        /// it for FlushReliableRequests, or sends it now. A request is logged and dropped if its
        /// target count, cast to ushort, exceeds 255, or logged and deleted if it is over
        /// RpcSendLimitBytesPerFrame. Reliable requests go into one of four caches according to
        /// encrypt and useJson; unreliable ones are sent and deleted at once.
        /// </summary>
        private void QueueRpc(bool reliable, byte bufferType, int senderId, int[] targetIds, byte[] sendBuf, int sendBufLen, bool encrypt, bool useJson)
        {
            if (((ushort) targetIds.Length) > 0xff)
            {
                quanovel.QuanovelLogger.MRSEXT_LOG_ERR(Private.PrivateClass.I(), new object[] { targetIds.Length, (ushort) 0xff });
            }
            else
            {
                RoomRPCRequest evParameter = RoomRPCRequestManager.New();
                evParameter.roomId = this.roomId;
                evParameter.targets = bufferType;
                evParameter.senderId = senderId;
                evParameter.targetIdsLen = (ushort) targetIds.Length;
                for (ushort i = 0; i < evParameter.targetIdsLen; i++)
                {
                    evParameter.targetIds[i] = targetIds[i];
                }
                evParameter.data.CopyFrom(sendBuf, sendBufLen);
                // Example: with RpcSendLimitBytesPerFrame at 1024, a request whose Size() is 1100
                // is logged and deleted, while one of 1000 is sent or cached.
                if (evParameter.Size() > global::A.ServerSettingsAccess.Current().RpcSendLimitBytesPerFrame)
                {
                    quanovel.QuanovelLogger.MRSEXT_LOG_ERR(Private.PrivateClass.j(), new object[] { evParameter.Size(), global::A.ServerSettingsAccess.Current().RpcSendLimitBytesPerFrame });
                    RoomRPCRequestManager.Delete(ref evParameter);
                }
                else if (reliable)
                {
                    // encrypt with useJson selects encryptedJsonRequests, encrypt alone selects
                    // encryptedRequests, useJson alone selects jsonRequests, and neither selects
                    // plainRequests. FlushRequests later sends each cache with matching flags.
                    if (encrypt)
                    {
                        if (useJson)
                        {
                            this.encryptedJsonRequests.Add(evParameter);
                        }
                        else
                        {
                            this.encryptedRequests.Add(evParameter);
                        }
                    }
                    else if (useJson)
                    {
                        this.jsonRequests.Add(evParameter);
                    }
                    else
                    {
                        this.plainRequests.Add(evParameter);
                    }
                }
                else
                {
                    QuanovelClientSessionToRoomServer.Send_Room_RPC(false, encrypt, ref evParameter);
                    RoomRPCRequestManager.Delete(ref evParameter);
                }
            }
        }

        /// <summary>
        /// The &amp;&amp; chain stops at the first cache that cannot be drained in one call, and
        /// the later caches wait for a later call. True means all four caches are empty. Encrypted
        /// caches are flushed before plain ones, and within each, JSON before non-JSON.
        /// </summary>
        protected internal bool FlushReliableRequests()
        {
            return (((this.FlushRequests(ref this.encryptedJsonRequests, true, true) && this.FlushRequests(ref this.encryptedRequests, true, false)) && this.FlushRequests(ref this.jsonRequests, false, true)) && this.FlushRequests(ref this.plainRequests, false, false));
        }

        /// <summary>
        /// Each call sends at most one Send_Room_RPCBuffer batch. A batch goes out early, and false
        /// is returned, when the next request would push the total over RpcSendLimitBytesPerFrame
        /// or when 255 requests are queued. Example with a 1000-byte limit and sizes 400, 400, 400:
        /// the first two are queued (800 bytes); the third would make 1200, so the two go out and
        /// are deleted and removed, and the call returns false with one request left for the next
        /// call.
        /// </summary>
        private bool FlushRequests(ref List<RoomRPCRequest> reqCache, bool encrypt, bool useJson)
        {
            if (reqCache.Count == 0)
            {
                return true;
            }
            int totalSize = 0;
            for (int i = 0; i < reqCache.Count; i++)
            {
                // This check requires a non-empty queue, so the first request of a batch is always
                // queued even if it alone exceeds the limit. This matters for object-stream
                // requests, which QueueObjectStream measures against a different limit.
                if ((this.sendQueue.Count > 0) && ((totalSize + reqCache[i].Size()) > global::A.ServerSettingsAccess.Current().RpcSendLimitBytesPerFrame))
                {
                    int sentCount = this.sendQueue.Count;
                    RoomRPCBufferRequest bufferRequest = new RoomRPCBufferRequest(this.sendQueue);
                    QuanovelClientSessionToRoomServer.Send_Room_RPCBuffer(true, encrypt, ref bufferRequest);
                    bufferRequest.Dispose();
                    // The first sentCount entries of reqCache are the ones just queued,
                    // because requests are queued from index 0 in order. Freeing them from the
                    // back keeps the remaining indices valid while RemoveAt shifts the list.
                    for (int j = sentCount - 1; j >= 0; j--)
                    {
                        RoomRPCRequest req = reqCache[j];
                        RoomRPCRequestManager.Delete(ref req);
                        reqCache.RemoveAt(j);
                    }
                    return false;
                }
                this.sendQueue.Enqueue(reqCache[i]);
                totalSize += reqCache[i].Size();
                // 255 per batch matches the 0xff capacity given to sendQueue in ResetSessionState().
                if (this.sendQueue.Count >= 0xff)
                {
                    int sentCount = this.sendQueue.Count;
                    RoomRPCBufferRequest bufferRequest = new RoomRPCBufferRequest(this.sendQueue);
                    QuanovelClientSessionToRoomServer.Send_Room_RPCBuffer(true, encrypt, ref bufferRequest);
                    bufferRequest.Dispose();
                    for (int k = sentCount - 1; k >= 0; k--)
                    {
                        RoomRPCRequest req = reqCache[k];
                        RoomRPCRequestManager.Delete(ref req);
                        reqCache.RemoveAt(k);
                    }
                    return false;
                }
            }
            // Reaching here means every cached request fit into one batch, which is sent once. An
            // empty cache has already returned true without sending anything.
            if (this.sendQueue.Count > 0)
            {
                RoomRPCBufferRequest bufferRequest = new RoomRPCBufferRequest(this.sendQueue);
                QuanovelClientSessionToRoomServer.Send_Room_RPCBuffer(true, encrypt, ref bufferRequest);
                bufferRequest.Dispose();
            }
            // After a full send, every cached request is deleted and the list is cleared, so the
            // cache is empty when true is returned.
            foreach (RoomRPCRequest cached in reqCache)
            {
                RoomRPCRequest req = cached;
                RoomRPCRequestManager.Delete(ref req);
            }
            reqCache.Clear();
            return true;
        }

        /// <summary>
        /// Frames view data for QueueRpc. Targets map to a buffer type, a sender and a target list:
        /// All, Others and their Buffered forms send bufferType 0 from the local player with no
        /// ids; the two ViaServer forms send bufferType 0 with sender 0; Host sends bufferType 2
        /// with no ids; LimitedPlayer sends bufferType 2 with the caller's ids. This method itself
        /// makes no distinction between All and Others, or between buffered and unbuffered targets.
        /// </summary>
        protected internal void SendViewData(bool reliable, bool encrypt, bool useJson, int viewId, NormerelTargets targets, int[] targetIds, object[] evObj, byte[] sendBuf, int sendBufLen)
        {
            byte bufferType = 0;
            int senderId = 0;
            int[] targetIdArray = null;
            NormerelTargets selectedTargets = targets;
            switch (selectedTargets)
            {
                case NormerelTargets.All:
                case NormerelTargets.Others:
                case NormerelTargets.AllBuffered:
                case NormerelTargets.OthersBuffered:
                {
                    bufferType = 0;
                    senderId = AlneTec.NormerelNetwork.player.ID;
                    targetIdArray = mrs.StaticEmptyArray.IntEmptyArray.Get();
                    break;
                }
                case NormerelTargets.AllViaServer:
                case NormerelTargets.AllBufferedViaServer:
                {
                    bufferType = 0;
                    senderId = 0;
                    targetIdArray = mrs.StaticEmptyArray.IntEmptyArray.Get();
                    break;
                }
                case NormerelTargets.Host:
                {
                    bufferType = 2;
                    senderId = AlneTec.NormerelNetwork.player.ID;
                    targetIdArray = mrs.StaticEmptyArray.IntEmptyArray.Get();
                    break;
                }
                case NormerelTargets.LimitedPlayer:
                {
                    bufferType = 2;
                    senderId = AlneTec.NormerelNetwork.player.ID;
                    targetIdArray = targetIds;
                    break;
                }
                default:
                {
                    break;
                }
            }
            // objectStreamBufferSize only grows. It starts at the field default of 0 and is never
            // reset by ResetSessionState(), so after a large frame every later frame starts with a buffer at least
            // that big.
            byte[] buffer = BufferManager.New(BufferManager.GetAllocSize(this.objectStreamBufferSize));
            SpanBuffer span = new SpanBuffer(buffer, 0, 0);
            // Frame layout: tag 0xd8, view id, value count, each value through
            // ValueCodec.WriteUnion, then the raw buffer's length as uint32 followed by its first
            // sendBufLen bytes. HandleRpcResponse skips those four length bytes when it copies the
            // raw part back out. Any failed write discards the frame without queuing anything.
            if (span.WriteUInt8(0xd8))
            {
                if (!span.WriteInt32(viewId))
                {
                    span.Dispose();
                    return;
                }
                if (!span.WriteInt32(evObj.Length))
                {
                    span.Dispose();
                    return;
                }
                for (int i = 0; i < evObj.Length; i++)
                {
                    global::A.ValueCodec.WriteUnion(ref span, evObj[i]);
                }
                if (!span.WriteUInt32((uint) sendBufLen))
                {
                    span.Dispose();
                    return;
                }
                if (!span.Write(sendBuf, sendBufLen))
                {
                    span.Dispose();
                    return;
                }
                this.QueueRpc(reliable, bufferType, senderId, targetIdArray, span.GetData().Raw(), span.GetDataLen(), encrypt, useJson);
                // The hint is raised only after a frame is queued, so a frame that fails to build
                // leaves it unchanged.
                this.objectStreamBufferSize = Math.Max(BufferManager.GetAllocSize((uint) span.GetDataLen()), this.objectStreamBufferSize);
            }
            span.Dispose();
        }

        /// <summary>
        /// Uses the same target mapping as SendViewData. Frame layout: tag 0xd9, eventCode, value
        /// count, then each value through ValueCodec.WriteUnion. HandleRpcResponse reads this
        /// layout back and calls OnEventReceived. Any failed write discards the frame without
        /// queuing anything.
        /// </summary>
        protected internal void SendEvent(bool reliable, bool encrypt, bool useJson, NormerelTargets targets, int[] targetIds, byte eventCode, params object[] evData)
        {
            byte bufferType = 0;
            int senderId = 0;
            int[] targetIdArray = null;
            NormerelTargets selectedTargets = targets;
            switch (selectedTargets)
            {
                case NormerelTargets.All:
                case NormerelTargets.Others:
                case NormerelTargets.AllBuffered:
                case NormerelTargets.OthersBuffered:
                {
                    bufferType = 0;
                    senderId = AlneTec.NormerelNetwork.player.ID;
                    targetIdArray = mrs.StaticEmptyArray.IntEmptyArray.Get();
                    break;
                }
                case NormerelTargets.AllViaServer:
                case NormerelTargets.AllBufferedViaServer:
                {
                    bufferType = 0;
                    senderId = 0;
                    targetIdArray = mrs.StaticEmptyArray.IntEmptyArray.Get();
                    break;
                }
                case NormerelTargets.Host:
                {
                    bufferType = 2;
                    senderId = AlneTec.NormerelNetwork.player.ID;
                    targetIdArray = mrs.StaticEmptyArray.IntEmptyArray.Get();
                    break;
                }
                case NormerelTargets.LimitedPlayer:
                {
                    bufferType = 2;
                    senderId = AlneTec.NormerelNetwork.player.ID;
                    targetIdArray = targetIds;
                    break;
                }
                default:
                {
                    break;
                }
            }
            byte[] buffer = BufferManager.New(BufferManager.GetAllocSize(this.eventBufferSize));
            SpanBuffer span = new SpanBuffer(buffer, 0, 0);
            if (span.WriteUInt8(0xd9))
            {
                if (!span.WriteUInt8(eventCode))
                {
                    span.Dispose();
                    return;
                }
                if (!span.WriteInt32(evData.Length))
                {
                    span.Dispose();
                    return;
                }
                for (int i = 0; i < evData.Length; i++)
                {
                    global::A.ValueCodec.WriteUnion(ref span, evData[i]);
                }
                this.QueueRpc(reliable, bufferType, senderId, targetIdArray, span.GetData().Raw(), span.GetDataLen(), encrypt, useJson);
                // eventBufferSize is raised to this frame's allocation size, so the next SendEvent
                // or SendEventToView starts with a buffer at least that large.
                this.eventBufferSize = Math.Max(BufferManager.GetAllocSize((uint) span.GetDataLen()), this.eventBufferSize);
            }
            span.Dispose();
        }

        /// <summary>
        /// Writes the same 0xd9 frame as SendEvent. Instead of a NormerelTargets mapping, it
        /// addresses the frame with bufferType 2, the caller's senderId, and the view id as the
        /// only target id.
        /// </summary>
        protected internal void SendEventToView(bool reliable, bool encrypt, bool useJson, int senderId, int viewId, byte eventCode, params object[] evData)
        {
            byte[] buffer = BufferManager.New(BufferManager.GetAllocSize(this.eventBufferSize));
            SpanBuffer span = new SpanBuffer(buffer, 0, 0);
            if (span.WriteUInt8(0xd9))
            {
                if (!span.WriteUInt8(eventCode))
                {
                    span.Dispose();
                    return;
                }
                if (!span.WriteInt32(evData.Length))
                {
                    span.Dispose();
                    return;
                }
                for (int i = 0; i < evData.Length; i++)
                {
                    global::A.ValueCodec.WriteUnion(ref span, evData[i]);
                }
                this.QueueRpc(reliable, 2, senderId, new int[] { viewId }, span.GetData().Raw(), span.GetDataLen(), encrypt, useJson);
                this.eventBufferSize = Math.Max(BufferManager.GetAllocSize((uint) span.GetDataLen()), this.eventBufferSize);
            }
            span.Dispose();
        }

        /// <summary>
        /// Uses SendViewData's target mapping but sends through QueueObjectStream, so the size
        /// limit is ObjectStreamSendLimitBytesPerFrame. The table must hold an int under byte key
        /// 0, a short under byte key 1, and, under short keys 2 up to Count - 1, object arrays
        /// holding an int and a byte array.
        /// </summary>
        protected internal void SendObjectStream(bool reliable, bool encrypt, bool useJson, int viewId, NormerelTargets targets, int[] targetIds, Hashtable hashTable)
        {
            byte bufferType = 0;
            int senderId = 0;
            int[] targetIdArray = null;
            NormerelTargets selectedTargets = targets;
            switch (selectedTargets)
            {
                case NormerelTargets.All:
                case NormerelTargets.Others:
                case NormerelTargets.AllBuffered:
                case NormerelTargets.OthersBuffered:
                {
                    bufferType = 0;
                    senderId = AlneTec.NormerelNetwork.player.ID;
                    targetIdArray = mrs.StaticEmptyArray.IntEmptyArray.Get();
                    break;
                }
                case NormerelTargets.AllViaServer:
                case NormerelTargets.AllBufferedViaServer:
                {
                    bufferType = 0;
                    senderId = 0;
                    targetIdArray = mrs.StaticEmptyArray.IntEmptyArray.Get();
                    break;
                }
                case NormerelTargets.Host:
                {
                    bufferType = 2;
                    senderId = AlneTec.NormerelNetwork.player.ID;
                    targetIdArray = mrs.StaticEmptyArray.IntEmptyArray.Get();
                    break;
                }
                case NormerelTargets.LimitedPlayer:
                {
                    bufferType = 2;
                    senderId = AlneTec.NormerelNetwork.player.ID;
                    targetIdArray = targetIds;
                    break;
                }
                default:
                {
                    break;
                }
            }
            mrs.Buffer buffer = new mrs.Buffer(0);
            try
            {
                if (!buffer.WriteUInt8(0xda))
                {
                    return;
                }
                if (!buffer.WriteInt32(viewId))
                {
                    return;
                }
                if (!buffer.WriteInt32((int) hashTable[(byte) 0]))
                {
                    return;
                }
                if (!buffer.WriteInt16((short) hashTable[(byte) 1]))
                {
                    return;
                }
                // The entry count is Count minus the two header keys. Example: keys (byte)0,
                // (byte)1, (short)2 and (short)3 give Count 4 and two entries. If a short key in
                // that range is missing, the lookup yields null and reading entry[0] throws.
                if (!buffer.WriteInt32(hashTable.Count - 2))
                {
                    return;
                }
                for (int i = 2; i < hashTable.Count; i++)
                {
                    object[] entry = (object[]) hashTable[(short) i];
                    if (!buffer.WriteInt32((int) entry[0]))
                    {
                        return;
                    }
                    if (!buffer.Write((byte[]) entry[1]))
                    {
                        return;
                    }
                }
                this.QueueObjectStream(reliable, bufferType, senderId, targetIdArray, buffer.GetDataRaw(), (int) buffer.GetDataLen(), encrypt, useJson);
            }
            finally
            {
                if (buffer != null)
                {
                    ((IDisposable) buffer).Dispose();
                }
            }
        }

        /// <summary>
        /// Frames an action for QueueRpc. The byte under key 0xf6 of actParameter picks the
        /// receivers. All sends bufferType 0 with sender 0. Host sends bufferType 2 with sender 0.
        /// Players sends bufferType 2 to the int[] under key 0xfc. Any other value, or no 0xf6 key,
        /// keeps bufferType 0 from the local player with no ids.
        /// </summary>
        protected internal bool SendAction(bool reliable, byte actCode, Dictionary<byte, object> actParameter, bool encrypt, bool useJson)
        {
            byte bufferType = 0;
            int senderId = AlneTec.NormerelNetwork.player.ID;
            int[] targetIds = new int[0];
            if ((actParameter != null) && actParameter.ContainsKey(0xf6))
            {
                switch ((Definitions.ReceiverGroup) ((byte) actParameter[0xf6]))
                {
                    case Definitions.ReceiverGroup.All:
                    {
                        senderId = 0;
                        break;
                    }
                    case Definitions.ReceiverGroup.Host:
                    {
                        bufferType = 2;
                        senderId = 0;
                        break;
                    }
                    case Definitions.ReceiverGroup.Players:
                    {
                        bufferType = 2;
                        targetIds = (int[]) actParameter[0xfc];
                        break;
                    }
                    default:
                    {
                        break;
                    }
                }
            }
            // The whole dictionary is encoded, 0xf6 and 0xfc included. Frame layout: actCode,
            // entry count, then each KeyValue packed. HandleRpcResponse decodes any first byte
            // other than 0xd8, 0xd9 and 0xda in this way.
            KeyValue[] reqParameter = (actParameter == null) ? new KeyValue[0] : global::A.TableCodec.ToKeyValues(ref actParameter);
            mrs.Buffer buffer = new mrs.Buffer(0);
            try
            {
                mrs.Buffer sendBuf = buffer;
                if (!buffer.WriteUInt8(actCode))
                {
                    return false;
                }
                if (!buffer.WriteInt32(reqParameter.Length))
                {
                    return false;
                }
                foreach (KeyValue entry in reqParameter)
                {
                    if (!entry.Pack(ref sendBuf))
                    {
                        return false;
                    }
                }
                // True means the frame was built and handed to QueueRpc, which can still drop it
                // because of target count or size. False means a write failed and nothing was
                // queued.
                this.QueueRpc(reliable, bufferType, senderId, targetIds, buffer.GetDataRaw(), (int) buffer.GetDataLen(), encrypt, useJson);
            }
            finally
            {
                if (buffer != null)
                {
                    ((IDisposable) buffer).Dispose();
                }
            }
            return true;
        }

        /// <summary>
        /// Builds the same frame as SendAction, but always with bufferType 2, from the local
        /// player, to the single targetId, without reading 0xf6 or 0xfc. It goes through
        /// QueueTargetedAction, and the using block disposes the buffer on every return path.
        /// </summary>
        protected internal bool SendActionToTarget(bool reliable, int targetId, byte actCode, Dictionary<byte, object> actParameter, bool encrypt, bool useJson)
        {
            byte bufferType = 2;
            int senderId = AlneTec.NormerelNetwork.player.ID;
            int[] targetIds = new int[] { targetId };
            KeyValue[] reqParameter = (actParameter == null) ? new KeyValue[0] : global::A.TableCodec.ToKeyValues(ref actParameter);
            using (mrs.Buffer buffer = new mrs.Buffer(0))
            {
                mrs.Buffer sendBuf = buffer;
                if (!buffer.WriteUInt8(actCode))
                {
                    return false;
                }
                if (!buffer.WriteInt32(reqParameter.Length))
                {
                    return false;
                }
                foreach (KeyValue entry in reqParameter)
                {
                    if (!entry.Pack(ref sendBuf))
                    {
                        return false;
                    }
                }
                this.QueueTargetedAction(reliable, bufferType, senderId, targetIds, buffer.GetDataRaw(), (int) buffer.GetDataLen(), encrypt, useJson);
            }
            return true;
        }

        /// <summary>
        /// Sends message code 0xfe with the departed player's id under 0xfe, the same key
        /// DeliverPlayerInfo uses for the id.
        /// </summary>
        protected internal void DeliverPlayerLeft(quanovel.STREAM.PlayerInfo playerInfo)
        {
            Definitions.MessageData messageData = new Definitions.MessageData {
                Code = 0xfe,
                Parameters = new Dictionary<byte, object>()
            };
            messageData.Parameters.Add(0xfe, playerInfo.id);
            this.OnMessageReceived(messageData);
        }

        /// <summary>
        /// The stamp is saved first so that OnRoomLinkClosed can compare it with a later stamp. The
        /// room link is prepared for disconnect before the proxy is asked to leave, and
        /// HandleRoomLeaveResponse continues with the reply.
        /// </summary>
        protected internal void SendRoomLeave()
        {
            this.leaveStamp = SessionStamp.Current();
            QuanovelClientSessionToRoomServer.PrepareTrustedDisconnect();
            QuanovelClientSessionToProxyServer.Send_Master_Room_Leave(true, true);
        }

        /// <summary>
        /// Marks the room as left (LeaveRoom) before disconnecting, which is the state OnRoomLinkClosed() checks for.
        /// </summary>
        protected internal void MarkRoomLeftAndDisconnect()
        {
            this.roomAction = RoomStep.LeaveRoom;
            QuanovelClientSessionToRoomServer.Disconnect();
        }

        /// <summary>
        /// On a non-negative result, the resolver link is closed before the proxy link opens at the
        /// address in the reply, using the same protocol mapping as ConnectToResolver. A failed
        /// proxy connect raises OnConnectToServerFailed. A negative result is logged with
        /// GetResultText and reported through ReportConnectionFailure, which also runs
        /// OnMasterLinkLost.
        /// </summary>
        public void HandleResolveAddressResponse(ref ResolverResolveAddressResponse response)
        {
            if (0 <= response.result)
            {
                QuanovelClientSessionToResolverServer.Disconnect();
                MrsConnectionType tcp = MrsConnectionType.NONE;
                switch (global::A.ServerSettingsAccess.Current().HostProtocol)
                {
                    case Definitions.ConnectionProtocol.TCP:
                    {
                        tcp = MrsConnectionType.TCP;
                        break;
                    }
                    case Definitions.ConnectionProtocol.UDP:
                    {
                        tcp = MrsConnectionType.UDP;
                        break;
                    }
                    case Definitions.ConnectionProtocol.WS:
                    {
                        tcp = MrsConnectionType.WS;
                        break;
                    }
                    case Definitions.ConnectionProtocol.WSS:
                    {
                        tcp = MrsConnectionType.WSS;
                        break;
                    }
                }
                if (!QuanovelClientSessionToProxyServer.Connect(tcp, response.proxyAddressInfo.address.text, response.proxyAddressInfo.port))
                {
                    NetworkingMessages.Raise(PelnoTia.NormerelNetworkingMessage.OnConnectToServerFailed, new object[] { PelnoTia.DisconnectCause.ExceptionOnConnect });
                }
            }
            else
            {
                quanovel.QuanovelLogger.MRSEXT_LOG_ERR(Private.PrivateClass.K() + GetResultText((short) response.result), new object[0]);
                this.ReportConnectionFailure(PelnoTia.DisconnectCause.ExceptionOnConnect);
            }
        }

        /// <summary>
        /// A non-negative result hands the proxy's client uid to SendMasterCheck. A negative result
        /// is logged, and result -2003 also raises the custom authentication failed message with
        /// the auth server's raw text before ReportConnectionFailure runs.
        /// </summary>
        public void HandleProxyCheckResponse(ref ProxyCheckResponse response)
        {
            if (0 <= response.result)
            {
                this.SendMasterCheck(response.clientUid);
            }
            else
            {
                quanovel.QuanovelLogger.MRSEXT_LOG_ERR(Private.PrivateClass.k() + GetResultText((short) response.result), new object[0]);
                if (response.result == -2003)
                {
                    NetworkingMessages.Raise(PelnoTia.NormerelNetworkingMessage.OnCustomAuthenticationFailed, new object[] { response.authServerRawData.text });
                }
                this.ReportConnectionFailure(PelnoTia.DisconnectCause.ExceptionOnConnect);
            }
        }

        /// <summary>
        /// On success, the subclass first gets StatusCode.Connect. OnMasterChecked then marks the
        /// peer Connected and may send a lobby join, and only after that is each lobby in the reply
        /// delivered through DeliverLobbyInfo. On failure, the log text joins GetResultText with
        /// the server's message.
        /// </summary>
        public void HandleMasterCheckResponse(ref MasterCheckResponse response)
        {
            if (0 <= response.result)
            {
                this.OnStatusChanged(Definitions.StatusCode.Connect);
                this.OnMasterChecked(response.clientUid);
                for (int i = 0; i < response.lobbyInfoLen; i++)
                {
                    this.DeliverLobbyInfo(response.lobbyInfo[i], false);
                }
            }
            else
            {
                quanovel.QuanovelLogger.MRSEXT_LOG_ERR("{0}", new object[] { Private.PrivateClass.k() + GetResultText((short) response.result) + Private.PrivateClass.L() + response.msg.text });
                // -3010 is reported with cause MaxConnectionReached and any other negative result
                // with DisconnectByServer; neither path calls OnMasterLinkLost.
                if (response.result == -3010)
                {
                    NetworkingMessages.Raise(PelnoTia.NormerelNetworkingMessage.OnConnectToServerFailed, new object[] { PelnoTia.DisconnectCause.MaxConnectionReached });
                }
                else
                {
                    NetworkingMessages.Raise(PelnoTia.NormerelNetworkingMessage.OnConnectToServerFailed, new object[] { PelnoTia.DisconnectCause.DisconnectByServer });
                }
            }
        }

        public void HandleLobbyForceJoinResponse(ref MasterLobbyForceJoinResponse response)
        {
            if (0 <= response.result)
            {
                // The room list is delivered before ReportLobbyJoined() raises the joined-lobby message.
                this.DeliverRoomList(response.roomInfo, response.roomInfoLen);
                this.ReportLobbyJoined();
            }
            else
            {
                quanovel.QuanovelLogger.MRSEXT_LOG_ERR(Private.PrivateClass.l() + GetResultText((short) response.result), new object[0]);
                // A failed lobby join is reported as step 0xe5 with the server's result, the same
                // code ReportLobbyJoined uses on success.
                this.ReportStepFailure(0xe5, (short) response.result);
            }
        }

        /// <summary>
        /// Forwards one lobby entry; any non-zero isRemove counts as a removal.
        /// </summary>
        public void HandleLobbyUpdateResponse(ref MasterLobbyUpdateResponse response)
        {
            bool isRemove = 0 != response.isRemove;
            this.DeliverLobbyInfo(response.lobbyInfo, isRemove);
        }

        /// <summary>
        /// On success, roomAction is set to Create first, so the later room login reports this
        /// step. If the client is not in a lobby, pendingLobby becomes the current lobby, and the
        /// joined-lobby step and message are raised before the room server link opens at the
        /// reply's address. A failure is logged and reported as step 0xe3.
        /// </summary>
        public void HandleRoomCreateResponse(ref MasterRoomCreateResponse response)
        {
            if (0 <= response.result)
            {
                this.roomAction = RoomStep.Create;
                if (!AlneTec.NormerelNetwork.inLobby)
                {
                    if (this.pendingLobby != null)
                    {
                        AlneTec.NormerelNetwork.lobby = this.pendingLobby;
                        this.pendingLobby = null;
                    }
                    this.ReportLobbyJoined();
                }
                MrsConnectionType tcp = MrsConnectionType.NONE;
                switch (global::A.ServerSettingsAccess.Current().HostProtocol)
                {
                    case Definitions.ConnectionProtocol.TCP:
                    {
                        tcp = MrsConnectionType.TCP;
                        break;
                    }
                    case Definitions.ConnectionProtocol.UDP:
                    {
                        tcp = MrsConnectionType.UDP;
                        break;
                    }
                    case Definitions.ConnectionProtocol.WS:
                    {
                        tcp = MrsConnectionType.WS;
                        break;
                    }
                    case Definitions.ConnectionProtocol.WSS:
                    {
                        tcp = MrsConnectionType.WSS;
                        break;
                    }
                }
                QuanovelClientSessionToRoomServer.Connect(tcp, response.roomAddressInfo.address.text, response.roomAddressInfo.port);
            }
            else
            {
                quanovel.QuanovelLogger.MRSEXT_LOG_ERR(Private.PrivateClass.M() + GetResultText((short) response.result), new object[0]);
                this.ReportStepFailure(0xe3, (short) response.result);
            }
        }

        /// <summary>
        /// Same sequence as HandleRoomCreateResponse, but with roomAction Join. A failure is
        /// reported as step 0xe2, the same code HandleRoomJoinResponse uses.
        /// </summary>
        public void HandleRoomForceJoinResponse(ref MasterRoomForceJoinResponse response)
        {
            if (0 <= response.result)
            {
                this.roomAction = RoomStep.Join;
                if (!AlneTec.NormerelNetwork.inLobby)
                {
                    if (this.pendingLobby != null)
                    {
                        AlneTec.NormerelNetwork.lobby = this.pendingLobby;
                        this.pendingLobby = null;
                    }
                    this.ReportLobbyJoined();
                }
                MrsConnectionType tcp = MrsConnectionType.NONE;
                switch (global::A.ServerSettingsAccess.Current().HostProtocol)
                {
                    case Definitions.ConnectionProtocol.TCP:
                    {
                        tcp = MrsConnectionType.TCP;
                        break;
                    }
                    case Definitions.ConnectionProtocol.UDP:
                    {
                        tcp = MrsConnectionType.UDP;
                        break;
                    }
                    case Definitions.ConnectionProtocol.WS:
                    {
                        tcp = MrsConnectionType.WS;
                        break;
                    }
                    case Definitions.ConnectionProtocol.WSS:
                    {
                        tcp = MrsConnectionType.WSS;
                        break;
                    }
                }
                QuanovelClientSessionToRoomServer.Connect(tcp, response.roomAddressInfo.address.text, response.roomAddressInfo.port);
            }
            else
            {
                quanovel.QuanovelLogger.MRSEXT_LOG_ERR(Private.PrivateClass.m() + GetResultText((short) response.result), new object[0]);
                this.ReportStepFailure(0xe2, (short) response.result);
            }
        }

        /// <summary>
        /// Same sequence as HandleRoomForceJoinResponse, including roomAction Join and failure step
        /// 0xe2; the two differ only in their log text.
        /// </summary>
        public void HandleRoomJoinResponse(ref MasterRoomJoinResponse response)
        {
            if (0 <= response.result)
            {
                this.roomAction = RoomStep.Join;
                if (!AlneTec.NormerelNetwork.inLobby)
                {
                    if (this.pendingLobby != null)
                    {
                        AlneTec.NormerelNetwork.lobby = this.pendingLobby;
                        this.pendingLobby = null;
                    }
                    this.ReportLobbyJoined();
                }
                MrsConnectionType tcp = MrsConnectionType.NONE;
                switch (global::A.ServerSettingsAccess.Current().HostProtocol)
                {
                    case Definitions.ConnectionProtocol.TCP:
                    {
                        tcp = MrsConnectionType.TCP;
                        break;
                    }
                    case Definitions.ConnectionProtocol.UDP:
                    {
                        tcp = MrsConnectionType.UDP;
                        break;
                    }
                    case Definitions.ConnectionProtocol.WS:
                    {
                        tcp = MrsConnectionType.WS;
                        break;
                    }
                    case Definitions.ConnectionProtocol.WSS:
                    {
                        tcp = MrsConnectionType.WSS;
                        break;
                    }
                }
                QuanovelClientSessionToRoomServer.Connect(tcp, response.roomAddressInfo.address.text, response.roomAddressInfo.port);
            }
            else
            {
                quanovel.QuanovelLogger.MRSEXT_LOG_ERR(Private.PrivateClass.N() + GetResultText((short) response.result), new object[0]);
                this.ReportStepFailure(0xe2, (short) response.result);
            }
        }

        /// <summary>
        /// Same success sequence, with roomAction RandomJoin. On failure, result -3017 is logged as
        /// a warning and any other result as an error; both are reported as step 0xe1.
        /// </summary>
        public void HandleRoomRandomJoinResponse(ref MasterRoomRandomJoinResponse response)
        {
            if (0 <= response.result)
            {
                this.roomAction = RoomStep.RandomJoin;
                if (!AlneTec.NormerelNetwork.inLobby)
                {
                    if (this.pendingLobby != null)
                    {
                        AlneTec.NormerelNetwork.lobby = this.pendingLobby;
                        this.pendingLobby = null;
                    }
                    this.ReportLobbyJoined();
                }
                MrsConnectionType tcp = MrsConnectionType.NONE;
                switch (global::A.ServerSettingsAccess.Current().HostProtocol)
                {
                    case Definitions.ConnectionProtocol.TCP:
                    {
                        tcp = MrsConnectionType.TCP;
                        break;
                    }
                    case Definitions.ConnectionProtocol.UDP:
                    {
                        tcp = MrsConnectionType.UDP;
                        break;
                    }
                    case Definitions.ConnectionProtocol.WS:
                    {
                        tcp = MrsConnectionType.WS;
                        break;
                    }
                    case Definitions.ConnectionProtocol.WSS:
                    {
                        tcp = MrsConnectionType.WSS;
                        break;
                    }
                }
                QuanovelClientSessionToRoomServer.Connect(tcp, response.roomAddressInfo.address.text, response.roomAddressInfo.port);
            }
            else
            {
                if ((short) response.result == -3017)
                {
                    quanovel.QuanovelLogger.MRSEXT_LOG_WARNING("{0}", new object[] { Private.PrivateClass.n() + GetResultText((short) response.result) + Private.PrivateClass.L() + response.msg.text });
                }
                else
                {
                    quanovel.QuanovelLogger.MRSEXT_LOG_ERR("{0}", new object[] { Private.PrivateClass.n() + GetResultText((short) response.result) + Private.PrivateClass.L() + response.msg.text });
                }
                this.ReportStepFailure(0xe1, (short) response.result);
            }
        }

        /// <summary>
        /// On success with no current room, nothing is reported at all. Otherwise the subclass
        /// gets, in order: a removal entry for the room's name, step 0xfe with result 0, the
        /// LeaveRoom mark with the room link closed, and the fresh room list from the reply. A
        /// failure is reported as step 0xfe with the server's result.
        /// </summary>
        public void HandleRoomLeaveResponse(ref MasterRoomLeaveResponse response)
        {
            if (0 <= response.result)
            {
                if (AlneTec.NormerelNetwork.room == null)
                {
                    return;
                }
                Definitions.MessageData messageData = new Definitions.MessageData {
                    Code = 0xe5,
                    Parameters = new Dictionary<byte, object>()
                };
                Hashtable parameters = new Hashtable();
                // The removal entry has the same shape DeliverRoomUpdate builds for isRemove:
                // message 0xe5, with the room name mapped to a table holding only 0xfb = true.
                Hashtable removedRoom = new Hashtable();
                removedRoom.Add((byte) 0xfb, true);
                parameters.Add(AlneTec.NormerelNetwork.room.name, removedRoom);
                messageData.Parameters.Add(0xde, parameters);
                this.OnMessageReceived(messageData);
                MrsMethods method = new MrsMethods();
                method.SetCode(0xfe);
                method.SetResult(0);
                this.OnStepResult(method);
                this.MarkRoomLeftAndDisconnect();
                this.DeliverRoomList(response.roomInfo, response.roomInfoLen);
            }
            else
            {
                quanovel.QuanovelLogger.MRSEXT_LOG_ERR(Private.PrivateClass.O() + GetResultText((short) response.result), new object[0]);
                this.ReportStepFailure(0xfe, (short) response.result);
            }
        }

        /// <summary>
        /// Reports the new maximum as a room property under byte key 0xff, the key room lists use
        /// for max players.
        /// </summary>
        public void HandleMaxPlayersUpdateResponse(ref MasterRoomUpdateMaxPlayersResponse response)
        {
            Hashtable properties = new Hashtable();
            properties.Add((byte) 0xff, response.maxPlayers);
            this.DeliverRoomPropertiesChanged(properties);
        }

        public void HandleIsVisibleUpdateResponse(ref MasterRoomUpdateIsVisibleResponse response)
        {
            Hashtable properties = new Hashtable();
            properties.Add((byte) 0xfe, 0 != response.isVisible);
            this.DeliverRoomPropertiesChanged(properties);
        }

        public void HandleIsOpenUpdateResponse(ref MasterRoomUpdateIsOpenResponse response)
        {
            Hashtable properties = new Hashtable();
            properties.Add((byte) 0xfd, 0 != response.isOpen);
            this.DeliverRoomPropertiesChanged(properties);
        }

        public void HandleRoomParametersUpdateResponse(ref MasterRoomUpdateRoomParametersResponse response)
        {
            this.DeliverRoomPropertiesChanged(global::A.TableCodec.ToHashtable(ref response.roomParameters, response.roomParametersLen));
        }

        /// <summary>
        /// Copies lobbyParametersLen strings from the reply into an array and reports them through
        /// DeliverLobbyParametersChanged under key 250.
        /// </summary>
        public void HandleLobbyParametersUpdateResponse(ref MasterRoomUpdateLobbyParametersResponse response)
        {
            List<string> list = new List<string>();
            for (int i = 0; i < response.lobbyParametersLen; i++)
            {
                list.Add(response.lobbyParameters[i].text);
            }
            this.DeliverLobbyParametersChanged(list.ToArray());
        }

        /// <summary>
        /// Any non-zero isRemove turns the entry into a removal that carries only 0xfb.
        /// </summary>
        public void HandleRoomUpdateResponse(ref MasterRoomUpdateResponse response)
        {
            this.DeliverRoomUpdate(response.roomInfo, 0 != response.isRemove);
        }

        /// <summary>
        /// Reports step 0xde with two arrays in the reply's order, so index i in the online flags
        /// and in the room names describes the same player.
        /// </summary>
        public void HandleSearchPlayersResponse(ref MasterSearchPlayersResponse response)
        {
            bool[] onlineFlags = new bool[response.playerInfoLen];
            string[] roomNames = new string[response.playerInfoLen];
            for (int i = 0; i < response.playerInfoLen; i++)
            {
                SearchedPlayerInfo info = response.playerInfo[i];
                // Only isOnline equal to 1 counts as online; 0, 2 or any other value gives false.
                onlineFlags[i] = info.isOnline == 1;
                roomNames[i] = info.roomName.text;
            }
            MrsMethods evObj = new MrsMethods();
            evObj.SetCode(0xde);
            evObj.SetResult(0);
            evObj.GetValues()[global::A.StepValueKey.SearchedPlayersOnline] = onlineFlags;
            evObj.GetValues()[global::A.StepValueKey.SearchedPlayersRoomNames] = roomNames;
            this.OnStepResult(evObj);
        }

        /// <summary>
        /// Sends message code 0xe2 with the server, lobby and room client counts under 0xe2, 0xe3
        /// and 0xe5, and the lobby's room count under 0xe4.
        /// </summary>
        public void HandleStatsUpdateResponse(ref MasterStatsUpdateResponse response)
        {
            Definitions.MessageData messageData = new Definitions.MessageData {
                Code = 0xe2,
                Parameters = new Dictionary<byte, object>()
            };
            messageData.Parameters.Add(0xe2, response.statsInfo.clientCountInServer);
            messageData.Parameters.Add(0xe3, response.statsInfo.clientCountInLobby);
            messageData.Parameters.Add(0xe5, response.statsInfo.clientCountInRoom);
            messageData.Parameters.Add(0xe4, response.statsInfo.roomCountInLobby);
            this.OnMessageReceived(messageData);
        }

        /// <summary>
        /// A reply whose parameters fail to decode is dropped without any callback.
        /// </summary>
        public void HandlePlayerParametersUpdateResponse(ref MasterRoomUpdatePlayerParametersResponse response)
        {
            Hashtable customPlayerParameters;
            if (global::A.PlayerParameterCodec.TryToHashtable(ref response.playerParameters, response.playerParametersLen, out customPlayerParameters))
            {
                this.DeliverPlayerParametersChanged(response.playerId, customPlayerParameters);
            }
        }

        /// <summary>
        /// Caches the new name under byte key 0xff, the key DeliverPlayerInfo uses for the name. A
        /// player id that FindPlayer does not return is ignored.
        /// </summary>
        public void HandlePlayerNameUpdateResponse(ref MasterUpdatePlayerNameResponse response)
        {
            PelnoTia.NormerelPlayer player = global::A.ClientCore.Current.FindPlayer(response.playerId);
            if (player != null)
            {
                Hashtable propertiesToCache = new Hashtable {
                    { 
                        (byte) 0xff,
                        response.playerName.text
                    }
                };
                player.UpdateCacheParameters(propertiesToCache);
            }
        }

        /// <summary>
        /// Success passes the room, room id and local player id to ReportRoomEntered. Failure
        /// reports roomAction's byte value as the step code, so the subclass sees the same code as
        /// the create or join that led here.
        /// </summary>
        public void HandleRoomLoginResponse(ref RoomLoginPlayerResponse response)
        {
            if (0 <= response.result)
            {
                this.ReportRoomEntered(response.roomInfo, response.roomId, response.playerId);
            }
            else
            {
                quanovel.QuanovelLogger.MRSEXT_LOG_ERR(Private.PrivateClass.o() + GetResultText((short) response.result), new object[0]);
                this.ReportStepFailure((byte) this.roomAction, (short) response.result);
            }
        }

        /// <summary>
        /// The host id is refreshed before the new player's info is delivered.
        /// </summary>
        public void HandlePlayerJoinedResponse(ref RoomJoinedPlayerResponse response)
        {
            this.DeliverHostId(response.roomInfo);
            this.DeliverPlayerInfo(response.playerInfo);
        }

        /// <summary>
        /// Both callbacks are skipped when NormerelNetwork.room is null. Otherwise the host id is
        /// refreshed before the departure is delivered.
        /// </summary>
        public void HandlePlayerLeftResponse(ref RoomLeftPlayerResponse response)
        {
            if (AlneTec.NormerelNetwork.room != null)
            {
                this.DeliverHostId(response.roomInfo);
                this.DeliverPlayerLeft(response.playerInfo);
            }
        }

        /// <summary>
        /// Reports the host id as a room property under 0xf8, the key room lists use for host ids.
        /// </summary>
        public void HandleHostIdUpdateResponse(ref RoomUpdateHostIdResponse response)
        {
            Hashtable customRoomProperties = new Hashtable();
            customRoomProperties.Add((byte) 0xf8, response.hostId);
            this.DeliverRoomPropertiesChanged(customRoomProperties);
        }

        /// <summary>
        /// Decodes one RPC payload by its first byte: 0xda for object streams, 0xd9 for events,
        /// 0xd8 for view data, and anything else as an action frame in SendAction's layout. Each
        /// count read from the payload passes IsCountWithinPayload before an array of that size is
        /// made; a failed check ends decoding without a callback for that part.
        /// </summary>
        public void HandleRpcResponse(ref RoomRPCResponse response)
        {
            SpanBuffer buf = new SpanBuffer(response.data.data, response.data.data.Length, 0);
            byte abType = buf.ReadUInt8();
            byte typeCode = abType;
            switch (typeCode)
            {
                case 0xda:
                {
                    // Mirrors the writer in SendObjectStream(..., Hashtable): view id, an int, a short, the entry
                    // count, then for each entry an int followed by that many packed values.
                    int viewId = buf.ReadInt32();
                    int evId = buf.ReadInt32();
                    short evSeq = buf.ReadInt16();
                    int count = buf.ReadInt32();
                    // Each entry produces its own OnObjectStreamReceived call with the same view,
                    // id and sequence values. If a later entry fails the count check, the earlier
                    // entries have already been delivered.
                    for (int i = 0; i < count; i++)
                    {
                        int capacity = buf.ReadInt32();
                        if (!IsCountWithinPayload(capacity, response.data.data.Length, buf.GetReadPos()))
                        {
                            return;
                        }
                        StackUnion[] unpackStack = new StackUnion[capacity];
                        for (int j = 0; j < capacity; j++)
                        {
                            unpackStack[j] = new StackUnion(ref buf);
                        }
                        // The owner is looked up for every entry, and a view with no owner still
                        // gets the callback, with a null player.
                        if (global::A.ClientCore.Current.FindViewOwner(viewId) != null)
                        {
                            this.OnObjectStreamReceived(global::A.ValueCodec.FromStackUnions(ref unpackStack), global::A.ClientCore.Current.FindViewOwner(viewId), evId, evSeq);
                        }
                        else
                        {
                            this.OnObjectStreamReceived(global::A.ValueCodec.FromStackUnions(ref unpackStack), null, evId, evSeq);
                        }
                    }
                    break;
                }
                case 0xd9:
                {
                    byte evCode = buf.ReadUInt8();
                    int count = buf.ReadInt32();
                    // The whole event is rejected if its value count exceeds the unread bytes.
                    // Otherwise every value is decoded, and OnEventReceived gets the event code
                    // read from the payload.
                    if (!IsCountWithinPayload(count, response.data.data.Length, buf.GetReadPos()))
                    {
                        return;
                    }
                    StackUnion[] unionStack = new StackUnion[count];
                    for (int k = 0; k < count; k++)
                    {
                        unionStack[k] = new StackUnion(ref buf);
                    }
                    object[] eventData = global::A.ValueCodec.FromStackUnions(ref unionStack);
                    this.OnEventReceived(evCode, eventData);
                    break;
                }
                case 0xd8:
                {
                    int viewId = buf.ReadInt32();
                    int count = buf.ReadInt32();
                    if (!IsCountWithinPayload(count, response.data.data.Length, buf.GetReadPos()))
                    {
                        return;
                    }
                    this.voiceParameters.Clear();
                    for (int k = 0; k < count; k++)
                    {
                        byte valueType = buf.ReadUInt8();
                        uint length = buf.ReadUInt32();
                        this.voiceParameters.PushToIndex(k, UnionExtensions.ConvertForVoiceParameters(ref buf, valueType, length));
                    }
                    // The slice starts four bytes past the current position, skipping the uint32
                    // length that SendViewData writes before the raw bytes.
                    MrsSpan sourceSpan = buf.Slice(buf.GetReadPos() + 4);
                    // The copy's size comes from BufferManager.GetAllocSize, so only its first
                    // sourceSpan.Length bytes are payload. It is passed to BufferManager.Delete as
                    // soon as OnViewDataReceived returns, so a handler that keeps actionData must
                    // copy it.
                    byte[] destinationArray = BufferManager.New(BufferManager.GetAllocSize((uint) sourceSpan.Length));
                    sourceSpan.CopyTo(destinationArray);
                    this.OnViewDataReceived(viewId, this.voiceParameters.ToArray(), destinationArray, sourceSpan.Length);
                    BufferManager.Delete(ref destinationArray);
                    break;
                }
                default:
                {
                    // For action frames, the leading action byte has already been read as the
                    // switch value and is not used again. The message code comes from a 0xf4
                    // parameter; without one, it keeps the default of a new MessageData.
                    Definitions.MessageData messageData = new Definitions.MessageData();
                    int capacity = buf.ReadInt32();
                    if (!IsCountWithinPayload(capacity, response.data.data.Length, buf.GetReadPos()))
                    {
                        return;
                    }
                    StackKeyValue[] kvStack = new StackKeyValue[capacity];
                    for (int i = 0; i < capacity; i++)
                    {
                        kvStack[i] = new StackKeyValue(ref buf);
                    }
                    messageData.Parameters = global::A.TableCodec.ToDictionary(ref kvStack);
                    foreach (KeyValuePair<byte, object> entry in messageData.Parameters)
                    {
                        if (entry.Key == 0xf4)
                        {
                            messageData.Code = (byte) entry.Value;
                        }
                    }
                    this.OnMessageReceived(messageData);
                    break;
                }
            }
        }

        /// <summary>
        /// Accepts counts from 0 up to the number of unread bytes. Example: with payloadLength 100
        /// and readPos 10, counts 0 to 90 pass and -1 or 91 fail, which caps any array built from
        /// the count at the bytes left.
        /// </summary>
        private static bool IsCountWithinPayload(int count, int payloadLength, int readPos)
        {
            return (count >= 0) && (count <= (payloadLength - readPos));
        }

        /// <summary>
        /// Decodes each entry of a batch in order through HandleRpcResponse, up to
        /// roomRPCBufferLen. A rejected entry does not stop the entries after it.
        /// </summary>
        public void HandleRpcBufferResponse(ref RoomRPCBufferResponse response)
        {
            for (ushort i = 0; i < response.roomRPCBufferLen; i++)
            {
                this.HandleRpcResponse(ref response.roomRPCBuffer[i]);
            }
        }

        /// <summary>
        /// Only the host acts. The position is three 4-byte floats (x, y, z) and the rotation four
        /// (x, y, z, w), each read with BitConverter in the machine's byte order. A buffer too
        /// short for any of them returns without instantiating. Example: 12 position bytes and 16
        /// rotation bytes are exactly enough.
        /// </summary>
        public void HandleInstantiateSceneObjectRequest(ref RoomServerSVC_InstantiateSceneObjectRequest request)
        {
            if (AlneTec.NormerelNetwork.isHost)
            {
                string prefabName = request.prefabName.text;
                Vector3 position = new Vector3();
                using (mrs.Buffer positionBuffer = new mrs.Buffer(0))
                {
                    if (!positionBuffer.Write(request.position.data.data))
                    {
                        return;
                    }
                    float[] positionValues = new float[3];
                    for (int i = 0; i < 3; i++)
                    {
                        byte[] bytes = new byte[4];
                        if (!positionBuffer.Read(bytes, 4))
                        {
                            return;
                        }
                        positionValues[i] = BitConverter.ToSingle(bytes, 0);
                    }
                    position.x = positionValues[0];
                    position.y = positionValues[1];
                    position.z = positionValues[2];
                }
                Quaternion rotation = new Quaternion();
                using (mrs.Buffer rotationBuffer = new mrs.Buffer(0))
                {
                    if (!rotationBuffer.Write(request.rotation.data.data))
                    {
                        return;
                    }
                    float[] rotationValues = new float[4];
                    for (int j = 0; j < 4; j++)
                    {
                        byte[] rotationBytes = new byte[4];
                        if (!rotationBuffer.Read(rotationBytes, 4))
                        {
                            return;
                        }
                        rotationValues[j] = BitConverter.ToSingle(rotationBytes, 0);
                    }
                    rotation.x = rotationValues[0];
                    rotation.y = rotationValues[1];
                    rotation.z = rotationValues[2];
                    rotation.w = rotationValues[3];
                }
                AlneTec.NormerelNetwork.InstantiateSceneObject(prefabName, position, rotation, 0, null, true);
            }
        }

        /// <summary>
        /// Only the host acts; the view found for request.viewId is passed straight to
        /// NormerelNetwork.Destroy.
        /// </summary>
        public void HandleDestroySceneObjectRequest(ref RoomServerSVC_DestroySceneObjectRequest request)
        {
            if (AlneTec.NormerelNetwork.isHost)
            {
                AlneTec.NormerelView targetObj = AlneTec.NormerelView.Find(request.viewId);
                AlneTec.NormerelNetwork.Destroy(targetObj);
            }
        }

        /// <summary>
        /// Decodes a server-sent event: an int count followed by that many Union values, delivered
        /// through OnEventReceived with event code 0. The count is bounded by the total data length
        /// rather than the unread bytes, and any failed write or unpack returns before the
        /// callback.
        /// </summary>
        public void HandleServerRpcRequest(ref RoomServerSVC_RPCRequest request)
        {
            using (mrs.Buffer buffer = new mrs.Buffer(0))
            {
                if (!buffer.Write(request.data.data))
                {
                    return;
                }
                byte eventCode = 0;
                int count = buffer.ReadInt32();
                if ((count < 0) || (count > request.data.data.Length))
                {
                    return;
                }
                mrs.Buffer sendBuf = buffer;
                Union[] unionArray = new Union[count];
                for (int i = 0; i < count; i++)
                {
                    unionArray[i] = new Union();
                    if (!unionArray[i].Unpack(ref sendBuf))
                    {
                        return;
                    }
                }
                object[] content = global::A.ValueCodec.FromUnions(ref unionArray);
                this.OnEventReceived(eventCode, content);
            }
        }

        /// <summary>
        /// Maps a result code to a log text from Private.PrivateClass. -3016 and -3015 share one
        /// text, and any unlisted code, including every positive value, gets the fallback text.
        /// Callers cast the server result to short before calling.
        /// </summary>
        public static string GetResultText(short resultCode)
        {
            short code = resultCode;
            switch (code)
            {
                case -4002:
                {
                    return Private.PrivateClass.aE();
                }
                case -4001:
                {
                    return Private.PrivateClass.ad();
                }
                case -3021:
                {
                    return Private.PrivateClass.aD();
                }
                case -3020:
                {
                    return Private.PrivateClass.ac();
                }
                case -3019:
                {
                    return Private.PrivateClass.aC();
                }
                case -3018:
                {
                    return Private.PrivateClass.ab();
                }
                case -3017:
                {
                    return Private.PrivateClass.aB();
                }
                case -3016:
                case -3015:
                {
                    return Private.PrivateClass.aa();
                }
                case -3014:
                {
                    return Private.PrivateClass.aA();
                }
                case -3013:
                {
                    return Private.PrivateClass.z();
                }
                case -3012:
                {
                    return Private.PrivateClass.Z();
                }
                case -3011:
                {
                    return Private.PrivateClass.y();
                }
                case -3010:
                {
                    return Private.PrivateClass.Y();
                }
                case -3009:
                {
                    return Private.PrivateClass.X();
                }
                case -3008:
                {
                    return Private.PrivateClass.x();
                }
                case -3007:
                {
                    return Private.PrivateClass.w();
                }
                case -3006:
                {
                    return Private.PrivateClass.W();
                }
                case -3005:
                {
                    return Private.PrivateClass.v();
                }
                case -3004:
                {
                    return Private.PrivateClass.V();
                }
                case -3003:
                {
                    return Private.PrivateClass.u();
                }
                case -3002:
                {
                    return Private.PrivateClass.U();
                }
                case -3001:
                {
                    return Private.PrivateClass.t();
                }
                case -2004:
                {
                    return Private.PrivateClass.T();
                }
                case -2003:
                {
                    return Private.PrivateClass.s();
                }
                case -2002:
                {
                    return Private.PrivateClass.S();
                }
                case -2001:
                {
                    return Private.PrivateClass.r();
                }
                case -1003:
                {
                    return Private.PrivateClass.R();
                }
                case -1002:
                {
                    return Private.PrivateClass.q();
                }
                case -1001:
                {
                    return Private.PrivateClass.Q();
                }
                case -1:
                {
                    return Private.PrivateClass.p();
                }
                case 0:
                {
                    return Private.PrivateClass.P();
                }
            }
            return Private.PrivateClass.ae();
        }
    }
}
