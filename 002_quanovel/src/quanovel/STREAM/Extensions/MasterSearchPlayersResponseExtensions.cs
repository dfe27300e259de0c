/*
 * Byte size is a two-byte count plus the Size of each of the playerInfoLen entries. With none, the
 * result is 2.
 */
namespace quanovel.STREAM.Extensions
{
	internal static class MasterSearchPlayersResponseExtensions
	{
		public static uint Size(this MasterSearchPlayersResponse myself)
		{
			uint size = 0;
			
			//Start
			size += 2;//size is u16 type
            for (ushort i = 0; i < myself.playerInfoLen; i++)
            {
            	size += myself.playerInfo[i].Size();
            }
            
			return size;
		}
	}
}
