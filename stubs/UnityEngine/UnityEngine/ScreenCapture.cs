// Stand-in for UnityEngine.ScreenCapture (Unity engine): screenshots of the (blank) screen: a texture of the screen size times the
// super size, or a PNG file of it (the path relative to the working directory, as in a player).
using System;
using System.IO;

namespace UnityEngine
{
    public static partial class ScreenCapture
    {
        public static Texture2D CaptureScreenshotAsTexture(int superSize)
        {
            int scale = Math.Max(1, superSize);
            return new Texture2D(Math.Max(1, Screen.width * scale), Math.Max(1, Screen.height * scale), TextureFormat.RGBA32, false) { name = "Screenshot" };
        }

        public static void CaptureScreenshot(string filename)
        {
            CaptureScreenshot(filename, 1);
        }

        public static void CaptureScreenshot(string filename, int superSize)
        {
            // Writes at once; Unity writes the file only after the frame renders.
            Texture2D texture = CaptureScreenshotAsTexture(superSize);
            try
            {
                File.WriteAllBytes(Path.GetFullPath(filename), texture.EncodeToPNG());
            }
            catch (Exception e)
            {
                Debug.LogError("CaptureScreenshot: cannot write " + filename + ": " + e.Message);
            }
            Object.Destroy(texture);
        }
    }
}
