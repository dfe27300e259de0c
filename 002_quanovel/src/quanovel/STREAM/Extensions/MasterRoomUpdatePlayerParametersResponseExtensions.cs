/*
 * Byte size is a four-byte leading field, a two-byte count and the Size of each of the
 * playerParametersLen parameters. With none, the result is 6.
 */
namespace quanovel.STREAM.Extensions
{
	internal static class MasterRoomUpdatePlayerParametersResponseExtensions
	{
		public static uint Size(this MasterRoomUpdatePlayerParametersResponse myself)
		{
			uint size = 0;
			
			//Start
			size += 4;
			size += 2;//size is u16 type
            for (ushort i = 0; i < myself.playerParametersLen; i++)
            {
            	size += myself.playerParameters[i].Size();
            }
            
			return size;
		}
	}
}
