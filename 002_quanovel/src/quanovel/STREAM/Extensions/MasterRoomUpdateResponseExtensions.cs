/*
 * Byte size is the room info's own size plus one trailing byte.
 */
namespace quanovel.STREAM.Extensions
{
	internal static class MasterRoomUpdateResponseExtensions
	{
		public static uint Size(this MasterRoomUpdateResponse myself)
		{
			uint size = 0;
			
			//Start
			size += myself.roomInfo.Size();
			size += 1;
            
			return size;
		}
	}
}
