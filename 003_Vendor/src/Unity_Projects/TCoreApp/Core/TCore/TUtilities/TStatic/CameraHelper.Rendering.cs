/*
 * Camera rendering utilities. Settings can be copied from a preset camera by flag, and a camera
 * can be rendered into a pooled temporary texture. A rendering is read back into a Texture2D in
 * three steps: GetResolveRenderingData creates the targets, ResolveRenderingData blits and reads,
 * and the temporaries are then released. The one-call ResolveRenderingData does all three steps.
 * The caller owns and destroys the returned Texture2D.
 */
using System;
using UnityEngine;

namespace NordaVan.TCore.TUtilities.TStatic
{
    public static partial class CameraHelper
    {
        // Channels a rendering is read back with.
        [Flags]
        public enum ERenderTextureResolveFlags
        {
            /// <summary>
            /// Flags combine: Color | Alpha = 3 keeps both.
            /// </summary>
            Color = 1,
            /// <summary>
            /// Alpha selects an RGBA read texture and an unpremultiply target.
            /// </summary>
            Alpha = 2
        }

        // Settings CopyCameraSettingsManual takes over from a preset camera.
        [Flags]
        public enum ECameraCopyFlags
        {
            ClearFlags = 1,
            BackgroundColor = 2,
            CullingMask = 4,
            FieldOfView = 8,
            ClipPlanes = 16,
            Orthographic = 32,
            RenderingPath = 64,
            HDR = 128
        }

        #region Camera Settings

        /// <summary>
        /// Each set flag copies its group independently, e.g. ClipPlanes | HDR = 144 copies near,
        /// far and allowHDR only. If either camera is null, nothing is copied.
        /// </summary>
        public static void CopyCameraSettingsManual (Camera source, ref Camera target, ECameraCopyFlags flags)
        {
            if (source == null || target == null)
            {
                return;
            }

            if ((flags & ECameraCopyFlags.ClearFlags) != 0)
            {
                target.clearFlags = source.clearFlags;
            }

            if ((flags & ECameraCopyFlags.BackgroundColor) != 0)
            {
                target.backgroundColor = source.backgroundColor;
            }

            if ((flags & ECameraCopyFlags.CullingMask) != 0)
            {
                target.cullingMask = source.cullingMask;
            }

            if ((flags & ECameraCopyFlags.FieldOfView) != 0)
            {
                target.fieldOfView = source.fieldOfView;
            }

            if ((flags & ECameraCopyFlags.ClipPlanes) != 0)
            {
                target.nearClipPlane = source.nearClipPlane;
                target.farClipPlane = source.farClipPlane;
            }

            // orthographicSize travels with the projection mode.
            if ((flags & ECameraCopyFlags.Orthographic) != 0)
            {
                target.orthographic = source.orthographic;
                target.orthographicSize = source.orthographicSize;
            }

            if ((flags & ECameraCopyFlags.RenderingPath) != 0)
            {
                target.renderingPath = source.renderingPath;
            }

            if ((flags & ECameraCopyFlags.HDR) != 0)
            {
                target.allowHDR = source.allowHDR;
            }
        }

        public static bool CameraIsHDR (this Camera camera)
        {
            return camera != null && camera.allowHDR;
        }

        #endregion

        #region Render Textures

        // Renders the camera once into rt; the camera's own target is kept.
        public static void RenderCameraToRenderTexture (Camera camera, RenderTexture rt)
        {
            if (camera == null || rt == null)
            {
                return;
            }

            // The camera's own target is put back after the synchronous Render, so its regular
            // output is unaffected.
            RenderTexture targetBak = camera.targetTexture;
            camera.targetTexture = rt;
            camera.Render ();
            camera.targetTexture = targetBak;
        }

        // A temporary render texture of the size for the camera, (re)made when missing or of another size.
        public static void GetRenderTexture (Camera camera, int width, int height, ref RenderTexture rt, bool fHDR = false)
        {
            // Sizes of zero or less become 1, e.g. width 0 gives 1.
            width = Mathf.Clamp (width, 1, 16384);
            height = Mathf.Clamp (height, 1, 16384);

            // Only the size is compared, so a texture with the same size but a different HDR
            // setting is kept.
            if (rt != null && rt.width == width && rt.height == height)
            {
                return;
            }

            // rt must be a temporary texture, because the old one goes back to the pool through
            // ReleaseTemporary.
            ReleaseTemporaryRenderTexture (rt);
            // HDR only when requested and the camera is null or allows HDR. The texture gets a
            // 24-bit depth buffer.
            bool bHDR = fHDR && (camera == null || camera.CameraIsHDR ());
            rt = RenderTexture.GetTemporary (width, height, 24, bHDR ? RenderTextureFormat.DefaultHDR : RenderTextureFormat.Default);
        }

