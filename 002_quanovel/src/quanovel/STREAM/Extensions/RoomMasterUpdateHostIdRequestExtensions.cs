/*
 * Byte size is fixed at 14: an eight-byte room ID, a four-byte new host player ID and a two-byte
 * field.
 */
namespace quanovel.STREAM.Extensions
{
	internal static class RoomMasterUpdateHostIdRequestExtensions
	{
		public static uint Size(this RoomMasterUpdateHostIdRequest myself)
		{
			uint size = 0;
			const uint SIZE_OF_ROOM_ID = 8;
			const uint SIZE_OF_NEW_HOST_PLAYER_ID = 4;
            
			//Start
			size += SIZE_OF_ROOM_ID;
			size += SIZE_OF_NEW_HOST_PLAYER_ID;
			size += 2;//size is u16 type
            
			return size;
		}
	}
}
