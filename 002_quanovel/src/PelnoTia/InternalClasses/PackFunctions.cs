/*
 * Converts dictionaries and hashtables to a binary buffer and back, with one Union per key or
 * value, and converts between string and Text arrays. DictionaryPack writes a UTF-8 type-name
 * header so that unpacking can rebuild the same dictionary class by reflection. HashtablePack
 * writes no header and always yields a Hashtable. Both use the same layout: a signed 32-bit count,
 * then every key, then every value. Each offers a byte-array reader through Buffer and a
 * SpanBuffer reader through StackUnion. Each GetPackSize sums sizes without writing anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using mrs;
using quanovel.STREAM;
using quanovel.STREAM.BINARY;
using Buffer = mrs.Buffer;

// NOTE:only DictionaryPack supported different-type dictionary pack

namespace PelnoTia.InternalClasses
{
	/// <summary>
	/// Only this packer records the concrete dictionary type, so unpacking can recreate it instead
	/// of defaulting to Hashtable.
	/// </summary>
	internal class DictionaryPack
	{
		/// <summary>
		/// Returns false as soon as any write fails, leaving whatever was already written in the
		/// buffer.
		/// </summary>
		public static bool Pack(Type type, IDictionary dictionary, ref Buffer buffer)
		{
			// The type is written as a UInt32 UTF-8 byte length followed by the name bytes; both
			// readers depend on this prefix.
			string t = type.ToString();
			if (!buffer.WriteUInt32((UInt32)Encoding.UTF8.GetByteCount(t))) {
				return false;
			}
			if (!buffer.Write(Encoding.UTF8.GetBytes(t))) {
				return false;
			}
			if (!buffer.WriteInt32(dictionary.Count)) {
				return false;
			}

			// Readers pair the i-th key with the i-th value, so Keys and Values must enumerate in
			// matching order.
			if (dictionary.Count > 0) {
				foreach (var key in dictionary.Keys)
				{
					object[] keyData = new object[] { key };
					foreach (Union u in global::A.ValueCodec.ToUnions(ref keyData))
					{
						if(!u.Pack(ref buffer)) return false;
					}
				}

				foreach (var value in dictionary.Values)
				{
					object[] valueData = new object[] { value };
					foreach (Union u in global::A.ValueCodec.ToUnions(ref valueData))
					{
						if(!u.Pack(ref buffer)) return false;
					}
				}
			}

			return true;
		}

		public static IDictionary Unpack(byte[] data)
		{
			using (Buffer pack = new Buffer(0))
			{
				if (!pack.Write(data)) throw new InvalidOperationException(global::Private.PrivateClass.A());

				Buffer buf = pack;

				// The header is read back in the same order it was written: name length, name
				// bytes, then the entry count.
				UInt32 classLength = pack.ReadUInt32();
				byte[] classData = new byte[classLength];
				pack.Read(classData, classLength);
				string className = Encoding.UTF8.GetString(classData);

				// The instance is created before any entry is read, so every early return yields a
				// dictionary of the recorded type.
				IDictionary unpacked = (IDictionary)Activator.CreateInstance(ResolveDictionaryType(className));

				int count = pack.ReadInt32();
				// A count larger than the whole input cannot be genuine, so the still-empty
				// dictionary is returned.
				if (count > data.Length) return unpacked;
				if (count > 0)
				{
					// Keys and values are buffered first and added only at the end, so a failed
					// Union read returns an empty dictionary rather than a partial one.
					object[] destKeys = new object[count];
					for (uint i = 0; i < count; i++)
					{
						Union u = new Union();
						if (!u.Unpack(ref buf)) return unpacked;
						Union[] units = new Union[] { u };
						destKeys[i] = global::A.ValueCodec.FromUnions(ref units)[0];
					}

					object[] destVals = new object[count];
					for (uint i = 0; i < count; i++)
					{
						Union u = new Union();
						if (!u.Unpack(ref buf)) return unpacked;
						Union[] units = new Union[] { u };
						destVals[i] = global::A.ValueCodec.FromUnions(ref units)[0];
					}

					// Add throws on a duplicate key, unlike the indexer used by the span reader.
					for (uint i = 0; i < count; i++)
					{
						unpacked.Add(destKeys[i], destVals[i]);
					}
				}

				return unpacked;
			}
		}
		/// <summary>
		/// Reads the same layout in place from the span, decoding each entry through StackUnion.
		/// </summary>
		public static IDictionary Unpack(ref SpanBuffer span)
		{

			UInt32 count = span.ReadUInt32();
			byte[] temp = span.GetData().Raw();
			// The name is decoded straight from the backing array at ByteOffset plus the read
			// position; ReadNext then skips past it.
			string className = Encoding.UTF8.GetString(temp, span.GetData().ByteOffset + span.GetReadPos(), (int)count);
			
			span.ReadNext((int)count);
			
			IDictionary unpacked = (IDictionary)Activator.CreateInstance(ResolveDictionaryType(className));
			
			int capacity = span.ReadInt32();
			
			// A zero count, or one larger than the whole backing array, returns the empty
			// instance.
			if (capacity == 0 || capacity > temp.Length) return unpacked;
			
			object[] keys = new object[capacity];
			for (int i = 0; i < capacity; i++)
			{
				StackUnion su = new StackUnion(ref span);
				object key = su.ConvertObject();
				keys[i] = key;
			}
			
			for (int i = 0; i < capacity; i++)
			{
				StackUnion su = new StackUnion(ref span);
				object val = su.ConvertObject();
				// Indexer assignment means a repeated key keeps its last value instead of
				// throwing.
				unpacked[keys[i]] = val;
			}
			
			return unpacked;
		}

		/// <summary>
		/// A resolved type that is not an IDictionary throws InvalidCastException with the name; an
		/// unknown name yields null.
		/// </summary>
		private static Type ResolveDictionaryType(string className)
		{
			Type type = Type.GetType(className);
			if (type != null && !typeof(IDictionary).IsAssignableFrom(type))
			{
				throw new InvalidCastException(className);
			}
			return type;
		}
		/// <summary>
		/// Mirrors Pack: 4 for the name length, the name bytes, and 4 for the count. For example, a
		/// 40-byte name gives 48 bytes before any entries.
		/// </summary>
		public static int GetPackSize(Type type, IDictionary dictionary)
		{
			int result = 0;
			
			result += 4;
			result += System.Text.Encoding.UTF8.GetByteCount(type.ToString());
			result += 4;

			if (dictionary.Count > 0)
			{
				// determine key and value size
				foreach (var key in dictionary.Keys)
				{
					object[] keyData = new object[] { key };
					result += global::A.ValueCodec.GetPackedSize(ref keyData);
				}

				foreach (var value in dictionary.Values)
				{
					object[] valueData = new object[] { value };
					result += global::A.ValueCodec.GetPackedSize(ref valueData);
				}
			}

			return result;
		}
	}

	/// <summary>
	/// Packs a Hashtable with only a count and entries; there is no type header.
	/// </summary>
	internal class HashtablePack
	{
		/// <summary>
		/// Allocates and returns a new Buffer, or null if any write fails.
		/// </summary>
		public static Buffer Pack(Hashtable table)
		{
			Buffer result = new Buffer(0);

			if (!result.WriteInt32(table.Count)) return null;

			if (table.Count > 0)
			{
				foreach (var key in table.Keys)
				{
					object[] keyData = new object[] { key };
					foreach (Union u in global::A.ValueCodec.ToUnions(ref keyData))
					{
						if(!u.Pack(ref result)) return null;
					}
				}

				foreach (var value in table.Values)
				{
					object[] valueData = new object[] { value };
					foreach (Union u in global::A.ValueCodec.ToUnions(ref valueData))
					{
						if(!u.Pack(ref result)) return null;
					}
				}
			}

			return result;
		}

		public static Hashtable Unpack(byte[] data)
		{
			Hashtable result = new Hashtable();

			using (Buffer pack = new Buffer(0))
			{
				if (!pack.Write(data)) throw new InvalidOperationException(global::Private.PrivateClass.A());

				Buffer buf = pack;

				int count = pack.ReadInt32();
				// The same count guard and deferred Add apply here as in DictionaryPack.Unpack.
				if (count > data.Length) return result;
				if (count > 0)
				{
					object[] destKeys = new object[count];
					for (uint i = 0; i < count; i++)
					{
						Union u = new Union();
						if (!u.Unpack(ref buf)) return result;
						Union[] units = new Union[] { u };
						destKeys[i] = global::A.ValueCodec.FromUnions(ref units)[0];
					}

					object[] destVals = new object[count];
					for (uint i = 0; i < count; i++)
					{
						Union u = new Union();
						if (!u.Unpack(ref buf)) return result;
						Union[] units = new Union[] { u };
						destVals[i] = global::A.ValueCodec.FromUnions(ref units)[0];
					}

					for (uint i = 0; i < count; i++)
					{
						result.Add(destKeys[i], destVals[i]);
					}
				}

				return result;
			}
		}

		public static Hashtable Unpack(ref SpanBuffer span)
		{
			Hashtable result = new Hashtable();

			int capacity = span.ReadInt32();

			// The count is checked against the length of the span's whole backing array, not
			// against the bytes that remain.
			if (capacity == 0 || capacity > span.GetData().Raw().Length) return result;

			object[] keys = new object[capacity];
			for (int i = 0; i < capacity; i++)
			{
				StackUnion su = new StackUnion(ref span);
				object key = su.ConvertObject();
				keys[i] = key;
			}

			for (int i = 0; i < capacity; i++)
			{
				StackUnion su = new StackUnion(ref span);
				object val = su.ConvertObject();
				result[keys[i]] = val;
			}

			return result;
		}

		/// <summary>
		/// Besides the entries, the total adds the size of a new RoomRPCRequest plus 19 fixed bytes
		/// (1+4+4+2+4+4).
		/// </summary>
		public static int GetPackSize(ref Hashtable table)
		{
			int result = 0;

			using (RoomRPCRequest h = new RoomRPCRequest())
			{
				result += h.Size();
			}

			result += 1;
			result += 4;
			result += 4;
			result += 2;
			result += 4;
			result += 4;

			if (table.Count > 0)
			{
				// determine key and value size
				foreach (var key in table.Keys)
				{
					object[] keyData = new object[] { key };
					result += global::A.ValueCodec.GetPackedSize(ref keyData);
				}

				foreach (var value in table.Values)
				{
					object[] valueData = new object[] { value };
					result += global::A.ValueCodec.GetPackedSize(ref valueData);
				}
			}

			return result;
		}
	}

	/// <summary>
	/// Wraps each string in a Text, or unwraps Text values back into strings.
	/// </summary>
	internal class TextPack
	{
		public static Text[] ToTexts(ref string[] strings)
		{
			List<Text> buf = new List<Text>();

			foreach (string t in strings)
			{
				buf.Add(new Text(t));
			}

			return buf.ToArray();
		}

		/// <summary>
		/// Only the first count elements are read, so count must not exceed texts.Length.
		/// </summary>
		public static string[] ToStrings(ref Text[] texts, UInt16 count)
		{
			List<string> buf = new List<string>();

			for (UInt16 t = 0; t < count; t++)
			{
				buf.Add(texts[t].text);
			}

			return buf.ToArray();
		}
	}
}
