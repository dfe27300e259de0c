/*
 * Holds a count and up to ten KeyValue entries, and moves them into and out of an mrs.Buffer. Pack
 * writes the count as a UInt16 and then calls each counted entry's own Pack. Unpack reads the
 * count the same way, then refills the existing slots in place. The limit of ten is checked in
 * both copying constructors, in Pack and in Unpack. Dispose releases the counted entries and drops
 * the array.
 */
using System;

namespace quanovel.STREAM
{
    public class MasterRoomUpdatePlayerParametersRequest : System.IDisposable
    {

        /// <summary>
        /// Always ten slots long while not disposed; only indices below playerParametersLen are
        /// read, written or packed.
        /// </summary>
        public KeyValue[] playerParameters;
        public ushort playerParametersLen;

        public MasterRoomUpdatePlayerParametersRequest()
        {
            // Every slot gets an instance here, so Unpack can fill any index below ten in place.
            playerParameters = new KeyValue[10];
            for (ushort i = 0; i < 10; i++)
                playerParameters[i] = new KeyValue();

            playerParametersLen = 0;
        }

        /// <summary>
        /// Throws when the count is above ten, otherwise copies the first _playerParametersLen
        /// entries through KeyValue's ref constructor; slots past the count stay null. Neither ref
        /// argument is written to.
        /// </summary>
        public MasterRoomUpdatePlayerParametersRequest(ref KeyValue[] _playerParameters, ref ushort _playerParametersLen)
        {
            if (_playerParametersLen > 10)
                throw new System.ArgumentOutOfRangeException("In MasterRoomUpdatePlayerParametersRequest Constructor(arg) : _playerParametersLen");

            playerParametersLen = _playerParametersLen;
            playerParameters = new KeyValue[10];

            for (ushort i = 0; i < playerParametersLen; i++)
                playerParameters[i] = new KeyValue(ref _playerParameters[i]);

        }

        /// <summary>
        /// Same copy rules as the array constructor, with the source instance's array and count as
        /// input.
        /// </summary>
        public MasterRoomUpdatePlayerParametersRequest(ref MasterRoomUpdatePlayerParametersRequest rRef)
        {
            if (rRef.playerParametersLen > 10)
                throw new System.ArgumentOutOfRangeException("In MasterRoomUpdatePlayerParametersRequest Constructor(arg) : rRef.playerParametersLen");

            playerParametersLen = rRef.playerParametersLen;
            playerParameters = new KeyValue[10];

            for (ushort i = 0; i < playerParametersLen; i++)
                playerParameters[i] = new KeyValue(ref rRef.playerParameters[i]);

        }

        /// <summary>
        /// Returns the same fixed value for every instance of this type.
        /// </summary>
        public ushort payloadType
        {
            get
            {
                return 2039;
            }
        }

        /// <summary>
        /// Returns false with nothing written when the count is above ten. Otherwise it stops at
        /// the first write that fails; with a count of 3 it writes the UInt16 3, then three entries
        /// in index order.
        /// </summary>
        public bool Pack(ref mrs.Buffer buffer)
        {
            if (playerParametersLen > 10)
                return false;

            if (!buffer.WriteUInt16(playerParametersLen))
                return false;

            for (ushort i = 0; i < playerParametersLen; i++)
                if (!playerParameters[i].Pack(ref buffer))
                    return false;

            return true;
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            ushort len = buffer.ReadUInt16();

            // The count is stored only after this check; on false the fields may already hold
            // partly read data.
            if (len > 10)
                return false;
            playerParametersLen = len;

            for (ushort i = 0; i < playerParametersLen; i++)
                if (!playerParameters[i].Unpack(ref buffer))
                    return false;

            return true;
        }

        private bool m_disposed;
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Dispose(bool disposing)
        {
            // A second call returns here, so entries are not disposed twice.
            if (m_disposed)
                return;

            if (disposing)
            {
                // Only the counted slots are disposed, and null slots are skipped. The count is
                // then reset to 0 so the loop bound matches the emptied state.
                for (ushort i = 0; i < playerParametersLen; i++)
                {
                    if (playerParameters[i] != null)
                    {
                        playerParameters[i].Dispose();
                        playerParameters[i] = null;
                    }
                }
                playerParametersLen = 0;

                playerParameters = null;
            }
            m_disposed = true;
        }
    }

}
