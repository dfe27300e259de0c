/*
 * Keeps bytes in an array taken from mrs.BufferManager, where data.Length is the pooled capacity
 * and data_size counts the valid bytes at its start. The copying constructors, CopyFrom and Unpack
 * size the array with GetAllocSize. CopyFrom and Unpack reuse the current array when it is large
 * enough; otherwise they hand it back with Delete and take a new one. Pack writes data_size and
 * then that many bytes, so spare capacity is never sent. Dispose returns the array to the manager.
 */
using System;

namespace quanovel.STREAM
{
    public sealed class BinaryData : IDisposable
    {
        /// <summary>
        /// Count of meaningful bytes in data; it can be smaller than data.Length.
        /// </summary>
        public int data_size;
        public byte[] data;

        bool dispose = false;

        public BinaryData()
        {
            data = mrs.BufferManager.New(0);
            data_size = data.Length;
        }

        public BinaryData(BinaryData _data)
        {
            data_size = _data.data_size;

            data = mrs.BufferManager.New(mrs.BufferManager.GetAllocSize((uint)data_size));
            Buffer.BlockCopy(_data.data, 0, data, 0, data_size);
        }

        public BinaryData(ref BinaryData _data)
        {
            data_size = _data.data_size;

            data = mrs.BufferManager.New(mrs.BufferManager.GetAllocSize((uint)data_size));
            Buffer.BlockCopy(_data.data, 0, data, 0, data_size);
        }

        public BinaryData(byte[] _data)
        {
            data_size = _data.Length;

            // Empty input leaves data null, and CopyFrom and Unpack allocate when they find null.
            if (data_size == 0)
            {
                data = null;
                return;
            }

            data = mrs.BufferManager.New(mrs.BufferManager.GetAllocSize((uint)data_size));
            Buffer.BlockCopy(_data, 0, data, 0, data_size);
        }

        public BinaryData(byte[] _data, int _data_size)
        {
            data_size = _data_size;

            if (data_size == 0)
            {
                data = null;
                return;
            }

            data = mrs.BufferManager.New(mrs.BufferManager.GetAllocSize((uint)data_size));
            Buffer.BlockCopy(_data, 0, data, 0, _data_size);
        }

        public BinaryData(ref mrs.Buffer buffer)
        {
            data_size = (int)buffer.GetDataLen();

            if (data_size == 0)
            {
                data = null;
                return;
            }

            data = mrs.BufferManager.New(mrs.BufferManager.GetAllocSize((uint)data_size));
            Buffer.BlockCopy(buffer.GetDataRaw(), (int)buffer.GetReadLen(), data, 0, data_size);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose 함수
        /// </summary>
        public void Dispose(bool _dispose)
        {
            // Later calls return here, so Delete runs at most once.
            if (dispose)
                return;

            if (_dispose)
            {
                mrs.BufferManager.Delete(ref data);
            }

            dispose = true;
        }

        public void CopyFrom(byte[] src, int copy_len)
        {
            // With a 16-byte array, copy_len 10 reuses it and sets data_size to 10. With copy_len
            // 20 it deletes that array and allocates GetAllocSize(20).
            if (data == null || data.Length < copy_len)
            {
                mrs.BufferManager.Delete(ref data);
                data = mrs.BufferManager.New(mrs.BufferManager.GetAllocSize((uint)copy_len));
            }

            data_size = copy_len;
            Buffer.BlockCopy(src, 0, data, 0, copy_len);
        }

        public void Clear()
        {
            if (data == null || data.Length == 0)
                return;

            // Zeroes the whole capacity, not just the first data_size bytes, before marking it
            // empty.
            Array.Clear(data, 0, data.Length);
            data_size = 0;
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            buffer.WriteUInt32((uint)data_size);
            return buffer.Write(data, (uint)data_size);
        }
        
        public bool Unpack(ref mrs.Buffer buffer)
        {
            data_size = (int)buffer.ReadUInt32();
            // Uses the same reuse rule as CopyFrom: the array is replaced only when it is missing
            // or shorter than the incoming size.
            if (data == null || data.Length < data_size)
            {
                mrs.BufferManager.Delete(ref data);
                data = mrs.BufferManager.New(mrs.BufferManager.GetAllocSize((uint)data_size));
            }
            return buffer.Read(data, (uint)data_size);
        }
    }
}
