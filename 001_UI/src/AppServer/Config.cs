using UnityEngine;

namespace AppServer
{
	/// <summary>
	/// The app-server client's identity handed to BBCommon.Initialize: the app version (sent with every request),
	/// the auth type and the device face type; isAtFirst is the first-launch flag.
	/// </summary>
	public static class Config
	{
		public static string appVersion;
		public static string userType;
		public static string appFaceTypeID;
		public static bool isAtFirst;

		static Config()
		{
			ResetToDefault();
		}

		public static void ResetToDefault()
		{
			appVersion = Application.version;
			userType = string.Empty;
			appFaceTypeID = string.Empty;
			isAtFirst = true;
		}
	}
}
