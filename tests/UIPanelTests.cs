using System.Collections.Generic;
using System.Linq;
using NordaVan.TCore.TCamera;
using NordaVan.TCore.TCamera.TCameraOrbit;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCoreUI.TUI;
using NordaVan.TCoreUI.TUI.TComponents;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // 006 preferences panels and UI input: J10 graphics panel, J11 camera panel, J12 UI hit checks and blocking,
    // J39 tooltips, and UIPanelOpenable bound to a multi-state button.
    // The canvas is a screen-space overlay over the 1920x1080 screen: an element at anchoredPosition (x, y) is centred
    // at screen point (960 + x, 540 + y).
    public class UIPanelTests
    {
        static readonly string[] UI = { "new ES EventSystem StandaloneInputModule", "new Canvas Canvas CanvasScaler GraphicRaycaster" };

        // A UI element under the canvas with its components, of the given size at the given offset from the screen centre.
        static string[] Element(string name, string components, int x, int y, int width = 200, int height = 20)
        {
            return new[]
            {
                "new Canvas/" + name + " Image " + components,
                "set Canvas/" + name + ":RectTransform.sizeDelta " + width + "," + height,
                "set Canvas/" + name + ":RectTransform.anchoredPosition " + x + "," + y
            };
        }

        static string[] Click(int x, int y)
        {
            return new[] { "mouse 0 down " + x + " " + y, "mouse 0 up " + x + " " + y };
        }

        static string Get(PlayerRun run, string member)
        {
            return run.Run("get " + member).Trim();
        }

        #region J10 graphics panel

        // Quality and resolution dropdowns and a fullscreen toggle in a graphics group, an apply button; a ScreenManager.
        static readonly string[] GraphicsPanel = UI
            .Concat(new[] { "new Screens ScreenManager", "new Canvas/Graphics RectTransform" })
            .Concat(Element("Graphics/Quality", "UIDropDownExtended", 0, 200)).Concat(Element("Graphics/Resolution", "UIDropDownExtended", 0, 100))
            .Concat(Element("Graphics/Fullscreen", "Toggle", 0, 0, 20)).Concat(Element("Apply", "Button", 0, -100))
            .Concat(new[]
            {
                "new Prefs UIPanelPreferencesGraphics",
                "set Prefs:UIPanelPreferencesGraphics._uiButtonApply @Canvas/Apply",
                "set Prefs:UIPanelPreferencesGraphics._goPanelGraphics @Canvas/Graphics",
                "set Prefs:UIPanelPreferencesGraphics._uiDropDownExtendedGraphicsQuality @Canvas/Graphics/Quality",
                "set Prefs:UIPanelPreferencesGraphics._goGraphicsQuality @Canvas/Graphics/Quality",
                "set Prefs:UIPanelPreferencesGraphics._uiDropDownExtendedGraphicsResolution @Canvas/Graphics/Resolution",
                "set Prefs:UIPanelPreferencesGraphics._goGraphicsResolution @Canvas/Graphics/Resolution",
                "set Prefs:UIPanelPreferencesGraphics._uiToggleGraphicsFullscreen @Canvas/Graphics/Fullscreen",
                "set Prefs:UIPanelPreferencesGraphics._goGraphicsFullscreen @Canvas/Graphics/Fullscreen",
                "frames 2"
            }).ToArray();

        static string Shown(PlayerRun run, string dropdown)
        {
            // The label of the currently selected option, as the player sees it.
            Dropdown d = run.Get<UIDropDownExtended>("Canvas/Graphics/" + dropdown);
            return d.options[d.value].text;
        }

        [Fact]
        public void J10_ApplySetsTheChosenQualityResolutionAndFullscreen()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(GraphicsPanel);
                // Nothing has changed yet, so Apply is not interactable. Resolution labels
                // separate width and height with ˣ, not the letter x, and must match exactly.
                Assert.Equal(("Ultra", "1920 ˣ 1080", "True", "False"), (Shown(run, "Quality"), Shown(run, "Resolution"),
                    Get(run, "Canvas/Graphics/Fullscreen:Toggle.isOn"), Get(run, "Canvas/Apply:Button.interactable")));

                // Quality index 1 is Low and resolution index 3 is 1280 ˣ 720, as the next assert
                // shows. The click turns fullscreen off.
                run.Run("set Canvas/Graphics/Quality:UIDropDownExtended.value 1", "set Canvas/Graphics/Resolution:UIDropDownExtended.value 3",
                    "click Canvas/Graphics/Fullscreen");
                Assert.Equal(("Low", "1280 ˣ 720"), (Shown(run, "Quality"), Shown(run, "Resolution")));
                Assert.Equal("True", Get(run, "Canvas/Apply:Button.interactable"));

                List<string> changes = new List<string>();
                // The handler is subscribed after setup, so the list holds only the changes the
                // Apply clicks cause.
                ScreenManager.Instance.ResolutionChanged += (sender, r) => changes.Add(r.Width + "x" + r.Height + " " + r.Fullscreen);
                run.Run("click Canvas/Apply", "frames 2");
                Assert.Equal((1, 1280, 720, false), (QualitySettings.GetQualityLevel(), Screen.width, Screen.height, Screen.fullScreen));
                Assert.Equal(("Low", "1280 ˣ 720", "False"), (Shown(run, "Quality"), Shown(run, "Resolution"), Get(run, "Canvas/Graphics/Fullscreen:Toggle.isOn")));
                Assert.Equal("False", Get(run, "Canvas/Apply:Button.interactable"));

                // fullscreen below the monitor's size ends at the monitor's size
                run.Run("click Canvas/Graphics/Fullscreen", "click Canvas/Apply", "frames 3");
                Assert.Equal((1920, 1080, true), (Screen.width, Screen.height, Screen.fullScreen));
                Assert.Equal(new[] { "1280x720 False", "1280x720 True", "1920x1080 True" }, changes);
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        // Changes made elsewhere show in the panel: a quality level set by code, a window size
        // reported by the ScreenManager (a size that is no display mode joins the list). A panel whose only row is one that
        // can't change on this platform (device auto-rotation) hides the row and its group.
        [Fact]
        public void J10_ChangesMadeElsewhereShowAndUnchangeableRowsHide()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(GraphicsPanel);
                // These changes go through GraphicsHelper, not the panel. The panel has two frames
                // to pick them up.
                GraphicsHelper.SetQualityLevel(2);
                GraphicsHelper.SetResolution(1000, 700, false);
                run.Run("frames 2");
                Assert.Equal(("Medium", "1000 ˣ 700", "False"), (Shown(run, "Quality"), Shown(run, "Resolution"), Get(run, "Canvas/Graphics/Fullscreen:Toggle.isOn")));

                // A second panel whose only row is auto-rotation, so hiding that row leaves the
                // whole group hidden.
                run.Run("new Canvas/Rotation", "new Canvas/Rotation/Row Image Toggle", "new Rotation UIPanelPreferencesGraphics",
                    "set Rotation:UIPanelPreferencesGraphics._uiButtonApply @Canvas/Apply",
                    "set Rotation:UIPanelPreferencesGraphics._goPanelGraphics @Canvas/Rotation",
                    "set Rotation:UIPanelPreferencesGraphics._uiToggleGraphicsAutoRotation @Canvas/Rotation/Row",
                    "set Rotation:UIPanelPreferencesGraphics._goGraphicsAutoRotation @Canvas/Rotation/Row", "frames 1");
                Assert.Equal(("False", "False"), (Get(run, "Canvas/Rotation:Transform.gameObject.activeSelf"),
                    Get(run, "Canvas/Rotation/Row:Transform.gameObject.activeSelf")));
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        #endregion

        #region J11 camera panel

        // Three sliders (0..2) at y 100 / 0 / -100, invert toggles at x 300, a reset button at y -200; an orbit camera made
        // main by the CameraManager as it wakes.
        static string[] CameraPanel(params string[] cameraSettings)
        {
            string[] lines = UI
                .Concat(Element("Rotate", "Slider", 0, 100)).Concat(Element("Pan", "Slider", 0, 0)).Concat(Element("Zoom", "Slider", 0, -100))
                .Concat(new[] { "set Canvas/Rotate:Slider.m_MaxValue 2", "set Canvas/Pan:Slider.m_MaxValue 2", "set Canvas/Zoom:Slider.m_MaxValue 2" })
                .Concat(Element("PanInvert", "Toggle", 300, 0, 20)).Concat(Element("ZoomRow", "", -300, -100, 20))
                .Concat(Element("Reset", "Button", 0, -200))
                .Concat(new[] { "new Cam", "active Cam false", "add Cam Camera", "add Cam CameraOrbit" }).Concat(cameraSettings)
                .Concat(new[]
                {
                    "active Cam true", "new Panel UIPanelPreferencesCamera",
                    "set Panel:UIPanelPreferencesCamera._uiSliderRotateSensitivity @Canvas/Rotate",
                    "set Panel:UIPanelPreferencesCamera._uiSliderPanSensitivity @Canvas/Pan",
                    "set Panel:UIPanelPreferencesCamera._uiSliderZoomSensitivity @Canvas/Zoom",
                    "set Panel:UIPanelPreferencesCamera._uiTogglePanSensitivityInvert @Canvas/PanInvert",
                    "set Panel:UIPanelPreferencesCamera._goPanelZoom @Canvas/ZoomRow",
                    "listen Canvas/Reset:Button.onClick Panel:UIPanelPreferencesCamera.ButtonResetSlider",
                    "frames 2"
                }).ToArray();
            return lines;
        }

        static string Sensitivities(CameraController controller)
        {
            CameraInputSensitivity p = controller.InputSensitivityProfile;
            // The "0.##" format prints 1.5 as "1.5" and 1 as "1", matching the expected strings.
            return string.Join(" ", new[] { p.RotateXModify, p.RotateYModify, p.PanXModify, p.PanYModify, p.ZoomModify }.Select(v => v.ToString("0.##")));
        }

        [Fact]
        public void J11_SlidersChangeTheMainControllersSensitivitiesAndResetRestoresThem()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(CameraPanel());
                CameraController orbit = run.Get<CameraOrbit>("Cam");
                Assert.Same(orbit, CameraManager.MainCameraController);
                Assert.Equal("1", Get(run, "Canvas/Pan:Slider.value"));

                // The sliders run 0..2 across 200 px, from x 860 to 1060, so value = (x - 860) /
                // 100. A click at 1010 sets Rotate (y 640) to 1.5, 910 sets Pan (y 540) to 0.5,
                // and 1040 sets Zoom (y 440) to 1.8. Each slider sets both its X and Y modifiers.
                run.Run(Click(1010, 640).Concat(Click(910, 540)).Concat(Click(1040, 440)).ToArray());
                Assert.Equal("1.5 1.5 0.5 0.5 1.8", Sensitivities(orbit));

                run.Run("click Canvas/Reset");
                Assert.Equal("1 1 1 1 1", Sensitivities(orbit));
                Assert.Equal("1", Get(run, "Canvas/Rotate:Slider.value"));
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        // An invert toggle negates the value, and reset keeps the inversion; a sensitivity the profile does not let change
        // has its slider locked, its row hidden and its value kept by reset; a new main controller brings its own profile
        // to the sliders, and the profile's own changes reach them; a canvas with UICanvasCameraSwitcher follows the new camera.
        [Fact]
        public void J11_InvertLockedValuesAndANewMainControllerAreFollowed()
        {
            using (PlayerRun run = new PlayerRun())
            {
                // Zoom is made unmodifiable and fixed at 3 before the camera wakes.
                run.Run(CameraPanel("set Cam:CameraOrbit._cameraInputSensitivityMouse._bZoomModifiable false",
                    "set Cam:CameraOrbit._cameraInputSensitivityMouse._fZoomModify 3"));
                run.Run("add Canvas UICanvasCameraSwitcher");
                CameraController orbit = run.Get<CameraOrbit>("Cam");
                Assert.Equal(("False", "False"), (Get(run, "Canvas/Zoom:Slider.interactable"), Get(run, "Canvas/ZoomRow:Transform.gameObject.activeSelf")));

                run.Run("click Canvas/PanInvert");
                run.Run(Click(1040, 440));
                // The inverted Pan slider still stands at 1, so pan reads -1. The click at
                // 1040,440 lands on the locked Zoom slider, so zoom keeps the profile's 3.
                Assert.Equal("1 1 -1 -1 3", Sensitivities(orbit));
                // The Pan click first moves pan to 0.5, which reads -0.5 inverted. Reset then
                // brings it back to 1 and keeps the negative sign.
                run.Run(Click(910, 540).Append("click Canvas/Reset").ToArray());
                Assert.Equal("1 1 -1 -1 3", Sensitivities(orbit));
                Assert.Equal(("1", "True"), (Get(run, "Canvas/Pan:Slider.value"), Get(run, "Canvas/PanInvert:Toggle.isOn")));

                run.Run("new Cam2", "active Cam2 false", "add Cam2 Camera", "add Cam2 CameraOrbit",
                    "set Cam2:CameraOrbit._cameraInputSensitivityMouse._fRotateXModify 0.25", "active Cam2 true", "frames 1");
                CameraController second = run.Get<CameraOrbit>("Cam2");
                CameraManager.Instance.SetMainCameraController(second);
                // One frame later the panel shows Cam2's profile: rotate 0.25, pan not inverted,
                // zoom unlocked.
                run.Run("frames 1");
                Assert.Equal(("0.25", "False", "True"),
                    (Get(run, "Canvas/Rotate:Slider.value"), Get(run, "Canvas/PanInvert:Toggle.isOn"), Get(run, "Canvas/Zoom:Slider.interactable")));
                Assert.Same(second.Camera, run.Get<Canvas>("Canvas").worldCamera);

                // No frame runs between the set and the read, so the slider follows the profile
                // change at once. The former main controller keeps its -1 pan.
                second.InputSensitivityProfile.PanModify = 1.75f;
                Assert.Equal("1.75", Get(run, "Canvas/Pan:Slider.value"));
                Assert.Equal("-1 -1", string.Join(" ", orbit.InputSensitivityProfile.PanXModify, orbit.InputSensitivityProfile.PanYModify));
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        #endregion

        #region J12 UI hit checks

        // An InputProcessor, a 400x300 panel in the screen centre, a UIGraphicsHitCheck on it and an OnUIOutsideClick on the
        // canvas, reporting into string states as the Inspector binds them.
        static readonly string[] HitScene = new[] { "new Input InputProcessor" }.Concat(UI).Concat(Element("Panel", "", 0, 0, 400, 300))
            .Concat(new[]
            {
                "new Hits StringState", "new Outside StringState",
                "new Check UIGraphicsHitCheck", "set Check:UIGraphicsHitCheck._gos [@Canvas/Panel]",
                "listen Check:UIGraphicsHitCheck._onHit Hits:StringState.set_Value hit",
                "listen Check:UIGraphicsHitCheck._onMiss Hits:StringState.set_Value miss",
                "new OutsideClick OnUIOutsideClick", "set OutsideClick:OnUIOutsideClick._raycaster @Canvas:GraphicRaycaster",
                "listen OutsideClick:OnUIOutsideClick._clickedOutside Outside:StringState.set_Value outside",
                "frames 2"
            }).ToArray();

        static string Reports(PlayerRun run)
        {
            // Both values are read and then reset to "-", so each call reports only what happened
            // since the previous one.
            string hits = Get(run, "Hits:StringState.Value"), outside = Get(run, "Outside:StringState.Value");
            run.Run("set Hits:StringState.Value \"-\"", "set Outside:StringState.Value \"-\"");
            return hits + " " + outside;
        }

        // A click on the panel is a hit; a click outside it is a miss and reports one outside click.
        [Fact]
        public void J12_HitCheckAndOutsideClickTellHitsFromMisses()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(HitScene);
                run.Run("set Hits:StringState.Value \"-\"", "set Outside:StringState.Value \"-\"");
                int outsideClicks = 0;
                run.Get<OnUIOutsideClick>("OutsideClick").ClickedOutside.AddListener(() => outsideClicks++);
                // The panel covers 760..1160 by 390..690, so 1100,600 falls inside it and 300,200
                // falls outside.
                run.Run(Click(1100, 600));
                Assert.Equal("hit -", Reports(run));
                run.Run(Click(300, 200));
                Assert.Equal("miss outside", Reports(run));
                Assert.Equal(1, outsideClicks);
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        // A press inside dragged out is no outside click, nor is anything while the OnUIOutsideClick is disabled. A
        // UIRaycasterInputPorcessorRegister (order -255) blocks pointer events over the UI from later receivers: in AnyUI
        // mode over any graphic, in RegisteredGameObject mode only over UIBlockable objects (a block list registered without
        // a raycaster blocks nothing and stops no other); destroyed, it blocks no more; a receiver registered Always still
        // hears them.
        [Fact]
        public void J12_DragsDisabledCheckersAndUIBlockingFollowTheirRules()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(HitScene);
                run.Run(Element("Free", "", 600, 0, 100, 100));
                run.Run("set Hits:StringState.Value \"-\"", "set Outside:StringState.Value \"-\"");
                // The press is inside and the release outside. The hit is taken at the press, and
                // no outside click follows the release.
                run.Run("mouse 0 down 960 540", "move 1200 540", "move 300 200", "mouse 0 up 300 200");
                Assert.Equal("hit -", Reports(run));
                run.Run("active OutsideClick false");
                run.Run(Click(300, 200));
                Assert.Equal("miss -", Reports(run));

                // In Default mode the blockers added below can stop the check's pointer events.
                // The check is cycled inactive and active so it enables again with the new mode.
                run.Run("set Check:UIGraphicsHitCheck._eventReceiveMode Default", "active Check false", "active Check true",
                    "new Block UIRaycasterInputPorcessorRegister", "set Block:UIRaycasterInputPorcessorRegister._items [null]",
                    "set Block:UIRaycasterInputPorcessorRegister._items.0._eventType PointerDown",
                    "set Block:UIRaycasterInputPorcessorRegister._items.0._checkMode RegisteredGameObject", "add Canvas/Free UIBlockable",
                    "new Multi UIBlockableMultiple", "set Multi:UIBlockableMultiple._blockLists [new UIBlockList]", "frames 1");
                // Free covers 1510..1610 by 490..590 and carries UIBlockable. In
                // RegisteredGameObject mode the press is swallowed, so neither hit nor miss is
                // reported. Outside stays "-" because OutsideClick is inactive.
                run.Run(Click(1560, 540));
                Assert.Equal("- -", Reports(run));
                // The panel has no UIBlockable, so Block lets the press through and the check
                // still hits.
                run.Run(Click(960, 540));
                Assert.Equal("hit -", Reports(run));

                run.Run("new AnyUI UIRaycasterInputPorcessorRegister", "set AnyUI:UIRaycasterInputPorcessorRegister._items [null]",
                    "set AnyUI:UIRaycasterInputPorcessorRegister._items.0._eventType PointerDown", "frames 1");
                // AnyUI keeps the default check mode and blocks over any graphic. At 300,200 there
                // is no graphic, so the check still sees the miss.
                run.Run(Click(960, 540));
                Assert.Equal("- -", Reports(run));
                run.Run(Click(300, 200));
                Assert.Equal("miss -", Reports(run));
                run.Run("destroy AnyUI", "frames 1");
                run.Run(Click(960, 540));
                Assert.Equal("hit -", Reports(run));

                // In Always mode the check hears pointer events even where a blocker stops them.
                // It is cycled again to enable with that mode.
                run.Run("set Check:UIGraphicsHitCheck._eventReceiveMode Always", "active Check false", "active Check true");
                run.Run(Click(960, 540));
                Assert.Equal("hit -", Reports(run));
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        #endregion

        #region J39 tooltips

        // A tooltip renderer (composed inactive, as a scene loads it) with an inactive display prefab holding a Text, and a
        // UIToolTip on a 200x100 graphic in the screen centre.
        static readonly string[] TooltipScene = UI.Concat(Element("Help", "UIToolTip", 0, 0, 200, 100)).Concat(new[]
        {
            "set Canvas/Help:UIToolTip._sText \"Press to open\"",
            "new Tip Image UIToolTipDisplay", "new Tip/Label Text", "set Tip:UIToolTipDisplay._uiTextToolTip @Tip/Label", "active Tip false",
            "new Tips", "active Tips false", "add Tips UIToolTipRenderer", "set Tips:UIToolTipRenderer._prefabToolTipDisplay @Tip",
            "active Tips true", "move 100 100", "frames 2"
        }).ToArray();

        /// <summary>
        /// The renderer clones the display prefab under CanvasToolTip.
        /// </summary>
        const string TipShown = "CanvasToolTip/Tip(Clone):Transform.gameObject.activeSelf";

        [Fact]
        public void J39_TooltipShowsAfterItsDelayOnPointerEnterAndHidesOnExit()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(TooltipScene);
                Assert.Equal("False", Get(run, TipShown));
                // Help spans 860..1060 by 490..590, so (1000, 560) is over it. The tip is hidden
                // at 0.4 s and shown by 0.6 s, so the renderer's default delay lies between the
                // two.
                run.Run("move 1000 560", "wait 0.4");
                Assert.Equal("False", Get(run, TipShown));
                run.Run("wait 0.2");
                Assert.Equal(("True", "Press to open"), (Get(run, TipShown), Get(run, "CanvasToolTip/Tip(Clone)/Label:Text.text")));
                run.Run("move 100 100");
                Assert.Equal("False", Get(run, TipShown));
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        // The tooltip's own delay and duration win over the renderer's; it hides by itself after its duration; it stands
        // next to the pointer by the mouse offset; a tooltip without text shows nothing.
        [Fact]
        public void J39_TooltipTimingPlacementAndEmptyText()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(TooltipScene);
                // With delay 0 the tip shows within two frames. With duration 1 it has hidden
                // itself by 1.1 s.
                run.Run("set Canvas/Help:UIToolTip._fDelay 0", "set Canvas/Help:UIToolTip._fDuration 1", "move 1000 560", "frames 2");
                Assert.Equal("True", Get(run, TipShown));
                Vector3 position = run.Get<Transform>("CanvasToolTip/Tip(Clone)").position;
                // With the pointer at (1000, 560), the tip stands at (1012, 548), so the mouse
                // offset is +12 in x and -12 in y.
                Assert.True(Vector2.Distance(new Vector2(1012f, 548f), position) < 0.01f, position.ToString());
                run.Run("wait 1.1");
                Assert.Equal("False", Get(run, TipShown));

                // The pointer leaves first, so the re-entry starts a new tooltip, now with empty
                // text.
                run.Run("move 100 100", "set Canvas/Help:UIToolTip._sText \"\"", "move 1000 560", "wait 1");
                Assert.Equal("False", Get(run, TipShown));
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        #endregion

        #region UIPanelOpenable

        // A multi-state button (closed/open) bound to a panel: a click opens the panel and closes the panels bound to close
        // on open; closing the panel from code sets the button back and opens the panels bound to open on close.
        [Fact]
        public void OpenableBindKeepsButtonAndPanelInStep()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(UI.Concat(Element("Toggle", "Button UIMultiStateButton", 0, 0)).ToArray());
                run.Run("new Canvas/Toggle/Closed", "new Canvas/Toggle/Open", "set Canvas/Toggle:UIMultiStateButton._states [null; null]",
                    "set Canvas/Toggle:UIMultiStateButton._states.0._transform @Canvas/Toggle/Closed",
                    "set Canvas/Toggle:UIMultiStateButton._states.1._transform @Canvas/Toggle/Open",
                    "new Menu", "active Menu false", "add Menu UIPanelOpenable", "active Menu true",
                    "new Help", "active Help false", "add Help UIPanelOpenable", "set Help:UIPanelOpenable._bOpen true", "active Help true",
                    "new Intro UIPanelOpenable",
                    "new Bind UIPanelOpenableBind", "set Bind:UIPanelOpenableBind._uiPanelOpenable @Menu",
                    "set Bind:UIPanelOpenableBind._uiMultiStateButton @Canvas/Toggle",
                    "set Bind:UIPanelOpenableBind._uiPanelOpenableBindClose [@Help]", "set Bind:UIPanelOpenableBind._uiPanelOpenableBindOpen [@Intro]",
                    "frames 2");
                Assert.Equal(("False", "True", "False", "True"), (Get(run, "Menu:UIPanelOpenable.Open"), Get(run, "Canvas/Toggle/Closed:Transform.gameObject.activeSelf"),
                    Get(run, "Canvas/Toggle/Open:Transform.gameObject.activeSelf"), Get(run, "Intro:UIPanelOpenable.Open")));

                // The click opens Menu, switches the button to its Open state and closes Help.
                run.Run("click Canvas/Toggle");
                Assert.Equal(("True", "True", "False", "True"), (Get(run, "Menu:UIPanelOpenable.Open"), Get(run, "Menu:Transform.gameObject.activeSelf"),
                    Get(run, "Help:Transform.gameObject.activeSelf"), Get(run, "Canvas/Toggle/Open:Transform.gameObject.activeSelf")));

                // Intro is closed first, so closing Menu can be seen reopening it.
                run.Run("set Intro:UIPanelOpenable.Open false", "set Menu:UIPanelOpenable.Open false");
                Assert.Equal(("False", "True", "True"), (Get(run, "Menu:Transform.gameObject.activeSelf"),
                    Get(run, "Canvas/Toggle/Closed:Transform.gameObject.activeSelf"), Get(run, "Intro:Transform.gameObject.activeSelf")));
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        #endregion
    }
}
