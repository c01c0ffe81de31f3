// Stand-in for Unity's ImageConversion: LoadImage takes a PNG or JPEG file's size (no pixels are
// decoded) and returns false for anything else, as Unity does for data it cannot read.
namespace UnityEngine
{
    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            if (data == null || data.Length < 24)
            {
                return false;
            }
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                return tex.Reinitialize(BigEndian(data, 16, 4), BigEndian(data, 20, 4));
            }
            if (data[0] != 0xFF || data[1] != 0xD8)
            {
                return false;
            }
            // JPEG: walk the marker segments up to a start-of-frame, which holds height then width.
            for (int i = 2; i + 9 < data.Length && data[i] == 0xFF; i += 2 + BigEndian(data, i + 2, 2))
            {
                byte marker = data[i + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    return tex.Reinitialize(BigEndian(data, i + 7, 2), BigEndian(data, i + 5, 2));
                }
            }
            return false;
        }

        private static int BigEndian(byte[] data, int offset, int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++)
            {
                value = (value << 8) | data[offset + i];
            }
            return value;
        }
    }
}
