/*
 * Byte size is a two-byte count plus the Size of each of the roomParametersLen room parameters.
 * With none, the result is 2.
 */
namespace quanovel.STREAM.Extensions
{
	internal static class MasterRoomUpdateRoomParametersResponseExtensions
	{
		public static uint Size(this MasterRoomUpdateRoomParametersResponse myself)
		{
			uint size = 0;
			
			//Start
			size += 2;//size is u16 type
            for (ushort i = 0; i < myself.roomParametersLen; i++)
            {
            	size += myself.roomParameters[i].Size();
            }
            
			return size;
		}
	}
}
