using System;
using System.Collections;
using AlneTec;

/// <summary>
/// The game's access to the multiplayer servers over NormerelNetwork: connect into the lobby, create, join or
/// leave a room, disconnect; each request answers its callback once, on the main thread. A room carries its name
/// and password as room parameters (MySetting.RoomKeyName, RoomKeyPassword), which a guest's join must match.
/// The object is made on first use and kept across scene loads, with the room chosen in one scene for the next.
/// </summary>
public class NetworkService : SceneSingletonNormerelBehaviour<NetworkService>
{
	public static bool isConnect
	{
		get { return NormerelNetwork.isConnect; }
	}

	public static bool isInRoom
	{
		get { return NormerelNetwork.inRoom; }
	}

	public string RoomName { get; set; }
	public string RoomPassword { get; set; }

	Action<bool> onConnected;
	Action<bool> onRoomEntered;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	/// <summary> true once in the lobby with its room list (at once when already there); false when the connection fails. </summary>
	public void Connect(Action<bool> done)
	{
		if (isConnect && NormerelNetwork.inLobby)
		{
			done.Call(true);
			return;
		}
		onConnected = done;
		if (!isConnect && !NormerelNetwork.Connect(MySetting.NormerelNetworkVersion))
		{
			AnswerConnect(false);
		}
	}

	/// <summary> Leaves the room and the servers; nothing happens when not connected. </summary>
	public void Disconnect(Action done = null)
	{
		NormerelNetwork.Disconnect();
		AnswerConnect(false);
		AnswerRoom(false);
		done.Call();
	}

	/// <summary> Creates the room and enters it as its host; false when it cannot be made (the name is in use). </summary>
	public void CreateRoom(string name, string password, Action<bool> done)
	{
		RequestRoom(done, NormerelNetwork.CreateRoom(name, MySetting.MaxPlayerCount, true, true, RoomParameters(name, password)));
	}

	/// <summary> Enters the room of that name, or creates it when there is none; false when neither can be done. </summary>
	public void JoinOrCreateRoom(string name, string password, Action<bool> done)
	{
		RequestRoom(done, NormerelNetwork.JoinOrCreateRoom(name, MySetting.MaxPlayerCount, true, true, RoomParameters(name, password)));
	}

	/// <summary> Enters an open room with that name and password; false when there is none. </summary>
	public void JoinRandomRoom(string name, string password, Action<bool> done)
	{
		RequestRoom(done, NormerelNetwork.JoinRandomRoom(RoomParameters(name, password)));
	}

	/// <summary> Leaves the room and stays connected. </summary>
	public void LeaveRoom()
	{
		NormerelNetwork.LeaveRoom();
	}

	static Hashtable RoomParameters(string name, string password)
	{
		return new Hashtable { { MySetting.RoomKeyName, name }, { MySetting.RoomKeyPassword, password ?? string.Empty } };
	}

	void RequestRoom(Action<bool> done, bool sent)
	{
		onRoomEntered = done;
		if (!sent)
		{
			AnswerRoom(false);
		}
	}

	void AnswerConnect(bool result)
	{
		Action<bool> done = onConnected;
		onConnected = null;
		done.Call(result);
	}

	void AnswerRoom(bool result)
	{
		Action<bool> done = onRoomEntered;
		onRoomEntered = null;
		done.Call(result);
	}

	// NormerelNetwork's messages.
	void OnJoinedLobby() { AnswerConnect(true); }
	void OnConnectToServerFailed() { AnswerConnect(false); }
	void OnConnectionFail() { AnswerConnect(false); AnswerRoom(false); }
	void OnDisconnectedFromServer() { AnswerConnect(false); AnswerRoom(false); }
	void OnJoinedRoom() { AnswerRoom(true); }
	void OnCreateRoomFailed() { AnswerRoom(false); }
	void OnJoinRoomFailed() { AnswerRoom(false); }
	void OnNormerelRandomJoinFailed() { AnswerRoom(false); }
}
