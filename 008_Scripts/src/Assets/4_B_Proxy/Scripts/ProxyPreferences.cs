/*
 * Binds the proxy settings UI (three mode toggles and four input fields) to the ApplicationProxy
 * instance in both directions. Proxy events refill the toggles and fields. Toggle changes write
 * the mode back, and finished edits write all four field values back. _ignoreUIChanges stops
 * values the code writes into the UI from being sent back as user edits. Awake subscribes and
 * renders the current mode; OnDestroy unsubscribes.
 */
using System.Net;
using NordaVan.TCore.TUtilities;
using UnityEngine;
using UnityEngine.UI;

public class ProxyPreferences : MonoBehaviour
{

	[SerializeField]
	private Toggle _toggleNone;

	[SerializeField]
	private Toggle _toggleSystem;

	[SerializeField]
	private Toggle _toggleCustom;

	[SerializeField]
	private InputField _inputUsername;

	[SerializeField]
	private InputField _inputPassword;

	[SerializeField]
	private InputField _inputAddress;

	[SerializeField]
	private InputField _inputPort;

    [SerializeField]
    private GameObject _systemProxyTogglePanel;

    /// <summary>
    /// True while this code writes to the toggles or fields. Setting Toggle.isOn raises
    /// onValueChanged, and HandleToggle and HandleInputChanged return early while this is set.
    /// </summary>
    private bool _ignoreUIChanges;

    /// <summary>
    /// The "Active" properties only change whether a field is interactable. Fields stay visible
    /// with their text.
    /// </summary>
    private bool InputUsernameActive {
		set { SetActiveInputField( _inputUsername, value ); }
	}


	private bool InputPasswordActive {
		set { SetActiveInputField( _inputPassword, value ); }
	}


	private bool InputAddressActive {
		set { SetActiveInputField( _inputAddress, value ); }
	}


	private bool InputPortActive {
		set { SetActiveInputField( _inputPort, value ); }
	}


	/// <summary>
	/// Getters return null when the field is not assigned.
	/// </summary>
	private string InputUsernameText {
		set { SetInputFieldValue( _inputUsername, value ); }
		get { return GetInputFieldValue( _inputUsername ); }
	}


	private string InputPasswordText {
		set { SetInputFieldValue( _inputPassword, value ); }
		get { return GetInputFieldValue( _inputPassword ); }
	}


	private string InputAddressText {
		set { SetInputFieldValue( _inputAddress, value ); }
		get { return GetInputFieldValue( _inputAddress ); }
	}


	private string InputPortText {
		set { SetInputFieldValue( _inputPort, value ); }
		get { return GetInputFieldValue( _inputPort ); }
	}

    /// <summary>
    /// Without a proxy instance no listener is added at all, and the UI stays as the scene left it.
    /// </summary>
    void Awake() {
        Debug.Log("[ProxyPreferences.Awake]");

        var proxy = SingletonCSharp<ApplicationProxy>.Instance;
        if (proxy == null)
            return;

        proxy.ProxyModeChanged += HandleProxyModeChanged;
        proxy.CustomProxyChanged += HandleCustomProxyChanged;
        proxy.SystemProxyChanged += HandleSystemProxyChanged;

        if (_toggleNone != null)
            _toggleNone.onValueChanged.AddListener(HandleToggleProxyNone);

        if (_toggleSystem != null)
            _toggleSystem.onValueChanged.AddListener(HandleToggleProxySystem);

        if (_toggleCustom != null)
            _toggleCustom.onValueChanged.AddListener(HandleToggleProxyCustom);

        if (_inputUsername != null)
            _inputUsername.onEndEdit.AddListener(HandleInputChanged);

        if (_inputPassword != null)
            _inputPassword.onEndEdit.AddListener(HandleInputChanged);

        if (_inputAddress != null)
            _inputAddress.onEndEdit.AddListener(HandleInputChanged);

        if (_inputPort != null)
            _inputPort.onEndEdit.AddListener(HandleInputChanged);

        HandleProxyModeChanged( proxy.Mode );
    }

