/*
 * Holds up to 255 room RPC requests or responses in a fixed 255-slot array plus a count, and
 * serializes them as a UInt16 count followed by each entry's own Pack output. The request side
 * gets its array and entries from RoomRPCBufferManager and RoomRPCRequestManager and hands them
 * back there on Dispose, while the response side allocates with new. Unpack writes into entries
 * already sitting in the slots, so an instance being unpacked into needs those slots filled first,
 * as the parameterless constructors do.
 */
using System;
using quanovel.STREAM.Extensions;

namespace quanovel.STREAM
{
	public class RoomRPCBufferRequest : IDisposable
	{
		/// <summary>
		/// Only the first roomRPCBufferLen slots count as live; Pack, Unpack and Dispose never look
		/// past that count.
		/// </summary>
		public RoomRPCRequest[]			roomRPCBuffer;
		public ushort					roomRPCBufferLen;
		private bool					disposeFlag = false;

		public RoomRPCBufferRequest()
		{
			roomRPCBuffer = RoomRPCBufferManager.New();
			// All 255 slots get an empty request up front so Unpack can read into any of them
			// without allocating.
			for(ushort i = 0; i < 255; i++)
			{
				roomRPCBuffer[i] = RoomRPCRequestManager.New();
			}
			roomRPCBufferLen = 0;
		}

		public RoomRPCBufferRequest(RoomRPCRequest[]		_roomRPCBuffer,
									ushort					_roomRPCBufferLen)
		{
			if(_roomRPCBufferLen > 255)
			{
				throw new ArgumentOutOfRangeException( "In CreateRoomInfo Constructor(arg) : _roomRPCBufferLen" );
			}
			roomRPCBufferLen = _roomRPCBufferLen;
			roomRPCBuffer = RoomRPCBufferManager.New();
			// Only the first len slots are filled here; the rest of the array stays as
			// RoomRPCBufferManager.New returned it.
			for(ushort i = 0; i < roomRPCBufferLen; i++)
			{
				roomRPCBuffer[i] = RoomRPCRequestManager.New(ref _roomRPCBuffer[i]);
			}
		}

		public RoomRPCBufferRequest(System.Collections.Generic.Queue<RoomRPCRequest>		_roomRPCBuffer)
		{
			// The count check runs before any Dequeue, so a queue of more than 255 entries is left
			// untouched when this throws.
			if(_roomRPCBuffer.Count > 255)
			{
				throw new ArgumentOutOfRangeException( "In CreateRoomInfo Constructor(arg) : _roomRPCBufferLen" );
			}
			roomRPCBufferLen = (ushort)_roomRPCBuffer.Count;
			roomRPCBuffer = RoomRPCBufferManager.New();
			for(ushort i = 0; i < roomRPCBufferLen; i++)
			{
				// Dequeue removes entries from the caller's queue in order, and the loop runs
				// Count times, so the queue is empty afterwards.
				var _data = _roomRPCBuffer.Dequeue();
				roomRPCBuffer[i] = RoomRPCRequestManager.New(ref _data);
				_data = null;
			}
		}

		public RoomRPCBufferRequest(ref RoomRPCBufferRequest rRef)
		{
			if(rRef.roomRPCBufferLen > 255)
			{
				throw new ArgumentOutOfRangeException( "In CreateRoomInfo Constructor(arg) : rRef.roomRPCBufferLen" );
			}
			roomRPCBufferLen = rRef.roomRPCBufferLen;
			roomRPCBuffer = RoomRPCBufferManager.New();
			for(ushort i = 0; i < roomRPCBufferLen; i++)
			{
				roomRPCBuffer[i] = RoomRPCRequestManager.New(ref rRef.roomRPCBuffer[i]);
			}
		}

		public ushort payloadType { get { return 4014; } }

		public bool Pack(ref mrs.Buffer buffer)
		{
			if(roomRPCBufferLen > 255)
			{
				return false;
			}

			// Wire layout is a UInt16 count, then each entry packed in slot order; for 2 entries
			// that is 2 bytes followed by the two entries' bytes.
			if(!buffer.WriteUInt16(roomRPCBufferLen))
			{
				return false;
			}

			for(int i = 0; i < roomRPCBufferLen; i++)
			{
				// A failed entry stops packing at once and returns false, leaving whatever was
				// already written in buffer.
				if(!roomRPCBuffer[i].Pack(ref buffer))
				{
					return false;
				}
			}
			
			return true;
		}
		
