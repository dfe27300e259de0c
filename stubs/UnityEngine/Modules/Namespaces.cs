// Stand-in for UnityEngine.U2D and UnityEngine.Serialization (Unity modules): the game imports both and uses
// nothing from them; C# needs one type in a namespace for it to exist, so each holds its best-known one.
using System;

namespace UnityEngine.U2D
{
	public partial class SpriteAtlas : Object
	{
	}
}

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public partial class FormerlySerializedAsAttribute : Attribute
	{
		public FormerlySerializedAsAttribute(string oldName)
		{
		}
	}
}
