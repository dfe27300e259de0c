// Stand-in for UnityEngine.ImageConversion (Unity engine core): LoadImage reads a PNG or JPEG's size into the
// texture (the pixels are not decoded: nothing is drawn) and says whether the data was such an image.
namespace UnityEngine
{
	public static partial class ImageConversion
	{
		public static bool LoadImage(this Texture2D tex, byte[] data)
		{
			if (data == null)
				return false;
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
			{
				tex.width = BigEndian(data, 16, 4);
				tex.height = BigEndian(data, 20, 4);
				return true;
			}
			if (data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8)
				return false;
			// JPEG: the frame header (SOFn) holds the size.
			for (int i = 2; i + 9 < data.Length;)
			{
				if (data[i] != 0xFF)
					return false;
				byte marker = data[i + 1];
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
				{
					tex.height = BigEndian(data, i + 5, 2);
					tex.width = BigEndian(data, i + 7, 2);
					return true;
				}
				i += 2 + BigEndian(data, i + 2, 2);
			}
			return false;
		}

		static int BigEndian(byte[] data, int offset, int count)
		{
			int value = 0;
			for (int i = 0; i < count; i++)
				value = (value << 8) | data[offset + i];
			return value;
		}
	}
}
