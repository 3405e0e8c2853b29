/*
 * Bakes a Unity Gradient into a Texture2D. The gradient is sampled along the texture's longer
 * side, and each sample is repeated across the shorter side.
 */
using UnityEngine;

namespace NordaVan.TCore.TUtilities.TStatic
{
    public class TextureHelper
    {
        public static Texture2D GradientToTexture(Gradient gradient, int width, int height)
        {
            if (gradient == null)
            {
                return null;
            }

            // Mipmaps are enabled, and Clamp wrapping keeps sampling at the edges from wrapping to
            // the opposite color.
            Texture2D gradientTexture = new Texture2D(width, height, TextureFormat.ARGB32, true)
            {
                wrapMode = TextureWrapMode.Clamp
            };
            // fill in texture
            Color[] bcolors = new Color[width * height];
            //the biggest, the most detail
            //https://answers.unity.com/questions/51886/setpixels-order.html
            bool bHorizontal = width >= height;
            // A square texture takes the horizontal branch.
            int iSize = bHorizontal ? width : height;
            int iSize2D = bHorizontal ? height : width;
            // Steps so the first pixel samples 0 and the last samples 1: a width of 256 gives a
            // step of 1/255.
            float fInverseSize = 1.0f / (iSize - 1);
            for (int i = 0; i < iSize; i++)
            {
                Color color = gradient.Evaluate(i * fInverseSize);
                for (int j = 0; j < iSize2D; j++)
                {
                    // SetPixels reads rows one after another. Horizontal puts row j, column i at j
                    // * width + i, so width 4, row 1, column 2 is index 6. Vertical varies the
                    // color per row i.
                    int iIndex = bHorizontal ?
                        (j * iSize) + i :
                        (i * iSize2D) + j;
                    bcolors[iIndex] = color;
                }
            }

            gradientTexture.SetPixels(bcolors);
            // Apply uploads the pixel array to the GPU; without it the texture renders without the
            // new colors.
            gradientTexture.Apply();
            return gradientTexture;
        }
    }
}
