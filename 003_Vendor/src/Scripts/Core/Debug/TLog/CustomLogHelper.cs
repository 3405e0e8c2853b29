/*
 * Builds Texture2D objects filled with a single color. Every overload ends in the width-and-height
 * version, which fills all pixels, calls Apply and sets hideFlags.
 */
namespace NordaVan.TCore.TDebug.TLog
{


    using UnityEngine;

    
    public class CustomLogHelper
    {
        public static Texture2D GetTexture(int size, int r, int g, int b, HideFlags hideFlags, float alpha = 1f){
            // Channel values from 0 to 255 are scaled into Color's 0 to 1 range; e.g. 255 becomes
            // 1.
            return GetTexture(size, size, new Color(r / 255f, g / 255f, b / 255f, alpha), hideFlags);
        }

        public static Texture2D GetTexture(int size, int color, HideFlags hideFlags, float alpha = 1f){
            // One value for r, g and b gives a gray; e.g. 128 becomes about 0.502.
            float c = color / 255f;
            return GetTexture(size, size, new Color(c, c, c, alpha), hideFlags);
        }

        public static Texture2D GetTexture(int w, int h, Color color, HideFlags hideFlags){
            Texture2D tex = new Texture2D(w, h);
            Color[] pxls = new Color[w * h];
            for (int idx = 0; idx < pxls.Length; idx++)
            {
                pxls[idx] = color;
            }
            tex.SetPixels(pxls); tex.Apply();
            tex.hideFlags = hideFlags;
            return tex;
        }
    }
}
