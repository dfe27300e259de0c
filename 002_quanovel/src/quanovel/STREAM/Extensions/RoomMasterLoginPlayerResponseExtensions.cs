/*
 * Byte size is 26 fixed bytes plus the room info and player info sizes. The fixed bytes are player
 * ID 4, room ID 8, RPC address 4, RPC port 2 and room event port 8.
 */
namespace quanovel.STREAM.Extensions
{
	internal static class RoomMasterLoginPlayerResponseExtensions
	{
		public static uint Size(this RoomMasterLoginPlayerResponse myself)
		{
			uint size = 0;
			const uint SIZE_OF_PLAYER_ID = 4;
			const uint SIZE_OF_ROOM_ID = 8;
			const uint SIZE_OF_ADDRESS_FOR_RPC = 4;
			const uint SIZE_OF_REMOTE_PORT_FOR_RPC = 2;
			const uint SIZE_OF_REMOTE_PORT_FOR_ROOM_EVENT = 8;
            
			//Start
			size += SIZE_OF_PLAYER_ID;
			size += SIZE_OF_ROOM_ID;
			size += SIZE_OF_ADDRESS_FOR_RPC;
			size += SIZE_OF_REMOTE_PORT_FOR_RPC;
			size += SIZE_OF_REMOTE_PORT_FOR_ROOM_EVENT;
			size += myself.roomInfo.Size();
			size += myself.playerInfo.Size();
            
			return size;
		}
	}
}
