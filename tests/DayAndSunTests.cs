using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // 008 24-hour chapter (J35: CSV series, day player, values per minute, consumers, graph) and sun position (J36).
    public class DayAndSunTests : IDisposable
    {
        /// <summary>
        /// Content sets the static EngineHost.DataPath, which outlives the run. Clearing it here
        /// stops the next test from seeing this run's folder.
        /// </summary>
        public void Dispose()
        {
            EngineHost.DataPath = null;
        }

        // The app reads "content" beside its executable: the run gets an app folder holding the update server's content,
        // its resources registered and verified and the regions loaded, region "de" chosen.
        static string[] Content(PlayerRun run)
        {
            string from = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerContent");
            string app = Path.Combine(run.PersistentDataPath, "app");
            // This is set before the content is copied and before App is created, so the app looks
            // for "content" beside this data folder.
            EngineHost.DataPath = Path.Combine(app, "Player_Data");
            PlayerRun.CopyFolder(from, Path.Combine(app, "content"));
            return new[]
            {
                "new App ResourceManagerInterface RegionsLoader RegionManagerInterface",
                "call App:ResourceManagerInterface.AddResources",
                "call App:ResourceManagerInterface.Verify",
                "frames 3",
                "call App:RegionsLoader.LoadFromResource regions.json",
                "call App:RegionManagerInterface.SetRegion de",
            };
        }

        // The chapter as its scene holds it: the day (time, value model, player, CSV reader), its graph, a clock, a
        // generation bar, and the heat pump as a consumer whose lamp is lit while it runs.
        static readonly string[] Chapter =
        {
            "new Clock/Hour Text",
            "new Clock/Minute Text",
            "add Clock TimeOfDayDisplay",
            "set Clock:TimeOfDayDisplay._textHour @Clock/Hour",
            "set Clock:TimeOfDayDisplay._textMinute @Clock/Minute",
            "new Generation TransAnimateWidth",
            "new Day TimeOfDay TimeValueModel TimeOfDayPlayer Chapter24hResources",
            "new Day/Graph SVGImage ResolutionIdependentSVG SVGGraphBuilder GraphAdapter",
            "set Day:TimeOfDayPlayer._timeOfDay @Day",
            "set Day:TimeOfDayPlayer._secondsPerMinute 0.05",
            "set Day:Chapter24hResources._timeValueModel @Day",
            "set Day:Chapter24hResources._graphAdapter @Day/Graph",
            "set Day/Graph:GraphAdapter._graphGenerator @Day/Graph",
            "set Day/Graph:GraphAdapter._svgGraphic @Day/Graph",
            "set Day/Graph:SVGGraphBuilder._graphs [new SVGGraphBuilder+Graph; new SVGGraphBuilder+Graph; new SVGGraphBuilder+Graph]",
            "set Day/Graph:SVGGraphBuilder._graphRect 0,0,1440,100",
            "listen Day:TimeOfDay._timeChanged Day:TimeValueModel.HandleTimeChanged",
            "listen Day:TimeOfDay._timeChanged Clock:TimeOfDayDisplay.HandleTimeChanged",
            "listen Day:TimeValueModel._powerGenerationChanged Generation:TransAnimateWidth.SetWidth",
            "new Pump ConsumerState ConsumerCurveByTimeValueModel ConsumerLight",
            "new Pump/Lamp Light",
            "set Pump:ConsumerCurveByTimeValueModel._property PowerHeatPumpConsumption",
            "set Pump:ConsumerCurveByTimeValueModel._timeValueModel @Day",
            "set Pump:ConsumerCurveByTimeValueModel._consumer @Pump",
            "set Pump:ConsumerLight._light @Pump/Lamp",
            "listen Day:TimeValueModel._curveChanged Pump:ConsumerCurveByTimeValueModel.HandleCurveChanged",
            "listen Day:TimeOfDay._timeChanged Pump:ConsumerState.HandleTimeChanged",
            "listen Pump:ConsumerState._stateChanged Pump:ConsumerLight.HandleConsumerStateChanged",
            "frames 1",
        };

        /// <summary>
        /// Joins the two clock texts, e.g. "09:00".
        /// </summary>
        static string Clock(PlayerRun run)
        {
            return run.Get<Text>("Clock/Hour").text + ":" + run.Get<Text>("Clock/Minute").text;
        }

        [Fact]
        public void J35_TheDayPlaysTheRegionsValuesAndBuildsTheGraph()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(Content(run));
                run.Run(Chapter);
                run.Run("call Day:TimeOfDay.SetHour 9");
                Assert.Equal("09:00", Clock(run));
                // The generation bar's x scale carries de's 09:00 value, checked to 3 decimals.
                Assert.Equal(4.8f, run.Get<Transform>("Generation").localScale.x, 3);

                // the player runs a minute per 0.05 s up to its start time (10:00) and stops there
                string output = run.Run("call Day:TimeOfDayPlayer.Play", "frames 300");
                Assert.Equal("10:00", Clock(run));
                Assert.Equal(5.9f, run.Get<Transform>("Generation").localScale.x, 3);
                // State comes back as its name, so "Stop" is compared as text.
                Assert.Equal("Stop", run.Run("get Day:TimeOfDayPlayer.State").Trim());
                Assert.DoesNotContain("[Exception]", output);

                // the graph: generation, consumption and own use as paths over the day, generation's peak (12:00) on top
                string svg = run.Get<ResolutionIdependentSVG>("Day/Graph").SvgImageString;
                // One path per SVGGraphBuilder.Graph set in Chapter.
                Assert.Equal(3, Regex.Matches(svg, "<path").Count);
                // The graph rect is 1440 wide, one unit per minute (24 × 60), and y 100 is its
                // bottom. So this path starts at zero and stays there from 00:00 to 01:00 (x 60).
                Assert.Contains("d=\"M0,100L60,100", svg);
                // x 720 is 12:00 and y 0 is the top of the rect, where generation's peak lands.
                Assert.Contains("L720,0L", svg);
            }
        }

        // Empty text-id cells keep the last id; another region reads its own CSV; a consumer runs in the hours its
        // series is active (heat pump: 00:00-08:00 and 13:00-15:00) and lights its lamp then.
        [Fact]
        public void J35_ValuesPerMinuteFollowTheCsvRegionAndConsumerHours()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(Content(run));
                run.Run(Chapter);
                // set_Time is the property setter and takes minutes since midnight.
                Func<int, string> at = minute => run.Run("call Day:TimeOfDay.set_Time " + minute);

                // 180 = 03:00, inside the heat pump's 00:00-08:00 window.
                at(180);
                Assert.Equal("1", run.Run("get Day:TimeValueModel._textIDs").Trim());
                Assert.True(run.Get<Light>("Pump/Lamp").enabled);
                // 630 = 10:30, outside both heat pump windows.
                at(630);
                Assert.Equal("3", run.Run("get Day:TimeValueModel._textIDs").Trim());
                Assert.False(run.Get<Light>("Pump/Lamp").enabled);
                // 810 = 13:30, inside 13:00-15:00.
                at(810);
                Assert.True(run.Get<Light>("Pump/Lamp").enabled);

                // 720 = 12:00. The region switch below changes no time, so the new bar width comes
                // from "at"'s CSV alone.
                at(720);
                Assert.Equal(6.9f, run.Get<Transform>("Generation").localScale.x, 3);
                run.Run("call App:RegionManagerInterface.SetRegion at");
                Assert.Equal(7.93f, run.Get<Transform>("Generation").localScale.x, 3);
            }
        }

        // Pause holds the time; Play after a stop first runs back to the start time along its curve, then plays on.
        [Fact]
        public void J35_PlayAfterStopReturnsToTheStartTime()
        {
            using (PlayerRun run = new PlayerRun())
            {
                // _playToStartDuration 1 makes the run back to the start time take 1 s. SetHour 12
                // puts the time at minute 720.
                run.Run("new Day TimeOfDay TimeOfDayPlayer",
                    "set Day:TimeOfDayPlayer._timeOfDay @Day",
                    "set Day:TimeOfDayPlayer._secondsPerMinute 0.05",
                    "set Day:TimeOfDayPlayer._playToStartDuration 1",
                    "call Day:TimeOfDay.SetHour 12",
                    "call Day:TimeOfDayPlayer.Play",
                    "frames 30");
                TimeOfDay day = run.Get<TimeOfDay>("Day");
                // The curve is private, so it is set by reflection after the first Play and before
                // the Play after Stop that uses it. Being linear 0 to 1, it moves the time in
                // proportion to elapsed time.
                typeof(TimeOfDayPlayer).GetField("_curvePlayToStart", BindingFlags.NonPublic | BindingFlags.Instance)
                    .SetValue(run.Get<TimeOfDayPlayer>("Day"), AnimationCurve.Linear(0f, 0f, 1f, 1f));
                // 30 frames moved 10 minutes (720 to 730). So in this run 30 frames are 0.5 s at
                // 0.05 s per minute.
                Assert.InRange(day.Time, 729, 731);

                run.Run("call Day:TimeOfDayPlayer.Pause", "frames 30");
                Assert.InRange(day.Time, 729, 731);

                // From about 730 back to the 10:00 start (600) over 1 s. Halfway, 730 - 0.5 × 130
                // ≈ 665.
                run.Run("call Day:TimeOfDayPlayer.Stop", "call Day:TimeOfDayPlayer.Play", "frames 30");
                Assert.InRange(day.Time, 660, 670);
                // The 1 s has passed, so the time sits at the start time.
                run.Run("frames 31");
                Assert.InRange(day.Time, 600, 602);
                // Then it plays on: 60 frames ≈ 1 s / 0.05 s = 20 minutes, so about 620.
                run.Run("frames 60");
                Assert.InRange(day.Time, 618, 622);
            }
        }

        // The sun for SolarAnglesInit's place (Dresden, 51.0585 N 13.7845 E): 2017-06-21 13:00 CEST is elevation 62.35°,
        // azimuth 176.70° (as PyEphem, the XEphem ephemeris, gives it); SunSystem turns the light to it and
        // AutoIntensity sets the light's intensity from its height.
        [Fact]
        public void J36_SolarAnglesForDateTimeAndPlaceRotateTheSun()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run("new Sun SolarAngles SolarAnglesInit SunSystem",
                    "new Sun/Light Light AutoIntensity",
                    "set Sun:SolarAnglesInit._solarAngles @Sun",
                    "set Sun:SunSystem._transform @Sun/Light",
                    "listen Sun:SolarAngles._onSolarAnglesChanged Sun:SunSystem.HandleSolarAnglesChanged",
                    "set Sun:SolarAnglesInit._iMonth 6",
                    "set Sun:SolarAnglesInit._iDay 21",
                    "set Sun:SolarAnglesInit._bIsDaylightSavingTime true");
                // With a linear curve the intensity equals the curve's input, so the assert below
                // reads that input directly: sin(62.35°) ≈ 0.886.
                typeof(AutoIntensity).GetField("_curveIntensity", BindingFlags.NonPublic | BindingFlags.Instance)
                    .SetValue(run.Get<AutoIntensity>("Sun/Light"), AnimationCurve.Linear(0f, 0f, 1f, 1f));
                run.Run("call Sun:SolarAnglesInit.SetValues", "frames 2");

                Vector3 euler = run.Get<Transform>("Sun/Light").localEulerAngles;
                // The light's x angle is the elevation.
                Assert.InRange(euler.x, 62.35f - 0.5f, 62.35f + 0.5f);
                // The light's y angle is the azimuth + 180, wrapped to 0-360: 176.70 + 180 =
                // 356.70.
                Assert.InRange(euler.y, 356.70f - 0.5f, 356.70f + 0.5f);
                Assert.Equal(Mathf.Sin(62.35f * Mathf.Deg2Rad), run.Get<Light>("Sun/Light").intensity, 2);
            }
        }

        // Without daylight saving 13:00 is 12:00 UTC (60.52°, 205.45°); the evening sun in the west (19:00 CEST: 19.08°,
        // 284.02°) turns the light to +104°; below the horizon the elevation is held at SunSystem's minimum.
        [Fact]
        public void J36_DaylightSavingWestAndNightClamp()
        {
            using (PlayerRun run = new PlayerRun())
            {
                // Only the light's transform is checked here, so Sun/Light gets no components.
                run.Run("new Sun SolarAngles SolarAnglesInit SunSystem",
                    "new Sun/Light",
                    "set Sun:SolarAnglesInit._solarAngles @Sun",
                    "set Sun:SunSystem._transform @Sun/Light",
                    "set Sun:SunSystem._elevationMin 0",
                    "listen Sun:SolarAngles._onSolarAnglesChanged Sun:SunSystem.HandleSolarAnglesChanged",
                    "set Sun:SolarAnglesInit._iMonth 6",
                    "set Sun:SolarAnglesInit._iDay 21",
                    "call Sun:SolarAnglesInit.SetValues");
                Transform light = run.Get<Transform>("Sun/Light");
                Assert.InRange(light.localEulerAngles.x, 60.52f - 0.5f, 60.52f + 0.5f);
                // 205.45 + 180 = 385.45, which wraps to 25.45.
                Assert.InRange(light.localEulerAngles.y, 25.45f - 0.5f, 25.45f + 0.5f);

                // With daylight saving on, 19:00 is read as 17:00 UTC. 284.02 + 180 wraps to
                // 104.02.
                run.Run("call Sun:SolarAngles.set_IsDaylightSavingTime true", "call Sun:SolarAngles.SetTime 19 0");
                Assert.InRange(light.localEulerAngles.x, 19.08f - 0.5f, 19.08f + 0.5f);
                Assert.InRange(light.localEulerAngles.y, 104.02f - 0.5f, 104.02f + 0.5f);

                // At 23:00 the sun is below the horizon, so the elevation is held at
                // _elevationMin.
                run.Run("call Sun:SolarAngles.SetTime 23 0");
                Assert.Equal(0f, light.localEulerAngles.x, 3);
            }
        }
    }
}
