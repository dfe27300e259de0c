using System.Collections;
using System.Linq;
using PelnoTia;
using UnityEngine;

namespace AlneTec
{
    /// <summary>
    /// The static API over the client core. Connect reaches the servers that
    /// QuanovelNetworkSettings.CurrentServerSettings points at; with autoJoinLobby the client then
    /// joins the lobby and its room list. Outcomes come as NormerelNetworkingMessage methods on the
    /// active behaviours (OnJoinedLobby, OnJoinedRoom, OnCreateRoomFailed, OnConnectionFail, ...) and
    /// in the state below.
    /// </summary>
    public static class NormerelNetwork
    {
        public static NormerelLogLevel logLevel = NormerelLogLevel.ErrorsOnly;
        public static bool autoJoinLobby = true;
        public static bool EnableGetLobbyData = false;
        public static LobbyInfo lobby = LobbyInfo.Default;
        /// <summary>Makes and removes the objects of Instantiate; the default loads prefabs from Resources.</summary>
        public static IQuanovelPrefabPool PrefabPool = new ResourcesPrefabPool();

        private static readonly NormerelPlayer s_player = new NormerelPlayer(0, true);

        internal static NetworkingPeerBase Peer
        {
            get { return global::A.ClientCore.Current; }
        }

        /// <summary>The client core, made on first need; it stays across scenes.</summary>
        private static NetworkingPeerBase EnsurePeer()
        {
            if (Peer == null)
            {
                new GameObject("NormerelNetwork").AddComponent<NetworkingPeer>();
            }
            return Peer;
        }

        public static NormerelPlayer player
        {
            get { return s_player; }
        }

        /// <summary>The local player's name; sent at connect, and to the master when set while connected.</summary>
        public static string playerName
        {
            get { return s_player.name; }
            set
            {
                s_player.name = value ?? string.Empty;
                if (isConnect)
                {
                    Peer.SendPlayerName(s_player.name);
                }
            }
        }

        public static bool isConnect
        {
            get { return Peer != null && Peer.IsConnected; }
        }

        public static bool inLobby
        {
            get { return Peer != null && Peer.InLobby; }
        }

        public static bool inRoom
        {
            get { return Peer != null && Peer.InRoom; }
        }

        /// <summary>True for the room's host, and outside a room.</summary>
        public static bool isHost
        {
            get { return !inRoom || s_player.ID == Peer.HostId; }
        }

        /// <summary>The room the local player is in, or null.</summary>
        public static Room room
        {
            get { return inRoom ? Peer.CurrentRoom : null; }
        }

        /// <summary>The players of the room, the local player included; outside a room only the local player.</summary>
        public static NormerelPlayer[] playerList
        {
            get { return inRoom ? Peer.Players : new NormerelPlayer[] { s_player }; }
        }

        public static NormerelPlayer[] otherPlayersList
        {
            get { return playerList.Where(p => p != s_player).ToArray(); }
        }

        /// <summary>The rooms of the lobby's list.</summary>
        public static RoomData[] GetRoomData()
        {
            return Peer == null ? new RoomData[0] : Peer.RoomList;
        }

        /// <summary>Starts connecting; false when it cannot start or a connection stands.</summary>
        public static bool Connect(string appVersion)
        {
            return EnsurePeer().Connect(QuanovelNetworkSettings.CurrentServerSettings, appVersion);
        }

        /// <summary>Leaves the room and closes the links at once; OnDisconnectedFromServer follows.</summary>
        public static void Disconnect()
        {
            if (Peer != null)
            {
                Peer.Disconnect();
            }
        }

        public static bool JoinLobby()
        {
            return isConnect && Peer.JoinLobby(lobby);
        }

        public static bool LeaveLobby()
        {
            return inLobby && Peer.LeaveLobby();
        }

        /// <summary>Creates and enters a room; a name in use fails with OnCreateRoomFailed. maxPlayers 0 is no limit.</summary>
        public static bool CreateRoom(string roomName, byte maxPlayers = 0, bool isVisible = true, bool isOpen = true, Hashtable customRoomParameters = null, string[] customLobbyParameters = null)
        {
            return isConnect && Peer.CreateRoom(roomName, maxPlayers, isVisible, isOpen, customRoomParameters, customLobbyParameters);
        }

        /// <summary>Enters the named room; a missing, closed or full one fails with OnJoinRoomFailed.</summary>
        public static bool JoinRoom(string roomName)
        {
            return isConnect && Peer.JoinRoom(roomName);
        }

        /// <summary>Enters the named room if it is open and has room, or creates it.</summary>
        public static bool JoinOrCreateRoom(string roomName, byte maxPlayers = 0, bool isVisible = true, bool isOpen = true, Hashtable customRoomParameters = null, string[] customLobbyParameters = null)
        {
            return isConnect && Peer.JoinOrCreateRoom(roomName, maxPlayers, isVisible, isOpen, customRoomParameters, customLobbyParameters);
        }

        /// <summary>Enters an open, visible room of the lobby that has every given parameter; none fails with OnNormerelRandomJoinFailed.</summary>
        public static bool JoinRandomRoom(Hashtable expectedCustomRoomParameters = null, byte expectedMaxPlayers = 0)
        {
            return isConnect && Peer.JoinRandomRoom(expectedCustomRoomParameters, expectedMaxPlayers);
        }

        /// <summary>Leaves the room; OnLeftRoom follows the master's answer.</summary>
        public static bool LeaveRoom()
        {
            return inRoom && Peer.LeaveRoom();
        }

        /// <summary>Sets the local player's parameters (a null value removes one), at most 10, and sends them while in a room.</summary>
        public static void SetPlayerCustomParameters(Hashtable customParameters)
        {
            EnsurePeer().SetPlayerCustomParameters(customParameters);
        }

        /// <summary>
        /// Makes the prefab here with a NormerelView owned by the local player, and on the other
        /// clients of the room. The last flag is carried for the callers; its meaning is not used.
        /// </summary>
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data, bool option)
        {
            return EnsurePeer().Instantiate(prefabName, position, rotation, group, data, false);
        }

        /// <summary>As Instantiate, for an object of the room (owner 0), which stays when its maker leaves.</summary>
        public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data, bool option = false)
        {
            return EnsurePeer().Instantiate(prefabName, position, rotation, group, data, true);
        }

        /// <summary>Removes the object here and on the other clients; one without a view only here.</summary>
        public static void Destroy(GameObject targetGo)
        {
            if (targetGo == null)
            {
                return;
            }
            NormerelView view = targetGo.GetComponent<NormerelView>();
            if (view == null)
            {
                Object.Destroy(targetGo);
                return;
            }
            Destroy(view);
        }

        public static void Destroy(NormerelView targetView)
        {
            if (targetView != null)
            {
                EnsurePeer().Destroy(targetView);
            }
        }

        internal static void RPC(NormerelView view, string methodName, NormerelTargets targets, int[] targetIds, object[] parameters)
        {
            EnsurePeer().RPC(view, methodName, targets, targetIds, parameters ?? new object[0]);
        }
    }

    /// <summary>Prefabs from Resources, cloned with Object.Instantiate.</summary>
    internal sealed class ResourcesPrefabPool : IQuanovelPrefabPool
    {
        public GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation)
        {
            return Object.Instantiate(Resources.Load<GameObject>(prefabId), position, rotation);
        }

        public void Destroy(GameObject gameObject)
        {
            Object.Destroy(gameObject);
        }
    }
}
