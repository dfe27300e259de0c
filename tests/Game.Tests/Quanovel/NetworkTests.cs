/*
 * Starts the servers in process, then points two clients at the resolver port: TestClient in this
 * process and a Remote one reached by method name through Call. Neither client does anything
 * between calls, so each test advances them with RunUntil, which steps both by one frame per round
 * until a condition holds. Dispose stops both clients before the servers go down.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using QuanovelServer;
using Xunit;

namespace Game.Tests.Quanovel
{
    /// <summary>
    /// The library against the stand-in servers over loopback TCP: the first client is this
    /// process's NormerelNetwork, the second a Remote one.
    /// </summary>
    public sealed partial class NetworkTests : IDisposable
    {
        /// <summary>
        /// Start with no arguments picks the port, and the clients read it from ResolverPort.
        /// </summary>
        readonly InProcessServer m_server = InProcessServer.Start();
        readonly Remote m_second = new Remote();

        public NetworkTests()
        {
            // Only the resolver port is given here; each test connects later with its own player
            // name.
            TestClient.Start(m_server.ResolverPort);
            m_second.Call("Start", m_server.ResolverPort);
        }

        public void Dispose()
        {
            // The clients stop before the server is disposed, so they are not left talking to a
            // closed server.
            TestClient.Stop();
            m_second.Call("Stop");
            m_server.Dispose();
        }

        /// <summary>Steps both clients' frames until the condition holds (at most about 10 s).</summary>
        bool RunUntil(Func<bool> condition)
        {
            // At most 5000 rounds with a 2 ms sleep gives the roughly 10 s limit. The condition is
            // checked after every pair of steps, and the method returns false if it never holds.
            for (int frame = 0; frame < 5000; frame++)
            {
                TestClient.Step();
                m_second.Call("Step");
                if (condition())
                {
                    return true;
                }
                Thread.Sleep(2);
            }
            return false;
        }

        void ConnectBoth()
        {
            Assert.True(TestClient.Connect("alice"));
            Assert.True(m_second.Call<bool>("Connect", "bob"));
            // Connect only starts the connection, and the connection is complete only after
            // stepping.
            Assert.True(RunUntil(() => TestClient.Connected() && m_second.Call<bool>("Connected")));
        }

        /// <summary>alice creates "room1" (as host) and bob joins it.</summary>
        void BothInRoom()
        {
            ConnectBoth();
            Assert.True(TestClient.CreateRoom("room1", "t", 30));
            // bob joins only after alice is in the room and "room1" appears in his list.
            Assert.True(RunUntil(() => TestClient.InRoom() && m_second.Call<string[]>("Rooms").Contains("room1")));
            Assert.True(m_second.Call<bool>("JoinRoom", "room1"));
            Assert.True(RunUntil(() => TestClient.Players().Length == 2 && m_second.Call<string[]>("Players").Length == 2));
        }

        [Fact]
        public void ConnectGoesThroughResolverProxyAndMasterIntoTheLobby()
        {
            Assert.True(TestClient.Connect("alice"));

            Assert.True(RunUntil(TestClient.Connected));
            Assert.Contains("OnJoinedLobby", TestClient.Messages());
        }

        [Fact]
        public void ConnectToAClosedPortEndsInConnectionFail()
        {
            // Takes a free loopback port and stops the listener, so nothing listens there when the
            // client connects.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // Restarting TestClient points it at that closed port instead of the constructor's
            // resolver port.
            TestClient.Start(closedPort);

            // Connect still returns true; the failure only arrives later as an OnConnectionFail
            // message.
            Assert.True(TestClient.Connect("alice"));

            Assert.True(RunUntil(() => TestClient.Messages().Any(m => m.StartsWith("OnConnectionFail"))));
            Assert.False(TestClient.Connected());
        }

        [Fact]
        public void CreatedRoomIsListedJoinedAndSeenWithTwoPlayersByBoth()
        {
            BothInRoom();

            // Players are listed as "number name" in join order, with alice as 1 because she
            // created the room.
            string[] expected = { "1 alice", "2 bob" };
            Assert.Equal(expected, TestClient.Players());
            Assert.Equal(expected, m_second.Call<string[]>("Players"));
            // The value 30 that CreateRoom set for "t" reaches the joining client as a room
            // parameter.
            Assert.Equal(30, m_second.Call("RoomParameter", "t"));
            Assert.True(TestClient.IsHost());
            Assert.False(m_second.Call<bool>("IsHost"));
        }

        [Fact]
        public void RpcRunsTheQuanovelRpcMethodOnTheOtherClientOnceACall()
        {
            ConnectBoth();
            Assert.True(TestClient.CreateRoom("room1", "t", 30));
            Assert.True(RunUntil(() => TestClient.InRoom() && m_second.Call<string[]>("Rooms").Contains("room1")));
            // The probe exists before bob joins, so his copy has to come from alice sending it
            // when he comes in.
            int viewId = TestClient.SpawnProbe();
            Assert.True(m_second.Call<bool>("JoinRoom", "room1"));
            // The probe was made before bob came in: alice sends it to him when he joins.
            Assert.True(RunUntil(() => m_second.Call("ProbeCalls", viewId) != null));

            // Three calls in one frame, two of which fit a frame's limit: the third follows a frame later.
            PelnoTia.QuanovelNetworkSettings.CurrentServerSettings.RpcSendLimitBytesPerFrame = 200;
            for (int n = 1; n <= 3; n++)
            {
                TestClient.CallProbe(viewId, n, "call", 1f, 2.5f, -3f);
            }
            // After at least three calls arrive, 30 more frames let any duplicate arrive before
            // the count is checked exactly.
            Assert.True(RunUntil(() => m_second.Call<string[]>("ProbeCalls", viewId).Length >= 3));
            for (int i = 0; i < 30; i++)
            {
                TestClient.Step();
                m_second.Call("Step");
            }

            string[] expected = { "1 call 1,2.5,-3", "2 call 1,2.5,-3", "3 call 1,2.5,-3" };
            Assert.Equal(expected, m_second.Call<string[]>("ProbeCalls", viewId));
            // alice's own probe lists the same three calls in the same order.
            Assert.Equal(expected, TestClient.ProbeCalls(viewId));
        }

        [Fact]
        public void RoomParameterAndOpenChangesReachBothClients()
        {
            BothInRoom();

            // bob, who is not the host, sets "rc" to 5 and closes the room in one call.
            m_second.Call("SetRoom", "rc", 5, false);

            // RoomParameter returns object, so Equals compares the boxed value with 5.
            Assert.True(RunUntil(() => Equals(TestClient.RoomParameter("rc"), 5) && Equals(m_second.Call("RoomParameter", "rc"), 5)
                && !TestClient.RoomOpen() && !m_second.Call<bool>("RoomOpen")));
            // Setting "rc" leaves the earlier "t" parameter unchanged.
            Assert.Equal(30, TestClient.RoomParameter("t"));
            Assert.True(RunUntil(() => m_second.Call<string[]>("Rooms").Contains("room1 (closed)")));
        }

        [Fact]
        public void WhenTheHostLeavesTheOtherPlayerBecomesHost()
        {
            BothInRoom();

            Assert.True(TestClient.LeaveRoom());

            // Once alice leaves, bob becomes host and keeps his number 2.
            Assert.True(RunUntil(() => !TestClient.InRoom() && m_second.Call<bool>("IsHost")));
            Assert.Equal(new[] { "2 bob" }, m_second.Call<string[]>("Players"));
            Assert.Contains("OnHostChanged 2", m_second.Call<string[]>("Messages"));
        }

        [Fact]
        public void JoiningARoomThatDoesNotExistTakesTheFailureCallback()
        {
            Assert.True(TestClient.Connect("alice"));
            Assert.True(RunUntil(TestClient.Connected));

            // JoinRoom returns true when the request is sent; the failure arrives later as a
            // callback carrying -3017.
            Assert.True(TestClient.JoinRoom("nowhere"));

            Assert.True(RunUntil(() => TestClient.Messages().Contains("OnJoinRoomFailed -3017")));
            Assert.False(TestClient.InRoom());
        }

        [Fact]
        public void AnObjectMadeAfterAnotherWasDroppedHereOnlyReachesTheOtherClient()
        {
            BothInRoom();
            int first = TestClient.SpawnProbe();
            Assert.True(RunUntil(() => m_second.Call("ProbePrefab", first) != null));

            // A scene change drops alice's object without a network destroy: bob still holds his copy of it.
            TestClient.DropProbe(first);
            // One step after the drop, so the drop is handled before the next probe is made.
            TestClient.Step();
            int second = TestClient.SpawnProbe("probe/Off");

            Assert.True(RunUntil(() => m_second.Call<string>("ProbePrefab", second) == "probe/Off"));
            // bob still holds the first probe with its original prefab next to the second one.
            Assert.Equal("probe", m_second.Call<string>("ProbePrefab", first));
        }

        [Fact]
        public void AClientThatLoadsTheSceneAnotherIsInGetsItsObjectsAgain()
        {
            BothInRoom();
            // alice loads scene 100 and steps, so the probe below belongs to that scene.
            TestClient.LoadScene(100);
            TestClient.Step();
            int viewId = TestClient.SpawnProbe();
            Assert.True(RunUntil(() => m_second.Call("ProbePrefab", viewId) != null));

            // In another scene bob's copy goes with the scene before and does not come back; in alice's scene it does.
            m_second.Call("LoadScene", 101);
            // On loading 101, bob's copy goes away with the scene he left.
            Assert.True(RunUntil(() => m_second.Call("ProbePrefab", viewId) == null));
            // 30 more frames show that the copy does not come back while bob stays in 101.
            for (int i = 0; i < 30; i++)
            {
                TestClient.Step();
                m_second.Call("Step");
            }
            Assert.Null(m_second.Call("ProbePrefab", viewId));
            m_second.Call("LoadScene", 100);

            // Back in alice's scene 100, the copy is sent to bob again.
            Assert.True(RunUntil(() => m_second.Call<string>("ProbePrefab", viewId) == "probe"));
        }
    }
}
