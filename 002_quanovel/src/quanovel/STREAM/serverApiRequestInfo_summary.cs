/*
 * Defines two serializable records: a room summary and a set of four server counters. The room
 * summary keeps players and room parameters in fixed-capacity arrays, with a separate length field
 * for each. Each type has default, field-wise and copying constructors. Pack writes fields into an
 * mrs.Buffer in declaration order and stops with false at the first failed write, and Unpack reads
 * them back in the same order. Array counts travel as UInt16 prefixes ahead of their elements, and
 * only the first Len slots of each array are meaningful.
 */
using System;
namespace quanovel.STREAM {
	/// <summary>
	/// Players live in a 255-slot array and room parameters in a 15-slot array; playersLen and
	/// roomParametersLen say how many leading slots are in use.
	/// </summary>
	public class SummaryRoomInfo {
		public Text		name;
		public byte		maxPlayers;
		public byte		isVisible;
		public byte		isOpen;
		public int		hostId;
		public SummaryPlayerInfo[]		players;
		public ushort		playersLen;
		public KeyValue[]		roomParameters;
		public ushort		roomParametersLen;
		/// <summary>
		/// Pre-fills every slot with a fresh object, so Unpack can deserialize into any index below
		/// the capacity without allocating.
		/// </summary>
		public SummaryRoomInfo() {
			this.name = new Text();
			this.maxPlayers = 0;
			this.isVisible = 0;
			this.isOpen = 0;
			this.hostId = 0;
			this.players = new SummaryPlayerInfo[255];
			for (ushort i = 0; i < 255; i++) {
				this.players[i] = new SummaryPlayerInfo();
			}
			this.playersLen = 0;
			this.roomParameters = new KeyValue[15];
			for (ushort i = 0; i < 15; i++) {
				this.roomParameters[i] = new KeyValue();
			}
			this.roomParametersLen = 0;
		}
		/// <summary>
		/// Rejects counts above the capacities before copying anything, so an oversized count
		/// throws ArgumentOutOfRangeException instead of indexing past 255 or 15 slots. Only the
		/// first _playersLen and _roomParametersLen entries are copied, each through its own
		/// copying constructor; later slots keep the array default.
		/// </summary>
		public SummaryRoomInfo(ref Text _name, ref byte _maxPlayers, ref byte _isVisible, ref byte _isOpen, ref int _hostId, ref SummaryPlayerInfo[] _players, ref ushort _playersLen, ref KeyValue[] _roomParameters, ref ushort _roomParametersLen) {
			if (_playersLen > 255) {
				throw new ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : _playersLen");
				
			}
			if (_roomParametersLen > 15) {
				throw new ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : _roomParametersLen");
				
			}
			this.name = new Text(ref _name);
			this.maxPlayers = _maxPlayers;
			this.isVisible = _isVisible;
			this.isOpen = _isOpen;
			this.hostId = _hostId;
			this.playersLen = _playersLen;
			this.players = new SummaryPlayerInfo[255];
			for (ushort i = 0; i < this.playersLen; i++) {
				this.players[i] = new SummaryPlayerInfo(ref _players[i]);
			}
			this.roomParametersLen = _roomParametersLen;
			this.roomParameters = new KeyValue[15];
			for (ushort i = 0; i < this.roomParametersLen; i++) {
				this.roomParameters[i] = new KeyValue(ref _roomParameters[i]);
			}
		}
		/// <summary>
		/// Same capacity checks and per-entry copying as the field-wise constructor, with the
		/// counts taken from rRef.
		/// </summary>
		public SummaryRoomInfo(ref SummaryRoomInfo rRef) {
			if (rRef.playersLen > 255) {
				throw new ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : rRef.playersLen");
				
			}
			if (rRef.roomParametersLen > 15) {
				throw new ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : rRef.roomParametersLen");
				
			}
			this.name = new Text(ref rRef.name);
			this.maxPlayers = rRef.maxPlayers;
			this.isVisible = rRef.isVisible;
			this.isOpen = rRef.isOpen;
			this.hostId = rRef.hostId;
			this.playersLen = rRef.playersLen;
			this.players = new SummaryPlayerInfo[255];
			for (ushort i = 0; i < this.playersLen; i++) {
				this.players[i] = new SummaryPlayerInfo(ref rRef.players[i]);
			}
			this.roomParametersLen = rRef.roomParametersLen;
			this.roomParameters = new KeyValue[15];
			for (ushort i = 0; i < this.roomParametersLen; i++) {
				this.roomParameters[i] = new KeyValue(ref rRef.roomParameters[i]);
			}
		}
		/// <summary>
		/// Checks both counts first, so nothing is written for an over-capacity record. Layout:
		/// name Text, then maxPlayers, isVisible and isOpen as UInt8, hostId as Int32, a UInt16
		/// player count and that many players, then a UInt16 parameter count and its parameters.
		/// For example, with playersLen 2 and roomParametersLen 0 it writes count 2, two player
		/// records, then count 0.
		/// </summary>
		public bool Pack(ref mrs.Buffer buffer) {
			if (this.playersLen > 255) return false;
			if (this.roomParametersLen > 15) return false;
			if (!this.name.Pack(ref buffer)) return false;
			if (!buffer.WriteUInt8(this.maxPlayers)) return false;
			if (!buffer.WriteUInt8(this.isVisible)) return false;
			if (!buffer.WriteUInt8(this.isOpen)) return false;
			if (!buffer.WriteInt32(this.hostId)) return false;
			if (!buffer.WriteUInt16(this.playersLen)) return false;
			for (ushort i = 0; i < this.playersLen; i++) {
				if (!this.players[i].Pack(ref buffer)) return false;
			}
			if (!buffer.WriteUInt16(this.roomParametersLen)) return false;
			for (ushort i = 0; i < this.roomParametersLen; i++) {
				if (!this.roomParameters[i].Pack(ref buffer)) return false;
			}
			return true;
		}
		/// <summary>
		/// Reads in exactly the order Pack writes. Each count is validated right after it is read.
		/// A count above 255 or 15 returns false, with the count field already overwritten and the
		/// rest of the buffer unread.
		/// </summary>
		public bool Unpack(ref mrs.Buffer buffer) {
			if (!this.name.Unpack(ref buffer)) return false;
			this.maxPlayers = buffer.ReadUInt8();
			this.isVisible = buffer.ReadUInt8();
			this.isOpen = buffer.ReadUInt8();
			this.hostId = buffer.ReadInt32();
			this.playersLen = buffer.ReadUInt16();
			if (this.playersLen > 255) return false;
			for (ushort i = 0; i < this.playersLen; i++) {
				this.players[i].Unpack(ref buffer);
			}
			this.roomParametersLen = buffer.ReadUInt16();
			if (this.roomParametersLen > 15) return false;
			for (ushort i = 0; i < this.roomParametersLen; i++) {
				this.roomParameters[i].Unpack(ref buffer);
			}
			return true;
		}
	}
	/// <summary>
	/// Four Int32 counters, packed and unpacked in declaration order: clients in server, in lobby
	/// and in room, then rooms in lobby.
	/// </summary>
	public class StatsInfo {
		public int		clientCountInServer;
		public int		clientCountInLobby;
		public int		clientCountInRoom;
		public int		roomCountInLobby;
		public StatsInfo() {
			this.clientCountInServer = 0;
			this.clientCountInLobby = 0;
			this.clientCountInRoom = 0;
			this.roomCountInLobby = 0;
		}
		public StatsInfo(ref int _clientCountInServer, ref int _clientCountInLobby, ref int _clientCountInRoom, ref int _roomCountInLobby) {
			this.clientCountInServer = _clientCountInServer;
			this.clientCountInLobby = _clientCountInLobby;
			this.clientCountInRoom = _clientCountInRoom;
			this.roomCountInLobby = _roomCountInLobby;
		}
		public StatsInfo(ref StatsInfo rRef) {
			this.clientCountInServer = rRef.clientCountInServer;
			this.clientCountInLobby = rRef.clientCountInLobby;
			this.clientCountInRoom = rRef.clientCountInRoom;
			this.roomCountInLobby = rRef.roomCountInLobby;
		}
		public bool Pack(ref mrs.Buffer buffer) {
			if (!buffer.WriteInt32(this.clientCountInServer)) return false;
			if (!buffer.WriteInt32(this.clientCountInLobby)) return false;
			if (!buffer.WriteInt32(this.clientCountInRoom)) return false;
			if (!buffer.WriteInt32(this.roomCountInLobby)) return false;
			return true;
		}
		/// <summary>
		/// Returns true in every case; the four reads follow the same order as Pack's writes.
		/// </summary>
		public bool Unpack(ref mrs.Buffer buffer) {
			this.clientCountInServer = buffer.ReadInt32();
			this.clientCountInLobby = buffer.ReadInt32();
			this.clientCountInRoom = buffer.ReadInt32();
			this.roomCountInLobby = buffer.ReadInt32();
			return true;
		}
	}
}
