/*
 * Builds small scenes from text command lines run by PlayerRun, drives them with scripted mouse
 * presses, moves and waits, and reads component values back through run.Get or through listeners
 * added to their events. Scene puts the EventSystem and canvas in front of a test's own lines, and
 * Cam adds a fly camera that the distance-measuring and projecting widgets use as the main camera.
 * Expected values are worked out from pixel geometry: the canvas places one unit on one pixel
 * around the screen centre, so a rectangle's value under the pointer is the pointer's offset from
 * the rectangle's low edge divided by the rectangle's size. The Near overloads compare within a
 * tolerance because these values come out of float arithmetic.
 */
using System.Collections.Generic;
using System.Linq;
using NordaVan.TCore.TModel.States;
using NordaVan.TCoreUI.TUI;
using NordaVan.TCoreUI.TUI.TComponents;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // J39 pointer widgets (UISlider2D, UIColorPickerHSV, SliderValueChangedOnInput) driven by the mouse through the
    // EventSystem, and world-anchored UI (UIAlphaCalculator, UILink2D/3DToTransform, UIScale*, UIBillboard, UIDepthSort*)
    // following the CameraManager's main controller. Screen 1920x1080: an overlay canvas centres its children at 960,540.
    public class UIPointerWidgetTests
    {
        /// <summary>
        /// The StandaloneInputModule turns the run's mouse lines into pointer events, and the
        /// GraphicRaycaster lets graphics under the canvas receive them; without either, presses
        /// would reach no widget.
        /// </summary>
        static readonly string[] Ui = { "new ES EventSystem StandaloneInputModule", "new Canvas Canvas CanvasScaler GraphicRaycaster" };

        // A fly camera at 0,1,0 looking along +z (60 degrees vertical field of view), made main by the CameraManager as it wakes.
        static readonly string[] Cam = { "new Cam", "active Cam false", "add Cam Camera", "add Cam CameraFly", "set Cam:Transform.position 0,1,0", "active Cam true" };

        /// <summary>
        /// Puts the EventSystem and canvas lines before the given ones, so objects named Canvas/...
        /// in them have a parent to be created under.
        /// </summary>
        static string[] Scene(params string[] lines)
        {
            return Ui.Concat(lines).ToArray();
        }

        /// <summary>
        /// Passes when the difference is at most the tolerance, so a value exactly on the boundary
        /// still passes; the message shows both numbers for a failing run.
        /// </summary>
        static void Near(float expected, float actual, float tolerance = 0.01f)
        {
            Assert.True(Mathf.Abs(expected - actual) <= tolerance, "expected " + expected + ", got " + actual);
        }

        /// <summary>
        /// Also takes Vector2 arguments through Unity's implicit conversion, which sets z to 0;
        /// that is how the slider values are checked against Vector3 expectations.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
        {
            Assert.True(Vector3.Distance(expected, actual) <= tolerance, "expected " + expected + ", got " + actual);
        }

        /// <summary>
        /// Compares only red, green and blue, as a Vector3 with the default 0.01 tolerance; alpha
        /// is ignored.
        /// </summary>
        static void Near(Color expected, Color actual)
        {
            Near(new Vector3(expected.r, expected.g, expected.b), new Vector3(actual.r, actual.g, actual.b));
        }

        // The screen x of a point x to the side, z ahead of the camera, at its height.
        static float ScreenX(float x, float z)
        {
            // With a 60 degree vertical field of view, half the 1080 pixel height (540 px) spans
            // tan 30 at unit depth, and the same focal length applies horizontally. Example: x 1,
            // z 5 gives 960 + 540 * 0.2 / 0.577, about 1147.
            return 960f + 540f * x / z / Mathf.Tan(30f * Mathf.Deg2Rad);
        }

        [Fact]
        public void Slider2DAndColorPickerReportValuesFromThePointer()
        {
            using (PlayerRun run = new PlayerRun())
            {
                // Picker and SV have no anchoredPosition set, so the 200x200 SV pad spans
                // 860..1060 by 440..640 on screen; the hue slider, 300 wide at offset -150, spans
                // 810..1110 at screen y 390.
                run.Run(Scene(
                    "new Canvas/Picker RectTransform UIColorPickerHSV",
                    "new Canvas/Picker/SV Image UISlider2D", "set Canvas/Picker/SV:RectTransform.sizeDelta 200,200",
                    "set Canvas/Picker/SV:UISlider2D._v2MaxValue 1,1",
                    "new Canvas/Picker/SV/Thumb RectTransform", "set Canvas/Picker/SV:UISlider2D._uiRectTransformThumb @Canvas/Picker/SV/Thumb",
                    "new Canvas/Picker/Hue Image Slider", "set Canvas/Picker/Hue:RectTransform.sizeDelta 300,20",
                    "set Canvas/Picker/Hue:RectTransform.anchoredPosition 0,-150", "set Canvas/Picker/Hue:Slider.maxValue 360",
                    "new Canvas/Picker/Overlay Image", "set Canvas/Picker/Overlay:RectTransform.anchoredPosition 300,0",
                    "new Canvas/Picker/Out Image", "set Canvas/Picker/Out:RectTransform.anchoredPosition -300,0",
                    "set Canvas/Picker:UIColorPickerHSV._uiSlider2DSaturationValue @Canvas/Picker/SV",
                    "set Canvas/Picker:UIColorPickerHSV._uiSliderHue @Canvas/Picker/Hue",
                    "set Canvas/Picker:UIColorPickerHSV._uiImageColorOverlay @Canvas/Picker/Overlay",
                    "set Canvas/Picker:UIColorPickerHSV._uiImageColorOut @Canvas/Picker/Out",
                    "frames 2"));
                UISlider2D sv = run.Get<UISlider2D>("Canvas/Picker/SV");
                UIColorPickerHSV picker = run.Get<UIColorPickerHSV>("Canvas/Picker");
                List<Vector2> reported = new List<Vector2>();
                List<Color> colors = new List<Color>();
                // Subscribing before any input means the first reported value is the one from the
                // press, not from setup.
                sv._onValueChanged += (sender, value) => reported.Add(value);
                picker._onColorChanged += (sender, color) => colors.Add(color);
                // white: no saturation, full value; the thumb at the upper left corner, the overlay shows the pure hue
                Assert.Equal(new Vector2(0f, 1f), sv.Value);
                // Value (0, 1) puts the thumb at the pad's left edge, -100, and top edge, +100, in
                // local units.
                Near(new Vector3(-100f, 100f, 0f), run.Get<RectTransform>("Canvas/Picker/SV/Thumb").localPosition);
                Near(Color.red, run.Get<Image>("Canvas/Picker/Overlay").color);

                // press at 3/4 of the width, 1/4 of the height, then drag to 1/4, 3/4
                run.Run("mouse 0 down 1010 490");
                // x: (1010 - 860) / 200 = 0.75; y: (490 - 440) / 200 = 0.25.
                Near(new Vector3(0.75f, 0.25f, 0f), sv.Value);
                // Hue 0 with saturation 0.75 and value 0.25: red is the value, 0.25, and green and
                // blue are 0.25 * (1 - 0.75) = 0.0625.
                Near(new Color(0.25f, 0.0625f, 0.0625f), picker.Color);
                run.Run("move 910 590", "mouse 0 up 910 590");
                Near(new Vector3(0.25f, 0.75f, 0f), sv.Value);
                // 0.25 of the width is -100 + 50 = -50 and 0.75 of the height is -100 + 150 = 50.
                Near(new Vector3(-50f, 50f, 0f), run.Get<RectTransform>("Canvas/Picker/SV/Thumb").localPosition);
                // Value 0.75 and saturation 0.25 give red 0.75 and green and blue 0.75 * 0.75 =
                // 0.5625.
                Near(new Color(0.75f, 0.5625f, 0.5625f), picker.Color);
                Near(picker.Color, run.Get<Image>("Canvas/Picker/Out").color);
                Near(new Vector3(0.75f, 0.25f, 0f), reported.First());
                Near(new Color(0.75f, 0.5625f, 0.5625f), colors.Last());

                // the hue slider (degrees) at a third: green, same saturation and value
                run.Run("mouse 0 down 910 390", "mouse 0 up 910 390");
                // (910 - 810) / 300 is a third of the 0..360 range, so 120 degrees.
                Near(120f, run.Get<Slider>("Canvas/Picker/Hue").value);
                // The hue change moves the 0.75 channel from red to green while saturation and
                // value stay as the pad left them.
                Near(new Color(0.5625f, 0.75f, 0.5625f), picker.Color);
                Near(Color.green, run.Get<Image>("Canvas/Picker/Overlay").color);
                Near(new Vector3(0.25f, 0.75f, 0f), sv.Value);
            }
        }

        // On a Screen Space Camera canvas the pointer meets the rectangle through the main camera; the range maps
        // min..max over the rectangle and a drag past its edges stops at them.
        [Fact]
        public void Slider2DMapsItsRangeAndClampsAtTheEdgesOnACameraCanvas()
        {
            using (PlayerRun run = new PlayerRun())
            {
                // The camera is created first so that the canvas line @Cam can refer to it.
                run.Run(Cam);
                run.Run(Scene("set Canvas:Canvas.renderMode ScreenSpaceCamera", "set Canvas:Canvas.worldCamera @Cam", "set Canvas:Canvas.planeDistance 10",
                    "new Canvas/Pad Image UISlider2D", "set Canvas/Pad:RectTransform.sizeDelta 400,200",
                    "set Canvas/Pad:UISlider2D._v2MinValue -10,0", "set Canvas/Pad:UISlider2D._v2MaxValue 10,100", "frames 2"));
                UISlider2D pad = run.Get<UISlider2D>("Canvas/Pad");

                run.Run("mouse 0 down 1060 590");
                // The 400x200 pad spans 760..1160 by 440..640; 1060 is 0.75 across, giving -10 +
                // 0.75 * 20 = 5, and 590 is 0.75 up, giving 75. The looser tolerance allows for
                // the projection through the camera.
                Near(new Vector3(5f, 75f, 0f), pad.Value, 0.05f);
                // The drag ends right of and below the pad, so x stops at its maximum 10 and y at
                // its minimum 0.
                run.Run("move 1900 20", "mouse 0 up 1900 20");
                Near(new Vector3(10f, 0f, 0f), pad.Value);
                // Dragging to the opposite corner clamps to the minimum x and maximum y.
                run.Run("mouse 0 down 860 540", "move 0 1070", "mouse 0 up 0 1070");
                Near(new Vector3(-10f, 100f, 0f), pad.Value);
            }
        }

        // Each event of the slider writes its value into a FloatState, as the Inspector wires it.
        static string[] InputSlider()
        {
            // The slider is 200 wide at the centre, so screen x 860..1060 covers its default 0..1
            // range.
            List<string> lines = new List<string>(Scene("new Canvas/S Image SliderValueChangedOnInput", "set Canvas/S:RectTransform.sizeDelta 200,20"));
            // Each event gets a FloatState of its own name, first set to -1, so a value of -1
            // later shows that the event never fired.
            foreach (string e in new[] { "m_OnValueChanged", "_onValueChangedOnInput", "_onValueChangedOnInputUp", "_onValueInputEditBegin", "_onValueInputEditEnd" })
                lines.AddRange(new[] { "new " + e + " FloatState", "call " + e + ":FloatState.set_Value -1",
                    "listen Canvas/S:SliderValueChangedOnInput." + e + " " + e + ":FloatState.set_Value" });
            lines.Add("frames 2");
            return lines.ToArray();
        }

        static float State(PlayerRun run, string e)
        {
            return run.Get<FloatState>(e).Value;
        }

        [Fact]
        public void SliderValueChangedOnInputFiresOnlyOnUserInput()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(InputSlider());
                // A value set from code fires only the base m_OnValueChanged event.
                run.Run("call Canvas/S:SliderValueChangedOnInput.set_value 0.3", "frames 1");
                Near(0.3f, State(run, "m_OnValueChanged"));
                foreach (string e in new[] { "_onValueChangedOnInput", "_onValueChangedOnInputUp", "_onValueInputEditBegin", "_onValueInputEditEnd" })
                    Assert.Equal(-1f, State(run, e));

                // The press at 910 sits 0.25 across; edit begin reports the value held before the
                // press, 0.3, while the input change reports the new 0.25.
                run.Run("mouse 0 down 910 540");
                Near(0.3f, State(run, "_onValueInputEditBegin"));
                Near(0.25f, State(run, "_onValueChangedOnInput"));
                Assert.Equal(-1f, State(run, "_onValueChangedOnInputUp"));
                run.Run("move 1010 540");
                Near(0.75f, State(run, "_onValueChangedOnInput"));
                run.Run("mouse 0 up 1010 540");
                // Release fires the up event and edit end, both with the final 0.75.
                Near(0.75f, State(run, "_onValueChangedOnInputUp"));
                Near(0.75f, State(run, "_onValueInputEditEnd"));
                Near(0.75f, run.Get<SliderValueChangedOnInput>("Canvas/S").value);
            }
        }

        // A press on the current value changes nothing: no input change, and a drag that returns to the start reports no
        // change on release either; the edit still begins and ends.
        [Fact]
        public void SliderValueChangedOnInputReportsNoChangeWhenTheValueEndsWhereItStarted()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(InputSlider());
                // 960 is the middle of the slider, exactly the current 0.5, so the press makes no
                // input change.
                run.Run("call Canvas/S:SliderValueChangedOnInput.set_value 0.5", "frames 1", "mouse 0 down 960 540");
                Near(0.5f, State(run, "_onValueInputEditBegin"));
                Assert.Equal(-1f, State(run, "_onValueChangedOnInput"));
                // The move to 1010 reports 0.75 and the move back reports 0.5, which is the last
                // input value seen.
                run.Run("move 1010 540", "move 960 540", "mouse 0 up 960 540");
                Near(0.5f, State(run, "_onValueChangedOnInput"));
                // The release finds the value equal to where the edit began, so the up event stays
                // unfired.
                Assert.Equal(-1f, State(run, "_onValueChangedOnInputUp"));
                Near(0.5f, State(run, "_onValueInputEditEnd"));
            }
        }

        // A label over a world anchor fades from 1 at 2 m to 0 at 10 m from the main camera; its canvas group follows
        // and is switched off (not interactable, inactive) while invisible.
        static string[] FadingLabel()
        {
            // The anchor sits 5 m straight ahead at the camera's height, so its distance to the
            // camera is 5.
            return Cam.Concat(Scene("new Anchor", "set Anchor:Transform.position 0,1,5",
                "new Canvas/Label Image UIAlphaCalculator UIAlphaCalculatorCanvasGroupBind", "new Canvas/Label/Panel Image CanvasGroup",
                "set Canvas/Label:UIAlphaCalculator._transformAnchor @Anchor", "set Canvas/Label:UIAlphaCalculator._bUseDistanceFade true",
                "set Canvas/Label:UIAlphaCalculatorCanvasGroupBind._uiCanvasGroup @Canvas/Label/Panel",
                "set Canvas/Label:UIAlphaCalculatorCanvasGroupBind._uiAlphaCalculator @Canvas/Label:UIAlphaCalculator")).ToArray();
        }

        [Fact]
        public void WorldAnchoredLabelFadesWithCameraDistance()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(FadingLabel());
                // The curve is assigned before the first frames run, so the first alpha is
                // computed from it.
                run.Get<UIAlphaCalculator>("Canvas/Label")._animationCurveDistanceFade = AnimationCurve.Linear(2f, 1f, 10f, 0f);
                run.Run("frames 2");
                UIAlphaCalculator label = run.Get<UIAlphaCalculator>("Canvas/Label");
                CanvasGroup group = run.Get<CanvasGroup>("Canvas/Label/Panel");
                // On the line from (2, 1) to (10, 0), a distance of 5 gives 1 - 3/8 = 0.625.
                Near(0.625f, label.Alpha);
                Near(0.625f, group.alpha);

                run.Run("set Anchor:Transform.position 0,1,9", "frames 1");
                // Distance 9 gives 1 - 7/8 = 0.125.
                Near(0.125f, group.alpha);
                run.Run("set Anchor:Transform.position 0,1,20", "frames 1");
                // Distance 20 lies past the curve's end at 10 and gives 0, which switches the
                // group off.
                Assert.Equal(0f, group.alpha);
                Assert.False(group.interactable);
                Assert.False(group.gameObject.activeSelf);
                run.Run("set Anchor:Transform.position 0,1,3", "frames 1");
                // Distance 3 gives 1 - 1/8 = 0.875, and a visible alpha turns the group back on.
                Near(0.875f, group.alpha);
                Assert.True(group.interactable);
                Assert.True(group.gameObject.activeSelf);
            }
        }

        // The main controller gone, the next one becomes main: the distance is measured from its camera; the alpha stays within AlphaMin..AlphaMax.
        [Fact]
        public void AlphaFollowsTheMainCameraAndStaysWithinItsLimits()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(FadingLabel());
                run.Get<UIAlphaCalculator>("Canvas/Label")._animationCurveDistanceFade = AnimationCurve.Linear(2f, 1f, 10f, 0f);
                // Cam2 stands 6 m beyond the anchor, but Cam stays main, so the first alpha still
                // uses distance 5.
                run.Run("new Cam2", "active Cam2 false", "add Cam2 Camera", "add Cam2 CameraFly", "set Cam2:Transform.position 0,1,11",
                    "active Cam2 true", "frames 2");
                UIAlphaCalculator label = run.Get<UIAlphaCalculator>("Canvas/Label");
                Near(0.625f, label.Alpha);

                run.Run("destroy Cam", "frames 2");
                // Once Cam is destroyed and Cam2 is main, distance 6 gives 1 - 4/8 = 0.5.
                Near(0.5f, label.Alpha);
                // The limit applies as soon as it is set, with no frame run.
                label.AlphaMax = 0.4f;
                Near(0.4f, label.Alpha);
                label.AlphaMin = 0.2f;
                // 41 m from Cam2 the curve gives 0, which AlphaMin raises to 0.2; because the
                // alpha is not 0, the panel stays active.
                run.Run("set Anchor:Transform.position 0,1,-30", "frames 1");
                Near(0.2f, label.Alpha);
                Assert.True(run.Get<CanvasGroup>("Canvas/Label/Panel").gameObject.activeSelf);
            }
        }

        // A 2D link keeps its UI target at the screen point of the world target and hides it behind the camera; a 3D link
        // keeps its element at the target's position, plus the offset it had when enabled.
        [Fact]
        public void LinkedUIFollowsItsTransform()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(Cam);
                run.Run(Scene("new Anchor", "set Anchor:Transform.position 1,1,5",
                    "new Canvas/Marker RectTransform UILink2DToTransform", "new Canvas/Marker/Icon Image",
                    "set Canvas/Marker:UILink2DToTransform._transformTarget @Anchor",
                    "set Canvas/Marker:UILink2DToTransform._transformUITarget @Canvas/Marker/Icon",
                    "set Canvas/Marker:UILink2DToTransform._offsetScreen 0,20,0",
                    "new World3D Canvas", "set World3D:Canvas.renderMode WorldSpace",
                    "new World3D/Tag", "active World3D/Tag false", "add World3D/Tag Image", "add World3D/Tag UILink3DToTransform",
                    "set World3D/Tag:Transform.position 1,2,5", "set World3D/Tag:UILink3DToTransform._transformTarget @Anchor",
                    "set World3D/Tag:UILink3DToTransform._useRelativeOffset true", "active World3D/Tag true", "frames 2"));
                Transform icon = run.Get<Transform>("Canvas/Marker/Icon");
                Transform tag = run.Get<Transform>("World3D/Tag");
                // The anchor is at the camera's height, so it projects to y 540, and the 20 pixel
                // screen offset lifts the icon to 560.
                Near(new Vector3(ScreenX(1f, 5f), 560f, 0f), icon.position, 0.1f);
                // The tag was placed 1 m above the anchor before it became active, so the offset
                // captured on enable is (0, 1, 0).
                Near(new Vector3(1f, 2f, 5f), tag.position);

                run.Run("set Anchor:Transform.position -2,1,4", "frames 1");
                Near(new Vector3(ScreenX(-2f, 4f), 560f, 0f), icon.position, 0.1f);
                Near(new Vector3(-2f, 2f, 4f), tag.position);
                // A z of -4 puts the anchor behind the camera, which hides the icon.
                run.Run("set Anchor:Transform.position 0,1,-4", "frames 1");
                Assert.False(icon.gameObject.activeSelf);
                run.Run("set Anchor:Transform.position 0,1,4", "frames 1");
                Assert.True(icon.gameObject.activeSelf);
                // Straight ahead, the anchor projects to the screen centre, plus the 20 pixel
                // offset.
                Near(new Vector3(960f, 560f, 0f), icon.position, 0.1f);
            }
        }

        // World-anchored helpers against the main camera: a scale curve over distance / Distance1, a constant screen size,
        // a billboard turning with the camera, and depth sorting that draws the nearest last.
        [Fact]
        public void WorldAnchoredHelpersFollowTheMainCamera()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(Cam);
                run.Run("new Items", "new Items/Far", "set Items/Far:Transform.position 0,1,9", "new Items/Near", "set Items/Near:Transform.position 0,1,3",
                    "new Items/Mid", "set Items/Mid:Transform.position 0,1,6", "add Items UIDepthSort3DCanvas",
                    "new World Canvas", "set World:Canvas.renderMode WorldSpace", "set World:Transform.position 0,1,5",
                    "new World/Sign Image UIScaleCalculator UIBillboard", "set World/Sign:UIScaleCalculator._fDistance1 2",
                    "set World/Sign:UIBillboard._billboardFreedom RotateAroundXY",
                    "new World/Badge Image UIScaleConstantScreenSpace", "set World/Badge:RectTransform.sizeDelta 50,50");
                // A slope-1 curve makes the scale equal to distance / Distance1: 5 / 2 = 2.5 for
                // the sign 5 m away.
                run.Get<UIScaleCalculator>("World/Sign").DistanceScale = AnimationCurve.Linear(0f, 0f, 10f, 10f);
                run.Run("frames 8");
                Transform sign = run.Get<Transform>("World/Sign");
                Near(new Vector3(2.5f, 2.5f, 2.5f), sign.localScale);
                // Children are ordered farthest first (9, 6, 3 m), so the nearest is drawn last.
                Assert.Equal(new[] { "Far", "Mid", "Near" }, Enumerable.Range(0, 3).Select(i => run.Get<Transform>("Items").GetChild(i).name));
                RectTransform badge = run.Get<RectTransform>("World/Badge");
                Vector3[] corners = new Vector3[4];
                badge.GetWorldCorners(corners);
                Camera camera = run.Get<Camera>("Cam");
                // The difference between the screen x of the upper right and lower left corners is
                // the badge's on-screen width, which stays 50 pixels at any distance.
                Near(50f, camera.WorldToScreenPoint(corners[2]).x - camera.WorldToScreenPoint(corners[0]).x, 0.1f);

                run.Run("set Items/Near:Transform.position 0,1,12", "set World:Transform.position 0,1,9",
                    "call Cam:CameraFly.SetAzimut 45 null", "frames 4");
                // Near moved to 12 m, the farthest, so it becomes the first child.
                Assert.Equal("Near", run.Get<Transform>("Items").GetChild(0).name);
                // The canvas is now 9 m away: 9 / 2 = 4.5.
                Near(new Vector3(4.5f, 4.5f, 4.5f), sign.localScale, 0.05f);
                // The sign sits straight ahead on +z, yet its forward turns 45 degrees towards +x,
                // so it follows the camera's turn rather than the direction to the camera.
                Near(new Vector3(0.7071f, 0f, 0.7071f), sign.forward);
            }
        }
    }
}
