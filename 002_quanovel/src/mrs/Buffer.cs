using System;
using System.Runtime.InteropServices;

namespace mrs
{
  /// <summary>
  /// Growable byte stream with separate read and write cursors, little-endian. Reads past the
  /// written data fail: the Read methods return false, the ReadX methods return 0, and the read
  /// cursor stays where it was.
  /// </summary>
  public class Buffer : IDisposable
  {
    byte[] m_data;
    int m_writePos;
    int m_readPos;

    public Buffer(int capacity)
    {
      m_data = new byte[Math.Max(capacity, 16)];
    }

    public Buffer(byte[] data)
    {
      m_data = new byte[Math.Max(data.Length, 16)];
      System.Buffer.BlockCopy(data, 0, m_data, 0, data.Length);
      m_writePos = data.Length;
    }

    /// <summary>Copies len bytes from native memory, such as a record payload during its callback.</summary>
    public Buffer(IntPtr data, uint len)
    {
      m_data = new byte[Math.Max((int)len, 16)];
      if (len > 0)
      {
        Marshal.Copy(data, m_data, 0, (int)len);
      }
      m_writePos = (int)len;
    }

    public void Dispose()
    {
      m_data = null;
    }

    /// <summary>The byte at offset index from the read cursor.</summary>
    public byte this[int index]
    {
      get { return m_data[m_readPos + index]; }
    }

    /// <summary>The underlying array, data from index 0; it may be longer than the data.</summary>
    public static explicit operator byte[](Buffer buffer)
    {
      return buffer.m_data;
    }

    /// <summary>A copy of everything written, from index 0.</summary>
    public byte[] GetData()
    {
      byte[] copy = new byte[m_writePos];
      System.Buffer.BlockCopy(m_data, 0, copy, 0, m_writePos);
      return copy;
    }

    public byte[] GetDataRaw()
    {
      return m_data;
    }

    /// <summary>Bytes written and not read yet.</summary>
    public uint GetDataLen()
    {
      return (uint)(m_writePos - m_readPos);
    }

    /// <summary>The read cursor: bytes read so far.</summary>
    public uint GetReadLen()
    {
      return (uint)m_readPos;
    }

    public bool Write(byte[] data)
    {
      return data != null && Write(data, (uint)data.Length);
    }

    public bool Write(byte[] data, uint len)
    {
      if (len == 0)
      {
        return true;
      }
      if (data == null || len > data.Length)
      {
        return false;
      }
      Reserve((int)len);
      System.Buffer.BlockCopy(data, 0, m_data, m_writePos, (int)len);
      m_writePos += (int)len;
      return true;
    }

    public bool Read(byte[] data, uint len)
    {
      if (len > GetDataLen() || data == null || len > data.Length)
      {
        return false;
      }
      System.Buffer.BlockCopy(m_data, m_readPos, data, 0, (int)len);
      m_readPos += (int)len;
      return true;
    }

    public bool WriteUInt8(byte value) { return WriteLE(value, 1); }
    public bool WriteInt16(short value) { return WriteLE((ulong)value, 2); }
    public bool WriteUInt16(ushort value) { return WriteLE(value, 2); }
    public bool WriteInt32(int value) { return WriteLE((ulong)value, 4); }
    public bool WriteUInt32(uint value) { return WriteLE(value, 4); }
    public bool WriteUInt64(ulong value) { return WriteLE(value, 8); }

    public byte ReadUInt8() { return (byte)ReadLE(1); }
    public ushort ReadUInt16() { return (ushort)ReadLE(2); }
    public int ReadInt32() { return (int)ReadLE(4); }
    public uint ReadUInt32() { return (uint)ReadLE(4); }
    public ulong ReadUInt64() { return ReadLE(8); }

    void Reserve(int len)
    {
      if (m_writePos + len > m_data.Length)
      {
        Array.Resize(ref m_data, Math.Max(m_data.Length * 2, m_writePos + len));
      }
    }

    bool WriteLE(ulong value, int size)
    {
      Reserve(size);
      for (int i = 0; i < size; i++)
      {
        m_data[m_writePos++] = (byte)(value >> (8 * i));
      }
      return true;
    }

    ulong ReadLE(int size)
    {
      if (size > m_writePos - m_readPos)
      {
        return 0;
      }
      ulong value = 0;
      for (int i = 0; i < size; i++)
      {
        value |= (ulong)m_data[m_readPos++] << (8 * i);
      }
      return value;
    }
  }
}
