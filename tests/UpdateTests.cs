using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using NordaVan.Albevex;
using NordaVan.Albevex.DataManagement;
using NordaVan.TCore.TUtilities;
using NordaVan.TCoreContent.TUtilities.TLocalisation.TUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // 008 content update: J4 the update from the update server stand-in, J5 server choice, HTTP auth and
    // proxies (J2 app side). The app reads and writes beside Player_Data (content/, download/, temp/, db/): each test
    // gives the app a data folder of its own (a copy of the tests' Player_Data and Tools) and starts its own server.
    public class UpdateTests : IDisposable
    {
        /// <summary>
        /// The folder name is unique for each test instance, so tests never share content/,
        /// download/, temp/ or db/.
        /// </summary>
        readonly string _root = Path.Combine(Path.GetTempPath(), "albevex-update", Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initialisers run before the constructor body, so this holds the default data path
        /// before it is pointed at the copy.
        /// </summary>
        readonly string _defaultDataPath = EngineHost.DataPath;
        Process _server;

        public UpdateTests()
        {
            PlayerRun.CopyFolder(_defaultDataPath, Path.Combine(_root, "Player_Data"));
            PlayerRun.CopyFolder(Path.Combine(Path.GetDirectoryName(_defaultDataPath), "Tools"), Path.Combine(_root, "Tools"));
            EngineHost.DataPath = Path.Combine(_root, "Player_Data");
            UpdateHelper.ClearCachedFileList();   // a new process starts without it
        }

        public void Dispose()
        {
            // The server serves from server/ inside the root, so it is stopped before the root is
            // deleted.
            StopServer();
            EngineHost.DataPath = null;
            UpdateHelper.ClearCachedFileList();
            // A file still held open would make the delete throw IOException, and that would fail
            // a test that had already passed.
            try { Directory.Delete(_root, true); } catch (IOException) { }
        }


        string AppPath(string relative) { return Path.Combine(_root, relative); }

        // The server stand-in on a free loopback port, serving a copy of the shipped content (in server/); returns the port.
        int StartServer(string options = "")
        {
            string content = AppPath("server");
            PlayerRun.CopyFolder(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerContent"), content);
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpdateServer.exe");
            // Port 0 lets the server pick a free port, which it reports on its first line. The
            // options are appended unquoted, so each word is a separate argument.
            _server = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" 0 \"" + content + "\" " + options) { UseShellExecute = false, RedirectStandardOutput = true });
            StreamReader output = _server.StandardOutput;
            // A server that exits before printing gives null, and "" makes the assertion below
            // fail with a message instead of a null dereference.
            string line = output.ReadLine() ?? "";
            // The rest of the output is drained so a full pipe never blocks the server. The thread
            // is a background one so it does not keep the test process alive.
            new Thread(() => { while (output.ReadLine() != null) { } }) { IsBackground = true }.Start();   // its request log
            Assert.StartsWith("UpdateServer listening on http://127.0.0.1:", line);
            return new Uri(line.Split(' ')[3]).Port;
        }

        void StopServer()
        {
            // J5 stops the server itself and Dispose stops it again, so an exited process is not
            // killed a second time.
            if (_server != null && !_server.HasExited)
            {
                _server.Kill();
                _server.WaitForExit();
            }
        }

        // Runs frames until the condition holds: downloads run on worker threads, in real time.
        static void RunUntil(PlayerRun run, Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed.TotalSeconds < 60, "timed out; output:\n" + run.Output);
                run.Run("frames 10");
                // The short sleep lets the download threads make progress between batches of
                // frames.
                Thread.Sleep(5);
            }
        }

        static string PopupText(PlayerRun run) { return run.Get<UILocalisedText>("Popup/Text").ID; }

        // Runs the lines, then a check (by hand, as the popup's check button starts it) to its end; returns what it printed.
        static string Check(PlayerRun run, params string[] lines)
        {
            // Only output printed from here on is returned, so earlier checks in the same run do
            // not match.
            int mark = run.Output.Length;
            run.Run(lines.Concat(new[] { "call Update:UpdateLogic.StartProcess" }).ToArray());
            // This returns as soon as the popup shows anything but UPDATE_STATE_CHECK, including
            // the state it had before the check.
            RunUntil(run, () => PopupText(run) != "UPDATE_STATE_CHECK");
            return run.Output.Substring(mark);
        }

        // As the app's update scene composes it: the check (its interface), the server choice, the client, the logic that
        // drives them, the content index store, and the popup that shows the logic's steps.
        static readonly string[] Scene =
        {
            "new Update UpdateCheckInterface UpdateServerSelection UpdateClient3 UpdateProcessStateEvents UpdateLogic ContentInfoStore",
            "set Update:UpdateServerSelection._uriCustom._protocol HTTP",
            "set Update:UpdateServerSelection._uriCustom._sPathAppendix \"127.0.0.1:{0}/update\"",
            "set Update:UpdateLogic._updateCheck @Update:UpdateCheckInterface",
            "set Update:UpdateLogic._updateClient3 @Update:UpdateClient3",
            "listen Update:UpdateCheckInterface.UpdateCheckInit Update:UpdateLogic.HandleCheckInit",
            "listen Update:UpdateCheckInterface.UpdateCheckDone Update:UpdateClient3.HandleUpdateCheckDone",
            "listen Update:UpdateCheckInterface.UpdateCheckDone Update:ContentInfoStore.HandleUpdateCheckDone",
            "listen Update:UpdateCheckInterface.UpdateCheckDone Update:UpdateLogic.HandleCheckDone",
            "listen Update:UpdateClient3._updateProcessDataChanged Update:UpdateProcessStateEvents.HandleUpdateProcessDataChanged",
            "listen Update:UpdateProcessStateEvents._processStarted Update:UpdateLogic.HandleUpdateProcessInit",
            "listen Update:UpdateProcessStateEvents._processDoneSuccess Update:ContentInfoStore.HandleUpdateDoneSuccess",
            "listen Update:UpdateProcessStateEvents._processDoneSuccess Update:UpdateLogic.HandleUpdateProcessDoneSuccess",
            "listen Update:UpdateProcessStateEvents._processDoneFail Update:UpdateLogic.HandleUpdateProcessDoneFail",
            "listen Update:UpdateProcessStateEvents._processAborted Update:UpdateLogic.HandleUpdateProcessAbort",
            "new Popup UpdatePopup",
            "new Popup/Text Text UILocalisedText",
            "set Popup/Text:UILocalisedText._reference @Popup/Text:Text",
            "new Popup/Countdown Text",
            "set Popup:UpdatePopup._mainText @Popup/Text:UILocalisedText",
            "set Popup:UpdatePopup._textRestartCountdown @Popup/Countdown:Text",
            "listen Update:UpdateLogic._stepDone Popup:UpdatePopup.HandleStepResult",
            "call Update:UpdateCheckInterface.set_Active true",
            "frames 1",
        };

        // The app's own languages (Player_Data/Resources: de, en), loaded at Start as its start scene does; de is current.
        static readonly string[] Languages =
        {
            "new Languages LocalisationLoaderResourcesJSON LocalisationLoaderManager",
            "set Languages:LocalisationLoaderManager._loader [@Languages:LocalisationLoaderResourcesJSON]",
            "set Languages:LocalisationLoaderManager._registrationType Start",
            "listen Languages:LocalisationLoaderManager.LoadComplete Languages:LocalisationLoaderManager.SetLoadResults",
        };

        [Fact]
        public void J4_UpdateReplacesChangedFilesStoresTheIndexAndRestartsThenFindsNoUpdate()
        {
            int port = StartServer();
            string server = AppPath("server");
            // the app's older content: one file changed since, one missing, one the server no longer has
            PlayerRun.CopyFolder(server, AppPath("content"));
            // Changed file.
            File.WriteAllText(AppPath("content/regions.json"), "{}");
            // Missing file.
            File.Delete(AppPath("content/rating.json"));
            // A file the server no longer has; it must be removed by the update.
            File.WriteAllText(AppPath("content/old.json"), "{}");

            using (PlayerRun run = new PlayerRun())
            {
                run.Run(Languages);
                run.Run(Scene);
                // The port takes the place of {0} in the custom path, as the URL checked in J5
                // shows.
                run.Run("call Update:UpdateServerSelection.ApplyCustom " + port, "call Update:UpdateLogic.StartProcessAutomatic");
                RunUntil(run, () => PopupText(run) == "UPDATE_STATE_RESTART");
                // The countdown starts at 3 seconds once the restart step is shown.
                Assert.Equal("(3s)", run.Get<Text>("Popup/Countdown").text);
                // The restart loads the start scene.
                RunUntil(run, () => SceneManager.GetActiveScene().name == "start");

                // Each served file must match byte for byte at the same relative path under
                // content/.
                foreach (string file in Directory.GetFiles(server, "*", SearchOption.AllDirectories))
                    Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(AppPath("content" + file.Substring(server.Length))));
                Assert.False(File.Exists(AppPath("content/old.json")));
                // The download and temp folders are gone after a successful update.
                Assert.False(Directory.Exists(AppPath("download")) || Directory.Exists(AppPath("temp")));
                ContentInfo info = JsonUtility.FromJson<ContentInfo>(File.ReadAllText(AppPath("db/content.json")));
                // The stored index lists every served file, with the app version sent as
                // version=1.0.
                Assert.Equal(("1.0", Directory.GetFiles(server, "*", SearchOption.AllDirectories).Length), (info.appVersion, info.files.Length));
                // The hash is 32 lowercase hex digits.
                Assert.Matches("^[0-9a-f]{32}$", info.hash);

                // after the restart: the same content is up to date
                run.Run(Scene);
                string output = Check(run, "call Update:UpdateServerSelection.ApplyCustom " + port);
                // The text is German because de is the current language. The check sends the
                // stored hash, so the server finds nothing newer.
                Assert.Equal(("Die Inhalte sind aktuell.", true), (run.Get<Text>("Popup/Text").text, output.Contains("&content=" + info.hash)));
                Assert.DoesNotMatch(@"\[(Exception|Error)\]", run.Output);
            }
        }

        // Leaving the update scene while a check runs cancels the check: the scene opened next shows the last check's
        // result, not a check in progress.
        [Fact]
        public void J4_LeavingTheSceneDuringACheckShowsTheLastResultNext()
        {
            int port = StartServer();
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(Scene);
                Check(run, "call Update:UpdateServerSelection.ApplyCustom " + port);
                // The scene is destroyed before a frame runs, so the check started here is still
                // in progress.
                run.Run("call Update:UpdateLogic.StartProcess", "destroy Update", "destroy Popup", "frames 1");
                run.Run(Scene);
                run.Run("call Update:UpdateCheckInterface.Initialize");   // as on awake, once its listeners are hooked
                // This is the first check's result; the check interrupted by the destroy left no
                // state of its own.
                Assert.Equal("UPDATE_STATE_UPDATE_AVAILABLE", PopupText(run));
                Assert.DoesNotMatch(@"\[(Exception|Error)\]", run.Output);
            }
        }

        // The server choice as its panel makes it: custom server, its number typed (here the port).
        static readonly string[] Selection = new[] { "new Selection", "active Selection false", "add Selection UpdateServerSelectionUI",
            "new Selection/Panel/Value InputField", "set Selection:UpdateServerSelectionUI._inputCustomValue @Selection/Panel/Value:InputField",
            "set Selection:UpdateServerSelectionUI._updateServerSelection @Update:UpdateServerSelection", "set Selection:UpdateServerSelectionUI._panel @Selection/Panel" }
            .Concat(new[] { "Official", "OfficialTest", "Custom" }.SelectMany(t => new[] { "new Selection/Panel/" + t + " Toggle",
                "set Selection:UpdateServerSelectionUI._toggle" + t + " @Selection/Panel/" + t + ":Toggle" }))
            .Concat(new[] { "active Selection true" }).ToArray();

        // J5: the server chosen in the selection panel and the custom HTTP auth reach the check; a server that does not
        // take the credentials, and a stopped server, give the failed check.
        [Fact]
        public void J5_ChosenServerAndAuthReachTheCheck_RefusedAuthAndStoppedServerFail()
        {
            // The server accepts only these credentials.
            int port = StartServer("-user albevex:secret");
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(Scene);
                run.Run(Selection);
                string output = Check(run, "set Update:UpdateServerSelection._httpAuthCustom._key \"albevex\"",
                    "set Update:UpdateServerSelection._httpAuthCustom._value \"secret\"", "call Selection:UpdateServerSelectionUI.Open",
                    "click Selection/Panel/Custom", "type Selection/Panel/Value " + port, "call Selection:UpdateServerSelectionUI.Close true");
                // Closing with true applies the choice and hides the panel.
                Assert.False(Player.Interpreter.Find("Selection/Panel").activeSelf);
                Assert.Contains("url: http://127.0.0.1:" + port + "/update?request=check&platform=win&version=1.0&content=", output);
                Assert.Equal("UPDATE_STATE_UPDATE_AVAILABLE", PopupText(run));

                output = Check(run, "set Update:UpdateServerSelection._httpAuthCustom._value \"wrong\"",
                    "call Selection:UpdateServerSelectionUI.Open", "call Selection:UpdateServerSelectionUI.Close true");
                // A wrong password is refused with HTTP 401, which gives the failed check.
                Assert.Equal(("UPDATE_STATE_CHECKDONEERROR", true), (PopupText(run), output.Contains("HTTP 401")));

                StopServer();
                // With the server stopped, the same check fails to connect.
                output = Check(run, "call Selection:UpdateServerSelectionUI.Open", "call Selection:UpdateServerSelectionUI.Close true");
                Assert.Equal(("UPDATE_STATE_CHECKDONEERROR", true), (PopupText(run), output.Contains("ConnectFailure")));
                Assert.DoesNotMatch(@"\[(Exception|Error)\]", run.Output);
            }
        }

        // The proxy preferences (toggles and fields, hooked when they awake) and the proxy popup that saves them.
        static readonly string[] Proxy = new[] { "new Proxy", "active Proxy false", "add Proxy ProxyPreferences", "add Proxy ApplicationProxyStore", "add Proxy ProxyPopup",
            "new Proxy/Panel", "set Proxy:ProxyPopup._panel @Proxy/Panel", "set Proxy:ProxyPopup._updateLogic @Update:UpdateLogic",
            "set Proxy:ProxyPopup._applicationProxyStore @Proxy:ApplicationProxyStore" }
            .Concat(new[] { "None", "System", "Custom" }.SelectMany(t => new[] { "new Proxy/Panel/" + t + " Toggle",
                "set Proxy:ProxyPreferences._toggle" + t + " @Proxy/Panel/" + t + ":Toggle" }))
            .Concat(new[] { "Username", "Password", "Address", "Port" }.SelectMany(f => new[] { "new Proxy/Panel/" + f + " InputField",
                "set Proxy:ProxyPreferences._input" + f + " @Proxy/Panel/" + f + ":InputField" }))
            .Concat(new[] { "active Proxy true" }).ToArray();

        static InputField Field(string name) { return Player.Interpreter.Find("Proxy/Panel/" + name).GetComponent<InputField>(); }

        static ApplicationProxy AppProxy { get { return SingletonCSharp<ApplicationProxy>.Instance; } }

        // J5/J2: in System mode the proxy is what Tools/GetSystemProxy.exe reports (http_proxy of the app's process):
        // shown in the preferences (address and port read-only) and given to requests; with none, no proxy.
        [Fact]
        public void J5_SystemProxyComesFromTheTool()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(Scene);
                run.Run(Proxy);
                // The tool reads http_proxy from the environment it inherits from this process.
                // The variable is set only around the click and always cleared, so no other test
                // sees it.
                Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.2:3128");
                try { run.Run("click Proxy/Panel/System"); }
                finally { Environment.SetEnvironmentVariable("http_proxy", null); }
                // In System mode the address field is shown but cannot be edited.
                Assert.Equal(("127.0.0.2", "3128", false), (Field("Address").text, Field("Port").text, Field("Address").interactable));
                Assert.Equal(new Uri("http://127.0.0.2:3128/"), ((WebProxy)AppProxy.Proxy).Address);

                run.Run("click Proxy/Panel/None", "click Proxy/Panel/System");
                Assert.Equal(("0.0.0.0", "0"), (Field("Address").text, Field("Port").text));
                Assert.Null(AppProxy.Proxy);
                Assert.DoesNotMatch(@"\[(Exception|Error)\]", run.Output);
            }
        }

        // J5: a custom proxy typed into the preferences and saved from the popup is the proxy requests get, and the next
        // start restores it; a change discarded in the popup is taken back.
        [Fact]
        public void J5_CustomProxyIsSavedRestoredAndDiscardedChangesAreTakenBack()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(Scene);
                run.Run(Proxy);
                run.Run("call Proxy:ProxyPopup.Show", "click Proxy/Panel/Custom",
                    "type Proxy/Panel/Address 127.0.0.3", "type Proxy/Panel/Port 8080",
                    "type Proxy/Panel/Username anna", "type Proxy/Panel/Password pw",
                    "call Proxy:ProxyPopup.Save");
                Assert.False(Player.Interpreter.Find("Proxy/Panel").activeSelf);
                WebProxy proxy = (WebProxy)AppProxy.Proxy;
                NetworkCredential credential = (NetworkCredential)proxy.Credentials;
                // Uri adds the trailing slash to an address without a path.
                Assert.Equal(("http://127.0.0.3:8080/", "anna", "pw"), (proxy.Address.ToString(), credential.UserName, credential.Password));

                // Switching to None takes effect before the popup is saved or discarded.
                run.Run("call Proxy:ProxyPopup.Show", "click Proxy/Panel/None");
                Assert.Null(AppProxy.Proxy);
                run.Run("call Proxy:ProxyPopup.Discard");
                // Discard brings back the saved mode and address.
                Assert.Equal(ApplicationProxy.ProxyMode.Custom, AppProxy.Mode);
                Assert.Equal(new Uri("http://127.0.0.3:8080/"), ((WebProxy)AppProxy.Proxy).Address);

                // A new run on the same persistent data path stands for the next start of the app.
                using (PlayerRun next = new PlayerRun(run.PersistentDataPath))
                {
                    next.Run(Scene);
                    next.Run(Proxy);
                    Assert.Equal(new Uri("http://127.0.0.3:8080/"), ((WebProxy)AppProxy.Proxy).Address);
                    // The fields are refilled from the saved preferences, including the
                    // credentials.
                    Assert.Equal(("127.0.0.3", "8080", "anna", "pw"), (Field("Address").text, Field("Port").text, Field("Username").text, Field("Password").text));
                    Assert.DoesNotMatch(@"\[(Exception|Error)\]", run.Output + next.Output);
                }
            }
        }
    }
}
