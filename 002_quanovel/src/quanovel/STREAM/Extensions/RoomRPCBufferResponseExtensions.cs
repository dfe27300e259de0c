/*
 * Byte size is a two-byte count plus the Size of each of the roomRPCBufferLen entries. An empty
 * buffer gives 2.
 */
namespace quanovel.STREAM.Extensions
{
	internal static class RoomRPCBufferResponseExtensions
	{
		public static uint Size(this RoomRPCBufferResponse myself)
		{
			uint size = 0;
			
			//Start
			size += 2;//size is u16 type
            for (ushort i = 0; i < myself.roomRPCBufferLen; i++)
            {
            	size += myself.roomRPCBuffer[i].Size();
            }
            
			return size;
		}
	}
}
