/*
 * Pools RoomRPCRequest objects in a queue so they are reused rather than collected. Each New
 * overload takes a queued object when there is one and otherwise constructs a fresh one. The
 * overloads that take arguments fill a reused object through SetData and a fresh one through the
 * matching constructor. Delete clears a request and queues it for the next New.
 */
using System.Collections.Generic;

namespace quanovel.STREAM.Extensions
{
    /// <summary>
    /// RPC要求管理クラス
    /// 良く使われるため、
    /// 処理が終わってもGCのターゲットとせず再利用する。
    /// </summary>
    internal static class RoomRPCRequestManager
    {
        //--------------------------------------------------------------
        //  変数宣言
        //--------------------------------------------------------------
        private static Queue<RoomRPCRequest> m_RequestQueue;                           //ポインタ格納用

        static RoomRPCRequestManager()
        {
            m_RequestQueue = new Queue<RoomRPCRequest>();
        }

        public static bool Initialize()
        {
            return true;
        }

        /// <summary>
        /// The parameterless overload returns a reused object as Clear left it in Delete, without
        /// setting any data on it.
        /// </summary>
        public static RoomRPCRequest New()
        {
            if (m_RequestQueue.Count > 0)
            {
                return m_RequestQueue.Dequeue();
            }
            return new RoomRPCRequest();
        }

        /// <summary>
        /// Every argument is passed by ref unchanged to SetData or to the constructor, so both
        /// paths are given the same inputs.
        /// </summary>
        public static RoomRPCRequest New(
            ref ulong _roomId,
            ref byte _targets,
            ref int _senderId,
            ref int[] _targetIds,
            ref ushort _targetIdsLen,
            ref BinaryData _data
        )
        {
            if (m_RequestQueue.Count > 0)
            {
                RoomRPCRequest ret = m_RequestQueue.Dequeue();
                ret.SetData(
                    ref _roomId,
                    ref _targets,
                    ref _senderId,
                    ref _targetIds,
                    ref _targetIdsLen,
                    ref _data
                );
                return ret;
            }

            return new RoomRPCRequest(ref _roomId,
                                      ref _targets,
                                      ref _senderId,
                                      ref _targetIds,
                                      ref _targetIdsLen,
                                      ref _data);
        }

        /// <summary>
        /// Fills the result from another request, through SetData on a reused object or through the
        /// constructor that takes a request on a fresh one.
        /// </summary>
        public static RoomRPCRequest New(ref RoomRPCRequest rRef)
        {
            if (m_RequestQueue.Count > 0)
            {
                RoomRPCRequest ret = m_RequestQueue.Dequeue();
                ret.SetData(ref rRef);
                return ret;
            }

            return new RoomRPCRequest(ref rRef);
        }

        /// <summary>
        /// RPCの開放
        /// </summary>
        /// <param name="req">RPC要求</param>
        public static void Delete(ref RoomRPCRequest req)
        {
            // A null reference is ignored, so the queue never holds null and New never returns
            // null from the pool.
            if (req == null)
            {
                return;
            }
            // Clearing before queueing means the parameterless New hands out an emptied object.
            req.Clear();
            m_RequestQueue.Enqueue(req);
        }
    }
}
