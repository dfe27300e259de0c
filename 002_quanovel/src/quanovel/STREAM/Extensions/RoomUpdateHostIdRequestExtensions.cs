/*
 * Byte size is fixed at 12: an eight-byte room ID and a four-byte new host player ID.
 */
namespace quanovel.STREAM.Extensions
{
	internal static class RoomUpdateHostIdRequestExtensions
	{
		public static uint Size(this RoomUpdateHostIdRequest myself)
		{
			uint size = 0;
			const uint SIZE_OF_ROOM_ID = 8;
			const uint SIZE_OF_NEW_HOST_PLAYER_ID = 4;
            
			//Start
			size += SIZE_OF_ROOM_ID;
			size += SIZE_OF_NEW_HOST_PLAYER_ID;
            
			return size;
		}
	}
}
