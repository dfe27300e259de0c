// Stand-in of the Unity player: the start of the game outside Unity. It starts the stand-in servers the game
// needs on loopback (the app server, the multiplayer servers) and points the settings at them, registers the
// build's scenes (each one a builder that makes the scene's main component and fills what the scene file would
// have set, see ScenePlaceholders), loads the first scene and runs frames in real time (60 a second) until the
// given count, Ctrl+C or Application.Quit. Debug output goes to the console; an exception in a callback is
// logged and the frame goes on (PlayerLoopHost). At the end the servers stop and PlayerPrefs are saved; the app
// server's users are kept in a file beside the PlayerPrefs file, so that the next run logs the saved player in.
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

		UnityPlayer()
		{
			PlayerLoopHost.Reset();
			m_AppServerState = Path.ChangeExtension(PlayerPrefs.FilePath, ".appserver.json");
			m_AppServer.LoadState(m_AppServerState);
			m_AppServer.Start();
			AppServer.Config.urlBase = m_AppServer.BaseUrl;
			m_Servers = InProcessServer.Start("127.0.0.1", 0);
			PelnoTia.QuanovelNetworkSettings.CurrentServerSettings.ServerAddress = "127.0.0.1";
			PelnoTia.QuanovelNetworkSettings.CurrentServerSettings.ServerPort = (ushort)m_Servers.ResolverPort;
			Debug.Log("Player: app server stand-in at " + m_AppServer.BaseUrl + ", multiplayer servers at 127.0.0.1:" + m_Servers.ResolverPort
				+ ", PlayerPrefs in " + PlayerPrefs.FilePath);
			RegisterScenes();
			Application.quitting += OnQuit;
			SceneManager.LoadScene(FirstScene);
		}

		public static UnityPlayer Start()
		{
			return new UnityPlayer();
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

		// Runs frames (all of them when frames is 0 or less) until cancelled or the game quits; the count run.
		public int Run(int frames, CancellationToken cancel)
		{
			Stopwatch clock = Stopwatch.StartNew();
			int done = 0;
			while ((frames <= 0 || done < frames) && !cancel.IsCancellationRequested && !m_Quit)
			{
				PlayerLoopHost.StepFrame(PlayerLoopHost.DefaultDeltaTime);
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
			m_Servers.Dispose();
			m_AppServer.Stop();
			PlayerPrefs.Save();
			m_AppServer.SaveState(m_AppServerState);
		}
	}
}
