/*
 * Tests that the game's NetworkService works against an in-process server started for each test,
 * with a second client (Remote, driven by named string calls) as the other player. The constructor
 * resets the frame loop, points the game's server settings at the server's resolver port and
 * starts the other client on the same port. Dispose undoes this in reverse: the game disconnects,
 * the loop resets, the other client stops and the server is disposed. RunUntil steps the game and
 * the other client together until a condition holds. Callbacks write into nullable flags, so null
 * means no answer yet.
 */
using System;
using System.Threading;
using AlneTec;
using Game.Tests.Quanovel;
using PelnoTia;
using QuanovelServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Game
{
    /// <summary>The game's NetworkService against the stand-in multiplayer servers; a second client where a room must exist already.</summary>
    public sealed class NetworkServiceTests : IDisposable
    {
        readonly InProcessServer m_server = InProcessServer.Start();
        readonly Remote m_other = new Remote();
        /// <summary>
        /// Null until the matching callback fires; tests wait on HasValue, then check the value.
        /// </summary>
        bool? m_connected, m_entered;

        public NetworkServiceTests()
        {
            PlayerLoopHost.Reset();
            QuanovelNetworkSettings.CurrentServerSettings = new ServerSettings { ServerPort = (ushort)m_server.ResolverPort };
            m_other.Call("Start", m_server.ResolverPort);
        }

        public void Dispose()
        {
            NetworkService.Instance.Disconnect();
            PlayerLoopHost.Reset();
            m_other.Call("Stop");
            m_server.Dispose();
        }

        bool RunUntil(Func<bool> condition)
        {
            // 5000 frames, each with a 2 ms sleep, give at least about ten seconds before it
            // returns false and the calling assert fails.
            for (int frame = 0; frame < 5000; frame++)
            {
                PlayerLoopHost.StepFrame();
                // The other client advances once per game frame, so messages on both sides make
                // progress in the same loop.
                m_other.Call("Step");
                if (condition())
                {
                    return true;
                }
                Thread.Sleep(2);
            }
            return false;
        }

        void Connect()
        {
            NormerelNetwork.playerName = "alice";
            NetworkService.Instance.Connect(ok => m_connected = ok);
            Assert.True(RunUntil(() => m_connected.HasValue));
            Assert.True(m_connected.Value);
            Assert.True(NetworkService.isConnect);
        }

        [Fact]
        public void ConnectsAndCreatesARoomAsItsHost()
        {
            Connect();
            NetworkService.Instance.CreateRoom("room1", "secret", ok => m_entered = ok);

            Assert.True(RunUntil(() => m_entered.HasValue));
            Assert.True(m_entered.Value);
            Assert.True(NetworkService.isInRoom);
            Assert.True(NormerelNetwork.isHost);
            // The password given to CreateRoom is kept in the room's custom parameters under
            // MySetting.RoomKeyPassword.
            Assert.Equal("secret", NormerelNetwork.room.customParameters[MySetting.RoomKeyPassword]);
        }

        [Fact]
        public void JoiningAClosedRoomFailsAndLeavesTheClientOutside()
        {
            Assert.True(m_other.Call<bool>("Connect", "bob"));
            Assert.True(RunUntil(() => m_other.Call<bool>("Connected")));
            Assert.True(m_other.Call<bool>("CreateRoom", "room1", "t", 30));
            Assert.True(RunUntil(() => m_other.Call<bool>("InRoom")));
            // The final false closes the room the other client owns.
            m_other.Call("SetRoom", "t", 30, false);
            Connect();
            // Waits until the game's room list shows room1 as closed, so the join below meets the
            // closed state.
            Assert.True(RunUntil(() => Array.Exists(NormerelNetwork.GetRoomData(), r => r.name == "room1" && !r.open)));

            NetworkService.Instance.JoinOrCreateRoom("room1", "", ok => m_entered = ok);
            Assert.True(RunUntil(() => m_entered.HasValue));
            // A join on a closed room answers false; the client leaves no room and stays
            // connected.
            Assert.False(m_entered.Value);
            Assert.False(NetworkService.isInRoom);
            Assert.True(NetworkService.isConnect);
        }
    }
}
