/*
 * Formats the last received float with the culture of the current localisation language and raises
 * the string, and formats it again whenever the language changes. The culture is resolved lazily
 * on first read, which is also when the component subscribes to LanguageChanged; OnDestroy removes
 * that subscription.
 */
using System.Globalization;
using NordaVan.TCoreContent.TUtilities.TLocalisation;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;
using NordaVan.Albevex.SalesApp;
using LocalisationHelper = NordaVan.Albevex.SalesApp.LocalisationHelper;
using UnityEngine;



public class FloatToFormatedString : MonoBehaviour
{
    [SerializeField]
    private string _format = "F2";

    [SerializeField]
    private StringArgumentEvent _formatedStringChanged = null;


    private float _value;



    private CultureInfo _cultureInfo = null;
    public CultureInfo CultureInfo
    {
        get
        {
            // Removing the handler before adding it keeps repeated resolution attempts from
            // subscribing twice.
            if (_cultureInfo == null && SingletonCSharp<LocalisationManager>.Instance != null)
            {
                // Cache.
                SingletonCSharp<LocalisationManager>.Instance.LanguageChanged -= HandleLanguageChanged;
                SingletonCSharp<LocalisationManager>.Instance.LanguageChanged += HandleLanguageChanged;

                // HandleLanguageChanged stores the culture before calling HandleFloat, so the
                // nested read of this property returns the cached value instead of re-entering
                // this branch.
                HandleLanguageChanged(SingletonCSharp<LocalisationManager>.Instance.Language);
            }

            return _cultureInfo;
        }
    }



    private void OnDestroy()
    {
        if (SingletonCSharp<LocalisationManager>.Instance != null)
        {
            SingletonCSharp<LocalisationManager>.Instance.LanguageChanged -= HandleLanguageChanged;
        }
    }



    public void HandleFloat(float value)
    {
        // Stored even without listeners so a later language change can re-emit it.
        _value = value;

        if (_formatedStringChanged == null)
        {
            return;
        }

        _formatedStringChanged.Invoke(LocalisationHelper.FormatFloat(value, _format, CultureInfo));
    }



    private void HandleLanguageChanged(LocalisationLanguage language)
    {
        // Both a null language and a language without a culture fall back to the invariant
        // culture.
        CultureInfo cultureInfo = language != null ? language.CultureInfo : CultureInfo.InvariantCulture;
        _cultureInfo = cultureInfo ?? CultureInfo.InvariantCulture;

        HandleFloat(_value);
    }
}
