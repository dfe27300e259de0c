/*
 * Defines a request carrying a single UInt16 connectType and a response carrying an Int32 result
 * plus an AddressInfo, with payloadType codes 4 and 5. Both pack and unpack their fields in
 * declaration order on an mrs.Buffer.
 */
using System;
namespace quanovel.STREAM {
	public class ResolverResolveAddressRequest {
		public ushort		connectType;
		public ResolverResolveAddressRequest() {
			this.connectType = 0;
		}
		public ResolverResolveAddressRequest(ushort _connectType) {
			this.connectType = _connectType;
		}
		public ResolverResolveAddressRequest(ref ResolverResolveAddressRequest rRef) {
			this.connectType = rRef.connectType;
		}
		public ushort payloadType {
			get {
				return 4;
			}
		}
		public bool Pack(ref mrs.Buffer buffer) {
			if (!buffer.WriteUInt16(this.connectType)) return false;
			return true;
		}
		/// <summary>
		/// Reads connectType back as UInt16 and returns true in every case.
		/// </summary>
		public bool Unpack(ref mrs.Buffer buffer) {
			this.connectType = buffer.ReadUInt16();
			return true;
		}
	}
	public class ResolverResolveAddressResponse {
		public int		result;
		public AddressInfo		proxyAddressInfo;
		public ResolverResolveAddressResponse() {
			this.result = 0;
			this.proxyAddressInfo = new AddressInfo();
		}
		public ResolverResolveAddressResponse(ref int _result, ref AddressInfo _proxyAddressInfo) {
			this.result = _result;
			this.proxyAddressInfo = new AddressInfo(ref _proxyAddressInfo);
		}
		public ResolverResolveAddressResponse(ref ResolverResolveAddressResponse rRef) {
			this.result = rRef.result;
			this.proxyAddressInfo = new AddressInfo(ref rRef.proxyAddressInfo);
		}
		public ushort payloadType {
			get {
				return 5;
			}
		}
		/// <summary>
		/// Layout: result first as Int32, then the AddressInfo's address Text and port. Unpack
		/// reads them in the same order, and a failed address read makes it return false.
		/// </summary>
		public bool Pack(ref mrs.Buffer buffer) {
			if (!buffer.WriteInt32(this.result)) return false;
			if (!this.proxyAddressInfo.Pack(ref buffer)) return false;
			return true;
		}
		public bool Unpack(ref mrs.Buffer buffer) {
			this.result = buffer.ReadInt32();
			if (!this.proxyAddressInfo.Unpack(ref buffer)) return false;
			return true;
		}
	}
}
