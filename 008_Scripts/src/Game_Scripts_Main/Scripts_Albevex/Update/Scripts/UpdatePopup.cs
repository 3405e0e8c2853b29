/*
 * Presents the progress and outcome of an update process as a popup. HandleStepResult routes each
 * step result to Show or to the check, update or restart handlers, which map result codes to a
 * Page. SetPage then picks the visible buttons, the progress indicator and the main text's
 * localisation ID. SetPopupType decides where the panel lives: under the
 * UpdatePopupParentPlaceholder's Parent when the current scene data is SceneDataStart, otherwise
 * under the standalone parent. It also switches the placeholder, standalone canvas and header to
 * match. Progress events only touch the progress indicators and leave the page unchanged.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using NordaVan.TCoreContent.TUtilities.TLocalisation.TUI;
using NordaVan.Albevex;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;

public class UpdatePopup : MonoBehaviour
{
    /// <summary>
    /// Each page selects a button set, a progress indicator and a main text ID in SetPage; Settings
    /// has no text case and keeps "UNSET".
    /// </summary>
    private enum Page
    {
        CheckInit,
        CheckDoneAvailable,
        CheckDoneUnavailable,
        CheckDoneError,
        CheckDoneErrorNameserver,
        CheckDoneNewApp,
        CheckAbort,
        UpdateInit,
        UpdateDoneSuccess,
        UpdateDoneFail,
        UpdateAbort,
        RestartRequest,
        Settings
    }

    /// <summary>
    /// Embedded puts the panel under the placeholder's Parent; Standalone uses _parentStandalone,
    /// its own canvas and the header.
    /// </summary>
    private enum PopupType
    {
        Embedded,
        Standalone
    }

    /// <summary>
    /// None hides both indicators, Undefined shows _progressUndefined, Defined shows the slider.
    /// </summary>
    private enum ProgressType
    {
        None,
        Undefined,
        Defined
    }

    [SerializeField] GameObject _panel = default;
    [SerializeField] Canvas _canvasStandalone = default;
    [SerializeField] Transform _parentStandalone = default;
    [SerializeField] GameObject _header = default;
    [Header("Buttons")]
    [SerializeField] GameObject _buttonPanel = default;
    [SerializeField] GameObject _buttonClose = default;
    [SerializeField] GameObject _buttonLater = default;
    [SerializeField] GameObject _buttonSettings = default;
    [SerializeField] GameObject _buttonCheck = default;
    [SerializeField] GameObject _buttonUpdate = default;
    [SerializeField] GameObject _buttonRestart = default;
    [SerializeField] GameObject _buttonAbort = default;
    [SerializeField] GameObject _buttonAppStore = default;
    [SerializeField] UILocalisedText _appStoreButtonText = default;
    [Header("Progress")]
    [SerializeField] GameObject _progressUndefined = default;
    [SerializeField] Slider _progressDefined = default;
    [Header("Text")]
    [SerializeField] UILocalisedText _mainText = default;
    [Header("Restart")]
    [SerializeField] Text _textRestartCountdown = default;
    [Header("Events")]
    [SerializeField] BoolArgumentEvent _visibilityChanged = default;

    private PopupType _popupType = default;
    /// <summary>
    /// Found lazily by SetPopupType and then reused.
    /// </summary>
    private UpdatePopupParentPlaceholder _updatePopupParentPlaceholder = default;

    /// <summary>
    /// This and the following button setters skip unassigned references, so a missing button is
    /// simply left out.
    /// </summary>
    private bool ButtonsActive
    {
        set
        {
            if (_buttonPanel != null)
            {
                _buttonPanel.SetActive(value);
            }
        }
    }
    private bool ButtonCloseActive
    {
        set
        {
            if (_buttonClose != null)
            {
                _buttonClose.SetActive(value);
            }
        }
    }
    private bool ButtonLaterActive
    {
        set
        {
            if (_buttonLater != null)
            {
                _buttonLater.SetActive(value);
            }
        }
    }
    private bool ButtonSettingsActive
    {
        set
        {
            if (_buttonSettings != null)
            {
                _buttonSettings.SetActive(value);
            }
        }
    }
    private bool ButtonCheckActive
    {
        set
        {
            if (_buttonCheck != null)
            {
                _buttonCheck.SetActive(value);
            }
        }
    }
    private bool ButtonUpdateActive
    {
        set
        {
            if (_buttonUpdate != null)
            {
                _buttonUpdate.SetActive(value);
            }
        }
    }
    private bool ButtonRestartActive
    {
        set
        {
            if (_buttonRestart != null)
            {
                _buttonRestart.SetActive(value);
            }
        }
    }
    private bool ButtonAbortActive
    {
        set
        {
            if (_buttonAbort != null)
            {
                _buttonAbort.SetActive(value);
            }
        }
    }
    private bool ButtonAppStoreActive
    {
        set
        {
            if (_buttonAppStore != null)
            {
                _buttonAppStore.SetActive(value);
            }
        }
    }
    private string AppStoreName
    {
        get
        {
            // Falls back to an empty string when no store name is set.
            return AppStoreNaming.StoreName ?? "";
        }
    }
    /// <summary>
    /// Assigns a localisation ID, not literal display text.
    /// </summary>
    private string Maintext
    {
        set
        {
            if (_mainText != null)
            {
                _mainText.ID = value;
            }
        }
    }

    private void SetPopupType(PopupType value, bool visible)
    {
        _popupType = value;

        if(_updatePopupParentPlaceholder == null)
        {
            // The scene search repeats on each call until a placeholder is found.
            _updatePopupParentPlaceholder = FindObjectOfType<UpdatePopupParentPlaceholder>();
        }

        if (_panel != null)
        {
            // The standalone parent is the default; an Embedded request falls back to it when
            // there is no placeholder or the placeholder has no Parent.
            Transform parent = _parentStandalone;
            if(value == PopupType.Embedded && _updatePopupParentPlaceholder != null && _updatePopupParentPlaceholder.Parent != null)
            {
                parent = _updatePopupParentPlaceholder.Parent;
            }
            if(parent != null)
            {
                _panel.transform.SetParent(parent, true);
                // Local position and scale are reset after reparenting, so the panel sits at the
                // new parent's origin at unit scale whichever parent it came from.
                _panel.transform.localPosition = Vector3.zero;
                _panel.transform.localScale = Vector3.one;
            }
        }

        if (_updatePopupParentPlaceholder != null)
        {
           // At most one container is active: the placeholder only for embedded and visible, the
           // standalone canvas only for standalone and visible. Hide turns both off.
           _updatePopupParentPlaceholder.Visible = (value == PopupType.Embedded && visible);
        }

        if (_canvasStandalone != null)
        {
            _canvasStandalone.gameObject.SetActive(value == PopupType.Standalone && visible);
        }

        if (_header != null)
        {
            // The header follows the type alone, not visibility.
            _header.SetActive(value == PopupType.Standalone);
        }
    }
    public void Show()
    {
        Debug.LogWarning("data: " + NordaVan.TCore.TUtilities.SingletonCSharp<SceneStack>.Instance?.CurrentSceneData?.ToString());
        PopupType popupType = PopupType.Standalone;
        // Embedded only when a SceneStack exists and its current scene data is SceneDataStart; in
        // every other case, including no SceneStack, the popup is standalone.
        if (NordaVan.TCore.TUtilities.SingletonCSharp<SceneStack>.Instance != null && NordaVan.TCore.TUtilities.SingletonCSharp<SceneStack>.Instance.CurrentSceneData is SceneDataStart)
        {
            popupType = PopupType.Embedded;
        }
        SetPopupType(popupType, true);
    }
    public void Hide()
    {
        SetPopupType(PopupType.Standalone, false);
    }
    public void ShowSettingsPage()
    {
        SetPage(Page.Settings);
    }

    public void HandleUpdateProgressChanged(UpdateProcessProgressData progressData)
    {
        // The raw progress value goes to the slider, so the slider's own range decides how it is
        // shown.
        SetProgress(ProgressType.Defined, progressData.Progress);
    }
    public void HandleStepResult(UpdateLogicStepResult stepResult)
    {
        switch (stepResult.Step)
        {
            // Init only shows the popup and leaves the page unchanged; steps not listed are
            // ignored.
            case UpdateLogicSteo.Init:
                Show();
                break;
            case UpdateLogicSteo.Check:
                HandleCheckStepResult(stepResult);
                break;
            case UpdateLogicSteo.Update:
                HandleUpdateStepResult(stepResult);
                break;
            case UpdateLogicSteo.RestartRequest:
                HandleRestartStepResult(stepResult);
                break;
            default:
                break;
        }
    }
    public void HandleCheckStepResult(UpdateLogicStepResult stepResult)
    {
        // In automatic mode SetPage gets false and shows its reduced button set.
        bool buttonsActive = !stepResult.AutomaticMode;

        // Results that are not check results fall to default and leave the page as it was.
        switch (stepResult.Result)
        {
            case UpdateLogicResult.CheckInit:
                SetPage(Page.CheckInit, buttonsActive);
                break;
            case UpdateLogicResult.CheckSuccess:
                SetPage(Page.CheckDoneAvailable, buttonsActive);
                break;
            case UpdateLogicResult.CheckFailed:
                SetPage(Page.CheckDoneError, buttonsActive);
                break;
            case UpdateLogicResult.CheckFailedInvalidNameserver:
                SetPage(Page.CheckDoneErrorNameserver, buttonsActive);
                break;
            case UpdateLogicResult.CheckNewApp:
                SetPage(Page.CheckDoneNewApp, buttonsActive);
                break;
            case UpdateLogicResult.CheckNoUpdate:
                SetPage(Page.CheckDoneUnavailable, buttonsActive);
                break;
            case UpdateLogicResult.CheckAbort:
                SetPage(Page.CheckAbort, buttonsActive);
                break;
            default:
                break;
        }
    }
    public void HandleUpdateStepResult(UpdateLogicStepResult stepResult)
    {
        bool buttonsActive = !stepResult.AutomaticMode;

        switch (stepResult.Result)
        {
            case UpdateLogicResult.UpdateInit:
                SetPage(Page.UpdateInit, buttonsActive);
                break;
            case UpdateLogicResult.UpdateSuccess:
                SetPage(Page.UpdateDoneSuccess, buttonsActive);
                break;
            case UpdateLogicResult.UpdateFail:
                SetPage(Page.UpdateDoneFail, buttonsActive);
                break;
            case UpdateLogicResult.UpdateAbort:
                SetPage(Page.UpdateAbort, buttonsActive);
                break;
            default:
                break;
        }
    }
    public void HandleRestartStepResult(UpdateLogicStepResult stepResult)
    {
        bool buttonsActive = !stepResult.AutomaticMode;

        if (_textRestartCountdown != null)
        {
            // A RestartCountdown of 5 shows "(5s)".
            _textRestartCountdown.text = string.Format("({0}s)", stepResult.RestartCountdown);
        }

        SetPage(Page.RestartRequest, buttonsActive);
        // The restart page is applied first, then RestartExecute hides the popup.
        if (stepResult.Result == UpdateLogicResult.RestartExecute)
        {
            Hide();
        }
    }

    private void SetPage(Page page, bool buttonsActive = true)
    {
        // The panel is always shown; buttonsActive only picks the individual buttons.
        ButtonsActive = true;

        if (buttonsActive)
        {
            // Example: CheckDoneAvailable shows Check, Later, Settings and Update and hides Close,
            // Restart, Abort and the store button.
            ButtonCheckActive = page != Page.CheckInit && page != Page.UpdateInit && page != Page.Settings;
            ButtonCloseActive = page != Page.CheckInit && page != Page.UpdateInit && page != Page.Settings && page != Page.RestartRequest && page != Page.CheckDoneAvailable;
            ButtonLaterActive = page == Page.CheckDoneAvailable;
            ButtonSettingsActive = page != Page.CheckInit && page != Page.UpdateInit && page != Page.Settings;
            ButtonUpdateActive = page == Page.CheckDoneAvailable;
            ButtonRestartActive = page == Page.RestartRequest;
            ButtonAbortActive = page == Page.CheckInit || page == Page.UpdateInit;
            ButtonAppStoreActive = false;
        }
        else
        {
            // Automatic mode offers Abort only while checking or updating, and Check and Settings
            // only after an error, failure or abort page.
            ButtonLaterActive = ButtonCloseActive = ButtonUpdateActive = ButtonRestartActive = false;
            ButtonCheckActive = page == Page.CheckDoneError || page == Page.CheckDoneErrorNameserver || page == Page.CheckAbort || page == Page.UpdateAbort || page == Page.UpdateDoneFail;
            ButtonSettingsActive = page == Page.CheckDoneError || page == Page.CheckDoneErrorNameserver || page == Page.CheckAbort || page == Page.UpdateAbort || page == Page.UpdateDoneFail;
            ButtonAbortActive = page == Page.CheckInit || page == Page.UpdateInit;
            ButtonAppStoreActive = false;
        }

        // Only CheckInit uses the undefined indicator; UpdateInit shows the slider, which later
        // progress events fill.
        ProgressType progressType = ProgressType.None;
        switch (page)
        {
            case Page.CheckInit:
                progressType = ProgressType.Undefined;
                break;
            case Page.UpdateInit:
                progressType = ProgressType.Defined;
                break;
            default:
                break;
        }
        // Passing 0 resets the slider when UpdateInit starts; every other page hides both
        // indicators.
        SetProgress(progressType, 0);

        string mainText = "UNSET";
        switch (page)
        {
            case Page.CheckInit:
                mainText = "UPDATE_STATE_CHECK";
                break;
            case Page.CheckDoneAvailable:
                mainText = "UPDATE_STATE_UPDATE_AVAILABLE";
                break;
            case Page.CheckDoneUnavailable:
                mainText = "UPDATE_STATE_NOUPDATE_AVAILABLE";
                break;
            case Page.CheckDoneError:
                mainText = "UPDATE_STATE_CHECKDONEERROR";
                break;
            case Page.CheckDoneErrorNameserver:
                mainText = "UPDATE_STATE_CHECKDONEERROR_CHECKSTORE_WIN";
                break;
            case Page.CheckDoneNewApp:
                mainText = "UPDATE_STATE_NEWVERSION_WIN";
                break;
            case Page.CheckAbort:
                mainText = "UPDATE_STATE_CHECK_ABORT";
                break;
            case Page.UpdateInit:
                mainText = "UPDATE_STATE_UPDATEINIT";
                break;
            case Page.UpdateDoneSuccess:
                mainText = "UPDATE_STATE_DONE_SUCCESS";
                break;
            case Page.UpdateDoneFail:
                mainText = "UPDATE_STATE_DONE_FAIL";
                break;
            case Page.UpdateAbort:
                mainText = "UPDATE_STATE_UPDATE_ABORT";
                break;
            case Page.RestartRequest:
                mainText = "UPDATE_STATE_RESTART";
                break;
            default:
                break;
        }
        Maintext = mainText;
    }
    /// <summary>
    /// The value is written only for Defined, so a hidden slider keeps its last value.
    /// </summary>
    private void SetProgress(ProgressType type, float progress)
    {
        if (_progressUndefined != null)
        {
            _progressUndefined.SetActive(type == ProgressType.Undefined);
        }
        if(_progressDefined != null)
        {
            _progressDefined.gameObject.SetActive(type == ProgressType.Defined);
            if(type == ProgressType.Defined)
            {
                _progressDefined.value = progress;
            }
        }
    }
}
