/*
 * Holds shared stream defaults and a length-prefixed UTF-8 string reader. StreamDefault builds one
 * Binary and one Union and caches their sizes once.
 */
using System.Text;

namespace quanovel.STREAM
{
    public static class StreamDefault
    {
        public static Binary DefBinary = new Binary();
        public static Union DefUnion = new Union();
        public static readonly uint DefBinarySize = Extensions.BinaryExtensions.Size(DefBinary);
        public static readonly uint DefUnionSize = Extensions.UnionExtensions.Size(DefUnion);
    }

    public struct StackText
    {
        public string text;

        public StackText(ref mrs.SpanBuffer buffer)
        {
            //  文字列長の受信読み出し
            uint text_size;
            text_size = buffer.ReadUInt32();

            //  UTF8文字列の取得と読み進め
            byte[] raw = buffer.GetData().Raw();
            long read_pos = (long)buffer.GetData().ByteOffset + buffer.GetReadPos();
            // Past the backing array, text becomes empty and only the length is consumed; e.g. 10
            // bytes, position 6, length 5 fails since 5 > 4.
            if (raw == null || read_pos < 0 || read_pos > raw.Length || text_size > raw.Length - read_pos)
            {
                text = string.Empty;
                return;
            }
            text = Encoding.UTF8.GetString(raw, (int)read_pos, (int)text_size);
            buffer.ReadNext((int)text_size);
        }
    }
}
