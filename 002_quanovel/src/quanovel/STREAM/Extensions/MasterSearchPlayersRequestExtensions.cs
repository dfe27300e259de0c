/*
 * Byte size is a two-byte count plus the Size of each of the playerNamesLen names. With none, the
 * result is 2.
 */
namespace quanovel.STREAM.Extensions
{
	internal static class MasterSearchPlayersRequestExtensions
	{
		public static uint Size(this MasterSearchPlayersRequest myself)
		{
			uint size = 0;
			
			//Start
			size += 2;//size is u16 type
            for (ushort i = 0; i < myself.playerNamesLen; i++)
            {
            	size += myself.playerNames[i].Size();
            }
            
			return size;
		}
	}
}
