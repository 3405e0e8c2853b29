using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using NordaVan.TCore.TModel.States;
using NordaVan.TCoreContent.TMedia.TVideo;
using NordaVan.TCoreContent.TModel.TSlideshow;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

namespace Tests
{
    // J20 (video: UnityVideoPlayerControl + its UI, the Timeline VideoPlayerAsset, the legacy Videoplayer/VideoArchive/UIVideoPlayer)
    // and J21 (slideshow). The stand-in VideoPlayer plays a file's clock: its length comes from the MP4 header written here.
    public class VideoTests
    {
        static readonly string[] Ui = { "new ES EventSystem StandaloneInputModule", "new Canvas Canvas CanvasScaler GraphicRaycaster" };

        // A minimal MP4: ftyp, and moov with the movie header (length) and one track header (picture size).
        static string Mp4(PlayerRun run, string name, int seconds)
        {
            // MP4 box fields are big-endian, so the most significant byte goes first. Only the low
            // 32 bits of v are kept.
            byte[] U32(long v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
            byte[] Box(string type, params byte[][] parts)
            {
                byte[] body = parts.SelectMany(p => p).ToArray();
                // A box's size counts its own 8-byte header (4 size bytes and 4 type bytes), so a
                // box with an empty body has size 8.
                return U32(body.Length + 8).Concat(Encoding.ASCII.GetBytes(type)).Concat(body).ToArray();
            }
            // The 12 zero bytes are version/flags, creation time and modification time. They are
            // followed by the timescale (1000 units per second) and the duration in those units: 2
            // s gives 2000. The long multiplication keeps large second counts from overflowing
            // int.
            byte[] mvhd = Box("mvhd", new byte[12], U32(1000), U32(seconds * 1000L));
            // In a version-0 track header, width and height come after 76 bytes and are 16.16
            // fixed-point numbers, so 64 << 16 means 64 pixels wide and 32 << 16 means 32 high.
            byte[] tkhd = Box("tkhd", new byte[76], U32(64 << 16), U32(32 << 16));
            string path = Path.Combine(run.PersistentDataPath, name);
            // ftyp holds the major brand "isom" and minor version 0, with no compatible brands.
            // The order is ftyp, then moov, which holds mvhd and a trak with tkhd.
            File.WriteAllBytes(path, Box("ftyp", Encoding.ASCII.GetBytes("isom"), U32(0)).Concat(Box("moov", mvhd, Box("trak", tkhd))).ToArray());
            return path;
        }

        static string Get(PlayerRun run, string member)
        {
            // The runner's output can carry surrounding whitespace, so it is trimmed before
            // comparing to exact strings.
            return run.Run("get " + member).Trim();
        }

        static void Near(double expected, double actual, double tolerance = 0.05)
        {
            // The default tolerance of 0.05 s absorbs a few frames of drift in clock readings.
            Assert.True(System.Math.Abs(expected - actual) <= tolerance, "expected " + expected + ", got " + actual);
        }

        // A video object with its control (given its VideoPlayer as a start event does) and the control's UI: time and duration
        // texts, a time slider that seeks, a two-state play/pause button bound to the control (0 paused, 1 playing).
        static string[] VideoWithUI()
        {
            // The UI and its listeners are wired first and one frame runs before the control gets
            // its VideoPlayer. The duration reaches the UI only through the wrapper on prepare
            // completion.
            return Ui.Concat(new[]
            {
                "new Video VideoPlayer UnityVideoPlayerControl VideoPlayerArgumentEventWrapper",
                "new Canvas/UI UIUnityVideoPlayerControl", "new Canvas/UI/Time Text", "new Canvas/UI/Duration Text",
                "new Canvas/UI/Slider Image SliderValueChangedOnInput", "set Canvas/UI/Slider:RectTransform.sizeDelta 300,20",
                "new Canvas/UI/PlayPause Image Button UIMultiStateButton", "new Canvas/UI/PlayPause/Play Image", "new Canvas/UI/PlayPause/Pause Image",
                "set Canvas/UI/PlayPause:RectTransform.anchoredPosition 0,-200", "set Canvas/UI/PlayPause:UIMultiStateButton._mode Bound",
                "set Canvas/UI/PlayPause:UIMultiStateButton._states [null; null]",
                "set Canvas/UI/PlayPause:UIMultiStateButton._states.0._transform @Canvas/UI/PlayPause/Play",
                "set Canvas/UI/PlayPause:UIMultiStateButton._states.1._transform @Canvas/UI/PlayPause/Pause",
                "set Canvas/UI:UIUnityVideoPlayerControl._unityVideoPlayerControl @Video",
                "set Canvas/UI:UIUnityVideoPlayerControl._textTime @Canvas/UI/Time",
                "set Canvas/UI:UIUnityVideoPlayerControl._textDuration @Canvas/UI/Duration",
                "set Canvas/UI:UIUnityVideoPlayerControl._timeSlider @Canvas/UI/Slider",
                "set Canvas/UI:UIUnityVideoPlayerControl.buttonPlayPause @Canvas/UI/PlayPause",
                "listen Video:UnityVideoPlayerControl._onTimeChanged Canvas/UI:UIUnityVideoPlayerControl.HandleTimeChanged",
                "listen Video:UnityVideoPlayerControl._onStateChange Canvas/UI:UIUnityVideoPlayerControl.HandleStateChanged",
                "listen Video:UnityVideoPlayerControl._onPrepareCompleted Video:VideoPlayerArgumentEventWrapper.HandleVideoPlayer",
                "listen Video:VideoPlayerArgumentEventWrapper._onDurationChanged Canvas/UI:UIUnityVideoPlayerControl.HandleDurationChanged",
                "listen Canvas/UI/Slider:SliderValueChangedOnInput._onValueChangedOnInput Canvas/UI:UIUnityVideoPlayerControl.HandleUITimeChanged",
                "listen Canvas/UI/PlayPause:UIMultiStateButton._onStateChangeRequest Canvas/UI:UIUnityVideoPlayerControl.HandleUIPlayPauseStateChanged",
                "frames 1",
                "call Video:UnityVideoPlayerControl.set_VideoPlayer @Video:VideoPlayer",
            }).ToArray();
        }

        // What the play/pause button shows: the play icon (state 0) or the pause icon (state 1).
        static string Shown(PlayerRun run)
        {
            // Only the play icon is checked; any other state reads as "pause".
            return Get(run, "Canvas/UI/PlayPause/Play:Transform.gameObject.activeSelf") == "True" ? "play" : "pause";
        }

        [Fact]
        public void J20_UnityVideoPlayerControlPlaysALocalFileAndItsUIFollowsPlayPauseSeekAndStop()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(VideoWithUI());
                string file = Mp4(run, "clip.mp4", 2);
                VideoPlayer player = run.Get<VideoPlayer>("Video");

                // the url prepares; prepared, it plays by itself and the UI shows the length and the running time
                string output = run.Run("call Video:UnityVideoPlayerControl.set_URL \"" + file + "\"", "frames 1");
                Assert.Contains("[Log] [UnityVideoControl.HandlePrepareCompleted]", output);
                Assert.Equal("00:00:02", Get(run, "Canvas/UI/Duration:Text.text"));
                Assert.Equal("2", Get(run, "Canvas/UI/Slider:Slider.maxValue"));
                Assert.True(player.isPlaying);
                Assert.Equal("pause", Shown(run));
                run.Run("frames 90");
                // 90 frames come to 1.5 s, so each frame advances the clock by 1/60 s.
                Near(1.5, player.time);
                // The time text drops fractions: 1.5 s shows as 00:00:01.
                Assert.Equal("00:00:01", Get(run, "Canvas/UI/Time:Text.text"));
                // The slider follows the playback time in seconds, with the duration as its
                // maximum.
                Near(player.time, run.Get<Slider>("Canvas/UI/Slider").value, 0.001);

                // the play/pause button pauses: the clock holds
                run.Run("click Canvas/UI/PlayPause", "frames 30");
                // The pause happens in the 30 frames after the click, and the clock stays at 1.5
                // s.
                Assert.False(player.isPlaying);
                Assert.Equal("play", Shown(run));
                Near(1.5, player.time);

                // a press on the slider at a quarter seeks there; the button plays on from it, to the end
                run.Run("mouse 0 down 885 540", "mouse 0 up 885 540");
                // The slider is 300 wide and centred at x 960, so it runs from 810 to 1110. x 885
                // is a quarter across, and a quarter of 2 s is 0.5 s.
                Near(0.5, player.time, 0.001);
                // 0.5 s truncates to 00:00:00.
                Assert.Equal("00:00:00", Get(run, "Canvas/UI/Time:Text.text"));
                run.Run("click Canvas/UI/PlayPause", "frames 30");
                Assert.Equal("pause", Shown(run));
                // 30 frames add 0.5 s: 0.5 + 0.5 = 1.0.
                Near(1.0, player.time);
                run.Run("frames 90");
                // 90 more frames would pass the end, but the time stops at exactly the 2 s length.
                // The button then returns to play.
                Assert.Equal(2.0, player.time);
                Assert.Equal("00:00:02", Get(run, "Canvas/UI/Time:Text.text"));
                Assert.Equal("play", Shown(run));

                // stop: back to the start
                run.Run("call Canvas/UI:UIUnityVideoPlayerControl.Stop", "frames 1");
                Assert.Equal("Stop", Get(run, "Video:UnityVideoPlayerControl.State"));
                // Stop resets the time to exactly 0, not just near it.
                Assert.Equal(0.0, player.time);
                Assert.Equal("0", Get(run, "Canvas/UI/Slider:Slider.value"));
                Assert.Equal("00:00:00", Get(run, "Canvas/UI/Time:Text.text"));
            }
        }

