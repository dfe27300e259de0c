/*
 * Tags a Binary payload with a one-byte type and serializes it as that byte followed by the
 * payload's length-prefixed bytes. The copying constructors build a new Binary from the source, so
 * a copy does not share its payload with the original.
 */
using System;

namespace quanovel.STREAM
{
    public class Union : IDisposable
    {
        public byte type;
        public Binary data;

        bool m_disposed = false;

        public Union()
        {
            type = 0;
            data = new Binary();
        }

        public Union(ref byte _type, ref Binary _data)
        {
            type = _type;
            data = new Binary(ref _data);
        }

        public Union(ref Union rRef)
        {
            type = rRef.type;
            data = new Binary(ref rRef.data);
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!buffer.WriteUInt8(type))
                return false;

            return data.Pack(ref buffer);
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            // The result depends on the payload read alone.
            type = buffer.ReadUInt8();
            return data.Unpack(ref buffer);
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
                data.Dispose();
                data = null;
            }

            m_disposed = true;
        }

        public static void DisposeAll(Union[] _union)
        {
            for (int loop = 0; loop < _union.Length; ++loop)
            {
                if (_union[loop] != null)
                {
                    _union[loop].Dispose();
                    // Unlike KeyValue.DisposeAll, each disposed slot is also cleared to null.
                    _union[loop] = null;
                }
            }
        }
    }
}
