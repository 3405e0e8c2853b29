/*
 * Checks localised UI components by driving a PlayerRun with text commands that create objects,
 * set fields, wire events, advance frames and send clicks, keys and pointer moves. Shared command
 * lists set up the app's languages, loaded at Start, and an event system with a canvas;
 * LocalisedText composes the commands for one localised text. Each test builds its objects and
 * lets frames pass so their Start runs. It then reads component state through run.Get or
 * Interpreter.Find and searches run.Output and dump output for logged warnings and exceptions.
 * Language switches between steps go straight to LocalisationManager.Instance.
 */
using System.Linq;
using NordaVan.TCoreContent.TUtilities.TLocalisation;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // J6 localised texts, J7 language choosers, J24 UILog, J39 TMPLinkHandler.
    public class UILocalisationTests
    {
        const string Key = "C_24_LOADSTATUS_CHARGE";   // in the shipped languages: de "lädt", en "charging"

        // The app's languages (Player_Data/Resources: de, en) loaded at Start, as the app's scene does it.
        static readonly string[] Languages =
        {
            "new Localisation/Resources LocalisationLoaderResourcesJSON",
            "add Localisation LocalisationLoaderManager",
            "set Localisation:LocalisationLoaderManager._loader [@Localisation/Resources:LocalisationLoaderResourcesJSON]",
            "set Localisation:LocalisationLoaderManager._registrationType Start",
            "listen Localisation:LocalisationLoaderManager.LoadComplete Localisation:LocalisationLoaderManager.SetLoadResults",
        };

        /// <summary>
        /// The EventSystem with its input module and the GraphicRaycaster on the canvas carry the
        /// pointer events that the click and mouse commands send.
        /// </summary>
        static readonly string[] Ui =
        {
            "new ES EventSystem StandaloneInputModule",
            "new Canvas Canvas CanvasScaler GraphicRaycaster",
        };

        /// <summary>
        /// Returns four commands: create the object with the reference component before the
        /// localiser, point the localiser at it, then set the id and the content set. The id is
        /// quoted, so an empty id becomes ""; for example LocalisedText("Canvas/Status",
        /// "UILocalisedText", "Text", Key, "Text") starts with "new Canvas/Status Text
        /// UILocalisedText".
        /// </summary>
        static string[] LocalisedText(string path, string component, string reference, string id, string content)
        {
            return new[]
            {
                "new " + path + " " + reference + " " + component,
                "set " + path + ":" + component + "._reference @" + path + ":" + reference,
                "set " + path + ":" + component + "._sID \"" + id + "\"",
                "set " + path + ":" + component + "._eContentSet " + content,
            };
        }

        [Fact]
        public void LocalisedTextsShowTheCurrentLanguageAndFollowASwitch()
        {
            using (var run = new PlayerRun())
            {
                // Output up to here is the player's boot; the warning check at the end looks only
                // at what the test's own commands produced.
                int bootEnd = run.Output.Length;
                run.Run(Languages);
                run.Run(Ui);
                run.Run(LocalisedText("Canvas/Status", "UILocalisedText", "Text", Key, "Text"));
                run.Run(LocalisedText("Canvas/Caps", "UILocalisedTextMeshPro", "TextMeshProUGUI", Key, "TextUpper"));
                // An empty id with the LanguageName content set shows the current language's name
                // rather than an entry, as the checks below expect.
                run.Run(LocalisedText("Canvas/Language", "UILocalisedText", "Text", "", "LanguageName"));
                run.Run(LocalisedText("Canvas/Lined", "LocalisedLinedPanel", "LinedPanel", Key, "Text"));
                // The lined panel gets one top Text and _setTop on; the single frame lets Start
                // run, so the languages load and the four objects take their texts.
                run.Run("new Canvas/Lined/Top Text",
                    "set Canvas/Lined:LinedPanel._textsTop [@Canvas/Lined/Top:Text]",
                    "set Canvas/Lined:LocalisedLinedPanel._setTop true",
                    "frames 1");

                Assert.Equal("lädt", run.Get<Text>("Canvas/Status").text);
                // TextUpper upper-cases the entry, umlaut included: "lädt" becomes "LÄDT".
                Assert.Equal("LÄDT", run.Get<TextMeshProUGUI>("Canvas/Caps").text);
                Assert.Equal("Deutsch", run.Get<Text>("Canvas/Language").text);
                Assert.Equal("lädt", run.Get<Text>("Canvas/Lined/Top").text);

                LocalisationManager.Instance.SetLanguage("en", false);
                run.Run("frames 1");
                // The plain text is read from the dump line of the Status object, which lists each
                // component with its text.
                Assert.Contains("Status [RectTransform] [CanvasRenderer] [Text text=charging]", run.Run("dump Canvas"));
                Assert.Equal("CHARGING", run.Get<TextMeshProUGUI>("Canvas/Caps").text);
                Assert.Equal("English", run.Get<Text>("Canvas/Language").text);
                Assert.Equal("charging", run.Get<Text>("Canvas/Lined/Top").text);
                Assert.DoesNotContain("[Exception]", run.Output);
                Assert.DoesNotContain("[Warning]", run.Output.Substring(bootEnd));
            }
        }

        // An id the language lacks: a warning, then the text is left, shows the id or is emptied as set; a missing
        // reference is taken from the object itself, with a warning.
        [Fact]
        public void MissingIdFallsBackAsSetAndMissingReferenceIsFound()
        {
            using (var run = new PlayerRun())
            {
                run.Run(Languages);
                run.Run(Ui);
                // Three objects, each named after the _setOnFail value it gets, all with an id no
                // language has; each is given the text "before" so a left text can be told from a
                // replaced one.
                foreach (string fallback in new[] { "Nothing", "ID", "Empty" })
                {
                    run.Run(LocalisedText("Canvas/" + fallback, "UILocalisedText", "Text", "NO_SUCH_ID", "TextUpper"));
                    run.Run("set Canvas/" + fallback + ":Text.m_Text \"before\"",
                        "set Canvas/" + fallback + ":UILocalisedText._setOnFail " + fallback);
                }
                // Unset has no _reference, so it must find its Text on its own object; the frame
                // runs Start for all four objects.
                run.Run("new Canvas/Unset Text UILocalisedText", "set Canvas/Unset:UILocalisedText._sID \"" + Key + "\"", "frames 1");

                // Nothing keeps the preset text, ID shows the id and Empty clears it; each miss is
                // logged with the language and the object's name.
                Assert.Equal("before", run.Get<Text>("Canvas/Nothing").text);
                Assert.Equal("NO_SUCH_ID", run.Get<Text>("Canvas/ID").text);
                Assert.Equal("", run.Get<Text>("Canvas/Empty").text);
                Assert.Contains("[Warning] [UILocalisedText.SetText] Can't find entry for NO_SUCH_ID in language de for object Nothing", run.Output);
                // Despite the missing reference, the Unset text is still filled from the current
                // language.
                Assert.Equal("lädt", run.Get<Text>("Canvas/Unset").text);
                Assert.Contains("[Warning] [UILocalisedTextBase.Reference] Reference not set on Unset", run.Output);
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        // J7: one item per language, made from the item prefab; the current one is bold and not clickable; a click on
        // another one switches the language.
        [Fact]
        public void LanguagePanelMakesAnItemPerLanguageAndAClickSwitches()
        {
            using (var run = new PlayerRun())
            {
                run.Run(Languages);
                run.Run(Ui);
                // The item template is built outside the canvas; the panel copies it under Items
                // once per language, and the copies get the name Item(Clone).
                run.Run("new Item Image Button UIPanelPreferencesLanguageItemBtn",
                    "set Item:RectTransform.sizeDelta 200,40",
                    "new Item/Flag Image",
                    "set Item/Flag:RectTransform.sizeDelta 30,30",
                    "new Item/Label Text",
                    "set Item/Label:RectTransform.sizeDelta 150,30",
                    "set Item:UIPanelPreferencesLanguageItemBtn._uiImageFlagIcon @Item/Flag:Image",
                    "set Item:UIPanelPreferencesLanguageItemBtn._uiTextLanguage @Item/Label:Text",
                    "set Item:UIPanelPreferencesLanguageItemBtn._uiButton @Item:Button",
                    "listen Item:Button.onClick Item:UIPanelPreferencesLanguageItemBtn.InvokeOnActivate",
                    "new Canvas/Languages RectTransform UIPanelPreferencesLanguage",
                    "new Canvas/Languages/Items VerticalLayoutGroup",
                    "set Canvas/Languages/Items:RectTransform.sizeDelta 200,100",
                    "set Canvas/Languages:UIPanelPreferencesLanguage._transformLanguageItems @Canvas/Languages/Items",
                    "set Canvas/Languages:UIPanelPreferencesLanguage._prefabLanguageItem @Item",
                    "frames 1");

                Transform items = Player.Interpreter.Find("Canvas/Languages/Items").transform;
                Assert.Equal(2, items.childCount);
                // Each item's label is its child Text, and its button sits on the item itself.
                var labels = Enumerable.Range(0, 2).Select(i => items.GetChild(i).GetComponentInChildren<Text>()).ToArray();
                var buttons = Enumerable.Range(0, 2).Select(i => items.GetChild(i).GetComponent<Button>()).ToArray();
                Assert.Equal(new[] { "Deutsch", "English" }, labels.Select(l => l.text));
                // German, the current language, is bold and its button is not interactable;
                // English is normal and clickable.
                Assert.Equal(new[] { FontStyle.Bold, FontStyle.Normal }, labels.Select(l => l.fontStyle).ToArray());
                Assert.Equal(new[] { false, true }, buttons.Select(b => b.interactable));

                // the current language's item takes no click; after a switch elsewhere it does
                run.Run("click Canvas/Languages/Items/Item(Clone)");
                // Both copies share the path Item(Clone); it resolves to the German item, whose
                // disabled button leaves the language at de.
                Assert.Equal("de", LocalisationManager.Instance.Language.ID);
                LocalisationManager.Instance.SetLanguage("en", false);
                // After the switch the flags swap: German becomes clickable, English not.
                Assert.Equal(new[] { true, false }, buttons.Select(b => b.interactable));
                run.Run("click Canvas/Languages/Items/Item(Clone)");
                // The same click now reaches the German item and switches back, and the bold style
                // follows the current language.
                Assert.Equal("de", LocalisationManager.Instance.Language.ID);
                Assert.Equal(new[] { FontStyle.Bold, FontStyle.Normal }, labels.Select(l => l.fontStyle).ToArray());
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        // J7, the dropdown: options sorted by name, the current language selected; the arrows and the opened list
        // switch the language, and the arrows stop at the ends.
        [Fact]
        public void LanguageDropdownListsSortedLanguagesAndSwitches()
        {
            using (var run = new PlayerRun())
            {
                run.Run(Languages);
                run.Run(Ui);
                // made inactive, so that its Awake (which hooks the arrows) sees the fields set, as in a loaded scene
                run.Run("new Canvas/Box RectTransform",
                    "active Canvas/Box false",
                    "new Canvas/Box/DD Image UIDropDownExtended",
                    "set Canvas/Box/DD:RectTransform.sizeDelta 200,40",
                    "new Canvas/Box/DD/Caption Text",
                    "set Canvas/Box/DD/Caption:RectTransform.sizeDelta 150,30",
                    "new Canvas/Box/DD/Next Image Button",
                    "set Canvas/Box/DD/Next:RectTransform.sizeDelta 40,40",
                    "set Canvas/Box/DD/Next:RectTransform.anchoredPosition 150,0",
                    "new Canvas/Box/DD/Prev Image Button",
                    "set Canvas/Box/DD/Prev:RectTransform.sizeDelta 40,40",
                    "set Canvas/Box/DD/Prev:RectTransform.anchoredPosition -150,0",
                    "new Canvas/Box/DD/Template Image",
                    "set Canvas/Box/DD/Template:RectTransform.sizeDelta 200,80",
                    "set Canvas/Box/DD/Template:RectTransform.anchoredPosition 0,-70",
                    "new Canvas/Box/DD/Template/Item Toggle",
                    "set Canvas/Box/DD/Template/Item:RectTransform.sizeDelta 200,40",
                    "set Canvas/Box/DD/Template/Item:RectTransform.anchoredPosition 0,20",
                    "new Canvas/Box/DD/Template/Item/Label Text",
                    "set Canvas/Box/DD/Template/Item/Label:RectTransform.sizeDelta 150,30",
                    "active Canvas/Box/DD/Template false",
                    "set Canvas/Box/DD:UIDropDownExtended.m_Template @Canvas/Box/DD/Template",
                    "set Canvas/Box/DD:UIDropDownExtended.m_CaptionText @Canvas/Box/DD/Caption:Text",
                    "set Canvas/Box/DD:UIDropDownExtended.m_ItemText @Canvas/Box/DD/Template/Item/Label:Text",
                    "set Canvas/Box/DD:UIDropDownExtended._uiBtnNext @Canvas/Box/DD/Next:Button",
                    "set Canvas/Box/DD:UIDropDownExtended._uiBtnPrev @Canvas/Box/DD/Prev:Button",
                    "set Canvas/Box/DD:UIDropDownExtended._sorting Descending",
                    "new Canvas/Chooser UIPanelPreferencesLanguageDropdown",
                    "set Canvas/Chooser:UIPanelPreferencesLanguageDropdown._uiDDExtendedLanguages @Canvas/Box/DD:UIDropDownExtended",
                    "active Canvas/Box true",
                    "frames 1");

                var dropdown = run.Get<NordaVan.TCoreUI.TUI.TComponents.UIDropDownExtended>("Canvas/Box/DD");
                // _sorting Descending orders the names from Z to A, so English comes before
                // Deutsch.
                Assert.Equal(new[] { "English", "Deutsch" }, dropdown.options.Select(o => o.text));
                // Value 1 is the index of Deutsch, the current language, which also sets the
                // caption.
                Assert.Equal(1, dropdown.value);
                Assert.Equal("Deutsch", run.Get<Text>("Canvas/Box/DD/Caption").text);
                // Next is disabled at the last index, so the arrows cannot step past the end.
                Assert.False(run.Get<Button>("Canvas/Box/DD/Next").interactable);

                // Prev moves from index 1 to 0, which switches the language to en and updates the
                // caption.
                run.Run("click Canvas/Box/DD/Prev");
                Assert.Equal("en", LocalisationManager.Instance.Language.ID);
                Assert.Equal("English", run.Get<Text>("Canvas/Box/DD/Caption").text);
                // At index 0 Prev turns off and Next turns on.
                Assert.False(run.Get<Button>("Canvas/Box/DD/Prev").interactable);
                Assert.True(run.Get<Button>("Canvas/Box/DD/Next").interactable);
                // A further Prev click changes nothing: the value stays 0.
                run.Run("click Canvas/Box/DD/Prev");
                Assert.Equal(0, dropdown.value);

                // the opened list: a click on its second item
                run.Run("click Canvas/Box/DD");
                // Clicking the dropdown opens its list as a child named Dropdown List, whose
                // toggles are named "Item <index>: <text>".
                Transform list = Player.Interpreter.Find("Canvas/Box/DD").transform.Find("Dropdown List");
                // Single fails the test unless exactly one toggle carries that name.
                Toggle second = list.GetComponentsInChildren<Toggle>().Single(t => t.name == "Item 1: Deutsch");
                Vector2 point = UiInput.ScreenPoint(second.gameObject);
                // A real pointer press and release at the toggle's screen point selects it; the
                // wait gives the closing list time to be removed before the check below.
                run.Run("mouse 0 down " + point.x + " " + point.y, "mouse 0 up " + point.x + " " + point.y, "wait 0.5");
                Assert.Equal("de", LocalisationManager.Instance.Language.ID);
                Assert.Null(Player.Interpreter.Find("Canvas/Box/DD").transform.Find("Dropdown List"));
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        // J39: a click on a link raises the handler's event with the link's id; a click beside it raises nothing. The
        // link under the pointer takes the hover colour, and gives it back when the pointer leaves.
        [Fact]
        public void TmpLinkClickRaisesItsIdAndHoverColoursTheLink()
        {
            using (var run = new PlayerRun())
            {
                run.Run(Ui);
                // The link sits in the middle of centred text. The hover colour gets red and alpha
                // 255 while green and blue stay 0, as the colour check below shows. The link event
                // writes its id into the Clicked text.
                run.Run("new Canvas/Text TextMeshProUGUI TMPLinkHandler",
                    "set Canvas/Text:RectTransform.sizeDelta 400,50",
                    "set Canvas/Text:TextMeshProUGUI.m_textAlignment Center",
                    "set Canvas/Text:TextMeshProUGUI.m_text \"ab <link=terms>terms</link> cd\"",
                    "set Canvas/Text:TMPLinkHandler._hoverColor.r 255",
                    "set Canvas/Text:TMPLinkHandler._hoverColor.a 255",
                    "new Canvas/Clicked Text",
                    "set Canvas/Clicked:RectTransform.anchoredPosition 0,200",
                    "listen Canvas/Text:TMPLinkHandler._linkClicked Canvas/Clicked:Text.set_text",
                    "frames 1");

                Vector2 centre = UiInput.ScreenPoint(Player.Interpreter.Find("Canvas/Text"));
                TextMeshProUGUI text = run.Get<TextMeshProUGUI>("Canvas/Text");
                // Ninety pixels left of the centre lies over the plain "ab", not the link, so no
                // id is raised.
                run.Run("mouse 0 down " + (centre.x - 90) + " " + centre.y, "mouse 0 up " + (centre.x - 90) + " " + centre.y);
                Assert.Equal("", run.Get<Text>("Canvas/Clicked").text);

                // click aims at the object's centre, which falls on the link.
                run.Run("click Canvas/Text");
                Assert.Equal("terms", run.Get<Text>("Canvas/Clicked").text);
                Assert.Contains("[Log] [TMPLinkHandler.OnPointerClick] id: terms", run.Output);
                // Index 3 is the first linked character: "a", "b" and the space take 0 to 2, and
                // the link tags add no characters.
                TMP_CharacterInfo linked = text.textInfo.characterInfo[3];
                // The pointer stays over the link after the click, so its first vertex keeps the
                // hover colour.
                Assert.Equal(new Color32(255, 0, 0, 255), text.textInfo.meshInfo[0].colors32[linked.vertexIndex]);

                // Moving off the link restores the text's own colour.
                run.Run("move " + (centre.x - 90) + " " + centre.y);
                Assert.Equal(text.color, (Color)text.textInfo.meshInfo[0].colors32[linked.vertexIndex]);
                Assert.DoesNotContain("[Exception]", run.Output);
            }
        }

        // J24: UILog keeps the logged lines and shows them (as IMGUI labels) while toggled on by its key; a line goes
        // once its display time is over.
        [Fact]
        public void UILogShowsEntriesWhileToggledAndDropsOldOnes()
        {
            using (var run = new PlayerRun())
            {
                // With a display time of 1 second, first is logged at time 0 and second at 0.5,
                // the times shown in brackets.
                run.Run("new Log NordaVan.TCoreUI.TUI.TLog.UILog",
                    "set Log:UILog._fLogDisplayTime 1",
                    "call Log:UILog.Log \"first\"",
                    "wait 0.5",
                    "call Log:UILog.Log \"second\"");
                // Nothing is drawn until the key toggles the log on.
                Assert.DoesNotContain("] first", run.Run("dump"));

                run.Run("key BackQuote");
                Assert.Contains("[0] first | [0.5] second", run.Run("dump"));

                // At 1.1 seconds first is older than its display time and goes, while second, 0.6
                // seconds old, stays.
                run.Run("wait 0.6");
                string shown = run.Run("dump");
                Assert.Contains("[0.5] second", shown);
                Assert.DoesNotContain("] first", shown);
                // A second press toggles the log off again.
                run.Run("key BackQuote");
                Assert.Equal("False", run.Run("get Log:UILog.ShowLog").Trim());
            }
        }
    }
}
