/*
 * Drives the orbit camera, transitions, idle, fly-camera and click tools through PlayerRun.
 * PlayerRun executes text commands ("new", "add", "set", "call", "listen", "wait", and mouse, key
 * and touch events) against a live player and collects its log in Output. Shared script arrays
 * build the scenes: OrbitScene composes an orbit camera with two presets and an active ToolCamera,
 * ClickScene extends it with a box, a depth interface and click actions, and FlyScene sets up a
 * free-flying body. Helper methods turn drags and click-tool hooks into command lists. Each test
 * runs its own PlayerRun in a using block and ends by checking that no exception was logged.
 */
using System.Linq;
using NordaVan.TCore.TCamera.TCameraOrbit;
using NordaVan.TCoreContent.TCamera.TCameraNavMeshAgent;
using UnityEngine;
using Xunit;

namespace Tests
{
    // J13 transitions and idle, J14 CamFly, J16 tools and click actions (002_Scripts).
    // The orbit camera is composed inactive (as a scene loads it), becomes main in the CameraManager as it wakes, and gets the
    // input from the active ToolCamera.
    public class CameraToolTests
    {
        /// <summary>
        /// Preset sits at (1,0,2) with distance 4 and Y rotation 10; Far sits at (0,1,-3) with
        /// distance 5, X rotation 90 and Y rotation 30. The tests expect azimut to follow the X
        /// rotation and elevation the Y rotation, so the camera starts at azimut 0 and elevation
        /// 10. The camera gets its initial preset while inactive and only then wakes, and the five
        /// frames let camera and tool start before any test step.
        /// </summary>
        static readonly string[] OrbitScene =
        {
            "new Preset CameraOrbitPreset", "add Preset BoxCollider", "set Preset:BoxCollider.size 20,20,20",
            "set Preset:Transform.position 1,0,2", "set Preset:CameraOrbitPreset._fDistance 4", "set Preset:CameraOrbitPreset._fRotateY 10",
            "new Far CameraOrbitPreset", "add Far BoxCollider", "set Far:BoxCollider.size 20,20,20", "set Far:Transform.position 0,1,-3",
            "set Far:CameraOrbitPreset._fDistance 5", "set Far:CameraOrbitPreset._fRotateX 90", "set Far:CameraOrbitPreset._fRotateY 30",
            "new Cam", "active Cam false", "add Cam Camera", "add Cam CameraOrbit",
            "set Cam:CameraOrbit._cameraOrbitPresetInit @Preset",
            "active Cam true",
            "new Tools", "active Tools false", "add Tools ToolCamera", "set Tools:ToolCamera._stateOnAwake Active", "active Tools true",
            "frames 5"
        };

        /// <summary>
        /// Addresses in "object:component" form, prefixed to field and method names to build set
        /// and call commands.
        /// </summary>
        const string Sw = "Switch:SetCameraOrbitPresetTransitioned", Turn = "Turn:SetCameraControllerTransitioned";

        /// <summary>
        /// Passes when the absolute difference is at most the tolerance; the message shows both
        /// values so a failure can be judged from the log alone.
        /// </summary>
        static void Near(float expected, float actual, float tolerance = 0.05f)
        {
            Assert.True(Mathf.Abs(expected - actual) <= tolerance, "expected " + expected + ", got " + actual);
        }

        /// <summary>
        /// Same check on the straight-line distance between two vectors, so the tolerance bounds
        /// the whole offset, not each axis.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f)
        {
            Assert.True(Vector3.Distance(expected, actual) <= tolerance, "expected " + expected + ", got " + actual);
        }

        [Fact]
        public void J13_SetCameraOrbitPresetTransitionedMovesTheOrbitToThePresetOverTime()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(OrbitScene);
                // A linear transition lasting one second, so at half the time each value should be
                // half way between the two presets.
                run.Run("new Switch SetCameraOrbitPresetTransitioned", "set " + Sw + "._co @Cam", "set " + Sw + "._mode Linear",
                    "set " + Sw + "._fDuration 1");
                CameraOrbit orbit = run.Get<CameraOrbit>("Cam");
                // Preset sets no X rotation, so the orbit starts at azimut 0.
                Near(0f, orbit.Azimut);

                // Half way: azimut 0 to 90 gives 45, elevation 10 to 30 gives 20, distance 4 to 5
                // gives 4.5.
                run.Run("call " + Sw + ".SetCameraOrbitPreset @Far", "wait 0.5");
                Near(45f, orbit.Azimut, 2f);
                Near(20f, orbit.Elevation, 1f);
                Near(4.5f, orbit.Distance, 0.1f);

