// Stand-in for UnityEngine.UnityException (Unity engine core): the engine's exception type.
using System;

namespace UnityEngine
{
	[Serializable]
	public partial class UnityException : Exception
	{
		public UnityException() : base("A Unity Runtime error occurred!") { }
		public UnityException(string message) : base(message) { }
		public UnityException(string message, Exception innerException) : base(message, innerException) { }
	}
}
