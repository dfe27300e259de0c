/*
 * Holds its own copy of a byte array and writes it to an mrs.Buffer as a 32-bit length followed by
 * the bytes. Every constructor that takes a source allocates a fresh array of that length and
 * copies into it, so later changes to the source do not reach this instance. Unpack reads the
 * layout that Pack writes, and Union carries one Binary as its payload.
 */
using System;

namespace quanovel.STREAM
{
    public class Binary : IDisposable
    {
        /// <summary>
        /// The owned bytes; Dispose sets this to null.
        /// </summary>
        public byte[] data;

        bool m_disposed = false;

        public Binary() => data = new byte[0];

        public Binary(byte[] _data)
        {
            data = new byte[_data.Length];

            if (_data.Length == 1)
                data[0] = _data[0];
            else
                Buffer.BlockCopy(_data, 0, data, 0, _data.Length);
        }

        public Binary(ref byte[] _data)
        {
            data = new byte[_data.Length];

            if (_data.Length == 1)
                data[0] = _data[0];
            else
                Buffer.BlockCopy(_data, 0, data, 0, _data.Length);
        }

        public Binary(ref Binary binary)
        {
            data = new byte[binary.data.Length];

            if (binary.data.Length == 1)
                data[0] = binary.data[0];
            else
                Buffer.BlockCopy(binary.data, 0, data, 0, binary.data.Length);
        }

        /// <summary>
        /// Copies only the first _data_len bytes, so _data may be longer than the result.
        /// </summary>
        public Binary(byte[] _data, int _data_len)
        {
            data = new byte[_data_len];

            if (_data_len == 1)
                data[0] = _data[0];
            else
                Buffer.BlockCopy(_data, 0, data, 0, _data_len);
        }

        public Binary(mrs.Buffer _data)
        {
            // Copies the unread span, which is GetDataLen bytes starting at the buffer's
            // GetReadLen offset.
            int data_len = (int)_data.GetDataLen();
            data = new byte[data_len];

            if (data_len == 1)
                data[0] = _data[0];
            else
                Buffer.BlockCopy((byte[])_data, (int)_data.GetReadLen(), data, 0, data_len);
        }

        public override bool Equals(object value)
        {
            if (value == null || value.GetType() != typeof(Binary))
                return false;

            byte[] other = ((Binary)value).data;
            // Two instances are equal when both arrays are the same reference, including both null
            // after Dispose, or when they hold identical contents; the exact type check above
            // means a subclass is never equal.
            return data == other
                    || (data != null && other != null && System.Linq.Enumerable.SequenceEqual(data, other));
        }

        /// <summary>
        /// Every instance hashes to 0, which stays consistent with the content-based Equals.
        /// </summary>
        public override int GetHashCode() => 0;

        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!buffer.WriteUInt32((uint)data.Length))
                return false;

            return buffer.Write(data, (uint)data.Length);
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            uint size = buffer.ReadUInt32();
            // A length larger than the buffer reports holding fails before any array is allocated.
            if (size > buffer.GetDataLen())
                return false;

            data = new byte[size];
            return buffer.Read(data, size);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if(m_disposed) return;

            if (disposing)
            {
                data = null;
            }

            m_disposed = true;
        }
    }
}
