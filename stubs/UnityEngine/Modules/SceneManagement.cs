// Stand-in for UnityEngine.SceneManagement (Unity module). There are no scene files: the host (the start, a
// test) registers each scene of the build as a builder that creates its objects in code
// (SceneManager.RegisterScene, the stand-in's own). LoadScene, by build index or by name, takes effect at the
// start of the next frame, as in Unity: the objects of the current scene are destroyed (not those kept with
// DontDestroyOnLoad), then it is the active scene, its builder runs and sceneLoaded is raised. A
// second load asked for in the same frame replaces the first.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		public int buildIndex { get; internal set; }
		public string name { get; internal set; }
	}

	public static partial class SceneManager
	{
		sealed class SceneEntry
		{
			internal int buildIndex;
			internal string name;
			internal Action build;
		}

		static readonly List<SceneEntry> s_Scenes = new List<SceneEntry>();
		static SceneEntry s_Pending;
		static Scene s_Active;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return s_Active; }

		static SceneManager()
		{
			PlayerLoopHost.OnReset += () =>
			{
				s_Pending = null;
				s_Active = default(Scene);
			};
		}

		// Registers (or replaces) the scene at that build index.
		public static void RegisterScene(int buildIndex, string name, Action build)
		{
			s_Scenes.RemoveAll(s => s.buildIndex == buildIndex);
			s_Scenes.Add(new SceneEntry { buildIndex = buildIndex, name = name, build = build });
		}

		public static void LoadScene(int sceneBuildIndex)
		{
			Request(s_Scenes.Find(s => s.buildIndex == sceneBuildIndex), "build index " + sceneBuildIndex);
		}

		public static void LoadScene(string sceneName)
		{
			Request(s_Scenes.Find(s => s.name == sceneName), "'" + sceneName + "'");
		}

		static void Request(SceneEntry scene, string what)
		{
			if (scene == null)
			{
				Debug.LogError("Scene " + what + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			bool posted = s_Pending != null;
			s_Pending = scene;
			if (!posted)
				PlayerLoopHost.MainThreadContext.Post(_ => Load(), null);
		}

		static void Load()
		{
			SceneEntry scene = s_Pending;
			s_Pending = null;
			if (scene == null)
				return;
			PlayerLoopHost.DestroySceneObjects();
			s_Active = new Scene { buildIndex = scene.buildIndex, name = scene.name };
			scene.build();
			if (sceneLoaded != null)
				sceneLoaded(s_Active, LoadSceneMode.Single);
		}
	}
}
