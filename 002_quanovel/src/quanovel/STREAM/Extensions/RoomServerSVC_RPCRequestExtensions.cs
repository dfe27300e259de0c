/*
 * Byte size equals the data payload's own size, nothing else.
 */
namespace quanovel.STREAM.Extensions
{
	internal static class RoomServerSVC_RPCRequestExtensions
	{
		public static uint Size(this RoomServerSVC_RPCRequest myself)
		{
			uint size = 0;
			
			//Start
			size += myself.data.Size();
            
			return size;
		}
	}
}
