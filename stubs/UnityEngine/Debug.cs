// Stand-in for UnityEngine.Debug (Unity engine core): the log calls, written to the console.
using System;

namespace UnityEngine
{
	public static partial class Debug
	{
		public static void Log(object message) { Write("Log", message, null); }
		public static void Log(object message, Object context) { Write("Log", message, context); }
		public static void LogFormat(string format, params object[] args) { Write("Log", string.Format(format, args), null); }
		public static void LogWarning(object message) { Write("Warning", message, null); }
		public static void LogWarning(object message, Object context) { Write("Warning", message, context); }
		public static void LogError(object message) { Write("Error", message, null); }
		public static void LogError(object message, Object context) { Write("Error", message, context); }
		public static void LogException(Exception exception) { Write("Exception", exception, null); }
		public static void LogException(Exception exception, Object context) { Write("Exception", exception, context); }

		/// <summary>
		/// Writes to standard output, prefixing the level except for plain logs; Unity sends
		/// entries to its own log and console instead.
		/// </summary>
		static void Write(string level, object message, Object context)
		{
			string text = message == null ? "Null" : message.ToString();
			string where = ReferenceEquals(context, null) ? "" : " (" + context.name + ")";
			Console.WriteLine(level == "Log" ? text + where : level + ": " + text + where);
		}
	}
}
