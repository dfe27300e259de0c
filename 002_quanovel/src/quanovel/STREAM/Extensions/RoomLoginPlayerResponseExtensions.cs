/*
 * Byte size adds 16 fixed bytes to the room info's size. These are a four-byte player ID, eight
 * bytes for the room event port and a four-byte connect ID.
 */
namespace quanovel.STREAM.Extensions
{
	internal static class RoomLoginPlayerResponseExtensions
	{
		public static uint Size(this RoomLoginPlayerResponse myself)
		{
			uint size = 0;
			const uint SIZE_OF_PLAYER_ID = 4;
			const uint SIZE_OF_REMOTE_PORT_FOR_ROOM_EVENT = 8;
			const uint SIZE_OF_CONNECT_ID = 4;
            
			//Start
			size += SIZE_OF_PLAYER_ID;
			size += SIZE_OF_REMOTE_PORT_FOR_ROOM_EVENT;
			size += myself.roomInfo.Size();
			size += SIZE_OF_CONNECT_ID;
            
			return size;
		}
	}
}
