/*
 * An internal contract of callback hooks for connection, lobby, room, player and ownership events.
 * Each method takes either nothing or a single argument: a player, a DisconnectCause, a message
 * info, a Hashtable, a raw string, or an object array that packs several values into one
 * parameter.
 */
using UnityEngine;
using System.Collections;

namespace PelnoTia
{
    /// <summary>
    /// Method names mirror NormerelNetworkingMessage members. OnLobbyDataUpdate has no member
    /// there, and OnNormerelSerializeView and OnLobbyStatisticsUpdate have no method here.
    /// </summary>
    internal interface IQuanovelCallbacks
    {
        void OnConnectedToNormerel();


        void OnLeftRoom();


        void OnHostChanged(NormerelPlayer newHost);


        /// <summary>
        /// The failure details come as one object array rather than as separate code and message
        /// parameters, so readers index into it.
        /// </summary>
        void OnCreateRoomFailed(object[] codeAndMsg);


        void OnJoinRoomFailed(object[] codeAndMsg);


        void OnCreatedRoom();


        void OnJoinedLobby();


        void OnLeftLobby();


        /// <summary>
        /// The DisconnectCause received here may be a negative code that has the same number as an
        /// ERRORCODE_ID result, such as -3010.
        /// </summary>
        void OnConnectToServerFailed(DisconnectCause cause);


        void OnDisconnectedFromServer();


        void OnConnectionFail(DisconnectCause cause);


        void OnCustomAuthenticationFailed(string rawData);


        void OnNormerelInstantiate(NormerelMessageInfo info);


        void OnReceivedRoomListUpdate();


        void OnJoinedRoom();


        void OnOtherPlayerConnected(NormerelPlayer newPlayer);


        void OnOtherPlayerDisconnected(NormerelPlayer otherPlayer);


        void OnNormerelRandomJoinFailed(object[] codeAndMsg);


        void OnConnectedToServer();


        void OnNormerelMaxConnectionReached();


        void OnNormerelCustomRoomParametersChanged(Hashtable parametersChanged);


        void OnNormerelPlayerParametersChanged(object[] playerAndUpdatedParameters);


        void OnUpdatedSearchPlayers();


        /// <summary>
        /// The view and the requesting player arrive packed together in one object array.
        /// </summary>
        void OnOwnershipRequest(object[] viewAndPlayer);


        void OnLobbyDataUpdate();
    }
}
