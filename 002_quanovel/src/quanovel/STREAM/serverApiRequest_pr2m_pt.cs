/*
 * Defines two messages keyed by a UInt64 proxyUid: one carries an address Text and four UInt16
 * ports, the other an Int32 weight. Each exposes a fixed payloadType code. Each Pack and Unpack
 * use the same field order, with proxyUid written and read first.
 */
using System;
namespace quanovel.STREAM {
	public class ProxyResolverSetAddressRequest {
		public UInt64		proxyUid;
		public Text		address;
		public ushort		tcp_port;
		public ushort		udp_port;
		public ushort		ws_port;
		public ushort		wss_port;
		public ProxyResolverSetAddressRequest() {
			this.proxyUid = 0;
			this.address = new Text("");
			this.tcp_port = 0;
			this.udp_port = 0;
			this.ws_port = 0;
			this.wss_port = 0;
		}
		public ProxyResolverSetAddressRequest(ref UInt64 _proxyUid, ref Text _address, ushort _tcp_port, ushort _udp_port, ushort _ws_port, ushort _wss_port) {
			this.proxyUid = _proxyUid;
			this.address = new Text(ref _address);
			this.tcp_port = _tcp_port;
			this.udp_port = _udp_port;
			this.ws_port = _ws_port;
			this.wss_port = _wss_port;
		}
		public ProxyResolverSetAddressRequest(ref ProxyResolverSetAddressRequest rRef) {
			this.proxyUid = rRef.proxyUid;
			this.address = new Text(ref rRef.address);
			this.tcp_port = rRef.tcp_port;
			this.udp_port = rRef.udp_port;
			this.ws_port = rRef.ws_port;
			this.wss_port = rRef.wss_port;
		}
		public ushort payloadType {
			get {
				return 1004; 
			}
		}
		/// <summary>
		/// Layout: proxyUid as UInt64, the address Text, then tcp_port, udp_port, ws_port and
		/// wss_port as UInt16 each, in that order. A reader must take the ports in the same
		/// sequence or they swap roles.
		/// </summary>
		public bool Pack(ref mrs.Buffer buffer) {
			if (!buffer.WriteUInt64(this.proxyUid)) return false;
			if (!this.address.Pack(ref buffer)) return false;
			if (!buffer.WriteUInt16(this.tcp_port)) return false;
			if (!buffer.WriteUInt16(this.udp_port)) return false;
			if (!buffer.WriteUInt16(this.ws_port)) return false;
			if (!buffer.WriteUInt16(this.wss_port)) return false;
			return true;
		}
		/// <summary>
		/// Returns false before reading the ports if the address fails to unpack, leaving the ports
		/// at their previous values.
		/// </summary>
		public bool Unpack(ref mrs.Buffer buffer) {
			this.proxyUid = buffer.ReadUInt64();
			if (!this.address.Unpack(ref buffer)) return false;
			this.tcp_port = buffer.ReadUInt16();
			this.udp_port = buffer.ReadUInt16();
			this.ws_port = buffer.ReadUInt16();
			this.wss_port = buffer.ReadUInt16();
			return true;
		}
	}
	/// <summary>
	/// Pairs a proxyUid with a signed 32-bit weight, packed and unpacked as UInt64 followed by
	/// Int32.
	/// </summary>
	public class ProxyResolverSetWeightRequest {
		public UInt64		proxyUid;
		public int		weight;
		public ProxyResolverSetWeightRequest() {
			this.proxyUid = 0;
			this.weight = 0;
		}
		public ProxyResolverSetWeightRequest(ref UInt64 _proxyUid, ref int _weight) {
			this.proxyUid = _proxyUid;
			this.weight = _weight;
		}
		public ProxyResolverSetWeightRequest(ref ProxyResolverSetWeightRequest rRef) {
			this.proxyUid = rRef.proxyUid;
			this.weight = rRef.weight;
		}
		public ushort payloadType {
			get {
				return 1005; 
			}
		}
		public bool Pack(ref mrs.Buffer buffer) {
			if (!buffer.WriteUInt64(this.proxyUid)) return false;
			if (!buffer.WriteInt32(this.weight)) return false;
			return true;
		}
		public bool Unpack(ref mrs.Buffer buffer) {
			this.proxyUid = buffer.ReadUInt64();
			this.weight = buffer.ReadInt32();
			return true;
		}
	}
}
