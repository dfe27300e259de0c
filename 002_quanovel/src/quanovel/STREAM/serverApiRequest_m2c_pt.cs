/*
 * Defines five messages, each with a fixed payloadType code, default, field-wise and copying
 * constructors, and Pack/Unpack methods that use the same field order on an mrs.Buffer. Two
 * responses carry 255-slot arrays of lobby or room summaries; the used length travels as a UInt16
 * prefix and is checked against 255 on both sides. The other messages combine scalars with nested
 * Text, SummaryLobbyInfo or AddressInfo records. Every Pack returns false at the first failed
 * write. The array-carrying Unpack methods return false as soon as a count or element fails.
 */
using System;
namespace quanovel.STREAM {
	/// <summary>
	/// Four Text fields are packed first in declaration order, then clientUid as UInt64 and
	/// isUpdateLobbyInfo as UInt8.
	/// </summary>
	public class MasterCheckRequest {
		public Text		appName;
		public Text		quanovelVer;
		public Text		authId;
		public Text		clientName;
		public UInt64		clientUid;
		public byte		isUpdateLobbyInfo;
		public MasterCheckRequest() {
			this.appName = new Text();
			this.quanovelVer = new Text();
			this.authId = new Text();
			this.clientName = new Text();
			this.clientUid = 0;
			this.isUpdateLobbyInfo = 0;
		}
		public MasterCheckRequest(ref Text _appName, ref Text _quanovelVer, ref Text _authId, ref Text _clientName, ref UInt64 _clientUid, byte _isUpdateLobbyInfo) {
			this.appName = new Text(ref _appName);
			this.quanovelVer = new Text(ref _quanovelVer);
			this.authId = new Text(ref _authId);
			this.clientName = new Text(ref _clientName);
			this.clientUid = _clientUid;
			this.isUpdateLobbyInfo = _isUpdateLobbyInfo;
		}
		public MasterCheckRequest(ref MasterCheckRequest rRef) {
			this.appName = new Text(ref rRef.appName);
			this.quanovelVer = new Text(ref rRef.quanovelVer);
			this.authId = new Text(ref rRef.authId);
			this.clientName = new Text(ref rRef.clientName);
			this.clientUid = rRef.clientUid;
			this.isUpdateLobbyInfo = rRef.isUpdateLobbyInfo;
		}
		public ushort payloadType {
			get {
				return 2006;
			}
		}
		public bool Pack(ref mrs.Buffer buffer) {
			if (!this.appName.Pack(ref buffer)) return false;
			if (!this.quanovelVer.Pack(ref buffer)) return false;
			if (!this.authId.Pack(ref buffer)) return false;
			if (!this.clientName.Pack(ref buffer)) return false;
			if (!buffer.WriteUInt64(this.clientUid)) return false;
			if (!buffer.WriteUInt8(this.isUpdateLobbyInfo)) return false;
			return true;
		}
		/// <summary>
		/// Stops at the first Text that fails, so the later fields keep their previous values.
		/// </summary>
		public bool Unpack(ref mrs.Buffer buffer) {
			if (!this.appName.Unpack(ref buffer)) return false;
			if (!this.quanovelVer.Unpack(ref buffer)) return false;
			if (!this.authId.Unpack(ref buffer)) return false;
			if (!this.clientName.Unpack(ref buffer)) return false;
			this.clientUid = buffer.ReadUInt64();
			this.isUpdateLobbyInfo = buffer.ReadUInt8();
			return true;
		}
	}
	/// <summary>
	/// Holds a result code, a message, a 32-bit clientUid, and up to 255 SummaryLobbyInfo entries,
	/// of which lobbyInfoLen are in use.
	/// </summary>
	public class MasterCheckResponse {
		public int		result;
		public Text		msg;
		public uint		clientUid;
		public SummaryLobbyInfo[]		lobbyInfo;
		public ushort		lobbyInfoLen;
		public MasterCheckResponse() {
			this.result = 0;
			this.msg = new Text();
			this.clientUid = 0;
			this.lobbyInfo = new SummaryLobbyInfo[255];
			for (ushort i = 0; i < 255; i++) {
				this.lobbyInfo[i] = new SummaryLobbyInfo();
			}
			this.lobbyInfoLen = 0;
		}
		/// <summary>
		/// Throws ArgumentOutOfRangeException for a count above 255 before setting any field. It
		/// then copies each of the first _lobbyInfoLen entries through the SummaryLobbyInfo copying
		/// constructor into a new 255-slot array.
		/// </summary>
		public MasterCheckResponse(ref int _result, ref Text _msg, ref uint _clientUid, ref UInt64 _masterUid, ref SummaryLobbyInfo[] _lobbyInfo, ref ushort _lobbyInfoLen) {
			if (_lobbyInfoLen > 255) {
				throw new ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : _lobbyInfoLen");
				
			}
			this.result = _result;
			this.msg = new Text(ref _msg);
			this.clientUid = _clientUid;
			this.lobbyInfoLen = _lobbyInfoLen;
			this.lobbyInfo = new SummaryLobbyInfo[255];
			for (ushort i = 0; i < this.lobbyInfoLen; i++) {
				this.lobbyInfo[i] = new SummaryLobbyInfo(ref _lobbyInfo[i]);
			}
		}
		public MasterCheckResponse(ref MasterCheckResponse rRef) {
			if (rRef.lobbyInfoLen > 255) {
				throw new ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : rRef.lobbyInfoLen");
				
			}
			this.result = rRef.result;
			this.msg = new Text(ref rRef.msg);
			this.clientUid = rRef.clientUid;
			this.lobbyInfoLen = rRef.lobbyInfoLen;
			this.lobbyInfo = new SummaryLobbyInfo[255];
			for (ushort i = 0; i < this.lobbyInfoLen; i++) {
				this.lobbyInfo[i] = new SummaryLobbyInfo(ref rRef.lobbyInfo[i]);
			}
		}
		public ushort payloadType {
			get {
				return 2007;
			}
		}
		/// <summary>
		/// Returns false without writing when the count exceeds 255. Layout: Int32 result, msg
		/// Text, clientUid as UInt32 rather than UInt64, a UInt16 count, then that many lobby
		/// records. For lobbyInfoLen 0, the record ends right after the zero count.
		/// </summary>
		public bool Pack(ref mrs.Buffer buffer) {
			if (this.lobbyInfoLen > 255) return false;
			if (!buffer.WriteInt32(this.result)) return false;
			if (!this.msg.Pack(ref buffer)) return false;
			if (!buffer.WriteUInt32(this.clientUid)) return false;
			if (!buffer.WriteUInt16(this.lobbyInfoLen)) return false;
			for (ushort i = 0; i < this.lobbyInfoLen; i++) {
				if (!this.lobbyInfo[i].Pack(ref buffer)) return false;
			}
			return true;
		}
		/// <summary>
		/// Reads the count and rejects anything above 255 before indexing the array. It then
		/// unpacks entries into the preallocated slots in order, and the first failing entry makes
		/// the whole call return false.
		/// </summary>
		public bool Unpack(ref mrs.Buffer buffer) {
			this.result = buffer.ReadInt32();
			if (!this.msg.Unpack(ref buffer)) return false;
			this.clientUid = buffer.ReadUInt32();
			this.lobbyInfoLen = buffer.ReadUInt16();
			if (this.lobbyInfoLen > 255) return false;
			for (ushort i = 0; i < this.lobbyInfoLen; i++) {
				if (!this.lobbyInfo[i].Unpack(ref buffer)) return false;
			}
			return true;
		}
	}
	/// <summary>
	/// Pairs an Int32 result with up to 255 SummaryRoomInfo entries; roomInfoLen counts the used
	/// slots.
	/// </summary>
	public class MasterLobbyForceJoinResponse {
		public int		result;
		public SummaryRoomInfo[]		roomInfo;
		public ushort		roomInfoLen;
		/// <summary>
		/// Allocates all 255 room summaries up front, and each default SummaryRoomInfo preallocates
		/// 255 players and 15 parameters. One default instance therefore creates 255 × 270 = 68,850
		/// nested entries besides the rooms themselves.
		/// </summary>
		public MasterLobbyForceJoinResponse() {
			this.result = 0;
			this.roomInfo = new SummaryRoomInfo[255];
			for (ushort i = 0; i < 255; i++) {
				this.roomInfo[i] = new SummaryRoomInfo();
			}
			this.roomInfoLen = 0;
		}
		public MasterLobbyForceJoinResponse(ref int _result, ref SummaryRoomInfo[] _roomInfo, ref ushort _roomInfoLen) {
			if (_roomInfoLen > 255) {
				throw new ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : _roomInfoLen");
				
			}
			this.result = _result;
			this.roomInfoLen = _roomInfoLen;
			this.roomInfo = new SummaryRoomInfo[255];
			for (ushort i = 0; i < this.roomInfoLen; i++) {
				this.roomInfo[i] = new SummaryRoomInfo(ref _roomInfo[i]);
			}
		}
		public MasterLobbyForceJoinResponse(ref MasterLobbyForceJoinResponse rRef) {
			if (rRef.roomInfoLen > 255) {
				throw new ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : rRef.roomInfoLen");
				
			}
			this.result = rRef.result;
			this.roomInfoLen = rRef.roomInfoLen;
			this.roomInfo = new SummaryRoomInfo[255];
			for (ushort i = 0; i < this.roomInfoLen; i++) {
				this.roomInfo[i] = new SummaryRoomInfo(ref rRef.roomInfo[i]);
			}
		}
		public ushort payloadType {
			get {
				return 2009;
			}
		}
		/// <summary>
		/// Checks the count first, then writes result, the UInt16 count and each used room in
		/// order.
		/// </summary>
		public bool Pack(ref mrs.Buffer buffer) {
			if (this.roomInfoLen > 255) return false;
			if (!buffer.WriteInt32(this.result)) return false;
			if (!buffer.WriteUInt16(this.roomInfoLen)) return false;
			for (ushort i = 0; i < this.roomInfoLen; i++) {
				if (!this.roomInfo[i].Pack(ref buffer)) return false;
			}
			return true;
		}
		/// <summary>
		/// A count above 255 returns false before any room is read; otherwise rooms unpack into the
		/// existing slots in order.
		/// </summary>
		public bool Unpack(ref mrs.Buffer buffer) {
			this.result = buffer.ReadInt32();
			this.roomInfoLen = buffer.ReadUInt16();
			if (this.roomInfoLen > 255) return false;
			for (ushort i = 0; i < this.roomInfoLen; i++) {
				if (!this.roomInfo[i].Unpack(ref buffer)) return false;
			}
			return true;
		}
	}
	/// <summary>
	/// Sends one lobby summary followed by an isRemove byte, written and read in that order.
	/// </summary>
	public class MasterLobbyUpdateResponse {
		public SummaryLobbyInfo		lobbyInfo;
		public byte		isRemove;
		public MasterLobbyUpdateResponse() {
			this.lobbyInfo = new SummaryLobbyInfo();
			this.isRemove = 0;
		}
		public MasterLobbyUpdateResponse(ref SummaryLobbyInfo _lobbyInfo, ref byte _isRemove) {
			this.lobbyInfo = new SummaryLobbyInfo(ref _lobbyInfo);
			this.isRemove = _isRemove;
		}
		public MasterLobbyUpdateResponse(ref MasterLobbyUpdateResponse rRef) {
			this.lobbyInfo = new SummaryLobbyInfo(ref rRef.lobbyInfo);
			this.isRemove = rRef.isRemove;
		}
		public ushort payloadType {
			get {
				return 2012;
			}
		}
		public bool Pack(ref mrs.Buffer buffer) {
			if (!this.lobbyInfo.Pack(ref buffer)) return false;
			if (!buffer.WriteUInt8(this.isRemove)) return false;
			return true;
		}
		public bool Unpack(ref mrs.Buffer buffer) {
			if (!this.lobbyInfo.Unpack(ref buffer)) return false;
			this.isRemove = buffer.ReadUInt8();
			return true;
		}
	}
	/// <summary>
	/// Layout: Int32 result, the AddressInfo (address Text, then port), then roomUid as UInt64.
	/// </summary>
	public class MasterRoomCreateResponse {
		public int		result;
		public AddressInfo		roomAddressInfo;
		public UInt64		roomUid;
		public MasterRoomCreateResponse() {
			this.result = 0;
			this.roomAddressInfo = new AddressInfo();
			this.roomUid = 0;
		}
		public MasterRoomCreateResponse(ref int _result, ref AddressInfo _roomAddressInfo, ref UInt64 _roomUid) {
			this.result = _result;
			this.roomAddressInfo = new AddressInfo(ref _roomAddressInfo);
			this.roomUid = _roomUid;
		}
		public MasterRoomCreateResponse(ref MasterRoomCreateResponse rRef) {
			this.result = rRef.result;
			this.roomAddressInfo = new AddressInfo(ref rRef.roomAddressInfo);
			this.roomUid = rRef.roomUid;
		}
		public ushort payloadType {
			get {
				return 2014;
			}
		}
		public bool Pack(ref mrs.Buffer buffer) {
			if (!buffer.WriteInt32(this.result)) return false;
			if (!this.roomAddressInfo.Pack(ref buffer)) return false;
			if (!buffer.WriteUInt64(this.roomUid)) return false;
			return true;
		}
		/// <summary>
		/// A failed address Unpack returns false before roomUid is read.
		/// </summary>
		public bool Unpack(ref mrs.Buffer buffer) {
			this.result = buffer.ReadInt32();
			if (!this.roomAddressInfo.Unpack(ref buffer)) return false;
			this.roomUid = buffer.ReadUInt64();
			return true;
		}
	}
}
