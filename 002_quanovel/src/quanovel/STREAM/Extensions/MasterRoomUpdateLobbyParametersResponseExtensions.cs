/*
 * Byte size is a two-byte count plus the Size of each of the lobbyParametersLen lobby parameters.
 * With none, the result is 2.
 */
namespace quanovel.STREAM.Extensions
{
	internal static class MasterRoomUpdateLobbyParametersResponseExtensions
	{
		public static uint Size(this MasterRoomUpdateLobbyParametersResponse myself)
		{
			uint size = 0;
			
			//Start
			size += 2;//size is u16 type
            for (ushort i = 0; i < myself.lobbyParametersLen; i++)
            {
            	size += myself.lobbyParameters[i].Size();
            }
            
			return size;
		}
	}
}
