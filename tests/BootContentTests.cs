/*
 * Checks boot, content registration and region selection by running the player through PlayerRun
 * with text command scripts ("new", "set", "listen", "frames" and so on), then asserting on the
 * logged output, the active scene and the resource and region singletons. AppContent gives each
 * run a private copy of the player data and server content and points the static
 * EngineHost.DataPath at it. Tests may delete or overwrite files in that copy without affecting
 * the shared ServerContent folder. Dispose puts the static data path and the thread's UI culture
 * back, because the region tests change the culture. The content-check test starts Player.exe as a
 * separate mono process, since it passes a command-line flag and expects the process to quit.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Albevex.Resource.Tier1;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    // 008 boot, content registry and regions: J3 (BootAction), J28 (ResourceManagerInterface), J8 (regions and their preference).
    public class BootContentTests : IDisposable
    {
        /// <summary>
        /// Resolved next to the test binaries. Tests copy it rather than edit it in place, because
        /// they delete and corrupt files.
        /// </summary>
        static readonly string ServerContent = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerContent");
        /// <summary>
        /// Captured in the constructor. xUnit builds a new instance for every test, so each test
        /// restores the culture it started with.
        /// </summary>
        readonly CultureInfo _culture = CultureInfo.CurrentUICulture;

        public void Dispose()
        {
            // Static state: without this reset, a later test could still read a previous run's
            // folder.
            EngineHost.DataPath = null;
            Thread.CurrentThread.CurrentUICulture = _culture;
        }


        // The app reads its content from "content" beside its executable: each run gets an app folder of its own holding
        // the update server's content.
        static string AppContent(PlayerRun run)
        {
            // Player_Data and content are created as siblings under one app folder, so a content
            // path resolved beside the data folder finds the copied server content.
            string app = Path.Combine(run.PersistentDataPath, "app");
            // Set before copying, because the copy's target is this path.
            EngineHost.DataPath = Path.Combine(app, "Player_Data");
            PlayerRun.CopyFolder(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Player_Data"), EngineHost.DataPath);
            PlayerRun.CopyFolder(ServerContent, Path.Combine(app, "content"));
            // The content path is returned so callers can delete or rewrite files in it before
            // running.
            return Path.Combine(app, "content");
        }

        // the languages of a content folder's localisation, loaded when the object is enabled
        static string[] Localisation(string folder)
        {
            // The object is switched off and on at the end so OnEnable runs again after the loader
            // and the OnEnable registration type are set. Without the toggle, the localisation
            // would not load.
            return new[]
            {
                "new Localisation/Json LocalisationLoaderLocalDirectoryJSON",
                "set Localisation/Json:LocalisationLoaderLocalDirectoryJSON._uriBuilder._sPathAppendix \"" + Path.Combine(folder, "localisation") + "\"",
                "add Localisation LocalisationLoaderManager",
                "set Localisation:LocalisationLoaderManager._loader [@Localisation/Json:LocalisationLoaderLocalDirectoryJSON]",
                "listen Localisation:LocalisationLoaderManager.LoadComplete Localisation:LocalisationLoaderManager.SetLoadResults",
                "set Localisation:LocalisationLoaderManager._registrationType OnEnable",
                "active Localisation false",
                "active Localisation true",
            };
        }

        [Fact]
        public void J3_BootLoadsTheStartScene()
        {
            using (PlayerRun run = new PlayerRun())
            {
                // One frame is enough for BootAction to load the start scene and remove its own
                // "Boot" object, which Find then returns as null.
                string output = run.Run("new Boot BootAction", "frames 1");
                Assert.Equal("start", SceneManager.GetActiveScene().name);
                Assert.Null(GameObject.Find("Boot"));
                Assert.DoesNotContain("[Exception]", output);
            }
        }

        // -contentcheck <dir>: the folder's localisation is loaded, every chapter JSON parsed, and content_report.txt lists the
        // files they refer to that are missing (language-dependent paths come from the localisation) and the files nothing refers to.
        [Fact]
        public void J3_ContentCheckLoadsLocalisationWritesTheReportAndQuits()
        {
            using (PlayerRun run = new PlayerRun())
            {
                // The content is copied, then one referenced gallery image is deleted and an
                // unreferenced image is added. This gives both report sections a known entry.
                string content = Path.Combine(run.PersistentDataPath, "check");
                PlayerRun.CopyFolder(ServerContent, content);
                File.Delete(Path.Combine(content, "gallery", "battery_1.png"));
                File.WriteAllText(Path.Combine(content, "images", "unused.png"), "");
                string script = Path.Combine(run.PersistentDataPath, "boot.txt");
                // The registration-type line and the active toggles are filtered out, so the
                // localisation does not load on enable. The BootAction gets the loader and manager
                // injected instead. The folder given here is "unset", so the languages in the
                // report must come through the -contentcheck folder.
                File.WriteAllLines(script, Localisation("unset").Where(l => !l.Contains("_registrationType") && !l.StartsWith("active")).Concat(new[]
                {
                    "new Boot BootAction",
                    "set Boot:BootAction._loader @Localisation/Json:LocalisationLoaderLocalDirectoryJSON",
                    "set Boot:BootAction._localisationLoaderManager @Localisation:LocalisationLoaderManager",
                    "frames 5",
                    "new AfterQuit",
                    "dump",
                }));

                ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Player.exe")
                    + "\" \"" + script + "\" -contentcheck \"" + content + "\"")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                };
                // Directs the player's persistent data path to this run's folder, where
                // content_report.txt is later read.
                info.EnvironmentVariables["UNITY_PERSISTENT_DATA_PATH"] = run.PersistentDataPath;
                string output;
                using (Process process = Process.Start(info))
                {
                    // Standard output is read to the end before waiting, so a full pipe buffer
                    // cannot stall the child. The wait is capped at 60 seconds and must report
                    // that the process exited.
                    output = process.StandardOutput.ReadToEnd();
                    Assert.True(process.WaitForExit(60000));
                }

                Assert.Contains("[Log] [ResourceManager.DebugCheckFoUnusedFiles] done", output);
                Assert.DoesNotContain("AfterQuit", output);
                string report = File.ReadAllText(Path.Combine(run.PersistentDataPath, "content_report.txt"));
                // Each of the six chapter JSONs must be reported as loaded, using its full path in
                // the check folder.
                foreach (string json in new[] { "main", "24h", "tier1", "tier2", "moduleconfigurator", "batteryconfigurator" })
                    Assert.Contains("Loading " + content + "/chapter_" + json + ".json success", report);
                // The deleted image is listed once per language that refers to it, with its
                // localisation key. The block ends with a blank line.
                Assert.Contains("Missing files referenced in chapter_tier1.json:\ngallery/battery_1.png [GALLERY_BATTERY_1_PATH in de]\n"
                    + "gallery/battery_1.png [GALLERY_BATTERY_1_PATH in en]\n\n", report);
                // 49 is the length of the header including its newline. The rest is split into
                // lines, with empties dropped and the remainder sorted, so report order does not
                // matter. regions.json is listed because no chapter JSON refers to it.
                string unreferenced = report.Substring(report.IndexOf("Files in content folder not referenced in Jsons:\n") + 49);
                Assert.Equal(new[] { "images/unused.png", "regions.json" }, unreferenced.Split('\n').Where(l => l.Length > 0).OrderBy(l => l));
            }
        }

        // As the app's start scene: the content registered and verified on Start; the outcome switches on one of two objects.
        static readonly string[] Registry =
        {
            "new Success", "active Success false", "new Fail", "active Fail false",
            "new Content ResourceManagerInterface OnUnityMethodEvent",
            "listen Content:ResourceManagerInterface.VerifySuccess Success.SetActive true",
            "listen Content:ResourceManagerInterface.VerifyFail Fail.SetActive true",
            "listen Content:OnUnityMethodEvent._onStart Content:ResourceManagerInterface.AddResources",
            "listen Content:OnUnityMethodEvent._onStart Content:ResourceManagerInterface.Verify",
        };

        static bool Succeeded()
        {
            // Exactly one of Success and Fail must be active. Both active or both inactive fails
            // here, so Verify must have raised exactly one of its outcome events.
            Assert.NotEqual(Interpreter.Find("Success").activeSelf, Interpreter.Find("Fail").activeSelf);
            return Interpreter.Find("Success").activeSelf;
        }

        [Fact]
        public void J28_ChapterJsonsAreRegisteredParsedAndVerified()
        {
            using (PlayerRun run = new PlayerRun())
            {
                string content = AppContent(run);
                // The Registry listens AddResources and then Verify to _onStart, in that order.
                // Twelve frames give the chapters time to load before the assertions.
                string output = run.Run(Localisation(content).Concat(Registry).Concat(new[] { "frames 12" }).ToArray());

                Assert.True(Succeeded());
                // In the verify log, "[x]" marks a resource that verified and "[ ]" one that did
                // not.
                Assert.Contains("[x] [ROMain] id: ROMain\n", output);
                Assert.Contains("[x] [ROProductTier1] id: gallery/battery_1.png\n", output);
                Assert.DoesNotContain("[ ]", output);
                Assert.DoesNotContain("[Warning]", output);
                // Beyond verification, the parsed chapter is fetched by its source id, and
                // individual fields are checked to confirm the JSON was actually deserialised.
                ROProductTier1 tier1 = ResourceManager.Instance.GetSource<ROProductTier1>("ChapterProductTier1");
                Assert.Equal(ArgumentAction.Scene, tier1.GetProduct("BatteryMain").Arguments[1].Action);
                Assert.Equal(EProductType.Carport, tier1.GetProduct("Additional").CarrouselItems[1].Type);
                Assert.Equal(EGalleryType.Image, tier1.GetGallery("galleryModule").Items[0].Type);
            }
        }

        // A missing optional file only warns; a missing or unparseable chapter JSON fails, unless verification is ignored.
        [Fact]
        public void J28_OptionalGapsWarnRequiredGapsFailUnlessIgnored()
        {
            using (PlayerRun run = new PlayerRun())
            {
                string content = AppContent(run);
                // Deleting an optional gallery image still lets verification succeed. Only a
                // warning naming the image, its language and NotFound is expected.
                File.Delete(Path.Combine(content, "gallery", "module_1.png"));
                string output = run.Run(Localisation(content).Concat(Registry).Concat(new[] { "frames 12" }).ToArray());
                Assert.True(Succeeded());
                Assert.Contains("[Warning] [ResourceManagerInterface.Verify]\n[ ] [ROProductTier1] id: gallery/module_1.png languageID: de "
                    + "type: ExternalReference importance: Optional result: NotFound\n", output);
            }

            // Each pass uses a fresh run without localisation. A missing chapter gives NotFound,
            // an unparseable one gives InternalError, and an untouched chapter such as Tier2 still
            // verifies. With ignore true, Success shows and a "Verification failed" warning is
            // logged; with false, Fail shows and that warning is absent.
            foreach (bool ignore in new[] { false, true })
                using (PlayerRun run = new PlayerRun())
                {
                    string content = AppContent(run);
                    File.Delete(Path.Combine(content, "chapter_main.json"));
                    File.WriteAllText(Path.Combine(content, "chapter_24h.json"), "{ broken");
                    string output = run.Run(Registry.Concat(new[] { "set Content:ResourceManagerInterface._ignoreVerification " + ignore, "frames 12" }).ToArray());
                    Assert.Equal(ignore, Succeeded());
                    Assert.Contains("[ ] [null] id: chapter_main.json languageID: null type: Source importance: Required result: NotFound\n", output);
                    Assert.Contains("[ ] [null] id: chapter_24h.json languageID: null type: Source importance: Required result: InternalError\n", output);
                    Assert.Contains("[x] [ROProductTier2] id: ROProductTier2\n", output);
                    Assert.Equal(ignore, output.Contains("[Warning] [ResourceManagerInterface.Verify] Verification failed"));
                }
        }

        // As the app's start scene: the regions read from the content on Start, then the region preference restores the stored
        // region or maps the OS culture to one.
        static readonly string[] Regions =
        {
            "new Regions RegionsLoader RegionManagerInterface OnUnityMethodEvent",
            "set Regions:RegionsLoader._regionOnFail._id \"xx\"",
            "listen Regions:OnUnityMethodEvent._onStart Regions:RegionsLoader.LoadFromResource regions.json",
            "new Prefs/Region PreferenceSettingRegion RegionSet OnUnityMethodEvent",
            "set Prefs/Region:PreferenceSettingRegion._regionSet @Prefs/Region:RegionSet",
            "set Prefs/Region:RegionSet._preferredLanguages [\"\"]",
            "listen Prefs/Region:OnUnityMethodEvent._onStart Prefs/Region:PreferenceSettingRegion.Initialize",
            "frames 1",
        };

        [Fact]
        public void J8_RegionsReadCultureMappedChoiceStoredAndRestored()
        {
            // Set before the run so the region preference maps de-DE. Dispose restores the
            // previous culture.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
            using (PlayerRun run = new PlayerRun())
            {
                // The returned path is not needed here; only the copy and the data path matter.
                AppContent(run);
                string output = run.Run(Regions);
                // Both regions come from regions.json, in file order. The de-DE culture selects
                // "de".
                Assert.Equal(new[] { "de:Deutschland", "at:Österreich" }, RegionManager.Instance.Regions.Select(r => r.ID + ":" + r.Name));
                Assert.Equal("de", RegionManager.Instance.Region.ID);

                // SetRegion stores the choice. The second PlayerRun reuses the same persistent
                // data path, so it must restore "at" even though the culture still maps to "de".
                run.Run("call Regions:RegionManagerInterface.SetRegion at");
                using (PlayerRun next = new PlayerRun(run.PersistentDataPath))
                {
                    AppContent(next);
                    // Output from both runs is concatenated, so the warning and exception checks
                    // cover both.
                    output += next.Run(Regions);
                    Assert.Equal("at", RegionManager.Instance.Region.ID);
                    Assert.DoesNotContain("[Warning] [Region", output);
                    Assert.DoesNotContain("[Exception]", output);
                }
            }
        }

        // en-US maps to "us", which the content has no region for: the first region is taken; with a later preferred
        // language that has a region, that one. Without a regions file the loader's fallback region is the only one.
        [Fact]
        public void J8_UnknownCultureTakesTheFirstRegionMissingFileTheFallback()
        {
            // en-US maps to "us", which has no region. The warning names "us" and the first
            // region, "de", is taken.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
            using (PlayerRun run = new PlayerRun())
            {
                AppContent(run);
                string output = run.Run(Regions);
                Assert.Contains("[Warning] [RegionSet.SetPreferredRegion] Region not found, using first available. id: us", output);
                Assert.Equal("de", RegionManager.Instance.Region.ID);

                // "fr" has no region and "at" does, so the preferred list skips to "at".
                run.Run("set Prefs/Region:RegionSet._preferredLanguages [\"fr\"; \"at\"]", "call Prefs/Region:RegionSet.SetPreferredRegion false");
                Assert.Equal("at", RegionManager.Instance.Region.ID);
            }

            using (PlayerRun run = new PlayerRun())
            {
                // Without regions.json, the loader's _regionOnFail ("xx", set in the Regions
                // script) becomes the only region and is selected.
                File.Delete(Path.Combine(AppContent(run), "regions.json"));
                run.Run(Regions);
                Assert.Equal(new[] { "xx" }, RegionManager.Instance.Regions.Select(r => r.ID));
                Assert.Equal("xx", RegionManager.Instance.Region.ID);
            }
        }
    }
}
