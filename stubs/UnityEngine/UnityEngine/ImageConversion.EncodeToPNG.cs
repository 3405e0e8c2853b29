// Stand-in for ImageConversion.EncodeToPNG (Unity engine): a real PNG file of the texture's held pixels (blank unless set or read
// back): 8-bit RGB for RGB24 textures, else RGBA; rows from the top, zlib (deflate) data with its Adler-32, chunks with CRC-32.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static partial class ImageConversion
    {
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            if ((object)tex == null)
            {
                throw new NullReferenceException("EncodeToPNG: the texture is null");
            }
            int width = tex.width;
            int height = tex.height;
            // Every format but RGB24 is written here as 8-bit RGBA, whereas Unity writes
            // single-channel red formats such as R8 as grayscale.
            bool alpha = tex.format != TextureFormat.RGB24;
            int channels = alpha ? 4 : 3;
            Color[] pixels = tex.m_Pixels ?? new Color[0];

            // Unity keeps rows from the bottom; PNG stores them from the top, each after a filter byte (0: none).
            byte[] raw = new byte[height * (1 + width * channels)];
            int o = 0;
            for (int y = height - 1; y >= 0; y--)
            {
                raw[o++] = 0;
                for (int x = 0; x < width; x++)
                {
                    int i = y * width + x;
                    Color c = i < pixels.Length ? pixels[i] : new Color(0f, 0f, 0f, 0f);
                    raw[o++] = ToByte(c.r);
                    raw[o++] = ToByte(c.g);
                    raw[o++] = ToByte(c.b);
                    if (alpha)
                    {
                        raw[o++] = ToByte(c.a);
                    }
                }
            }

            using (MemoryStream png = new MemoryStream())
            {
                png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
                byte[] header = new byte[13];
                WriteUInt32(header, 0, (uint)width);
                WriteUInt32(header, 4, (uint)height);
                header[8] = 8;
                header[9] = (byte)(alpha ? 6 : 2);
                WriteChunk(png, "IHDR", header);
                WriteChunk(png, "IDAT", Zlib(raw));
                WriteChunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        static byte ToByte(float v)
        {
            return (byte)Mathf.RoundToInt(Mathf.Clamp01(v) * 255f);
        }

        static byte[] Zlib(byte[] data)
        {
            using (MemoryStream output = new MemoryStream())
            {
                output.WriteByte(0x78);
                output.WriteByte(0x9C);
                using (DeflateStream deflate = new DeflateStream(output, CompressionMode.Compress, true))
                {
                    deflate.Write(data, 0, data.Length);
                }
                uint a = 1, b = 0;
                foreach (byte d in data)
                {
                    a = (a + d) % 65521;
                    b = (b + a) % 65521;
                }
                byte[] adler = new byte[4];
                WriteUInt32(adler, 0, (b << 16) | a);
                output.Write(adler, 0, 4);
                return output.ToArray();
            }
        }

        static void WriteChunk(Stream stream, string type, byte[] data)
        {
            byte[] length = new byte[4];
            WriteUInt32(length, 0, (uint)data.Length);
            stream.Write(length, 0, 4);
            byte[] body = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
            Buffer.BlockCopy(data, 0, body, 4, data.Length);
            stream.Write(body, 0, body.Length);
            byte[] crc = new byte[4];
            WriteUInt32(crc, 0, Crc32.Compute(body, 0, body.Length));
            stream.Write(crc, 0, 4);
        }

        static void WriteUInt32(byte[] d, int i, uint v)
        {
            d[i] = (byte)(v >> 24);
            d[i + 1] = (byte)(v >> 16);
            d[i + 2] = (byte)(v >> 8);
            d[i + 3] = (byte)v;
        }
    }
}