                run.Run("wait 1");
                Near(90f, orbit.Azimut);
                Near(30f, orbit.Elevation);
                Near(5f, orbit.Distance);
                // vectors are lerped unclamped: the last frame of a linear transition overshoots by up to one frame's step
                Near(new Vector3(0f, 1f, -3f), orbit.Target, 0.1f);
                // The camera sits at the distance behind the target, turned by elevation as pitch
                // and azimut as yaw. (0,0,-5) pitched 30 degrees is (0, 2.5, -4.33), then yawed 90
                // degrees is (-4.33, 2.5, 0), so the camera ends near (-4.33, 3.5, -3).
                Vector3 expected = new Vector3(0f, 1f, -3f) + Quaternion.Euler(30f, 90f, 0f) * new Vector3(0f, 0f, -5f);
                Near(expected, orbit.transform.position, 0.1f);
                // A full SetCameraOrbitPreset switch also records the preset it went to.
                Assert.Same(run.Get<CameraOrbitPreset>("Far"), orbit.GetOrbitPreset());
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        // A mouse drag with the left button from (x, y) in steps of (dx, dy) pixels, one frame each.
        static string[] Drag(int x, int y, int dx, int dy, int steps)
        {
            // For example Drag(960, 540, 20, 0, 3) gives a press at 960 540, moves to 980, 1000
            // and 1020 on the same row, and a release at 1020 540. Every step is a real move, and
            // the release lands where the last move ended.
            return new[] { "mouse 0 down " + x + " " + y }
                .Concat(Enumerable.Range(1, steps).Select(i => "move " + (x + i * dx) + " " + (y + i * dy)))
                .Concat(new[] { "mouse 0 up " + (x + steps * dx) + " " + (y + steps * dy) }).ToArray();
        }

        // A transition preset chosen by id sets only its values and may keep input from interrupting it; the default preset
        // (unknown id) lets input cancel the transition where it is.
        [Fact]
        public void J13_OrbitPresetTransitionSetsTheChosenValuesAndInputMayInterruptIt()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(OrbitScene);
                // The switch's own default preset changes only azimut. The "slow" preset takes two
                // seconds, sets azimut and distance and ignores input, and it is made active
                // before SetCameraOrbitPresetValues starts the transition toward Far.
                run.Run("new Switch SetCameraOrbitPresetTransitioned", "set " + Sw + "._co @Cam", "set " + Sw + "._mode Linear",
                    "set " + Sw + "._presetValuesSet Azimut", "set " + Sw + "._presets [new Preset]", "set " + Sw + "._presets.0._sID \"slow\"",
                    "set " + Sw + "._presets.0._mode Linear", "set " + Sw + "._presets.0._fDuration 2",
                    "set " + Sw + "._presets.0._presetValuesSet Azimut|Distance", "set " + Sw + "._presets.0._inputInterruptsTransition False",
                    "call " + Sw + ".SetPresetActive \"slow\"", "call " + Sw + ".SetCameraOrbitPresetValues @Far", "wait 1");
                CameraOrbit orbit = run.Get<CameraOrbit>("Cam");
                // One second into two: azimut is half way to 90 and distance half way to 5.
                Near(45f, orbit.Azimut, 2f);
                Near(4.5f, orbit.Distance, 0.1f);

                // The scroll comes mid-transition; since slow ignores input, the transition still
                // runs out in the remaining second.
                run.Run("scroll 0.1", "wait 1.2");
                Near(90f, orbit.Azimut);
                Near(5f, orbit.Distance);
                // Elevation and target are not in slow's value set, so they keep Preset's values,
                // and a values-only call leaves the recorded preset unchanged.
                Near(10f, orbit.Elevation);
                Near(new Vector3(1f, 0f, 2f), orbit.Target);
                Assert.Same(run.Get<CameraOrbitPreset>("Preset"), orbit.GetOrbitPreset());

                // An unknown id logs this warning and leaves the default preset in charge, and the
                // default preset lets input interrupt.
                Assert.Contains("[Warning] [SetCameraOrbitPresetTransitioned.SetPresetActive] Preset id: none not found",
                    run.Run("call " + Sw + ".SetPresetActive \"none\""));
                // Going back from 90 toward Preset's 0, the scroll half way cancels the
                // transition: azimut stays near 45 and no value interpolation is left running.
                run.Run("call " + Sw + ".SetCameraOrbitPresetValues @Preset", "wait 0.5", "scroll 0.1", "wait 1");
                Near(45f, orbit.Azimut, 2f);
                Assert.Equal(0, orbit.ValueInterpolationCount);

