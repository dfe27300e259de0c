/*
 * Byte size equals the player name's own size, with no other fields.
 */
namespace quanovel.STREAM.Extensions
{
	internal static class MasterUpdatePlayerNameRequestExtensions
	{
		public static uint Size(this MasterUpdatePlayerNameRequest myself)
		{
			uint size = 0;
			
			//Start
			size += myself.playerName.Size();
            
			return size;
		}
	}
}
