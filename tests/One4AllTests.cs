/*
 * Tests of the One4All GUI panels and the info box, each using a fresh PlayerRun and checking
 * active flags, BoolState buttons, model state and logged output. The J29 tests compose Panels and
 * read it back through Shown, Pressed and ShownPanels. The J30 tests first call WriteContent to
 * put an infobox.json, two images and two language files on disk. They then build the UI with
 * InfoBox, call LoadInfotextContent.SetNewContent, and read the built items with Labels. Each J30
 * test deletes its content folder in a finally block, whether or not its asserts pass.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NordaVan.CoreOne4All.GUI;
using NordaVan.CoreOne4All.GUI.Model;
using NordaVan.TCore.TModel.States;
using NordaVan.TCoreContent.TUtilities.TLocalisation;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // J29 One4All panels (model, controls, views), J30 info box content (LoadInfotextContent, InfoTextManager, SpriteManager).
    public class One4AllTests
    {
        // The One4All model, its four controls and four views over panels and state buttons, as the app's GUI scene holds them.
        static readonly string[] Panels =
        {
            "new One4All One4AllModelComponent",
            "new UI/RootHelpSettings", "new UI/RootInfoContent", "new UI/Help", "new UI/Settings", "new UI/Legend", "new UI/Infobox",
            "new UI/LeftMenu", "new UI/LeftMenuIndicator", "new UI/MenuDecor",
            "new UI/Buttons/Help BoolState", "new UI/Buttons/Settings BoolState", "new UI/Buttons/Legend BoolState",
            "new UI/Buttons/Infobox BoolState", "new UI/Buttons/Menu Image Button BoolState",
            "new UI/Views HelpSettingsView LegendView InfoboxView LeftSideMenuView",
            "set UI/Views:HelpSettingsView._panelRootHelpSettings @UI/RootHelpSettings",
            "set UI/Views:HelpSettingsView._panelRootInfoContent @UI/RootInfoContent",
            "set UI/Views:HelpSettingsView._panelSettings @UI/Settings",
            "set UI/Views:HelpSettingsView._stateButtonSettings @UI/Buttons/Settings:BoolState",
            "set UI/Views:HelpSettingsView._panelHelp @UI/Help",
            "set UI/Views:HelpSettingsView._stateButtonHelp @UI/Buttons/Help:BoolState",
            "set UI/Views:LegendView._panelLegend @UI/Legend",
            "set UI/Views:LegendView._stateButtonLegend @UI/Buttons/Legend:BoolState",
            "set UI/Views:InfoboxView._panelInfobox @UI/Infobox",
            "set UI/Views:InfoboxView._stateButtonInfobox @UI/Buttons/Infobox:BoolState",
            "set UI/Views:LeftSideMenuView._panelLeftMenu @UI/LeftMenu",
            "set UI/Views:LeftSideMenuView._panelLeftMenuOpenIndicator @UI/LeftMenuIndicator",
            "set UI/Views:LeftSideMenuView._stateButtonOpen @UI/Buttons/Menu:BoolState",
            "set UI/Views:LeftSideMenuView._gosHidingWhenButtonHides [@UI/MenuDecor]",
            "new UI/Controls HelpSettingsControl LegendControl InfoboxControl LeftSideMenuControl",
            "set UI/Controls:LeftSideMenuControl._closePanels Help|Settings|Legend|Infobox",
        };

        /// <summary>
        /// Checks activeSelf, the object's own flag, so a panel counts as shown even when a parent
        /// is inactive.
        /// </summary>
        static bool Shown(string path)
        {
            return Player.Interpreter.Find(path).activeSelf;
        }

        /// <summary>
        /// Value of the BoolState on the button under UI/Buttons, e.g. "Menu" reads
        /// UI/Buttons/Menu.
        /// </summary>
        static bool Pressed(PlayerRun run, string button)
        {
            return run.Get<BoolState>("UI/Buttons/" + button).Value;
        }

        /// <summary>
        /// Filters a fixed list, so results come in this order, not in the order panels were
        /// opened. With Settings and the menu open the result is { "Settings", "LeftMenu" }, which
        /// makes the array equality checks order-sensitive to this list.
        /// </summary>
        static string[] ShownPanels()
        {
            return new[] { "Help", "Settings", "Legend", "Infobox", "LeftMenu" }.Where(p => Shown("UI/" + p)).ToArray();
        }

        [Fact]
        public void J29_ControlsTogglePanelsAndTheViewsFollow()
        {
            using (var run = new PlayerRun())
            {
                run.Run(Panels);
                // The frame lets views and controls find the model and apply its initial state
                // before any call.
                run.Run("frames 1");
                // Kept to read LeftMenuActive directly, beside what the views show.
                One4AllModel model = run.Get<One4AllModelComponent>("One4All").Model;

                // at start every panel is closed, the menu and its button hidden, the info content shown
                Assert.Empty(ShownPanels());
                Assert.False(Shown("UI/Buttons/Menu") || Shown("UI/MenuDecor") || Shown("UI/RootHelpSettings"));
                Assert.True(Shown("UI/RootInfoContent"));

                // settings open the left menu and take the support root's place of the info content
                run.Run("call UI/Controls:HelpSettingsControl.ToggleSettings");
                // Opening Settings also opens the left menu.
                Assert.Equal(new[] { "Settings", "LeftMenu" }, ShownPanels());
                Assert.True(Pressed(run, "Settings") && Pressed(run, "Menu"));
                Assert.True(Shown("UI/RootHelpSettings") && Shown("UI/Buttons/Menu") && Shown("UI/MenuDecor") && Shown("UI/LeftMenuIndicator"));
                Assert.False(Shown("UI/RootInfoContent"));

                // help and settings exclude each other; legend and infobox go beside them
                run.Run("call UI/Controls:HelpSettingsControl.ToggleHelp", "call UI/Controls:LegendControl.Toggle", "call UI/Controls:InfoboxControl.Toggle");
                // ToggleHelp replaces Settings, and Legend and Infobox are added beside it.
                Assert.Equal(new[] { "Help", "Legend", "Infobox", "LeftMenu" }, ShownPanels());
                Assert.True(Pressed(run, "Help") && Pressed(run, "Legend") && Pressed(run, "Infobox"));
                Assert.False(Pressed(run, "Settings"));

                // closing the menu closes the panels it lists; the button stays, released; opening it again opens no panel
                run.Run("call UI/Controls:LeftSideMenuControl.Toggle");
                // All four panels close because _closePanels in Panels lists Help, Settings,
                // Legend and Infobox.
                Assert.Empty(ShownPanels());
                Assert.Equal(OpenState.Closed, model.LeftMenuActive);
                Assert.True(Shown("UI/Buttons/Menu") && Shown("UI/RootInfoContent"));
                Assert.False(Pressed(run, "Menu") || Pressed(run, "Help") || Shown("UI/RootHelpSettings"));
                // Reopening shows only the menu; the panels closed with it stay closed.
                run.Run("call UI/Controls:LeftSideMenuControl.Toggle");
                Assert.Equal(new[] { "LeftMenu" }, ShownPanels());
                Assert.True(Pressed(run, "Menu"));
                // run.Output collects every log line, tagged by its type.
                Assert.DoesNotContain("[Error]", run.Output);
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        // A hidden menu ignores its toggle; panels listed to force open open with any other; with hide-when-inactive
        // the menu hides (its button and the objects hiding with it too) once the last panel closes; SetHidden closes
        // only the panels it lists.
        [Fact]
        public void J29_HiddenMenuForcedPanelsAndSetHidden()
        {
            using (var run = new PlayerRun())
            {
                run.Run(Panels);
                // Infobox is forced open, the menu closes only Help and Legend, and the menu is
                // toggled once while still hidden at start.
                run.Run("set UI/Views:LeftSideMenuView._forceOpenPanels Infobox",
                    "set UI/Controls:LeftSideMenuControl._closePanels Help|Legend",
                    "frames 1",
                    "call UI/Controls:LeftSideMenuControl.Toggle");
                One4AllModel model = run.Get<One4AllModelComponent>("One4All").Model;
                // The toggle left the menu Hidden, not Open.
                Assert.Equal(OpenState.Hidden, model.LeftMenuActive);

                run.Run("set UI/Views:LeftSideMenuView.setHiddenWhenMenusInactive true", "call UI/Controls:LegendControl.Toggle");
                // Infobox opens with Legend although it was never toggled, and the menu opens with
                // them.
                Assert.Equal(new[] { "Legend", "Infobox", "LeftMenu" }, ShownPanels());
                run.Run("call UI/Controls:LegendControl.Toggle");
                // Closing Legend leaves the forced Infobox, and with it the menu, open.
                Assert.Equal(new[] { "Infobox", "LeftMenu" }, ShownPanels());
                run.Run("call UI/Controls:InfoboxControl.Toggle");
                // Closing the last panel with hide-when-inactive set returns the menu to Hidden.
                Assert.Empty(ShownPanels());
                Assert.Equal(OpenState.Hidden, model.LeftMenuActive);
                Assert.False(Shown("UI/Buttons/Menu") || Shown("UI/MenuDecor"));

                run.Run("call UI/Controls:HelpSettingsControl.ToggleHelp", "call UI/Controls:LeftSideMenuControl.SetHidden");
                // ToggleHelp opens Help and, with it, the forced Infobox. SetHidden then closes
                // Help, which it lists, and keeps Infobox, which it does not.
                Assert.Equal(new[] { "Infobox" }, ShownPanels());
                Assert.Equal(OpenState.Hidden, model.LeftMenuActive);
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        // Without a One4All model the controls and views say so and do nothing.
        [Fact]
        public void J29_WithoutAModelControlsAndViewsReportIt()
        {
            using (var run = new PlayerRun())
            {
                // Skip(1) drops the first entry of Panels, the One4All model object, and keeps
                // every other line.
                run.Run(Panels.Skip(1).ToArray());
                run.Run("frames 1", "call UI/Controls:HelpSettingsControl.ToggleHelp", "call UI/Controls:LeftSideMenuControl.Toggle");
                // One error comes from the control's Initialize and another from the view's Start.
                Assert.Contains("[Error] [One4AllModelControl.Initialize] One4AllModelComponent not found", run.Output);
                Assert.Contains("[Error] [One4AllModelView.Start] One4AllModelComponent not found", run.Output);
                Assert.True(Shown("UI/Help") && Shown("UI/LeftMenu"));   // as composed: nothing drives them
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        // J30 --------------------------------------------------------------------------------------------------------

        const string Wide = "iVBORw0KGgoAAAANSUhEUgAAAAQAAAACCAIAAADwyuo0AAAAEElEQVR4nGP438AARwzIHACjqgv5HOrzZgAAAABJRU5ErkJggg==";  // 4x2 PNG
        /// <summary>
        /// The two images differ only in orientation, so Labels can tell by size which language's
        /// image was loaded.
        /// </summary>
        const string Tall = "iVBORw0KGgoAAAANSUhEUgAAAAIAAAAECAIAAAArjXluAAAAEElEQVR4nGP438AARAzYKACvpAv5nRqEZAAAAABJRU5ErkJggg==";  // 2x4 PNG

        /// <summary>
        /// Builds a language file from id and value pairs. idValues must hold an even count, and
        /// values are spliced in unescaped, so they must not contain quotes. E.g. Language("en",
        /// "A", "x") gives {"id": "en", "name": "en", "translations": [{"id": "A", "value": "x"}]}.
        /// </summary>
        static string Language(string id, params string[] idValues)
        {
            var items = new List<string>();
            // Steps by two: idValues[i] is the key and idValues[i + 1] its value.
            for (int i = 0; i < idValues.Length; i += 2)
                items.Add("{\"id\": \"" + idValues[i] + "\", \"value\": \"" + idValues[i + 1] + "\"}");
            return "{\"id\": \"" + id + "\", \"name\": \"" + id + "\", \"translations\": [" + string.Join(", ", items) + "]}";
        }

        // The info box content under StreamingAssets/<folder>: infobox.json and its images; languages in the persistent data.
        static string WriteContent(PlayerRun run, string json)
        {
            // The "N" format is 32 hex digits with no hyphens, giving each call its own folder so
            // tests do not see each other's files.
            string folder = "One4AllTests-" + System.Guid.NewGuid().ToString("N");
            string root = Path.Combine(Application.streamingAssetsPath, folder);
            Directory.CreateDirectory(Path.Combine(root, "images"));
            File.WriteAllText(Path.Combine(root, "infobox.json"), json);
            File.WriteAllBytes(Path.Combine(root, "images", "wide.png"), System.Convert.FromBase64String(Wide));
            File.WriteAllBytes(Path.Combine(root, "images", "tall.png"), System.Convert.FromBase64String(Tall));
            // Languages go under "Localisation" in the run's persistent data path, where the
            // loader set up in InfoBox reads them.
            string languages = Path.Combine(run.PersistentDataPath, "Localisation");
            Directory.CreateDirectory(languages);
            // Key and value pairs shared by both languages: texts for titles and labels, and paths
            // for the link, video and PDF.
            string[] texts = { "T_TITLE", "Solar roof", "T_SUB", "How it works", "T_TEXT", "Panels make power.", "T_ENUM", "Quiet",
                "T_LINK", "Website", "T_VIDEO", "Film", "T_PDF", "Data sheet", "LINK_SITE", "https://example.com/albevex",
                "VIDEO_ROOF", "videos/roof.mp4", "PDF_ROOF", "docs/roof.pdf" };
            // English and French differ only in IMG_ROOF, wide.png versus tall.png.
            File.WriteAllText(Path.Combine(languages, "en.json"), Language("en", texts.Concat(new[] { "IMG_ROOF", "images/wide.png" }).ToArray()));
            File.WriteAllText(Path.Combine(languages, "fr.json"), Language("fr", texts.Concat(new[] { "IMG_ROOF", "images/tall.png" }).ToArray()));
            // The caller deletes the returned folder.
            return folder;
        }

        /// <summary>
        /// One content item. path is added only when given, and a sign also sets isEnumeration.
        /// E.g. Item("T_ENUM", sign: "1.") gives {"text": "T_ENUM", "isEnumeration": true,
        /// "enumerationSign": "1."}.
        /// </summary>
        static string Item(string text, string path = null, string sign = null)
        {
            return "{\"text\": \"" + text + "\"" + (path != null ? ", \"path\": \"" + path + "\"" : "")
                + (sign != null ? ", \"isEnumeration\": true, \"enumerationSign\": \"" + sign + "\"" : "") + "}";
        }

        // The app's info box: languages loaded at start, item prefabs (a localised label on an info field button; the
        // enumeration's default checkmark and sign text; an image item), the manager's title, panels and content loader.
        static string[] InfoBox(string folder)
        {
            // The loader reads from PersistentDataPath plus "Localisation", and LoadComplete feeds
            // its results back into the manager. The EventSystem and the canvas raycaster let the
            // click command reach buttons.
            var lines = new List<string>
            {
                "new Localisation/Json LocalisationLoaderLocalDirectoryJSON",
                "set Localisation/Json:LocalisationLoaderLocalDirectoryJSON._uriBuilder._path PersistentDataPath",
                "set Localisation/Json:LocalisationLoaderLocalDirectoryJSON._uriBuilder._sPathAppendix \"Localisation\"",
                "add Localisation LocalisationLoaderManager",
                "set Localisation:LocalisationLoaderManager._loader [@Localisation/Json:LocalisationLoaderLocalDirectoryJSON]",
                "set Localisation:LocalisationLoaderManager._registrationType Start",
                "listen Localisation:LocalisationLoaderManager.LoadComplete Localisation:LocalisationLoaderManager.SetLoadResults",
                "new ES EventSystem StandaloneInputModule",
                "new Canvas Canvas CanvasScaler GraphicRaycaster",
            };
            // The five button prefabs share one layout: a button with a localised label, and its
            // click forwarded to HandleButtonClicked.
            foreach (string prefab in new[] { "Text", "Enumeration", "Link", "Video", "PDF" })
                lines.AddRange(new[]
                {
                    "new Prefabs/" + prefab + " Image Button UIInfoFieldButton",
                    "set Prefabs/" + prefab + ":RectTransform.sizeDelta 300,40",
                    "new Prefabs/" + prefab + "/Label Text UILocalisedText",
                    "set Prefabs/" + prefab + "/Label:UILocalisedText._reference @Prefabs/" + prefab + "/Label:Text",
                    "set Prefabs/" + prefab + ":UIInfoFieldButton._localisedTextTitle @Prefabs/" + prefab + "/Label:UILocalisedText",
                    "listen Prefabs/" + prefab + ":Button.onClick Prefabs/" + prefab + ":UIInfoFieldButton.HandleButtonClicked",
                });
            // Enumeration gets a default checkmark and a sign text, and Image gets its image item.
            // "active Prefabs false" keeps the templates out of view; their clones appear named
            // "(Clone)" under the content panels, where the tests look for them.
            lines.AddRange(new[]
            {
                "add Prefabs/Enumeration UIEnumerationSign", "new Prefabs/Enumeration/Default Image", "new Prefabs/Enumeration/Sign Text",
                "set Prefabs/Enumeration:UIEnumerationSign._checkmarkDefault @Prefabs/Enumeration/Default",
                "set Prefabs/Enumeration:UIEnumerationSign._checkmarkText @Prefabs/Enumeration/Sign:Text",
                "new Prefabs/Image Image UIImageItem UILocalisedID LayoutElement",
                "set Prefabs/Image:UIImageItem._image @Prefabs/Image:Image",
                "set Prefabs/Image:UIImageItem._layoutElement @Prefabs/Image:LayoutElement",
                "active Prefabs false",
                "new Canvas/Info RectTransform InfoTextManager LoadInfotextContent",
                "set Canvas/Info:RectTransform.sizeDelta 300,600",
                "new Canvas/Info/Title Text UILocalisedText", "new Canvas/Info/Subtitle Text UILocalisedText",
                "set Canvas/Info/Title:UILocalisedText._reference @Canvas/Info/Title:Text",
                "set Canvas/Info/Subtitle:UILocalisedText._reference @Canvas/Info/Subtitle:Text",
                "new Canvas/Info/Content VerticalLayoutGroup", "new Canvas/Info/Additional VerticalLayoutGroup",
                "new Canvas/Video",
                "set Canvas/Info/Content:RectTransform.sizeDelta 300,400", "set Canvas/Info/Additional:RectTransform.sizeDelta 300,200",
                "set Canvas/Info:InfoTextManager._title @Canvas/Info/Title:UILocalisedText",
                "set Canvas/Info:InfoTextManager._subTitle @Canvas/Info/Subtitle:UILocalisedText",
                "set Canvas/Info:InfoTextManager._panelContent @Canvas/Info/Content",
                "set Canvas/Info:InfoTextManager._panelAdditionalContent @Canvas/Info/Additional",
                "set Canvas/Info:InfoTextManager._videoPanel @Canvas/Video",
                "active Canvas/Video false",
                "set Canvas/Info:LoadInfotextContent._infoTextManager @Canvas/Info:InfoTextManager",
                "set Canvas/Info:LoadInfotextContent._uriConfig._sPathAppendix \"" + folder + "/infobox.json\"",
                "set Canvas/Info:LoadInfotextContent._uriContent._sPathAppendix \"" + folder + "\"",
                "frames 1",
            });
            // Assigned after the frame, one field per item kind, named _prefab plus the kind.
            foreach (string prefab in new[] { "Text", "Enumeration", "Image", "Link", "Video", "PDF" })
                lines.Add("set Canvas/Info:InfoTextManager._prefab" + prefab + " @Prefabs/" + prefab);
            return lines.ToArray();
        }

        /// <summary>
        /// Lists a panel's children in sibling order. Image items read "image WxH" from the sprite
        /// rect, e.g. "image 4x2"; others read the first Text found. On an Enumeration clone that
        /// is Label, created before Sign, so the localised text shows rather than the sign.
        /// </summary>
        static string[] Labels(string panel)
        {
            Transform content = Player.Interpreter.Find(panel).transform;
            return Enumerable.Range(0, content.childCount).Select(content.GetChild)
                .Select(t => t.GetComponent<UIImageItem>() is UIImageItem image ? "image " + image.Sprite.rect.width + "x" + image.Sprite.rect.height
                    : t.GetComponentInChildren<Text>().text).ToArray();
        }

        [Fact]
        public void J30_SetNewContentShowsTheItemsOfTheJsonWithTheImageLoaded()
        {
            using (var run = new PlayerRun())
            {
                // ROOF holds a text item, an enumeration with sign "1.", an image with empty text
                // and path IMG_ROOF, and a link with path LINK_SITE.
                string folder = WriteContent(run, "{\"items\": [{\"id\": \"ROOF\", \"title\": \"T_TITLE\", \"subtitle\": \"T_SUB\", \"contentItems\": ["
                    + Item("T_TEXT") + ", " + Item("T_ENUM", sign: "1.") + ", " + Item("", "IMG_ROOF") + ", " + Item("T_LINK", "LINK_SITE") + "]}]}");
                try
                {
                    run.Run(InfoBox(folder));
                    LocalisationManager.Instance.SetLanguage("en", false);
                    var urls = new List<string>();
                    // Collects the URLs raised when link items are clicked.
                    run.Get<InfoTextManager>("Canvas/Info").OpenURLRequest.AddListener(urls.Add);
                    // run.Run returns only these commands' output. The frames give the image time
                    // to load before the Link clone is clicked.
                    string shown = run.Run("call Canvas/Info:LoadInfotextContent.SetNewContent ROOF", "frames 3", "click Canvas/Info/Content/Link(Clone)");

                    Assert.Equal("Solar roof", run.Get<Text>("Canvas/Info/Title").text);
                    Assert.Equal("How it works", run.Get<Text>("Canvas/Info/Subtitle").text);
                    // in the JSON's order, the image put in its place when it came; the enumeration shows its sign
                    Assert.Equal(new[] { "Panels make power.", "Quiet", "image 4x2", "Website" }, Labels("Canvas/Info/Content"));
                    Assert.Equal("1.", run.Get<Text>("Canvas/Info/Content/Enumeration(Clone)/Sign").text);
                    // With a sign given, the default checkmark stays hidden.
                    Assert.False(Shown("Canvas/Info/Content/Enumeration(Clone)/Default"));
                    // There are no additionalItems, so the additional panel stays hidden.
                    Assert.False(Shown("Canvas/Info/Additional"));

                    // The link click raises the localised LINK_SITE value unchanged.
                    Assert.Equal(new[] { "https://example.com/albevex" }, urls);
                    Assert.DoesNotContain("[Warning]", shown);

                    // an item whose prefab is not assigned is left out
                    run.Run("set Canvas/Info:InfoTextManager._prefabImage null", "call Canvas/Info:LoadInfotextContent.SetNewContent ROOF", "frames 3");
                    // Rebuilding without an image prefab drops the image and keeps the rest in
                    // order.
                    Assert.Equal(new[] { "Panels make power.", "Quiet", "Website" }, Labels("Canvas/Info/Content"));
                    Assert.DoesNotContain("[Error]", run.Output);
                    Assert.DoesNotContain("[Exception]", run.Output);
                }
                finally
                {
                    // Recursive delete removes the images folder too.
                    Directory.Delete(Path.Combine(Application.streamingAssetsPath, folder), true);
                }
            }
        }

        // Additional items go to their own panel, shown only while there are some; a video or PDF item's click raises
        // its request with the content path (the video also opens the video panel); a language switch rebuilds the
        // content with that language's image.
        [Fact]
        public void J30_AdditionalVideoAndPdfItemsAndALanguageSwitch()
        {
            using (var run = new PlayerRun())
            {
                // ROOF has a video item and an image, no subtitle, and a PDF among its additional
                // items; PLAIN has only a text item.
                string folder = WriteContent(run, "{\"items\": [{\"id\": \"ROOF\", \"title\": \"T_TITLE\", \"contentItems\": ["
                    + Item("T_VIDEO", "VIDEO_ROOF") + ", " + Item("", "IMG_ROOF") + "], \"additionalItems\": [" + Item("T_PDF", "PDF_ROOF") + "]}, "
                    + "{\"id\": \"PLAIN\", \"contentItems\": [" + Item("T_TEXT") + "]}]}");
                try
                {
                    run.Run(InfoBox(folder));
                    LocalisationManager.Instance.SetLanguage("en", false);
                    var videos = new List<string>();
                    var pdfs = new List<string>();
                    run.Get<InfoTextManager>("Canvas/Info").PlayVideoRequest.AddListener(videos.Add);
                    run.Get<InfoTextManager>("Canvas/Info").OpenPDFRequest.AddListener(pdfs.Add);
                    run.Run("call Canvas/Info:LoadInfotextContent.SetNewContent ROOF", "frames 3");

                    Assert.Equal(new[] { "Film", "image 4x2" }, Labels("Canvas/Info/Content"));
                    Assert.Equal(new[] { "Data sheet" }, Labels("Canvas/Info/Additional"));
                    Assert.True(Shown("Canvas/Info/Additional"));
                    // ROOF has no subtitle, so the subtitle object is hidden.
                    Assert.False(Shown("Canvas/Info/Subtitle"));
                    run.Run("click Canvas/Info/Content/Video(Clone)", "click Canvas/Info/Additional/PDF(Clone)");
                    // Path values are prefixed with the StreamingAssets content folder given as
                    // _uriContent.
                    string content = Application.streamingAssetsPath + "/" + folder + "/";
                    Assert.Equal(new[] { content + "videos/roof.mp4" }, videos);
                    Assert.Equal(new[] { content + "docs/roof.pdf" }, pdfs);
                    // The video click also activated the video panel, which InfoBox had set
                    // inactive.
                    Assert.True(Shown("Canvas/Video"));

                    LocalisationManager.Instance.SetLanguage("fr", false);
                    run.Run("frames 3");
                    // Switching to French rebuilt the content on its own, now with the tall image,
                    // without calling SetNewContent.
                    Assert.Equal(new[] { "Film", "image 2x4" }, Labels("Canvas/Info/Content"));

                    run.Run("call Canvas/Info:LoadInfotextContent.SetNewContent PLAIN", "frames 1");
                    Assert.Equal(new[] { "Panels make power." }, Labels("Canvas/Info/Content"));
                    // PLAIN has no title and no additional items, so both are hidden.
                    Assert.False(Shown("Canvas/Info/Additional") || Shown("Canvas/Info/Title"));

                    // once the info box is gone, a language switch no longer rebuilds its content
                    run.Run("destroy Canvas/Info", "frames 1");
                    LocalisationManager.Instance.SetLanguage("en", false);
                    run.Run("frames 3");
                    // GameObject.Find only returns active objects by name; null means no text item
                    // was built after the switch.
                    Assert.Null(GameObject.Find("Text(Clone)"));
                    Assert.DoesNotContain("[Error]", run.Output);
                    Assert.DoesNotContain("[Exception]", run.Output);
                }
                finally
                {
                    Directory.Delete(Path.Combine(Application.streamingAssetsPath, folder), true);
                }
            }
        }

        // An image that arrives after the content was switched is dropped; an unknown ID leaves the content as it is; a
        // missing content file is an error and shows nothing.
        [Fact]
        public void J30_StaleImageUnknownIdAndMissingFile()
        {
            using (var run = new PlayerRun())
            {
                // ROOF holds only an image and PLAIN only a text.
                string folder = WriteContent(run, "{\"items\": [{\"id\": \"ROOF\", \"contentItems\": [" + Item("", "IMG_ROOF") + "]}, "
                    + "{\"id\": \"PLAIN\", \"contentItems\": [" + Item("T_TEXT") + "]}]}");
                try
                {
                    run.Run(InfoBox(folder));
                    // Both calls run in one step, so ROOF's image is still loading when PLAIN
                    // replaces the content; only PLAIN's text remains.
                    run.Run("call Canvas/Info:LoadInfotextContent.SetNewContent ROOF", "call Canvas/Info:LoadInfotextContent.SetNewContent PLAIN", "frames 3");
                    Assert.Equal(new[] { "Panels make power." }, Labels("Canvas/Info/Content"));

                    // An unknown ID only logs, and the next check shows the content unchanged.
                    Assert.Contains("[Log] Content ID not found", run.Run("call Canvas/Info:LoadInfotextContent.SetNewContent NONE", "frames 1"));
                    Assert.Equal(new[] { "Panels make power." }, Labels("Canvas/Info/Content"));

                    // A second loader on the same manager, whose config path names a file that
                    // WriteContent never wrote.
                    run.Run("new Canvas/Other RectTransform LoadInfotextContent",
                        "set Canvas/Other:LoadInfotextContent._infoTextManager @Canvas/Info:InfoTextManager",
                        "set Canvas/Other:LoadInfotextContent._uriConfig._sPathAppendix \"" + folder + "/missing.json\"");
                    // The error is logged and the shared manager's content stays as PLAIN left it.
                    Assert.Contains("[Error] [LoadInfotextContent.Content] File is empty", run.Run("call Canvas/Other:LoadInfotextContent.SetNewContent PLAIN", "frames 1"));
                    Assert.Equal(new[] { "Panels make power." }, Labels("Canvas/Info/Content"));
                    Assert.DoesNotContain("[Exception]", run.Output);
                }
                finally
                {
                    Directory.Delete(Path.Combine(Application.streamingAssetsPath, folder), true);
                }
            }
        }
    }
}
