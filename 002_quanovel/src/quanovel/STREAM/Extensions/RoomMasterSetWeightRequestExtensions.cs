/*
 * Byte size is fixed at 12: an eight-byte room ID followed by a four-byte value.
 */
namespace quanovel.STREAM.Extensions
{
	internal static class RoomMasterSetWeightRequestExtensions
	{
		public static uint Size(this RoomMasterSetWeightRequest myself)
		{
			uint size = 0;
			const uint SIZE_OF_ROOM_ID = 8;
            
			//Start
			size += SIZE_OF_ROOM_ID;
			size += 4;//size is u32 type
            
			return size;
		}
	}
}
