/*
 * Byte size is fixed at four bytes, the view ID being the only field.
 */
namespace quanovel.STREAM.Extensions
{
	internal static class RoomServerSVC_DestroySceneObjectRequestExtensions
	{
		public static uint Size(this RoomServerSVC_DestroySceneObjectRequest myself)
		{
			uint size = 0;
			const uint SIZE_OF_VIEW_ID = 4;
            
			//Start
			size += SIZE_OF_VIEW_ID;
            
			return size;
		}
	}
}
