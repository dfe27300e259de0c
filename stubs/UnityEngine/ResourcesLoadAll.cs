// Part of the Unity engine stand-in for UnityEngine.Resources: LoadAll, every asset of a type under a path (the
// game asks it for the sprites of an atlas or a folder). Only data files are here; art is not, so no sprite,
// texture or other art asset is found under any path.
namespace UnityEngine
{
	public static partial class Resources
	{
		public static T[] LoadAll<T>(string path) where T : Object
		{
			return new T[0];
		}
	}
}
