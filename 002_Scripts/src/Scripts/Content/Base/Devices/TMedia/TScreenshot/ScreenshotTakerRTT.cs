/*
 * Captures a camera image into off-screen render textures and reads it back as a Texture2D. In
 * Single mode each call allocates its own temporary targets and releases them before returning. In
 * Sequence mode, BeginScreenshotSequence creates targets kept in fields, each capture reuses them,
 * and EndScreenshotSequence frees them. The immediate and coroutine captures follow the same
 * chain: begin callback, camera preparation, camera-setup callback, PreRender to pick and attach
 * targets, Render or RenderPano, PostRender to read back and detach, PostCamera, then the done
 * callback. The coroutine version can also freeze time and wait a set number of frames between
 * stages.
 */
using System.Collections;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;
using UnityEngine.Rendering;

namespace NordaVan.TCoreContent.TMedia.TScreenshot
{
    public class ScreenshotTakerRTTSingle : ScreenshotTakerRTT
    {
        //modifiers
        [Header("RTT single render settings")]
        [SerializeField] private bool _panorama360Render = false;
        /// <summary>
        /// When this and panorama mode are both on, PreRender switches the render camera to forward
        /// rendering before the cube map pass.
        /// </summary>
        [SerializeField, Help("Camera needs to be set to forward rendering path")] private bool _panorama360BlackReflectionFix = true;

        /// <summary>
        /// Serialized template settings; the camera-only entry points copy it, so assigning a
        /// camera never changes this instance.
        /// </summary>
        [SerializeField] private ScreenshotTakerInfoRTT _info;

        //no push/pop, so must be single threaded!
        private RenderTexture _rt = null;
        /// <summary>
        /// Holds the alpha-camera target in normal mode, or the cube map when panorama mode is on.
        /// </summary>
        private RenderTexture _rtAlpha = null;
        private RenderTexture _rtResolve = null;
        private RenderTexture _rtUnpremultiply = null;
        /// <summary>
        /// Read-back texture shared by every Sequence-mode frame; PostRender returns this same
        /// instance each time, so the next capture overwrites the pixels of the previous result.
        /// </summary>
        private Texture2D _tex2DRead = null;

        public override ScreenshotTakerInfo GetInfoCopy()
        {
            return new ScreenshotTakerInfoRTT(_info);
        }

        public override void TakeScreenshot(Camera camera)
        {
            // Works on a copy so setting Camera leaves the serialized _info untouched.
            ScreenshotTakerInfoRTT info = new ScreenshotTakerInfoRTT(_info);
            info.Camera = camera;

            TakeScreenshot(info, Callbacks);
        }
        public override Texture2D TakeScreenshot(ScreenshotTakerInfo info, ScreenshotTakerCallbacks callbacks)
        {
            if (info == null || !info.Validate())
                return null;

            // Only RTT settings carry the render and alpha cameras and the resolve flags; any
            // other info type returns null before any callback fires.
            ScreenshotTakerInfoRTT infoCast = info as ScreenshotTakerInfoRTT;
            if (infoCast == null)
                return null;

            if (info.Mode == EScreenshotTakerMode.Sequence)
            {
                // Sequence mode renders into targets made by BeginScreenshotSequence; before that
                // call, or after EndScreenshotSequence cleared them, the capture is refused.
                if (_rt == null || _rtResolve == null || _tex2DRead == null)
                    return null;
            }

            // Event data is tied to the render camera, not info.Camera.
            ScreenshotTakerEventData eventData = new ScreenshotTakerEventData(infoCast.CameraRender, info);

            //begin
            InvokeOnCaptureBegin(eventData, callbacks);

            //prepare cameras
            PrepareCamera(infoCast);

            //camera setup
            InvokeOnCameraSetup(eventData, callbacks);

            //pre render alpha
            PrepareCameraAlpha(infoCast);

            //post prepare cameras
            PostPrepareCamera(infoCast);

            //real render
            RenderTexture rt = null;
            RenderTexture rtPano = null;
            // Must run before Render or RenderPano because it picks or allocates the targets and
            // attaches them to the cameras; rtPano receives whatever PreRender puts in its alpha
            // slot, which is the cube map in panorama mode.
            PreRender(out rt, out rtPano, _panorama360Render, infoCast);
            if (!_panorama360Render)
                Render(ref rt, ref rtPano, infoCast);
            else
                RenderPano(ref rt, ref rtPano, infoCast);

            //post render data
            Texture2D result2D = PostRender(ref rt, ref rtPano, infoCast);

            //post render data, topmost transform
            PostCamera(infoCast);

            //set resulting texture of current rendering, possible switch back to sync data
            eventData.Tex2DResult = result2D;

            //done, screenshot taken
            InvokeOnCaptureDone(eventData, callbacks);

            return result2D;
        }

