/*
 * A Unity component that serves as the client core for the network facade. Awake sets up the three
 * session links, the Mrs transport and the scene hook, and registers this instance as the current
 * core. Each Update first lets Mrs deliver its callbacks, then streams view states and flushes
 * queued reliable requests. Facade calls send requests, and the answers come back through the
 * overridden handlers, which update the room, player, host and object state and raise networking
 * messages. Entering a room takes two steps: a successful step result calls EnterRoom, and only
 * the room login answer ends the entering phase and raises OnJoinedRoom. LeftRoom and
 * OnMasterLinkLost destroy the room's objects and reset the local player to ID 0.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AlneTec;
using mrs;
using PelnoTia.Definitions;
using quanovel;
using quanovel.STREAM;
using UnityEngine;
using UnityEngine.SceneManagement;
using RoomStep = A.RoomStep;

namespace PelnoTia
{
    internal enum PeerState
    {
        PeerCreated
    }

    /// <summary>
    /// The client core under NormerelNetwork. It drives the three links and Mrs each frame, keeps the
    /// lobby's room list, the room, its players, the host and the network objects, turns what ClientSessionBase
    /// hands to its abstract handlers into that state and into NormerelNetworkingMessage calls, and
    /// sends what the facade asks for. Network objects travel as events: 202 instantiate (re-sent by
    /// their owner, or the host for room objects, to each player who joins and to each who loads the
    /// scene they are in, which asks for them with 212), 204 destroy, 200 RPC.
    /// </summary>
    internal abstract class NetworkingPeerBase : QuanovelNetworkClient
    {
        // Values of an instantiation event (202).
        private const int InstantiatePrefab = 0;
        private const int InstantiatePosition = 1;
        private const int InstantiateRotation = 2;
        private const int InstantiateGroup = 3;
        private const int InstantiateData = 4;
        private const int InstantiateViewId = 5;
        /// <summary>
        /// OnEventReceived reads a 202 event's values by these indices, so they must match the
        /// order of the values passed in SendInstantiation; changing one without the other breaks
        /// Spawn on every receiver.
        /// </summary>
        private const int InstantiateOwner = 6;

        internal sealed class NamePhotonViewLock
        {
        }

        internal sealed class IdPhotonViewLock
        {
        }

        internal sealed class ThreadLocker
        {
            private readonly NetworkingPeerBase m_peer;

            public ThreadLocker(NetworkingPeerBase peer)
            {
                m_peer = peer;
            }
        }

        protected NamePhotonViewLock _namePhotonViewLock;
        protected IdPhotonViewLock _idPhotonViewLock;
        protected ThreadLocker _locker;
        /// <summary>Checked in at the master (proxy link up).</summary>
        protected bool _isConnected;
        /// <summary>
        /// Set from the result of the resolver call in Connect, and cleared by the Connect status
        /// or by link loss. Together with _isConnected it makes Connect refuse a second attempt and
        /// lets OnMasterLinkLost run only once.
        /// </summary>
        protected bool _connectInProgress;
        /// <summary>The lobby's room list by room name.</summary>
        protected Dictionary<string, RoomData> _playerInfos;
        /// <summary>The players of the room, the local player included.</summary>
        protected NormerelPlayer[] _playerRoomInfos;
        /// <summary>
        /// Set in EnterRoom before the room login answer, so it is already true while m_entering
        /// is; it gates view streaming, event sending and room requests.
        /// </summary>
        protected bool _inRoom;
        protected bool _isCommunicationLoadLevel;
        /// <summary>The network objects by view id.</summary>
        protected Dictionary<string, GameObject> _instantiatedObjects;
        protected bool _isSynchronizedLoadLevel;
        /// <summary>
        /// Zero outside a room and right after entering; OnHostIdUpdated stores each new value.
        /// </summary>
        protected int _hostId;
        /// <summary>
        /// Kept by 0xe0 messages, which hold at most one entry per name and kind.
        /// </summary>
        protected List<LobbyData> _lobbyList;
        protected HashSet<int> _roomMasterPlayerIdList;
        protected HashSet<int> _roomMasterGroupIdList;

        // The object is made by AddComponent without a constructor call: no field initializers here.
        private PeerState m_peerState;
        private bool m_inLobby;
        private Room m_room;
        /// <summary>Set from entering a room until its player list has arrived.</summary>
        private bool m_entering;
        /// <summary>
        /// Step code of the request that entered the room; OnResponsePlayerLogin raises
        /// OnCreatedRoom only when it is RoomStep.Create.
        /// </summary>
        private byte m_enteredCode;
        /// <summary>The failure code of the room request waiting for an answer (0xe3, 0xe2, 0xe1), or 0.</summary>
        private byte m_requestFailureCode;
        /// <summary>The last view id each owner has used in this room: a new object's id counts on from it.</summary>
        private Dictionary<int, int> m_lastViewIds;

        /// <summary>
        /// Only the facade's player name is set here; the links, Mrs and the view-id table are set
        /// up in Awake.
        /// </summary>
        protected NetworkingPeerBase(string playerName)
        {
            NormerelNetwork.playerName = playerName;
        }

        internal bool IsConnected { get { return _isConnected; } }
        internal bool InLobby { get { return m_inLobby; } }
        internal bool InRoom { get { return _inRoom; } }
        internal int HostId { get { return _hostId; } }
        internal Room CurrentRoom { get { return m_room; } }
        internal NormerelPlayer[] Players { get { return _playerRoomInfos; } }
        /// <summary>
        /// Copies the values into a new array on each call, so a caller gets a snapshot that later
        /// list messages do not change.
        /// </summary>
        internal RoomData[] RoomList { get { return _playerInfos.Values.ToArray(); } }

        protected void SetPeerState(PeerState state)
        {
            m_peerState = state;
        }

        protected void SetLobbyFlag(bool inLobby)
        {
            m_inLobby = inLobby;
        }

        protected void SetDefaultLobby(LobbyInfo lobby)
        {
            NormerelNetwork.lobby = lobby;
        }

        /// <summary>
        /// The session state is reset before the links are initialized with this peer, and Mrs is
        /// initialized after them. Setting ClientCore.Current last is what OnDestroy checks before
        /// it tears anything down.
        /// </summary>
        public virtual void Awake()
        {
            ResetSessionState();
            QuanovelClientSessionToResolverServer.Initialize(this);
            QuanovelClientSessionToProxyServer.Initialize(this);
            QuanovelClientSessionToRoomServer.Initialize(this);
            Mrs.mrs_initialize();
            m_lastViewIds = new Dictionary<int, int>();
            // Unsubscribed in OnDestroy only when this instance is the current core.
            SceneManager.sceneLoaded += OnSceneLoaded;
            global::A.ClientCore.Current = this;
        }

        /// <summary>Each frame: the transport's callbacks, the send tick of the views, then the reliable room traffic.</summary>
        protected virtual void Update()
        {
            // Running Mrs first means state changes from this frame's callbacks, such as leaving
            // the room, are in effect before any state is streamed.
            Mrs.mrs_update();
            if (_inRoom)
            {
                SendViewStates();
            }
            FlushReliableRequests();
        }

        public virtual void OnDestroy()
        {
            // A core that is not the registered one leaves the links, the scene hook and Mrs to
            // the registered core.
            if (global::A.ClientCore.Current != this)
            {
                return;
            }
            SceneManager.sceneLoaded -= OnSceneLoaded;
            // Disconnect runs OnMasterLinkLost and its messages while Mrs is still initialized;
            // finalizing comes after.
            Disconnect();
            Mrs.mrs_finalize();
            global::A.ClientCore.Current = null;
            NetworkingPeer.m_IsCreated = false;
        }

        /// <summary>
        /// A scene loaded in a room took the copies the scene before held: the others in the same
        /// scene send this client their objects again (212), as to a player who joins.
        /// </summary>
        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // Skipped while entering, because the members send their objects when they learn of
            // this player in their own 0xff handling. The event carries the build index and the
            // local player ID, which receivers compare with their active scene.
            if (_inRoom && !m_entering)
            {
                SendEvent(true, false, false, NormerelTargets.Others, null, QuanovelEvent.AddSyncPlayerInstance, scene.buildIndex, NormerelNetwork.player.ID);
            }
        }

        internal NormerelPlayer FindPlayer(int playerId)
        {
            // Null when no room member has the id; after LeftRoom the array is empty, so every
            // lookup then returns null.
            return _playerRoomInfos.FirstOrDefault(p => p.ID == playerId);
        }

        /// <summary>The owner of a view.</summary>
        internal NormerelPlayer FindViewOwner(int viewId)
        {
            NormerelView view = NormerelView.Find(viewId);
            // Null when no view has the id, or when its owner id matches no player in the room
            // list.
            return view == null ? null : FindPlayer(view.ownerId);
        }

        internal bool Connect(ServerSettings settings, string appVersion)
        {
            // Refused without changing any state while already connected or connecting.
            if (_isConnected || _connectInProgress)
            {
                return false;
            }
            // The resolver is the first link to come up. _isConnected becomes true only when
            // OnStatusChanged reports Connect.
            _connectInProgress = ConnectToResolver(settings.ServerAddress, settings.ServerPort, settings.AppName, appVersion, string.Empty, null);
            return _connectInProgress;
        }

        internal void Disconnect()
        {
            // The room link is closed first, then the proxy and the resolver. OnMasterLinkLost is
            // called directly so the state resets even if no link reports the close; its guard
            // turns any later report into a no-op.
            QuanovelClientSessionToRoomServer.Disconnect();
            QuanovelClientSessionToProxyServer.Disconnect();
            QuanovelClientSessionToResolverServer.Disconnect();
            OnMasterLinkLost();
        }

        internal bool JoinLobby(LobbyInfo lobby)
        {
            // Returns true once the request is sent; whether the lobby was joined is set later in
            // OnStepResult.
            SendLobbyJoin(lobby.Name, lobby.Kind);
            return true;
        }

        internal bool LeaveLobby()
        {
            SendLobbyLeave();
            return true;
        }

        internal bool CreateRoom(string roomName, byte maxPlayers, bool isVisible, bool isOpen, Hashtable customRoomParameters, string[] customLobbyParameters)
        {
            // The failure code is stored before sending, so a room link failure reported through
            // SetJoinRejectDetails can still name the request that failed.
            return RoomRequest(0xe3, () => SendRoomCreate(roomName, maxPlayers, isVisible, isOpen, NormerelNetwork.lobby, customRoomParameters, customLobbyParameters));
        }

        internal bool JoinRoom(string roomName)
        {
            return RoomRequest(0xe2, () => SendRoomJoin(roomName));
        }

        internal bool JoinOrCreateRoom(string roomName, byte maxPlayers, bool isVisible, bool isOpen, Hashtable customRoomParameters, string[] customLobbyParameters)
        {
            // Uses the join failure code, so a relay failure raises OnJoinRoomFailed rather than
            // OnCreateRoomFailed.
            return RoomRequest(0xe2, () => SendRoomForceJoin(roomName, maxPlayers, isVisible, isOpen, NormerelNetwork.lobby, customRoomParameters, customLobbyParameters));
        }

        internal bool JoinRandomRoom(Hashtable expectedCustomRoomParameters, byte expectedMaxPlayers)
        {
            return RoomRequest(0xe1, () => SendRoomRandomJoin(expectedMaxPlayers, MatchmakingMode.FillRoom, NormerelNetwork.lobby, null, expectedCustomRoomParameters));
        }

        /// <summary>Sends a room request outside a room; failureCode names its failure should the relay fail.</summary>
        private bool RoomRequest(byte failureCode, System.Action send)
        {
            // Refused inside a room, leaving the stored code as it was. For example, JoinRoom out
            // of a room stores 0xe2 and sends; if the room link fails before EnterRoom,
            // SetJoinRejectDetails raises OnJoinRoomFailed and RoomRequestFailed clears the code.
            if (_inRoom)
            {
                return false;
            }
            m_requestFailureCode = failureCode;
            send();
            return true;
        }

        internal bool LeaveRoom()
        {
            // The room state is reset only once the step result 0xfe reports success, or when the
            // master link is lost.
            SendRoomLeave();
            return true;
        }

        internal void SendPlayerName(string playerName)
        {
            // Sent over the proxy link only; NormerelNetwork.playerName is not changed here.
            MasterUpdatePlayerNameRequest request = new MasterUpdatePlayerNameRequest { playerName = new Text(playerName) };
            QuanovelClientSessionToProxyServer.Send_Master_UpdatePlayerName(true, true, ref request);
        }

        /// <summary>
        /// The local copy changes at once (create and join send it); in a room the change goes to the
        /// master, whose answer reaches every member. More than 10 parameters would not pack, so such
        /// a change is refused.
        /// </summary>
        internal void SetPlayerCustomParameters(Hashtable changes)
        {
            if (changes == null)
            {
                return;
            }
            // Merging into a clone leaves the cached parameters untouched if the change is
            // refused. A null value removes the key. For example, with 9 parameters stored, a
            // change that adds two new keys merges to 11 and is refused with nothing cached or
            // sent; a change that removes one key and adds one new key merges to 9 and goes
            // through.
            Hashtable merged = (Hashtable)NormerelNetwork.player.customParameters.Clone();
            foreach (DictionaryEntry entry in changes)
            {
                if (entry.Value == null)
                {
                    merged.Remove(entry.Key);
                }
                else
                {
                    merged[entry.Key] = entry.Value;
                }
            }
            if (merged.Count > (int)MAX_LIMIT.PLAYER_PARAMETERS_MAX)
            {
                Debug.LogError("A player has at most " + (int)MAX_LIMIT.PLAYER_PARAMETERS_MAX + " parameters.");
                return;
            }
            // The changes, null entries included, are what is cached and sent; merged serves only
            // the count check.
            NormerelNetwork.player.UpdateCacheParameters(changes);
            if (_inRoom)
            {
                // The changes are packed into a key-value array, and its length goes with it in
                // the request.
                KeyValue[] parameters = global::A.PlayerParameterCodec.ToKeyValues(ref changes);
                ushort count = (ushort)parameters.Length;
                MasterRoomUpdatePlayerParametersRequest request = new MasterRoomUpdatePlayerParametersRequest(ref parameters, ref count);
                QuanovelClientSessionToProxyServer.Send_Master_Room_UpdatePlayerParameters(true, true, ref request);
            }
        }

        internal GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data, bool isRoomObject)
        {
            // Room objects belong to owner 0. The first object of owner 3 in a room gets 3001 and
            // the next 3002, while room objects start at 1. The counters are cleared in EnterRoom.
            int ownerId = isRoomObject ? 0 : NormerelNetwork.player.ID;
            int viewId;
            if (m_lastViewIds.TryGetValue(ownerId, out viewId))
            {
                viewId++;
            }
            else
            {
                viewId = ownerId * 1000 + 1;
            }
            // Counts past ids already taken here, for example by an object spawned from another
            // client's 202 event.
            while (NormerelView.Find(viewId) != null)
            {
                viewId++;
            }
            // Outside a room the object exists only on this client.
            GameObject go = Spawn(prefabName, position, rotation, group, data, viewId, ownerId);
            if (_inRoom)
            {
                // Sent to the players present now; players who join later receive it through
                // SendInstantiations.
                SendInstantiation(go.GetComponent<NormerelView>(), NormerelTargets.Others, null);
            }
            return go;
        }

        private GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data, int viewId, int ownerId)
        {
            // A NormerelView is added when the prefab has none, so every object spawned here
            // carries one for the id lookups.
            GameObject go = NormerelNetwork.PrefabPool.Instantiate(prefabName, position, rotation);
            NormerelView view = go.GetComponent<NormerelView>();
            if (view == null)
            {
                view = go.AddComponent<NormerelView>();
            }
            view.viewID = viewId;
            view.ownerId = ownerId;
            view.instantiationData = data;
            view.prefabName = prefabName;
            view.group = group;
            // Keyed by the id's string form, which is also the form DestroyHere removes by.
            _instantiatedObjects[viewId.ToString()] = go;
            int lastViewId;
            // The counter only moves up. A remote object with id 3005 makes this client's next
            // object for owner 3 take 3006 or higher, while a lower id leaves the counter as it
            // is.
            if (!m_lastViewIds.TryGetValue(ownerId, out lastViewId) || lastViewId < viewId)
            {
                m_lastViewIds[ownerId] = viewId;
            }
            return go;
        }

        private void SendInstantiation(NormerelView view, NormerelTargets targets, int[] targetIds)
        {
            // Sends the current transform rather than the spawn values, so a late joiner places
            // the object where it is now.
            SendEvent(true, false, false, targets, targetIds, QuanovelEvent.Instantiation, view.prefabName, view.transform.position, view.transform.rotation, view.group, view.instantiationData, view.viewID, view.ownerId);
        }

        internal void Destroy(NormerelView view)
        {
            // The event goes out before the local destroy; receivers that have no view with that
            // id ignore it.
            if (_inRoom)
            {
                SendEvent(true, false, false, NormerelTargets.Others, null, QuanovelEvent.Destroy, view.viewID);
            }
            DestroyHere(view);
        }

        private void DestroyHere(NormerelView view)
        {
            // The entry is removed before the object goes back to the pool, so the send tick no
            // longer visits it.
            _instantiatedObjects.Remove(view.viewID.ToString());
            NormerelNetwork.PrefabPool.Destroy(view.gameObject);
        }

        /// <summary>Sends the call; All and AllBuffered run here too, and everything runs here outside a room.</summary>
        internal void RPC(NormerelView view, string methodName, NormerelTargets targets, int[] targetIds, object[] parameters)
        {
            if (_inRoom)
            {
                // A four-slot array indexed by QuanovelRPCCode, with the level prefix set to 0.
                object[] data = new object[4];
                data[QuanovelRPCCode.ViewID] = view.viewID;
                data[QuanovelRPCCode.LevelPrefix] = 0;
                data[QuanovelRPCCode.MethodName] = methodName;
                data[QuanovelRPCCode.MethodParameters] = parameters;
                SendEvent(true, false, false, targets, targetIds, QuanovelEvent.RPC, data);
            }
            // For example, in a room Others is only sent and All is sent and invoked here; outside
            // a room any target is invoked here only.
            if (!_inRoom || targets == NormerelTargets.All || targets == NormerelTargets.AllBuffered)
            {
                view.Invoke(methodName, parameters);
            }
        }

        /// <summary>
        /// The send tick: each object this client answers for (its own, and the room's on the host)
        /// whose view has a state to send streams it to the others (0xda), reliably for
        /// ReliableDeltaCompressed. The reader hands the stream's first header value to the receive
        /// handler as the view id (and looks the owner up by the frame's view id), so both carry it;
        /// the second, which the handler gets as its label, is 0. The state is the stream's one entry.
        /// </summary>
        private void SendViewStates()
        {
            // ToArray walks a copy, so the dictionary can change during the loop without breaking
            // the enumeration.
            foreach (GameObject go in _instantiatedObjects.Values.ToArray())
            {
                NormerelView view = go == null ? null : go.GetComponent<NormerelView>();
                // Skips destroyed objects and views this client does not answer for; on the host,
                // room objects (owner 0) are streamed as well.
                if (view == null || !(view.isMine || (view.ownerId == 0 && NormerelNetwork.isHost)))
                {
                    continue;
                }
                object[] state = view.SerializeState();
                // A null state means the view has nothing to send this tick.
                if (state == null)
                {
                    continue;
                }
                // The values are written one after another as unions into a pooled buffer. Its
                // data is then copied into a byte array of exactly the written length, and the
                // buffer is disposed only after that copy.
                SpanBuffer values = new SpanBuffer(BufferManager.New(BufferManager.GetAllocSize(64)), 0, 0);
                foreach (object value in state)
                {
                    global::A.ValueCodec.WriteUnion(ref values, value);
                }
                byte[] packed = new byte[values.GetDataLen()];
                values.GetData().CopyTo(packed);
                values.Dispose();
                Hashtable stream = new Hashtable();
                stream.Add((byte)0, view.viewID);
                stream.Add((byte)1, (short)0);
                // The count goes with the packed bytes, so the receiver knows how many values to
                // read back.
                stream.Add((short)2, new object[] { state.Length, packed });
                // Sent reliably only for ReliableDeltaCompressed, unreliably for the other modes.
                SendObjectStream(view.synchronization == ViewSynchronization.ReliableDeltaCompressed, false, false, view.viewID, NormerelTargets.Others, null, stream);
            }
        }

        /// <summary>The master link is lost (or closed): once, whichever link reports it first.</summary>
        public override void OnMasterLinkLost()
        {
            // The first call clears both flags, so a second link reporting the loss returns here.
            // A call while neither connected nor connecting also does nothing.
            if (!_isConnected && !_connectInProgress)
            {
                return;
            }
            _isConnected = false;
            _connectInProgress = false;
            m_requestFailureCode = 0;
            SetPeerStateValue(PeerStateValue.Disconnected);
            QuanovelClientSessionToRoomServer.Disconnect();
            // LeftRoom raises OnLeftRoom, when the local player was in a room, before
            // OnDisconnectedFromServer is raised below.
            LeftRoom();
            m_inLobby = false;
            _playerInfos.Clear();
            global::A.NetworkingMessages.Raise(NormerelNetworkingMessage.OnDisconnectedFromServer, new object[0]);
        }

        /// <summary>
        /// A failed resolver or room link. With the master link up it is the room link: a room
        /// request waiting for its relay fails (a room already entered is left through the master).
        /// </summary>
        public override void SetJoinRejectDetails(DisconnectCause cause)
        {
            // Before the master link is up, the failure belongs to the resolver phase and the base
            // handles it. With the link up and a room already entered, nothing happens here.
            if (!_isConnected)
            {
                base.SetJoinRejectDetails(cause);
            }
            else if (!_inRoom && m_requestFailureCode != 0)
            {
                RoomRequestFailed(m_requestFailureCode, (short)ERRORCODE_ID.RESULT_FAILURE_ROOM);
            }
        }

        public override void OnStatusChanged(StatusCode statusCode)
        {
            // Any other status is ignored.
            if (statusCode == StatusCode.Connect)
            {
                _isConnected = true;
                _connectInProgress = false;
                global::A.NetworkingMessages.Raise(NormerelNetworkingMessage.OnConnectedToNormerel, new object[0]);
            }
        }

        /// <summary>View data (0xd8) goes to the view's object, its values and then its bytes.</summary>
        public override void OnViewDataReceived(int viewId, object[] eventData, byte[] actionData, int actionDataSize)
        {
            NormerelView view = NormerelView.Find(viewId);
            if (view != null)
            {
                // The object receives a single argument: an array of the event's values followed
                // by one byte array holding the first actionDataSize bytes. For example, 2 values
                // and a size of 5 give a 3-item array whose last item is 5 bytes long.
                view.gameObject.SendMessage(NormerelNetworkingMessage.OnNormerelSerializeView.ToString(), eventData.Concat(new object[] { actionData.Take(actionDataSize).ToArray() }).ToArray());
            }
        }

        public override void OnEventReceived(byte eventCode, object[] data)
        {
            switch (eventCode)
            {
                // Data under code 0 is read with the same layout as an RPC.
                case 0:
                case QuanovelEvent.RPC:
                {
                    NormerelView view = NormerelView.Find((int)data[QuanovelRPCCode.ViewID]);
                    if (view == null)
                    {
                        // A call for a view that does not exist here is dropped with a warning and
                        // is not kept for later.
                        Debug.LogWarning("RPC " + data[QuanovelRPCCode.MethodName] + " for a missing view " + data[QuanovelRPCCode.ViewID]);
                        return;
                    }
                    // Null parameters become an empty array.
                    view.Invoke((string)data[QuanovelRPCCode.MethodName], (object[])data[QuanovelRPCCode.MethodParameters] ?? new object[0]);
                    break;
                }
                case QuanovelEvent.Instantiation:
                {
                    int viewId = (int)data[InstantiateViewId];
                    // Spawned only if the id is free here, so the same object arriving from both
                    // the join path and a scene request is created once.
                    if (NormerelView.Find(viewId) == null)
                    {
                        Spawn((string)data[InstantiatePrefab], (Vector3)data[InstantiatePosition], (Quaternion)data[InstantiateRotation], (int)data[InstantiateGroup], (object[])data[InstantiateData], viewId, (int)data[InstantiateOwner]);
                    }
                    break;
                }
                case QuanovelEvent.AddSyncPlayerInstance:
                    // data[0] is the sender's build index and data[1] its player ID, as
                    // OnSceneLoaded sends them; only clients in the same active scene answer.
                    if ((int)data[0] == SceneManager.GetActiveScene().buildIndex)
                    {
                        SendInstantiations((int)data[1]);
                    }
                    break;
                case QuanovelEvent.Destroy:
                {
                    // A destroy for a view that does not exist here is ignored.
                    NormerelView view = NormerelView.Find((int)data[0]);
                    if (view != null)
                    {
                        DestroyHere(view);
                    }
                    break;
                }
            }
        }

        /// <summary>A view stream (0xda) goes to the view's object.</summary>
        public override void OnObjectStreamReceived(object[] eventData, NormerelPlayer userData, int viewID, short actionLabel)
        {
            NormerelView view = NormerelView.Find(viewID);
            if (view != null)
            {
                // The values go to the object unchanged; the owner and the label are not used
                // here.
                view.gameObject.SendMessage(NormerelNetworkingMessage.OnNormerelSerializeView.ToString(), eventData);
            }
        }

        public override void OnMessageReceived(MessageData messageData)
        {
            Dictionary<byte, object> parameters = messageData.Parameters;
            switch (messageData.Code)
            {
                case 0xe0:
                {
                    // The lobby's entry is removed and then added back with new counts unless the
                    // 0xef flag is true, so a true flag drops the lobby from the list.
                    string name = (string)parameters[0xd5];
                    LobbyKind kind = (LobbyKind)(byte)parameters[0xd4];
                    _lobbyList.RemoveAll(l => l.Name == name && l.Kind == kind);
                    if (!(bool)parameters[0xef])
                    {
                        _lobbyList.Add(new LobbyData { Name = name, Kind = kind, PlayerCount = (int)parameters[0xe5], RoomCount = (int)parameters[0xe4] });
                    }
                    global::A.NetworkingMessages.Raise(NormerelNetworkingMessage.OnLobbyStatisticsUpdate, new object[0]);
                    break;
                }
                case 230:
                case 0xe5:
                {
                    // 230 replaces the whole list, while 0xe5 patches it. For example, with rooms
                    // a and b stored, a 0xe5 that marks a with 0xfb and lists c with 0xfd true
                    // leaves b and c, with c open.
                    if (messageData.Code == 230)
                    {
                        _playerInfos.Clear();
                    }
                    foreach (DictionaryEntry entry in (Hashtable)parameters[0xde])
                    {
                        string name = (string)entry.Key;
                        Hashtable properties = (Hashtable)entry.Value;
                        if (properties.ContainsKey((byte)0xfb))
                        {
                            _playerInfos.Remove(name);
                            continue;
                        }
                        RoomData roomData;
                        if (!_playerInfos.TryGetValue(name, out roomData))
                        {
                            roomData = new RoomData(name);
                            _playerInfos[name] = roomData;
                        }
                        roomData.open = (bool)properties[(byte)0xfd];
                    }
                    global::A.NetworkingMessages.Raise(NormerelNetworkingMessage.OnReceivedRoomListUpdate, new object[0]);
                    break;
                }
                case 0xff:
                {
                    // A member is added or updated only inside a room. The local player is matched
                    // by the ID EnterRoom set, other players through the list, and an unknown ID
                    // creates a new player.
                    if (!_inRoom)
                    {
                        return;
                    }
                    int id = (int)parameters[0xfe];
                    NormerelPlayer player = id == NormerelNetwork.player.ID ? NormerelNetwork.player : FindPlayer(id);
                    bool isNew = player == null;
                    if (isNew)
                    {
                        player = new NormerelPlayer(id, false);
                    }
                    if (!_playerRoomInfos.Contains(player))
                    {
                        // Concat builds a new array, so an array handed out earlier through
                        // Players does not change.
                        _playerRoomInfos = _playerRoomInfos.Concat(new[] { player }).ToArray();
                    }
                    player.UpdateCacheParameters(parameters[0xf9] as Hashtable);
                    // Only a player new after entering gets this client's objects and the
                    // connected message; while entering, the list is filled in silently.
                    if (isNew && !m_entering)
                    {
                        SendInstantiations(id);
                        global::A.NetworkingMessages.Raise(NormerelNetworkingMessage.OnOtherPlayerConnected, new object[] { player });
                    }
                    break;
                }
                case 0xfe:
                {
                    NormerelPlayer player = FindPlayer((int)parameters[0xfe]);
                    // The local player and unknown IDs are ignored.
                    if (player == null || player == NormerelNetwork.player)
                    {
                        return;
                    }
                    _playerRoomInfos = _playerRoomInfos.Where(p => p != player).ToArray();
                    // Only the leaver's own objects are destroyed, locally and without sending;
                    // room objects (owner 0) stay.
                    foreach (GameObject go in _instantiatedObjects.Values.ToArray())
                    {
                        NormerelView view = go == null ? null : go.GetComponent<NormerelView>();
                        if (view != null && view.ownerId == player.ID)
                        {
                            DestroyHere(view);
                        }
                    }
                    global::A.NetworkingMessages.Raise(NormerelNetworkingMessage.OnOtherPlayerDisconnected, new object[] { player });
                    break;
                }
                case 0xfd:
                {
                    Hashtable changed = (Hashtable)parameters[0xfb];
                    int target = (int)parameters[0xfd];
                    // A nonzero target names the player whose parameters changed; 0 means the
                    // room's own parameters.
                    if (target != 0)
                    {
                        NormerelPlayer player = FindPlayer(target);
                        if (player != null)
                        {
                            player.UpdateCacheParameters(changed);
                            global::A.NetworkingMessages.Raise(NormerelNetworkingMessage.OnNormerelPlayerParametersChanged, new object[] { player, changed });
                        }
                        return;
                    }
                    if (m_room == null)
                    {
                        return;
                    }
                    m_room.Update(changed);
                    // In a room change, key 0xf8 carries the new host id.
                    if (changed.ContainsKey((byte)0xf8))
                    {
                        OnHostIdUpdated((int)changed[(byte)0xf8]);
                    }
                    global::A.NetworkingMessages.Raise(NormerelNetworkingMessage.OnNormerelCustomRoomParametersChanged, new object[] { changed });
                    break;
                }
                case 0xe2:
                    // Only raises the lobby statistics update.
                    global::A.NetworkingMessages.Raise(NormerelNetworkingMessage.OnLobbyStatisticsUpdate, new object[0]);
                    break;
            }
        }

        public override void OnStepResult(MrsMethods method)
        {
            byte code = method.Code;
            // For a room step, success enters the room and failure raises the matching failed
            // message; the return keeps the switch below from running.
            if (code == (byte)RoomStep.Create || code == (byte)RoomStep.Join || code == (byte)RoomStep.RandomJoin)
            {
                if (method.Result >= 0)
                {
                    EnterRoom(method);
                }
                else
                {
                    RoomRequestFailed(code, method.Result);
                }
                return;
            }
            switch (code)
            {
                case 0xe3:
                case 0xe2:
                case 0xe1:
                    // These codes raise the failed message whatever the result.
                    RoomRequestFailed(code, method.Result);
                    break;
                case 0xe5:
                    // The lobby flag follows the sign of the result.
                    m_inLobby = method.Result >= 0;
                    break;
                case 0xe4:
                    m_inLobby = false;
                    global::A.NetworkingMessages.Raise(NormerelNetworkingMessage.OnLeftLobby, new object[0]);
                    break;
                case 0xfe:
                    // The room is left only on a non-negative result.
                    if (method.Result >= 0)
                    {
                        LeftRoom();
                    }
                    break;
                case 0xde:
                    global::A.NetworkingMessages.Raise(NormerelNetworkingMessage.OnUpdatedSearchPlayers, new object[0]);
                    break;
            }
        }

        public override void OnHostIdUpdated(int hostId)
        {
            // An unchanged id raises nothing. While entering, a new id is stored without a
            // message.
            if (_hostId == hostId)
            {
                return;
            }
            _hostId = hostId;
            if (_inRoom && !m_entering)
            {
                global::A.NetworkingMessages.Raise(NormerelNetworkingMessage.OnHostChanged, new object[] { FindPlayer(hostId) });
            }
        }

        /// <summary>The room login answer has listed every player: the room is entered.</summary>
        public override void OnResponsePlayerLogin(ref RoomLoginPlayerResponse response)
        {
            // The base handles every login answer first; only the first answer after EnterRoom
            // ends the entering phase.
            base.OnResponsePlayerLogin(ref response);
            if (m_entering)
            {
                m_entering = false;
                if (m_enteredCode == (byte)RoomStep.Create)
                {
                    global::A.NetworkingMessages.Raise(NormerelNetworkingMessage.OnCreatedRoom, new object[0]);
                }
                global::A.NetworkingMessages.Raise(NormerelNetworkingMessage.OnJoinedRoom, new object[0]);
            }
        }

        private void EnterRoom(MrsMethods method)
        {
            Dictionary<byte, object> values = method.GetValues();
            // The local ID must be set before the 0xff messages arrive, so that the local player
            // is recognized by ID when the list is built.
            NormerelNetwork.player.ID = (int)values[global::A.StepValueKey.LocalPlayerId];
            m_room = new Room((string)values[global::A.StepValueKey.RoomName], (byte)values[global::A.StepValueKey.MaxPlayers], (bool)values[global::A.StepValueKey.IsVisible], (bool)values[global::A.StepValueKey.IsOpen], (Hashtable)values[global::A.StepValueKey.RoomParameters]);
            _playerRoomInfos = new NormerelPlayer[0];
            m_lastViewIds.Clear();
            _hostId = 0;
            _inRoom = true;
            // _inRoom and m_entering are set together; clearing the pending failure code keeps a
            // later room link failure from being reported as a failed request.
            m_entering = true;
            m_enteredCode = method.Code;
            m_requestFailureCode = 0;
        }

        /// <summary>Create (0xe3, 227), join (0xe2, 226) or random join (0xe1, 225) failed.</summary>
        private void RoomRequestFailed(byte code, short result)
        {
            m_requestFailureCode = 0;
            // Both the failure-step codes and the RoomStep codes are accepted. Anything that is
            // neither create nor random join, such as 0xe2 or RoomStep.Join, falls through to
            // OnJoinRoomFailed.
            NormerelNetworkingMessage message = code == 0xe3 || code == (byte)RoomStep.Create ? NormerelNetworkingMessage.OnCreateRoomFailed
                : code == 0xe1 || code == (byte)RoomStep.RandomJoin ? NormerelNetworkingMessage.OnNormerelRandomJoinFailed
                : NormerelNetworkingMessage.OnJoinRoomFailed;
            // The message carries the result and its text.
            global::A.NetworkingMessages.Raise(message, new object[] { result, global::A.ClientSessionBase.GetResultText(result) });
        }

        /// <summary>Out of the room: its objects go, the local player is ID 0 again.</summary>
        private void LeftRoom()
        {
            // Does nothing outside a room, which lets Disconnect and the 0xfe result both call it.
            if (!_inRoom)
            {
                return;
            }
            _inRoom = false;
            m_entering = false;
            m_room = null;
            // Every network object goes back to the pool, other players' included; m_lastViewIds
            // stays until the next EnterRoom clears it.
            foreach (GameObject go in _instantiatedObjects.Values)
            {
                if (go != null)
                {
                    NormerelNetwork.PrefabPool.Destroy(go);
                }
            }
            _instantiatedObjects.Clear();
            _playerRoomInfos = new NormerelPlayer[0];
            _hostId = 0;
            NormerelNetwork.player.ID = 0;
            global::A.NetworkingMessages.Raise(NormerelNetworkingMessage.OnLeftRoom, new object[0]);
        }

        /// <summary>Sends the objects this client answers for to a player who joined; their next states go whole.</summary>
        private void SendInstantiations(int playerId)
        {
            foreach (GameObject go in _instantiatedObjects.Values.ToArray())
            {
                NormerelView view = go == null ? null : go.GetComponent<NormerelView>();
                // The same rule as the send tick: this client's own views, plus room objects on
                // the host.
                if (view != null && (view.isMine || (view.ownerId == 0 && NormerelNetwork.isHost)))
                {
                    // LimitedPlayer with a one-element id array sends to that player only.
                    SendInstantiation(view, NormerelTargets.LimitedPlayer, new int[] { playerId });
                    view.sentState = null;
                }
            }
        }
    }
}