    void OnDestroy() {
        var proxy = SingletonCSharp<ApplicationProxy>.Instance;
        if (proxy != null) {
            proxy.ProxyModeChanged -= HandleProxyModeChanged;
            proxy.CustomProxyChanged -= HandleCustomProxyChanged;
            proxy.SystemProxyChanged -= HandleSystemProxyChanged;
        }

        if (_toggleNone != null)
            _toggleNone.onValueChanged.RemoveListener(HandleToggleProxyNone);

        if (_toggleSystem != null)
            _toggleSystem.onValueChanged.RemoveListener(HandleToggleProxySystem);

        if (_toggleCustom != null)
            _toggleCustom.onValueChanged.RemoveListener(HandleToggleProxyCustom);

        if (_inputUsername != null)
            _inputUsername.onEndEdit.RemoveListener(HandleInputChanged);

        if (_inputPassword != null)
            _inputPassword.onEndEdit.RemoveListener(HandleInputChanged);

        if (_inputAddress != null)
            _inputAddress.onEndEdit.RemoveListener(HandleInputChanged);

        if (_inputPort != null)
            _inputPort.onEndEdit.RemoveListener(HandleInputChanged);
    }

    #region Proxy UI

    /// <summary>
    /// Clears and locks all four fields, sets the toggles, then fills fields for System or Custom.
    /// For None they stay empty and locked.
    /// </summary>
    private void HandleProxyModeChanged(ApplicationProxy.ProxyMode mode) {

        Debug.Log("[ProxyPreferences.HandleProxyModeChanged] mode: " + mode);

        var applicationProxy = SingletonCSharp<ApplicationProxy>.Instance;
        if (applicationProxy == null)
            return;

        _ignoreUIChanges = true;

		InputUsernameActive = InputPasswordActive = InputAddressActive = InputPortActive = false;

		InputUsernameText = InputPasswordText = InputAddressText = InputPortText = null;

		SetToggles(mode);

		switch (mode) {
			case ApplicationProxy.ProxyMode.System:
				// A null proxy object is passed; the handlers ignore that argument.
				HandleSystemProxyChanged(applicationProxy.SystemProxyData, null);
				break;

			case ApplicationProxy.ProxyMode.Custom:
				HandleCustomProxyChanged(applicationProxy.CustomProxyData, null);
				break;
		}

        _ignoreUIChanges = false;
	}

	/// <summary>
	/// Does nothing unless the current mode is Custom, so events for an inactive configuration
	/// never overwrite the fields. In Custom mode all four fields become editable.
	/// </summary>
	private void HandleCustomProxyChanged(ApplicationProxy.ProxyData data, IWebProxy proxy) {

		if (SingletonCSharp< ApplicationProxy >.Instance != null  && SingletonCSharp< ApplicationProxy >.Instance.Mode != ApplicationProxy.ProxyMode.Custom )
			return;

		InputUsernameActive   = InputPasswordActive = InputAddressActive  = InputPortActive   =  true;

		// The previous guard value is saved and restored rather than reset to false. That way a
		// call from HandleProxyModeChanged keeps the guard on until that method finishes.
		var ignoreUiChanges = _ignoreUIChanges;
        _ignoreUIChanges = true;
		InputUsernameText = data.Username;
		InputPasswordText = data.Password;
		InputAddressText  = data.Address;
		InputPortText     = data.Port.ToString();
        _ignoreUIChanges = ignoreUiChanges;
    }

	/// <summary>
	/// Acts only in System mode. Username and password stay editable, while address and port are
	/// shown but locked.
	/// </summary>
	private void HandleSystemProxyChanged(ApplicationProxy.ProxyData data, IWebProxy proxy) {

		if (SingletonCSharp<ApplicationProxy>.Instance != null && SingletonCSharp<ApplicationProxy>.Instance.Mode != ApplicationProxy.ProxyMode.System)
			return;

        InputUsernameActive = InputPasswordActive = true;
		InputAddressActive = InputPortActive = false;

        var ignoreUiChanges = _ignoreUIChanges;
        _ignoreUIChanges = true;
        InputUsernameText = data.Username;
		InputPasswordText = data.Password ;
		InputAddressText = data.Address ;
		InputPortText = data.Port.ToString() ;
        _ignoreUIChanges = ignoreUiChanges;
    }