                // with no transition the chosen values are set at once, the field of view too
                run.Run("set Far:CameraOrbitPreset._fFOV 30", "set " + Sw + "._presets.0._mode Null",
                    "set " + Sw + "._presets.0._presetValuesSet Azimut|FieldOfView", "call " + Sw + ".SetPresetActive \"slow\"",
                    "call " + Sw + ".SetCameraOrbitPresetValues @Far");
                // With mode Null, azimut and the field of view are both set within the same call,
                // with no wait.
                Near(90f, orbit.Azimut);
                Near(30f, orbit.FieldOfView);
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        // User input shows the target: a small sphere at the orbit's target while the visibility curve is above zero.
        [Fact]
        public void J13_OrbitTargetIsShownAfterInputUntilItsVisibilityCurveEnds()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(OrbitScene);
                run.Run("add Cam CameraOrbitTargetVisualisation");
                // Full visibility at the moment of input, fading linearly to zero after one
                // second.
                run.Get<NordaVan.TCoreContent.TCamera.TCameraOrbit.CameraOrbitTargetVisualisation>("Cam")._animationCurveTargetVisVisibility =
                    AnimationCurve.Linear(0f, 1f, 1f, 0f);
                run.Run("frames 2");
                // The visualisation sphere is looked up by its object name; it exists but stays
                // hidden until there is input.
                GameObject sphere = Player.Interpreter.Find("CameraOrbitTargetVisualisation");
                Assert.False(sphere.activeSelf);

                // Three 20-pixel steps count as user input on the orbit.
                run.Run(Drag(960, 540, 20, 0, 3));
                Assert.True(sphere.activeSelf);
                // The sphere sits at the orbit's target, which is still Preset's position.
                Near(new Vector3(1f, 0f, 2f), sphere.transform.position);
                // 1.2 seconds is past the one-second end of the curve, where visibility reaches
                // zero.
                run.Run("wait 1.2");
                Assert.False(sphere.activeSelf);
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        // The active transition preset gives the duration; angles take the short way round; an unknown preset id falls
        // back to the default preset; a full turn goes once around and ends where it began.
        [Fact]
        public void J13_SetCameraControllerTransitionedTurnsTheCameraWithTheActivePreset()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(OrbitScene);
                // The "fast" preset lasts half a second and is made active before any turn.
                run.Run("new Turn SetCameraControllerTransitioned", "set " + Turn + "._cc @Cam",
                    "set " + Turn + "._presets [new Preset]",
                    "set " + Turn + "._presets.0._sID \"fast\"",
                    "set " + Turn + "._presets.0._fDuration 0.5",
                    "call " + Turn + ".SetPresetActive \"fast\"");
                CameraOrbit orbit = run.Get<CameraOrbit>("Cam");

                run.Run("call " + Turn + ".SetAzimut 60", "wait 0.25");
                // A quarter second is half of fast's duration, so azimut is half way from 0 to 60.
                Near(30f, orbit.Azimut, 1.5f);
                run.Run("wait 0.3");
                Near(60f, orbit.Azimut);
                // The camera transform's yaw follows the azimut; DeltaAngle compares across the
                // 0/360 wrap.
                Near(0f, Mathf.DeltaAngle(60f, orbit.transform.eulerAngles.y), 0.1f);

                // From 60 to 330 the short way is down 90 degrees through 0, so half way is 15,
                // not 195.
                run.Run("call " + Turn + ".SetAzimut 330", "wait 0.25");
                Near(15f, orbit.Azimut, 1.5f);
                run.Run("wait 0.3");
                Near(0f, Mathf.DeltaAngle(330f, orbit.Azimut));

                Assert.Contains("[Warning] [SetCameraControllerTransitioned.SetPresetActive] Preset id: slow not found",
                    run.Run("call " + Turn + ".SetPresetActive \"slow\""));
                // The checks at 0.5 and 1.05 seconds expect the default preset to take twice
                // fast's time: elevation 10 to 40 is at 25 half way.
                run.Run("call " + Turn + ".SetElevation 40", "wait 0.5");
                Near(25f, orbit.Elevation, 1f);
                run.Run("wait 0.55");
                Near(40f, orbit.Elevation);

