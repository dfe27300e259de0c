/*
 * Holds an address Text and a 16-bit port and serializes them address first, then port. Unpack
 * must read in the same order Pack writes. The copying constructors build a new Text from the
 * source's address.
 */
using System;
namespace quanovel.STREAM {
	public class AddressInfo {
		public Text		address;
		public ushort		port;
		public AddressInfo() {
			this.address = new Text();
			this.port = 0;
		}
		public AddressInfo(ref Text _address, ref ushort _port) {
			this.address = new Text(ref _address);
			this.port = _port;
		}
		public AddressInfo(ref AddressInfo rRef) {
			this.address = new Text(ref rRef.address);
			this.port = rRef.port;
		}
		public bool Pack(ref mrs.Buffer buffer) {
			if (!this.address.Pack(ref buffer)) return false;
			if (!buffer.WriteUInt16(this.port)) return false;
			return true;
		}
		public bool Unpack(ref mrs.Buffer buffer) {
			if (!this.address.Unpack(ref buffer)) return false;
			this.port = buffer.ReadUInt16();
			return true;
		}
	}
}
