/*
 * Defines the room-related master messages as classes that write themselves into and read
 * themselves from an mrs.Buffer, each tagged with a fixed payloadType number. Messages with the
 * same layout share an abstract base that holds Pack and Unpack, and the subclasses only override
 * payloadType. Variable lists are preallocated at their maximum size in the constructor so that
 * Unpack can fill existing entries in place, and a ushort count on the wire says how many are
 * used. Pack and Unpack stop at the first failed nested call and return false, leaving whatever
 * was already written or read.
 */
using System;
namespace quanovel.STREAM {
	/// <summary>
	/// The room messages of the master that the proxy link sends and receives. Field order follows
	/// their Size() extensions and the classes beside them; fixed arrays hold the limits of
	/// MAX_LIMIT, and only the first ...Len entries are sent.
	/// </summary>
	public class MasterRoomForceJoinResponse : MasterRoomAddressResponse {
		/// <summary>
		/// Same wire layout as MasterRoomJoinResponse; only the payloadType differs, so a receiver
		/// must tell them apart by that number.
		/// </summary>
		public override ushort payloadType {
			get {
				return 2016;
			}
		}
	}
	public class MasterRoomJoinRequest {
		public byte		protocol;
		public Text		roomName;
		public KeyValue[]		playerParameters;
		public ushort		playerParametersLen;
		/// <summary>
		/// Every slot is created up front, so Unpack never needs to allocate a KeyValue; an
		/// instance can be reused, though slots past playerParametersLen keep values from earlier
		/// messages.
		/// </summary>
		public MasterRoomJoinRequest() {
			this.protocol = 0;
			this.roomName = new Text();
			this.playerParameters = new KeyValue[10];
			for (ushort i = 0; i < 10; i++) {
				this.playerParameters[i] = new KeyValue();
			}
			this.playerParametersLen = 0;
		}
		public ushort payloadType {
			get {
				return 2017;
			}
		}
		/// <summary>
		/// The count is checked before any byte is written, so an oversized count fails with the
		/// buffer untouched, while later failures leave a partial message behind. Example: protocol
		/// 1 with two parameters gives the byte 01, the room name, the count 02 00, then the two
		/// entries.
		/// </summary>
		public bool Pack(ref mrs.Buffer buffer) {
			if (this.playerParametersLen > 10) return false;
			if (!buffer.WriteUInt8(this.protocol)) return false;
			if (!this.roomName.Pack(ref buffer)) return false;
			if (!buffer.WriteUInt16(this.playerParametersLen)) return false;
			for (ushort i = 0; i < this.playerParametersLen; i++) {
				if (!this.playerParameters[i].Pack(ref buffer)) return false;
			}
			return true;
		}
		public bool Unpack(ref mrs.Buffer buffer) {
			// ReadUInt8 gives 0 on a short buffer rather than failing, so a missing protocol byte
			// is not detected here.
			this.protocol = buffer.ReadUInt8();
			if (!this.roomName.Unpack(ref buffer)) return false;
			this.playerParametersLen = buffer.ReadUInt16();
			// The count has already been consumed when this check fails, so the buffer's read
			// cursor has moved past it.
			if (this.playerParametersLen > 10) return false;
			for (ushort i = 0; i < this.playerParametersLen; i++) {
				if (!this.playerParameters[i].Unpack(ref buffer)) return false;
			}
			return true;
		}
	}
	/// <summary>
	/// Shares its layout with every MasterRoomAddressResponse subclass; the number 2018 is all that
	/// sets it apart on the wire.
	/// </summary>
	public class MasterRoomJoinResponse : MasterRoomAddressResponse {
		public override ushort payloadType {
			get {
				return 2018;
			}
		}
	}
	/// <summary>
	/// Wire order: maxPlayers, matchingMode, protocol, lobby, filter text, room parameters (at most
	/// 15), player parameters (at most 10).
	/// </summary>
	public class MasterRoomRandomJoinRequest {
		public byte		maxPlayers;
		public byte		matchingMode;
		public byte		protocol;
		public CreateLobbyInfo		lobbyInfo;
		public Text		keyValueFilter;
		public KeyValue[]		roomParameters;
		public ushort		roomParametersLen;
		public KeyValue[]		playerParameters;
		public ushort		playerParametersLen;
		/// <summary>
		/// Preallocates 15 room and 10 player parameter slots, matching the limits that Pack and
		/// Unpack enforce.
		/// </summary>
		public MasterRoomRandomJoinRequest() {
			this.maxPlayers = 0;
			this.matchingMode = 0;
			this.protocol = 0;
			this.lobbyInfo = new CreateLobbyInfo();
			this.keyValueFilter = new Text();
			this.roomParameters = new KeyValue[15];
			for (ushort i = 0; i < 15; i++) {
				this.roomParameters[i] = new KeyValue();
			}
			this.roomParametersLen = 0;
			this.playerParameters = new KeyValue[10];
			for (ushort i = 0; i < 10; i++) {
				this.playerParameters[i] = new KeyValue();
			}
			this.playerParametersLen = 0;
		}
		public ushort payloadType {
			get {
				return 2019;
			}
		}
		/// <summary>
		/// Both counts are checked before the first byte goes out, so neither list can be cut off
		/// halfway by its limit.
		/// </summary>
		public bool Pack(ref mrs.Buffer buffer) {
			if (this.roomParametersLen > 15) return false;
			if (this.playerParametersLen > 10) return false;
			if (!buffer.WriteUInt8(this.maxPlayers)) return false;
			if (!buffer.WriteUInt8(this.matchingMode)) return false;
			if (!buffer.WriteUInt8(this.protocol)) return false;
			if (!this.lobbyInfo.Pack(ref buffer)) return false;
			if (!this.keyValueFilter.Pack(ref buffer)) return false;
			if (!buffer.WriteUInt16(this.roomParametersLen)) return false;
			for (ushort i = 0; i < this.roomParametersLen; i++) {
				if (!this.roomParameters[i].Pack(ref buffer)) return false;
			}
			if (!buffer.WriteUInt16(this.playerParametersLen)) return false;
			for (ushort i = 0; i < this.playerParametersLen; i++) {
				if (!this.playerParameters[i].Pack(ref buffer)) return false;
			}
			return true;
		}
		/// <summary>
		/// Fields are read back in exactly the order Pack wrote them; changing one side without the
		/// other shifts every later field.
		/// </summary>
		public bool Unpack(ref mrs.Buffer buffer) {
			this.maxPlayers = buffer.ReadUInt8();
			this.matchingMode = buffer.ReadUInt8();
			this.protocol = buffer.ReadUInt8();
			if (!this.lobbyInfo.Unpack(ref buffer)) return false;
			if (!this.keyValueFilter.Unpack(ref buffer)) return false;
			this.roomParametersLen = buffer.ReadUInt16();
			if (this.roomParametersLen > 15) return false;
			for (ushort i = 0; i < this.roomParametersLen; i++) {
				if (!this.roomParameters[i].Unpack(ref buffer)) return false;
			}
			this.playerParametersLen = buffer.ReadUInt16();
			if (this.playerParametersLen > 10) return false;
			for (ushort i = 0; i < this.playerParametersLen; i++) {
				if (!this.playerParameters[i].Unpack(ref buffer)) return false;
			}
			return true;
		}
	}
	/// <summary>
	/// Unlike MasterRoomAddressResponse, it puts the msg text between result and the address, so it
	/// has its own Pack and Unpack.
	/// </summary>
	public class MasterRoomRandomJoinResponse {
		public int		result;
		public Text		msg;
		public AddressInfo		roomAddressInfo;
		public UInt64		roomUid;
		public MasterRoomRandomJoinResponse() {
			this.result = 0;
			this.msg = new Text();
			this.roomAddressInfo = new AddressInfo();
			this.roomUid = 0;
		}
		public ushort payloadType {
			get {
				return 2020;
			}
		}
		public bool Pack(ref mrs.Buffer buffer) {
			if (!buffer.WriteInt32(this.result)) return false;
			if (!this.msg.Pack(ref buffer)) return false;
			if (!this.roomAddressInfo.Pack(ref buffer)) return false;
			if (!buffer.WriteUInt64(this.roomUid)) return false;
			return true;
		}
		/// <summary>
		/// A result of 0 is also what a short buffer yields, since ReadInt32 returns 0 when fewer
		/// than four bytes remain.
		/// </summary>
		public bool Unpack(ref mrs.Buffer buffer) {
			this.result = buffer.ReadInt32();
			if (!this.msg.Unpack(ref buffer)) return false;
			if (!this.roomAddressInfo.Unpack(ref buffer)) return false;
			this.roomUid = buffer.ReadUInt64();
			return true;
		}
	}
	public class MasterRoomLeaveResponse {
		public int		result;
		public SummaryRoomInfo[]		roomInfo;
		public ushort		roomInfoLen;
		public MasterRoomLeaveResponse() {
			this.result = 0;
			// Allocates 255 SummaryRoomInfo objects per instance, whether or not any are received.
			this.roomInfo = new SummaryRoomInfo[255];
			for (ushort i = 0; i < 255; i++) {
				this.roomInfo[i] = new SummaryRoomInfo();
			}
			this.roomInfoLen = 0;
		}
		public ushort payloadType {
			get {
				return 2022;
			}
		}
		public bool Pack(ref mrs.Buffer buffer) {
			if (this.roomInfoLen > 255) return false;
			if (!buffer.WriteInt32(this.result)) return false;
			// The count goes out as a UInt16 even though at most 255 entries are allowed, so the
			// wire field is two bytes.
			if (!buffer.WriteUInt16(this.roomInfoLen)) return false;
			for (ushort i = 0; i < this.roomInfoLen; i++) {
				if (!this.roomInfo[i].Pack(ref buffer)) return false;
			}
			return true;
		}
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
	public class MasterRoomUpdateMaxPlayersRequest : MasterRoomByteMessage {
		/// <summary>
		/// Reads and writes the shared value byte of MasterRoomByteMessage; the request and the
		/// response carry the same single byte.
		/// </summary>
		public byte		maxPlayers { get { return this.value; } set { this.value = value; } }
		public override ushort payloadType {
			get {
				return 2023;
			}
		}
	}
	public class MasterRoomUpdateMaxPlayersResponse : MasterRoomByteMessage {
		public byte		maxPlayers { get { return this.value; } set { this.value = value; } }
		public override ushort payloadType {
			get {
				return 2024;
			}
		}
	}
	public class MasterRoomUpdateIsVisibleRequest : MasterRoomByteMessage {
		public byte		isVisible { get { return this.value; } set { this.value = value; } }
		public override ushort payloadType {
			get {
				return 2025;
			}
		}
	}
	public class MasterRoomUpdateIsVisibleResponse : MasterRoomByteMessage {
		public byte		isVisible { get { return this.value; } set { this.value = value; } }
		public override ushort payloadType {
			get {
				return 2026;
			}
		}
	}
	public class MasterRoomUpdateIsOpenRequest : MasterRoomByteMessage {
		public byte		isOpen { get { return this.value; } set { this.value = value; } }
		public override ushort payloadType {
			get {
				return 2027;
			}
		}
	}
	public class MasterRoomUpdateIsOpenResponse : MasterRoomByteMessage {
		public byte		isOpen { get { return this.value; } set { this.value = value; } }
		public override ushort payloadType {
			get {
				return 2028;
			}
		}
	}
	/// <summary>
	/// The request and the response share the room parameter layout and differ only in their
	/// payloadType, 2029 and 2030.
	/// </summary>
	public class MasterRoomUpdateRoomParametersRequest : MasterRoomParametersMessage {
		public override ushort payloadType {
			get {
				return 2029;
			}
		}
	}
	public class MasterRoomUpdateRoomParametersResponse : MasterRoomParametersMessage {
		public override ushort payloadType {
			get {
				return 2030;
			}
		}
	}
	public class MasterRoomUpdateLobbyParametersRequest : MasterLobbyParametersMessage {
		public override ushort payloadType {
			get {
				return 2031;
			}
		}
	}
	public class MasterRoomUpdateLobbyParametersResponse : MasterLobbyParametersMessage {
		public override ushort payloadType {
			get {
				return 2032;
			}
		}
	}
	/// <summary>
	/// A room of the lobby changed; isRemove is non-zero when it is gone.
	/// </summary>
	public class MasterRoomUpdateResponse {
		/// <summary>
		/// roomInfo is written first and isRemove last, so a reader must unpack the whole room
		/// summary before it learns whether the room is removed.
		/// </summary>
		public SummaryRoomInfo		roomInfo;
		public byte		isRemove;
		public MasterRoomUpdateResponse() {
			this.roomInfo = new SummaryRoomInfo();
			this.isRemove = 0;
		}
		public ushort payloadType {
			get {
				return 2034;
			}
		}
		public bool Pack(ref mrs.Buffer buffer) {
			if (!this.roomInfo.Pack(ref buffer)) return false;
			if (!buffer.WriteUInt8(this.isRemove)) return false;
			return true;
		}
		public bool Unpack(ref mrs.Buffer buffer) {
			if (!this.roomInfo.Unpack(ref buffer)) return false;
			this.isRemove = buffer.ReadUInt8();
			return true;
		}
	}
	/// <summary>
	/// The answer to a room request: the result, then the room relay's address and the room's uid.
	/// </summary>
	public abstract class MasterRoomAddressResponse {
		public int		result;
		public AddressInfo		roomAddressInfo;
		public UInt64		roomUid;
		protected MasterRoomAddressResponse() {
			this.result = 0;
			this.roomAddressInfo = new AddressInfo();
			this.roomUid = 0;
		}
		public abstract ushort payloadType { get; }
		/// <summary>
		/// Wire order: a four-byte result, the room address, then an eight-byte roomUid, all
		/// little-endian through mrs.Buffer.
		/// </summary>
		public bool Pack(ref mrs.Buffer buffer) {
			if (!buffer.WriteInt32(this.result)) return false;
			if (!this.roomAddressInfo.Pack(ref buffer)) return false;
			if (!buffer.WriteUInt64(this.roomUid)) return false;
			return true;
		}
		/// <summary>
		/// Only the address unpack can fail here; result and roomUid read as 0 when the buffer runs
		/// short.
		/// </summary>
		public bool Unpack(ref mrs.Buffer buffer) {
			this.result = buffer.ReadInt32();
			if (!this.roomAddressInfo.Unpack(ref buffer)) return false;
			this.roomUid = buffer.ReadUInt64();
			return true;
		}
	}
	/// <summary>
	/// A room update of one byte (max players, visible, open).
	/// </summary>
	public abstract class MasterRoomByteMessage {
		protected byte		value;
		public abstract ushort payloadType { get; }
		/// <summary>
		/// The whole message is this one byte; for example, isOpen 1 packs to the single byte 01.
		/// </summary>
		public bool Pack(ref mrs.Buffer buffer) {
			return buffer.WriteUInt8(this.value);
		}
		/// <summary>
		/// Returns true in every case; on an empty buffer, value simply becomes 0.
		/// </summary>
		public bool Unpack(ref mrs.Buffer buffer) {
			this.value = buffer.ReadUInt8();
			return true;
		}
	}
	/// <summary>
	/// Room parameters: a UInt16 count and at most 15 entries.
	/// </summary>
	public abstract class MasterRoomParametersMessage {
		public KeyValue[]		roomParameters;
		public ushort		roomParametersLen;
		protected MasterRoomParametersMessage() {
			this.roomParameters = new KeyValue[15];
			for (ushort i = 0; i < 15; i++) {
				this.roomParameters[i] = new KeyValue();
			}
			this.roomParametersLen = 0;
		}
		public abstract ushort payloadType { get; }
		public bool Pack(ref mrs.Buffer buffer) {
			if (this.roomParametersLen > 15) return false;
			if (!buffer.WriteUInt16(this.roomParametersLen)) return false;
			for (ushort i = 0; i < this.roomParametersLen; i++) {
				if (!this.roomParameters[i].Pack(ref buffer)) return false;
			}
			return true;
		}
		/// <summary>
		/// A count above 15 is rejected before any entry is touched, so the array is never indexed
		/// past its end.
		/// </summary>
		public bool Unpack(ref mrs.Buffer buffer) {
			this.roomParametersLen = buffer.ReadUInt16();
			if (this.roomParametersLen > 15) return false;
			for (ushort i = 0; i < this.roomParametersLen; i++) {
				if (!this.roomParameters[i].Unpack(ref buffer)) return false;
			}
			return true;
		}
	}
	/// <summary>
	/// Lobby parameters: a UInt16 count and at most 15 texts.
	/// </summary>
	public abstract class MasterLobbyParametersMessage {
		public Text[]		lobbyParameters;
		public ushort		lobbyParametersLen;
		protected MasterLobbyParametersMessage() {
			this.lobbyParameters = new Text[15];
			for (ushort i = 0; i < 15; i++) {
				this.lobbyParameters[i] = new Text();
			}
			this.lobbyParametersLen = 0;
		}
		/// <summary>
		/// Subclasses supply only this number; Pack and Unpack are not virtual and run the same for
		/// request and response.
		/// </summary>
		public abstract ushort payloadType { get; }
		public bool Pack(ref mrs.Buffer buffer) {
			if (this.lobbyParametersLen > 15) return false;
			if (!buffer.WriteUInt16(this.lobbyParametersLen)) return false;
			for (ushort i = 0; i < this.lobbyParametersLen; i++) {
				if (!this.lobbyParameters[i].Pack(ref buffer)) return false;
			}
			return true;
		}
		/// <summary>
		/// As with the room parameters, each text is unpacked into the slot the constructor
		/// created, and slots past lobbyParametersLen keep their earlier content.
		/// </summary>
		public bool Unpack(ref mrs.Buffer buffer) {
			this.lobbyParametersLen = buffer.ReadUInt16();
			if (this.lobbyParametersLen > 15) return false;
			for (ushort i = 0; i < this.lobbyParametersLen; i++) {
				if (!this.lobbyParameters[i].Unpack(ref buffer)) return false;
			}
			return true;
		}
	}
}
