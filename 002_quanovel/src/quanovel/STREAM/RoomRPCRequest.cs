/*
 * Defines the room RPC request and response messages and their binary form on an mrs.Buffer. A
 * request carries a room id, a targets byte, a sender id, up to 255 target ids kept in a fixed
 * 255-slot array with a separate count, and a BinaryData payload; a response carries only a Binary
 * payload. The constructors build fresh id arrays and payloads, while SetData and Clear reuse the
 * existing array and payload object so one instance can be refilled. Pack and Unpack handle the
 * fields in the same order so the two sides agree.
 */
using System;

namespace quanovel.STREAM
{
	public class RoomRPCRequest : IDisposable
	{
		public ulong					roomId;
		public byte						targets;
		public int						senderId;
		public int[]					targetIds;
		/// <summary>
		/// Number of live entries at the front of targetIds; values past it are ignored by Pack and
		/// Size.
		/// </summary>
		public ushort					targetIdsLen;
		public BinaryData				data;

		private bool disposeFlag = false;

		public RoomRPCRequest()
		{
			roomId = 0;
			targets = 0;
			senderId = 0;
			targetIds = new int[255];
			targetIdsLen = 0;
			data = new BinaryData();
		}


		public RoomRPCRequest(ref ulong					_roomId,
							  ref byte					_targets,
							  ref int					_senderId,
							  ref int[]					_targetIds,
							  ref ushort				_targetIdsLen,
							  ref BinaryData			_data)
		{
			if(_targetIdsLen > 255)
			{
				throw new ArgumentOutOfRangeException( "In RoomRPCRequest Constructor(arg) : _targetIdsLen" );
			}

			roomId = _roomId;
			targets = _targets;
			senderId = _senderId;
			targetIdsLen = _targetIdsLen;
			targetIds = new int[255];
			// Array.Copy throws if _targetIds holds fewer than targetIdsLen elements; only that
			// many are copied into the new 255-slot array.
			Array.Copy(_targetIds, targetIds, targetIdsLen);
			data = new BinaryData(ref _data);
		}

		public RoomRPCRequest(ref RoomRPCRequest	rRef)
		{
			if(rRef.targetIdsLen > 255)
			{
				throw new ArgumentOutOfRangeException( "In RoomRPCRequest Constructor(arg) : rRef.targetIdsLen" );
			}

			roomId = rRef.roomId;
			targets = rRef.targets;
			senderId = rRef.senderId;
			targetIdsLen = rRef.targetIdsLen;
			targetIds = new int[255];
			Array.Copy(rRef.targetIds, targetIds, targetIdsLen);
			data = new BinaryData(ref rRef.data);
		}

		public ushort payloadType { get { return 4012; } }

		public int Size()
		{
			// Worked case: 3 target ids and a 10-byte payload give 8+1+4+12+2+4+10 = 41 bytes.
			int size = 0;
			size += 8; // roomId
			size += 1; // targets
			size += 4; // senderId
			size += 4 * targetIdsLen; // targetIds
			size += 2; // targetIdsLen
			size += 4; // BinaryData header
			size += data.data_size; // size 합계

			return size;
		}

		public static int DefaultSize()
		{
			// Sums to 23 bytes, counting room for exactly one target id and no payload bytes.
			int size = 0;
			size += 8; // roomId
			size += 1; // targets
			size += 4; // senderId
			size += 4; // targetIds
			size += 2; // targetIdsLen
			size += 4; // BinaryData header

			return size;
		}


		public bool Pack(ref mrs.Buffer buffer)
		{
			if(targetIdsLen > 255)
			{
				return false;
			}

			// Fields go out as roomId, targets, senderId, count, ids, then data, matching Unpack
			// read for read.
			if(!buffer.WriteUInt64(roomId))
			{
				return false;
			}
			if(!buffer.WriteUInt8(targets))
			{
				return false;
			}
			if(!buffer.WriteInt32(senderId))
			{
				return false;
			}

			if(!buffer.WriteUInt16(targetIdsLen))
			{
				return false;
			}

			for(int i = 0; i < targetIdsLen; i++)
			{
				if(!buffer.WriteInt32(targetIds[i]))
				{
					return false;
				}
			}
			
			if(!data.Pack(ref buffer))
			{
				return false;
			}

			return true;
		}
		
