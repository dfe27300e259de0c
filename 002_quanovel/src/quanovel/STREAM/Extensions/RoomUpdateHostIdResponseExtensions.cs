/*
 * Byte size is fixed at four bytes: the new host player ID alone.
 */
namespace quanovel.STREAM.Extensions
{
	internal static class RoomUpdateHostIdResponseExtensions
	{
		public static uint Size(this RoomUpdateHostIdResponse myself)
		{
			uint size = 0;
			const uint SIZE_OF_NEW_HOST_PLAYER_ID = 4;
            
			//Start
			size += SIZE_OF_NEW_HOST_PLAYER_ID;
            
			return size;
		}
	}
}
