namespace quanovel.STREAM.Extensions
{
	internal static class RoomMasterSetAddressRequestExtensions
	{
		/// <summary>
		/// Size is the 8-byte room id, the address size, then four u16 fields, for example 8 +
		/// address + 8.
		/// </summary>
		public static uint Size(this RoomMasterSetAddressRequest myself)
		{
			uint size = 0;
			const uint SIZE_OF_ROOM_ID = 8;
            
			//Start
			size += SIZE_OF_ROOM_ID;
			size += myself.address.Size();
			size += 2;//size is u16 type
			size += 2;//size is u16 type
			size += 2;//size is u16 type
			size += 2;//size is u16 type
            
			return size;
		}
	}
}
