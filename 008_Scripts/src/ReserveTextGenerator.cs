/*
 * Builds a two-line reserve text and emits it through TextChanged: the localized title with a
 * percentage value, then the localized load title with a load state. Localized strings are cached
 * on each language change, starting in Start. SetChargeValue and SetChargeStatusID each update one
 * part and rebuild the text.
 */
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;
using NordaVan.TCoreContent.TUtilities.TLocalisation;
using UnityEngine;

public class ReserveTextGenerator : MonoBehaviour
{
	[SerializeField]
	private string _idTitle;
	[SerializeField]
	private string _idLoadTitle;

	private string _title;
	private string _loadTitle;
	/// <summary>
	/// Default state ID used until SetChargeStatusID replaces it; it is resolved again on every
	/// language change.
	/// </summary>
	private string _idLoadState = "C_24_LOADSTATUS_CHARGE";
	private string _value;
	private string _loadState;

	public NordaVan.TCore.TUtilities.TTypes.TUnityEvents.StringArgumentEvent TextChanged;

	private void Start()
	{
		if (SingletonCSharp<LocalisationManager>.Instance != null)
		{
			SingletonCSharp<LocalisationManager>.Instance.LanguageChanged += HandleLanguageChanged;
			HandleLanguageChanged(SingletonCSharp<LocalisationManager>.Instance.Language);
		}
	}

	private void OnDestroy()
	{
		if (SingletonCSharp<LocalisationManager>.Instance != null)
		{
			SingletonCSharp<LocalisationManager>.Instance.LanguageChanged -= HandleLanguageChanged;
		}
	}

	public void SetChargeStatusID(string id)
	{
		_idLoadState = id;
		// Without a manager or an active language, the ID changes but the previous _loadState text
		// stays in place.
		if (SingletonCSharp<LocalisationManager>.Instance != null && SingletonCSharp<LocalisationManager>.Instance.Language != null)
		{
			_loadState = SingletonCSharp<LocalisationManager>.Instance.Language.GetText(_idLoadState);
		}
		GenerateText();
	}

	public void SetChargeValue(string value)
	{
		_value = value;
		GenerateText();
	}

	private void HandleLanguageChanged(LocalisationLanguage language)
	{
		if (language == null)
		{
			return;
		}
		_title = language.GetText(_idTitle);
		_loadTitle = language.GetText(_idLoadTitle);
		_loadState = language.GetText(_idLoadState);
		GenerateText();
	}

	/// <summary>
	/// Example: "Reserve", "80", "Status" and "Charging" give "Reserve 80%\nStatus Charging". The
	/// newline is always added, and a missing title leaves the value line starting with a space.
	/// </summary>
	private void GenerateText()
	{
		string text = "";
		if (!string.IsNullOrEmpty(_title))
		{
			text += _title;
		}
		if (!string.IsNullOrEmpty(_value))
		{
			text = text + " " + _value + "%";
		}
		text += "\n";
		if (!string.IsNullOrEmpty(_loadTitle))
		{
			text += _loadTitle;
		}
		if (!string.IsNullOrEmpty(_loadState))
		{
			text = text + " " + _loadState;
		}
		if (TextChanged != null)
		{
			TextChanged.Invoke(text);
		}
	}
}
