/*
 * Copies a camera's full settings and packs depth-style floats into 8-bit colour channels and
 * back. Each channel holds a further factor of 255 in precision.
 */
using UnityEngine;

namespace NordaVan.TCore.TUtilities.TStatic
{
    public static partial class CameraHelper
    {
        #region Camera Settings

        public static void CopyCameraSettings (Camera source, ref Camera target)
        {
            if (source == null || target == null)
            {
                return;
            }

            // Camera.CopyFrom takes over all settings of the source camera.
            target.CopyFrom (source);
        }

        #endregion

        #region Depth Encoding

        // Packs a value in [0; 1) into 8 bit colour channels, as the depth shaders write it (UnityCG EncodeFloatRG/RGBA).
        public static Color EncodeFloatRG (float value)
        {
            // For value 0.5: r = 0.5, g = frac(127.5) = 0.5, then r -= 0.5/255 gives about
            // 0.49804. Decoding gives 0.49804 + 0.5/255 = 0.5. A value of 1 encodes as 0.
            float r = Frac (value);
            float g = Frac (value * 255.0f);
            r -= g / 255.0f;
            return new Color (r, g, 0.0f, 0.0f);
        }

        public static Color EncodeFloatRGBA (float value)
        {
            float r = Frac (value);
            float g = Frac (value * 255.0f);
            float b = Frac (value * 65025.0f);
            float a = Frac (value * 16581375.0f);
            // Each channel subtracts the part the next channel carries, so the weighted sum
            // rebuilds the value.
            r -= g / 255.0f;
            g -= b / 255.0f;
            b -= a / 255.0f;
            return new Color (r, g, b, a);
        }

        public static float DecodeFloatRG (float x, float y)
        {
            return x + y / 255.0f;
        }

        public static float DecodeFloatRGBA (Color color)
        {
            // Weights are 1, 1/255, 1/255² and 1/255³.
            return color.r + color.g / 255.0f + color.b / 65025.0f + color.a / 16581375.0f;
        }

        private static float Frac (float value)
        {
            // Floor-based, so negative input wraps: -0.25 gives 0.75.
            return value - Mathf.Floor (value);
        }

        #endregion
    }
}