                // Starting at 330, one positive full turn passes 150 (330 + 180, wrapped) half way
                // and ends back at 330.
                run.Run("call " + Turn + ".Do360Positive 1", "wait 0.5");
                Near(0f, Mathf.DeltaAngle(150f, orbit.Azimut), 3f);
                run.Run("wait 0.55");
                Near(0f, Mathf.DeltaAngle(330f, orbit.Azimut), 0.1f);
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        // A transition started by a listener on a value that a running transition changes goes on beside it: both end
        // where they were sent.
        [Fact]
        public void J13_ATransitionStartedWhileAnotherRunsReachesItsValue()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(OrbitScene);
                // Far has a perspective offset, so the switch changes it. The
                // PerspectiveOffsetChanged listener then starts a SetElevation 40 turn while the
                // switch still runs.
                run.Run("set Far:CameraOrbitPreset._v2PerspectiveOffset 0.2,0", "new Switch SetCameraOrbitPresetTransitioned",
                    "set " + Sw + "._co @Cam", "set " + Sw + "._mode Linear", "set " + Sw + "._fDuration 1",
                    "new Turn SetCameraControllerTransitioned", "set " + Turn + "._cc @Cam",
                    "listen Cam:CameraOrbit.PerspectiveOffsetChanged " + Turn + ".SetElevation 40",
                    "call " + Sw + ".SetCameraOrbitPreset @Far", "wait 2.5");
                CameraOrbit orbit = run.Get<CameraOrbit>("Cam");
                // The switch's azimut still reaches Far's 90, and elevation ends at the listener's
                // 40 rather than Far's 30. The 2.5 seconds leave room for both to end.
                Near(90f, orbit.Azimut);
                Near(40f, orbit.Elevation);
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        // The idle timer counts while the camera neither transitions nor gets input; past its threshold CameraIdle turns
        // the azimut at the idle speed, and user input stops it until the camera has been idle again.
        [Fact]
        public void J13_CameraIdleRotatesTheCameraAfterItsIdleTimeUntilTheUserTakesOver()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(OrbitScene);
                // The idle object is composed inactive and wired before it wakes. The timer
                // watches the camera with a one-second threshold, the azimut turner runs at 30
                // degrees per second, and CameraIdle is given both.
                run.Run("new Idle", "active Idle false", "add Idle CameraIdleTimer", "add Idle CameraIdleAzimut", "add Idle CameraIdle",
                    "set Idle:CameraIdleTimer._cameraController @Cam", "set Idle:CameraIdleTimer._fIdleThresholdSeconds 1",
                    "set Idle:CameraIdleAzimut._fSpeed 30", "set Idle:CameraIdle._cameraIdleTimer @Idle",
                    "set Idle:CameraIdle._cameraIdleInterface @Idle", "active Idle true", "wait 0.9");
                CameraOrbit orbit = run.Get<CameraOrbit>("Cam");
                // At 0.9 seconds the threshold has not passed, so the camera is untouched and
                // CameraIdle stays disabled.
                Near(0f, orbit.Azimut);
                Assert.Equal("False", run.Run("get Idle:CameraIdle.enabled").Trim());

                run.Run("wait 1.1");
                Assert.Equal("True", run.Run("get Idle:CameraIdle.enabled").Trim());
                // After the one-second threshold comes about one second of turning at 30 degrees
                // per second.
                Near(30f, orbit.Azimut, 1.5f);

                // The drag resets the timer, which logs the reset, and CameraIdle is disabled at
                // once.
                Assert.Contains("[Log] [CameraIdleTimer.TimeIdle] reset", run.Run(Drag(960, 540, 20, 0, 3)));
                Assert.Equal("False", run.Run("get Idle:CameraIdle.enabled").Trim());
                run.Run("wait 0.5");
                float afterInput = orbit.Azimut;
                run.Run("wait 0.4");
                // Less than a second after the input the threshold has not passed again, so the
                // azimut holds still.
                Near(afterInput, orbit.Azimut, 0.1f);
                run.Run("wait 0.6");
                // 1.5 seconds after the drag, past the threshold, CameraIdle is on again.
                Assert.Equal("True", run.Run("get Idle:CameraIdle.enabled").Trim());
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        /// <summary>
        /// Gravity is off, so only CamFly's pushes move the body, which starts at (0,1,0) facing
        /// along z.
        /// </summary>
        static readonly string[] FlyScene =
        {
            "new Fly", "active Fly false", "add Fly Camera", "add Fly Rigidbody", "set Fly:Rigidbody.m_UseGravity false",
            "add Fly CamFly", "set Fly:Transform.position 0,1,0", "active Fly true", "frames 2"
        };

        // Held keys push the body along the camera's axes (shift three times as hard), space pushes it up; it stops
        // soon after the keys are released.
        [Fact]
        public void J14_CamFlyMovesWithTheKeys()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(FlyScene);
                Transform fly = run.Get<Transform>("Fly");

                // W is held for one second, then half a second lets the body slow down after the
                // release.
                run.Run("key W down", "wait 1", "key W up", "wait 0.5");
                Vector3 afterW = fly.position;
                // The body moved forward only: between 1 and 2.5 along z, with x and y unchanged.
                Assert.InRange(afterW.z, 1f, 2.5f);
                Near(new Vector3(0f, 1f, afterW.z), afterW);
                run.Run("wait 0.5");
                // Another half second later it must be at rest.
                Near(afterW, fly.position, 0.001f);

                run.Run("key LeftShift down", "key W down", "wait 1", "key W up", "key LeftShift up", "wait 0.5");
                // With shift held, the same second covers three times the plain distance, within
                // 0.3.
                Near(3f * afterW.z, fly.position.z - afterW.z, 0.3f);

