// Stand-in for UnityEngine.Application, SystemInfo, Screen, Input, Handheld and their enums (Unity engine
// core): the player's platform facts, answered for this machine. Some can be set by the host or a test (the
// stand-in's own setters, back to their defaults at PlayerLoopHost.Reset): Application.systemLanguage (by
// default Japanese where the user's culture is Japanese, else English), Application.platform, the link the app
// was opened through (Application.absoluteURL, empty when it was started directly), Screen's size
// (Screen.SetResolution), the touches (Input.SetTouches) and a key press (Input.PressKey, down for the next
// Update only). The network is always reachable; OpenURL only logs; Quit logs and raises Application.quitting.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	// Numbered as in the engine: the numbers are saved (UserData.iLang).
	public enum SystemLanguage
	{
		Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
		Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
		Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22,
		Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29,
		Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36,
		Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41,
		Unknown = 42, Hugarian = 18,
	}

	public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, Android = 11, LinuxPlayer = 13 }

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

	public enum KeyCode { Escape = 27 }

	public sealed partial class Application
	{
		static SystemLanguage? s_SystemLanguage;
		static RuntimePlatform? s_Platform;

		static Application()
		{
			PlayerLoopHost.OnReset += () =>
			{
				s_SystemLanguage = null;
				s_Platform = null;
				absoluteURL = "";
			};
		}

		public static event Action quitting;

		public static SystemLanguage systemLanguage
		{
			get { return s_SystemLanguage ?? (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ja" ? SystemLanguage.Japanese : SystemLanguage.English); }
			set { s_SystemLanguage = value; }
		}

		public static RuntimePlatform platform
		{
			get
			{
				if (s_Platform.HasValue)
					return s_Platform.Value;
				if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
					return RuntimePlatform.WindowsPlayer;
				return RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
			}
			set { s_Platform = value; }
		}

		public static string absoluteURL { get; set; } = "";

		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		public static string version { get { return "1.0"; } }

		public static string temporaryCachePath
		{
			get
			{
				string path = Path.Combine(Path.GetTempPath(), "unity-standin");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Action handlers = quitting;
			if (handlers != null)
				handlers();
		}
	}

	public sealed partial class SystemInfo
	{
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
		public static string deviceModel { get { return "PC"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static DeviceType deviceType { get { return DeviceType.Desktop; } }
		public static string processorType { get { return RuntimeInformation.ProcessArchitecture + " (" + Environment.ProcessorCount + " cores)"; } }
		// Megabytes.
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
		public static bool supportsVibration { get { return false; } }

		// Stable for this machine and user.
		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}
	}

	public sealed partial class Screen
	{
		const int DefaultWidth = 1920, DefaultHeight = 1080;

		static Screen()
		{
			PlayerLoopHost.OnReset += () => SetResolution(DefaultWidth, DefaultHeight, true);
		}

		public static int width { get; private set; } = DefaultWidth;
		public static int height { get; private set; } = DefaultHeight;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public partial struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
	}

	public sealed partial class Input
	{
		static Touch[] s_Touches = new Touch[0];
		static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();

		static Input()
		{
			PlayerLoopHost.OnUpdate += s_KeysDown.Clear;
			PlayerLoopHost.OnReset += () =>
			{
				s_Touches = new Touch[0];
				s_KeysDown.Clear();
			};
		}

		// The stand-in's own: the fingers now on the screen, at these screen positions (none by default).
		public static void SetTouches(params Vector2[] positions)
		{
			s_Touches = new Touch[positions.Length];
			for (int i = 0; i < positions.Length; i++)
				s_Touches[i] = new Touch { fingerId = i, position = positions[i] };
		}

		// The stand-in's own: the key goes down, seen by GetKeyDown until the next frame's Update has run.
		public static void PressKey(KeyCode key) { s_KeysDown.Add(key); }

		public static int touchCount { get { return s_Touches.Length; } }

		public static Touch GetTouch(int index) { return s_Touches[index]; }

		public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
	}

	public sealed partial class Handheld
	{
		// No device to shake.
		public static void Vibrate()
		{
		}
	}
}
