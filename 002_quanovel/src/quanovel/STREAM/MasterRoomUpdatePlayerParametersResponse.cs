/*
 * Carries a player id plus a count and up to ten KeyValue entries, and moves them into and out of
 * an mrs.Buffer. Pack writes the id as an Int32, then the count as a UInt16, then each counted
 * entry's own Pack output. Unpack reads in that same order and refills the existing slots in
 * place. The limit of ten is enforced by both copying constructors and by Pack and Unpack. Dispose
 * releases the counted entries and drops the array, leaving playerId as it was.
 */
using System;

namespace quanovel.STREAM
{
    public class MasterRoomUpdatePlayerParametersResponse : System.IDisposable
    {

        public int playerId;
        /// <summary>
        /// Always ten slots long while not disposed; only indices below playerParametersLen take
        /// part in packing, unpacking and disposal.
        /// </summary>
        public KeyValue[] playerParameters;
        public ushort playerParametersLen;

        public MasterRoomUpdatePlayerParametersResponse()
        {
            playerId = 0;
            playerParameters = new KeyValue[10];
            // Each slot is filled so Unpack can reuse it without allocating.
            for (ushort i = 0; i < 10; i++)
                playerParameters[i] = new KeyValue();

            playerParametersLen = 0;
        }

        /// <summary>
        /// Throws when the count is above ten. It then copies the id and the first
        /// _playerParametersLen entries through KeyValue's ref constructor; slots past the count
        /// remain null.
        /// </summary>
        public MasterRoomUpdatePlayerParametersResponse(int _playerId, ref KeyValue[] _playerParameters, ref ushort _playerParametersLen)
        {
            if (_playerParametersLen > 10)
                throw new System.ArgumentOutOfRangeException("In MasterRoomUpdatePlayerParametersResponse Constructor(arg) : _playerParametersLen");

            playerId = _playerId;
            playerParametersLen = _playerParametersLen;
            playerParameters = new KeyValue[10];

            for (ushort i = 0; i < playerParametersLen; i++)
                playerParameters[i] = new KeyValue(ref _playerParameters[i]);

        }

        /// <summary>
        /// Copies the id, the count and the counted entries from another instance, with the same
        /// ten-entry limit.
        /// </summary>
        public MasterRoomUpdatePlayerParametersResponse(ref MasterRoomUpdatePlayerParametersResponse rRef)
        {
            if (rRef.playerParametersLen > 10)
                throw new System.ArgumentOutOfRangeException("In MasterRoomUpdatePlayerParametersResponse Constructor(arg) : rRef.playerParametersLen");

            playerId = rRef.playerId;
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
                return 2040;
            }
        }

        /// <summary>
        /// The limit check comes before any write, so an oversized count leaves the buffer
        /// untouched. Later, a false result means some fields may already be written; for id 7 with
        /// two entries, the output is Int32 7, UInt16 2, then both entries.
        /// </summary>
        public bool Pack(ref mrs.Buffer buffer)
        {
            if (playerParametersLen > 10)
                return false;

            if (!buffer.WriteInt32(playerId))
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
            playerId = buffer.ReadInt32();
            ushort len = buffer.ReadUInt16();

            // On false, playerId has already been overwritten; the count is stored only after
            // this check.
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
                // Disposes and nulls only the counted slots; the count then drops to 0 and the
                // array reference is cleared.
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
