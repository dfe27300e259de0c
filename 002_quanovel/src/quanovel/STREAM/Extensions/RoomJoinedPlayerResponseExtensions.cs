/*
 * Byte size is the room info's size plus the player info's size, nothing more.
 */
namespace quanovel.STREAM.Extensions
{
	internal static class RoomJoinedPlayerResponseExtensions
	{
		public static uint Size(this RoomJoinedPlayerResponse myself)
		{
			uint size = 0;
            
			//Start
			size += myself.roomInfo.Size();
			size += myself.playerInfo.Size();
            
			return size;
		}
	}
}
