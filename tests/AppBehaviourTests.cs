using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using NorlaBex.Services;
using Player;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.Rendering;
using Xunit;

namespace Tests
{
    // 008 fair mode (J37), encryption services (J40) and small app behaviours (J41). Screen 1920x1080; a UI element at
    // anchoredPosition (x, y) is centred at screen point (960 + x, 540 + y).
    public class AppBehaviourTests
    {
        /// <summary>
        /// Output is trimmed so a trailing newline from the get command does not break the string
        /// comparisons.
        /// </summary>
        static string Get(PlayerRun run, string member)
        {
            return run.Run("get " + member).Trim();
        }

        static int Count(string output, string text)
        {
            // Regex.Escape is needed because the searched log lines contain brackets, which would
            // otherwise be read as a character class.
            return Regex.Matches(output, Regex.Escape(text)).Count;
        }

        #region J37 fair mode

        // The fair mode with its settings panel (a 1..5 slider, 30 s a step, and its text) and the demo: a hand that moves
        // to its target on the canvas and clicks it.
        static readonly string[] Fair =
        {
            "new Input InputProcessor InputIdle",
            "new ES EventSystem StandaloneInputModule",
            "new Canvas Canvas CanvasScaler GraphicRaycaster",
            "new Canvas/Time Image Slider",
            "set Canvas/Time:RectTransform.sizeDelta 200,20", "set Canvas/Time:Slider.m_MinValue 1",
            "set Canvas/Time:Slider.m_MaxValue 5", "set Canvas/Time:Slider.m_WholeNumbers true",
            "new Canvas/TimeText Text", "set Canvas/TimeText:RectTransform.anchoredPosition 0,100",
            "new Canvas/Hand RectTransform", "new Canvas/Hand/Normal Image", "new Canvas/Hand/Click Image",
            "new Canvas/Target RectTransform", "set Canvas/Target:RectTransform.anchoredPosition 300,-200",
            "new Cam Camera CameraOrbit",
            "new Fair FairMode UpdateFairModeBlock",
            "set Fair:FairMode._idleTime 60",
            "set Fair:UpdateFairModeBlock._fairMode @Fair:FairMode",
            "new Settings FairModeInterface FairModeTime",
            "set Settings:FairModeTime._slider @Canvas/Time", "set Settings:FairModeTime._txtTime @Canvas/TimeText",
            "listen Canvas/Time:Slider.onValueChanged Settings:FairModeTime.HandleSliderValueChanged",
            "listen Settings:FairModeTime.ValueSecondsChanged Settings:FairModeInterface.set_IdleTime",
            "listen Settings:FairModeInterface.IdleTimeChanged Settings:FairModeTime.HandleIdleTimeChanged",
            "new Demo AnimationFairMode",
            "listen Settings:FairModeInterface.AnimationPlayingChanged Demo:AnimationFairMode.set_PlayAnimation",
            "set Demo:AnimationFairMode._camera @Cam", "set Demo:AnimationFairMode._handParent @Canvas/Hand",
            "set Demo:AnimationFairMode._handNormal @Canvas/Hand/Normal", "set Demo:AnimationFairMode._handClick @Canvas/Hand/Click",
            "set Demo:AnimationFairMode._positions [new FairItem]",
            "set Demo:AnimationFairMode._positions.0._transformHand @Canvas/Target",
            "set Demo:AnimationFairMode._curve.m_Curve [new Keyframe; new Keyframe]",
            "set Demo:AnimationFairMode._curve.m_Curve.1.time 0.5", "set Demo:AnimationFairMode._curve.m_Curve.1.value 1",
            "frames 1",
        };

        /// <summary>
        /// activeSelf is the object's own flag, not activeInHierarchy, so a child counts as active
        /// even while its parent is hidden.
        /// </summary>
        static bool Active(string path)
        {
            return Interpreter.Find(path).activeSelf;
        }

        [Fact]
        public void J37_IdleStartsTheDemoInputEndsItAndTheSliderSetsTheIdleTime()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(Fair);
                FairMode fair = run.Get<FairMode>("Fair");
                // An idle time of 60 s at 30 s a step puts the slider at 2, and the hand stays
                // hidden until the demo starts.
                Assert.Equal(("60 s", "2", false), (Get(run, "Canvas/TimeText:Text.text"), Get(run, "Canvas/Time:Slider.value"), Active("Canvas/Hand")));

