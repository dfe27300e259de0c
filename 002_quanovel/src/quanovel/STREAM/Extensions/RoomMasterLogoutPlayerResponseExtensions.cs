/*
 * Byte size is ten fixed bytes, an eight-byte room ID and a two-byte field, plus the room info and
 * player info sizes.
 */
namespace quanovel.STREAM.Extensions
{
	internal static class RoomMasterLogoutPlayerResponseExtensions
	{
		public static uint Size(this RoomMasterLogoutPlayerResponse myself)
		{
			uint size = 0;
			const uint SIZE_OF_ROOM_ID = 8;
            
			//Start
			size += SIZE_OF_ROOM_ID;
			size += 2;//size is u16 type
			size += myself.roomInfo.Size();
			size += myself.playerInfo.Size();
            
			return size;
		}
	}
}
