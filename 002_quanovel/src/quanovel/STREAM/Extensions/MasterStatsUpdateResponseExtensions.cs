/*
 * Byte size equals the stats info's own size, with nothing added around it.
 */
namespace quanovel.STREAM.Extensions
{
	internal static class MasterStatsUpdateResponseExtensions
	{
		public static uint Size(this MasterStatsUpdateResponse myself)
		{
			uint size = 0;
			
			//Start
			size += myself.statsInfo.Size();
            
			return size;
		}
	}
}
