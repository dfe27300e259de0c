/*
 * Byte size is a two-byte count plus the Size of each of the playerParametersLen player
 * parameters. With none, the result is 2.
 */
namespace quanovel.STREAM.Extensions
{
	internal static class MasterRoomUpdatePlayerParametersRequestExtensions
	{
		public static uint Size(this MasterRoomUpdatePlayerParametersRequest myself)
		{
			uint size = 0;
			
			//Start
			size += 2;//size is u16 type
            for (ushort i = 0; i < myself.playerParametersLen; i++)
            {
            	size += myself.playerParameters[i].Size();
            }
            
			return size;
		}
	}
}
