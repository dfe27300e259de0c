/*
 * Defines three request messages, each with a fixed payloadType code, that wrap a CreateLobbyInfo.
 * Two of them also put a protocol byte and a CreateRoomInfo ahead of it. Pack delegates to the
 * nested records in field order and Unpack reads them back in the same order, returning false as
 * soon as a nested step fails. The copying constructors build new nested objects from the source
 * rather than holding the source's.
 */
using System;
namespace quanovel.STREAM {
	/// <summary>
	/// Carries only a CreateLobbyInfo, so its payload is exactly the lobby record's packed form.
	/// </summary>
	public class MasterLobbyForceJoinRequest {
		public CreateLobbyInfo		lobbyInfo;
		public MasterLobbyForceJoinRequest() {
			this.lobbyInfo = new CreateLobbyInfo();
		}
		public MasterLobbyForceJoinRequest(ref CreateLobbyInfo _lobbyInfo) {
			this.lobbyInfo = new CreateLobbyInfo(ref _lobbyInfo);
		}
		public MasterLobbyForceJoinRequest(ref MasterLobbyForceJoinRequest rRef) {
			this.lobbyInfo = new CreateLobbyInfo(ref rRef.lobbyInfo);
		}
		/// <summary>
		/// Fixed code returned on every call; each message type in this file returns a different
		/// one.
		/// </summary>
		public ushort payloadType {
			get {
				return 2008;
			}
		}
		public bool Pack(ref mrs.Buffer buffer) {
			if (!this.lobbyInfo.Pack(ref buffer)) return false;
			return true;
		}
		public bool Unpack(ref mrs.Buffer buffer) {
			if (!this.lobbyInfo.Unpack(ref buffer)) return false;
			return true;
		}
	}
	/// <summary>
	/// Wire layout: one protocol byte, then the room record, then the lobby record.
	/// </summary>
	public class MasterRoomCreateRequest {
		public byte		protocol;
		public CreateRoomInfo		roomInfo;
		public CreateLobbyInfo		lobbyInfo;
		public MasterRoomCreateRequest() {
			this.protocol = 0;
			this.roomInfo = new CreateRoomInfo();
			this.lobbyInfo = new CreateLobbyInfo();
		}
		public MasterRoomCreateRequest(ref byte _protocol, ref CreateRoomInfo _roomInfo, ref CreateLobbyInfo _lobbyInfo) {
			this.protocol = _protocol;
			this.roomInfo = new CreateRoomInfo(ref _roomInfo);
			this.lobbyInfo = new CreateLobbyInfo(ref _lobbyInfo);
		}
		public MasterRoomCreateRequest(ref MasterRoomCreateRequest rRef) {
			this.protocol = rRef.protocol;
			this.roomInfo = new CreateRoomInfo(ref rRef.roomInfo);
			this.lobbyInfo = new CreateLobbyInfo(ref rRef.lobbyInfo);
		}
		public ushort payloadType {
			get {
				return 2013;
			}
		}
		public bool Pack(ref mrs.Buffer buffer) {
			if (!buffer.WriteUInt8(this.protocol)) return false;
			if (!this.roomInfo.Pack(ref buffer)) return false;
			if (!this.lobbyInfo.Pack(ref buffer)) return false;
			return true;
		}
		/// <summary>
		/// The protocol byte is read before the nested records because Pack writes it first;
		/// reading them in another order would misalign every later field.
		/// </summary>
		public bool Unpack(ref mrs.Buffer buffer) {
			this.protocol = buffer.ReadUInt8();
			if (!this.roomInfo.Unpack(ref buffer)) return false;
			if (!this.lobbyInfo.Unpack(ref buffer)) return false;
			return true;
		}
	}
	/// <summary>
	/// Same fields and layout as MasterRoomCreateRequest; only payloadType differs, so a receiver
	/// can tell the two apart only by that code.
	/// </summary>
	public class MasterRoomForceJoinRequest {
		public byte		protocol;
		public CreateRoomInfo		roomInfo;
		public CreateLobbyInfo		lobbyInfo;
		public MasterRoomForceJoinRequest() {
			this.protocol = 0;
			this.roomInfo = new CreateRoomInfo();
			this.lobbyInfo = new CreateLobbyInfo();
		}
		public MasterRoomForceJoinRequest(ref byte _protocol, ref CreateRoomInfo _roomInfo, ref CreateLobbyInfo _lobbyInfo) {
			this.protocol = _protocol;
			this.roomInfo = new CreateRoomInfo(ref _roomInfo);
			this.lobbyInfo = new CreateLobbyInfo(ref _lobbyInfo);
		}
		public MasterRoomForceJoinRequest(ref MasterRoomForceJoinRequest rRef) {
			this.protocol = rRef.protocol;
			this.roomInfo = new CreateRoomInfo(ref rRef.roomInfo);
			this.lobbyInfo = new CreateLobbyInfo(ref rRef.lobbyInfo);
		}
		public ushort payloadType {
			get {
				return 2015;
			}
		}
		public bool Pack(ref mrs.Buffer buffer) {
			if (!buffer.WriteUInt8(this.protocol)) return false;
			if (!this.roomInfo.Pack(ref buffer)) return false;
			if (!this.lobbyInfo.Pack(ref buffer)) return false;
			return true;
		}
		public bool Unpack(ref mrs.Buffer buffer) {
			this.protocol = buffer.ReadUInt8();
			if (!this.roomInfo.Unpack(ref buffer)) return false;
			if (!this.lobbyInfo.Unpack(ref buffer)) return false;
			return true;
		}
	}
}
