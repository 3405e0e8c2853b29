/*
 * TestSceneIDItem and TestChapter give the scene-management types concrete subclasses that the
 * tests can create by name through the Player. SceneBundleTests writes a temporary bundle folder,
 * made of a JSON manifest and one folder per bundle, and points an AssetBundleLoader at it over a
 * file URI. The J27 tests then drive loads frame by frame and check callbacks, events, result
 * codes and the active scene. The J26 tests use the SceneStack singleton directly and through
 * SceneStackInterface, SceneStackHelper and TestChapter. Each PlayerRun resets the singletons, so
 * SceneStack and AssetBundleManager start fresh in every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    using NordaVan.AssetBundles;
    using NordaVan.SceneManagement;

    // The app's concrete registration items and chapters are not among the given scripts: these stand for them.
    public class TestSceneIDItem : SceneIDRegistrationItem
    {
        /// <summary>
        /// Filled in by the Player's set commands in J26, which register "house" for the scene
        /// House.
        /// </summary>
        public string _id;
        public string _sceneName;
        public override string ID { get { return _id; } }
        public override string SceneName { get { return _sceneName; } }
    }

    /// <summary>
    /// The id is fixed to "garden" with default scene Garden, and ApplyStates records each call so
    /// the test can check when states are applied.
    /// </summary>
    public class TestChapter : Chapter
    {
        public readonly List<string> Applied = new List<string>();
        public override string SceneID { get { return "garden"; } }
        protected override SceneData GetDefaultSceneData() { return new SceneData { SceneID = "garden", SceneName = "Garden" }; }
        /// <summary>
        /// Always returns a non-null leave state, which is what makes "(left)" appear in the
        /// records.
        /// </summary>
        protected override SceneLeaveState GetLeaveState(SceneLeaveState state, SceneData data, SceneData next) { return new SceneLeaveState(); }
        protected override void ApplyStates(SceneStartState start, SceneLeaveState leave, SceneData data, SceneData old)
        {
            // Records "new<old", with "(left)" when the old data has a leave state and "-" when
            // there is no old data; for example "Garden<Garden(left)".
            Applied.Add(data.SceneName + "<" + (old != null ? old.SceneName + (old.LeaveState != null ? "(left)" : "") : "-"));
        }
    }

    // J27 (AssetBundleLoader and AssetBundleManager) and J26 (NordaVan.SceneManagement: SceneStack, SceneStackHelper, Chapter).
    public class SceneBundleTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a class instance for each test, so every test gets its own root, and
        /// Dispose deletes it.
        /// </summary>
        readonly string _root = Path.Combine(Path.GetTempPath(), "albevex-bundles-" + Guid.NewGuid().ToString("N"));

        // <root>/windows: the manifest "windows.json", bundle "textures" (info.txt), bundle "scene/house" (House.unity) depending on textures
        string MakeBundles()
        {
            string baseDir = Path.Combine(_root, "windows");
            Directory.CreateDirectory(Path.Combine(baseDir, "textures"));
            Directory.CreateDirectory(Path.Combine(baseDir, "scene", "house"));
            // scene/house lists textures as a dependency, so loading it loads textures too
            // (checked in J27_BundlesAreKept).
            File.WriteAllText(Path.Combine(baseDir, "windows.json"),
                "{\"bundles\":[{\"name\":\"scene/house\",\"dependencies\":[\"textures\"]},{\"name\":\"textures\"}]}");
            File.WriteAllText(Path.Combine(baseDir, "textures", "info.txt"), "hello");
            // An empty file is enough for the test, which expects a scene named House to become
            // active from it.
            File.WriteAllText(Path.Combine(baseDir, "scene", "house", "House.unity"), "");
            return baseDir;
        }

        public void Dispose()
        {
            try { Directory.Delete(_root, true); } catch (IOException) { }
        }

        /// <summary>
        /// The components argument lets a test leave out AssetBundleManager, which gives the -130
        /// case.
        /// </summary>
        static AssetBundleLoader Compose(PlayerRun run, string baseDir, string components = "AssetBundleLoader AssetBundleManager")
        {
            run.Run("new Bundles " + components,
                "set Bundles:AssetBundleLoader._assetBundlePathSet new AssetBundlePathSet",
                "set Bundles:AssetBundleLoader._assetBundlePathSet._uriBuilder.Protocol File",
                "set Bundles:AssetBundleLoader._assetBundlePathSet._uriBuilder.Path AbsolutePath",
                "set Bundles:AssetBundleLoader._assetBundlePathSet._uriBuilder._sPathAppendix \"" + baseDir + "\"");
            return run.Get<AssetBundleLoader>("Bundles");
        }

        [Fact]
        public void J27_LoaderLoadsManifestAssetAndSceneFromBundleFolderAndReportsMissingBundle()
        {
            using (PlayerRun run = new PlayerRun())
            {
                AssetBundleLoader loader = Compose(run, MakeBundles());
                List<string> events = new List<string>();
                // The listeners append to one list, so its order shows how the events interleave.
                loader.AssetLoaded.AddListener(r => events.Add("asset " + r.AssetName + " " + r.Code));
                loader.SceneLoaded.AddListener(r => events.Add("scene " + r.AssetName + " " + r.Code));
                loader.IsLoadingChanged.AddListener(b => events.Add("loading " + b));
                TextAsset text = null;
                // Codes start at 1 so that an untouched callback cannot pass for success (0).
                int sceneCode = 1;
                loader.LoadAsset<TextAsset>("textures", "info", r => text = r.Object as TextAsset);
                loader.LoadScene("scene/house", "House", false, r => sceneCode = r.Code);
                run.Run("frames 10");

                Assert.Equal("hello", text.text);
                Assert.Equal(0, sceneCode);
                Assert.Equal("House", SceneManager.GetActiveScene().name);
                // The asset event arrives while loading is still True, and the scene event only
                // after loading turns False.
                Assert.Equal(new[] { "loading True", "asset info 0", "loading False", "scene House 0" }, events); // done, then told
                Assert.StartsWith("file://", loader.URL);
                Assert.True(loader.IsInitialized);

                int missingCode = 1;
                // No bundle named "missing" exists in the folder, so opening its archive fails.
                loader.LoadAsset<TextAsset>("missing", "info", r => missingCode = r.Code);
                run.Run("frames 5");
                Assert.Equal(AssetBundleLoadOperation.CodeAssetBundleNotLoaded, missingCode);
                Assert.Contains("[Error] Unable to open archive file", run.Output);
                // The first four entries come from the loads above; this request adds entries 4 to
                // 6.
                Assert.Equal(new[] { "loading True", "loading False", "asset info -420" }, events.GetRange(4, 3));

                // A waiting request overtaken by an instant one in the same frame does not hold back the requests after them.
                loader.LoadAsset<TextAsset>("textures", "info", null);
                // The Instant request is served in the frame it is made, ahead of the textures
                // request that is still waiting.
                loader.LoadAsset<TextAsset>("scene/house", "House", null, AssetBundleLoader.Priority.Instant);
                run.Run("frames 10");
                int lastCode = 1;
                // lastCode reaching 0 shows that the queue moved on after the overtaken request.
                loader.LoadAsset<TextAsset>("textures", "info", r => lastCode = r.Code);
                run.Run("frames 10");
                Assert.Equal(0, lastCode);
            }
        }

        [Fact]
        public void J27_ErrorCodesForBadRequestsMissingAssetsScenesManifestAndManager()
        {
            // The folder is made once and used by three runs; the manifest is deleted between the
            // first run and the next two.
            string baseDir = MakeBundles();
            using (PlayerRun run = new PlayerRun())
            {
                AssetBundleLoader loader = Compose(run, baseDir);
                Dictionary<string, int> codes = new Dictionary<string, int>();
                // The test expects -100 for an empty bundle name.
                loader.LoadAsset<TextAsset>("", "info", r => codes["empty"] = r.Code);
                loader.LoadAsset<TextAsset>("textures", "nothing", r => codes["asset"] = r.Code);
                // The textures bundle holds no scene, so CodeSceneNotFound is returned and the
                // active scene stays Untitled.
                loader.LoadScene("textures", "House", false, r => codes["scene"] = r.Code);
                run.Run("frames 10");
                Assert.Equal(-100, codes["empty"]);
                Assert.Equal(AssetBundleLoadOperation.CodeAssetNotFound, codes["asset"]);
                Assert.Equal(AssetBundleLoadOperation.CodeSceneNotFound, codes["scene"]);
                Assert.Equal("Untitled", SceneManager.GetActiveScene().name);
            }
            File.Delete(Path.Combine(baseDir, "windows.json"));
            using (PlayerRun run = new PlayerRun())
            {
                int code = 1;
                // Without windows.json the loader cannot initialize, so the request fails with
                // -140.
                Compose(run, baseDir).LoadAsset<TextAsset>("textures", "info", r => code = r.Code);
                run.Run("frames 5");
                Assert.Equal(-140, code); // not initialized: no manifest
                Assert.False(run.Get<AssetBundleLoader>("Bundles").IsInitialized);
            }
            using (PlayerRun run = new PlayerRun())
            {
                int code = 1;
                Compose(run, baseDir, "AssetBundleLoader").LoadAsset<TextAsset>("textures", "info", r => code = r.Code);
                run.Run("frames 5");
                Assert.Equal(-130, code); // no AssetBundleManager
            }
        }

        [Fact]
        public void J27_BundlesAreKeptUntilClearedAndLoadAgainAfterClear()
        {
            using (PlayerRun run = new PlayerRun())
            {
                AssetBundleLoader loader = Compose(run, MakeBundles());
                List<UnityEngine.Object> loaded = new List<UnityEngine.Object>();
                // Loading from scene/house pulls in its dependency, but a scene is not an asset,
                // so the object returned is null.
                loader.LoadAsset<TextAsset>("scene/house", "House", r => loaded.Add(r.Object));
                run.Run("frames 10");
                AssetBundleManager manager = AssetBundleManager.Instance;
                Assert.True(manager.IsAssetBundleLoaded("textures") && manager.IsAssetBundleLoaded("scene/house")); // with its dependency
                Assert.Null(loaded[0]); // a scene is no asset
                // LoadAssetBundle returns the AssetBundle itself as the result object, named after
                // the bundle.
                loader.LoadAssetBundle("textures", r => loaded.Add(r.Object));
                run.Run("frames 5");
                Assert.Equal("textures", ((AssetBundle)loaded[1]).name);

                // ClearAll(true) resets initialization and unloads every bundle, so the next
                // request has to read the manifest and load again.
                loader.ClearAll(true);
                Assert.False(loader.IsInitialized);
                Assert.False(manager.IsAssetBundleLoaded("textures"));
                int code = 1;
                // The name includes its extension, and the test expects it to be found with code
                // 0.
                loader.LoadAsset<TextAsset>("textures", "info.txt", r => code = r.Code);
                run.Run("frames 10");
                Assert.Equal(0, code);
                Assert.DoesNotContain("[Error]", run.Output);
            }
        }

        [Fact]
        public void J26_StackPushPopLoadsScenesWithEventsAndHelperPushesByRegisteredId()
        {
            using (PlayerRun run = new PlayerRun())
            {
                List<string> events = new List<string>();
                // Recording the active scene inside the handler shows that all three events fire
                // before the new scene becomes active.
                SceneStack.Instance.SceneStackChanged += m => events.Add(m.Type + " " + (m.NewScene != null ? m.NewScene.SceneName : "-") + " " + SceneManager.GetActiveScene().name);
                // The registry item maps the id "house" to the scene House, and the interface
                // pushes by that id.
                run.Run("new Registry TestSceneIDItem",
                    "set Registry:TestSceneIDItem._id \"house\"",
                    "set Registry:TestSceneIDItem._sceneName \"House\"",
                    "add Registry SceneIDRegistration",
                    "new Nav NordaVan.SceneManagement.SceneStackInterface",
                    "call Nav:NordaVan.SceneManagement.SceneStackInterface.PushBySceneID \"house\"",
                    "frames 1");
                Assert.Equal("House", SceneManager.GetActiveScene().name);
                Assert.Equal(new[] { "PushPre House Untitled", "Push House Untitled", "PushPost House Untitled" }, events);

                SceneStack.Instance.Push(new SceneData { SceneID = "garden", SceneName = "Garden" });
                run.Run("frames 1");
                Assert.Equal("Garden", SceneManager.GetActiveScene().name);
                events.Clear();
                // A new Nav is created in the current scene before Pop is called through it.
                run.Run("new Nav NordaVan.SceneManagement.SceneStackInterface", "call Nav:NordaVan.SceneManagement.SceneStackInterface.Pop", "frames 1");
                Assert.Equal("House", SceneManager.GetActiveScene().name);
                // During the pop events Garden is still active; House becomes active afterwards.
                Assert.Equal(new[] { "PopPre House Garden", "Pop House Garden", "PopPost House Garden" }, events);
                Assert.Equal("house", SceneStack.Instance.CurrentSceneData.SceneID);
            }
        }

        [Fact]
        public void J26_StackRulesSameSceneOverrideUnknownIdAndClear()
        {
            using (PlayerRun run = new PlayerRun())
            {
                SceneStack stack = SceneStack.Instance;
                stack.Push(new SceneData { SceneID = "a", SceneName = "Room" });
                run.Run("frames 1");
                Scene room = SceneManager.GetActiveScene();
                // The scene name is the same and only the id differs, so the active Scene is the
                // very same one.
                stack.Push(new SceneData { SceneID = "b", SceneName = "Room" }); // same scene: not loaded again
                run.Run("frames 1");
                Assert.Equal(room, SceneManager.GetActiveScene());

                // Overriding on PushPre replaces the pushed data, so Cellar never loads; the
                // handler is removed right after, so later pushes are not redirected.
                Action<SceneStackModification> redirect = m => { if (m.Type == SceneStackModificationType.PushPre) m.SetOverrideScene(new SceneData { SceneID = "c", SceneName = "Hall" }); };
                stack.SceneStackChanged += redirect;
                stack.Push(new SceneData { SceneID = "x", SceneName = "Cellar" });
                stack.SceneStackChanged -= redirect;
                run.Run("frames 1");
                Assert.Equal("Hall", SceneManager.GetActiveScene().name);
                Assert.Equal("c", stack.CurrentSceneData.SceneID);

                // The unknown id only logs a warning, and the stack keeps its three entries a, b
                // and c.
                SceneStackHelper.PushBySceneID("unregistered");
                Assert.Contains("[Warning] [SceneStackHelper.PushBySceneDescription] invalid SceneID", run.Output);
                Assert.Equal(3, stack.Stack.Count);

                // Clear(true) keeps only the top entry.
                stack.Clear(true);
                Assert.Equal(new[] { "c" }, stack.Stack.ConvertAll(d => d.SceneID));
                // Popping the last entry leaves no current data, but the loaded scene remains
                // active.
                stack.Pop();
                run.Run("frames 1");
                Assert.Null(stack.CurrentSceneData);
                Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            }
        }

        [Fact]
        public void J26_ChapterPushesItsDefaultWhenEmptyElseAppliesStatesForItsId()
        {
            using (PlayerRun run = new PlayerRun())
            {
                // With an empty stack, the chapter pushes its default Garden scene.
                run.Run("new Chapter TestChapter", "frames 1");
                Assert.Equal("Garden", SceneManager.GetActiveScene().name); // empty stack: pushed its default scene

                // This second chapter finds its id already current, so it applies states with no
                // old data ("Garden<-").
                run.Run("new Chapter TestChapter");
                TestChapter chapter = run.Get<TestChapter>("Chapter");
                Assert.Equal(new[] { "Garden<-" }, chapter.Applied);
                SceneStack.Instance.Push(new SceneData { SceneID = "garden", SceneName = "Garden" });
                SceneStack.Instance.Push(new SceneData { SceneID = "other", SceneName = "Garden" });
                Assert.Equal(new[] { "Garden<-", "Garden<Garden(left)" }, chapter.Applied);
                // Returning to its entry in the same scene applies states again, this time with an
                // old entry that has no leave state.
                SceneStack.Instance.Pop(); // back to its entry in the same scene: applied again
                Assert.Equal(new[] { "Garden<-", "Garden<Garden(left)", "Garden<Garden" }, chapter.Applied);
            }
        }
    }
}
