/*
 * Byte size is fixed at 14: a four-byte player ID, an eight-byte room ID and a two-byte field.
 */
namespace quanovel.STREAM.Extensions
{
	internal static class RoomMasterLoginPlayerRequestExtensions
	{
		public static uint Size(this RoomMasterLoginPlayerRequest myself)
		{
			uint size = 0;
			const uint SIZE_OF_PLAYER_ID = 4;
			const uint SIZE_OF_ROOM_ID = 8;
            
			//Start
			size += SIZE_OF_PLAYER_ID;
			size += SIZE_OF_ROOM_ID;
			size += 2;//size is u16 type
            
			return size;
		}
	}
}
