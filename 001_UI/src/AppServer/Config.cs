using System;
using UnityEngine;

namespace AppServer
{
	/// <summary>
	/// The app-server client's identity handed to BBCommon.Initialize: the app version (sent with every request),
	/// the auth type and the device face type; isAtFirst is the first-launch flag. urlBase is the app server's
	/// address (BBCommon.URLBase): the APPSERVER_URL environment variable read at start, else the app server
	/// stand-in on this machine; the start and tests point it at their server. ResetToDefault leaves it.
	/// </summary>
	public static class Config
	{
		public static string appVersion;
		public static string userType;
		public static string appFaceTypeID;
		public static bool isAtFirst;
		public static string urlBase = Environment.GetEnvironmentVariable("APPSERVER_URL") ?? "http://127.0.0.1:8790";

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
