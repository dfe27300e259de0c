/*
 * Byte size sums the prefab name, position and rotation sizes, each computed by its own Size.
 */
namespace quanovel.STREAM.Extensions
{
	internal static class RoomServerSVC_InstantiateSceneObjectRequestExtensions
	{
		public static uint Size(this RoomServerSVC_InstantiateSceneObjectRequest myself)
		{
			uint size = 0;
			
			//Start
			size += myself.prefabName.Size();
			size += myself.position.Size();
			size += myself.rotation.Size();
            
			return size;
		}
	}
}