    #endregion

    #region UI Event handler

    /// <summary>
    /// Runs when editing ends in any field. Every field's current value is sent through SetData,
    /// not just the edited one.
    /// </summary>
    private void HandleInputChanged(string value) {

        Debug.Log("[ProxyPreferences.HandleInputChanged]");

		if (_ignoreUIChanges)
			return;

		SetData();
	}

	public void HandleToggleProxyNone(bool value) {

		HandleToggle(value, ApplicationProxy.ProxyMode.None);
	}


	public void HandleToggleProxySystem(bool value) {

		HandleToggle(value, ApplicationProxy.ProxyMode.System);
	}

	public void HandleToggleProxyCustom(bool value) {

		HandleToggle(value, ApplicationProxy.ProxyMode.Custom);
	}

	/// <summary>
	/// Turning a toggle on sets that mode. If turning one off leaves no toggle on, the current mode
	/// is written back to the toggles. For example, unchecking the active Custom toggle re-checks
	/// Custom. That re-entry calls this method with true and assigns the same mode again.
	/// </summary>
	private void HandleToggle(bool value, ApplicationProxy.ProxyMode mode) {

		var applicationProxy = SingletonCSharp<ApplicationProxy>.Instance;
		if (applicationProxy == null)
			return;

        if (_ignoreUIChanges)
            return;

        if (value)
			SingletonCSharp<ApplicationProxy>.Instance.Mode = mode;

		// avoid all toggles off state
		if (!value) {
			bool isValid = false;

			if (_toggleNone != null)
				isValid |= _toggleNone.isOn;

			if (_toggleSystem != null)
				isValid |= _toggleSystem.isOn;

			if (_toggleCustom != null)
				isValid |= _toggleCustom.isOn;

			if (!isValid)
				SetToggles( applicationProxy.Mode );
		}
	}


	/// <summary>
	/// Sends all four field values whatever the mode.
	/// </summary>
	private void SetData() {

		var applicationProxy = SingletonCSharp<ApplicationProxy>.Instance;
		if (applicationProxy == null)
			return;

		int port;
		// An empty or non-numeric port such as "80a" becomes 0.
		if (!int.TryParse(InputPortText, out port))
			port = 0;

		applicationProxy.SetData( InputAddressText, port, InputUsernameText, InputPasswordText );
	}

	private void SetActiveInputField(InputField inputField, bool value) {
		if (inputField != null) {
			inputField.interactable = value;
		}
	}

	private void SetInputFieldValue(InputField inputField, string value) {
		if (inputField != null) {
			inputField.text = value;
		}
	}

	private string GetInputFieldValue(InputField inputField) {
		if (inputField == null)
			return null;

		return inputField.text;
	}


	/// <summary>
	/// Turns on exactly one toggle for None, System or Custom. Any other mode value turns all three
	/// off.
	/// </summary>
	private void SetToggles(ApplicationProxy.ProxyMode mode) {

		bool toggleNoneOn = false;
		bool toggleCustomOn = false;
		bool toggleSystemOn = false;

		switch (mode) {
			case ApplicationProxy.ProxyMode.None:
				toggleNoneOn = true;
				break;
			case ApplicationProxy.ProxyMode.System:
				toggleSystemOn = true;
				break;
			case ApplicationProxy.ProxyMode.Custom:
				toggleCustomOn = true;
				break;
		}

		if (_toggleNone != null)
			_toggleNone.isOn = toggleNoneOn;

		if (_toggleSystem != null)
			_toggleSystem.isOn = toggleSystemOn;

		if (_toggleCustom != null)
			_toggleCustom.isOn = toggleCustomOn;
	}

	#endregion
}
