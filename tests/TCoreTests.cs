/*
 * Checks the log channels and console window, the state components, SmoothFloat, FloatCalculator,
 * IntCommand availability, the helper object's quitting flag and the delayed event components,
 * each inside its own PlayerRun. Console assertions read GuiRecord's labels through Counts, which
 * takes the last draw starting at its "Clear" label and returns a channel's name with the three
 * labels after it. Most state checks wire one component's event to another's setter with "listen"
 * commands and then read the receiving component's Value.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using NordaVan.TCore.TCamera;
using NordaVan.TCore.TDebug.TLog;
using NordaVan.TCore.TModel.States;
using NordaVan.TCore.TModel.TCommand;
using NordaVan.TCore.TUtilities;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    // J24 (log channels and the console) and J25 (states, SmoothFloat, FloatCalculator, commands, OnUnityMethodEvent and its Lite).
    public class TCoreTests
    {
        /// <summary>
        /// A custom channel named "Test", used to keep its counts apart from the Default channel.
        /// </summary>
        class TestChannel : CustomLogChannelSingleton<TestChannel> { public override string ChannelName { get { return "Test"; } } }

        // in the console's last draw (it starts with "Clear"): a channel's name, then its log, warning and error counts
        static string Counts(string channel)
        {
            // Searches from the last "Clear" so only the most recent draw is read, then takes the
            // channel's label and the three after it; a missing channel gives IndexOf -1, and
            // Skip(-1) starts from the beginning.
            List<string> labels = GuiRecord.Labels.ToList();
            labels = labels.Skip(labels.LastIndexOf("Clear")).ToList();
            return string.Join(" ", labels.Skip(labels.IndexOf(channel)).Take(4));
        }

        [Fact]
        public void J24_ChannelWritesItsLogFileAndTheConsoleCountsByChannelAndType()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run("frames 1");
                // Clearing first so that only this test's messages are counted.
                CustomLog.ClearLog();
                DefaultLogChannel channel = CustomLogChannelSingleton<DefaultLogChannel>.Instance;
                // WriteFile is switched back off in the finally block so the setting does not
                // outlast the test.
                channel.WriteFile = true;
                try
                {
                    run.Run("new Console ConsoleWindowStandalone");
                    Debug.Log("one");
                    DefaultLogChannel.LogWarning("two");
                    Debug.LogWarning("three");
                    DefaultLogChannel.LogError("four");
                    run.Run("frames 1");
                    // One log, two warnings (one through the channel, one from Unity) and one
                    // error.
                    Assert.Equal("Default 1 2 1", Counts("Default"));
                }
                finally { run.Run("destroy Console", "frames 1"); channel.WriteFile = false; }
                // the channel writes its own lines; Unity's logs reach the console only
                string log = File.ReadAllText(Path.Combine(run.PersistentDataPath, "Default.log"));
                // Each text is matched as "[Type] text"; Unity's own logs are absent from the
                // file, so their matches are empty strings.
                Assert.Equal(new[] { "", "[Warning] two", "", "[Error] four" },
                    new[] { "one", "two", "three", "four" }.Select(text => Regex.Match(log, @"\[\w+\] " + text).Value));
            }
        }

        [Fact]
        public void J24_ChannelsForwardWithoutConsoleAndTheConsoleFollowsUnityLogsAndClear()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run("frames 1");
                CustomLog.ClearLog();
                // With no console present, the channel's line is forwarded to the run's output.
                TestChannel.Instance.ILog("alone");
                Assert.Contains("[Log] [Test] [1] alone", run.Output);
                run.Run("new Console ConsoleWindowStandalone");
                TestChannel.Instance.ILogWarning("kept");
                Debug.LogError("from unity");
                run.Run("frames 1");
                // Only messages after the console was created are counted; Unity's error is
                // counted under Default.
                Assert.Equal("Test 0 1 0", Counts("Test"));
                Assert.Equal("Default 0 0 1", Counts("Default"));
                CustomLog.ClearLog();
                run.Run("frames 1");
                // ClearLog zeroes the counts shown in the next draw.
                Assert.Equal("Default 0 0 0", Counts("Default"));
                run.Run("destroy Console", "frames 1");
                // The warning logged while the console existed never reached the output.
                Assert.DoesNotContain("[Warning] [Test]", run.Output);
            }
        }

        [Fact]
        public void J25_StatesSetFromThePlayerFireTheirEvents()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run("new S BoolState IntState FloatState", "new O BoolState IntState FloatState",
                    "listen S:BoolState.ValueChanged O:BoolState.set_Value",
                    "listen S:IntState.ValueChanged O:IntState.set_Value",
                    "listen S:FloatState.ValueChanging O:FloatState.set_Value",
                    "set S:BoolState.Value true", "call S:IntState.AddFlag 3",
                    "set S:FloatState.Value 0.5", "set S:FloatState.Value 2");
                // AddFlag 3 turns 0 into 8 (1 << 3) and the change is forwarded; O's float ends at
                // 0.5 although 2 was set second.
                Assert.Equal((true, 8, 0.5f), (run.Get<BoolState>("O").Value, run.Get<IntState>("O").Value, run.Get<FloatState>("O").Value));
            }
        }

        [Fact]
        public void J25_StatesIgnoreTheSameValueAndRecursiveSets()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run("new S IntState BoolState", "new O IntState FloatState",
                    "listen S:IntState.ValueChanged O:IntState.set_Value",
                    "listen S:IntState.ValueChanged S:IntState.set_Value 9",
                    "listen S:BoolState.ValueChangedToFalse O:FloatState.set_Value 5",
                    "set S:IntState.Value 3", "set O:IntState.Value 0", "set S:IntState.Value 3", "set S:BoolState.Value false");
                // S keeps 3 because the 9 set from its own ValueChanged is blocked as recursive;
                // setting 3 again is ignored, so O keeps the 0 set in between; the false set fires
                // ValueChangedToFalse, giving 5.
                Assert.Equal((3, 0, 5f), (run.Get<IntState>("S").Value, run.Get<IntState>("O").Value, run.Get<FloatState>("O").Value));
                // Setting false a second time is the same value and fires nothing.
                run.Run("set O:FloatState.Value 0", "set S:BoolState.Value false");
                Assert.Equal(0f, run.Get<FloatState>("O").Value);
                // With the same-value check off, setting 3 again fires and O takes 3.
                run.Run("set S:IntState.TriggerSetValueCheck false", "set S:IntState.Value 3");
                Assert.Equal(3, run.Get<IntState>("O").Value);
                // With recursion prevention off, the listener's set of 9 on S itself goes through.
                run.Run("set S:IntState._recursiveSetPreventions false", "set S:IntState.Value 4");
                Assert.Equal(9, run.Get<IntState>("S").Value);
            }
        }

        [Fact]
        public void J25_SmoothFloatReachesItsTargetOverFramesOrAtOnceWhenDisabled()
        {
            using (PlayerRun run = new PlayerRun())
            {
                // Speed 2 from 0 towards 1: after 15 frames the value is 0.5 (rounded) and the
                // target-reached event has not fired.
                run.Run("new F SmoothFloat", "new O FloatState", "set F:SmoothFloat._speed 2",
                    "listen F:SmoothFloat.ValueTargetReached O:FloatState.set_Value",
                    "set F:SmoothFloat.ValueTarget 0", "set F:SmoothFloat.ValueTarget 1", "frames 15");
                Assert.Equal((0.5f, 0f), ((float)System.Math.Round(run.Get<SmoothFloat>("F").Value, 3), run.Get<FloatState>("O").Value));
                run.Run("frames 20");
                // Twenty more frames reach the target and fire the event with 1.
                Assert.Equal(1f, run.Get<FloatState>("O").Value);
                // disabled mid-way: at the target at once; a new target wakes the object up again
                run.Run("set F:SmoothFloat.ValueTarget 0", "frames 5", "active F false");
                // Disabling mid-way jumps to the target 0 and fires the event.
                Assert.Equal((0f, 0f), (run.Get<SmoothFloat>("F").Value, run.Get<FloatState>("O").Value));
                run.Run("set F:SmoothFloat.ValueTarget 0.5", "frames 20");
                // A new target reactivates the object, which then reaches 0.5.
                Assert.Equal((true, 0.5f), (run.Get<SmoothFloat>("F").gameObject.activeSelf, run.Get<FloatState>("O").Value));
            }
        }

        [Fact]
        public void J25_FloatCalculatorTakesMinOrMaxOverItsModules()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run("new C FloatCalculator", "new C/A FloatCalculatorModuleStatic", "new C/B FloatCalculatorModuleStatic",
                    "set C/A:FloatCalculatorModuleStatic.Value 0.25", "set C/B:FloatCalculatorModuleStatic.Value 0.75",
                    "set C:FloatCalculator._modules [@C/A:FloatCalculatorModuleStatic; @C/B:FloatCalculatorModuleStatic]", "frames 1");
                // Min mode by default: the smaller of 0.25 and 0.75.
                Assert.Equal(0.25f, run.Get<FloatCalculator>("C").Value);
                run.Run("set C:FloatCalculator.ModeCurrent Max", "frames 1");
                // Max mode takes 0.75.
                Assert.Equal(0.75f, run.Get<FloatCalculator>("C").Value);
                // clamped to ValueMax (1); a destroyed module no longer counts
                run.Run("set C/B:FloatCalculatorModuleStatic.Value 3", "frames 1");
                Assert.Equal(1f, run.Get<FloatCalculator>("C").Value);
                run.Run("destroy C/B", "frames 2");
                // Two frames after B is destroyed only A's 0.25 remains.
                Assert.Equal(0.25f, run.Get<FloatCalculator>("C").Value);
            }
        }

        [Fact]
        public void J25_CommandExecutesWhileNoOwnerWithholdsItAndUndoes()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run("new S IntState", "set S:IntState.Value 1");
                IntState state = run.Get<IntState>("S");
                // Method and MethodUndo both write the state: Argument 4 on execute, ArgumentUndo
                // 1 on undo.
                IntCommand command = new IntCommand { Method = v => state.Value = v, Argument = 4, MethodUndo = v => state.Value = v, ArgumentUndo = 1 };
                List<bool> changes = new List<bool>();
                command.AvailabilityChanged += changes.Add;
                command.Execute();
                Assert.Equal(4, state.Value);
                command.Undo();
                Assert.Equal(1, state.Value);
                // owner 3 withholds it: unavailable whatever Available says, until a temporary value or owner 3 restores it
                command.SetAvailableShared(3, false);
                // Setting Available directly does not lift the shared withholding and raises no
                // change event.
                command.Available = true;
                command.Execute();
                Assert.Equal(1, state.Value);
                command.SetAvailableTemporarily(true);
                Assert.True(command.Available);
                command.RestoreAvailable();
                Assert.False(command.Available);
                command.SetAvailableShared(3, true);
                command.Execute();
                Assert.Equal(4, state.Value);
                // Events: withheld, temporarily available, restored to withheld, released by owner
                // 3; the direct Available set added none.
                Assert.Equal(new[] { false, true, false, true }, changes);
            }
        }

        // A second helper object (one a scene holds beside the persistent one) may be destroyed: the app is not taken as
        // quitting, and the framework's services are still made when first asked for.
        [Fact]
        public void ServicesAreStillMadeAfterASecondHelperObjectIsDestroyed()
        {
            using (PlayerRun run = new PlayerRun())
            {
                // Destroying the extra helper leaves ApplicationIsQuitting false, and the
                // CameraManager singleton is still made on first access.
                run.Run("frames 1", "new Helper HelperMonoBehaviour", "destroy Helper", "frames 1");
                Assert.False(HelperMonoBehaviour.ApplicationIsQuitting);
                Assert.NotNull(SingletonCSharp<CameraManager>.Instance);
            }
        }

        [Fact]
        public void J25_OnUnityMethodEventLiteFiresAfterItsFramesOrSeconds()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run("new E OnUnityMethodEventLite", "new D OnUnityMethodEventLite", "new O IntState FloatState",
                    "set E:OnUnityMethodEventLite.DelayType DelayByFrames", "set E:OnUnityMethodEventLite.DelayFrames 3",
                    "listen E:OnUnityMethodEventLite.EventInvoked O:IntState.set_Value 1",
                    "set D:OnUnityMethodEventLite.DelayType DelayBySeconds", "set D:OnUnityMethodEventLite.DelaySeconds 0.5",
                    "listen D:OnUnityMethodEventLite.EventInvoked O:FloatState.set_Value 1", "frames 3");
                // Three frames are not enough; the fourth fires the frame-delayed event and sets
                // 1.
                Assert.Equal(0, run.Get<IntState>("O").Value);
                run.Run("frames 1");
                Assert.Equal(1, run.Get<IntState>("O").Value);
                // 0.4 seconds falls short of the 0.5 delay; 0.1 more reaches it.
                run.Run("wait 0.4");
                Assert.Equal(0f, run.Get<FloatState>("O").Value);
                run.Run("wait 0.1");
                Assert.Equal(1f, run.Get<FloatState>("O").Value);
                // cancelled while waiting: the cancel event instead; nothing to cancel: no event
                run.Run("call D:OnUnityMethodEventLite.Invoke", "set O:FloatState.Value 0", "frames 2",
                    "listen D:OnUnityMethodEventLite.InvokeDelayedCancelled O:IntState.set_Value 2",
                    "call D:OnUnityMethodEventLite.CancelDelayedInvoke", "wait 1");
                // Invoke starts a new delayed call that is cancelled before its 0.5 seconds pass:
                // the float stays 0 and the cancel event sets 2.
                Assert.Equal((0f, 2), (run.Get<FloatState>("O").Value, run.Get<IntState>("O").Value));
                // Cancelling with nothing pending raises no event, so the int stays 0.
                run.Run("set O:IntState.Value 0", "call D:OnUnityMethodEventLite.CancelDelayedInvoke");
                Assert.Equal(0, run.Get<IntState>("O").Value);
                // delayed on its own disabling: the object stays off
                run.Run("set E:OnUnityMethodEventLite.Method OnDisable", "active E false", "frames 2");
                // Delaying on OnDisable must neither reactivate the object nor throw.
                Assert.False(run.Get<Transform>("E").gameObject.activeSelf);
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        // An entry delayed on the object's disabling leaves it off.
        [Fact]
        public void J25_OnUnityMethodEventWithADelayedEntryOnDisableLeavesTheObjectOff()
        {
            using (PlayerRun run = new PlayerRun())
            {
                // The disable list holds one default-constructed delayed entry; after disabling
                // and two frames the object must stay off without exceptions.
                run.Run("new E OnUnityMethodEvent", "set E:OnUnityMethodEvent._onDisableDelayed [new OnUnityMethodEventDelayed]",
                    "frames 1", "active E false", "frames 2");
                Assert.False(run.Get<Transform>("E").gameObject.activeSelf);
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }
    }
}
