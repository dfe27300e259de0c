/*
 * Pools 255-element RoomRPCRequest arrays in a queue so they are reused rather than collected. New
 * takes a queued array, or allocates one when the queue is empty. Delete clears an array, queues
 * it and nulls the caller's variable.
 */
using System;
using System.Collections.Generic;

namespace quanovel.STREAM.Extensions
{
    /// <summary>
    /// RPCBuffer要求管理クラス
    /// 良く使われるためあらかじめ確保しておいたものを参照し、
    /// 処理が終わってもGCのターゲットとせず再利用する。
    /// </summary>
    internal static class RoomRPCBufferManager
    {
        //--------------------------------------------------------------
        //  変数宣言
        //--------------------------------------------------------------
        private static Queue<RoomRPCRequest[]> m_RequestQueue;                           //ポインタ格納用

        static RoomRPCBufferManager()
        {
            m_RequestQueue = new Queue<RoomRPCRequest[]>();
            // One array is queued up front, so the first New needs no allocation.
            m_RequestQueue.Enqueue(new RoomRPCRequest[255]);
        }

        public static bool Initialize()
        {
            return true;
        }

        public static RoomRPCRequest[] New()
        {
            if (m_RequestQueue.Count > 0)
            {
                return m_RequestQueue.Dequeue();
            }
            return new RoomRPCRequest[255];
        }

        /// <summary>
        /// RPCの開放
        /// </summary>
        /// <param name="req">RPC要求</param>
        public static void Delete(ref RoomRPCRequest[] req)
        {
			// Only arrays of exactly 255 elements are pooled. Any other array is left as it is,
			// and the caller's reference stays set.
			if(req.Length != 255)
			{
				return;
			}
        	Array.Clear(req, 0, req.Length);
            m_RequestQueue.Enqueue(req);
            // Nulling the caller's variable stops it from using an array that a later New may hand
            // out again.
            req = null;
        }
    }
}
