using Xunit;

namespace Game.Tests.Quanovel
{
    /// <summary>View sync: the owner's views send their state each tick, the other client's copies take it.</summary>
    public sealed partial class NetworkTests
    {
        [Fact]
        public void TheOtherClientsCopyReachesThePositionItsOwnerMovedItTo()
        {
            BothInRoom();
            int viewId = TestClient.SpawnProbe("probe/UnreliableOnChange");
            Assert.True(RunUntil(() => m_second.Call("ProbePosition", viewId) != null));

            TestClient.MoveProbe(viewId, 3f, 4f);

            Assert.True(RunUntil(() => m_second.Call<string>("ProbePosition", viewId) == "3,4"));
        }

        [Fact]
        public void AViewWhoseSynchronizationIsOffSendsNothing()
        {
            BothInRoom();
            int off = TestClient.SpawnProbe();
            int synced = TestClient.SpawnProbe("probe/Unreliable");
            Assert.True(RunUntil(() => m_second.Call("ProbePosition", off) != null && m_second.Call("ProbePosition", synced) != null));

            TestClient.MoveProbe(off, 3f, 4f);
            TestClient.MoveProbe(synced, 3f, 4f);

            // The synced view's state, sent in the same tick, has arrived, and some frames go by.
            Assert.True(RunUntil(() => m_second.Call<string>("ProbePosition", synced) == "3,4"));
            for (int i = 0; i < 10; i++)
            {
                TestClient.Step();
                m_second.Call("Step");
            }
            Assert.Equal("0,0", m_second.Call<string>("ProbePosition", off));
        }
    }
}
