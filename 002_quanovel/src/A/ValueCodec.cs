/*
 * Converts call arguments, table entries and string arrays between .NET objects and the wire
 * records Union, KeyValue and Text. Encode and Write turn each value into a type code and a body,
 * recursing for arrays, whose elements each get a nested type byte, length and body. Decode
 * reverses this by code and reads array elements back through StackUnion.ConvertObject. TableCodec
 * builds on ToUnions and FromUnions and turns every key into text, PlayerParameterCodec catches
 * TableCodec's decoding failures, and StackUnionGetter passes a stack union's body to Decode.
 * Encoding reads no shared state, but decoding a player depends on ClientCore.Current.
 */
namespace A
{
    using PelnoTia.InternalClasses;
    using mrs;
    using quanovel.STREAM;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;
    using UnityEngine;

    /// <summary>
    /// The value codec: an object travels as a Union {u8 UNIONTYPE, u32 length, body}. Bodies are
    /// little-endian; bool, sbyte, byte and char take one byte; a string is its UTF-8 bytes; vectors
    /// and quaternions are their floats; a NormerelPlayer is its ID, read back as the room's player; an
    /// object[] or a typed array is an i32 count and one Union per element; a Hashtable and any
    /// other dictionary go through HashtablePack and DictionaryPack. A type with no code travels
    /// as UNIONTYPE_NULL.
    /// </summary>
    internal static class ValueCodec
    {
        /// <summary>Element types by code; the array codes are the element code plus 64.</summary>
        static readonly Type[] s_types = {
            typeof(bool), typeof(sbyte), typeof(char), typeof(short), typeof(int), typeof(long),
            typeof(byte), typeof(ushort), typeof(uint), typeof(ulong), typeof(float), typeof(double), typeof(string) };

        /// <summary>
        /// Each value is encoded on its own, and one with no code still yields a NULL union, so the
        /// result always has as many entries as the input, in the same order.
        /// </summary>
        public static Union[] ToUnions(ref object[] values)
        {
            Union[] unions = new Union[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                byte type;
                Binary body = new Binary(Encode(values[i], out type));
                unions[i] = new Union(ref type, ref body);
            }
            return unions;
        }

        public static object[] FromUnions(ref Union[] unions)
        {
            object[] values = new object[unions.Length];
            for (int i = 0; i < unions.Length; i++)
            {
                // Each value is read from its own buffer over its union's data, from offset 0, so
                // a short or over-long body cannot shift where the next value starts.
                SpanBuffer body = new SpanBuffer(unions[i].data.data, unions[i].data.data.Length, 0);
                values[i] = Decode(unions[i].type, ref body);
            }
            return values;
        }

        /// <summary>Packed size of the values: 5 bytes of header and the body each.</summary>
        public static int GetPackedSize(ref object[] values)
        {
            int size = 0;
            foreach (object value in values)
            {
                byte type;
                // The 5 header bytes are the type byte and the u32 length that WriteUnion writes,
                // so this matches WriteUnion's output byte for byte; an int adds 5 + 4 = 9 and the
                // string "abc" adds 5 + 3 = 8. Every value is fully encoded just to be measured.
                size += 5 + Encode(value, out type).Length;
            }
            return size;
        }

        /// <summary>
        /// The body is encoded before the header is written, because the header needs its length.
        /// </summary>
        public static void WriteUnion(ref SpanBuffer span, object value)
        {
            byte type;
            byte[] body = Encode(value, out type);
            span.WriteUInt8(type);
            span.WriteUInt32((uint)body.Length);
            span.Write(body, body.Length);
        }

        public static object[] FromStackUnions(ref StackUnion[] unions)
        {
            object[] values = new object[unions.Length];
            for (int i = 0; i < unions.Length; i++)
            {
                values[i] = unions[i].ConvertObject();
            }
            return values;
        }

        static byte[] Encode(object value, out byte type)
        {
            // Each value gets a fresh buffer, so a nested array element's body length is known
            // before its header is written.
            using (mrs.Buffer body = new mrs.Buffer(0))
            {
                type = Write(body, value);
                return body.GetData();
            }
        }