        // A timeline with one clip of the VideoPlayerAsset from 1 s to 3 s whose id the VideoPlayerUrls maps to the file, starting
        // the video at 0.5 s; the video object's url is set to that file beforehand, or not. The director stops at the end.
        static string[] TimelineWithVideoClip(string file, bool urlSet)
        {
            // This is the path prefix of the only clip, on the only track.
            const string Clip = "set Dir:PlayableDirector.m_PlayableAsset.m_Tracks.0.m_Clips.0.";
            return new[]
            {
                "new Video VideoPlayer", "set Video:VideoPlayer.m_PlayOnAwake false", "set Video:VideoPlayer.m_Url " + (urlSet ? "\"" + file + "\"" : "\"\""),
                "new Urls VideoPlayerUrls", "call Urls:VideoPlayerUrls.Set intro \"" + file + "\"",
                "new Dir PlayableDirector", "set Dir:PlayableDirector.m_WrapMode None",
                "set Dir:PlayableDirector.m_PlayableAsset new TimelineAsset",
                "set Dir:PlayableDirector.m_PlayableAsset.m_Tracks [new PlayableTrack]",
                "set Dir:PlayableDirector.m_PlayableAsset.m_Tracks.0.m_Clips [new TimelineClip]",
                Clip + "m_Start 1", Clip + "m_Duration 2", Clip + "m_Asset new VideoPlayerAsset",
                Clip + "m_Asset._id intro", Clip + "m_Asset._startTime 0.5",
                Clip + "m_Asset._videoPlayer.defaultValue @Video:VideoPlayer",
                Clip + "m_Asset._videoPlayerUrls.defaultValue @Urls:VideoPlayerUrls",
            };
        }

