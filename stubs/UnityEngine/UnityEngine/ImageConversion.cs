// Stand-in for UnityEngine.ImageConversion (Unity engine): LoadImage reads a PNG or JPEG file's header and sizes the texture to it; pixels stay blank.
namespace UnityEngine
{
    public static partial class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            return LoadImage(tex, data, false);
        }

        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable)
        {
            if ((object)tex == null)
            {
                throw new System.NullReferenceException("LoadImage: the texture is null");
            }
            return tex.LoadImageHeader(data);
        }
    }
}