        static byte Write(mrs.Buffer body, object value)
        {
            if (value == null)
            {
                return (byte)UNIONTYPE.UNIONTYPE_NULL;
            }
            // An enum has the TypeCode of its underlying type, so an enum value travels as that
            // integer type and decodes as a plain integer, not as the enum.
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean: body.WriteUInt8((bool)value ? (byte)1 : (byte)0); return (byte)UNIONTYPE.UNIONTYPE_BOOL;
                case TypeCode.SByte: body.WriteUInt8((byte)Convert.ToSByte(value)); return (byte)UNIONTYPE.UNIONTYPE_INT8;
                // Only the low 8 bits of the char are kept: 'é' (U+00E9) comes back unchanged, but
                // U+0100 comes back as '\0'.
                case TypeCode.Char: body.WriteUInt8((byte)(char)value); return (byte)UNIONTYPE.UNIONTYPE_CHAR;
                case TypeCode.Int16: body.WriteInt16(Convert.ToInt16(value)); return (byte)UNIONTYPE.UNIONTYPE_INT16;
                case TypeCode.Int32: body.WriteInt32(Convert.ToInt32(value)); return (byte)UNIONTYPE.UNIONTYPE_INT32;
                // The long's two's-complement bits go through the unsigned writer, and ReadInt64
                // restores the sign; -1 travels as 0xFFFFFFFFFFFFFFFF.
                case TypeCode.Int64: body.WriteUInt64((ulong)Convert.ToInt64(value)); return (byte)UNIONTYPE.UNIONTYPE_INT64;
                case TypeCode.Byte: body.WriteUInt8(Convert.ToByte(value)); return (byte)UNIONTYPE.UNIONTYPE_UINT8;
                case TypeCode.UInt16: body.WriteUInt16(Convert.ToUInt16(value)); return (byte)UNIONTYPE.UNIONTYPE_UINT16;
                case TypeCode.UInt32: body.WriteUInt32(Convert.ToUInt32(value)); return (byte)UNIONTYPE.UNIONTYPE_UINT32;
                case TypeCode.UInt64: body.WriteUInt64(Convert.ToUInt64(value)); return (byte)UNIONTYPE.UNIONTYPE_UINT64;
                // Floats and doubles travel as their raw IEEE bits, so NaN and -0 come back
                // exactly.
                case TypeCode.Single: body.WriteUInt32(BitConverter.SingleToUInt32Bits((float)value)); return (byte)UNIONTYPE.UNIONTYPE_FLOAT;
                case TypeCode.Double: body.WriteUInt64(BitConverter.DoubleToUInt64Bits((double)value)); return (byte)UNIONTYPE.UNIONTYPE_DOUBLE;
                // The string body has no length prefix of its own; the union's length field bounds
                // it, and Decode reads the whole span.
                case TypeCode.String: body.Write(Encoding.UTF8.GetBytes((string)value)); return (byte)UNIONTYPE.UNIONTYPE_STRING;
            }
            if (value is Vector2 v2)
            {
                WriteFloats(body, v2.x, v2.y);
                return (byte)UNIONTYPE.UNIONTYPE_VECTOR2;
            }
            if (value is Vector3 v3)
            {
                WriteFloats(body, v3.x, v3.y, v3.z);
                return (byte)UNIONTYPE.UNIONTYPE_VECTOR3;
            }
            if (value is Quaternion q)
            {
                WriteFloats(body, q.x, q.y, q.z, q.w);
                return (byte)UNIONTYPE.UNIONTYPE_QUATERNION;
            }
            if (value is PelnoTia.NormerelPlayer player)
            {
                body.WriteInt32(player.ID);
                return (byte)UNIONTYPE.UNIONTYPE_NORMEREL_PLAYER;
            }
            // Hashtable is tested before IDictionary because a Hashtable is also an IDictionary;
            // in the other order it would travel as UNIONTYPE_HASH.
            if (value is Hashtable table)
            {
                using (mrs.Buffer packed = HashtablePack.Pack(table))
                {
                    body.Write(packed.GetData());
                }
                return (byte)UNIONTYPE.UNIONTYPE_HASH_TABLE;
            }
            if (value is IDictionary dictionary)
            {
                DictionaryPack.Pack(value.GetType(), dictionary, ref body);
                return (byte)UNIONTYPE.UNIONTYPE_HASH;
            }
            // Only one-dimensional arrays are handled. Through array covariance, any array of a
            // reference type, string[] included, passes the object[] test, so it travels as
            // ARRAY_OBJECT and comes back as object[].
            if (value is Array array && array.Rank == 1)
            {
                // The element type's position in s_types is its code: int[] gives 4. An element
                // type missing from the table gives -1, and such an array falls through to NULL.
                int elementCode = Array.IndexOf(s_types, value.GetType().GetElementType());
                if (value is object[] || elementCode >= 0)
                {
                    // Each element then costs a full 5-byte header, so a byte[] of length n takes
                    // 4 + 6n bytes.
                    body.WriteInt32(array.Length);
                    foreach (object element in array)
                    {
                        byte elementType;
                        byte[] elementBody = Encode(element, out elementType);
                        body.WriteUInt8(elementType);
                        body.WriteUInt32((uint)elementBody.Length);
                        body.Write(elementBody);
                    }
                    return (byte)(value is object[] ? (int)UNIONTYPE.UNIONTYPE_ARRAY_OBJECT : (int)UNIONTYPE.UNIONTYPE_ARRAY_BOOL + elementCode);
                }
            }
            // Decimal, DateTime, other structs, multi-dimensional arrays and every other unmatched
            // value end here with nothing written, and they decode as null.
            return (byte)UNIONTYPE.UNIONTYPE_NULL;
        }

