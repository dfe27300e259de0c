/*
 * Defines the message payloads exchanged over a stream connection, where each class holds plain
 * fields and nested records and can write itself to, or read itself from, an mrs.Buffer. Pack
 * writes the fields in a fixed order and stops with false at the first failed write. Unpack reads
 * them back in exactly that order, so the two methods must change together or every later field is
 * misread. Every class offers an empty constructor, a field-wise constructor and a copy
 * constructor, and exposes a payloadType number that tags the message. The two search classes send
 * a UInt16 count followed by that many entries, capped at 255.
 */
using System;

namespace quanovel.STREAM
{

/// <summary>
/// Carries a list of player names as a 255-slot array plus a separate count, and only the first
/// playerNamesLen slots are meaningful to Pack and Unpack.
/// </summary>
public class MasterSearchPlayersRequest
{
	public Text[] playerNames;
	public ushort playerNamesLen;

	/// <summary>
	/// Creates all 255 slots as empty Text objects, so that Unpack can later fill any slot up to
	/// the cap without allocating.
	/// </summary>
	public MasterSearchPlayersRequest()
	{
		playerNames = new Text[255];
		for (UInt16 i = 0; i < 255; i++)
		{
			playerNames[i] = new Text();
		}
		playerNamesLen = 0;
	}

	/// <summary>
	/// Copies only the first _playerNamesLen entries into new Text objects and leaves the remaining
	/// slots null. For example, a count of 3 fills slots 0 to 2, and slots 3 to 254 stay null. The
	/// ref count is only read, so the caller's variable is unchanged.
	/// </summary>
	public MasterSearchPlayersRequest(ref Text[] _playerNames, ref UInt16 _playerNamesLen)
	{
		// The array has exactly 255 slots, so a count of 255 is still accepted and fills indices 0
		// to 254; anything larger would index past the end.
		if(_playerNamesLen > 255)
		{
			throw new System.ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : _playerNamesLen");
		}
		playerNamesLen = _playerNamesLen;
		playerNames = new Text[255];
		for (UInt16 i = 0; i < playerNamesLen; i++)
		{
			playerNames[i] = new Text(ref _playerNames[i]);
		}
	}

	/// <summary>
	/// Follows the same rules as the field-wise constructor: it checks the source count and copies
	/// only that many entries into fresh Text objects.
	/// </summary>
	public MasterSearchPlayersRequest(ref MasterSearchPlayersRequest rRef)
	{
		if(rRef.playerNamesLen > 255)
		{
			throw new System.ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : rRef.playerNamesLen");
		}
		playerNamesLen = rRef.playerNamesLen;
		playerNames = new Text[255];
		for (UInt16 i = 0; i < playerNamesLen; i++)
		{
			playerNames[i] = new Text(ref rRef.playerNames[i]);
		}
	}

	/// <summary>
	/// The message kind comes from mrs.PAYLOAD_TYPE; the receiver uses it to choose which class
	/// should unpack the payload.
	/// </summary>
	public UInt16 payloadType { get { return (UInt16)mrs.PAYLOAD_TYPE.PT_MSTREAM_SERVER_SEARCH_PLAYERS_REQUEST; } }

