/*
 * Hashes a host and port into a 64-bit or 32-bit id. Both methods UTF-8 encode the text host:port,
 * start from BASIS_2, and for each byte in order multiply by BASIS and then XOR in the byte, so
 * equal inputs always give equal ids.
 */
using System.Text;

namespace quanovel {
    public class QuanovelGenUid {
        /// <summary>
        /// ハッシュ値生成
        /// 64ビット
        /// </summary>
        /// <param name="host">ホスト</param>
        /// <param name="port">ポート</param>
        /// <returns></returns>
        public static ulong GetUid64(string host, ushort port)
        {
            byte[] arr_Traget= System.Text.Encoding.UTF8.GetBytes(string.Format("{0}:{1}", host, port));;
            const ulong BASIS = 1099511628211;
            const ulong BASIS_2 = 14695981039346656037;
            int intLen = arr_Traget.Length;
            //演算結果格納用
            ulong lngHash = BASIS_2;
            //以下序数演算
            for (int i = 0; i < intLen; i++)
            {
                // Wraps modulo 2^64 in the default unchecked context. Example: host a and port 7
                // give the three bytes of a:7, so the loop runs three times.
                lngHash = (((BASIS * lngHash) ^ arr_Traget[i]));
            }
            return lngHash;
        }
        /// <summary>
        /// ハッシュ値生成
        /// 32ビット
        /// </summary>
        /// <param name="host">ホスト</param>
        /// <param name="port">ポート</param>
        /// <returns></returns>
        public static uint GetUid32(string host, ushort port)
        {
            byte[] arr_Traget= System.Text.Encoding.UTF8.GetBytes(string.Format("{0}:{1}", host, port));;
            const uint BASIS = 16777619;
            const uint BASIS_2 = 2166136261;
            int intLen = arr_Traget.Length;
            //演算結果格納用
            uint lngHash_2 = BASIS_2;
            //以下序数演算
            for (int i = 0; i < intLen; i++)
            {
                // Same loop, wrapping modulo 2^32.
                lngHash_2 = (((BASIS * lngHash_2) ^ arr_Traget[i]));
            }
            return lngHash_2;
        }
    }
}