        public override void TakeScreenshotAsync(Camera camera)
        {
            ScreenshotTakerInfoRTT infoCopy = new ScreenshotTakerInfoRTT(_info);
            infoCopy.Camera = camera;
            
            // StartCoroutine cannot run on an inactive object, so the object is activated first.
            gameObject.SetActive(true);
            StartCoroutine(TakeScreenshotAsync(infoCopy, Callbacks, null));
        }
        public override IEnumerator TakeScreenshotAsync(ScreenshotTakerInfo info, ScreenshotTakerCallbacks callbacks, ScreenshotTakerAsyncResult result)
        {
            if (info == null || !info.Validate())
                yield break;

            ScreenshotTakerInfoRTT infoCast = info as ScreenshotTakerInfoRTT;
            if (infoCast == null)
                yield break;

            if (info.Mode == EScreenshotTakerMode.Sequence)
            {
                if (_rt == null || _rtResolve == null || _tex2DRead == null)
                    yield break;
            }

            ScreenshotTakerEventData eventData = new ScreenshotTakerEventData(infoCast.CameraRender, info);

            //before begin
            float timeScale = Time.timeScale;
            // The original scale saved above is put back only after the done callback, at the very
            // end.
            if (info.FreezeTime)
                Time.timeScale = 0;
            int frameCounter = 0;
            // Each yield waits one frame; with DelayFramesBeforeBegin = 2 the begin callback fires
            // two frames after the call.
            for (frameCounter = 0; frameCounter < info.DelayFramesBeforeBegin; ++frameCounter)
            {
                yield return null;
            }

            //don't manipulate camera until after the async screenshot has started

            //begin
            InvokeOnCaptureBegin(eventData, callbacks);

            //after begin
            for (frameCounter = 0; frameCounter < info.DelayFramesAfterBegin; ++frameCounter)
            {
                yield return null;
            }

            //prepare cameras
            PrepareCamera(infoCast);
            
            //camera setup
            InvokeOnCameraSetup(eventData, callbacks);

            //pre render alpha
            PrepareCameraAlpha(infoCast);

            //post prepare cameras
            PostPrepareCamera(infoCast);

            //real render
            RenderTexture rt = null;
            RenderTexture rtAlpha = null;
            // Targets are attached before the after-setup delay, so the cameras already point at
            // them while those frames pass.
            PreRender(out rt, out rtAlpha, _panorama360Render, infoCast);

            //after camera setup
            for (frameCounter = 0; frameCounter < info.DelayFramesAfterCameraSetup; ++frameCounter)
            {
                yield return null;
            }

            //rendering
            if (!_panorama360Render)
                Render(ref rt, ref rtAlpha, infoCast);
            else
                RenderPano(ref rt, ref rtAlpha, infoCast);

            //post render data
            Texture2D result2D = PostRender(ref rt, ref rtAlpha, infoCast);

            //post render data, topmost transform
            PostCamera(infoCast);

            //set resulting texture of current rendering, possible switch back to sync data
            eventData.Tex2DResult = result2D;

            //done, screenshot taken
            InvokeOnCaptureDone(eventData, callbacks);

            //after everything done
            if(result != null)
                result.Texture = result2D;
            Time.timeScale = timeScale;
        }

