// Stand-in for UnityEngine.ScriptableObject (Unity engine core): the base of data assets.
namespace UnityEngine
{
	public partial class ScriptableObject : Object
	{
	}
}
