// Part of the Unity engine stand-in: Resources.Load, so far only for a prefab, none of which is in the tree: a
// blank asset GameObject of that name stands for it. (Added by the library's session; data files and the other
// asset types belong to the rest of the engine stand-in.)
namespace UnityEngine
{
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) != typeof(GameObject))
				return null;
			using (PlayerLoopHost.CreatingAssets())
				return (T)(Object)new GameObject(path);
		}
	}
}
