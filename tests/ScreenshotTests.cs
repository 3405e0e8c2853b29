/*
 * Drives a PlayerRun with text commands to build scenes of cameras, screenshot takers and camera
 * image effects, then checks the results through components fetched with Get and through the run's
 * Output. The helpers at the top turn a taker name, a type and a settings list into "new" and
 * "set" command strings. Delivered hooks a list onto a taker's capture-done callback before any
 * capture starts, so each later capture's texture size is recorded. Each test owns its PlayerRun
 * in a using block and advances the player with "frames N" so coroutine captures and per-frame
 * updates finish before assertions read their state.
 */
using System.Collections.Generic;
using System.Linq;
using NordaVan.TCore.PostEffectStackv2;
using NordaVan.TCore.TCamera;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCore.TUtilities.TTypes.TUnityExtended;
using NordaVan.TCoreContent.TCamera;
using NordaVan.TCoreContent.TMedia.TScreenshot;
using NordaVan.TCoreContent.TObject;
using NordaVan.TCoreContent.TShader.TImageEffects.TBackgroundTexture;
using NordaVan.TCoreContent.TShader.TImageEffects.TBlit;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // J19 screenshot takers, J23 camera image effects.
    public class ScreenshotTests
    {
        // The viewed camera "Main", an inactive render camera "Render" the RTT takers render with.
        static readonly string[] Cameras = { "new Main Camera", "new Render", "active Render false", "add Render Camera" };

        /// <summary>
        /// Returns one command that creates the object under Takers with the taker component, then
        /// one set command per setting, prefixed with the object path and component type; for
        /// example Taker("A", "T", "x 1") yields "new Takers/A T" and "set Takers/A:T.x 1".
        /// </summary>
        static string[] Taker(string name, string type, params string[] settings)
        {
            return new[] { "new Takers/" + name + " " + type }.Concat(settings.Select(s => "set Takers/" + name + ":" + type + "." + s)).ToArray();
        }

        /// <summary>
        /// Settings shared by the RTT takers: viewed camera Main, render camera Render and a fixed
        /// output size, so the delivered texture should measure exactly width by height.
        /// </summary>
        static string[] RenderInfo(int width, int height)
        {
            return new[] { "_info._camera @Main", "_info._cameraRender @Render", "_info._sizeMode Fixed",
                "_info._iRenderWidthFixed " + width, "_info._iRenderHeightFixed " + height };
        }

        // The sizes of the textures the taker's capture-done callback receives (a consumer such as FreezeCameraFrame).
        static List<string> Delivered(PlayerRun run, string name)
        {
            List<string> sizes = new List<string>();
            // The returned list is live and filled by the listener, so it must be made before the
            // capture runs; a null result texture is recorded as "none" by Size.
            run.Get<ScreenshotTaker>("Takers/" + name).Callbacks.OnCaptureDone.AddListener(d => sizes.Add(Size(d.Tex2DResult)));
            return sizes;
        }

        static string Size(Texture texture)
        {
            // Null becomes "none" so that a capture with no texture still shows up in the
            // joined-string assertions.
            return texture == null ? "none" : texture.width + "x" + texture.height;
        }

        static void Near(float expected, float actual, float tolerance = 0.01f)
        {
            // Absolute tolerance, 0.01 by default; both values are put in the failure message.
            Assert.True(Mathf.Abs(expected - actual) <= tolerance, "expected " + expected + ", got " + actual);
        }

        // Single render, 360° panorama, accumulation, Unity's screen capture and a proxy of the single taker (whose capture
        // also reaches the single taker's own callbacks, hence its second texture).
        [Fact]
        public void J19_EachScreenshotTakerDeliversATextureOfTheRequestedSizeToItsCallbacks()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(Cameras);
                run.Run(Taker("Single", "ScreenshotTakerRTTSingle", RenderInfo(320, 200)));
                // Same taker type as Single but in 360° panorama mode, expected to deliver at its
                // fixed 512x256.
                run.Run(Taker("Pano", "ScreenshotTakerRTTSingle", RenderInfo(512, 256).Concat(new[] { "_panorama360Render true" }).ToArray()));
                // Four jitter samples; each of the two shader fields gets a new Shader object
                // created by the run.
                run.Run(Taker("Accumulation", "ScreenshotTakerRTTAccumulation", RenderInfo(160, 90)
                    .Concat(new[] { "_info._iJitterSamples 4", "_shaderBlendAdd new Shader", "_shaderClearColor new Shader" }).ToArray()));
                // The Unity taker is given no fixed size; relative size 1 keeps the screen's pixel
                // size.
                run.Run(Taker("Unity", "ScreenshotTakerUnity", "_info._camera @Main", "_info._fRenderSizeRelative 1"));
                // The proxy forwards to the Single taker through this reference.
                run.Run(Taker("Proxy", "ScreenshotTakerProxy", "_screenshotTakerInstance @Takers/Single"));
                // One frame lets the new components run their start-up before listeners are
                // attached and captures begin.
                run.Run("frames 1");
                string[] takers = { "Single:ScreenshotTakerRTTSingle", "Pano:ScreenshotTakerRTTSingle",
                    "Accumulation:ScreenshotTakerRTTAccumulation", "Unity:ScreenshotTakerUnity", "Proxy:ScreenshotTakerProxy" };
                // Listeners are attached in the same order as takers, so delivered[i] lines up
                // with the i-th expected string.
                List<string>[] delivered = takers.Select(t => Delivered(run, t.Split(':')[0])).ToArray();

                // Each async capture gets six frames to finish before the next is started, so the
                // captures run one after another.
                foreach (string taker in takers)
                    run.Run("call Takers/" + taker + ".TakeScreenshotAsync @Main", "frames 6");

                // Single lists two textures because the proxy's capture also reaches its
                // callbacks; Unity reports 1920x1080, the screen size at relative size 1, the same
                // starting resolution the J23 test expects.
                Assert.Equal(new[] { "320x200 320x200", "512x256", "160x90", "1920x1080", "320x200" }, delivered.Select(d => string.Join(" ", d)));

                // A synchronous capture delivers to the same callbacks (the proxy's too), as the async one does.
                delivered.ToList().ForEach(d => d.Clear());
                // Only the two RTT takers are called synchronously; Pano and Unity receive nothing
                // and so show empty strings.
                run.Run("call Takers/Single:ScreenshotTakerRTTSingle.TakeScreenshot @Main", "call Takers/Accumulation:ScreenshotTakerRTTAccumulation.TakeScreenshot @Main");
                // The proxy's list still receives 320x200 from the Single taker's synchronous
                // capture.
                Assert.Equal(new[] { "320x200", "", "160x90", "", "320x200" }, delivered.Select(d => string.Join(" ", d)));
                Assert.DoesNotContain("[Error]", run.Output);
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        // The render camera takes the viewed camera's settings, then a preset's chosen ones in the camera-setup callback
        // (ScreenshotTakerCameraSetup), renders (here: its clear colour) and is switched off again; the relative size mode
        // scales the viewed camera's pixel size. Without a viewed camera nothing is captured.
        [Fact]
        public void J19_TheRenderCameraIsSetUpFromTheViewedCameraAndAPresetAndSwitchedOffAfterwards()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(Cameras);
                // The preset is an inactive camera with a red solid clear colour and a 90° field
                // of view; the setup copies only ClearFlags and BackgroundColor from it, so the
                // 90° must not reach the render camera.
                run.Run("set Main:Camera.m_FieldOfView 40", "new Preset Camera", "active Preset false", "set Preset:Camera.m_ClearFlags SolidColor",
                    "set Preset:Camera.m_BackgroundColor 1,0,0,1", "set Preset:Camera.m_FieldOfView 90",
                    "new Setup ScreenshotTakerCameraSetup", "set Setup:ScreenshotTakerCameraSetup._preset @Preset",
                    "set Setup:ScreenshotTakerCameraSetup._copyFlags ClearFlags|BackgroundColor");
                // Relative size 0.25 with no fixed size: the expected 480x270 is 1920x1080 times
                // 0.25.
                run.Run(Taker("Single", "ScreenshotTakerRTTSingle", "_info._camera @Main", "_info._cameraRender @Render", "_info._fRenderSizeRelative 0.25"));
                List<Texture2D> shots = new List<Texture2D>();
                run.Get<ScreenshotTaker>("Takers/Single").Callbacks.OnCaptureDone.AddListener(d => shots.Add(d.Tex2DResult));
                // CopySettings is bound to the camera-setup callback before the first capture; the
                // second capture passes null as the viewed camera.
                run.Run("listen Takers/Single:ScreenshotTakerRTTSingle._callbacks._onCameraSetup Setup:ScreenshotTakerCameraSetup.CopySettings",
                    "call Takers/Single:ScreenshotTakerRTTSingle.TakeScreenshotAsync @Main", "frames 1",
                    "call Takers/Single:ScreenshotTakerRTTSingle.TakeScreenshotAsync null", "frames 1");

                // Single() fails unless exactly one texture arrived, so the null-camera capture
                // must have delivered nothing.
                Assert.Equal("480x270", Size(shots.Single()));
                // The first pixel equals the preset's red clear colour, so the copied settings
                // were in force while rendering.
                Assert.Equal(new Color(1f, 0f, 0f, 1f), shots[0].GetPixels()[0]);
                Camera render = run.Get<Camera>("Render");
                // Field of view 40 comes from Main, not the preset's 90; afterwards the render
                // camera is disabled and its object inactive.
                Assert.Equal((40f, CameraClearFlags.SolidColor, false, false),
                    (render.fieldOfView, render.clearFlags, render.enabled, render.gameObject.activeSelf));
                // The render camera's target texture is cleared once the capture ends.
                Assert.Null(render.targetTexture);
            }
        }

        // An async capture waits its frames before beginning with time frozen, reports each accumulation sample's progress
        // (each sample's jittered projection stored for the post effects by CameraMatrixStore), hands the texture to the
        // result and restores the time scale.
        [Fact]
        public void J19_AsyncCaptureWaitsItsFramesWithTimeFrozenAndReportsProgress()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(Cameras);
                // Four samples at 64x32, a two-frame delay before beginning, and frozen time.
                run.Run(Taker("Acc", "ScreenshotTakerRTTAccumulation", RenderInfo(64, 32).Concat(new[] { "_info._iJitterSamples 4",
                    "_info._iDelayFramesBeforeBegin 2", "_info._bFreezeTime true", "_shaderBlendAdd new Shader", "_shaderClearColor new Shader" }).ToArray()));
                // CameraMatrixStore on the render camera records each sample's projection; one
                // frame lets it start up.
                run.Run("add Render CameraMatrixStore", "frames 1");
                ScreenshotTakerRTTAccumulation taker = run.Get<ScreenshotTakerRTTAccumulation>("Takers/Acc");
                List<string> events = new List<string>();
                // Records frame number and time scale at begin, to check both the delay and the
                // freeze.
                taker.Callbacks.OnCaptureBegin.AddListener(d => events.Add("begin " + Time.frameCount + " " + Time.timeScale));
                taker.Callbacks.OnCaptureProgress.AddListener(d => events.Add("progress " + d.Progress));
                taker.Callbacks.OnCaptureDone.AddListener(d => events.Add("done " + Size(d.Tex2DResult)));
                // The capture's info comes from GetInfoCopy with the viewed camera set on it, and
                // the coroutine is started on the taker directly rather than through a command.
                ScreenshotTakerInfo info = taker.GetInfoCopy();
                info.Camera = run.Get<Camera>("Main");
                ScreenshotTakerAsyncResult result = new ScreenshotTakerAsyncResult();

                taker.StartCoroutine(taker.TakeScreenshotAsync(info, taker.Callbacks, result));
                // Read right after starting the coroutine, as the reference frame for the delay.
                int start = Time.frameCount;
                run.Run("frames 10");

                // Begin lands two frames after start with time scale 0; progress steps by 1/4 per
                // sample, 0 to 0.75, before done.
                Assert.Equal(new[] { "begin " + (start + 2) + " 0", "progress 0", "progress 0.25", "progress 0.5", "progress 0.75", "done 64x32" }, events);
                Assert.Equal("64x32", Size(result.Texture));
                // Time scale is back to 1 once the capture has finished.
                Assert.Equal(1f, Time.timeScale);
                CameraMatrixStore.MatrixData stored = run.Get<CameraMatrixStore>("Render").Data;
                // The stored entry is from frame start + 5, three frames after begin, and equals
                // the render camera's current projection; a non-zero m02 shows that projection
                // still holds a horizontal jitter offset.
                Assert.Equal((start + 5, run.Get<Camera>("Render").projectionMatrix), (stored.Frame, stored.Matrix));
                Assert.NotEqual(0f, stored.Matrix.m02);
            }
        }

        // ScreenshotTakerRenderScreenSpaceUI puts overlay canvases in front of the render camera for the capture, with the
        // reference resolution scaled from the screen to the capture size, waits a frame, and puts them back when done.
        [Fact]
        public void J19_ScreenSpaceUIIsRenderedByTheCaptureCameraAndRestoredAfterwards()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(Cameras);
                // An overlay canvas with reference resolution 800x600, and the UI helper object.
                run.Run("new Canvas Canvas CanvasScaler", "set Canvas:CanvasScaler.m_ReferenceResolution 800,600", "new UI ScreenshotTakerRenderScreenSpaceUI");
                run.Run(Taker("Single", "ScreenshotTakerRTTSingle", RenderInfo(960, 540)));
                List<string> delivered = Delivered(run, "Single");
                // IncludeScreenSpaceUI runs at camera setup and RevertItems at capture done, so
                // the canvas change lasts exactly as long as the capture.
                run.Run("listen Takers/Single:ScreenshotTakerRTTSingle._callbacks._onCameraSetup UI:ScreenshotTakerRenderScreenSpaceUI.IncludeScreenSpaceUI",
                    "listen Takers/Single:ScreenshotTakerRTTSingle._callbacks._onCaptureDone UI:ScreenshotTakerRenderScreenSpaceUI.RevertItems",
                    "frames 1", "call Takers/Single:ScreenshotTakerRTTSingle.TakeScreenshotAsync @Main");

                Canvas canvas = run.Get<Canvas>("Canvas");
                Camera render = run.Get<Camera>("Render");
                // Mid-capture the canvas renders through the render camera; the reference
                // resolution is scaled by screen over capture size, 1920/960 = 2, so 800x600
                // becomes 1600x1200; nothing is delivered yet because of the waited frame.
                Assert.Equal((RenderMode.ScreenSpaceCamera, render, new Vector2(1600f, 1200f), 0),
                    (canvas.renderMode, canvas.worldCamera, run.Get<CanvasScaler>("Canvas").referenceResolution, delivered.Count));
                // Plane distance sits 1% of the way from the near to the far clip plane.
                Near(render.nearClipPlane + (render.farClipPlane - render.nearClipPlane) * 0.01f, canvas.planeDistance);

                // One more frame ends the capture: overlay mode, no world camera and 800x600 are
                // restored, and one 960x540 texture was delivered.
                run.Run("frames 1");
                Assert.Equal((RenderMode.ScreenSpaceOverlay, (Camera)null, new Vector2(800f, 600f), "960x540"),
                    (canvas.renderMode, canvas.worldCamera, run.Get<CanvasScaler>("Canvas").referenceResolution, string.Join(" ", delivered)));
            }
        }

        // A sequence captures into targets made once by BeginScreenshotSequence (none before it); the proxy's synchronous
        // capture hands the caller's callbacks to its taker; the Unity taker has no synchronous capture.
        [Fact]
        public void J19_SequencesReuseTheirTextureAndSynchronousCapturesGoThroughTheProxy()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(Cameras);
                // Sequence mode: a capture yields a texture only between BeginScreenshotSequence
                // and EndScreenshotSequence.
                run.Run(Taker("Single", "ScreenshotTakerRTTSingle", RenderInfo(100, 50).Concat(new[] { "_info._mode Sequence" }).ToArray()));
                run.Run(Taker("Proxy", "ScreenshotTakerProxy", "_screenshotTakerInstance @Takers/Single"));
                // The frame is appended so start-up runs before listeners are attached.
                run.Run(Taker("Unity", "ScreenshotTakerUnity", "_info._camera @Main").Concat(new[] { "frames 1" }).ToArray());
                List<string> proxyDelivered = Delivered(run, "Proxy"), unityDelivered = Delivered(run, "Unity");
                ScreenshotTakerProxy proxy = run.Get<ScreenshotTakerProxy>("Takers/Proxy");
                ScreenshotTakerInfo info = proxy.GetInfoCopy();
                info.Camera = run.Get<Camera>("Main");
                // Caller-owned callbacks, separate from the proxy's own, to see where synchronous
                // deliveries go.
                ScreenshotTakerCallbacks callbacks = new ScreenshotTakerCallbacks();
                List<Texture2D> delivered = new List<Texture2D>();
                callbacks.OnCaptureDone.AddListener(d => delivered.Add(d.Tex2DResult));

                // Before the sequence begins, a capture returns null.
                Assert.Null(proxy.TakeScreenshot(info, callbacks));
                proxy.ScreenshotTaker.BeginScreenshotSequence(info);
                Texture2D first = proxy.TakeScreenshot(info, callbacks);
                Texture2D second = proxy.TakeScreenshot(info, callbacks);
                proxy.ScreenshotTaker.EndScreenshotSequence(info);

                // Both captures delivered the same texture object to the caller's callbacks, and
                // it is also the one returned.
                Assert.Equal(new[] { first, first }, delivered);
                Assert.Same(first, second);
                Assert.Equal("100x50", Size(first));
                // The proxy's own callbacks saw nothing because the caller's callbacks were used.
                Assert.Empty(proxyDelivered);

                run.Run("call Takers/Unity:ScreenshotTakerUnity.TakeScreenshot @Main");
                // The Unity taker's synchronous call only warns and delivers a null texture,
                // recorded as "none".
                Assert.Contains("[Warning] [ScreenshotTakerUnity.TakeScreenshot] This function is only available in async call", run.Output);
                Assert.Equal(new[] { "none" }, unityDelivered);
            }
        }
    

        // J23: the main camera controller, as a scene holds it.
        static readonly string[] MainCam = { "new Cam", "active Cam false", "add Cam Camera", "add Cam CameraFly", "active Cam true" };

        /// <summary>
        /// Vector form of Near with a fixed 0.1 distance tolerance, loose enough for quad sizes in
        /// world units.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True(Vector3.Distance(expected, actual) <= 0.1f, "expected " + expected + ", got " + actual);
        }

        // Half the view's height at the far plane (fov 60, far 1000).
        static readonly float HalfHeight = 1000f * Mathf.Tan(30f * Mathf.Deg2Rad);

        /// <summary>
        /// The background quad sits just inside the far plane and spans the view there, Blit's
        /// render texture follows the screen size, and padding drives the projection offset.
        /// </summary>
        [Fact]
        public void J23_OffsetAndBackgroundQuadFollowTheCameraAndBlitMakesAScreenSizedTexture()
        {
            using (PlayerRun run = new PlayerRun())
            {
                // MainCam adds Camera and CameraFly while the object is inactive, then activates
                // it, so both are present when it wakes.
                run.Run(MainCam);
                run.Run("new Cam/Quad", "add Cam CameraBackgroundQuad", "set Cam:CameraBackgroundQuad._transformBackgroundQuad @Cam/Quad", "add Cam Blit",
                    "new Driver CameraProjectionOffsetDriver", "set Driver:CameraProjectionOffsetDriver._cameraController @Cam",
                    "set Driver:CameraProjectionOffsetDriver._animate false", "frames 2");
                Transform quad = run.Get<Transform>("Cam/Quad");
                // With far 1000 the quad is placed at depth 980, 20 units in front of the far
                // plane.
                Near(new Vector3(0f, 0f, 980f), quad.localPosition);
                // The scale spans the far-plane view: height 2 × 1000 × tan 30° ≈ 1154.7, width
                // that times 16/9 ≈ 2052.8 for the starting 1920x1080 screen.
                Near(new Vector3(2f * HalfHeight * 16f / 9f, 2f * HalfHeight, 1f), quad.localScale);
                // The output holds one line per get; carriage returns are removed before
                // comparing.
                Assert.Equal("1920\n1080\n", run.Run("get Cam:Blit._rt.width", "get Cam:Blit._rt.height").Replace("\r", ""));

                // At 1000x1000 the aspect is 1, so after two frames the quad's width equals its
                // height and Blit's texture matches the new size.
                GraphicsHelper.SetResolution(1000, 1000, false);
                run.Run("frames 2");
                Near(new Vector3(2f * HalfHeight, 2f * HalfHeight, 1f), quad.localScale);
                Assert.Equal("1000\n1000\n", run.Run("get Cam:Blit._rt.width", "get Cam:Blit._rt.height").Replace("\r", ""));

                // Padding 0.2 on the first side gives an x offset of -0.1, half the padding with
                // its sign reversed, and the same value appears in the projection's m02.
                run.Run("call Driver:CameraProjectionOffsetDriver.SetByPadding 0.2,0,0,0");
                Near(new Vector3(-0.1f, 0f, 0f), run.Get<CameraController>("Cam").PerspectiveOffset);
                Near(-0.1f, run.Get<Camera>("Cam").projectionMatrix.m02);
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        // The driver scales the offset and eases to it along its curve in unscaled time; SetX keeps the other axis.
        [Fact]
        public void J23_TheProjectionOffsetDriverEasesAlongItsCurve()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(MainCam);
                // _scaleX 2 doubles the x part of each requested offset.
                run.Run("new Driver CameraProjectionOffsetDriver", "set Driver:CameraProjectionOffsetDriver._cameraController @Cam",
                    "set Driver:CameraProjectionOffsetDriver._scaleX 2", "frames 1");
                // A linear curve from 0 to 1 over 0.5 seconds replaces the driver's own.
                run.Get<CameraProjectionOffsetDriver>("Driver").Curve = AnimationCurve.Linear(0f, 0f, 0.5f, 1f);
                CameraController controller = run.Get<CameraController>("Cam");

                // Set(0.2, 0.2) targets (0.4, 0.2) after scaling; 14 frames are expected to reach
                // the curve's midpoint, giving (0.2, 0.1).
                run.Run("call Driver:CameraProjectionOffsetDriver.Set 0.2,0.2", "frames 14");
                Near(new Vector3(0.2f, 0.1f, 0f), controller.PerspectiveOffset);
                run.Run("frames 20");
                // Twenty more frames pass the curve's end, so the target is reached exactly.
                Assert.Equal(new Vector2(0.4f, 0.2f), controller.PerspectiveOffset);

                // With animation off, SetX applies at once: 0.1 × 2 = 0.2 on x, y left at 0.2.
                run.Run("set Driver:CameraProjectionOffsetDriver._animate false", "call Driver:CameraProjectionOffsetDriver.SetX 0.1");
                Assert.Equal(new Vector2(0.2f, 0.2f), controller.PerspectiveOffset);
            }
        }

        // A background quad that monitors the field of view refits when it changes, one that monitors nothing switches itself
        // off after fitting; the resolution handler re-applies a custom projection's offset for the new aspect.
        [Fact]
        public void J23_QuadsRefitOnlyWhenMonitoringAndCustomProjectionsFollowTheAspect()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(MainCam);
                run.Run("new Cam/A", "new Cam/B", "new Fit/A CameraBackgroundQuad", "set Fit/A:CameraBackgroundQuad._transformBackgroundQuad @Cam/A",
                    "set Fit/A:CameraBackgroundQuad._monitorFoVChange true", "new Fit/B CameraBackgroundQuad",
                    "set Fit/B:CameraBackgroundQuad._transformBackgroundQuad @Cam/B", "new Handler CustomProjectionMatrixResolutionChangeHandler", "frames 2");
                // After fitting, A stays enabled to watch the field of view while B has disabled
                // itself.
                Assert.Equal((true, false), (run.Get<CameraBackgroundQuad>("Fit/A").enabled, run.Get<CameraBackgroundQuad>("Fit/B").enabled));

                // At 90° the half height is 1000 × tan 45° = 1000, so A refits to 2000; B keeps
                // its 60° height of about 1154.7.
                run.Run("set Cam:Camera.m_FieldOfView 90", "frames 1");
                Near(2000f, run.Get<Transform>("Cam/A").localScale.y);
                Near(2f * HalfHeight, run.Get<Transform>("Cam/B").localScale.y);

                // The offset is set directly on the controller before the resolution change to a
                // square screen.
                run.Get<CameraController>("Cam").PerspectiveOffset = new Vector2(0.1f, 0f);
                GraphicsHelper.SetResolution(1000, 1000, false);
                run.Run("frames 2");
                Matrix4x4 projection = run.Get<Camera>("Cam").projectionMatrix;
                // After the change, m00 equals m11 (aspect 1) and m02 still carries the 0.1
                // offset.
                Near(projection.m11, projection.m00);
                Near(0.1f, projection.m02);
            }
        }

        // BackgroundTexture: the post effect clears the camera to a transparent colour behind its material, the skybox mode
        // hands its material to a Skybox, and without a shader it removes itself and its Blit. RenderTextureFromResolution
        // makes a scaled texture once per size, destroying the one before.
        [Fact]
        public void J23_BackgroundTextureModesAndTexturesMadeFromTheResolution()
        {
            using (PlayerRun run = new PlayerRun())
            {
                // Plain has a BackgroundTexture and a Blit but no shader set; the maker's
                // texture-created event sets the Target camera's target texture.
                run.Run("new Post Camera BackgroundTexture", "set Post:BackgroundTexture._shader new Shader",
                    "new Sky Camera BackgroundTexture", "set Sky:BackgroundTexture._desiredMode Skybox", "set Sky:BackgroundTexture._shaderSkyboxBackgroundTexture new Shader",
                    "new Plain Camera BackgroundTexture Blit", "new Target Camera", "new Maker RenderTextureFromResolution",
                    "set Maker:RenderTextureFromResolution._fTextureScale 0.5",
                    "listen Maker:RenderTextureFromResolution._onRenderTextureCreated Target:Camera.set_targetTexture", "frames 2");

                Camera post = run.Get<Camera>("Post");
                // Post clears to a colour with alpha 0 and keeps its component.
                Assert.Equal((CameraClearFlags.Color, 0f, true), (post.clearFlags, post.backgroundColor.a, run.Get<BackgroundTexture>("Post") != null));
                Skybox skybox = run.Get<Skybox>("Sky");
                // In skybox mode Sky gets a Skybox with a material, and its BackgroundTexture is
                // gone.
                Assert.Equal((CameraClearFlags.Skybox, true, false), (run.Get<Camera>("Sky").clearFlags, skybox.material != null, run.Get<BackgroundTexture>("Sky") != null));
                // Without a shader, Plain loses both components.
                Assert.Equal((false, false), (run.Get<BackgroundTexture>("Plain") != null, run.Get<Blit>("Plain") != null));

                RenderTextureFromResolution maker = run.Get<RenderTextureFromResolution>("Maker");
                Camera target = run.Get<Camera>("Target");
                // Scale 0.5: 1000x600 gives 500x300; asking again for the same size keeps the same
                // texture.
                maker.CreateRenderTexture(new ResolutionExtended(1000, 600, false));
                RenderTexture first = target.targetTexture;
                maker.CreateRenderTexture(new ResolutionExtended(1000, 600, false));
                Assert.Same(first, target.targetTexture);
                Assert.Equal("500x300", Size(first));
                // A new size makes 200x100; after the frame the previous texture compares equal to
                // null, Unity's test for a destroyed object.
                maker.CreateRenderTexture(new ResolutionExtended(400, 200, false));
                run.Run("frames 1");
                Assert.Equal(("200x100", true), (Size(target.targetTexture), first == null));
            }
        }
    }
}
