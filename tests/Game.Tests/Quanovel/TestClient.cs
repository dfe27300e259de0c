using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using AlneTec;
using PelnoTia;
using QuanovelServer;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.Tests.Quanovel
{
    /// <summary>
    /// One multiplayer client driven through NormerelNetwork. The first client is this process's own;
    /// the second runs the same steps in a copy of the library loaded into its own context (Remote),
    /// because the library keeps its client state in statics.
    /// </summary>
    public static class TestClient
    {
        static readonly List<string> s_messages = new List<string>();
        // What Stop puts back for the next tests (the online race): the library's pool and settings from before any client
        static readonly IQuanovelPrefabPool s_previousPool = NormerelNetwork.PrefabPool;
        static readonly ServerSettings s_previousSettings = QuanovelNetworkSettings.CurrentServerSettings;

        public static void Start(int resolverPort)
        {
            PlayerLoopHost.Reset();
            s_messages.Clear();
            QuanovelNetworkSettings.CurrentServerSettings = new ServerSettings { ServerPort = (ushort)resolverPort };
            NormerelNetwork.PrefabPool = new ProbePool();
            new GameObject("recorder").AddComponent<Recorder>();
        }

        public static void Stop()
        {
            NormerelNetwork.Disconnect();
            PlayerLoopHost.Reset();
            NormerelNetwork.PrefabPool = s_previousPool;
            QuanovelNetworkSettings.CurrentServerSettings = s_previousSettings;
        }

        public static void Step()
        {
            PlayerLoopHost.StepFrame();
        }

        public static string[] Messages()
        {
            return s_messages.ToArray();
        }

        public static bool Connect(string name)
        {
            NormerelNetwork.playerName = name;
            return NormerelNetwork.Connect("v1.0");
        }

        public static bool Connected()
        {
            return NormerelNetwork.isConnect && NormerelNetwork.inLobby;
        }

        public static string[] Rooms()
        {
            return NormerelNetwork.GetRoomData().Select(r => r.name + (r.open ? "" : " (closed)")).ToArray();
        }

        public static bool CreateRoom(string name, string key, object value)
        {
            return NormerelNetwork.CreateRoom(name, 4, true, true, new Hashtable { { key, value } });
        }

        public static bool JoinRoom(string name)
        {
            return NormerelNetwork.JoinRoom(name);
        }

        public static bool LeaveRoom()
        {
            return NormerelNetwork.LeaveRoom();
        }

        public static bool InRoom()
        {
            return NormerelNetwork.inRoom;
        }

        public static bool IsHost()
        {
            return NormerelNetwork.inRoom && NormerelNetwork.isHost;
        }

        /// <summary>The room's players as "id name", ordered by id.</summary>
        public static string[] Players()
        {
            return NormerelNetwork.playerList.OrderBy(p => p.ID).Select(p => p.ID + " " + p.name).ToArray();
        }

        public static object RoomParameter(string key)
        {
            return NormerelNetwork.room == null ? null : NormerelNetwork.room.customParameters[key];
        }

        public static bool RoomOpen()
        {
            return NormerelNetwork.room.open;
        }

        public static void SetRoom(string key, object value, bool open)
        {
            NormerelNetwork.room.SetCustomParameters(new Hashtable { { key, value } });
            NormerelNetwork.room.open = open;
        }

        /// <summary>Instantiates a probe; "probe/Unreliable" and the like is one whose view has that synchronization.</summary>
        public static int SpawnProbe(string prefab = "probe")
        {
            return NormerelNetwork.Instantiate(prefab, Vector3.zero, Quaternion.identity, 0, new object[] { 1, "probe" }, false).GetComponent<NormerelView>().viewID;
        }

        public static void MoveProbe(int viewId, float x, float y)
        {
            NormerelView.Find(viewId).transform.position = new Vector3(x, y, 0f);
        }

        /// <summary>The position of that view's object as "x,y", or null while there is no such view.</summary>
        public static string ProbePosition(int viewId)
        {
            NormerelView view = NormerelView.Find(viewId);
            return view == null ? null : view.transform.position.x + "," + view.transform.position.y;
        }

        /// <summary>Destroys that view's object here only, as a scene change does.</summary>
        public static void DropProbe(int viewId)
        {
            UnityEngine.Object.Destroy(NormerelView.Find(viewId).gameObject);
        }

        /// <summary>The prefab that view's object was made from, or null while there is no such view.</summary>
        public static string ProbePrefab(int viewId)
        {
            NormerelView view = NormerelView.Find(viewId);
            return view == null ? null : view.gameObject.name;
        }

        /// <summary>Loads an empty scene at that build index (at the next frame).</summary>
        public static void LoadScene(int buildIndex)
        {
            SceneManager.RegisterScene(buildIndex, "scene" + buildIndex, () => { });
            SceneManager.LoadScene(buildIndex);
        }

        public static void CallProbe(int viewId, int number, string text, float x, float y, float z)
        {
            NormerelView.Find(viewId).RPC("Hit", NormerelTargets.All, number, text, new Vector3(x, y, z));
        }

        /// <summary>The calls the probe of that view ran, or null while there is no such view.</summary>
        public static string[] ProbeCalls(int viewId)
        {
            NormerelView view = NormerelView.Find(viewId);
            return view == null ? null : view.GetComponent<Probe>().calls.ToArray();
        }

        public sealed class Recorder : UnityEngine.MonoBehaviour
        {
            void OnJoinedLobby() { s_messages.Add("OnJoinedLobby"); }
            void OnJoinedRoom() { s_messages.Add("OnJoinedRoom"); }
            void OnJoinRoomFailed(object[] codeAndMsg) { s_messages.Add("OnJoinRoomFailed " + codeAndMsg[0]); }
            void OnConnectionFail(DisconnectCause cause) { s_messages.Add("OnConnectionFail " + cause); }
            void OnHostChanged(NormerelPlayer host) { s_messages.Add("OnHostChanged " + host.ID); }
        }

        public sealed class Probe : PelnoTia.MonoBehaviour
        {
            public readonly List<string> calls = new List<string>();

            [QuanovelRPC]
            void Hit(int number, string text, Vector3 where)
            {
                calls.Add(number + " " + text + " " + where.x + "," + where.y + "," + where.z);
            }
        }

        sealed class ProbePool : IQuanovelPrefabPool
        {
            public GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation)
            {
                GameObject go = new GameObject(prefabId);
                go.transform.position = position;
                go.AddComponent<Probe>();
                if (prefabId.StartsWith("probe/"))
                {
                    go.AddComponent<NormerelView>().synchronization = (ViewSynchronization)Enum.Parse(typeof(ViewSynchronization), prefabId.Substring(6));
                }
                return go;
            }

            public void Destroy(GameObject gameObject)
            {
                UnityEngine.Object.Destroy(gameObject);
            }
        }
    }

    /// <summary>The second client: TestClient in a copy of this assembly and the library, loaded once for all tests.</summary>
    public sealed class Remote
    {
        static readonly Lazy<Type> s_client = new Lazy<Type>(() =>
        {
            string location = typeof(TestClient).Assembly.Location;
            IsolatedLoadContext context = new IsolatedLoadContext(Path.GetDirectoryName(location), Path.GetFileNameWithoutExtension(location), "Quanovel", "Mrs", "UnityEngine");
            return context.LoadFromAssemblyPath(location).GetType(typeof(TestClient).FullName);
        });

        public object Call(string method, params object[] args)
        {
            return s_client.Value.GetMethod(method).Invoke(null, args);
        }

        public T Call<T>(string method, params object[] args)
        {
            return (T)Call(method, args);
        }
    }
}