                run.Run("key D down", "wait 1", "key D up", "wait 0.5");
                // D pushes along x as far as W pushed along z, and Space pushes up as far again.
                Near(afterW.z, fly.position.x, 0.2f);
                run.Run("key Space down", "wait 1", "key Space up", "wait 0.5");
                Near(1f + afterW.z, fly.position.y, 0.2f);
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        // A left drag turns the view (yaw with x, pitch against y) and the keys then move along the new view; setTarget glides
        // to a pose without colliding, and a mouse press takes the control back.
        [Fact]
        public void J14_CamFlyTurnsWithTheMouseAndGlidesToATarget()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(FlyScene);
                Transform fly = run.Get<Transform>("Fly");
                run.Run("move 960 540");
                // Four 27-pixel steps to the right, 108 pixels in all, yaw the view by about 90
                // degrees; the earlier move first puts the cursor at the drag start.
                run.Run(Drag(960, 540, 27, 0, 4));
                float yaw = fly.eulerAngles.y;
                Assert.True(yaw > 80f && yaw < 100f, "yaw " + yaw + " " + fly.eulerAngles);
                run.Run("key W down", "wait 1", "key W up", "wait 0.5");
                // W now pushes along the turned view, which is world x.
                Assert.True(fly.position.x > 1f && Mathf.Abs(fly.position.z) < 0.3f, "moved along the view: " + fly.position);

                // setTarget takes a position and Euler angles; while it glides, collisions are
                // off.
                run.Run("call Fly:CamFly.setTarget 5,2,5 10,180,0", "frames 2");
                Assert.False(run.Get<Rigidbody>("Fly").detectCollisions);
                run.Run("wait 3");
                // After three seconds the body is at the pose, and collisions are back on.
                Near(new Vector3(5f, 2f, 5f), fly.position, 0.15f);
                Near(0f, Mathf.DeltaAngle(180f, fly.eulerAngles.y), 3f);
                Assert.True(run.Get<Rigidbody>("Fly").detectCollisions);

                // A right mouse press ten frames into a new glide stops it where it is and turns
                // collisions back on.
                run.Run("call Fly:CamFly.setTarget -5,2,-5 0,0,0", "frames 10", "mouse 1 down 960 540", "mouse 1 up 960 540");
                Vector3 stopped = fly.position;
                run.Run("wait 1");
                Near(stopped, fly.position, 0.01f);
                Assert.True(run.Get<Rigidbody>("Fly").detectCollisions);
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        // The click tool with its hooks (action component, mouse buttons, blocking), composed inactive as a scene loads it.
        static string[] ClickTool(string camera, params string[] hooks)
        {
            // Each hook name gets one ClickActionHook on the left pointer, in the order the names
            // are passed. Two hooks give "[new ClickActionHook; new ClickActionHook]", then fields
            // set at indices 0 and 1.
            string tool = "Clicks:ToolClickHandler";
            return new[] { "new Clicks", "active Clicks false", "add Clicks ToolClickHandler", "set " + tool + "._stateOnAwake Active",
                    "set " + tool + "._cameraController @" + camera,
                    "set " + tool + "._clickActionHooks [" + string.Join("; ", hooks.Select(h => "new ClickActionHook")) + "]" }
                .Concat(hooks.SelectMany((h, i) => new[] { "set " + tool + "._clickActionHooks." + i + "._clickAction @" + h,
                    "set " + tool + "._clickActionHooks." + i + "._epidMouse PointerID0" }))
                .Concat(new[] { "active Clicks true", "frames 1" }).ToArray();
        }

        /// <summary>
        /// The box sits at Preset's target, and the depth interface raycasts against layer mask 1.
        /// The highlight hook comes first and the look-at hook second.
        /// </summary>
        static readonly string[] ClickScene = OrbitScene.Concat(new[]
        {
            "add Cam HighlightObjectsCreaseOutline",
            "new Box BoxCollider MeshRenderer", "set Box:Transform.position 1,0,2",
            "new Depth DepthCameraInterface", "set Depth:DepthCameraInterface._modeOverrides []",
            "set Depth:DepthCameraInterface._onlySetOnce false", "set Depth:DepthCameraInterface._modeDefault Raycast",
            "set Depth:DepthCameraInterface._raycastLayerMask.value 1",
            "new Actions ClickActionHighlight ClickActionCameraControllerLookAt",
            "set Actions:ClickActionHighlight._layerMask.value -1", "set Actions:ClickActionHighlight._fRaycastDistance 100",
        }).Concat(ClickTool("Cam", "Actions:ClickActionHighlight", "Actions:ClickActionCameraControllerLookAt")).ToArray();

        const string HighlightOn = "get Cam:HighlightObjectsCreaseOutline.enabled";