        public static void ReleaseTemporaryRenderTexture (RenderTexture rt)
        {
            if (rt != null)
            {
                RenderTexture.ReleaseTemporary (rt);
            }
        }

        #endregion

        #region Resolve

        // Reads a rendering back into a new texture of its size: RGBA with the Alpha flag (unpremultiplied by the material
        // when there is one), else RGB; without the Color flag the colour channels are black.
        public static Texture2D ResolveRenderingData (RenderTexture rt, ERenderTextureResolveFlags flags, Material materialUnpremultiply)
        {
            if (rt == null)
            {
                return null;
            }

            RenderTexture rtResolve = null, rtUnpremultiply = null;
            Texture2D tex2D = null;
            // Order matters: the targets must exist before the blit, and the temporaries are
            // released only after ReadPixels has copied the data.
            GetResolveRenderingData (rt, flags, ref rtResolve, ref rtUnpremultiply, ref tex2D);
            ResolveRenderingData (rt, rtResolve, rtUnpremultiply, tex2D, materialUnpremultiply);
            ReleaseTemporaryRenderTexture (rtResolve);
            ReleaseTemporaryRenderTexture (rtUnpremultiply);

            // With the Alpha flag only, colours are zeroed and alpha is kept. With neither flag,
            // the RGB24 path sets alpha to 1, so the result is opaque black.
            if ((flags & ERenderTextureResolveFlags.Color) == 0)
            {
                Color[] pixels = tex2D.GetPixels ();
                for (int i = 0; i < pixels.Length; i++)
                {
                    pixels[i] = new Color (0.0f, 0.0f, 0.0f, pixels[i].a);
                }
                tex2D.SetPixels (pixels);
                tex2D.Apply ();
            }

            return tex2D;
        }

        // Reads a rendering back through targets made by GetResolveRenderingData (reused over a sequence).
        public static void ResolveRenderingData (RenderTexture rt, RenderTexture rtResolve, RenderTexture rtUnpremultiply, Texture2D tex2DRead, Material materialUnpremultiply)
        {
            if (rt == null || rtResolve == null || tex2DRead == null)
            {
                return;
            }

            // Copies into 8-bit ARGB32 so that HDR sources can be read into 8-bit textures.
            Graphics.Blit (rt, rtResolve);
            RenderTexture rtRead = rtResolve;
            // The unpremultiply pass runs only when both its target and its material are present.
            // Otherwise the plain copy is read.
            if (rtUnpremultiply != null && materialUnpremultiply != null)
            {
                Graphics.Blit (rtResolve, rtUnpremultiply, materialUnpremultiply);
                rtRead = rtUnpremultiply;
            }

            // ReadPixels reads from RenderTexture.active, so that target is set here and the
            // previous one is restored afterwards.
            RenderTexture activeBak = RenderTexture.active;
            RenderTexture.active = rtRead;
            // Reads the whole texture size, which GetResolveRenderingData makes equal to rt's
            // size.
            tex2DRead.ReadPixels (new Rect (0, 0, tex2DRead.width, tex2DRead.height), 0, 0);
            tex2DRead.Apply ();
            RenderTexture.active = activeBak;

            // RGB24 stores no alpha, so every pixel's alpha is set to 1 in the array written back.
            if (tex2DRead.format == TextureFormat.RGB24)
            {
                Color[] pixels = tex2DRead.GetPixels ();
                for (int i = 0; i < pixels.Length; i++)
                {
                    pixels[i].a = 1.0f;
                }
                tex2DRead.SetPixels (pixels);
                tex2DRead.Apply ();
            }
        }

        // The targets a rendering of rt's size is read back through: an LDR copy, an unpremultiply target when alpha is
        // kept, and the texture read into.
        public static void GetResolveRenderingData (RenderTexture rt, ERenderTextureResolveFlags flags, ref RenderTexture rtResolve, ref RenderTexture rtUnpremultiply, ref Texture2D tex2DRead)
        {
            if (rt == null)
            {
                return;
            }

            bool bAlpha = (flags & ERenderTextureResolveFlags.Alpha) != 0;
            // No depth buffer, since only colour is read back.
            rtResolve = RenderTexture.GetTemporary (rt.width, rt.height, 0, RenderTextureFormat.ARGB32);
            rtUnpremultiply = bAlpha ? RenderTexture.GetTemporary (rt.width, rt.height, 0, RenderTextureFormat.ARGB32) : null;
            // The texture is created without mipmaps.
            tex2DRead = new Texture2D (rt.width, rt.height, bAlpha ? TextureFormat.RGBA32 : TextureFormat.RGB24, false);
        }

        #endregion
    }
}