        private void PreRender(out RenderTexture rt, out RenderTexture rtAlpha, bool pano, ScreenshotTakerInfoRTT infoCast)
        {
            //rendering prepare
            if (infoCast.Mode == EScreenshotTakerMode.Single)
            {
                //camera render targets
                bool renderHDR = CameraHelper.CameraIsHDR(infoCast.CameraRender);
                // The colour target follows the render camera's HDR setting.
                rt = ScreenshotTakerRTT.InitializeSingleFrameRenderTexture(infoCast.RenderWidth, infoCast.RenderHeight, renderHDR);
                if (!pano)
                {
                    // An alpha target is made only when both an alpha camera and the copy material
                    // exist; otherwise it stays null and Render skips the alpha pass.
                    rtAlpha = (infoCast.CameraRenderAlpha != null && MaterialCopyAlpha != null) ? ScreenshotTakerRTT.InitializeSingleFrameRenderTexture(infoCast.RenderWidth, infoCast.RenderHeight, false) : null;//alpha is always LDR
                }
                else
                {
                    // Cube faces are square with power-of-two sides: a 1920x1080 render gives
                    // NextPowerOfTwo(1920) = 2048 per face.
                    int pot = Mathf.NextPowerOfTwo(Mathf.Max(infoCast.RenderWidth, infoCast.RenderHeight));
                    rtAlpha = ScreenshotTakerRTT.InitializeSingleFrameRenderTexture(pot, pot, renderHDR);
                    // RenderToCubemap with a RenderTexture needs a cube-dimension texture.
                    rtAlpha.dimension = TextureDimension.Cube;

                }
            }
            else
            {
                //camera render targets
                rt = _rt;
                // Sequence mode reuses the targets from BeginScreenshotSequence, so nothing is
                // allocated per frame.
                rtAlpha = _rtAlpha;
            }

            //attach render texture to camera
            infoCast.CameraRender.targetTexture = rt;
            if (infoCast.CameraRenderAlpha != null)
                infoCast.CameraRenderAlpha.targetTexture = rt;//make sure when copying color data from alpha camera, the target is rt

            //pano black reflect stencil fix
            if (pano && _panorama360BlackReflectionFix)
            {
                infoCast.CameraRender.renderingPath = RenderingPath.Forward;
            }
        }
        private void Render(ref RenderTexture rt, ref RenderTexture rtAlpha, ScreenshotTakerInfoRTT infoCast)
        {
            //color data
            CameraHelper.RenderCameraToRenderTexture(infoCast.CameraRender, rt);
            // A null alpha target means no alpha camera or no copy material, so only colour is
            // rendered.
            if (rtAlpha != null)
                CameraHelper.RenderCameraToRenderTexture(infoCast.CameraRenderAlpha, rtAlpha);

            //alpha data
            CopyAlpha(rt, rtAlpha);
        }
        private void RenderPano(ref RenderTexture rt, ref RenderTexture rtPano, ScreenshotTakerInfoRTT infoCast)
        {
            // Renders all six faces into the cube target, then unwraps them into rt, which has the
            // requested render width and height.
            infoCast.CameraRender.RenderToCubemap(rtPano);
            rtPano.ConvertToEquirect(rt, Camera.MonoOrStereoscopicEye.Mono);
        }
        private Texture2D PostRender(ref RenderTexture rt, ref RenderTexture rtAlpha, ScreenshotTakerInfoRTT infoCast)
        {
            Texture2D tex2D = null;
            // Only Single mode owns its targets, so only it releases them here; Sequence targets
            // live until EndScreenshotSequence.
            if (infoCast.Mode == EScreenshotTakerMode.Single)
            {
                //release alpha as we are done with it
                RenderTexture.ReleaseTemporary(rtAlpha);

                //read out render source to texture
                tex2D = CameraHelper.ResolveRenderingData(rt, infoCast.RenderTextureResolveFlags, MaterialUnpremultiply);

                //release temp render texture
                RenderTexture.ReleaseTemporary(rt);
            }
            else
            {
                // Resolves through the shared intermediate targets into the shared read texture.
                CameraHelper.ResolveRenderingData(rt, _rtResolve, _rtUnpremultiply, _tex2DRead, MaterialUnpremultiply);
                tex2D = _tex2DRead;
            }

            //remove render texture from camera, maybe important to happen before saving is done (GPU issues)
            infoCast.CameraRender.targetTexture = null;
            if (infoCast.CameraRenderAlpha != null)
                infoCast.CameraRenderAlpha.targetTexture = null;
            
            return tex2D;
        }

        public override void BeginScreenshotSequence(ScreenshotTakerInfo info)
        {
            // Non-RTT info leaves the sequence targets unallocated, so later Sequence captures
            // return null.
            ScreenshotTakerInfoRTT infoCast = info as ScreenshotTakerInfoRTT;
            if (infoCast == null)
                return;

            //camera render targets
            CameraHelper.GetRenderTexture(info.Camera, info.RenderWidth, info.RenderHeight, ref _rt, fHDR: true);

            // The colour target above is always requested as HDR, while the cube map follows the
            // render camera's HDR setting; otherwise an LDR alpha target is made only when an
            // alpha camera is set.
            if (_panorama360Render)
            {
                int pot = Mathf.NextPowerOfTwo(Mathf.Max(info.RenderWidth, info.RenderHeight));
                _rtAlpha = ScreenshotTakerRTT.InitializeSingleFrameRenderTexture(pot, pot, CameraHelper.CameraIsHDR(infoCast.CameraRender));
                _rtAlpha.dimension = TextureDimension.Cube;
            }
            else if (infoCast.CameraRenderAlpha != null)//alpha is always LDR
                _rtAlpha = ScreenshotTakerRTT.InitializeSingleFrameRenderTexture(info.RenderWidth, info.RenderHeight, false);

            //resolve render texture data
            CameraHelper.GetResolveRenderingData(_rt, infoCast.RenderTextureResolveFlags, ref _rtResolve, ref _rtUnpremultiply, ref _tex2DRead);
        }
        public override void EndScreenshotSequence(ScreenshotTakerInfo info)
        {
            //render texture
            CameraHelper.ReleaseTemporaryRenderTexture(_rt);
            CameraHelper.ReleaseTemporaryRenderTexture(_rtAlpha);
            // Clearing the fields makes the Sequence-mode checks reject captures until the next
            // BeginScreenshotSequence.
            _rt = null;
            _rtAlpha = null;

            //resolve render texture data
            CameraHelper.ReleaseTemporaryRenderTexture(_rtResolve);
            CameraHelper.ReleaseTemporaryRenderTexture(_rtUnpremultiply);
            _rtResolve = null;
            _rtUnpremultiply = null;
            _tex2DRead = null;
        }
    }
}