        // With the camera tool active, a click on the box highlights it and turns the orbit to look at the point clicked
        // (its depth from the raycast), the camera staying where it is; a click on nothing clears the highlight.
        [Fact]
        public void J16_ClickHighlightsTheObjectAndLooksAtThePointClicked()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(ClickScene);
                // Making the highlight hook non-blocking lets the look-at hook run on the same
                // click.
                run.Run("set Clicks:ToolClickHandler._clickActionHooks.0._bBlocking false");
                // The camera tool must be active through the ToolManager singleton for the click
                // hooks to run.
                Assert.True(NordaVan.TCoreContent.TTools.ToolManager.Instance.GetTool<NordaVan.TCoreContent.TTools.ToolCamera>().IsActive);
                CameraOrbit orbit = run.Get<CameraOrbit>("Cam");
                Vector3 position = orbit.transform.position;
                Assert.Equal("False", run.Run(HighlightOn).Trim());

                run.Run("click Box", "wait 1");
                Assert.Equal("True", run.Run(HighlightOn).Trim());
                // The raycast meets the box's near face at z = 1.5 on the line from the camera to
                // the box centre. With the camera at about (1, 0.69, -1.94), the fraction is about
                // 3.44 / 3.94, roughly 0.87.
                Vector3 hit = Vector3.Lerp(position, new Vector3(1f, 0f, 2f), (1.5f - position.z) / (2f - position.z));
                Near(hit, orbit.Target);
                // Looking at the point only turns the camera: its position stays, and its forward
                // matches the direction to the hit.
                Near(position, orbit.transform.position);
                Near((hit - position).normalized, orbit.transform.forward, 0.01f);

                // A click at a screen corner hits nothing and clears the highlight.
                run.Run("mouse 0 down 20 20", "mouse 0 up 20 20", "frames 1");
                Assert.Equal("False", run.Run(HighlightOn).Trim());
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        // Hooks run in order and a consuming blocking hook ends the round; only the hooked mouse buttons, real clicks
        // (no drag) and an active click tool run them.
        [Fact]
        public void J16_HooksRunForClicksOfTheirButtonsWhileTheToolIsActiveUntilOneBlocks()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(ClickScene);
                CameraOrbit orbit = run.Get<CameraOrbit>("Cam");
                Vector3 target = orbit.Target;

                // Here the highlight hook keeps its blocking and consumes the click, so the
                // look-at hook never runs and the target stays put.
                run.Run("click Box", "wait 1");
                Assert.Equal("True", run.Run(HighlightOn).Trim());
                Near(target, orbit.Target, 0.001f);

                // A press, a 380-pixel drag and a release make no click, so the highlight stays.
                run.Run("mouse 0 down 20 20", "move 200 20", "move 400 20", "mouse 0 up 400 20", "frames 1");
                Assert.Equal("True", run.Run(HighlightOn).Trim());
                // The right button is not hooked, so its click changes nothing.
                run.Run("mouse 1 down 20 20", "mouse 1 up 20 20", "frames 1");
                Assert.Equal("True", run.Run(HighlightOn).Trim());

                // With the click tool inactive nothing runs; once it is active again, the same
                // empty click clears the highlight.
                run.Run("call Clicks:ToolClickHandler.SetActive false", "mouse 0 down 20 20", "mouse 0 up 20 20", "frames 1");
                Assert.Equal("True", run.Run(HighlightOn).Trim());
                run.Run("call Clicks:ToolClickHandler.SetActive true", "mouse 0 down 20 20", "mouse 0 up 20 20", "frames 1");
                Assert.Equal("False", run.Run(HighlightOn).Trim());
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        // A pointer held still past a hold hook's time runs its action once; the release after it runs no click hook, the
        // next plain click does.
        [Fact]
        public void J16_AHeldPointerRunsTheHoldHookAndItsReleaseNoClickHook()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(ClickScene);
                // Replaces the scene's hooks: a plain click looks at the point, and a hold on the
                // left pointer highlights.
                run.Run("set Clicks:ToolClickHandler._clickActionHooks [new ClickActionHook]",
                    "set Clicks:ToolClickHandler._clickActionHooks.0._clickAction @Actions:ClickActionCameraControllerLookAt",
                    "set Clicks:ToolClickHandler._clickActionHooks.0._epidMouse PointerID0",
                    "set Clicks:ToolClickHandler._clickAndHoldActionHooks [new ClickAndHoldActionHook]",
                    "set Clicks:ToolClickHandler._clickAndHoldActionHooks.0._clickAction @Actions:ClickActionHighlight",
                    "set Clicks:ToolClickHandler._clickAndHoldActionHooks.0._epidMouse PointerID0");
                CameraOrbit orbit = run.Get<CameraOrbit>("Cam");
                Vector3 target = orbit.Target;
                // The box centre's screen position, so press and release both land on it without
                // any move.
                Vector3 box = run.Get<Camera>("Cam").WorldToScreenPoint(new Vector3(1f, 0f, 2f));
                string at = " " + Mathf.RoundToInt(box.x) + " " + Mathf.RoundToInt(box.y);