		public bool Unpack(ref mrs.Buffer buffer)
		{
			// The count is stored only after it is validated, so a count past the 255-entry array
			// never reaches Dispose; after a failed entry it may still exceed the entries read.
			ushort len = buffer.ReadUInt16();

			if(len > 255)
			{
				return false;
			}
			roomRPCBufferLen = len;
			for(int i = 0; i < roomRPCBufferLen; i++)
			{
				if(!roomRPCBuffer[i].Unpack(ref buffer))
				{
					return false;
				}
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
				// Only the first roomRPCBufferLen entries go back to RoomRPCRequestManager; the
				// array itself is returned to RoomRPCBufferManager afterwards.
				for (int i = 0; i < roomRPCBufferLen; i++)
				{
					var data = roomRPCBuffer[i];
					RoomRPCRequestManager.Delete(ref data);
				}
				RoomRPCBufferManager.Delete(ref roomRPCBuffer);
			}

			// Only a call with disposing true sets the flag, so after Dispose(false) a later
			// Dispose() still releases the entries.
			disposeFlag = disposing;
		}
	};

	public class RoomRPCBufferResponse : IDisposable
	{
		public RoomRPCResponse[]			roomRPCBuffer;
		public ushort						roomRPCBufferLen;
		private bool						m_disposed;

		public RoomRPCBufferResponse()
		{
			// Unlike the request buffer, the response buffer allocates its array and all 255
			// entries with new.
			roomRPCBuffer = new RoomRPCResponse[255];
			for(ushort i = 0; i < 255; i++)
			{
				roomRPCBuffer[i] = new RoomRPCResponse();
			}
			roomRPCBufferLen = 0;
		}

		public RoomRPCBufferResponse(ref RoomRPCResponse[]	_roomRPCBuffer,
									 ref ushort				_roomRPCBufferLen)
		{
			if(_roomRPCBufferLen > 255)
			{
				throw new ArgumentOutOfRangeException( "In CreateRoomInfo Constructor(arg) : _roomRPCBufferLen" );
			}
			roomRPCBufferLen = _roomRPCBufferLen;
			roomRPCBuffer = new RoomRPCResponse[255];
			for(ushort i = 0; i < roomRPCBufferLen; i++)
			{
				roomRPCBuffer[i] = new RoomRPCResponse(ref _roomRPCBuffer[i]);
			}
		}

		public RoomRPCBufferResponse(ref RoomRPCBufferResponse rRef)
		{
			if(rRef.roomRPCBufferLen > 255)
			{
				throw new ArgumentOutOfRangeException( "In CreateRoomInfo Constructor(arg) : rRef.roomRPCBufferLen" );
			}
			roomRPCBufferLen = rRef.roomRPCBufferLen;
			roomRPCBuffer = new RoomRPCResponse[255];
			for(ushort i = 0; i < roomRPCBufferLen; i++)
			{
				roomRPCBuffer[i] = new RoomRPCResponse(ref rRef.roomRPCBuffer[i]);
			}
		}

		public ushort payloadType { get { return 4015; } }

		public bool Pack(ref mrs.Buffer buffer)
		{
			if(roomRPCBufferLen > 255)
			{
				return false;
			}

			if(!buffer.WriteUInt16(roomRPCBufferLen))
			{
				return false;
			}

			for(int i = 0; i < roomRPCBufferLen; i++)
			{
				if(!roomRPCBuffer[i].Pack(ref buffer))
				{
					return false;
				}
			}
			
			return true;
		}
		
		public bool Unpack(ref mrs.Buffer buffer)
		{
			ushort len = buffer.ReadUInt16();

			if(len > 255)
			{
				return false;
			}
			roomRPCBufferLen = len;
			for(int i = 0; i < roomRPCBufferLen; i++)
			{
				// Entries are read into the response objects already in the slots, so this relies
				// on those slots having been filled.
				if(!roomRPCBuffer[i].Unpack(ref buffer))
				{
					return false;
				}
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
				// Each non-null live entry is disposed and its slot cleared; then the count goes
				// to 0 and the array reference is dropped.
				for (short i = 0; i < roomRPCBufferLen; i++)
				{
					if (roomRPCBuffer[i] != null)
					{
						roomRPCBuffer[i].Dispose();
						roomRPCBuffer[i] = null;
					}
				}

				roomRPCBufferLen =0;
				roomRPCBuffer = null; 
			}
			
			m_disposed = true;
		}
	};
}
