/*
 * Produces a label text from a localized title, a value set from outside and a localized unit, and
 * emits it through TextChanged. Start subscribes to language changes and resolves the IDs once
 * right away. SetValue and every language change then rebuild the text from the cached strings.
 */
using NordaVan.TCore.TUtilities;
using NordaVan.TCoreContent.TUtilities.TLocalisation;
using UnityEngine;

public class IDValueTextGenerater : MonoBehaviour
{
	[SerializeField]
	private string _upperLanguageID;
	[SerializeField]
	private string _unitID;

	private string _value;
	private string _unit;
	private string _title;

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

	public void SetValue(string text)
	{
		_value = text;
		// Before Start has resolved them, _title and _unit are still null, so only the value is
		// emitted.
		GenerateText(_title, _value, _unit);
	}

    private void HandleLanguageChanged(LocalisationLanguage language)
    {
        if (language == null)
        {
            return;
        }
        
            
        _title = language.GetText(_upperLanguageID);
        _unit = language.GetText(_unitID);

        GenerateText(_title, _value, _unit);
    }

    /// <summary>
    /// The title goes on the first line and "value unit" on the second, so "Speed", "42" and "km/h"
    /// give "Speed\n42 km/h". With no value only the title remains and the unit is dropped. A null
    /// title gives "42 km/h", while an empty title still adds the newline.
    /// </summary>
    private void GenerateText(string title, string value, string unit)
    {
        string text = "";

        bool hasValue = !string.IsNullOrEmpty(value);
        if (title != null)
        {
            text = title;
            if (hasValue)
            {
                text += "\n";
            }
        }
        if (hasValue)
        {
            text += value;
			if (!string.IsNullOrEmpty(unit))
			{
				text = text + " " + unit;
			}
        }
        if (TextChanged != null)
        {
            TextChanged.Invoke(text);
        }
    }
}