        static void WriteFloats(mrs.Buffer body, params float[] values)
        {
            foreach (float value in values)
            {
                body.WriteUInt32(BitConverter.SingleToUInt32Bits(value));
            }
        }

        /// <summary>Reads one value of the given type from its body.</summary>
        internal static object Decode(byte type, ref SpanBuffer body)
        {
            switch ((UNIONTYPE)type)
            {
                case UNIONTYPE.UNIONTYPE_BOOL: return body.ReadUInt8() != 0;
                case UNIONTYPE.UNIONTYPE_INT8: return body.ReadInt8();
                case UNIONTYPE.UNIONTYPE_CHAR: return (char)body.ReadUInt8();
                case UNIONTYPE.UNIONTYPE_INT16: return body.ReadInt16();
                case UNIONTYPE.UNIONTYPE_INT32: return body.ReadInt32();
                case UNIONTYPE.UNIONTYPE_INT64: return body.ReadInt64();
                case UNIONTYPE.UNIONTYPE_UINT8: return body.ReadUInt8();
                case UNIONTYPE.UNIONTYPE_UINT16: return body.ReadUInt16();
                case UNIONTYPE.UNIONTYPE_UINT32: return body.ReadUInt32();
                case UNIONTYPE.UNIONTYPE_UINT64: return body.ReadUInt64();
                case UNIONTYPE.UNIONTYPE_FLOAT: return body.ReadFloat();
                case UNIONTYPE.UNIONTYPE_DOUBLE: return body.ReadDouble();
                case UNIONTYPE.UNIONTYPE_STRING:
                {
                    MrsSpan text = body.GetData();
                    return Encoding.UTF8.GetString(text.Raw(), text.ByteOffset, text.Length);
                }
                case UNIONTYPE.UNIONTYPE_VECTOR2: return new Vector2(body.ReadFloat(), body.ReadFloat());
                case UNIONTYPE.UNIONTYPE_VECTOR3: return new Vector3(body.ReadFloat(), body.ReadFloat(), body.ReadFloat());
                case UNIONTYPE.UNIONTYPE_QUATERNION: return new Quaternion(body.ReadFloat(), body.ReadFloat(), body.ReadFloat(), body.ReadFloat());
                // Without a current client core, the ID is not read and null comes back. This is
                // harmless because the body is this value's own buffer.
                case UNIONTYPE.UNIONTYPE_NORMEREL_PLAYER: return ClientCore.Current == null ? null : ClientCore.Current.FindPlayer(body.ReadInt32());
                case UNIONTYPE.UNIONTYPE_HASH_TABLE: return HashtablePack.Unpack(ref body);
                case UNIONTYPE.UNIONTYPE_HASH: return DictionaryPack.Unpack(ref body);
            }
            bool isObjectArray = type == (byte)UNIONTYPE.UNIONTYPE_ARRAY_OBJECT;
            // Every code the switch did not name is tried as an array code: codes from ARRAY_BOOL
            // up to ARRAY_BOOL + 12 select typed arrays, ARRAY_OBJECT selects object[], and
            // anything else decodes as null.
            int elementCode = type - (int)UNIONTYPE.UNIONTYPE_ARRAY_BOOL;
            if (isObjectArray || (elementCode >= 0 && elementCode < s_types.Length))
            {
                int count = body.ReadInt32();
                // A negative count, or one larger than the data length, returns null before
                // anything is allocated. A count of 1,000,000 with 20 bytes of data therefore
                // creates no array.
                if (count < 0 || count > body.GetDataLen())
                {
                    return null;
                }
                // For a typed array, SetValue needs every element to decode as that element type;
                // int[] elements come back as ints because Write gave each one the INT32 code.
                Array array = Array.CreateInstance(isObjectArray ? typeof(object) : s_types[elementCode], count);
                for (int i = 0; i < count; i++)
                {
                    // Each StackUnion reads its header and body from the shared span, so elements
                    // must be read strictly in order.
                    array.SetValue(new StackUnion(ref body).ConvertObject(), i);
                }
                return array;
            }
            return null;
        }
    }

    /// <summary>
    /// Tables as KeyValue lists {Text key, Union value}. Keys travel as text: Hashtable keys come
    /// back as strings, the byte keys of a Dictionary&lt;byte, object&gt; are parsed back to bytes.
    /// </summary>
    internal static class TableCodec
    {
        /// <summary>
        /// A null table yields an empty array rather than an error.
        /// </summary>
        public static KeyValue[] ToKeyValues(ref Hashtable table)
        {
            List<KeyValue> list = new List<KeyValue>();
            if (table != null)
            {
                foreach (DictionaryEntry entry in table)
                {
                    list.Add(Entry(entry.Key, entry.Value));
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Only the first count entries are used, and a count larger than entries.Length throws,
        /// which TryToHashtable turns into false.
        /// </summary>
        public static Hashtable ToHashtable(ref KeyValue[] entries, ushort count)
        {
            Hashtable table = new Hashtable();
            Union[] values = new Union[count];
            for (int i = 0; i < count; i++)
            {
                values[i] = entries[i].value;
            }
            object[] decoded = ValueCodec.FromUnions(ref values);
            for (int i = 0; i < count; i++)
            {
                // Keys come back as their text, so an int key 5 becomes "5", and a repeated key
                // keeps the value of its last entry.
                table[entries[i].key.text] = decoded[i];
            }
            return table;
        }

        public static KeyValue[] ToKeyValues(ref Dictionary<byte, object> dictionary)
        {
            List<KeyValue> list = new List<KeyValue>();
            foreach (KeyValuePair<byte, object> entry in dictionary)
            {
                list.Add(Entry(entry.Key, entry.Value));
            }
            return list.ToArray();
        }

        public static Dictionary<byte, object> ToDictionary(ref StackKeyValue[] entries)
        {
            Dictionary<byte, object> dictionary = new Dictionary<byte, object>();
            foreach (StackKeyValue entry in entries)
            {
                byte key;
                // Keys that do not parse as a byte, such as "300" or "x", are dropped without an
                // error.
                if (byte.TryParse(entry.key.text, out key))
                {
                    StackUnion value = entry.value;
                    dictionary[key] = value.ConvertObject();
                }
            }
            return dictionary;
        }

        static KeyValue Entry(object key, object value)
        {
            // The key is sent as its ToString text; the value goes through the same union encoding
            // as call arguments.
            Text text = new Text(key.ToString());
            object[] values = new object[] { value };
            Union union = ValueCodec.ToUnions(ref values)[0];
            return new KeyValue(ref text, ref union);
        }
    }

    /// <summary>
    /// Player parameter tables: one entry per table entry, and decoding that reports a malformed
    /// entry instead of throwing.
    /// </summary>
    internal static class PlayerParameterCodec
    {
        public static KeyValue[] ToKeyValues(ref Hashtable table)
        {
            return TableCodec.ToKeyValues(ref table);
        }

        public static bool TryToHashtable(ref KeyValue[] entries, ushort count, out Hashtable table)
        {
            // Any exception, whether from a count beyond the array or from decoding, is reported
            // as false with a null table.
            try
            {
                table = TableCodec.ToHashtable(ref entries, count);
                return true;
            }
            catch (Exception)
            {
                table = null;
                return false;
            }
        }
    }

    /// <summary>
    /// TextPack under the name ClientSessionBase calls; a null array gives an empty one.
    /// </summary>
    internal static class TextCodec
    {
        public static Text[] ToTexts(ref string[] strings)
        {
            // A null array becomes an empty one here, so TextPack is never called with null.
            if (strings == null)
            {
                return new Text[0];
            }
            return TextPack.ToTexts(ref strings);
        }

        public static string[] ToStrings(ref Text[] texts, ushort count)
        {
            return TextPack.ToStrings(ref texts, count);
        }
    }
}

namespace quanovel.STREAM
{
    using mrs;

    /// <summary>
    /// Reads a stack union's value through the codec.
    /// </summary>
    internal static class StackUnionGetter
    {
        public static object Union(ref StackUnion union)
        {
            // Decode takes its buffer by ref and reads this local buffer.
            SpanBuffer body = union.data.data;
            return global::A.ValueCodec.Decode(union.type, ref body);
        }
    }
}
