/*
 * Caches decoded UTF-8 strings keyed by byte content, so equal byte sequences are decoded only
 * once. GetValue returns string.Empty for null or empty input and the cached string when equal
 * bytes were seen before. Otherwise it decodes the bytes, stores the result and returns it. The
 * private comparer matches keys by content through ArrayEqual.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace quanovel.STREAM.Extensions
{
    internal static class Utf8StringBuffer
    {
        private static Dictionary<byte[], string> 
            m_dicUtf8 = new Dictionary<byte[], string>(new ByteArrayComparer());

        public static void Initialize()
        {
        }

        public static string GetValue(byte[] key)
        {
            string ret = string.Empty;

            if (key == null || key.Length == 0)
            { }
            else if (m_dicUtf8.TryGetValue(key, out ret))
            {                
            }
            else
            {
                ret = Encoding.UTF8.GetString(key);
                m_dicUtf8[key] = ret;
            }

            return ret;
        }

        private class ByteArrayComparer : IEqualityComparer<byte[]>
        {
            public bool Equals(byte[] x, byte[] y)
            {
                if (x == null || y == null)
                {
                    return x == y;
                }

                return x.ArrayEqual(y);
            }

            public int GetHashCode(byte[] obj)
            {
                if (obj == null)
                {
                    throw new ArgumentException("obj");
                }

                // The hash is the sum of the byte values, so equal contents always hash alike. For
                // example, {1,2} and {2,1} both give 3, and Equals then tells them apart.
                int ret = 0;
                foreach (byte val in obj)
                {
                    ret += val;
                }

                return ret;
            }
        }
    }
}
