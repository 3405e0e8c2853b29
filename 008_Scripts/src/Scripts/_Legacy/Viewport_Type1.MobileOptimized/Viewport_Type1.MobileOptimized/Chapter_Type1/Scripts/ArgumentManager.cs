/*
 * Builds the chapter's argument panel from an Argument array. Initialize instantiates one button
 * prefab per argument under the button panel, puts a spacer before every entry after the first,
 * and records each created object so that Reset, which also runs on destroy, can remove them. Each
 * button's click is routed by the argument's Action either to ShowGallery, which hands the name to
 * the tier 1 resource script, or to SwitchScene, which maps fixed strings to scene-stack loads.
 * Initialize does not call Reset, so a second Initialize without a Reset adds a second set of
 * items.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCoreContent.TUtilities;
using NordaVan.TCoreContent.TUtilities.TLocalisation.TUI;
using Albevex.Resource.Tier1;

/// <summary>
/// Linked to the central arguments info panel in the chapter
/// </summary>
public class ArgumentManager : MonoBehaviour
{
    //  Methods:
    void OnDestroy()
    {
        Reset();
    }

    /// <summary>
    /// Resets the manager, destroying all instances created.
    /// </summary>
    public void Reset()
    {
        // The null check skips items that are already destroyed, for example with their parent
        // panel; clearing the list afterwards keeps later Initialize calls from tracking stale
        // entries.
        foreach(GameObject go in _argumentPanelItems)
        {
            if(go != null)
            {
                Destroy(go);
            }
        }

        _argumentPanelItems.Clear();
    }

    /// <summary>
    /// Initializes all arguments to show.
    /// </summary>
    /// <param name="arguments"></param>
    public void Initialize(Argument[] arguments)
    {
        // The panel is shown only when there are arguments and both the prefab and the button
        // container are assigned; otherwise the panel is hidden and nothing is built.
        bool active = !DotNetHelper.NullOrEmptyGeneric(arguments) &&
                       _argumentButtonPrefab != null &&
                       _argumentButtonPrefab.GetComponentsInChildren<ArgumentButton>() != null &&
                       _panelArgumentButtons != null;

        if(_panelArguments != null)
        {
            _panelArguments.SetActive(active);
        }

        if(!active)
        {
            return;
        }

        for(int i = 0; i < arguments.Length; i++)
        {
            // A spacer comes before every argument after the first, even before a null entry that
            // is then skipped, so three arguments give two spacers.
            if(i != 0 && _prefabSpacer != null)
            {
                GameObject goSpacer = Instantiate(_prefabSpacer, _panelArgumentButtons.transform);
                _argumentPanelItems.Add(goSpacer);
            }

            Argument argument = arguments[i];
            if(argument == null)
            {
                Debug.LogWarning("[ArgumentManager.Initialize] Couldn't find argument at index " + i);
                continue;
            }

            GameObject goArgument = Instantiate(_argumentButtonPrefab, _panelArgumentButtons.transform);
            // Names are one-based, so the argument at index 0 becomes btnArgument1.
            goArgument.name = "btnArgument" + (i + 1);
            ArgumentButton comp = goArgument.GetComponent<ArgumentButton>();
            _argumentPanelItems.Add(goArgument);

            // Check button:
            if(comp.Button != null)
            {
                // Actions other than Gallery and Scene add no listener, which leaves the button
                // without a click handler. Each lambda captures the loop-local argument, so every
                // button keeps its own Args.
                switch(argument.Action)
                {
                    case ArgumentAction.Gallery:
                        comp.Button.onClick.AddListener(() => ShowGallery(argument.Args));
                        break;
                    case ArgumentAction.Scene:
                        comp.Button.onClick.AddListener(() => SwitchScene(argument.Args));
                        break;
                }
            }

            // Check text:
            UILocalisedText localisedText = comp.Text;
            if(localisedText != null)
            {
                localisedText.ID = argument.Title;
            }

            // Check image:
            bool imageActive = !string.IsNullOrEmpty(argument.ImagePath);
            comp.Image.gameObject.SetActive(imageActive);
            if(imageActive)
            {
                comp.Image.sprite = SingletonCSharp<ResourceManager>.Instance.GetSprite(argument.ImagePath, true);
            }
        }
    }

    /// <summary>
    /// Displays a gallery based on name.
    /// </summary>
    /// <param name="galleryName"></param>
    public void ShowGallery(string galleryName)
    {
        _resourceScript.ShowGallery(galleryName);        
        Debug.Log("Showing Gallery with " + galleryName);
    }

    /// <summary>
    /// Switches scenes using hardcoded values. Any changes to the scene stack have to be adjusted here manually.
    /// </summary>
    /// <param name="sceneName">Name of the scene, num desired scene to be loaded</param>
    public void SwitchScene(string sceneName)
    {
        // A name that matches no case falls through the switch and loads nothing.
        switch(sceneName)
        {
            case "24hSceneConsumption":
                SceneStackInterface.Load24hSub1SceneStatic();
                break;
            case "24hSceneCircuit":
                SceneStackInterface.Load24hSub2SceneStatic();
                break;
            case "basement":
                SceneStackInterface.LoadHouseBasementSceneStatic();
                break;
            case "batteryconfigurator":
                SceneStackInterface.LoadBatteryConfiguratorSceneStatic();
                break;
            case "vision60MGlass":
                SceneStackInterface.LoadProductStatic(EProductType.Vision36MGlass);
                break;
            case "moduleconfigurator":
                SceneStackInterface.LoadModuleConfiguratorSceneStatic();
                break;
        }
    }

    //  Members:
    [SerializeField] private GameObject _panelArgumentButtons;
    [SerializeField] private GameObject _panelArguments;
    [SerializeField] private GameObject _argumentButtonPrefab;
    [SerializeField] private GameObject _prefabSpacer;
    [SerializeField] private ChapterProductTier1Resources _resourceScript;

    /// <summary>
    /// Every spacer and button created by Initialize, held here until Reset destroys them.
    /// </summary>
    private List<GameObject> _argumentPanelItems = new List<GameObject>();
}