        [Fact]
        public void J20_TimelineVideoPlayerAssetPlaysItsClipFromItsStartTimeAndStopsAtTheEnd()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(TimelineWithVideoClip(Mp4(run, "intro.mp4", 10), true));
                VideoPlayer player = run.Get<VideoPlayer>("Video");

                // At 0.9 s the clip, which starts at 1 s, has not begun.
                run.Run("wait 0.9");
                Assert.False(player.isPlaying);
                // in the clip: the video plays from its start time on the timeline's clock
                run.Run("wait 0.6");
                Assert.True(player.isPlaying);
                // At 1.5 s on the timeline the video is at start time + offset into the clip: 0.5
                // + 0.5 = 1.0.
                Near(1.0, player.time, 0.1);
                run.Run("wait 1");
                // At 2.5 s: 0.5 + 1.5 = 2.0.
                Near(2.0, player.time, 0.1);
                // the end of the clip (and of the timeline) stops the video
                run.Run("wait 1");
                // At 3.5 s the timeline has ended. A director with wrap mode None reports Paused,
                // not Stopped.
                Assert.Equal("Paused", Get(run, "Dir:PlayableDirector.state"));
                Assert.False(player.isPlaying);
                Assert.Equal(0.0, player.time);
            }
        }

        // Paused inside the clip the video pauses; played on, it goes on from the director's time. A video whose url is another
        // is given the clip's url (through the url map), follows the timeline's clock and plays from the clip's start time.
        [Fact]
        public void TimelineVideoFollowsTheDirectorsPauseAndTimeAndPreparesANewUrlAtTheStartTime()
        {
            using (PlayerRun run = new PlayerRun())
            {
                string file = Mp4(run, "intro.mp4", 10);
                run.Run(TimelineWithVideoClip(file, true));
                VideoPlayer player = run.Get<VideoPlayer>("Video");
                run.Run("wait 2", "call Dir:PlayableDirector.Pause", "wait 1");
                Assert.False(player.isPlaying);
                // Paused at timeline 2 s gives 0.5 + 1 = 1.5. The following second of wall time
                // does not move it.
                Near(1.5, player.time, 0.1);
                run.Run("call Dir:PlayableDirector.set_time 1.25", "call Dir:PlayableDirector.Play", "frames 2");
                Assert.True(player.isPlaying);
                // Seeking the director to 1.25 s puts the video at 0.5 + 0.25 = 0.75.
                Near(0.75, player.time, 0.1);
            }
            using (PlayerRun run = new PlayerRun())
            {
                string file = Mp4(run, "intro.mp4", 10);
                run.Run(TimelineWithVideoClip(file, false));
                VideoPlayer player = run.Get<VideoPlayer>("Video");
                // Starting the director at 2 s places it inside the clip at once.
                run.Run("set Dir:PlayableDirector.m_InitialTime 2", "wait 0.1");
                // The clip's url comes from the VideoPlayerUrls entry "intro". The player is
                // switched to Url source and driven by the timeline's external clock.
                Assert.Equal((file, VideoSource.Url, VideoTimeReference.ExternalTime), (player.url, player.source, player.timeReference));
                Assert.True(player.isPlaying);
                // Timeline 2.1 s gives 0.5 + 1.1 = 1.6.
                Near(1.6, player.time, 0.05);
            }
        }

        // The legacy Videoplayer (its playback is left empty in the project) linked by the VideoArchive to its UIVideoPlayer (composed
        // inactive, as a scene loads it): buttons wired, time slider shown only, state, time and movie reach the UI; close hides it.
        [Fact]
        public void J20_VideoArchiveLinksTheVideoplayerToTheUIVideoPlayer()
        {
            using (PlayerRun run = new PlayerRun())
            {
                const string UI = "set Canvas/VideoUI:UIVideoPlayer.";
                string[] buttons = { "PlayPause", "Stop", "Close" };
                run.Run(Ui.Concat(new[]
                {
                    "new Canvas/VideoUI", "active Canvas/VideoUI false", "add Canvas/VideoUI UIVideoPlayer",
                    "new Canvas/VideoUI/Movie RawImage AspectRatioFitter", "new Canvas/VideoUI/Time Text", "new Canvas/VideoUI/Duration Text",
                    "new Canvas/VideoUI/Slider Image Slider",
                }).Concat(buttons.SelectMany((b, i) => new[]
                {
                    "new Canvas/VideoUI/" + b + " Image Button", UI + "_button" + b + " @Canvas/VideoUI/" + b,
                    "set Canvas/VideoUI/" + b + ":RectTransform.anchoredPosition " + (i * 200 - 200) + ",-300",
                })).Concat(new[]
                {
                    "new Canvas/VideoUI/PlayPause/Play Image", "new Canvas/VideoUI/PlayPause/Pause Image",
                    UI + "_goIconPlay @Canvas/VideoUI/PlayPause/Play", UI + "_goIconPause @Canvas/VideoUI/PlayPause/Pause",
                    UI + "_sliderTime @Canvas/VideoUI/Slider", UI + "_rawImageMovie @Canvas/VideoUI/Movie",
                    UI + "_aspectRatioFitter @Canvas/VideoUI/Movie", UI + "_textTime @Canvas/VideoUI/Time", UI + "_textDuration @Canvas/VideoUI/Duration",
                    "new Archive Videoplayer VideoArchive", "set Archive:VideoArchive._videoPlayer @Archive",
                    "set Archive:VideoArchive._uiVideoPlayer @Canvas/VideoUI", "active Canvas/VideoUI true", "frames 2",
                }).ToArray());
                string Active(string path) => Get(run, "Canvas/VideoUI/" + path + ":Transform.gameObject.activeSelf");

                // linked: no movie yet, nothing to stop, times unknown, the slider only shows
                Assert.Equal(("True", "False"), (Active("PlayPause/Play"), Active("PlayPause/Pause")));
                // The slider is display-only here, and Stop has nothing to stop without a movie.
                Assert.Equal(("False", "False"), (Get(run, "Canvas/VideoUI/Slider:Slider.interactable"), Get(run, "Canvas/VideoUI/Stop:Button.interactable")));
                Assert.Equal(("--:--:--", "--:--:--"), (Get(run, "Canvas/VideoUI/Time:Text.text"), Get(run, "Canvas/VideoUI/Duration:Text.text")));

                // play/pause without a movie: the player reports its state (none) again
                int reported = 0;
                run.Get<Videoplayer>("Archive")._onMovieStateChanged += (sender, state) => reported++;
                run.Run("click Canvas/VideoUI/PlayPause");
                // With no movie, one click produces exactly one state report.
                Assert.Equal(1, reported);

                // a movie is shown at its aspect; its length and time reach the texts and the slider
                Texture2D movie = new Texture2D(320, 160);
                run.Get<Videoplayer>("Archive").SetVideo(movie);
                run.Run("call Archive:Videoplayer.set_DurationOverride 90", "call Archive:Videoplayer.set_TimeCurrent 30");
                Assert.Same(movie, run.Get<RawImage>("Canvas/VideoUI/Movie").texture);
                // The aspect ratio is width / height: 320 / 160 = 2.
                Assert.Equal(2f, run.Get<AspectRatioFitter>("Canvas/VideoUI/Movie").aspectRatio);
                // 30 s shows as 00:00:30 and 90 s as 00:01:30.
                Assert.Equal(("00:00:30", "00:01:30"), (Get(run, "Canvas/VideoUI/Time:Text.text"), Get(run, "Canvas/VideoUI/Duration:Text.text")));
                // The slider's value and maximum are in seconds.
                Assert.Equal(("30", "90"), (Get(run, "Canvas/VideoUI/Slider:Slider.value"), Get(run, "Canvas/VideoUI/Slider:Slider.maxValue")));

                // close hides the UI
                run.Run("click Canvas/VideoUI/Close");
                Assert.Equal("False", Get(run, "Canvas/VideoUI:Transform.gameObject.activeSelf"));
            }
        }

        // Three slides (0.5 s, 1 s, 0.5 s) with titles; the control is given the slideshow as a start event does, and shows the
        // title of the slide set through a SlideshowItemArgumentEventWrapper.
        static string[] Slideshow(string wrapMode)
        {
            return new[]
            {
                "new Show Slideshow SlideshowControl SlideshowItemArgumentEventWrapper", "new Title Text",
                "set Show:Slideshow._slides [new SlideshowItem; new SlideshowItem; new SlideshowItem]",
                "set Show:Slideshow._slides.0._fDuration 0.5", "set Show:Slideshow._slides.0._sTitle A",
                "set Show:Slideshow._slides.1._fDuration 1", "set Show:Slideshow._slides.1._sTitle B",
                "set Show:Slideshow._slides.2._fDuration 0.5", "set Show:Slideshow._slides.2._sTitle C",
                "set Show:SlideshowControl._wrapMode " + wrapMode,
                "listen Show:SlideshowControl._onSlideSet Show:SlideshowItemArgumentEventWrapper.HandleSlideshowItem",
                "listen Show:SlideshowItemArgumentEventWrapper._onTitle Title:Text.set_text",
                "frames 1", "call Show:SlideshowControl.set_Slideshow @Show:Slideshow",
            };
        }

        [Fact]
        public void J21_SlideshowControlAdvancesAfterEachSlidesDurationAndWrapsAround()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(Slideshow("Repeat"));
                SlideshowControl control = run.Get<SlideshowControl>("Show");
                List<string> events = new List<string>();
                // The listeners are added after set_Slideshow, so the initial set of slide 0 is
                // not recorded in events.
                control.OnSlideUnsetInt.AddListener(i => events.Add("unset " + i));
                control.OnSlideSetInt.AddListener(i => events.Add("set " + i));
                control.OnStateChanged.AddListener(s => events.Add(s.ToString()));
                int slideBSet = 0;
                run.Get<Slideshow>("Show").GetSlide(1).OnSet.AddListener(() => slideBSet++);
                Assert.Equal((0, "A"), (control.SlideIndex, Get(run, "Title:Text.text")));

                // At 0.25 s the first slide's 0.5 s has not run out.
                run.Run("call Show:SlideshowControl.Play", "wait 0.25");
                Assert.Equal(0, control.SlideIndex);
                // At 0.75 s the show has passed 0.5 and moved to slide 1.
                run.Run("wait 0.5");
                Assert.Equal((1, "B"), (control.SlideIndex, Get(run, "Title:Text.text")));
                // At 1.75 s it has passed 0.5 + 1 = 1.5 and moved to slide 2.
                run.Run("wait 1");
                Assert.Equal((2, "C"), (control.SlideIndex, Get(run, "Title:Text.text")));
                // At 2.25 s it has passed the total of 2.0, and Repeat wraps it to slide 0.
                run.Run("wait 0.5");
                Assert.Equal((0, "A"), (control.SlideIndex, Get(run, "Title:Text.text")));
                // Each change unsets the old slide before setting the new one. The state change
                // comes first, when Play is called.
                Assert.Equal(new[] { "Playing", "unset 0", "set 1", "unset 1", "set 2", "unset 2", "set 0" }, events);
                // A slide's own OnSet fires each time it becomes current, which here happens once
                // for slide B.
                Assert.Equal(1, slideBSet);

                // paused it holds; stopped it goes back to the first slide
                run.Run("call Show:SlideshowControl.TogglePlayPause", "wait 2");
                Assert.Equal((0, SlideshowControl.ESlideshowControlState.Paused), (control.SlideIndex, control.State));
                // Stop returns to the first slide even after a step forward.
                run.Run("call Show:SlideshowControl.ChangeSlideIndexRelative 1", "call Show:SlideshowControl.Stop", "wait 2");
                Assert.Equal((0, "A"), (control.SlideIndex, Get(run, "Title:Text.text")));
                Assert.Equal(SlideshowControl.ESlideshowControlState.Stopped, control.State);
            }
        }

        // Clamped, the show pauses on its last slide; an index out of range is clamped (or wrapped) and reported. A proxy finds the
        // control, drives it and passes its events on; the state wrapper maps the state to its number.
        [Fact]
        public void SlideshowClampsOrWrapsIndicesReportsThemOutOfBoundsAndWorksThroughItsProxy()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(Slideshow("Clamp"));
                run.Run("new Proxy SlideshowControlProxy", "new Rec IntState", "new StateNumber IntState", "add Show ESlideshowControlStateArgumentEventWrapper",
                    "listen Show:SlideshowControl._onIndexOutOfBounds Rec:IntState.set_Value",
                    "listen Show:SlideshowControl._onStateChanged Show:ESlideshowControlStateArgumentEventWrapper.HandleESlideshowControlState",
                    "listen Show:ESlideshowControlStateArgumentEventWrapper._onInt StateNumber:IntState.set_Value");
                SlideshowControl control = run.Get<SlideshowControl>("Show");
                SlideshowControlProxy proxy = run.Get<SlideshowControlProxy>("Proxy");
                List<string> events = new List<string>();
                proxy.OnSlideSetInt.AddListener(i => events.Add("set " + i));
                proxy.OnStateChanged.AddListener(s => events.Add(s.ToString()));
                proxy.OnWrapModeChanged.AddListener(m => events.Add(m.ToString()));

                // The total length is 2 s, so after 3 s Clamp leaves the show paused on its last
                // slide instead of wrapping.
                run.Run("call Proxy:SlideshowControlProxy.Play", "wait 3");
                Assert.Equal((2, SlideshowControl.ESlideshowControlState.Paused), (control.SlideIndex, control.State));
                // The state wrapper passes Paused on as the number 2.
                Assert.Equal(2, run.Get<IntState>("StateNumber").Value);
                // Clamp gives no unset/set back to 0. The proxy passes on the control's events.
                Assert.Equal(new[] { "Playing", "set 1", "set 2", "Paused" }, events);

                run.Run("call Proxy:SlideshowControlProxy.ChangeSlideIndexRelative -5");
                // From slide 2, a step of -5 reaches -3, which is reported as out of bounds and
                // clamped to 0.
                Assert.Equal((0, -3), (control.SlideIndex, run.Get<IntState>("Rec").Value));
                run.Run("call Proxy:SlideshowControlProxy.ChangeSlideIndexRelativeWrapRepeat -1");
                // The wrapping call brings 0 - 1 to 2 without a new report, so Rec still holds -3.
                Assert.Equal((2, -3), (control.SlideIndex, run.Get<IntState>("Rec").Value));
                run.Run("call Proxy:SlideshowControlProxy.set_WrapMode Repeat", "call Proxy:SlideshowControlProxy.ChangeSlideIndexRelative 2");
                // In Repeat mode, 2 + 2 = 4 is reported and wrapped to 4 mod 3 = 1.
                Assert.Equal((1, 4), (control.SlideIndex, run.Get<IntState>("Rec").Value));
                // The first four events are those of the clamped run.
                Assert.Equal(new[] { "set 0", "set 2", "Repeat", "set 1" }, events.Skip(4));
            }
        }

        // A missing file is reported (before preparing when the control checks local files); without autoplay a prepared video
        // waits for PlayIfReady; with the loop mode Stop the end stops it and the UI goes back to the start.
        [Fact]
        public void UnityVideoPlayerControlReportsMissingFilesAutoplaysOnlyWhenAskedAndStopsAtTheEnd()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(VideoWithUI());
                string missing = Path.Combine(run.PersistentDataPath, "missing.mp4");
                UnityVideoPlayerControl control = run.Get<UnityVideoPlayerControl>("Video");
                VideoPlayer player = run.Get<VideoPlayer>("Video");

                // With the local check on, the error comes before preparing and the player's url
                // stays empty.
                string output = run.Run("set Video:UnityVideoPlayerControl._localFileExistsCheck true",
                    "call Video:UnityVideoPlayerControl.set_URL \"" + missing + "\"", "frames 1");
                Assert.Contains("[Log] [UnityVideoControl.HandleErrorReceived] message: File not found: " + missing, output);
                Assert.Equal("", player.url);
                output = run.Run("set Video:UnityVideoPlayerControl._localFileExistsCheck false",
                    "call Video:UnityVideoPlayerControl.set_URL \"" + missing + "\"", "frames 1");
                // Without the check, the url reaches the VideoPlayer, which raises the error
                // itself.
                Assert.Contains("[Log] [UnityVideoControl.HandleErrorReceived] message: VideoPlayer cannot play url : " + missing, output);
                Assert.False(control.IsReady);

                run.Run("set Video:UnityVideoPlayerControl._bAutoPlayAfterLoad false", "set Video:UnityVideoPlayerControl._loop Stop",
                    "call Video:UnityVideoPlayerControl.set_URL \"" + Mp4(run, "clip.mp4", 1) + "\"", "frames 10");
                Assert.True(control.IsReady);
                Assert.False(player.isPlaying);
                // 30 frames play 0.5 s of the 1 s clip.
                run.Run("call Video:UnityVideoPlayerControl.PlayIfReady", "frames 30");
                Assert.True(player.isPlaying);
                Assert.Equal("pause", Shown(run));
                run.Run("frames 40");
                // After 40 more frames the clip has ended. Loop mode Stop resets the state to Stop
                // and the time to exactly 0.
                Assert.Equal((UnityVideoPlayerControl.VideoPlayerState.Stop, false, 0.0), (control.State, player.isPlaying, player.time));
                Assert.Equal(("0", "00:00:00"), (Get(run, "Canvas/UI/Slider:Slider.value"), Get(run, "Canvas/UI/Time:Text.text")));
            }
        }
    }
}
