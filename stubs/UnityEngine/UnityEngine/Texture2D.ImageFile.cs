// Stand-in for UnityEngine.Texture2D made from an image file (Unity engine): the size comes from the PNG/JPEG header (LoadImage,
// Resources and asset bundles); the pixels stay blank, nothing is decoded.
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public partial class Texture2D
    {
        [ModuleInitializer]
        internal static void RegisterImageFileLoader()
        {
            Resources.Loaders.Add(LoadFromImageFile);
        }

        // A texture asset for a .png/.jpg file when the requested type accepts a Texture2D.
        static Object LoadFromImageFile(string file, Type type)
        {
            string extension = Path.GetExtension(file).ToLowerInvariant();
            if ((extension != ".png" && extension != ".jpg" && extension != ".jpeg") || !type.IsAssignableFrom(typeof(Texture2D)))
            {
                return null;
            }
            var texture = new Texture2D(2, 2);
            if (!texture.LoadImageHeader(File.ReadAllBytes(file)))
            {
                return null;
            }
            texture.name = Path.GetFileNameWithoutExtension(file);
            return texture;
        }

        // Sizes the texture to the image (RGBA32 for PNG, RGB24 for JPEG); false, texture unchanged, when the data is neither.
        internal bool LoadImageHeader(byte[] data)
        {
            int w, h;
            TextureFormat f;
            if (!ReadImageSize(data, out w, out h, out f))
            {
                return false;
            }
            m_Width = w;
            m_Height = h;
            format = f;
            m_Pixels = new Color[w * h];
            return true;
        }

        static bool ReadImageSize(byte[] d, out int width, out int height, out TextureFormat format)
        {
            width = height = 0;
            format = TextureFormat.RGBA32;
            if (d == null || d.Length < 24)
            {
                return false;
            }
            // PNG: signature, then the IHDR chunk with big-endian width and height.
            if (d[0] == 0x89 && d[1] == 0x50 && d[2] == 0x4E && d[3] == 0x47)
            {
                width = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                height = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return width > 0 && height > 0;
            }
            // JPEG: walk the segments up to a start-of-frame marker (C0..CF except C4, C8, CC).
            if (d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF)
                    {
                        i++;
                        continue;
                    }
                    byte marker = d[i + 1];
                    if (marker == 0xFF)
                    {
                        i++;
                        continue;
                    }
                    if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7))
                    {
                        i += 2;
                        continue;
                    }
                    int length = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        height = (d[i + 5] << 8) | d[i + 6];
                        width = (d[i + 7] << 8) | d[i + 8];
                        format = TextureFormat.RGB24;
                        return width > 0 && height > 0;
                    }
                    i += 2 + length;
                }
            }
            return false;
        }
    }
}
