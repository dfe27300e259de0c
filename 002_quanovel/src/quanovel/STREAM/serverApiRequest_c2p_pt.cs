/*
 * Defines a request and response pair. The request carries custom-auth flags as single bytes, an
 * auth server address Text, and up to 15 key-value parameters counted by customAuthParametersLen.
 * The response returns a UInt64 client id, an Int32 result and a raw data Text. Both serialize
 * field by field in declaration order. When the request's parameter count is out of range, its
 * constructors, Pack and Unpack throw ArgumentOutOfRangeException instead of returning false.
 */
using System;
namespace quanovel.STREAM {
	public class ProxyCheckRequest {
		public byte		isUseCustomAuth;
		public byte		isUseClientCustomAuthServerAddress;
		public Text		customAuthServerAddress;
		public byte		isIgnoreCustomAuthError;
		public KeyValue[]		customAuthParameters;
		public ushort		customAuthParametersLen;
		/// <summary>
		/// payloadType here is a public field initialized to 2004 rather than a getter, so each
		/// instance holds its own value.
		/// </summary>
		public ushort payloadType = 2004;
		/// <summary>
		/// Fills all 15 parameter slots with new KeyValue objects, so Unpack can read into any slot
		/// up to the capacity.
		/// </summary>
		public ProxyCheckRequest() {
			this.isUseCustomAuth = 0;
			this.isUseClientCustomAuthServerAddress = 0;
			this.customAuthServerAddress = new Text();
			this.isIgnoreCustomAuthError = 0;
			this.customAuthParameters = new KeyValue[15];
			for (ushort i = 0; i < 15; i++) {
				this.customAuthParameters[i] = new KeyValue();
			}
			this.customAuthParametersLen = 0;
		}
		/// <summary>
		/// Builds the address as a new Text from the source's text value. It then assigns the first
		/// _customAuthParametersLen array entries into a new 15-slot array, and later slots keep
		/// the array default.
		/// </summary>
		public ProxyCheckRequest(ref byte _isUseCustomAuth, ref byte _isUseClientCustomAuthServerAddress, ref Text _customAuthServerAddress, ref byte _isIgnoreCustomAuthError, ref KeyValue[] _customAuthParameters, ref ushort _customAuthParametersLen) {
			if (_customAuthParametersLen > 15) {
				throw new ArgumentOutOfRangeException("In ProxyCheckRequest Constructor(arg) : _customAuthParametersLen");
				
			}
			this.isUseCustomAuth = _isUseCustomAuth;
			this.isUseClientCustomAuthServerAddress = _isUseClientCustomAuthServerAddress;
			this.customAuthServerAddress = new Text(_customAuthServerAddress.text);
			this.isIgnoreCustomAuthError = _isIgnoreCustomAuthError;
			this.customAuthParametersLen = _customAuthParametersLen;
			this.customAuthParameters = new KeyValue[15];
			for (ushort i = 0; i < this.customAuthParametersLen; i++) {
				this.customAuthParameters[i] = _customAuthParameters[i];
			}
		}
		public ProxyCheckRequest(ref ProxyCheckRequest rRef) {
			if (rRef.customAuthParametersLen > 15) {
				throw new ArgumentOutOfRangeException("In ProxyCheckRequest Constructor(arg) : rRef.customAuthParametersLen");
				
			}
			this.isUseCustomAuth = rRef.isUseCustomAuth;
			this.isUseClientCustomAuthServerAddress = rRef.isUseClientCustomAuthServerAddress;
			this.customAuthServerAddress = new Text(rRef.customAuthServerAddress.text);
			this.isIgnoreCustomAuthError = rRef.isIgnoreCustomAuthError;
			this.customAuthParametersLen = rRef.customAuthParametersLen;
			this.customAuthParameters = new KeyValue[15];
			for (ushort i = 0; i < this.customAuthParametersLen; i++) {
				this.customAuthParameters[i] = rRef.customAuthParameters[i];
			}
		}
		/// <summary>
		/// Throws before writing anything if the count exceeds 15. Layout: isUseCustomAuth,
		/// isUseClientCustomAuthServerAddress, the address Text, isIgnoreCustomAuthError, a UInt16
		/// count and that many parameters. With count 3, the prefix is followed by exactly three
		/// packed pairs.
		/// </summary>
		public bool Pack(ref mrs.Buffer buffer) {
			if (this.customAuthParametersLen > 15) {
				throw new ArgumentOutOfRangeException("In ProxyCheckRequest.Pack(arg) : this.customAuthParametersLen");
				
			}
			if (!buffer.WriteUInt8(this.isUseCustomAuth)) return false;
			if (!buffer.WriteUInt8(this.isUseClientCustomAuthServerAddress)) return false;
			if (!this.customAuthServerAddress.Pack(ref buffer)) return false;
			if (!buffer.WriteUInt8(this.isIgnoreCustomAuthError)) return false;
			if (!buffer.WriteUInt16(this.customAuthParametersLen)) return false;
			for (ushort i = 0; i < this.customAuthParametersLen; i++) {
				if (!this.customAuthParameters[i].Pack(ref buffer)) return false;
			}
			return true;
		}
		/// <summary>
		/// Mirrors Pack's order. The count is checked only after it is read, so a value such as 16
		/// throws with the earlier fields already overwritten. A failed parameter Unpack returns
		/// false and leaves the later slots untouched.
		/// </summary>
		public bool Unpack(ref mrs.Buffer buffer) {
			this.isUseCustomAuth = buffer.ReadUInt8();
			this.isUseClientCustomAuthServerAddress = buffer.ReadUInt8();
			if (!this.customAuthServerAddress.Unpack(ref buffer)) return false;
			this.isIgnoreCustomAuthError = buffer.ReadUInt8();
			this.customAuthParametersLen = buffer.ReadUInt16();
			if (this.customAuthParametersLen > 15) {
				throw new ArgumentOutOfRangeException("In ProxyCheckRequest.Unpack(arg) : this.customAuthParametersLen");
				
			}
			for (ushort i = 0; i < this.customAuthParametersLen; i++) {
				if (!this.customAuthParameters[i].Unpack(ref buffer)) return false;
			}
			return true;
		}
	}
	/// <summary>
	/// Layout: clientUid as UInt64, result as Int32, then authServerRawData as Text; payloadType is
	/// a field initialized to 2005.
	/// </summary>
	public class ProxyCheckResponse {
		public UInt64		clientUid;
		public int		result;
		public Text		authServerRawData;
		public ushort payloadType = 2005;
		public ProxyCheckResponse() {
			this.clientUid = 0;
			this.result = 0;
			this.authServerRawData = new Text();
		}
		public ProxyCheckResponse(UInt64 _clientUid, int _result, ref Text _authServerRawData) {
			this.clientUid = _clientUid;
			this.result = _result;
			this.authServerRawData = new Text(_authServerRawData.text);
		}
		public ProxyCheckResponse(ref ProxyCheckResponse rRef) {
			this.result = rRef.result;
			this.clientUid = rRef.clientUid;
			this.authServerRawData = new Text(rRef.authServerRawData.text);
		}
		public bool Pack(ref mrs.Buffer buffer) {
			if (!buffer.WriteUInt64(this.clientUid)) return false;
			if (!buffer.WriteInt32(this.result)) return false;
			if (!this.authServerRawData.Pack(ref buffer)) return false;
			return true;
		}
		public bool Unpack(ref mrs.Buffer buffer) {
			this.clientUid = buffer.ReadUInt64();
			this.result = buffer.ReadInt32();
			if (!this.authServerRawData.Unpack(ref buffer)) return false;
			return true;
		}
	}
}
