/*
 * Round-trips the message types through mrs.Buffer: each value is packed, the bytes are read back
 * by Unpack, and the fields are compared. A bad length or an over-large count must make Unpack
 * return false. The last test packs two unions back to back and reads them with StackUnion from
 * one span.
 */
using System;
using System.Text;
using quanovel.STREAM;
using Xunit;

namespace Game.Tests.Quanovel
{
    public class MessageLayerTests
    {
        /// <summary>
        /// Packs into an empty buffer and asserts success, then copies the written bytes into a new
        /// buffer, so the reader gets only those bytes in a buffer of its own.
        /// </summary>
        static mrs.Buffer Packed(Func<mrs.Buffer, bool> pack)
        {
            mrs.Buffer buffer = new mrs.Buffer(0);
            Assert.True(pack(buffer));
            return new mrs.Buffer(buffer.GetData());
        }

        /// <summary>
        /// The Union and KeyValue constructors take ref arguments, which is why the text, binary
        /// and type go through locals.
        /// </summary>
        static KeyValue Entry(string key, byte type, byte[] data)
        {
            Text text = new Text(key);
            Binary binary = new Binary(data);
            Union union = new Union(ref type, ref binary);
            return new KeyValue(ref text, ref union);
        }

        [Fact]
        public void RoomRpcRequestPacksAndUnpacksToEqualFields()
        {
            // targetIdsLen marks how many entries of the preallocated targetIds array are in use;
            // only the first two are filled.
            RoomRPCRequest sent = new RoomRPCRequest { roomId = 77, targets = 2, senderId = 3, targetIdsLen = 2 };
            sent.targetIds[0] = 4;
            sent.targetIds[1] = 9;
            sent.data.CopyFrom(new byte[] { 0xd9, 200, 1, 2 }, 4);

            mrs.Buffer wire = Packed(b => sent.Pack(ref b));
            RoomRPCRequest received = new RoomRPCRequest();
            Assert.True(received.Unpack(ref wire));

            Assert.Equal((ulong)77, received.roomId);
            Assert.Equal(2, received.targets);
            Assert.Equal(3, received.senderId);
            // The arrays are compared only up to their length fields, because the capacity beyond
            // them is not part of the message.
            Assert.Equal(new[] { 4, 9 }, received.targetIds[..received.targetIdsLen]);
            Assert.Equal(new byte[] { 0xd9, 200, 1, 2 }, received.data.data[..received.data.data_size]);
            // A remaining length of zero shows that Unpack used exactly the bytes Pack wrote, with
            // nothing left over.
            Assert.Equal(0u, wire.GetDataLen());
        }

        [Fact]
        public void MasterRoomJoinRequestPacksAndUnpacksToEqualFields()
        {
            // A non-ASCII room name checks that multi-byte UTF-8 text keeps its length and content
            // through the round trip.
            MasterRoomJoinRequest sent = new MasterRoomJoinRequest { protocol = 1, roomName = new Text("ルームA") };
            sent.playerParameters = new[] { Entry("s", (byte)UNIONTYPE.UNIONTYPE_STRING, Encoding.UTF8.GetBytes("og")) };
            sent.playerParametersLen = 1;

            mrs.Buffer wire = Packed(b => sent.Pack(ref b));
            MasterRoomJoinRequest received = new MasterRoomJoinRequest();
            Assert.True(received.Unpack(ref wire));

            Assert.Equal(1, received.protocol);
            Assert.Equal("ルームA", received.roomName.text);
            Assert.Equal(1, received.playerParametersLen);
            Assert.Equal("s", received.playerParameters[0].key.text);
            Assert.Equal((byte)UNIONTYPE.UNIONTYPE_STRING, received.playerParameters[0].value.type);
            Assert.Equal("og", Encoding.UTF8.GetString(received.playerParameters[0].value.data.data));
        }

        [Fact]
        public void TruncatedBufferIsRefused()
        {
            MasterRoomRandomJoinResponse sent = new MasterRoomRandomJoinResponse { result = -3017, msg = new Text("no room") };
            byte[] whole = Packed(b => sent.Pack(ref b)).GetData();

            // Cut inside the message text: its length says more than the buffer holds.
            mrs.Buffer truncated = new mrs.Buffer(whole[..8]);
            Assert.False(new MasterRoomRandomJoinResponse().Unpack(ref truncated));

            // A count above the fixed capacity is refused before any entry is read.
            mrs.Buffer tooMany = new mrs.Buffer(0);
            tooMany.WriteUInt16(16);
            Assert.False(new MasterRoomUpdateRoomParametersRequest().Unpack(ref tooMany));
        }

        [Fact]
        public void StackUnionsAreReadOneAfterAnother()
        {
            // Only the unions are packed here, without keys, one after the other into the same
            // buffer.
            mrs.Buffer wire = new mrs.Buffer(0);
            foreach (KeyValue entry in new[] {
                Entry("a", (byte)UNIONTYPE.UNIONTYPE_INT32, BitConverter.GetBytes(1234)),
                Entry("b", (byte)UNIONTYPE.UNIONTYPE_STRING, Encoding.UTF8.GetBytes("second")) })
            {
                Assert.True(entry.value.Pack(ref wire));
            }
            byte[] bytes = wire.GetData();
            // The span starts at offset 0, and each StackUnion constructor takes it by ref and
            // moves it past the union it reads, so the second one starts where the first ended.
            mrs.SpanBuffer span = new mrs.SpanBuffer(bytes, bytes.Length, 0);

            StackUnion first = new StackUnion(ref span);
            StackUnion second = new StackUnion(ref span);

            // The INT32 bytes come from BitConverter, and ConvertObject gives back the int 1234;
            // the string union gives back its text.
            Assert.Equal(1234, first.ConvertObject());
            Assert.Equal("second", second.ConvertObject());
        }
    }
}
