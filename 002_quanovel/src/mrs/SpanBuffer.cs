/*
 * Lets the networking code view part of a byte array and read or append little-endian values there
 * without copying it first. MrsSpan only records an array, a start and a length. SpanBuffer keeps
 * the array, a start offset, a data length and a read cursor, and hands out MrsSpan views of its
 * data through GetData and Slice. Growing writes replace the array with one from BufferManager
 * whose data begins at index 0.
 */
using System;

namespace mrs
{
  /// <summary>
  /// A window on an array: Length bytes from ByteOffset.
  /// </summary>
  public struct MrsSpan
  {
    byte[] m_raw;

    /// <summary>
    /// Keeps the array reference as given; nothing here checks that byteOffset plus length fits
    /// inside raw.
    /// </summary>
    public MrsSpan(byte[] raw, int byteOffset, int length)
    {
      m_raw = raw;
      ByteOffset = byteOffset;
      Length = length;
    }

    public int ByteOffset { get; private set; }
    public int Length { get; private set; }

    public byte[] Raw()
    {
      return m_raw;
    }

    /// <summary>
    /// Copies to index 0 of destination, which must hold at least Length bytes or BlockCopy throws.
    /// </summary>
    public void CopyTo(byte[] destination)
    {
      System.Buffer.BlockCopy(m_raw, ByteOffset, destination, 0, Length);
    }
  }

  /// <summary>
  /// Little-endian reader and writer over a span. Positions are relative to the span. Reads past
  /// the data return 0 (or false) without moving; writes append at the end of the data and move
  /// the data to a larger pooled array when it is full. Dispose hands the array back to
  /// BufferManager.
  /// </summary>
  public struct SpanBuffer
  {
    byte[] m_raw;
    int m_offset;
    int m_dataLen;
    int m_readPos;

    public SpanBuffer(byte[] buffer, int dataLen, int readPos)
    {
      m_raw = buffer;
      m_offset = 0;
      m_dataLen = dataLen;
      m_readPos = readPos;
    }

    /// <summary>
    /// dataLen and readPos count from the span's ByteOffset, not from the start of the array.
    /// </summary>
    public SpanBuffer(MrsSpan span, int dataLen, int readPos)
    {
      m_raw = span.Raw();
      m_offset = span.ByteOffset;
      m_dataLen = dataLen;
      m_readPos = readPos;
    }

    public void Dispose()
    {
      BufferManager.Delete(ref m_raw);
      m_dataLen = 0;
      m_readPos = 0;
    }

    public MrsSpan GetData()
    {
      return new MrsSpan(m_raw, m_offset, m_dataLen);
    }

    public int GetDataLen()
    {
      return m_dataLen;
    }

    public int GetReadPos()
    {
      return m_readPos;
    }

    /// <summary>
    /// Slices are taken relative to the start of the data and ignore the read cursor: with 10 bytes
    /// of data, Slice(4) covers bytes 4 to 9.
    /// </summary>
    public MrsSpan Slice(int start)
    {
      return Slice(start, m_dataLen - start);
    }

    public MrsSpan Slice(int start, int length)
    {
      return new MrsSpan(m_raw, m_offset + start, length);
    }

    /// <summary>
    /// Clamps at the end of the data: with 10 bytes and the cursor at 8, ReadNext(5) leaves it at
    /// 10.
    /// </summary>
    public void ReadNext(int length)
    {
      m_readPos = Math.Min(m_readPos + length, m_dataLen);
    }

    /// <summary>
    /// A zero length is accepted even with a null array, and then it only makes sure the buffer has
    /// an array.
    /// </summary>
    public bool Write(byte[] data, int length)
    {
      if (length < 0 || (length > 0 && (data == null || length > data.Length)))
      {
        return false;
      }
      Reserve(length);
      if (length > 0)
      {
        System.Buffer.BlockCopy(data, 0, m_raw, m_offset + m_dataLen, length);
      }
      m_dataLen += length;
      return true;
    }

    public bool WriteUInt8(byte value) { return WriteLE(value, 1); }
    public bool WriteInt32(int value) { return WriteLE((ulong)value, 4); }
    public bool WriteUInt32(uint value) { return WriteLE(value, 4); }

    public bool Read(byte[] data, uint len)
    {
      if (len > m_dataLen - m_readPos || data == null || len > data.Length)
      {
        return false;
      }
      System.Buffer.BlockCopy(m_raw, m_offset + m_readPos, data, 0, (int)len);
      m_readPos += (int)len;
      return true;
    }

    public byte ReadUInt8() { return (byte)ReadLE(1); }
    public sbyte ReadInt8() { return (sbyte)ReadLE(1); }
    public short ReadInt16() { return (short)ReadLE(2); }
    public ushort ReadUInt16() { return (ushort)ReadLE(2); }
    public int ReadInt32() { return (int)ReadLE(4); }
    public uint ReadUInt32() { return (uint)ReadLE(4); }
    public long ReadInt64() { return (long)ReadLE(8); }
    public ulong ReadUInt64() { return ReadLE(8); }
    public float ReadFloat() { return BitConverter.Int32BitsToSingle((int)ReadLE(4)); }
    public double ReadDouble() { return BitConverter.Int64BitsToDouble((long)ReadLE(8)); }

    /// <summary>
    /// Copies only the data bytes to the new array and resets the offset to 0, so spans taken
    /// earlier through GetData or Slice still refer to the old array.
    /// </summary>
    void Reserve(int length)
    {
      if (m_raw == null || m_offset + m_dataLen + length > m_raw.Length)
      {
        byte[] larger = BufferManager.New(BufferManager.GetAllocSize((uint)(m_dataLen + length)));
        if (m_raw != null)
        {
          System.Buffer.BlockCopy(m_raw, m_offset, larger, 0, m_dataLen);
          BufferManager.Delete(ref m_raw);
        }
        m_raw = larger;
        m_offset = 0;
      }
    }

    bool WriteLE(ulong value, int size)
    {
      Reserve(size);
      for (int i = 0; i < size; i++)
      {
        m_raw[m_offset + m_dataLen++] = (byte)(value >> (8 * i));
      }
      return true;
    }

    /// <summary>
    /// Assembles the value lowest byte first: the bytes 34 12 read with size 2 give 0x1234.
    /// </summary>
    ulong ReadLE(int size)
    {
      if (size > m_dataLen - m_readPos)
      {
        return 0;
      }
      ulong value = 0;
      for (int i = 0; i < size; i++)
      {
        value |= (ulong)m_raw[m_offset + m_readPos++] << (8 * i);
      }
      return value;
    }
  }
}
