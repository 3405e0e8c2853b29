using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Player;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    // 008 EULA and tracking (J38): EULACheck, EULADialog, EULAAcceptance, TrackingManager with its listeners and senders,
    // UnityAnalyticsManager; events reach the Analytics stand-in, which logs "[Analytics] <name> k=v, ...".
    public class TrackingTests : IDisposable
    {
        public void Dispose()
        {
            // xUnit disposes the instance after each test. The static DataPath is reset so the
            // next test doesn't load from this test's folder.
            EngineHost.DataPath = null;
        }

        // The app's folder (tracking.json lands beside its executable) with its shipped Player_Data (its own languages) and
        // the update server's content in "content".
        static string App(PlayerRun run)
        {
            string app = Path.Combine(run.PersistentDataPath, "app");
            PlayerRun.CopyFolder(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerContent"), Path.Combine(app, "content"));
            PlayerRun.CopyFolder(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Player_Data"), Path.Combine(app, "Player_Data"));
            // Languages are loaded from the copy of Player_Data.
            EngineHost.DataPath = Path.Combine(app, "Player_Data");
            // Only the path: the file exists only once the EULA is accepted.
            return Path.Combine(app, "tracking.json");
        }

        // As the app's start: its own languages (de current), content registered and verified, the main chapter's resources,
        // the EULA dialog (a hidden panel with its text, Accept and Decline buttons) checked by EULACheck, then the tracking
        // manager (kept across scenes).
        static readonly string[] Start =
        {
            "new Languages LocalisationLoaderResourcesJSON LocalisationLoaderManager",
            "set Languages:LocalisationLoaderManager._loader [@Languages:LocalisationLoaderResourcesJSON]",
            "set Languages:LocalisationLoaderManager._registrationType Start",
            "listen Languages:LocalisationLoaderManager.LoadComplete Languages:LocalisationLoaderManager.SetLoadResults",
            "new Content ResourceManagerInterface OnUnityMethodEvent",
            "listen Content:OnUnityMethodEvent._onStart Content:ResourceManagerInterface.AddResources",
            "listen Content:OnUnityMethodEvent._onStart Content:ResourceManagerInterface.Verify",
            "frames 5",
            "new Main ChapterMainResources",
            "new ES EventSystem StandaloneInputModule",
            "new Canvas Canvas CanvasScaler GraphicRaycaster",
            "new Canvas/Eula EULADialog",
            "new Canvas/Eula/Panel Image",
            "new Canvas/Eula/Panel/Content Text UILocalisedText",
            "set Canvas/Eula/Panel/Content:UILocalisedText._reference @Canvas/Eula/Panel/Content:Text",
            "set Canvas/Eula:EULADialog._contentID @Canvas/Eula/Panel/Content:UILocalisedText",
            "new Canvas/Eula/Panel/Accept Image Button",
            "set Canvas/Eula/Panel/Accept:RectTransform.anchoredPosition -200,0",
            "new Canvas/Eula/Panel/Decline Image Button",
            "set Canvas/Eula/Panel/Decline:RectTransform.anchoredPosition 200,0",
            "active Canvas/Eula/Panel false",
            "set Canvas/Eula:EULADialog._panel @Canvas/Eula/Panel",
            "listen Canvas/Eula/Panel/Accept:Button.onClick Canvas/Eula:EULADialog.Accept",
            "listen Canvas/Eula/Panel/Decline:Button.onClick Canvas/Eula:EULADialog.Decline",
            "new Eula EULACheck",
            "set Eula:EULACheck._eulaDialog @Canvas/Eula:EULADialog",
            "new Tracking TrackingManager FairModeChangeListener",
            "frames 2",
        };

        static bool DialogShown()
        {
            // "Shown" means the panel is active; Start leaves it inactive.
            return Interpreter.Find("Canvas/Eula/Panel").activeSelf;
        }

        // From the start chapter (it puts itself on the scene stack) on to the overview ("/start/main", a tracked page).
        static readonly string[] ToOverview =
        {
            "new StartChapter ChapterStartResources",
            "call StartChapter:ChapterStartResources.Initialize",
            "new Nav SceneStackInterface",
            "call Nav:SceneStackInterface.LoadOverviewScene",
            "frames 2",
        };

        [Fact]
        public void J38_AcceptWritesTrackingJsonAndLetsEventsThrough()
        {
            using (PlayerRun run = new PlayerRun())
            {
                string tracking = App(run);
                string output = run.Run(Start);
                // The text is German, as de is the current language.
                Assert.Equal((true, "Bitte lesen und akzeptieren Sie die Lizenzvereinbarung (EULA), um die App zu nutzen."),
                    (DialogShown(), run.Get<UnityEngine.UI.Text>("Canvas/Eula/Panel/Content").text));
                // Before acceptance every event is refused with this warning, and nothing reaches
                // Analytics.
                Assert.Contains("[Warning] [TrackingManager.SendEvent] Tracking is disabled", output);
                Assert.DoesNotContain("[Analytics]", output);
                Assert.False(File.Exists(tracking));

                run.Run("click Canvas/Eula/Panel/Accept");
                Assert.False(DialogShown());
                // Spaces are removed so the JSON's layout doesn't matter. Version 1 is the
                // content's _eulaVersion.
                Assert.Contains("\"AcceptedVersion\":1", File.ReadAllText(tracking).Replace(" ", ""));

                output = run.Run(ToOverview);
                // The overview is tracked now that the EULA is accepted.
                Assert.Contains("[Analytics] pageview title=main, location=ExperienceV4, page=/start/main", output);

                // the next start: no dialog, and the app start is tracked
                using (PlayerRun next = new PlayerRun(run.PersistentDataPath))
                {
                    // Same data folder. tracking.json lies outside the copied folders, so the
                    // first run's acceptance stays.
                    App(next);
                    output = next.Run(Start);
                    Assert.False(DialogShown());
                    Assert.Contains("[Analytics] app_start ", output);
                    Assert.DoesNotContain("[Exception]", output);
                }
            }
        }

        // A new EULA version in the content asks again: the dialog opens and nothing is tracked; Decline quits and leaves
        // the acceptance of the older version in tracking.json as it was.
        [Fact]
        public void J38_NewEulaVersionAsksAgainAndDeclineQuits()
        {
            using (PlayerRun run = new PlayerRun())
            {
                string tracking = App(run);
                run.Run(Start);
                run.Run("click Canvas/Eula/Panel/Accept");
                string accepted = File.ReadAllText(tracking);

                using (PlayerRun next = new PlayerRun(run.PersistentDataPath))
                {
                    App(next);
                    string main = Path.Combine(next.PersistentDataPath, "app", "content", "chapter_main.json");
                    // The content now asks for version 2, above the accepted 1.
                    File.WriteAllText(main, File.ReadAllText(main).Replace("\"_eulaVersion\": 1", "\"_eulaVersion\": 2"));
                    string output = next.Run(Start);
                    Assert.True(DialogShown());
                    Assert.Contains("[Warning] [TrackingManager.SendEvent] Tracking is disabled", output);
                    Assert.DoesNotContain("[Analytics]", output);

                    next.Run("click Canvas/Eula/Panel/Decline");
                    // Decline asks the app to quit.
                    Assert.True(EngineHost.QuitRequested);
                    // Compared byte for byte with the file as the first Accept wrote it.
                    Assert.Equal(accepted, File.ReadAllText(tracking));
                }
            }
        }

        // CmdLineHelper, with the Player started as a process: -trackalways (a flag) keeps analytics on, but nothing passes the
        // EULA before its Accept; at the next start -analyticsdebug (a flag) marks the device the app start reports, and
        // -updateurl <url> (a value) is the update server the check asks.
        [Fact]
        public void J41_CmdLineHelperReadsFlagsAndValues()
        {
            using (PlayerRun run = new PlayerRun())
            {
                App(run);
                string app = Path.Combine(run.PersistentDataPath, "app");
                // Without a trailing '/', Substring(bin.Length + 1) cuts exactly the prefix and
                // its separator.
                string bin = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
                // Only the player, its assemblies, native libraries, Player_Data and Tools are
                // copied. The process then runs from the app folder and writes tracking.json
                // there.
                foreach (string file in Directory.GetFiles(bin, "*", SearchOption.AllDirectories).Where(f =>
                    Path.GetFileName(f).StartsWith("Player.exe") || Path.GetFileName(f).StartsWith("Assembly-CSharp.dll") || f.EndsWith(".so")
                    || f.EndsWith("UnityEngine.dll") || f.EndsWith("Newtonsoft.Json.dll") || f.Contains("/Player_Data/") || f.Contains("/Tools/")))
                {
                    string target = Path.Combine(app, file.Substring(bin.Length + 1));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target, true);
                }

                string Player(string arguments, params string[] lines)
                {
                    string script = Path.Combine(run.PersistentDataPath, "script.txt");
                    // Start, then the caller's lines, then quit so the process ends.
                    File.WriteAllLines(script, Start.Concat(lines).Append("quit"));
                    // Paths are quoted for spaces. The script path comes first, then the arguments
                    // under test.
                    ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(app, "Player.exe") + "\" \"" + script + "\" " + arguments)
                        { UseShellExecute = false, RedirectStandardOutput = true };
                    // Points the player's persistent data at the test's folder.
                    info.EnvironmentVariables["UNITY_PERSISTENT_DATA_PATH"] = run.PersistentDataPath;
                    using (Process process = Process.Start(info))
                    {
                        string output = process.StandardOutput.ReadToEnd();
                        // Fails after 60 s instead of hanging.
                        Assert.True(process.WaitForExit(60000));
                        return output;
                    }
                }

                string first = Player("-trackalways", "click Canvas/Eula/Panel/Accept");
                // The flag makes the analytics manager ignore requests to change its state.
                Assert.Contains("[Warning] [UnityAnalyticsManager.SetEnabled] -trackalways set. Ignoring request.", first);
                // Events are still refused before Accept.
                Assert.Contains("[Warning] [TrackingManager.SendEvent] Tracking is disabled", first);
                Assert.DoesNotContain("[Analytics]", first);

                // The first run accepted the EULA, so this start is tracked.
                string next = Player("-analyticsdebug -updateurl http://127.0.0.1:9/albevex",
                    "new Update NordaVan.Albevex.UpdateServerSelection UpdateCheckInterface",
                    "call Update:UpdateCheckInterface.set_Active true",
                    "call Update:UpdateServerSelection.Apply",
                    "call Update:UpdateCheckInterface.Check true");
                // -analyticsdebug appends _DEBUG to the device model.
                Assert.Contains("[Analytics] app_start app_release=app_release, app_device=" + UnityEngine.SystemInfo.deviceModel + "_DEBUG, ", next);
                Assert.Contains("url: http://127.0.0.1:9/albevex?request=check&", next);
                // Flags are read per start; the earlier -trackalways leaves no trace.
                Assert.DoesNotContain("-trackalways", next);
            }
        }
    }
}
