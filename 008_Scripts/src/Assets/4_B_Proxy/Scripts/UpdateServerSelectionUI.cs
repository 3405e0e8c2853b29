/*
 * Panel for choosing the update server: official, official test, or a custom address. Toggle
 * changes only edit a pending choice. Close(true) commits that choice and calls the matching apply
 * method on UpdateServerSelection. Close(false) just hides the panel. Open resets the pending
 * choice to the committed one, so a cancelled selection is discarded.
 */
using NordaVan.Albevex;
using NordaVan.TCore.TDebug;
using UnityEngine;
using UnityEngine.UI;

public class UpdateServerSelectionUI : MonoBehaviour
{

    [SerializeField]
    private UpdateServerSelection _updateServerSelection;

    [SerializeField]
    private Toggle _toggleOfficial;

    [SerializeField]
    private Toggle _toggleOfficialTest;

    [SerializeField]
    private Toggle _toggleCustom;

    [SerializeField]
    private InputField _inputCustomValue;

	[SerializeField]
	private GameObject _panel;

    /// <summary>
    /// _serverType is the committed choice and _serverTypeTmp the pending one. Both start as
    /// Official, the enum's first value.
    /// </summary>
    private ServerType _serverType;
    private ServerType _serverTypeTmp;

    /// <summary>
    /// Set while SetServerType writes isOn. Each write raises onValueChanged, which would otherwise
    /// re-enter SetServerType.
    /// </summary>
    private bool _ignoreToggles;

    void Awake() {
        if (_toggleOfficial != null)
            _toggleOfficial.onValueChanged.AddListener(HandleToggleOfficial);

        if (_toggleOfficialTest != null)
            _toggleOfficialTest.onValueChanged.AddListener(HandleToggleOfficialTest);

        if (_toggleCustom != null)
            _toggleCustom.onValueChanged.AddListener(HandleToggleCustom);
    }

	public void Open() {

		if (DebugHelper.AssertNonNull(_panel, "[UpdateServerSelection.Close] Panel not set", this))
			_panel.SetActive(true);

        // Resyncs the toggles and the custom field to the committed choice.
        SetServerType( true, _serverType );
    }

	public void Close(bool  apply) {

        if (apply) {

            _serverType = _serverTypeTmp;

            if (_updateServerSelection != null) {

                switch (_serverType) {

                    case ServerType.Official:
                        _updateServerSelection.ApplyOfficial();
                        break;

                    case ServerType.OfficialTest:
                        _updateServerSelection.ApplyOfficialTest();
                        break;

                    case ServerType.Custom:

                        // Without an input field nothing is applied, although Custom is already
                        // recorded as committed.
                        if (_inputCustomValue != null)
                            _updateServerSelection.ApplyCustom(_inputCustomValue.text);

                        break;
                }
            }
        }

		if (DebugHelper.AssertNonNull( _panel, "[UpdateServerSelection.Close] Panel not set", this ) )
			_panel.SetActive(false);
	}

    void OnDestroy() {

        if (_toggleOfficial != null)
            _toggleOfficial.onValueChanged.RemoveListener(HandleToggleOfficial);

        if (_toggleOfficialTest != null)
            _toggleOfficialTest.onValueChanged.RemoveListener(HandleToggleOfficialTest);

        if (_toggleCustom != null)
            _toggleCustom.onValueChanged.RemoveListener(HandleToggleCustom);
    }

    public void HandleToggleOfficial(bool value) {

        SetServerType(value, ServerType.Official);
    }

    public void HandleToggleOfficialTest(bool value) {

        SetServerType(value, ServerType.OfficialTest);
    }

    public void HandleToggleCustom(bool value) {

        SetServerType(value, ServerType.Custom);
    }

    /// <summary>
    /// A false value leaves the pending choice unchanged. Because every toggle is rewritten,
    /// unchecking the selected one turns it back on. For example, with Official pending, checking
    /// Custom makes Custom pending, clears Official and unlocks the custom field.
    /// </summary>
    private void SetServerType(bool value, ServerType type) {

        if (_ignoreToggles)
            return;

        _ignoreToggles = true;

        if (value)
            _serverTypeTmp = type;

        if (_toggleOfficial != null)
            _toggleOfficial.isOn = _serverTypeTmp == ServerType.Official;

        if (_toggleOfficialTest != null)
            _toggleOfficialTest.isOn = _serverTypeTmp == ServerType.OfficialTest;

        if (_toggleCustom != null)
            _toggleCustom.isOn = _serverTypeTmp == ServerType.Custom;

        // The custom address can be edited only while Custom is pending.
        if (_inputCustomValue != null)
            _inputCustomValue.interactable = _serverTypeTmp == ServerType.Custom;

        _ignoreToggles = false;
    }

    private enum ServerType {
        Official,
        OfficialTest,
        Custom
    }

}
