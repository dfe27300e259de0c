/*
 * Compares two byte arrays by length and then by content. It checks eight bytes at a time as
 * 64-bit values, then compares any leftover bytes one by one.
 */
using System;

namespace quanovel.STREAM.Extensions
{
    internal static class ByteArrayExtensions
    {
        public static bool ArrayEqual(this byte[] x, byte[] y)
        {
            if (x.Length != y.Length)
            {
                return false;
            }

            // For a 21-byte array, two 8-byte steps cover bytes 0 to 15, and the tail loop then
            // checks the remaining 5.
            int loopCount = x.Length / 8;
            int loopOut = (loopCount * 8);
            for (int i = 0; i < loopOut; i += 8)
            {
                long val1 = BitConverter.ToInt64(x, i);
                long val2 = BitConverter.ToInt64(y, i);

                if (val1 != val2)
                {
                    return false;
                }
            }

            int remain = (x.Length - loopOut);
            for (int i = 0; i < remain; i++)
            {
                if (x[loopOut + i] != y[loopOut + i])
                {
                    return false;
                }
            }

            return true;
        }
    }
}