		public bool Unpack(ref mrs.Buffer buffer)
		{
			// These reads are not checked for failure; only the id count and the payload's own
			// Unpack can make this return false.
			roomId = buffer.ReadUInt64();
			targets = buffer.ReadUInt8();
			senderId = buffer.ReadInt32();
			targetIdsLen = buffer.ReadUInt16();
			if(targetIdsLen > 255)
			{
				return false;
			}
			for(int i = 0; i < targetIdsLen; i++)
			{
				// Ids go into the existing 255-slot array, which the count check above keeps in
				// bounds.
				targetIds[i] = buffer.ReadInt32();
			}
			
			if(!data.Unpack(ref buffer))
			{
				return false;
			}
			
			return true;
		}


		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		protected void Dispose(bool disposing)
		{
			if (disposeFlag)
			{
				return;
			}

			if (disposing)
			{
				// The payload is disposed and dropped, so Pack, Unpack or Clear on this instance
				// afterwards would reach a null data.
				targetIdsLen = 0;
				targetIds = null;
				data.Dispose();
				data = null;
			}

			disposeFlag = disposing;
		}

		public void Clear()
		{
			roomId = 0;
			targets = 0;
			senderId = 0;
			// The whole 255-slot array is zeroed, not just the live prefix, and only when there
			// were live ids; data.Clear keeps the same payload object for reuse.
			if(targetIdsLen > 0)
			{
				Array.Clear(targetIds, 0, targetIds.Length);
			}
			targetIdsLen = 0;
			data.Clear();
		}


		public void SetData(ref ulong					_roomId,
							ref byte					_targets,
							ref int						_senderId,
							ref int[]					_targetIds,
							ref ushort					_targetIdsLen,
							ref BinaryData				_data)
		{
			if(_targetIdsLen > 255)
			{
				throw new ArgumentOutOfRangeException( "In RoomRPCRequest Constructor(arg) : _targetIdsLen" );
			}

			roomId = _roomId;
			targets = _targets;
			senderId = _senderId;
			targetIdsLen = _targetIdsLen;
			// The existing array is reused unless its length differs from 255, so repeated SetData
			// calls don't allocate a new one.
			if(targetIds.Length != 255)
			{
				targetIds = new int[255];
			}
			Array.Copy(_targetIds, targetIds, targetIdsLen);
			// The payload bytes are copied into the existing BinaryData through CopyFrom instead
			// of replacing it, unlike the constructors, which build a new BinaryData.
			data.CopyFrom(_data.data, _data.data_size);
		}

		public void SetData(ref RoomRPCRequest rRef)
		{
			if(rRef.targetIdsLen > 255)
			{
				throw new ArgumentOutOfRangeException( "In RoomRPCRequest Constructor(arg) : rRef.targetIdsLen" );
			}

			roomId = rRef.roomId;
			targets = rRef.targets;
			senderId = rRef.senderId;
			targetIdsLen = rRef.targetIdsLen;
			if(targetIds.Length != 255)
			{
				targetIds = new int[255];
			}
			// As in the other overload, Array.Copy throws if rRef.targetIds is shorter than the
			// count.
			Array.Copy(rRef.targetIds, targetIds, targetIdsLen);
			data.CopyFrom(rRef.data.data, rRef.data.data_size);
		}
	};


	public class RoomRPCResponse : IDisposable
	{
		public Binary					data;
		private bool					m_disposed;

		public RoomRPCResponse()
		{
			data = new Binary();
		}

		public RoomRPCResponse(	ref Binary _data)
		{
			data = new Binary(ref _data);
		}

		public RoomRPCResponse(	ref RoomRPCResponse rRef)
		{
			data = new Binary( ref rRef.data );
		}

		public ushort payloadType { get { return 4013; } }

		/// <summary>
		/// A response's wire form is just its Binary payload's own Pack output.
		/// </summary>
		public bool Pack(ref mrs.Buffer buffer)
		{
			if(!data.Pack(ref buffer))
			{
				return false;
			}
			return true;
		}
		
		public bool Unpack(ref mrs.Buffer buffer)
		{
			if(!data.Unpack(ref buffer))
			{
				return false;
			}
			return true;
		}
		
		
		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}
		
		public void Dispose(bool disposing)
		{
			if (m_disposed)
			{
				return;
			}
			
			if (disposing)
			{
				data.Dispose();
				data = null;
			}
			
			// Unlike RoomRPCRequest, the flag is set whatever disposing is, so any call marks the
			// response as done.
			m_disposed = true;
		}
	};
}
