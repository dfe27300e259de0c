using System;
namespace quanovel.STREAM {
	/// <summary>
	/// The room messages of the master that the proxy link sends and receives. Field order follows
	/// their Size() extensions and the classes beside them; fixed arrays hold the limits of
	/// MAX_LIMIT, and only the first ...Len entries are sent.
	/// </summary>
	public class MasterRoomForceJoinResponse {
		public int		result;
		public AddressInfo		roomAddressInfo;
		public UInt64		roomUid;
		public MasterRoomForceJoinResponse() {
			this.result = 0;
			this.roomAddressInfo = new AddressInfo();
			this.roomUid = 0;
		}
		public ushort payloadType {
			get {
				return 2016;
			}
		}
		public bool Pack(ref mrs.Buffer buffer) {
			if (!buffer.WriteInt32(this.result)) return false;
			if (!this.roomAddressInfo.Pack(ref buffer)) return false;
			if (!buffer.WriteUInt64(this.roomUid)) return false;
			return true;
		}
		public bool Unpack(ref mrs.Buffer buffer) {
			this.result = buffer.ReadInt32();
			if (!this.roomAddressInfo.Unpack(ref buffer)) return false;
			this.roomUid = buffer.ReadUInt64();
			return true;
		}
	}
	public class MasterRoomJoinRequest {
		public byte		protocol;
		public Text		roomName;
		public KeyValue[]		playerParameters;
		public ushort		playerParametersLen;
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
			this.protocol = buffer.ReadUInt8();
			if (!this.roomName.Unpack(ref buffer)) return false;
			this.playerParametersLen = buffer.ReadUInt16();
			if (this.playerParametersLen > 10) return false;
			for (ushort i = 0; i < this.playerParametersLen; i++) {
				if (!this.playerParameters[i].Unpack(ref buffer)) return false;
			}
			return true;
		}
	}
	public class MasterRoomJoinResponse {
		public int		result;
		public AddressInfo		roomAddressInfo;
		public UInt64		roomUid;
		public MasterRoomJoinResponse() {
			this.result = 0;
			this.roomAddressInfo = new AddressInfo();
			this.roomUid = 0;
		}
		public ushort payloadType {
			get {
				return 2018;
			}
		}
		public bool Pack(ref mrs.Buffer buffer) {
			if (!buffer.WriteInt32(this.result)) return false;
			if (!this.roomAddressInfo.Pack(ref buffer)) return false;
			if (!buffer.WriteUInt64(this.roomUid)) return false;
			return true;
		}
		public bool Unpack(ref mrs.Buffer buffer) {
			this.result = buffer.ReadInt32();
			if (!this.roomAddressInfo.Unpack(ref buffer)) return false;
			this.roomUid = buffer.ReadUInt64();
			return true;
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
	public class MasterRoomUpdateMaxPlayersRequest {
		public byte		maxPlayers;
		public ushort payloadType {
			get {
				return 2023;
			}
		}
		public bool Pack(ref mrs.Buffer buffer) {
			return buffer.WriteUInt8(this.maxPlayers);
		}
		public bool Unpack(ref mrs.Buffer buffer) {
			this.maxPlayers = buffer.ReadUInt8();
			return true;
		}
	}
	public class MasterRoomUpdateMaxPlayersResponse {
		public byte		maxPlayers;
		public ushort payloadType {
			get {
				return 2024;
			}
		}
		public bool Pack(ref mrs.Buffer buffer) {
			return buffer.WriteUInt8(this.maxPlayers);
		}
		public bool Unpack(ref mrs.Buffer buffer) {
			this.maxPlayers = buffer.ReadUInt8();
			return true;
		}
	}
	public class MasterRoomUpdateIsVisibleRequest {
		public byte		isVisible;
		public ushort payloadType {
			get {
				return 2025;
			}
		}
		public bool Pack(ref mrs.Buffer buffer) {
			return buffer.WriteUInt8(this.isVisible);
		}
		public bool Unpack(ref mrs.Buffer buffer) {
			this.isVisible = buffer.ReadUInt8();
			return true;
		}
	}
	public class MasterRoomUpdateIsVisibleResponse {
		public byte		isVisible;
		public ushort payloadType {
			get {
				return 2026;
			}
		}
		public bool Pack(ref mrs.Buffer buffer) {
			return buffer.WriteUInt8(this.isVisible);
		}
		public bool Unpack(ref mrs.Buffer buffer) {
			this.isVisible = buffer.ReadUInt8();
			return true;
		}
	}
	public class MasterRoomUpdateIsOpenRequest {
		public byte		isOpen;
		public ushort payloadType {
			get {
				return 2027;
			}
		}
		public bool Pack(ref mrs.Buffer buffer) {
			return buffer.WriteUInt8(this.isOpen);
		}
		public bool Unpack(ref mrs.Buffer buffer) {
			this.isOpen = buffer.ReadUInt8();
			return true;
		}
	}
	public class MasterRoomUpdateIsOpenResponse {
		public byte		isOpen;
		public ushort payloadType {
			get {
				return 2028;
			}
		}
		public bool Pack(ref mrs.Buffer buffer) {
			return buffer.WriteUInt8(this.isOpen);
		}
		public bool Unpack(ref mrs.Buffer buffer) {
			this.isOpen = buffer.ReadUInt8();
			return true;
		}
	}
	public class MasterRoomUpdateRoomParametersRequest {
		public KeyValue[]		roomParameters;
		public ushort		roomParametersLen;
		public MasterRoomUpdateRoomParametersRequest() {
			this.roomParameters = new KeyValue[15];
			for (ushort i = 0; i < 15; i++) {
				this.roomParameters[i] = new KeyValue();
			}
			this.roomParametersLen = 0;
		}
		public ushort payloadType {
			get {
				return 2029;
			}
		}
		public bool Pack(ref mrs.Buffer buffer) {
			return KeyValueList.Pack(ref buffer, this.roomParameters, this.roomParametersLen, 15);
		}
		public bool Unpack(ref mrs.Buffer buffer) {
			return KeyValueList.Unpack(ref buffer, this.roomParameters, out this.roomParametersLen, 15);
		}
	}
	public class MasterRoomUpdateRoomParametersResponse {
		public KeyValue[]		roomParameters;
		public ushort		roomParametersLen;
		public MasterRoomUpdateRoomParametersResponse() {
			this.roomParameters = new KeyValue[15];
			for (ushort i = 0; i < 15; i++) {
				this.roomParameters[i] = new KeyValue();
			}
			this.roomParametersLen = 0;
		}
		public ushort payloadType {
			get {
				return 2030;
			}
		}
		public bool Pack(ref mrs.Buffer buffer) {
			return KeyValueList.Pack(ref buffer, this.roomParameters, this.roomParametersLen, 15);
		}
		public bool Unpack(ref mrs.Buffer buffer) {
			return KeyValueList.Unpack(ref buffer, this.roomParameters, out this.roomParametersLen, 15);
		}
	}
	public class MasterRoomUpdateLobbyParametersRequest {
		public Text[]		lobbyParameters;
		public ushort		lobbyParametersLen;
		public MasterRoomUpdateLobbyParametersRequest() {
			this.lobbyParameters = new Text[15];
			for (ushort i = 0; i < 15; i++) {
				this.lobbyParameters[i] = new Text();
			}
			this.lobbyParametersLen = 0;
		}
		public ushort payloadType {
			get {
				return 2031;
			}
		}
		public bool Pack(ref mrs.Buffer buffer) {
			return KeyValueList.Pack(ref buffer, this.lobbyParameters, this.lobbyParametersLen);
		}
		public bool Unpack(ref mrs.Buffer buffer) {
			return KeyValueList.Unpack(ref buffer, this.lobbyParameters, out this.lobbyParametersLen);
		}
	}
	public class MasterRoomUpdateLobbyParametersResponse {
		public Text[]		lobbyParameters;
		public ushort		lobbyParametersLen;
		public MasterRoomUpdateLobbyParametersResponse() {
			this.lobbyParameters = new Text[15];
			for (ushort i = 0; i < 15; i++) {
				this.lobbyParameters[i] = new Text();
			}
			this.lobbyParametersLen = 0;
		}
		public ushort payloadType {
			get {
				return 2032;
			}
		}
		public bool Pack(ref mrs.Buffer buffer) {
			return KeyValueList.Pack(ref buffer, this.lobbyParameters, this.lobbyParametersLen);
		}
		public bool Unpack(ref mrs.Buffer buffer) {
			return KeyValueList.Unpack(ref buffer, this.lobbyParameters, out this.lobbyParametersLen);
		}
	}
	/// <summary>
	/// A room of the lobby changed; isRemove is non-zero when it is gone.
	/// </summary>
	public class MasterRoomUpdateResponse {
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
	/// A UInt16 count and that many entries, shared by the parameter updates above.
	/// </summary>
	static class KeyValueList {
		public static bool Pack(ref mrs.Buffer buffer, KeyValue[] entries, ushort len, ushort max) {
			if (len > max) return false;
			if (!buffer.WriteUInt16(len)) return false;
			for (ushort i = 0; i < len; i++) {
				if (!entries[i].Pack(ref buffer)) return false;
			}
			return true;
		}
		public static bool Unpack(ref mrs.Buffer buffer, KeyValue[] entries, out ushort len, ushort max) {
			len = buffer.ReadUInt16();
			if (len > max) return false;
			for (ushort i = 0; i < len; i++) {
				if (!entries[i].Unpack(ref buffer)) return false;
			}
			return true;
		}
		public static bool Pack(ref mrs.Buffer buffer, Text[] entries, ushort len) {
			if (len > 15) return false;
			if (!buffer.WriteUInt16(len)) return false;
			for (ushort i = 0; i < len; i++) {
				if (!entries[i].Pack(ref buffer)) return false;
			}
			return true;
		}
		public static bool Unpack(ref mrs.Buffer buffer, Text[] entries, out ushort len) {
			len = buffer.ReadUInt16();
			if (len > 15) return false;
			for (ushort i = 0; i < len; i++) {
				if (!entries[i].Unpack(ref buffer)) return false;
			}
			return true;
		}
	}
}
