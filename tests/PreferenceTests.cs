/*
 * These tests rebuild the app's start-scene preference setup in the Player through PlayerRun, make
 * the user's choices, and check what a second PlayerRun restores when it reuses the first one's
 * persistent data folder, as the app's next start would. PlayerRun clears the singletons, so
 * restored values can only come from storage. The PlayerPrefs keys are read directly, so the
 * constants must match the names the preference settings store under. The -clean case runs
 * Player.exe as a separate process under mono, because the clean ends by quitting. Several tests
 * also require that no "[Exception]" line was printed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using NordaVan.TCore.TCamera;
using NordaVan.TCore.TCamera.TCameraOrbit;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCoreContent.TUtilities.TLocalisation;
using UnityEngine;
using Xunit;

namespace Tests
{
    // 002 preferences and setup: J1 (the app's GPU check), J9 (preferences stored, restored and cleared).
    public class PreferenceTests
    {
        /// <summary>
        /// PlayerPrefs keys read by the assertions: the stored camera zoom, the language, the
        /// quality level and the build hash.
        /// </summary>
        const string CameraZoomKey = "dorroZoCameraZoom_M_Cam";
        const string LanguageKey = "dorroZoLocalisationLanguageSet";
        const string QualityKey = "UnityGraphicsQuality";
        const string HashKey = "dorroZoApplicationHash";

        // As the app's start scene holds them: the languages loaded from Resources (de, en), an orbit camera, and the
        // preference objects, which on Start check -clean and a new build, then initialise the settings.
        static readonly string[] Scene =
        {
            "new Localisation LocalisationLoaderResourcesJSON LocalisationLoaderManager",
            "set Localisation:LocalisationLoaderManager._loader [@Localisation:LocalisationLoaderResourcesJSON]",
            "set Localisation:LocalisationLoaderManager._registrationType Start",
            "listen Localisation:LocalisationLoaderManager.LoadComplete Localisation:LocalisationLoaderManager.SetLoadResults",
            "new Cam Camera CameraOrbit",
            "new Prefs PreferenceManagerInterface OnUnityMethodEvent",
            "set Prefs:PreferenceManagerInterface._newBuildClearFlags PlayerPrefs",
            "new Prefs/Graphics PreferenceSettingGraphics",
            "new Prefs/Language PreferenceSettingLocalisation LocalisationLanguageSet",
            "set Prefs/Language:PreferenceSettingLocalisation._localisationLanguageSet @Prefs/Language:LocalisationLanguageSet",
            "set Prefs/Language:LocalisationLanguageSet._preferredLanguages [\"de\"]",
            "new Prefs/Cameras PreferenceSettingCameras",
            "set Prefs/Cameras:PreferenceSettingCameras._cameraControllers [@Cam:CameraOrbit]",
            "listen Prefs:OnUnityMethodEvent._onStart Prefs:PreferenceManagerInterface.CheckCommandLineClear true",
            "listen Prefs:OnUnityMethodEvent._onStart Prefs:PreferenceManagerInterface.CheckNewAppBuild",
            "listen Prefs:OnUnityMethodEvent._onStart Prefs/Graphics:PreferenceSettingGraphics.Initialize",
            "listen Prefs:OnUnityMethodEvent._onStart Prefs/Language:PreferenceSettingLocalisation.Initialize",
            "listen Prefs:OnUnityMethodEvent._onStart Prefs/Cameras:PreferenceSettingCameras.Initialize",
            "frames 2",
        };

        // The user's choices: camera sensitivities, a language, a quality level; the camera values are stored after 1 s.
        static void Choose(PlayerRun run)
        {
            // These are the orbit camera's own values, on the same CameraOrbit that Scene hands to
            // PreferenceSettingCameras.
            CameraInputSensitivity mouse = run.Get<CameraOrbit>("Cam").InputSensitivityProfileMouse;
            mouse.ZoomModify = 1.5f;
            mouse.PanModify = 0.5f;
            LocalisationManager.Instance.SetLanguage("en", false);
            GraphicsHelper.SetQualityLevel(2);
            // Waiting 1.1 s gets past the 1 s store delay; J9_DelayedStore shows that the value is
            // still unstored after 0.5 s.
            run.Run("wait 1.1");
        }

        // On an Intel device the check lists the display devices the tool finds; when it finds none, the engine's device stands in.
        [Fact]
        public void J1_GpuCheckRunsTheToolAndFallsBackToTheEnginesDevice()
        {
            using (PlayerRun run = new PlayerRun())
            {
                // An Intel engine device is the case in which the check runs the tool at all.
                Environment.SetEnvironmentVariable("UNITY_GRAPHICS_DEVICE_NAME", "Intel(R) UHD Graphics 630");
                // ToolTests.PciDevices builds the tool's device data under this run's folder, so
                // it is deleted with the run; the expected log shows that it holds one NVidia
                // device.
                Environment.SetEnvironmentVariable("WMI_PCI_DEVICES", ToolTests.PciDevices(Path.Combine(run.PersistentDataPath, "pci")));
                try
                {
                    string output = run.Run("new Setup CheckIntegratedDedicatedGPUs", "frames 1");
                    // The integrated Intel device is listed as active and the NVidia one as
                    // inactive.
                    Assert.Contains("[Log] Device list:\nName:  Intel(R) UHD Graphics 630 Active: True Vendor: Intel\n"
                        + "Name:  nvidia (0x10de:0x1c8d) Active: False Vendor: NVidia\n", output);

                    // Pointing the variable at the run's folder leaves the tool with no devices,
                    // so GraphicsDeviceInfo falls back to the engine's single device.
                    Environment.SetEnvironmentVariable("WMI_PCI_DEVICES", run.PersistentDataPath);
                    GraphicsHelper.GraphicsHelperGraphicDeviceInfo device = Assert.Single(GraphicsHelper.GraphicsDeviceInfo());
                    // Trim is needed because the description carries padding, which the log's
                    // double space after "Name:" also shows.
                    Assert.Equal(("Intel(R) UHD Graphics 630", true), (device._sDescription.Trim(), device._bActive));
                }
                finally
                {
                    // Cleared in finally so that later tests in the same process do not see the
                    // Intel device or the tool's folder.
                    Environment.SetEnvironmentVariable("UNITY_GRAPHICS_DEVICE_NAME", null);
                    Environment.SetEnvironmentVariable("WMI_PCI_DEVICES", null);
                }
            }
        }

        /// <summary>
        /// The first run stores the choices, and a second run on the same folder restores them;
        /// clearing then removes the settings but not the build hash.
        /// </summary>
        [Fact]
        public void J9_PreferencesAreStoredRestoredInANewRunAndCleared()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(Scene);
                Choose(run);

                // Same folder but new singletons, so every value checked below must come back from
                // what the first run stored.
                using (PlayerRun next = new PlayerRun(run.PersistentDataPath))
                {
                    next.Run(Scene);
                    CameraInputSensitivity mouse = next.Get<CameraOrbit>("Cam").InputSensitivityProfileMouse;
                    // The single PanModify of 0.5 is read back as both PanXModify and PanYModify.
                    Assert.Equal((1.5f, 0.5f, 0.5f), (mouse.ZoomModify, mouse.PanXModify, mouse.PanYModify));
                    Assert.Equal("en", LocalisationManager.Instance.Language.ID);
                    Assert.Equal(2, QualitySettings.GetQualityLevel());
                    // The build hash matches and there is no -clean argument, so no global clear
                    // takes place.
                    Assert.DoesNotContain("[PreferenceManager.GlobalClear]", next.Output);

                    next.Run("call Prefs:PreferenceManagerInterface.ClearPreferences");
                    Assert.Equal((false, false, false, true),
                        (PlayerPrefs.HasKey(CameraZoomKey), PlayerPrefs.HasKey(LanguageKey), PlayerPrefs.HasKey(QualityKey), PlayerPrefs.HasKey(HashKey)));
                    Assert.DoesNotContain("[Exception]", run.Output + next.Output);
                }
            }
        }

        // Camera values are stored only after the delay; a language restored before the languages load is asked for and
        // becomes current when they arrive; a stored hash of another build clears PlayerPrefs (the scene's new-build flags)
        // before the settings load, and the new hash is kept.
        [Fact]
        public void J9_DelayedStoreLanguageRestoredBeforeLoadingAndNewBuildClear()
        {
            // Three runs share one folder: the first stores values, the second restores before the
            // languages exist, and the third starts with a foreign build hash.
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(Scene);
                run.Get<CameraOrbit>("Cam").InputSensitivityProfileMouse.ZoomModify = 1.5f;
                // After 0.5 s the delay has not run out, so the key is still absent; the further
                // 0.6 s brings the total to 1.1 s.
                run.Run("wait 0.5");
                Assert.False(PlayerPrefs.HasKey(CameraZoomKey));
                run.Run("wait 0.6");
                Assert.Equal(1.5f, PlayerPrefs.GetFloat(CameraZoomKey));
                LocalisationManager.Instance.SetLanguage("en", false);

                using (PlayerRun next = new PlayerRun(run.PersistentDataPath))
                {
                    // Registration None keeps the loader from loading on Start, so the language
                    // setting is restored while no languages are loaded.
                    next.Run(Scene.Select(line => line.Replace("_registrationType Start", "_registrationType None")).ToArray());
                    // The stored "en" has only been requested so far; nothing is current until the
                    // languages arrive.
                    Assert.Null(LocalisationManager.Instance.Language);
                    next.Run("call Localisation:LocalisationLoaderManager.Load", "frames 1");
                    Assert.Equal("en", LocalisationManager.Instance.Language.ID);

                    // 9 stands for another build's hash, so the third run treats itself as a new
                    // build.
                    PlayerPrefs.SetInt(HashKey, 9);
                    using (PlayerRun newBuild = new PlayerRun(run.PersistentDataPath))
                    {
                        string output = newBuild.Run(Scene);
                        // The clear lists PlayerPrefs, which is the one flag Scene sets in
                        // _newBuildClearFlags.
                        Assert.Contains("[Warning] [PreferenceManager.GlobalClear]\nPlayerPrefs", output);
                        // After the clear every setting is at its default: zoom 1, the preferred
                        // language "de", and the hash now holds 10000001, the value the test
                        // expects this build to keep.
                        Assert.Equal((1f, "de", 10000001), (newBuild.Get<CameraOrbit>("Cam").InputSensitivityProfileMouse.ZoomModify,
                            LocalisationManager.Instance.Language.ID, PlayerPrefs.GetInt(HashKey)));
                        Assert.DoesNotContain("[Exception]", run.Output + next.Output + newBuild.Output);
                    }
                }
            }
        }

        // -clean on the app's command line clears PlayerPrefs, the download cache and the modules, then quits.
        [Fact]
        public void J9_CleanArgumentClearsEverythingAndQuits()
        {
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(Scene);
                Choose(run);
                // The script holds the scene followed by a marker object and a dump; Player.exe is
                // given it together with -clean.
                string script = Path.Combine(run.PersistentDataPath, "clean.txt");
                File.WriteAllLines(script, Scene);
                // If the quit happens during the scene's frames, these lines never run, which the
                // AfterQuit check relies on.
                File.AppendAllText(script, "new AfterQuit\ndump\n");

                // Player.exe is taken from the test's own base directory and started under mono
                // with the script path and -clean as arguments.
                ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Player.exe")
                    + "\" \"" + script + "\" -clean")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                };
                // The child process works on this run's folder, so it clears what Choose stored.
                info.EnvironmentVariables["UNITY_PERSISTENT_DATA_PATH"] = run.PersistentDataPath;
                string output;
                using (Process process = Process.Start(info))
                {
                    // Reading all of the output before waiting keeps the child from blocking on a
                    // full pipe; the wait is bounded at 60 s.
                    output = process.StandardOutput.ReadToEnd();
                    Assert.True(process.WaitForExit(60000));
                }

                // The clear reports its parts in this order: PlayerPrefs, the download cache, then
                // the modules.
                Assert.Contains("[Warning] [PreferenceManager.GlobalClear]\nPlayerPrefs\nDownloadCache: Success\nModules", output);
                Assert.DoesNotContain("AfterQuit", output);
                Assert.DoesNotContain("[Exception]", output);
                // A new run reads the folder after the child's clear, so none of the choices
                // remain.
                using (PlayerRun next = new PlayerRun(run.PersistentDataPath))
                {
                    Assert.Equal((false, false, false), (PlayerPrefs.HasKey(CameraZoomKey), PlayerPrefs.HasKey(LanguageKey), PlayerPrefs.HasKey(QualityKey)));
                }
            }
        }
    }
}
