// Stand-in of the Unity player: the start of the game outside Unity. It starts the stand-in servers the game
// needs on loopback (the app server, the multiplayer servers) and points the settings at them, unless a setting
// names a server already running (APPSERVER_URL for the app server, QUANOVEL_SERVER=host:port for the
// multiplayer servers: several players then meet on the same servers); registers the build's scenes (each one a
// builder that builds the scene's layouts and its main component and fills what the scene file would have set,
// see ScenePlaceholders), loads the first scene (1, or the one asked for, as the editor plays the open scene) and
// runs frames in real time (60 a second) until the given count, Ctrl+C or Application.Quit, applying the touch
// screen's commands between frames (TouchScreen). Debug output goes to the console; an exception in a callback
// is logged and the frame goes on (PlayerLoopHost). At the end its servers stop and PlayerPrefs are saved; the
// app server's users are kept in a file beside the PlayerPrefs file, so that the next run logs the saved player in.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using AppServerStandIn;
using QuanovelServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

namespace PlayerStandIn
{
	public sealed class UnityPlayer : IDisposable
	{
		const int FirstScene = 1;

		// The build's scenes: index, name (the debug harness loads scenes by name) and the main component.
		// Scene 0, the title, has no component of its own: the hub's Start runs the title sequence, so a load of
		// scene 0 builds the hub as scene 1 does.
		internal static readonly (int index, string name, Type main)[] Scenes =
		{
			(0, "scn_boot", typeof(PlayerSceneMainNew)),
			(1, "scn_main", typeof(PlayerSceneMainNew)),
			(2, "GameScene", typeof(GameSceneMain)),
			(3, "GameEntryScene", typeof(GameEntrySceneMainNew)),
			(4, "scn_test", typeof(scn_debug)),
			(5, "DebugSettings", typeof(DebugSettingsMain)),
			(6, "OptionScene", typeof(OptionSceneMain)),
			(7, "TutorialScene", typeof(GameSceneMain_Tutorial)),
		};

		// A test's own settings on a scene's objects, made once the scene is built and before it wakes (as a
		// scene's inspector values): the scene's index and its main component.
		internal static Action<int, Component> BeforeWake;

		readonly StandInAppServer m_AppServer = new StandInAppServer();
		readonly InProcessServer m_Servers;
		readonly string m_AppServerState;
		bool m_Quit;

		// The settings naming servers already running, which the player then uses instead of its own.
		public const string AppServerSetting = "APPSERVER_URL";
		public const string MultiplayerServerSetting = "QUANOVEL_SERVER";
		// Its own app server runs (none is named).
		readonly bool m_OwnAppServer;

		UnityPlayer(int firstScene, string url)
		{
			PlayerLoopHost.Reset();
			Application.absoluteURL = url;
			string appServer = Environment.GetEnvironmentVariable(AppServerSetting);
			m_OwnAppServer = string.IsNullOrEmpty(appServer);
			if (m_OwnAppServer)
			{
				m_AppServerState = Path.ChangeExtension(PlayerPrefs.FilePath, ".appserver.json");
				m_AppServer.LoadState(m_AppServerState);
				m_AppServer.Start();
				AppServer.Config.urlBase = m_AppServer.BaseUrl;
			}
			else
				AppServer.Config.urlBase = appServer;
			string multiplayer = Environment.GetEnvironmentVariable(MultiplayerServerSetting);
			PelnoTia.ServerSettings settings = PelnoTia.QuanovelNetworkSettings.CurrentServerSettings;
			if (string.IsNullOrEmpty(multiplayer))
			{
				m_Servers = InProcessServer.Start("127.0.0.1", 0);
				settings.ServerAddress = "127.0.0.1";
				settings.ServerPort = (ushort)m_Servers.ResolverPort;
			}
			else
			{
				int colon = multiplayer.LastIndexOf(':');
				ushort port;
				if (colon <= 0 || !ushort.TryParse(multiplayer.Substring(colon + 1), out port))
					throw new ArgumentException(MultiplayerServerSetting + " is host:port, not " + multiplayer);
				settings.ServerAddress = multiplayer.Substring(0, colon);
				settings.ServerPort = port;
			}
			Debug.Log("Player: app server " + (m_OwnAppServer ? "stand-in " : "") + "at " + AppServer.Config.urlBase
				+ ", multiplayer servers " + (m_Servers != null ? "stand-in " : "") + "at " + settings.ServerAddress + ":" + settings.ServerPort
				+ ", PlayerPrefs in " + PlayerPrefs.FilePath);
			RegisterScenes();
			Application.quitting += OnQuit;
			SceneManager.LoadScene(firstScene);
		}

		// Starts with scene 1, or the scene of that build index; opened through the link given, if any.
		public static UnityPlayer Start(int firstScene = FirstScene, string url = "")
		{
			return new UnityPlayer(firstScene, url);
		}

		// The build index of a scene given by index or by name; false when the build has no such scene.
		public static bool FindScene(string indexOrName, out int index)
		{
			foreach (var scene in Scenes)
			{
				if (scene.name == indexOrName || scene.index.ToString(System.Globalization.CultureInfo.InvariantCulture) == indexOrName)
				{
					index = scene.index;
					return true;
				}
			}
			index = -1;
			return false;
		}

		// The build's scenes in the scene manager, each built from its layout and placeholders (a test loads them
		// with SceneManager.LoadScene, without the servers).
		internal static void RegisterScenes()
		{
			foreach (var scene in Scenes)
				SceneManager.RegisterScene(scene.index, scene.name, () => Build(scene.index, scene.name, scene.main));
		}

		// The scene's layout (Scenes/<name>, where there is one), then its main component and what the scene
		// would have set; the objects wake with the placeholders' root first, then the layout's roots in order.
		static void Build(int index, string name, Type main)
		{
			Debug.Log("Player: scene " + index + " (" + main.Name + ")");
			List<GameObject> scene = LayoutBuilder.BuildScene("Scenes/" + name);
			GameObject root = new GameObject(main.Name);
			root.SetActive(false);
			Component mainComponent = new ScenePlaceholders(root.transform, scene).AddMain(main);
			if (BeforeWake != null)
				BeforeWake(index, mainComponent);
			root.SetActive(true);
			foreach (GameObject go in scene)
				go.SetActive(true);
		}

		void OnQuit()
		{
			m_Quit = true;
		}

		// Runs frames (all of them when frames is 0 or less) until cancelled or the game quits, applying the touch
		// screen's commands (if any) after each frame, on what it has shown; the count run.
		public int Run(int frames, CancellationToken cancel, TouchScreen touchScreen = null)
		{
			Stopwatch clock = Stopwatch.StartNew();
			int done = 0;
			while ((frames <= 0 || done < frames) && !cancel.IsCancellationRequested && !m_Quit)
			{
				PlayerLoopHost.StepFrame(PlayerLoopHost.DefaultDeltaTime);
				if (touchScreen != null)
					touchScreen.Apply();
				done++;
				int wait = (int)(done * 1000 * PlayerLoopHost.DefaultDeltaTime - clock.ElapsedMilliseconds);
				Thread.Sleep(Math.Max(wait, 1));
			}
			Debug.Log("Player: stopped after " + done + " frames");
			return done;
		}

		public void Dispose()
		{
			Application.quitting -= OnQuit;
			if (m_Servers != null)
				m_Servers.Dispose();
			m_AppServer.Stop();
			PlayerPrefs.Save();
			if (m_OwnAppServer)
				m_AppServer.SaveState(m_AppServerState);
		}
	}
}
