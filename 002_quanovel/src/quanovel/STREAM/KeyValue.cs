/*
 * Pairs a Text key with a Union value and serializes them back to back, key first. Unpack reads
 * them in the same order, so a buffer written by Pack reads back into a matching pair, and either
 * step stops at the first failure. The copying constructors build new Text and Union objects from
 * the sources instead of sharing them.
 */
using System;

namespace quanovel.STREAM
{
    public class KeyValue : IDisposable
    {
        public Text key;
        public Union value;

        bool m_disposed = false;

        public KeyValue()
        {
            key = new Text();
            value = new Union();
        }

        public KeyValue(ref Text _key, ref Union _value)
        {
            key = new Text(ref _key);
            value = new Union(ref _value);
        }

        public KeyValue(ref KeyValue rRef)
        {
            key = new Text(ref rRef.key);
            value = new Union(ref rRef.value);
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!key.Pack(ref buffer))
                return false;

            return value.Pack(ref buffer);
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            // A failed key read returns before the value is touched, so the value stays as it was.
            if (!key.Unpack(ref buffer))
                return false;

            return value.Unpack(ref buffer);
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
                key.Dispose();
                key = null;

                value.Dispose();
                value = null;
            }

            m_disposed = true;
        }

        public static void DisposeAll(KeyValue[] _key_val)
        {
            // Disposes each non-null element but leaves it in the array.
            for (int loop = 0; loop < _key_val.Length; ++loop)
            {
                if (_key_val[loop] != null)
                {
                    _key_val[loop].Dispose();
                }
            }
        }
    }
}
