using System;
using mrs;

namespace quanovel.STREAM.Extensions
{
	/// <summary>
	/// Byte size is the payload's own size. ToBuffer passes the payload's data array to a new
	/// mrs.Buffer.
	/// </summary>
	internal static class RoomRPCResponseExtensions
	{
		public static uint Size(this RoomRPCResponse myself)
		{
			uint size = 0;
			
			//Start
			size += myself.data.Size();
            
			return size;
		}
		public static mrs.Buffer ToBuffer(this RoomRPCResponse myself)
		{
			return new mrs.Buffer( myself.data.data );
		}
	}
}