	/// <summary>
	/// Writes the count as a UInt16, then each used name in index order. If a write fails part-way,
	/// the method returns false and the buffer may already hold the earlier fields.
	/// </summary>
	public bool Pack(ref mrs.Buffer buffer)
	{
		// playerNamesLen is a public ushort, so a caller can set it anywhere up to 65535; values
		// above the array size are refused before anything is written.
		if(playerNamesLen > 255) 
		{
			return false;
		}
		if(!buffer.WriteUInt16(playerNamesLen)) 
		{
			return false;
		}
		for(UInt16 i = 0; i < playerNamesLen; i++) 
		{
			if(!playerNames[i].Pack(ref buffer))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Mirrors Pack by reading the count and then unpacking that many Text entries into the slots
	/// that already exist. It therefore expects those slots to be non-null, as the empty
	/// constructor leaves them. If the stream carries a count of 2, slots 0 and 1 are overwritten
	/// and slots 2 to 254 keep whatever they held before.
	/// </summary>
	public bool Unpack(ref mrs.Buffer buffer)
	{
		playerNamesLen = buffer.ReadUInt16();
		// When the count is over 255, the method returns false but playerNamesLen already holds
		// the rejected value.
		if(playerNamesLen > 255) 
		{
			return false;
		}
		for(UInt16 i = 0; i < playerNamesLen; i++) 
		{
			if(!playerNames[i].Unpack(ref buffer))
			{
				return false;
			}
		}
		return true;
	}
}

/// <summary>
/// Search result list with the same 255-slot array and UInt16 count layout as the request, but
/// holding SearchedPlayerInfo entries.
/// </summary>
public class MasterSearchPlayersResponse
{
	public SearchedPlayerInfo[] playerInfo;
	public ushort playerInfoLen;

	/// <summary>
	/// Fills every slot so that Unpack can write into any of them.
	/// </summary>
	public MasterSearchPlayersResponse()
	{
		playerInfo = new SearchedPlayerInfo[255];
		for (UInt16 i = 0; i < 255; i++)
		{
			playerInfo[i] = new SearchedPlayerInfo();
		}
		playerInfoLen = 0;
	}

	/// <summary>
	/// Only slots below _playerInfoLen receive copies; the rest stay null.
	/// </summary>
	public MasterSearchPlayersResponse(ref SearchedPlayerInfo[] _playerInfo, ref UInt16 _playerInfoLen)
	{
		if(_playerInfoLen > 255)
		{
			throw new System.ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : _playerInfoLen");
		}
		playerInfoLen = _playerInfoLen;
		playerInfo = new SearchedPlayerInfo[255];
		for (UInt16 i = 0; i < playerInfoLen; i++)
		{
			playerInfo[i] = new SearchedPlayerInfo(ref _playerInfo[i]);
		}
	}

	/// <summary>
	/// Copies the source count and then that many entries, each into a new SearchedPlayerInfo.
	/// </summary>
	public MasterSearchPlayersResponse(ref MasterSearchPlayersResponse rRef)
	{
		if(rRef.playerInfoLen > 255)
		{
			throw new System.ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : rRef.playerNamesLen");
		}
		playerInfoLen = rRef.playerInfoLen;
		playerInfo = new SearchedPlayerInfo[255];
		for (UInt16 i = 0; i < playerInfoLen; i++)
		{
			playerInfo[i] = new SearchedPlayerInfo(ref rRef.playerInfo[i]);
		}
	}

	public UInt16 payloadType { get { return (UInt16)mrs.PAYLOAD_TYPE.PT_MSTREAM_SERVER_SEARCH_PLAYERS_RESPONSE; } }

	/// <summary>
	/// The wire layout is a UInt16 count followed by each entry's own packed form, in index order.
	/// </summary>
	public bool Pack(ref mrs.Buffer buffer)
	{
		if(playerInfoLen > 255) 
		{
			return false;
		}
		if(!buffer.WriteUInt16(playerInfoLen)) 
		{
			return false;
		}
		for(UInt16 i = 0; i < playerInfoLen; i++) 
		{
			if(!playerInfo[i].Pack(ref buffer))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// As in the request, this needs existing slots up to the incoming count, and entries beyond
	/// the count keep their earlier contents.
	/// </summary>
	public bool Unpack(ref mrs.Buffer buffer)
	{
		playerInfoLen = buffer.ReadUInt16();
		if(playerInfoLen > 255) 
		{
			return false;
		}
		for(UInt16 i = 0; i < playerInfoLen; i++) 
		{
			if(!playerInfo[i].Unpack(ref buffer))
			{
				return false;
			}
		}
		return true;
	}
}

/// <summary>
/// Wraps a single StatsInfo, and Pack and Unpack delegate to it entirely.
/// </summary>
public class MasterStatsUpdateResponse
{
	public StatsInfo statsInfo;

	public MasterStatsUpdateResponse()
	{
		statsInfo = new StatsInfo();
	}

	/// <summary>
	/// Builds a separate StatsInfo instance from the argument, so the message never shares the
	/// caller's object reference.
	/// </summary>
	public MasterStatsUpdateResponse(ref StatsInfo _statsInfo)
	{
		statsInfo = new StatsInfo(ref _statsInfo);
	}

	public MasterStatsUpdateResponse(ref MasterStatsUpdateResponse rRef)
	{
		statsInfo = new StatsInfo(ref rRef.statsInfo);
	}

	public UInt16 payloadType { get { return (UInt16)mrs.PAYLOAD_TYPE.PT_MSTREAM_SERVER_STATS_UPDATE_RESPONSE; } }

	public bool Pack(ref mrs.Buffer buffer)
	{
		if(!statsInfo.Pack(ref buffer))
		{
			return false;
		}
		return true;
	}

	public bool Unpack(ref mrs.Buffer buffer)
	{
		if(!statsInfo.Unpack(ref buffer))
		{
			return false;
		}
		return true;
	}
}

/// <summary>
/// Carries only a new player name as one Text.
/// </summary>
public class MasterUpdatePlayerNameRequest
{
	public Text playerName;

	public MasterUpdatePlayerNameRequest()
	{
		playerName = new Text();
	}

	public MasterUpdatePlayerNameRequest(ref Text _playerName)
	{
		playerName = new Text(ref _playerName);
	}

	public MasterUpdatePlayerNameRequest(ref MasterUpdatePlayerNameRequest rRef)
	{
		playerName = new Text(ref rRef.playerName);
	}

	public UInt16 payloadType { get { return (UInt16)mrs.PAYLOAD_TYPE.PT_MSTREAM_SERVER_UPDATE_PLAYER_NAME_REQUEST; } }

	public bool Pack(ref mrs.Buffer buffer)
	{
		if(!playerName.Pack(ref buffer))
		{
			return false;
		}
		return true;
	}

	public bool Unpack(ref mrs.Buffer buffer)
	{
		if(!playerName.Unpack(ref buffer))
		{
			return false;
		}
		return true;
	}
}

/// <summary>
/// Pairs a player id with a name; Pack writes the id first, then the name.
/// </summary>
public class MasterUpdatePlayerNameResponse
{
	public Int32 playerId;
	public Text playerName;

	public MasterUpdatePlayerNameResponse()
	{
		playerId = 0;
		playerName = new Text();
	}

	public MasterUpdatePlayerNameResponse(Int32 _playerId, ref Text _playerName)
	{
		playerId = _playerId;
		playerName = new Text(ref _playerName);
	}

	public MasterUpdatePlayerNameResponse(ref MasterUpdatePlayerNameResponse rRef)
	{
		playerId = rRef.playerId;
		playerName = new Text(ref rRef.playerName);
	}

	public UInt16 payloadType { get { return (UInt16)mrs.PAYLOAD_TYPE.PT_MSTREAM_SERVER_UPDATE_PLAYER_NAME_RESPONSE; } }

	public bool Pack(ref mrs.Buffer buffer)
	{
		if(!buffer.WriteInt32(playerId)) 
		{
			return false;
		}
		if(!playerName.Pack(ref buffer))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// playerId is read without a check, so only the name's Unpack can make this method return
	/// false.
	/// </summary>
	public bool Unpack(ref mrs.Buffer buffer)
	{
		playerId = buffer.ReadInt32();
		if(!playerName.Unpack(ref buffer))
		{
			return false;
		}
		return true;
	}
}

/// <summary>
/// Announces a room's address and its four ports; the layout is roomUid, address, tcp_port,
/// udp_port, ws_port, wss_port.
/// </summary>
public class RoomMasterSetAddressRequest
{
	public ulong roomUid;
	public Text address;
	public ushort tcp_port;
	public ushort udp_port;
	public ushort ws_port;
	public ushort wss_port;

	/// <summary>
	/// Unlike the other empty constructors, this one builds address from string.Empty instead of
	/// the parameterless Text constructor.
	/// </summary>
	public RoomMasterSetAddressRequest()
	{
		roomUid = 0;
		address = new Text(string.Empty);
		tcp_port = 0;
		udp_port = 0;
		ws_port = 0;
		wss_port = 0;
	}

	public RoomMasterSetAddressRequest(ulong _roomUid, ref Text _address, ushort _tcp_port, ushort _udp_port, ushort _ws_port, ushort _wss_port)
	{
		roomUid = _roomUid;
		address = new Text(ref _address);
		tcp_port = _tcp_port;
		udp_port = _udp_port;
		ws_port = _ws_port;
		wss_port = _wss_port;
	}

	public RoomMasterSetAddressRequest(ref RoomMasterSetAddressRequest rRef)
	{
		roomUid = rRef.roomUid;
		address = new Text(ref rRef.address);
		tcp_port = rRef.tcp_port;
		udp_port = rRef.udp_port;
		ws_port = rRef.ws_port;
		wss_port = rRef.wss_port;
	}

	public UInt16 payloadType { get { return (UInt16)mrs.PAYLOAD_TYPE.PT_MSTREAM_ROOM_SET_ADDRESS_REQUEST; } }

	/// <summary>
	/// The order of these writes defines the wire layout, and Unpack reads the fields in this same
	/// sequence.
	/// </summary>
	public bool Pack(ref mrs.Buffer buffer)
	{
		if(!buffer.WriteUInt64(roomUid)) 
		{
			return false;
		}
		if(!address.Pack(ref buffer))
		{
			return false;
		}
		if(!buffer.WriteUInt16(tcp_port)) 
		{
			return false;
		}
		if(!buffer.WriteUInt16(udp_port)) 
		{
			return false;
		}
		if(!buffer.WriteUInt16(ws_port)) 
		{
			return false;
		}
		if(!buffer.WriteUInt16(wss_port)) 
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// The result depends only on address.Unpack; the four port reads that follow do not affect the
	/// return value.
	/// </summary>
	public bool Unpack(ref mrs.Buffer buffer)
	{
		roomUid = buffer.ReadUInt64();
		if(!address.Unpack(ref buffer))
		{
			return false;
		}
		tcp_port = buffer.ReadUInt16();
		udp_port = buffer.ReadUInt16();
		ws_port = buffer.ReadUInt16();
		wss_port = buffer.ReadUInt16();
		return true;
	}
}

/// <summary>
/// Pairs a room id with a signed 32-bit weight.
/// </summary>
public class RoomMasterSetWeightRequest
{
	public ulong roomUid;
	public Int32 weight;

	public RoomMasterSetWeightRequest()
	{
		roomUid = 0;
		weight = 0;
	}

	/// <summary>
	/// Both ref parameters are only read and copied into the fields.
	/// </summary>
	public RoomMasterSetWeightRequest(ref ulong _roomUid, ref Int32 _weight)
	{
		roomUid = _roomUid;
		weight = _weight;
	}

	public RoomMasterSetWeightRequest(ref RoomMasterSetWeightRequest rRef)
	{
		roomUid = rRef.roomUid;
		weight = rRef.weight;
	}

	public UInt16 payloadType { get { return (UInt16)mrs.PAYLOAD_TYPE.PT_MSTREAM_ROOM_SET_WEIGHT_REQUEST; } }

	public bool Pack(ref mrs.Buffer buffer)
	{
		if(!buffer.WriteUInt64(roomUid)) 
		{
			return false;
		}
		if(!buffer.WriteInt32(weight)) 
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Always returns true, because the two reads are not checked here.
	/// </summary>
	public bool Unpack(ref mrs.Buffer buffer)
	{
		roomUid = buffer.ReadUInt64();
		weight = buffer.ReadInt32();
		return true;
	}
}

/// <summary>
/// Identifies a client by two ids of different widths, a 32-bit master-side id and a 64-bit
/// proxy-side id, plus a UInt16 options field.
/// </summary>
public class RoomMasterLoginPlayerRequest
{
	public uint clientUidForMasterServer;
	public ulong clientUidForProxyServer;
	public ushort options;

	public RoomMasterLoginPlayerRequest()
	{
		clientUidForMasterServer = 0;
		clientUidForProxyServer = 0;
		options = 0;
	}

	public RoomMasterLoginPlayerRequest(ref uint _clientUidForMasterServer, ref ulong _clientUidForProxyServer, ref ushort _options)
	{
		clientUidForMasterServer = _clientUidForMasterServer;
		clientUidForProxyServer = _clientUidForProxyServer;
		options = _options;
	}

	public RoomMasterLoginPlayerRequest(ref RoomMasterLoginPlayerRequest rRef)
	{
		clientUidForMasterServer = rRef.clientUidForMasterServer;
		clientUidForProxyServer = rRef.clientUidForProxyServer;
		options = rRef.options;
	}

	public UInt16 payloadType { get { return (UInt16)mrs.PAYLOAD_TYPE.PT_MSTREAM_ROOM_LOGIN_PLAYER_REQUEST; } }

	public bool Pack(ref mrs.Buffer buffer)
	{
		if(!buffer.WriteUInt32(clientUidForMasterServer)) 
		{
			return false;
		}
		if(!buffer.WriteUInt64(clientUidForProxyServer)) 
		{
			return false;
		}
		if(!buffer.WriteUInt16(options)) 
		{
			return false;
		}
		return true;
	}

	public bool Unpack(ref mrs.Buffer buffer)
	{
		clientUidForMasterServer = buffer.ReadUInt32();
		clientUidForProxyServer = buffer.ReadUInt64();
		options = buffer.ReadUInt16();
		return true;
	}
}

/// <summary>
/// Carries the same two client id fields as the login request, then result, options and roomId,
/// followed by nested RoomInfo and PlayerInfo records.
/// </summary>
public class RoomMasterLoginPlayerResponse
{
	public uint clientUidForMasterServer;
	public ulong clientUidForProxyServer;
	public Int32 result;
	public ushort options;
	public ulong roomId;
	public RoomInfo roomInfo;
	public PlayerInfo playerInfo;

	public RoomMasterLoginPlayerResponse()
	{
		clientUidForMasterServer = 0;
		clientUidForProxyServer = 0;
		result = 0;
		options = 0;
		roomId = 0;
		roomInfo = new RoomInfo();
		playerInfo = new PlayerInfo();
	}

	public RoomMasterLoginPlayerResponse(ref uint _clientUidForMasterServer, ref ulong _clientUidForProxyServer, ref Int32 _result, ref ushort _options, ref ulong _roomId, ref RoomInfo _roomInfo, ref PlayerInfo _playerInfo)
	{
		clientUidForMasterServer = _clientUidForMasterServer;
		clientUidForProxyServer = _clientUidForProxyServer;
		result = _result;
		options = _options;
		roomId = _roomId;
		roomInfo = new RoomInfo(ref _roomInfo);
		playerInfo = new PlayerInfo(ref _playerInfo);
	}

	public RoomMasterLoginPlayerResponse(ref RoomMasterLoginPlayerResponse rRef)
	{
		clientUidForMasterServer = rRef.clientUidForMasterServer;
		clientUidForProxyServer = rRef.clientUidForProxyServer;
		result = rRef.result;
		options = rRef.options;
		roomId = rRef.roomId;
		roomInfo = new RoomInfo(ref rRef.roomInfo);
		playerInfo = new PlayerInfo(ref rRef.playerInfo);
	}

	public UInt16 payloadType { get { return (UInt16)mrs.PAYLOAD_TYPE.PT_MSTREAM_ROOM_LOGIN_PLAYER_RESPONSE; } }

	/// <summary>
	/// Writes the five primitive fields in declaration order, then roomInfo, then playerInfo;
	/// Unpack depends on exactly this order.
	/// </summary>
	public bool Pack(ref mrs.Buffer buffer)
	{
		if(!buffer.WriteUInt32(clientUidForMasterServer)) 
		{
			return false;
		}
		if(!buffer.WriteUInt64(clientUidForProxyServer)) 
		{
			return false;
		}
		if(!buffer.WriteInt32(result)) 
		{
			return false;
		}
		if(!buffer.WriteUInt16(options)) 
		{
			return false;
		}
		if(!buffer.WriteUInt64(roomId)) 
		{
			return false;
		}
		if(!roomInfo.Pack(ref buffer))
		{
			return false;
		}
		if(!playerInfo.Pack(ref buffer))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// The five primitive reads always run. Only the two nested Unpack calls can return false, and
	/// if roomInfo fails, playerInfo is left unread.
	/// </summary>
	public bool Unpack(ref mrs.Buffer buffer)
	{
		clientUidForMasterServer = buffer.ReadUInt32();
		clientUidForProxyServer = buffer.ReadUInt64();
		result = buffer.ReadInt32();
		options = buffer.ReadUInt16();
		roomId = buffer.ReadUInt64();
		if(!roomInfo.Unpack(ref buffer))
		{
			return false;
		}
		if(!playerInfo.Unpack(ref buffer))
		{
			return false;
		}
		return true;
	}
}

/// <summary>
/// Names the room and the player to log out, plus an options value.
/// </summary>
public class RoomMasterLogoutPlayerRequest
{
	public ulong roomId;
	public Int32 playerId;
	public ushort options;

	public RoomMasterLogoutPlayerRequest()
	{
		roomId = 0;
		playerId = 0;
		options = 0;
	}

	public RoomMasterLogoutPlayerRequest(ref ulong _roomId, ref Int32 _playerId, ref ushort _options)
	{
		roomId = _roomId;
		playerId = _playerId;
		options = _options;
	}

	public RoomMasterLogoutPlayerRequest(ref RoomMasterLogoutPlayerRequest rRef)
	{
		roomId = rRef.roomId;
		playerId = rRef.playerId;
		options = rRef.options;
	}

	public UInt16 payloadType { get { return (UInt16)mrs.PAYLOAD_TYPE.PT_MSTREAM_ROOM_LOGOUT_PLAYER_REQUEST; } }

	public bool Pack(ref mrs.Buffer buffer)
	{
		if(!buffer.WriteUInt64(roomId)) 
		{
			return false;
		}
		if(!buffer.WriteInt32(playerId)) 
		{
			return false;
		}
		if(!buffer.WriteUInt16(options)) 
		{
			return false;
		}
		return true;
	}

	public bool Unpack(ref mrs.Buffer buffer)
	{
		roomId = buffer.ReadUInt64();
		playerId = buffer.ReadInt32();
		options = buffer.ReadUInt16();
		return true;
	}
}

/// <summary>
/// Layout is roomId, options, then the nested roomInfo and playerInfo.
/// </summary>
public class RoomMasterLogoutPlayerResponse
{
	public ulong roomId;
	public ushort options;
	public RoomInfo roomInfo;
	public PlayerInfo playerInfo;

	public RoomMasterLogoutPlayerResponse()
	{
		roomId = 0;
		options = 0;
		roomInfo = new RoomInfo();
		playerInfo = new PlayerInfo();
	}

	public RoomMasterLogoutPlayerResponse(ref ulong _roomId, ref ushort _options, ref RoomInfo _roomInfo, ref PlayerInfo _playerInfo)
	{
		roomId = _roomId;
		options = _options;
		roomInfo = new RoomInfo(ref _roomInfo);
		playerInfo = new PlayerInfo(ref _playerInfo);
	}

	public RoomMasterLogoutPlayerResponse(ref RoomMasterLogoutPlayerResponse rRef)
	{
		roomId = rRef.roomId;
		options = rRef.options;
		roomInfo = new RoomInfo(ref rRef.roomInfo);
		playerInfo = new PlayerInfo(ref rRef.playerInfo);
	}

	public UInt16 payloadType { get { return (UInt16)mrs.PAYLOAD_TYPE.PT_MSTREAM_ROOM_LOGOUT_PLAYER_RESPONSE; } }

	public bool Pack(ref mrs.Buffer buffer)
	{
		if(!buffer.WriteUInt64(roomId)) 
		{
			return false;
		}
		if(!buffer.WriteUInt16(options)) 
		{
			return false;
		}
		if(!roomInfo.Pack(ref buffer))
		{
			return false;
		}
		if(!playerInfo.Pack(ref buffer))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Reads the primitives unconditionally; a failure in roomInfo stops the method before
	/// playerInfo is touched.
	/// </summary>
	public bool Unpack(ref mrs.Buffer buffer)
	{
		roomId = buffer.ReadUInt64();
		options = buffer.ReadUInt16();
		if(!roomInfo.Unpack(ref buffer))
		{
			return false;
		}
		if(!playerInfo.Unpack(ref buffer))
		{
			return false;
		}
		return true;
	}
}

/// <summary>
/// Layout is roomId, hostId, options.
/// </summary>
public class RoomMasterUpdateHostIdRequest
{
	public ulong roomId;
	public Int32 hostId;
	public ushort options;

	public RoomMasterUpdateHostIdRequest()
	{
		roomId = 0;
		hostId = 0;
		options = 0;
	}

	public RoomMasterUpdateHostIdRequest(ref ulong _roomId, ref Int32 _hostId, ref ushort _options)
	{
		roomId = _roomId;
		hostId = _hostId;
		options = _options;
	}

	public RoomMasterUpdateHostIdRequest(ref RoomMasterUpdateHostIdRequest rRef)
	{
		roomId = rRef.roomId;
		hostId = rRef.hostId;
		options = rRef.options;
	}

	public UInt16 payloadType { get { return (UInt16)mrs.PAYLOAD_TYPE.PT_MSTREAM_ROOM_UPDATE_HOST_ID_REQUEST; } }

	public bool Pack(ref mrs.Buffer buffer)
	{
		if(!buffer.WriteUInt64(roomId)) 
		{
			return false;
		}
		if(!buffer.WriteInt32(hostId)) 
		{
			return false;
		}
		if(!buffer.WriteUInt16(options)) 
		{
			return false;
		}
		return true;
	}

	public bool Unpack(ref mrs.Buffer buffer)
	{
		roomId = buffer.ReadUInt64();
		hostId = buffer.ReadInt32();
		options = buffer.ReadUInt16();
		return true;
	}
}

/// <summary>
/// Has the same three fields in the same order as the matching request, so the two share a wire
/// layout and differ only in payloadType.
/// </summary>
public class RoomMasterUpdateHostIdResponse
{
	public ulong roomId;
	public Int32 hostId;
	public ushort options;

	public RoomMasterUpdateHostIdResponse()
	{
		roomId = 0;
		hostId = 0;
		options = 0;
	}

	public RoomMasterUpdateHostIdResponse(ref ulong _roomId, ref Int32 _hostId, ref ushort _options)
	{
		roomId = _roomId;
		hostId = _hostId;
		options = _options;
	}

	public RoomMasterUpdateHostIdResponse(ref RoomMasterUpdateHostIdResponse rRef)
	{
		roomId = rRef.roomId;
		hostId = rRef.hostId;
		options = rRef.options;
	}

	public UInt16 payloadType { get { return (UInt16)mrs.PAYLOAD_TYPE.PT_MSTREAM_ROOM_UPDATE_HOST_ID_RESPONSE; } }

	public bool Pack(ref mrs.Buffer buffer)
	{
		if(!buffer.WriteUInt64(roomId)) 
		{
			return false;
		}
		if(!buffer.WriteInt32(hostId)) 
		{
			return false;
		}
		if(!buffer.WriteUInt16(options)) 
		{
			return false;
		}
		return true;
	}

	public bool Unpack(ref mrs.Buffer buffer)
	{
		roomId = buffer.ReadUInt64();
		hostId = buffer.ReadInt32();
		options = buffer.ReadUInt16();
		return true;
	}
}

/// <summary>
/// Has the same two client id fields as RoomMasterLoginPlayerRequest but no options field.
/// </summary>
public class RoomLoginPlayerRequest
{
	public uint clientUidForMasterServer;
	public ulong clientUidForProxyServer;

	public RoomLoginPlayerRequest()
	{
		clientUidForMasterServer = 0;
		clientUidForProxyServer = 0;
	}

	public RoomLoginPlayerRequest(ref uint _clientUidForMasterServer, ref ulong _clientUidForProxyServer)
	{
		clientUidForMasterServer = _clientUidForMasterServer;
		clientUidForProxyServer = _clientUidForProxyServer;
	}

	public RoomLoginPlayerRequest(ref RoomLoginPlayerRequest rRef)
	{
		clientUidForMasterServer = rRef.clientUidForMasterServer;
		clientUidForProxyServer = rRef.clientUidForProxyServer;
	}

	public UInt16 payloadType { get { return (UInt16)mrs.PAYLOAD_TYPE.PT_MSTREAM_ROOM_PLAYER_LOGIN_REQUEST; } }

	public bool Pack(ref mrs.Buffer buffer)
	{
		if(!buffer.WriteUInt32(clientUidForMasterServer)) 
		{
			return false;
		}
		if(!buffer.WriteUInt64(clientUidForProxyServer)) 
		{
			return false;
		}
		return true;
	}

	public bool Unpack(ref mrs.Buffer buffer)
	{
		clientUidForMasterServer = buffer.ReadUInt32();
		clientUidForProxyServer = buffer.ReadUInt64();
		return true;
	}
}

/// <summary>
/// The nested roomInfo sits between roomId and playerId on the wire, so a reader must fully consume
/// roomInfo before it can reach playerId.
/// </summary>
public class RoomLoginPlayerResponse
{
	public Int32 result;
	public ulong roomId;
	public RoomInfo roomInfo;
	public Int32 playerId;

	public RoomLoginPlayerResponse()
	{
		result = 0;
		roomId = 0;
		roomInfo = new RoomInfo();
		playerId = 0;
	}

	public RoomLoginPlayerResponse(ref Int32 _result, ref ulong _roomId, ref RoomInfo _roomInfo, ref Int32 _playerId)
	{
		result = _result;
		roomId = _roomId;
		roomInfo = new RoomInfo(ref _roomInfo);
		playerId = _playerId;
	}

	public RoomLoginPlayerResponse(ref RoomLoginPlayerResponse rRef)
	{
		result = rRef.result;
		roomId = rRef.roomId;
		roomInfo = new RoomInfo(ref rRef.roomInfo);
		playerId = rRef.playerId;
	}

	public UInt16 payloadType { get { return (UInt16)mrs.PAYLOAD_TYPE.PT_MSTREAM_ROOM_PLAYER_LOGIN_RESPONSE; } }

	/// <summary>
	/// Writes result, roomId, roomInfo, then playerId; moving playerId would change the wire layout
	/// that Unpack expects.
	/// </summary>
	public bool Pack(ref mrs.Buffer buffer)
	{
		if(!buffer.WriteInt32(result)) 
		{
			return false;
		}
		if(!buffer.WriteUInt64(roomId)) 
		{
			return false;
		}
		if(!roomInfo.Pack(ref buffer))
		{
			return false;
		}
		if(!buffer.WriteInt32(playerId)) 
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// If roomInfo fails to unpack, the method returns before reading playerId, so that field keeps
	/// its previous value.
	/// </summary>
	public bool Unpack(ref mrs.Buffer buffer)
	{
		result = buffer.ReadInt32();
		roomId = buffer.ReadUInt64();
		if(!roomInfo.Unpack(ref buffer))
		{
			return false;
		}
		playerId = buffer.ReadInt32();
		return true;
	}
}

/// <summary>
/// Layout is roomInfo then playerInfo, identical to RoomLeftPlayerResponse; only payloadType tells
/// the two apart.
/// </summary>
public class RoomJoinedPlayerResponse
{
	public RoomInfo roomInfo;
	public PlayerInfo playerInfo;

	public RoomJoinedPlayerResponse()
	{
		roomInfo = new RoomInfo();
		playerInfo = new PlayerInfo();
	}

	public RoomJoinedPlayerResponse(ref RoomInfo _roomInfo, ref PlayerInfo _playerInfo)
	{
		roomInfo = new RoomInfo(ref _roomInfo);
		playerInfo = new PlayerInfo(ref _playerInfo);
	}

	public RoomJoinedPlayerResponse(ref RoomJoinedPlayerResponse rRef)
	{
		roomInfo = new RoomInfo(ref rRef.roomInfo);
		playerInfo = new PlayerInfo(ref rRef.playerInfo);
	}

	public UInt16 payloadType { get { return (UInt16)mrs.PAYLOAD_TYPE.PT_MSTREAM_ROOM_PLAYER_JOINED_RESPONSE; } }

	public bool Pack(ref mrs.Buffer buffer)
	{
		if(!roomInfo.Pack(ref buffer))
		{
			return false;
		}
		if(!playerInfo.Pack(ref buffer))
		{
			return false;
		}
		return true;
	}

	public bool Unpack(ref mrs.Buffer buffer)
	{
		if(!roomInfo.Unpack(ref buffer))
		{
			return false;
		}
		if(!playerInfo.Unpack(ref buffer))
		{
			return false;
		}
		return true;
	}
}

/// <summary>
/// Shares its wire layout with RoomJoinedPlayerResponse.
/// </summary>
public class RoomLeftPlayerResponse
{
	public RoomInfo roomInfo;
	public PlayerInfo playerInfo;

	public RoomLeftPlayerResponse()
	{
		roomInfo = new RoomInfo();
		playerInfo = new PlayerInfo();
	}

	public RoomLeftPlayerResponse(ref RoomInfo _roomInfo, ref PlayerInfo _playerInfo)
	{
		roomInfo = new RoomInfo(ref _roomInfo);
		playerInfo = new PlayerInfo(ref _playerInfo);
	}

	public RoomLeftPlayerResponse(ref RoomLeftPlayerResponse rRef)
	{
		roomInfo = new RoomInfo(ref rRef.roomInfo);
		playerInfo = new PlayerInfo(ref rRef.playerInfo);
	}

	public UInt16 payloadType { get { return (UInt16)mrs.PAYLOAD_TYPE.PT_MSTREAM_ROOM_PLAYER_LEFT_RESPONSE; } }

	public bool Pack(ref mrs.Buffer buffer)
	{
		if(!roomInfo.Pack(ref buffer))
		{
			return false;
		}
		if(!playerInfo.Pack(ref buffer))
		{
			return false;
		}
		return true;
	}

	public bool Unpack(ref mrs.Buffer buffer)
	{
		if(!roomInfo.Unpack(ref buffer))
		{
			return false;
		}
		if(!playerInfo.Unpack(ref buffer))
		{
			return false;
		}
		return true;
	}
}

/// <summary>
/// Carries roomId and hostId, the same as RoomMasterUpdateHostIdRequest minus the options field.
/// </summary>
public class RoomUpdateHostIdRequest
{
	public ulong roomId;
	public Int32 hostId;

	public RoomUpdateHostIdRequest()
	{
		roomId = 0;
		hostId = 0;
	}

	public RoomUpdateHostIdRequest(ref ulong _roomId, ref Int32 _hostId)
	{
		roomId = _roomId;
		hostId = _hostId;
	}

	public RoomUpdateHostIdRequest(ref RoomUpdateHostIdRequest rRef)
	{
		roomId = rRef.roomId;
		hostId = rRef.hostId;
	}

	/// <summary>
	/// Returns a numeric literal instead of an mrs.PAYLOAD_TYPE member, so changes to that enum do
	/// not alter this value.
	/// </summary>
	public UInt16 payloadType { get { return 4010; } }

	public bool Pack(ref mrs.Buffer buffer)
	{
		if(!buffer.WriteUInt64(roomId)) 
		{
			return false;
		}
		if(!buffer.WriteInt32(hostId)) 
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Always returns true, because neither read is checked.
	/// </summary>
	public bool Unpack(ref mrs.Buffer buffer)
	{
		roomId = buffer.ReadUInt64();
		hostId = buffer.ReadInt32();
		return true;
	}
}
}
