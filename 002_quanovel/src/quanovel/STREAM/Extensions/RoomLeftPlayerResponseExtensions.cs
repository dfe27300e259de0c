/*
 * Byte size is the room info's size plus the player info's size, nothing more.
 */
namespace quanovel.STREAM.Extensions
{
	internal static class RoomLeftPlayerResponseExtensions
	{
		public static uint Size(this RoomLeftPlayerResponse myself)
		{
			uint size = 0;
            
			//Start
			size += myself.roomInfo.Size();
			size += myself.playerInfo.Size();
            
			return size;
		}
	}
}
