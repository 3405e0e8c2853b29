/*
 * Drives the app's scene-stack navigation, its main and product chapters and its gallery through
 * PlayerRun command scripts, then checks the active scene, the SceneStack contents, UI labels and
 * the links written to the console. Each scene script is a static string array composed by Lines
 * and Set from plain command lines, and Gallery is shared by MainScene and ProductScene so both
 * chapters get the same overlay. The constructor gives every test a fresh temporary app folder and
 * redirects Console.Out, and Dispose restores both. Tests run their scripts in a fixed order:
 * content and bundles are copied first, then the start scene, then navigation, then the chapter
 * scene that reads what navigation put on the stack.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NordaVan.TCore.TUtilities;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // J26 (the app's global scene stack), J32 (main and product chapters), J31 (gallery). Each test has an app folder of
    // its own (Player_Data beside content/, the update server's content); links opened print "[OpenURL] …" on the console.
    public class ChapterTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" format (32 hex digits, no dashes) gives each test instance its own
        /// folder, so one test's edited content/ and Player_Data copies are not seen by another.
        /// </summary>
        readonly string _app = Path.Combine(Path.GetTempPath(), "albevex-chapters-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The writer that was current when the instance was built, captured before the constructor
        /// swaps in _opened, so Dispose can put it back.
        /// </summary>
        readonly TextWriter _console = Console.Out;
        /// <summary>
        /// Receives everything written to Console.Out during the test, including the "[OpenURL] …"
        /// lines that the link assertions read with ToString().
        /// </summary>
        readonly StringWriter _opened = new StringWriter();

        public ChapterTests()
        {
            // Set before any scene runs, because the start scene's localisation loader resolves
            // "../content/localisation" against DataPath: from _app/Player_Data that gives
            // _app/content/localisation, the folder CopyContent fills.
            EngineHost.DataPath = Path.Combine(_app, "Player_Data");
            // From here on Console output goes to _opened instead of the test runner's console.
            Console.SetOut(_opened);
        }

        public void Dispose()
        {
            // Restored before cleanup so output written after this test goes to the original
            // writer again.
            Console.SetOut(_console);
            // Cleared so a later test that never sets DataPath does not resolve paths into this
            // deleted folder.
            EngineHost.DataPath = null;
            // Recursive delete. An IOException, such as one from a file still in use, is swallowed
            // so cleanup cannot fail the test; the folder is then left behind.
            try { Directory.Delete(_app, true); } catch (IOException) { }
        }

        /// <summary>
        /// Maps a path relative to the content folder, e.g. Content("images/warranty_en.png") gives
        /// _app/content/images/warranty_en.png; the file need not exist yet.
        /// </summary>
        string Content(string file) { return Path.Combine(_app, "content", file); }

        void CopyContent()
        {
            // Copies ServerContent from the test binaries' folder to _app/content, where both
            // Content() and the localisation path point; tests that edit chapter JSON or
            // localisation call it first and then change only their own copies.
            PlayerRun.CopyFolder(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerContent"), Path.Combine(_app, "content"));
        }

        // The asset bundles shipped with the app (Player_Data/StreamingAssets/AssetBundles/Windows) in the app folder, and the
        // loader that reads them as the app's scenes compose it; returns the bundles' folder.
        string ShippedBundles()
        {
            // Copied into this test's own Player_Data so a test may rewrite Windows.json or add
            // bundle folders without touching the build output.
            PlayerRun.CopyFolder(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Player_Data", "StreamingAssets"),
                Path.Combine(_app, "Player_Data", "StreamingAssets"));
            // The same folder the BundleLoader script's path set builds from StreamingAssetsPath
            // plus "AssetBundles/Windows".
            return Path.Combine(_app, "Player_Data", "StreamingAssets", "AssetBundles", "Windows");
        }

        /// <summary>
        /// Builds the bundle manager and its path set; J26 and the tier-1 test run it before any
        /// navigation that needs a scene or prefab from a bundle.
        /// </summary>
        static readonly string[] BundleLoader = Lines(new[] { "new Bundles AssetBundleLoader AssetBundleManager",
            "set Bundles:AssetBundleLoader._assetBundlePathSet new AssetBundlePathSet" },
            Set("Bundles:AssetBundleLoader._assetBundlePathSet._uriBuilder", "Protocol File", "Path StreamingAssetsPath", "_sPathAppendix \"AssetBundles/Windows\""));

        /// <summary>
        /// Prefixes each assignment with "set target."; e.g. Set("A:B", "x 1", "y 2") yields "set
        /// A:B.x 1" then "set A:B.y 2", keeping the given order.
        /// </summary>
        static IEnumerable<string> Set(string target, params string[] assignments) { return assignments.Select(a => "set " + target + "." + a); }

        /// <summary>
        /// Joins the parts in order into one array. Order matters because later lines refer to
        /// objects and components that earlier "new" and "add" lines create.
        /// </summary>
        static string[] Lines(params IEnumerable<string>[] parts) { return parts.SelectMany(p => p).ToArray(); }

        // As the start scene: the languages of content/localisation loaded and the chapter JSONs registered and read.
        static readonly string[] StartScene = Lines(
            new[] { "new Start/Languages LocalisationLoaderLocalDirectoryJSON", "add Start LocalisationLoaderManager", "add Start ResourceManagerInterface" },
            Set("Start/Languages:LocalisationLoaderLocalDirectoryJSON._uriBuilder", "_path DataPath", "_sPathAppendix \"../content/localisation\""),
            Set("Start:LocalisationLoaderManager", "_loader [@Start/Languages:LocalisationLoaderLocalDirectoryJSON]", "_registrationType Start"),
            new[] { "listen Start:LocalisationLoaderManager.LoadComplete Start:LocalisationLoaderManager.SetLoadResults",
                "call Start:ResourceManagerInterface.AddResources", "call Start:ResourceManagerInterface.Verify", "frames 3" });

        // The gallery overlay of the chapter scenes: title, image, video (with its fading control bar), link button, side
        // buttons between two spacers, swipes on the panel wired to next/previous.
        const string G = "Canvas/Gallery/Panel";
        /// <summary>
        /// The Prefabs root is deactivated right after the side-button prefab is built, and the
        /// panel is deactivated as the last step, so the gallery starts hidden until a chapter
        /// opens it. The observer's left move is wired to the next element and its right move to
        /// the previous one, which J31's swipes rely on.
        /// </summary>
        static readonly string[] Gallery = Lines(
            new[] { "new Prefabs/Side Image Button GallerySideButton", "new Prefabs/Side/Label Text", "active Prefabs false",
                "listen Prefabs/Side:Button.onClick Prefabs/Side:GallerySideButton.HandleButtonClicked",
                "new Canvas Canvas CanvasScaler GraphicRaycaster", "new Canvas/Gallery GalleryManager", "new " + G + " Image PointerDragObserver",
                "new " + G + "/Title Text", "new " + G + "/Image Image", "new " + G + "/Link Image Button", "new " + G + "/Video Image VideoPlayer CanvasGroup FadeControlBar",
                "new " + G + "/Sides HorizontalLayoutGroup", "new " + G + "/Sides/Left", "new " + G + "/Sides/Right" },
            Set("Prefabs/Side:GallerySideButton", "_txtTitle @Prefabs/Side/Label:Text", "_btn @Prefabs/Side:Button"),
            new[] { "set " + G + ":RectTransform.sizeDelta 800,600", "set " + G + "/Image:RectTransform.sizeDelta 400,300",
                "set " + G + "/Link:RectTransform.anchoredPosition 300,250", "set " + G + "/Title:RectTransform.anchoredPosition 0,250",
                "set " + G + "/Sides:RectTransform.anchoredPosition 0,-250", "set " + G + "/Sides:RectTransform.sizeDelta 400,40",
                "set " + G + "/Video:FadeControlBar._canvasGroup @" + G + "/Video:CanvasGroup" },
            Set("Canvas/Gallery:GalleryManager", "_prefabButton @Prefabs/Side", "_panelGallery @" + G, "_buttonContainer @" + G + "/Sides",
                "_txtElementTitle @" + G + "/Title:Text", "_imagePanel @" + G + "/Image:Image", "_videoPanel @" + G + "/Video",
                "_videoPlayer @" + G + "/Video:VideoPlayer", "_fadeControlVideoPlayer @" + G + "/Video:FadeControlBar", "_btnLink @" + G + "/Link:Button",
                "_pointerDragScript @" + G + ":PointerDragObserver", "_sideListSpacer [@" + G + "/Sides/Left; @" + G + "/Sides/Right]"),
            new[] { "listen " + G + ":PointerDragObserver.OnMovedLeft Canvas/Gallery:GalleryManager.OnNextElement",
                "listen " + G + ":PointerDragObserver.OnMovedRight Canvas/Gallery:GalleryManager.OnPreviousElement", "active " + G + " false" });

        // The main chapter: its three images and the gallery.
        static readonly string[] MainScene = Lines(Gallery,
            new[] { "new Main ChapterMainResources", "new Main/Warranty Image", "new Main/MadeInGermany Image", "new Main/GreenEnergy Image" },
            Set("Main:ChapterMainResources", "_imgWarranty @Main/Warranty:Image", "_imgMadeInGermany @Main/MadeInGermany:Image",
                "_imgGreenEnergy @Main/GreenEnergy:Image", "_galleryManager @Canvas/Gallery:GalleryManager"),
            new[] { "frames 1" });

        // A localised label under a UI object.
        static string[] Labelled(string path, string components)
        {
            // Three lines per call: the object, a Label child with Text and UILocalisedText, and
            // the UILocalisedText pointed at that Text. E.g. Labelled("Menu",
            // "MenuBarControlsInterface") creates Menu and Menu/Label, which the tests later read
            // through Label("Menu/Label").
            return new[] { "new " + path + " " + components, "new " + path + "/Label Text UILocalisedText",
                "set " + path + "/Label:UILocalisedText._reference @" + path + "/Label:Text" };
        }

        // The product scene: the menu bar, the gallery, the orbit camera, the product tiers asset and the tier prefabs (tier 1:
        // argument buttons, gallery button, carrousel of click objects with its rotation tool; tier 2: info text, buttons).
        const string P = "Product:LoadProductScene._soProducts.";
        /// <summary>
        /// Built on Gallery. The tier prefabs and their fields are wired before
        /// Product:LoadProductScene exists. The products asset gets three ProductTier entries:
        /// entries 0 and 1 are marked _isTier1, entry 1 also has the Carousel tool, and entry 2 is
        /// not marked. LoadProductScene.Initialize runs from OnUnityMethodEvent's start event. The
        /// camera is created inactive, given Camera, CameraOrbit and its preset, and only then
        /// activated, so the orbit component is enabled with its preset field already set.
        /// </summary>
        static readonly string[] ProductScene = Lines(Gallery, Labelled("Menu", "MenuBarControlsInterface"), Labelled("Prefabs/Argument", "Image Button ArgumentButton"),
            Labelled("Prefabs/Click", "Image CarrouselButton"),
            new[] { "set Menu:MenuBarControlsInterface._header @Menu/Label:UILocalisedText", "new Prefabs/Argument/Icon Image",
                "new Prefabs/Tier1 ChapterProductTier1Resources ArgumentManager", "new Prefabs/Tier1/Arguments", "new Prefabs/Tier1/GalleryButton Image Button",
                "new Prefabs/Tier1/Carrousel Canvas CreateObjectCarrousel ToolRotateCarrousel", "new Prefabs/Tier1/Carrousel/Base",
                "listen Prefabs/Tier1/GalleryButton:Button.onClick Prefabs/Tier1:ChapterProductTier1Resources.OnShowTier1Gallery",
                "new Prefabs/Tier2 ChapterProductTier2Resources", "new Prefabs/Tier2/Info" },
            Set("Prefabs/Argument:ArgumentButton", "_button @Prefabs/Argument:Button", "_image @Prefabs/Argument/Icon:Image", "_text @Prefabs/Argument/Label:UILocalisedText"),
            Set("Prefabs/Click:CarrouselButton", "_text @Prefabs/Click/Label:UILocalisedText", "_image @Prefabs/Click:Image"),
            Set("Prefabs/Tier1:ArgumentManager", "_panelArguments @Prefabs/Tier1/Arguments", "_panelArgumentButtons @Prefabs/Tier1/Arguments",
                "_argumentButtonPrefab @Prefabs/Argument", "_resourceScript @Prefabs/Tier1:ChapterProductTier1Resources"),
            Set("Prefabs/Tier1:ChapterProductTier1Resources", "_menuBarControl @Menu:MenuBarControlsInterface", "_argumentManager @Prefabs/Tier1:ArgumentManager",
                "_objectCarrousel @Prefabs/Tier1/Carrousel:CreateObjectCarrousel", "_goGalleryButton @Prefabs/Tier1/GalleryButton"),
            Set("Prefabs/Tier1/Carrousel:CreateObjectCarrousel", "_prefabClickObject @Prefabs/Click", "_clickObjectParent @Prefabs/Tier1/Carrousel:Canvas",
                "_rotationBase @Prefabs/Tier1/Carrousel/Base"),
            new[] { "set Prefabs/Tier1/Carrousel:ToolRotateCarrousel._rotationBase @Prefabs/Tier1/Carrousel/Base" },
            Labelled("Prefabs/Tier2/Info/Title", "RectTransform"), Labelled("Prefabs/Tier2/Info/Text", "RectTransform"),
            new[] { "More", "Datasheet", "Link" }.Select(b => "new Prefabs/Tier2/" + b + " Image Button"),
            new[] { "listen Prefabs/Tier2/More:Button.onClick Prefabs/Tier2:ChapterProductTier2Resources.LoadAdditionalProductsScene",
                "listen Prefabs/Tier2/Datasheet:Button.onClick Prefabs/Tier2:ChapterProductTier2Resources.OnDatasheetOpen",
                "listen Prefabs/Tier2/Link:Button.onClick Prefabs/Tier2:ChapterProductTier2Resources.OpenExernalLink" },
            Set("Prefabs/Tier2:ChapterProductTier2Resources", "_menuBarControl @Menu:MenuBarControlsInterface", "_infoTextPanel @Prefabs/Tier2/Info",
                "_localisedTextTitle @Prefabs/Tier2/Info/Title/Label:UILocalisedText", "_localisedTextContent @Prefabs/Tier2/Info/Text/Label:UILocalisedText",
                "_buttonAdditionalProducts @Prefabs/Tier2/More", "_buttonDatasheet @Prefabs/Tier2/Datasheet", "_buttonLink @Prefabs/Tier2/Link"),
            new[] { "new Product LoadProductScene OnUnityMethodEvent", "set Product:LoadProductScene._soProducts new SOProductTiers",
                "set " + P + "_products [new ProductTier; new ProductTier; new ProductTier]", "set " + P + "_products.0._elementType Module", "set " + P + "_products.0._isTier1 true",
                "set " + P + "_products.1._elementType Additional", "set " + P + "_products.1._isTier1 true", "set " + P + "_products.1._activeTools Carousel", "set " + P + "_products.2._elementType Vision36MGlass" },
            Set("Product:LoadProductScene", "_prefabTier1 [@Prefabs/Tier1]", "_prefabTier2 [@Prefabs/Tier2]", "_contentParent @Product"),
            new[] { "listen Product:OnUnityMethodEvent._onStart Product:LoadProductScene.Initialize",
                "new Preset CameraOrbitPreset BoxCollider", "set Preset:CameraOrbitPreset._fDistance 4", "new Cam", "active Cam false", "add Cam Camera",
                "add Cam CameraOrbit", "set Cam:CameraOrbit._cameraOrbitPresetInit @Preset", "active Cam true", "frames 2" });

        /// <summary>
        /// Each navigation step adds a fresh SceneStackInterface under Nav and calls one method on
        /// it, e.g. Nav("LoadProduct Heat") calls LoadProduct with Heat. The two frames give the
        /// load time to finish before the test reads Scene().
        /// </summary>
        static string[] Nav(string call)
        {
            return new[] { "new Nav SceneStackInterface", "call Nav:SceneStackInterface." + call, "frames 2" };
        }

        /// <summary>
        /// Name of the scene SceneManager reports as active, such as "24h" or "product" in J26.
        /// </summary>
        static string Scene() { return SceneManager.GetActiveScene().name; }

        /// <summary>
        /// Reads the Text on the named object. For localised labels the result depends on the
        /// language active at the moment of the call.
        /// </summary>
        static string Label(string path) { return Player.Interpreter.Find(path).GetComponent<Text>().text; }

        [Fact]
        public void J26_SceneStackInterfaceLoadsHouseProductAndBundledConfiguratorScenesAndBackPops()
        {
            // Bundles are copied first because the module configurator scene is later loaded from
            // a shipped asset bundle.
            ShippedBundles();
            using (PlayerRun run = new PlayerRun())
            {
                // The loader must exist before LoadModuleConfiguratorScene; its IsInitialized is
                // checked after that load.
                run.Run(BundleLoader);
                run.Run(Nav("LoadOverviewScene"));
                Assert.Equal("24h", Scene());
                // the house scene configures itself from the stack's top
                string[] house = { "new House HouseConfiguration", "new House/Label Text", "listen House:HouseConfiguration._sceneMainLoaded House/Label:Text.set_text main",
                    "listen House:HouseConfiguration._scene24Sub1Loaded House/Label:Text.set_text sub1", "call House:HouseConfiguration.CheckConfiguration" };
                // The same house script runs after each navigation. CheckConfiguration fires
                // either _sceneMainLoaded or _scene24Sub1Loaded, writing "main" or "sub1" to the
                // label, and so shows which house configuration the stack's top entry asks for.
                run.Run(house);
                Assert.Equal("main", Label("House/Label"));
                run.Run(Nav("Load24hSub1Scene"));
                run.Run(house);
                Assert.Equal("sub1", Label("House/Label"));
                // The sub1 entry's scene data carries TimeFrom 600.
                Assert.Equal(600, ((SceneData24h)SceneStack.Instance.CurrentSceneData).TimeFrom);

                run.Run(Nav("LoadProduct Heat"));
                Assert.Equal("product", Scene());
                Assert.Equal(EProductType.Heat, ((SceneDataProduct)SceneStack.Instance.CurrentSceneData).ProductType);
                run.Run(Nav("LoadModuleConfiguratorScene"));
                // Extra frames let the bundle-based scene finish loading before its name is
                // checked.
                run.Run("frames 5");
                Assert.Equal("moduleconfigurator", Scene()); // from its asset bundle
                Assert.True(run.Get<NordaVan.AssetBundles.AssetBundleLoader>("Bundles").IsInitialized);

                var scenes = new List<string>();
                // The stack now holds four entries: overview, sub1, product, configurator. Popping
                // gives product with 3, sub1 ("24h") with 2, the main overview ("24h") with 1, and
                // a fourth pop stays on the overview with 1.
                for (int i = 0; i < 4; i++)
                {
                    run.Run(Nav("Pop"));
                    scenes.Add(Scene() + " " + SceneStack.Instance.SceneStackList.Count);
                }
                // popping the last scene goes to the overview
                Assert.Equal(new[] { "product 3", "24h 2", "24h 1", "24h 1" }, scenes);
                // The one remaining entry is the main house view.
                Assert.Equal(SceneDataHouseType.Main, ((SceneDataHouse)SceneStack.Instance.CurrentSceneData).Type);
                Assert.True(SceneStackInterface.IsOverviewScene());
            }
        }

        [Fact]
        public void J26_UpdateModSendsToTheUpdateSceneWithoutContentAndToStartAfterAnUpdate()
        {
            using (PlayerRun run = new PlayerRun())
            {
                // No content folder is copied in this test, so once the mod is registered the next
                // navigation is diverted to the update scene, which the log line confirms.
                run.Run("new Update NordaVan.Albevex.SceneStackUpdateMod", "call Update:SceneStackUpdateMod.Register");
                run.Run(Nav("LoadProduct Module"));
                Assert.Equal("updateCheck", Scene());
                Assert.True(SceneStackInterface.IsUpdateScene());
                Assert.Contains("] No resources, adding update scene", run.Output);

                // A second mod is registered and its successful-update counter incremented; the
                // following overview request then goes to the start scene instead.
                run.Run("new Update NordaVan.Albevex.SceneStackUpdateMod", "call Update:SceneStackUpdateMod.Register",
                    "call Update:SceneStackUpdateMod.IncrementSuccessfullUpdateCounter");
                run.Run(Nav("LoadOverviewScene"));
                Assert.Equal("start", Scene());
                SceneDataStart start = (SceneDataStart)SceneStack.Instance.CurrentSceneData;
                // The start data asks for a resource reload but no additional scenes, and the
                // stack holds only that one entry.
                Assert.True(start.RequestResourceReload && !start.RequestAdditionalScenes);
                Assert.Single(SceneStack.Instance.SceneStackList);
            }
        }

        [Fact]
        public void J32_MainChapterShowsItsImagesAndOpensLinksAndGalleries()
        {
            // Content is copied so the start scene finds localisation and the main chapter finds
            // its images and gallery texts.
            CopyContent();
            using (PlayerRun run = new PlayerRun())
            {
                // The start scene runs first because the main chapter's sprites and gallery titles
                // come from the resources it registers.
                run.Run(StartScene);
                run.Run(MainScene);
                Image warranty = run.Get<Image>("Main/Warranty");
                Assert.True(warranty.gameObject.activeSelf);
                Assert.NotNull(warranty.sprite);
                Assert.NotNull(run.Get<Image>("Main/GreenEnergy").sprite);

                // Both calls run in one script. The link goes to the console, and the gallery
                // title comes out in German, the language active at this point.
                run.Run("call Main:ChapterMainResources.OpenLinkYoutube", "call Main:ChapterMainResources.OpenGalleryRecycle");
                Assert.Contains("[OpenURL] https://social.albevex.example/youtube\n", _opened.ToString());
                Assert.Equal("Recycling der Module", Label("Canvas/Gallery/Panel/Title"));
                // Clicking the panel's link button opens the current item's link; EndsWith proves
                // it was the last line printed.
                run.Run("click Canvas/Gallery/Panel/Link");
                Assert.EndsWith("[OpenURL] https://www.albevex.example/de/recycling\n", _opened.ToString());

                // a warranty image per language
                File.Delete(Content("images/warranty_en.png"));
                // The English warranty image was deleted just before switching to English, so the
                // warranty Image deactivating shows that the image is chosen per language and
                // hidden when its file is missing.
                NordaVan.TCoreContent.TUtilities.TLocalisation.LocalisationManager.Instance.SetLanguage("en", false);
                Assert.False(warranty.gameObject.activeSelf);
                run.Run("call Main:ChapterMainResources.OpenGalleryKomplettschutz");
                Assert.Equal("Complete protection for your system", Label("Canvas/Gallery/Panel/Title"));
                // This gallery item has no link, so the link button is hidden.
                Assert.False(Player.Interpreter.Find("Canvas/Gallery/Panel/Link").activeSelf);
                // Exceptions logged by the app show up in run.Output, so this checks that none
                // were raised during the whole test.
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        [Fact]
        public void J32_Tier1ProductShowsItsArgumentsWhoseButtonsOpenItsGalleryAndScenes()
        {
            CopyContent();
            // the module's model in a bundle of its own beside the shipped ones
            string bundles = ShippedBundles();
            // Adds a product/module entry at the head of the bundles list in Windows.json, plus an
            // empty module.prefab in a matching folder, so the module has a bundle of its own.
            File.WriteAllText(Path.Combine(bundles, "Windows.json"), File.ReadAllText(Path.Combine(bundles, "Windows.json")).Replace("\"bundles\": [",
                "\"bundles\": [ { \"name\": \"product/module\" },"));
            Directory.CreateDirectory(Path.Combine(bundles, "product", "module"));
            File.WriteAllText(Path.Combine(bundles, "product", "module", "module.prefab"), "");
            // Points the tier-1 chapter entry whose bundle name and prefab were empty at
            // product/module and module. The match depends on the JSON's exact spacing and \n line
            // ends; if it misses, Replace changes nothing and the model assertion below fails.
            File.WriteAllText(Content("chapter_tier1.json"), File.ReadAllText(Content("chapter_tier1.json"))
                .Replace("\"_assetbundleName\": \"\",\n            \"_assetbundlePrefab\": \"\",\n            \"_gallery\": \"galleryModule\"",
                    "\"_assetbundleName\": \"product/module\",\n            \"_assetbundlePrefab\": \"module\",\n            \"_gallery\": \"galleryModule\""));
            using (PlayerRun run = new PlayerRun())
            {
                // The start scene runs for resources, then the bundle loader, then LoadProduct
                // Module pushes the product data that ProductScene's loader reads when it starts.
                run.Run(StartScene);
                run.Run(BundleLoader);
                run.Run(Nav("LoadProduct Module"));
                run.Run(ProductScene);
                run.Run("frames 5");
                // The clone name shows that LoadProductScene instantiated the bundle's prefab
                // under Product.
                Assert.NotNull(Player.Interpreter.Find("Product/module(Clone)")); // its placeholder model
                Assert.Equal("Solarmodule", Label("Menu/Label"));
                Assert.Equal("Bilder der Module", Label("Product/Tier1(Clone)/Arguments/btnArgument1/Label"));
                Assert.Equal("Modulfläche planen", Label("Product/Tier1(Clone)/Arguments/btnArgument2/Label"));
                // An argument without an image path hides its Icon child.
                Assert.False(Player.Interpreter.Find("Product/Tier1(Clone)/Arguments/btnArgument1/Icon").activeSelf); // no image path

                run.Run("click Product/Tier1(Clone)/Arguments/btnArgument1");
                Assert.Equal("Glas-Glas-Modul mit 400 Wp", Label("Canvas/Gallery/Panel/Title"));
                // The gallery is closed first, so the panel being active afterwards is due to the
                // gallery button alone.
                run.Run("call Canvas/Gallery:GalleryManager.Close", "click Product/Tier1(Clone)/GalleryButton");
                Assert.True(Player.Interpreter.Find("Canvas/Gallery/Panel").activeSelf);
                // The second argument's button loads the configurator scene from the shipped
                // bundles.
                run.Run("click Product/Tier1(Clone)/Arguments/btnArgument2", "frames 5");
                Assert.Equal("moduleconfigurator", Scene()); // from its shipped bundle
            }
        }

        [Fact]
        public void J32_CarrouselOpensATier2ProductWhoseButtonsOpenDatasheetLinkAndMoreProducts()
        {
            CopyContent();
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(StartScene);
                // In the products asset, the entry with element type Additional is the one given
                // the Carousel tool, and the carousel checks below depend on that entry.
                run.Run(Nav("LoadProduct Additional"));
                run.Run(ProductScene);
                CarrouselButton[] clicks = Player.Interpreter.Find("Product/Tier1(Clone)/Carrousel").GetComponentsInChildren<CarrouselButton>();
                // Three click objects are created, with labels in this order, from the chapter
                // content.
                Assert.Equal(new[] { "Vision 36M Glas", "Solar-Carport", "Wärmepumpe" }, clicks.Select(c => c.GetComponentInChildren<Text>().text));
                Assert.NotNull(clicks[1].GetComponent<Image>().sprite);
                Assert.True(run.Get<ToolRotateCarrousel>("Product/Tier1(Clone)/Carrousel").IsActive);
                Transform rotation = Player.Interpreter.Find("Product/Tier1(Clone)/Carrousel/Base").transform;
                float yaw = rotation.eulerAngles.y;
                // A 100-pixel drag to the left, made in two moves, turns the carousel Base; the
                // assertion passes if the yaw differs when both values are rounded to one decimal.
                run.Run("mouse 0 down 500 300", "move 460 300", "move 400 300", "mouse 0 up 400 300");
                Assert.NotEqual(yaw, rotation.eulerAngles.y, 1);

                // Clicking a carousel object navigates, and the pushed scene data names that
                // object's product.
                run.Run("click Product/Tier1(Clone)/Carrousel/Click(Clone)", "frames 2");
                Assert.Equal(EProductType.Vision36MGlass, ((SceneDataProduct)SceneStack.Instance.CurrentSceneData).ProductType);
                // ProductScene is rebuilt for the new scene. The entry for this product is not
                // marked _isTier1, so the Tier2 prefab is expected.
                run.Run(ProductScene);
                Assert.Equal("Vision 36M Glas", Label("Menu/Label"));
                Assert.Equal("Doppelglas-Modul", Label("Product/Tier2(Clone)/Info/Title/Label"));
                Assert.StartsWith("Bifaziales Glas-Glas-Modul", Label("Product/Tier2(Clone)/Info/Text/Label"));
                // Link prints the web link first and Datasheet a file URI built from the
                // datasheet's content path, and one Contains checks both lines in that order.
                run.Run("click Product/Tier2(Clone)/Link", "click Product/Tier2(Clone)/Datasheet");
                Assert.Contains("[OpenURL] https://www.albevex.example/de/vision36mglas\n[OpenURL] " + new Uri(Content("datasheets/vision36mglass.pdf")).AbsoluteUri + "\n",
                    _opened.ToString());
                // More navigates back to the Additional product, as the scene data then shows.
                run.Run("click Product/Tier2(Clone)/More", "frames 2");
                Assert.Equal(EProductType.Additional, ((SceneDataProduct)SceneStack.Instance.CurrentSceneData).ProductType);
                Assert.Equal(3, SceneStack.Instance.SceneStackList.Count);
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        [Fact]
        public void J31_GalleryShowsItsItemsWithSideButtonsNextPreviousAndSwipes()
        {
            CopyContent();
            // the recycling gallery with a second image and a video
            File.WriteAllText(Content("chapter_main.json"), File.ReadAllText(Content("chapter_main.json")).Replace("\"GALLERY_RECYCLING_1_LINK\" }",
                "\"GALLERY_RECYCLING_1_LINK\" }, { \"_path\": \"GALLERY_MODULE_1_PATH\", \"_title\": \"GALLERY_MODULE_1_TITLE\" }, { \"_path\": \"T_CLIP\", \"_title\": \"T_CLIP\" }"));
            string german = Content("localisation/localisation_de.json");
            // T_CLIP is added to the German translations as gallery/clip.mp4, so the third item's
            // title and path both resolve to that text.
            File.WriteAllText(german, File.ReadAllText(german).Replace("\"translations\": [", "\"translations\": [ { \"id\": \"T_CLIP\", \"value\": \"gallery/clip.mp4\" },"));
            // A 16-byte file at that path. The test checks only the player's URL and which panel
            // is shown, not whether the video plays.
            File.WriteAllBytes(Content("gallery/clip.mp4"), new byte[16]);
            using (PlayerRun run = new PlayerRun())
            {
                run.Run(StartScene);
                run.Run(MainScene);
                // The EventSystem with its input module is created so the simulated mouse presses
                // below reach the side buttons and the panel.
                run.Run("new ES EventSystem StandaloneInputModule", "call Main:ChapterMainResources.OpenGalleryRecycle", "frames 1");
                GallerySideButton[] sides = Player.Interpreter.Find("Canvas/Gallery/Panel/Sides").GetComponentsInChildren<GallerySideButton>();
                Assert.Equal(new[] { "1", "2", "3" }, sides.Select(b => b.GetComponentInChildren<Text>().text));
                // Sums up the state as the title, one character per side button ("x" for a
                // non-interactable button, "." for the others), then " video" and/or " image" for
                // whichever panels are active; e.g. the first item gives "Recycling der Module x..
                // image".
                Func<string> shown = () => Label("Canvas/Gallery/Panel/Title") + " " + string.Concat(sides.Select(b => b.GetComponent<Button>().interactable ? "." : "x"))
                    + (Player.Interpreter.Find("Canvas/Gallery/Panel/Video").activeSelf ? " video" : "") + (Player.Interpreter.Find("Canvas/Gallery/Panel/Image").activeSelf ? " image" : "");
                var seen = new List<string> { shown() };
                // Starting from item 1, Next, Next, Next and Previous go to 2, to 3, wrap to 1,
                // then wrap back to 3, as the expected list shows.
                foreach (string step in new[] { "Next", "Next", "Next", "Previous" })
                {
                    run.Run("call Canvas/Gallery:GalleryManager.On" + step + "Element");
                    seen.Add(shown());
                }
                Assert.Equal(new[] { "Recycling der Module x.. image", "Glas-Glas-Modul mit 400 Wp .x. image", "gallery/clip.mp4 ..x video",
                    "Recycling der Module x.. image", "gallery/clip.mp4 ..x video" }, seen);
                // The URL ends with the translated path under content, so the item path is
                // resolved against the content folder.
                Assert.EndsWith("/content/gallery/clip.mp4", run.Get<UnityEngine.Video.VideoPlayer>("Canvas/Gallery/Panel/Video").url);
                // Showing a video item also activates the fading control bar.
                Assert.True(run.Get<FadeControlBar>("Canvas/Gallery/Panel/Video").Activate);

                // a side button, then swipes over the picture: to the left the next, to the right the previous, a short one nothing
                Vector2 side = UiInput.ScreenPoint(sides[0].gameObject), centre = new Vector2(Screen.width / 2, Screen.height / 2);
                // Pressing and releasing on side button 1 goes from the video (item 3) back to
                // item 1, the first entry in the new list.
                run.Run("mouse 0 down " + side.x + " " + side.y, "mouse 0 up " + side.x + " " + side.y);
                seen = new List<string> { shown() };
                // Each drag starts at the screen centre and moves by -200, +200, then +100 pixels.
                // -200 (left) goes to the next item, +200 goes back to the previous one, and +100
                // leaves the item unchanged, so the observer does not treat a 100-pixel drag as a
                // swipe.
                foreach (int dx in new[] { -200, 200, 100 })
                {
                    // dx / 2 is integer division, e.g. -200 puts the midpoint 100 pixels left of
                    // the centre, before the final move to the full offset.
                    run.Run("mouse 0 down " + centre.x + " " + centre.y, "move " + (centre.x + dx / 2) + " " + centre.y,
                        "move " + (centre.x + dx) + " " + centre.y, "mouse 0 up " + (centre.x + dx) + " " + centre.y);
                    seen.Add(shown());
                }
                Assert.Equal(new[] { "Recycling der Module x.. image", "Glas-Glas-Modul mit 400 Wp .x. image", "Recycling der Module x.. image",
                    "Recycling der Module x.. image" }, seen);

                // the next gallery after Close has only its own side button
                run.Run("call Canvas/Gallery:GalleryManager.Close", "call Main:ChapterMainResources.OpenGalleryKomplettschutz", "frames 1");
                Assert.Equal(new[] { "1" }, Player.Interpreter.Find("Canvas/Gallery/Panel/Sides").GetComponentsInChildren<GallerySideButton>(true)
                    .Select(b => b.GetComponentInChildren<Text>(true).text));
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }
    }
}