                // At 0.8 seconds the hold has not fired; by 1.2 seconds it has, so the hold time
                // lies between the two.
                run.Run("mouse 0 down" + at, "wait 0.8");
                Assert.Equal("False", run.Run(HighlightOn).Trim());
                run.Run("wait 0.4");
                Assert.Equal("True", run.Run(HighlightOn).Trim());
                run.Run("mouse 0 up" + at, "wait 1");
                // The release that ends the hold runs no click hook, so the target is unchanged.
                Near(target, orbit.Target, 0.001f);

                run.Run("mouse 0 down" + at, "mouse 0 up" + at, "wait 1");
                // A quick press and release on the box is a plain click, and the look-at hook
                // moves the target toward it.
                Assert.True(Vector3.Distance(target, orbit.Target) > 0.3f, "looked at the box: " + orbit.Target);
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        // The input source listener reports the initial source at start, then each change of pointer source once.
        [Fact]
        public void InputSourceListenerReportsEachChangeOfPointerSource()
        {
            using (PlayerRun run = new PlayerRun())
            {
                string src = "Src:InputSourceListener";
                // Each pointer source has its own light, disabled by its callback, so a disabled
                // light marks a report. The listener starts with the key source.
                run.Run("new Mouse Light", "new Touch Light", "new Key Light", "new Src", "active Src false", "add Src InputSourceListener",
                    "set " + src + "._sourceInitial PointerSourceKey",
                    "listen " + src + "._onPointerMouse Mouse:Light.set_enabled false",
                    "listen " + src + "._onPointerTouch Touch:Light.set_enabled false",
                    "listen " + src + "._onPointerKey Key:Light.set_enabled false", "active Src true", "frames 1");
                // The initial source is reported at start, and the others stay untouched.
                Assert.Equal("False", run.Run("get Key:Light.enabled").Trim());
                Assert.Equal("True", run.Run("get Mouse:Light.enabled").Trim());

                // A touch and then a left mouse click each change the source and are reported.
                run.Run("touch 0 began 100 100", "touch 0 ended 100 100", "frames 1");
                Assert.Equal("False", run.Run("get Touch:Light.enabled").Trim());
                run.Run("mouse 0 down 100 100", "mouse 0 up 100 100");
                Assert.Equal("False", run.Run("get Mouse:Light.enabled").Trim());
                // With the mouse light re-enabled, a right click keeps the mouse source, so no
                // report disables the light again.
                run.Run("set Mouse:Light.enabled true", "mouse 1 down 100 100", "mouse 1 up 100 100");
                Assert.Equal("True", run.Run("get Mouse:Light.enabled").Trim());
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        // Clicking the ground sets the walking camera's destination there and it walks; the destination marker shows at
        // the point (raised by its ground offset), grows along its curve and hides when the curve ends. Clicking
        // nothing leaves the walk alone.
        [Fact]
        public void J16_ClickOnTheGroundSetsTheWalkingCamerasDestinationAndShowsTheMarker()
        {
            using (PlayerRun run = new PlayerRun())
            {
                // Ground is a flat box whose top face lies at y = 0; the marker is built inactive.
                run.Run("new Ground BoxCollider", "set Ground:BoxCollider.size 40,0.2,40", "set Ground:Transform.position 0,-0.1,0",
                    "new Marker", "active Marker false", "add Marker MeshRenderer", "add Marker NavMeshAgentTarget");
                NavMeshAgentTarget marker = run.Get<NavMeshAgentTarget>("Marker");
                // Scale grows from 0 at 2 per second, so half a second gives scale 1; glow falls
                // from 1 to 0 in half a second.
                marker._curveGeometryScale = AnimationCurve.Linear(0f, 0f, 1f, 2f);
                marker._curveGlow = AnimationCurve.Linear(0f, 1f, 0.5f, 0f);
                // The walker's camera is a child at eye height. Its controller drives the walker's
                // agent, and its enable event reaches the marker.
                run.Run("new Walker NavMeshAgent", "new Walker/Cam", "active Walker/Cam false", "add Walker/Cam Camera",
                    "set Walker/Cam:Transform.localPosition 0,1.7,0", "add Walker/Cam NavMeshAgentController",
                    "set Walker/Cam:NavMeshAgentController._navMeshAgent @Walker",
                    "listen Walker/Cam:NavMeshAgentController._onSetEnable Marker:NavMeshAgentTarget.HandleCameraControllerSetEnabled",
                    "active Walker/Cam true",
                    "new Tools", "active Tools false", "add Tools ToolCamera", "set Tools:ToolCamera._stateOnAwake Active", "active Tools true",
                    "new Actions ClickActionNavMeshAgentSetTarget", "set Actions:ClickActionNavMeshAgentSetTarget._layerMask.value -1",
                    "set Actions:ClickActionNavMeshAgentSetTarget._fRaycastDistance 100");
                run.Run(ClickTool("Walker/Cam", "Actions:ClickActionNavMeshAgentSetTarget"));
                // The screen point of the ground at (3,0,6) as seen from the walking camera.
                Vector3 screen = run.Get<Camera>("Walker/Cam").WorldToScreenPoint(new Vector3(3f, 0f, 6f));
                string at = " " + Mathf.RoundToInt(screen.x) + " " + Mathf.RoundToInt(screen.y);

                run.Run("mouse 0 down" + at, "mouse 0 up" + at, "wait 0.5");
                Transform walker = run.Get<Transform>("Walker");
                Assert.True(run.Get<UnityEngine.AI.NavMeshAgent>("Walker").hasPath);
                Near(new Vector3(3f, 0f, 6f), run.Get<UnityEngine.AI.NavMeshAgent>("Walker").destination, 0.1f);
                Assert.True(marker.gameObject.activeSelf);
                // The marker stands at the clicked point, raised 0.1 above the ground.
                Near(new Vector3(3f, 0.1f, 6f), marker.transform.position, 0.1f);
                Near(1f, marker.GeometryScale, 0.1f);

                run.Run("wait 0.6");
                // By 1.1 seconds both curves have ended and the marker is hidden.
                Assert.False(marker.gameObject.activeSelf);
                run.Run("wait 8");
                // Eight seconds let the agent reach the destination.
                Near(new Vector3(3f, 0f, 6f), walker.position, 0.1f);

                // A click the test expects to hit nothing leaves the walker and marker as they
                // were.
                run.Run("mouse 0 down 960 1000", "mouse 0 up 960 1000", "wait 1");
                Near(new Vector3(3f, 0f, 6f), walker.position, 0.1f);
                Assert.False(marker.gameObject.activeSelf);
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        // Drag and drop: the tool creates the chosen primitive, moves it to the point under the pointer on the raycast layers
        // while the pointer drags, places it on release and hands back to the camera tool.
        [Fact]
        public void J16_ToolDragnDropDropsTheObjectWhereThePointerIsReleased()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(OrbitScene);
                run.Run("new Ground BoxCollider", "set Ground:BoxCollider.size 40,0.2,40", "set Ground:Transform.position 0,-0.1,0");
                // Ground on layer 8 matches the raycast mask 256 (1 << 8), so the drag tool's
                // raycast finds only the ground.
                run.Get<Transform>("Ground").gameObject.layer = 8;
                // The camera tool is switched off before the drag tool goes on, and SetObject
                // picks the first primitive.
                run.Run("new DragTool", "active DragTool false", "add DragTool ToolDragnDrop", "set DragTool:ToolDragnDrop._stateOnAwake Inactive",
                    "set DragTool:ToolDragnDrop._layerMaskRaycast.value 256", "active DragTool true",
                    "call Tools:ToolCamera.SetActive false", "call DragTool:ToolDragnDrop.SetActive true",
                    "call DragTool:ToolDragnDrop.SetObject 0");
                Camera camera = run.Get<Camera>("Cam");
                Vector3 from = camera.WorldToScreenPoint(new Vector3(1f, 0f, 2f));
                Vector3 to = camera.WorldToScreenPoint(new Vector3(2f, 0f, 1f));
                // Four steps, each a quarter of the screen delta; rounding the steps means the
                // release can land a little off the target point.
                string[] drag = Drag(Mathf.RoundToInt(from.x), Mathf.RoundToInt(from.y),
                    Mathf.RoundToInt((to.x - from.x) / 4f), Mathf.RoundToInt((to.y - from.y) / 4f), 4);

                // All events but the release: the dummy follows the pointer along the ground's top
                // face.
                run.Run(drag.Take(drag.Length - 1).ToArray());
                Vector3 dragged = Player.Interpreter.Find("ToolDragnDropDummy").transform.position;
                Assert.Equal(0f, dragged.y, 2);
                Assert.True(dragged.x > 1.5f, "follows the pointer: " + dragged);

                // The release places the object, switches the drag tool off and turns the camera
                // tool back on.
                run.Run(drag.Last(), "frames 1");
                Vector3 placed = Player.Interpreter.Find("ToolDragnDropDummyPlaced").transform.position;
                Near(new Vector3(2f, 0f, 1f), placed, 0.1f);
                Assert.Equal("False", run.Run("get DragTool:ToolDragnDrop.IsActive").Trim());
                Assert.Equal("True", run.Run("get Tools:ToolCamera.IsActive").Trim());
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }
    }
}
