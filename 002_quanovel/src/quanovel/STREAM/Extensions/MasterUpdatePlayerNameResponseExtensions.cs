/*
 * Byte size is a four-byte player ID followed by the player name's own size.
 */
namespace quanovel.STREAM.Extensions
{
	internal static class MasterUpdatePlayerNameResponseExtensions
	{
		public static uint Size(this MasterUpdatePlayerNameResponse myself)
		{
			uint size = 0;
			const uint SIZE_OF_PLAYER_ID = 4;
			
			//Start
			size += SIZE_OF_PLAYER_ID;
			size += myself.playerName.Size();
            
			return size;
		}
	}
}
