/*
 * Pools byte arrays whose lengths are multiples of 1024 so they can be reused rather than
 * reallocated. New hands out a queued array of the exact requested length, or allocates a new one
 * rounded up by GetAllocSize when none is queued. Delete zeroes a returned array and queues it by
 * its length. Lengths 1024 and 2048 have their own queues, and other lengths live in a dictionary
 * keyed by length.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace mrs
{
  public static class BufferManager
  {
    /// <summary>
    /// Every pooled length is a multiple of this.
    /// </summary>
    const uint s_AlignLen = 1024;
    /// <summary>
    /// Initial capacity of each queue; a queue can still grow past it.
    /// </summary>
    const int s_QueueCount = 100;

    /// <summary>
    /// Maps an exact length to its queue; Delete adds a queue the first time it sees a new aligned
    /// length.
    /// </summary>
    static Dictionary<uint, Queue<byte[]>> s_dicBuffer;
    static Queue<byte[]> s_queue_byte_1024;
    static Queue<byte[]> s_queue_byte_2048;

    static BufferManager()
    {
      s_dicBuffer = new Dictionary<uint, Queue<byte[]>>();

      s_queue_byte_1024 = new Queue<byte[]>(s_QueueCount);
      s_queue_byte_1024.Enqueue(new byte[s_AlignLen]);

      s_queue_byte_2048 = new Queue<byte[]>(s_QueueCount);
      s_queue_byte_2048.Enqueue(new byte[2048]);
    }

    public static bool Initialize()
    {
      s_dicBuffer.Add(s_AlignLen, s_queue_byte_1024);
      s_dicBuffer.Add(2048, s_queue_byte_2048);
      return true;
    }

    /// <summary>
    /// Rounds up to the next multiple of 1024 by repeated addition, so 1500 goes 1024, then 2048;
    /// zero gives 1024.
    /// </summary>
    public static uint GetAllocSize(uint size)
    {
      if (size == 0)
      {
        return s_AlignLen;
      }

      uint ret = 0;

      do
      {
        ret += s_AlignLen;
      } while (ret < size);

      return ret;
    }

    /// <summary>
    /// The pool lookup uses the exact requested size, so New(1500) finds no queue and allocates a
    /// fresh 2048-byte array even when 2048-byte buffers are pooled.
    /// </summary>
    public static byte[] New(uint size)
    {
      switch(size)
      {
        case 0:
        case 1024:
          if (s_queue_byte_1024.Count == 0)
          {
            return new byte[s_AlignLen];
          }
          return s_queue_byte_1024.Dequeue();
        case 2048:
          if (s_queue_byte_2048.Count == 0)
          {
            return new byte[2048];
          }
          return s_queue_byte_2048.Dequeue();
        default:
          Queue<byte[]> queue = null;
          if (s_dicBuffer.TryGetValue(size, out queue))
          {
            if (queue == null || queue.Count <= 0)
            {
              uint newsize = GetAllocSize(size);
              return new byte[newsize];
            }
            else
            {
              return queue.Dequeue();
            }
          }
          else
          {
            uint newsize = GetAllocSize(size);
            return new byte[newsize];
          }
      }
    }

    /// <summary>
    /// Rejects empty arrays and lengths not divisible by 1024, and nulls the caller's reference
    /// after pooling.
    /// </summary>
    public static bool Delete(ref byte[] buffer)
    {
      if (buffer == null)
      {
        return false;
      }
      if (buffer.Length == 0)
      {
        return false;
      }
      uint buflen = (uint)buffer.Length;
      uint mod = buflen % s_AlignLen;
      if (mod != 0)
      {
        return false;
      }
      buffer.Clear();

      switch (buflen)
      {
        case 1024:
          s_queue_byte_1024.Enqueue(buffer);
          break;
        case 2048:
          s_queue_byte_2048.Enqueue(buffer);
          break;
        default:
          Queue<byte[]> queue = null;
          if (s_dicBuffer.TryGetValue(buflen, out queue))
          {
            queue.Enqueue(buffer);
          }
          else
          {
            queue = new Queue<byte[]>(s_QueueCount);
            queue.Enqueue(buffer);
            s_dicBuffer.Add(buflen, queue);
          }
          break;
      }
      buffer = null;
      return true;
    }

    public static bool EvalBufferSize(uint size)
    {
      if (size % s_AlignLen != 0)
      {
        return false;
      }
      return true;
    }
  }
}
