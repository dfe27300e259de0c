/*
 * Gives the byte size of this response, which is a fixed single byte.
 */
namespace quanovel.STREAM.Extensions
{
	internal static class MasterRoomUpdateIsOpenResponseExtensions
	{
		public static uint Size(this MasterRoomUpdateIsOpenResponse myself)
		{
			uint size = 0;
			
			//Start
			size += 1;
            
			return size;
		}
	}
}
