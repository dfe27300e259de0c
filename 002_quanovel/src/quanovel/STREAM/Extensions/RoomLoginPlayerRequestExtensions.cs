/*
 * Byte size is fixed at 6: a four-byte player ID plus a two-byte field.
 */
namespace quanovel.STREAM.Extensions
{
	internal static class RoomLoginPlayerRequestExtensions
	{
		public static uint Size(this RoomLoginPlayerRequest myself)
		{
			uint size = 0;
			const uint SIZE_OF_PLAYER_ID = 4;
            
			//Start
			size += SIZE_OF_PLAYER_ID;
			size += 2;//size is u16 type
            
			return size;
		}
	}
}
