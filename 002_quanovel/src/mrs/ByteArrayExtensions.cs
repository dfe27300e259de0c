/*
 * Zeroes every byte in place, used before pooling a buffer.
 */
using System;
using UnityEngine;
 
namespace mrs
{
  public static class ByteArrayExtensions
  {
    public static void Clear(this byte[] myself)
    {
        Array.Clear(myself,0,myself.Length);
    }
  }
}