                // The slider is 200 wide and centred at screen x 960, so x 860 is its left end:
                // value 1, which is 30 s.
                run.Run("mouse 0 down 860 540", "mouse 0 up 860 540");
                Assert.Equal((30f, "30 s"), (fair.IdleTime, Get(run, "Canvas/TimeText:Text.text")));

                // At 29 s the idle time of 30 s has not passed yet. The 1.5 s after it bring the
                // total to 30.5 s.
                run.Run("wait 29");
                Assert.False(fair.AnimationPlaying || Active("Canvas/Hand"));
                run.Run("wait 1.5");
                Assert.True(fair.FairModeActive && fair.AnimationPlaying && Active("Canvas/Hand"));
                run.Run("wait 1");
                // The target at anchoredPosition (300, -200) is the screen point (960 + 300, 540 -
                // 200) = (1260, 340). The curve reaches 1 at 0.5 s, so after 1 s the hand is
                // there.
                Assert.Equal(new Vector3(1260, 340, 0), Interpreter.Find("Canvas/Hand").transform.position);
                run.Run("wait 1.7");
                // By now the hand shows its click image in place of the normal one.
                Assert.True(Active("Canvas/Hand/Click") && !Active("Canvas/Hand/Normal"));

                // Any click, even far from the hand, ends the fair mode and the demo and hides the
                // hand.
                run.Run("mouse 0 down 100 100", "mouse 0 up 100 100");
                Assert.False(fair.FairModeActive || fair.AnimationPlaying || Active("Canvas/Hand"));
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        // While the update has work to do the demo does not start; once it is done, an app idle long enough starts it at once.
        [Fact]
        public void J37_UpdateWorkHoldsTheDemoBack()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(Fair);
                FairMode fair = run.Get<FairMode>("Fair");
                UpdateFairModeBlock block = run.Get<UpdateFairModeBlock>("Fair");
                // UpdateInit marks the update as having work, so the 61 s wait, though past the 60
                // s idle time, must not start the demo.
                block.HandleUpdateStep(new UpdateLogicStepResult { Result = UpdateLogicResult.UpdateInit });
                run.Run("wait 61");
                Assert.False(fair.AnimationPlaying);

