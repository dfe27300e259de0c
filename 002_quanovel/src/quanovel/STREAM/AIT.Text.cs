/*
 * Holds one string and stores it in an mrs.Buffer as a UInt32 UTF-8 byte count followed by those
 * bytes, then reads it back in the same layout. Unpack reads the count, and ReadBytes then pulls
 * that many bytes, in 4096-byte chunks when longer, before they become the string. No type marker
 * is written, so Pack and Unpack must be paired.
 */
using System;
using System.IO;
using System.Text;
using mrs;

namespace quanovel.STREAM
{
    public class Text : IDisposable
    {
        private bool m_disposed = false;

        #region Public properties
        public string text;
        #endregion

        #region Constructor
        public Text()
        {
            this.text = System.String.Empty;
        }

        public Text(string _text)
        {
            this.text = _text;
        }

        public Text(ref string _text)
        {
            this.text = _text;
        }
        public Text (ref Text rRef)
        {
            // Assigning the string reference means a later reassignment of rRef.text leaves this
            // instance unchanged.
            this.text = rRef.text; 
        } // local copy of original container will not disappear without notice

        #endregion

        #region Equals
        public override bool Equals(object value)
        {
            if (value == null) return false;
            // An exact type match means an instance of a derived class never equals a Text.
            if (typeof(Text) != value.GetType()) return false; // compare string absolutely
            return this.text == ((Text)value).text;
        }
        #endregion

        #region GetHashCode
        public override int GetHashCode()
        {
            return 0;
        }
        #endregion

        #region Pack/Unpack
        public bool Pack(ref mrs.Buffer buffer)
        {
            // This is a byte count, not a char count: "é" is one char but two UTF-8 bytes, so the
            // prefix holds 2.
            UInt32 nLength = (UInt32)Encoding.UTF8.GetByteCount(this.text);
            if (!buffer.WriteUInt32(nLength)) return false;
            return buffer.Write(Encoding.UTF8.GetBytes(this.text), nLength);
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            UInt32 nLength = buffer.ReadUInt32();
            Byte[] buff = ReadBytes(ref buffer, nLength);
            if (buff == null) return false;
            this.text = Extensions.Utf8StringBuffer.GetValue(buff);
            return true;
        }

        private static Byte[] ReadBytes(ref mrs.Buffer buffer, UInt32 nLength)
        {
            const UInt32 chunkSize = 4096;
            // Lengths up to 4096, zero included, take one read into an exactly sized array, so a
            // zero length gives an empty array and Unpack succeeds.
            if (nLength <= chunkSize)
            {
                Byte[] small = new Byte[nLength];
                return buffer.Read(small, nLength) ? small : null;
            }
            using (MemoryStream stream = new MemoryStream())
            {
                Byte[] chunk = new Byte[chunkSize];
                UInt32 remaining = nLength;
                // With nLength 10000 this reads 4096, 4096, then 1808 bytes, and any failed read
                // returns null so Unpack returns false.
                while (remaining > 0)
                {
                    UInt32 n = Math.Min(remaining, chunkSize);
                    if (!buffer.Read(chunk, n)) return null;
                    stream.Write(chunk, 0, (int)n);
                    remaining -= n;
                }
                return stream.ToArray();
            }
        }
        #endregion

        #region Dispose
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        public void Dispose(bool disposing)
        {
            if (!m_disposed) // only dispose once!
            {
                if (disposing)
                {
                    this.text = null;
                }
            }
            // The flag is set whether or not disposing is true, so a later Dispose(true) leaves
            // text as it is.
            this.m_disposed = true;
        }
        #endregion Dispose
    }
}
