// Stand-in for Unity's ImageConversion: LoadImage takes a PNG or JPEG file's size (no pixels are
// decoded) and returns false for anything else, as Unity does for data it cannot read; PNG
// encoding is real (zlib through System.IO.Compression).
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    /// <summary>
    /// LoadImage reads only the size: a PNG's width and height from the IHDR fields at bytes 16 and
    /// 20, or a JPEG's from the first start-of-frame segment, then hands them to Reinitialize.
    /// EncodePng writes 8-bit RGBA rows with filter byte 0 into one IDAT chunk, each chunk ending
    /// in a CRC-32 of its type and data.
    /// </summary>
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

        internal static byte[] EncodePng(Color32[] pixels, int width, int height)
        {
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                for (int y = 0; y < height; y++)
                {
                    z.WriteByte(0);
                    for (int x = 0; x < width; x++)
                    {
                        Color32 c = pixels[y * width + x];
                        z.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4);
                    }
                }
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            Put(header, 0, width);
            Put(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void Chunk(MemoryStream png, string type, byte[] data)
        {
            byte[] head = new byte[8];
            Put(head, 0, data.Length);
            for (int i = 0; i < 4; i++)
            {
                head[4 + i] = (byte)type[i];
            }
            png.Write(head, 0, 8);
            png.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
                }
            }
            byte[] end = new byte[4];
            Put(end, 0, (int)~crc);
            png.Write(end, 0, 4);
        }

        private static void Put(byte[] data, int offset, int value)
        {
            data[offset] = (byte)(value >> 24);
            data[offset + 1] = (byte)(value >> 16);
            data[offset + 2] = (byte)(value >> 8);
            data[offset + 3] = (byte)value;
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