                // Once UpdateSuccess arrives the app has already been idle past its time, so the
                // demo starts at once without another wait.
                block.HandleUpdateStep(new UpdateLogicStepResult { Result = UpdateLogicResult.UpdateSuccess });
                Assert.True(fair.AnimationPlaying);
            }
        }

        #endregion

        #region J40 encryption services

        [Fact]
        public void J40_EachEncryptionTypeEncryptsAndDecryptsBackAndRejectsForeignInput()
        {
            // The text includes a non-ASCII character, so the round trip also covers characters of
            // more than one byte.
            const string text = "Albevex ✓ 42";
            foreach (EncryptionType type in Enum.GetValues(typeof(EncryptionType)))
            {
                IEncryptionService service = EncryptionServiceFactory.GetEncryptionService(type);
                Assert.Equal(type, service.Type);
                string encrypted = service.EncryptString(text);
                Assert.Equal(text, service.DecryptString(encrypted));
                // Only None may return the text unchanged; every other type must produce something
                // different from its input.
                Assert.Equal(type == EncryptionType.None, encrypted == text);
            }

            // another type's output (RSA's padding check depends on the machine's key, so it is not asked) and text that is no
            // Base64; more than the RSA key's 117 bytes go block by block
            Assert.Null(EncryptionServiceFactory.GetEncryptionService((EncryptionType)99));
            string foreign = new Base64DataSecurity().EncryptString(text);
            // ThrowsAny also accepts subclasses of CryptographicException.
            Assert.ThrowsAny<CryptographicException>(() => new ProtectedDataSecurity().DecryptString(foreign));
            Assert.Throws<FormatException>(() => new Base64DataSecurity().DecryptString(text));
            // 118 ASCII characters are 118 bytes, one past 117, so the text needs at least two
            // blocks.
            string longText = new string('x', 118);
            Assert.Equal(longText, new AESKeyContainerSecurity().DecryptString(new AESKeyContainerSecurity().EncryptString(longText)));
        }

        #endregion

        #region J41 small behaviours

        // Taps of a fifth finger while four rest count up to the trigger (3 here); fewer than three fingers start the count anew.
        [Fact]
        public void J41_FiveFingerTapCountsTapsOfTheFifthFinger()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run("new Secret", "active Secret false", "new Taps FiveFingerTap", "set Taps:FiveFingerTap._count 3",
                    "listen Taps:FiveFingerTap._triggered Secret.SetActive true");
                // Four resting fingers, ids 0 to 3, at x = 0, 100, 200 and 300.
                string[] rest = Enumerable.Range(0, 4).Select(i => "touch " + i + " began " + (100 * i) + " 100").ToArray();
                string[] tap = { "touch 4 began 500 100", "touch 4 ended 500 100" };

                // Two taps of finger 4 count to 2 of 3, so nothing triggers yet.
                run.Run(rest.Concat(tap).Concat(tap).ToArray());
                // Lifting fingers 3 and 2 leaves two fingers down, fewer than three, so the count
                // starts anew. The frame between lets the counter see that before the fingers
                // return.
                run.Run("touch 3 ended 400 100", "touch 2 ended 300 100", "frames 1", "touch 2 began 300 100", "touch 3 began 400 100");
                // After the reset this single tap counts only 1.
                run.Run(tap);
                Assert.False(Active("Secret"));
                // Two more taps bring the count to 3, which triggers.
                run.Run(tap.Concat(tap).ToArray());
                Assert.True(Active("Secret"));
            }
        }

        // Right clicks while the left button is held count up to the trigger (2 here); any other pointer release (the left
        // button's) starts anew; a destroyed counter no longer counts.
        [Fact]
        public void J41_MouseLeftDownRightCountCountsRightClicksWhileLeftIsHeld()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run("new Input InputProcessor", "new Secret", "active Secret false", "new Count MouseLeftDownRightCount",
                    "set Count:MouseLeftDownRightCount._count 2", "set Count:MouseLeftDownRightCount._idsHold PointerID0",
                    "set Count:MouseLeftDownRightCount._idTrigger PointerID1",
                    "listen Count:MouseLeftDownRightCount._triggered Secret.SetActive true", "frames 1");
                string[] right = { "mouse 1 down 10 10", "mouse 1 up 10 10" };

                // Sequence: left held, a right click (count 1), left released (count reset), left
                // held again, a right click (count 1 again).
                run.Run(new[] { "mouse 0 down 10 10" }.Concat(right).Concat(new[] { "mouse 0 up 10 10", "mouse 0 down 10 10" }).Concat(right).ToArray());
                Assert.False(Active("Secret"));
                // This second right click while left is held reaches 2 and triggers.
                run.Run(right);
                Assert.True(Active("Secret"));

                // After the counter is destroyed, the same gestures must not reach it.
                run.Run("active Secret false", "destroy Count", "mouse 0 up 10 10", "mouse 0 down 10 10");
                run.Run(right.Concat(right).ToArray());
                Assert.False(Active("Secret"));
            }
        }

        // A timer fires after its time once; a pointer press restarts it (through the pointer events to ContinousTimerControl).
        [Fact]
        public void J41_ContinousTimerFiresAfterItsTimeAndRestartsOnInput()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run("new Input InputProcessor InputProcessorPointerUnityEvents",
                    "set Input:InputProcessorPointerUnityEvents._items [new InputProcessorPointerUnityEventsItem]",
                    "new Timers ContinousTimerControl", "new Timers/Idle ContinousTimer", "set Timers/Idle:ContinousTimer._timeout 5",
                    "listen Input:InputProcessorPointerUnityEvents._items.0._pointerDownEvent Timers:ContinousTimerControl.StartResetAll",
                    "wait 4.9");
                // Count matches this text literally, brackets included.
                const string fired = "[ContinousTimer.Update] Timeout reached";
                Assert.Equal(0, Count(run.Output, fired));
                // 4.9 + 0.2 = 5.1 s, past the 5 s timeout, so the timer fires once.
                run.Run("wait 0.2");
                Assert.Equal(1, Count(run.Output, fired));
                // The further 6 s bring no second firing. The press then restarts the timer, and
                // 4.9 s later it has not fired again.
                run.Run("wait 6", "mouse 0 down 10 10", "mouse 0 up 10 10", "wait 4.9");
                Assert.Equal(1, Count(run.Output, fired));
                // A press at 4.9 s restarts the timer again, so the time counts from here.
                run.Run("mouse 0 down 10 10", "mouse 0 up 10 10", "wait 4.9");
                Assert.Equal(1, Count(run.Output, fired));
                // 5.1 s after the last press the timer fires a second time.
                run.Run("wait 0.2");
                Assert.Equal(2, Count(run.Output, fired));
            }
        }

        // The post-processing and ambient occlusion toggles reach the camera's post-processing (on a copy of the shared
        // profile) and are stored for the next start.
        static readonly string[] Performance =
        {
            "new Prefs PreferenceManagerInterface OnUnityMethodEvent",
            "new Prefs/Performance PreferenceSettingPerformance",
            "listen Prefs:OnUnityMethodEvent._onStart Prefs/Performance:PreferenceSettingPerformance.Initialize",
            "new Panel PerformanceSettingsInterface",
            "new Cam Camera PostProcessingBehaviour PSPostAO",
            "set Cam:PostProcessingBehaviour.profile new PostProcessingProfile",
            "set Cam:PostProcessingBehaviour.profile.ambientOcclusion.enabled true",
            "set Cam:PSPostAO._postProcessingBehaviour @Cam:PostProcessingBehaviour",
            "frames 2",
        };

        [Fact]
        public void J41_PerformanceSettingsStoresItsToggles()
        {
            using (PlayerRun run = new PlayerRun())
            {
                // The final "frames 2" is held back so the shared profile is read before the
                // behaviours run and replace it.
                run.Run(Performance.Take(Performance.Length - 1).ToArray());
                PostProcessingProfile shared = run.Get<PostProcessingBehaviour>("Cam").profile;
                run.Run("frames 2", "call Panel:PerformanceSettingsInterface.ToggleAO", "wait 2.1");
                PostProcessingBehaviour post = run.Get<PostProcessingBehaviour>("Cam");
                Assert.False(post.profile.ambientOcclusion.enabled);
                // The shared profile still has AO on while the behaviour now holds a different
                // profile, which shows the toggle worked on a copy.
                Assert.True(shared.ambientOcclusion.enabled && post.profile != shared);

                // The new run shares the persistent data path, so it reads the toggles the first
                // run stored.
                using (PlayerRun next = new PlayerRun(run.PersistentDataPath))
                {
                    next.Run(Performance);
                    // Only AO was toggled, so the stored post-processing switch stays on.
                    Assert.Equal(("False", "True"), (Get(next, "Panel:PerformanceSettingsInterface.PostAO"), Get(next, "Panel:PerformanceSettingsInterface.PostActive")));
                    Assert.False(next.Get<PostProcessingBehaviour>("Cam").profile.ambientOcclusion.enabled);
                    next.Run("call Panel:PerformanceSettingsInterface.ToggleActive", "frames 1");
                    Assert.False(next.Get<PostProcessingBehaviour>("Cam").enabled);
                }
            }
        }

        // Idle, a frame is rendered every 60th frame; a held key or the fair mode's demo renders every frame.
        [Fact]
        public void J41_OnDemandRenderingLowersTheFrameIntervalWhenIdle()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run("new Input InputProcessor InputIdle", "new Fair FairMode", "set Fair:FairMode._idleTime 2", "new Render OnDemandRenderingSW", "frames 2");
                // When idle, both the render interval and the target frame rate are 60.
                Assert.Equal((60, 60), (OnDemandRendering.renderFrameInterval, Application.targetFrameRate));
                run.Run("key A down");
                Assert.Equal(1, OnDemandRendering.renderFrameInterval);
                run.Run("key A up", "frames 1");
                Assert.Equal(60, OnDemandRendering.renderFrameInterval);
                // 2.1 s is past the fair mode's 2 s idle time, so the demo runs and every frame is
                // rendered again.
                run.Run("wait 2.1");
                Assert.Equal(1, OnDemandRendering.renderFrameInterval);
            }
        }

        #endregion
    }
}
