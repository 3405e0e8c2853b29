/*
 * Holds a localised title ID and a URL for a clickable info entry, and raises Clicked with the URL
 * when HandleButtonClicked is called.
 */
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;
using NordaVan.TCoreContent.TUtilities.TLocalisation;
using NordaVan.TCoreContent.TUtilities.TLocalisation.TUI;
using UnityEngine;
using UnityEngine.UI;

namespace NordaVan.CoreOne4All.GUI
{
    /// <summary>
    /// MonoBehaviour to manage UI info-field button.
    /// </summary>
    public class UIInfoFieldButton : MonoBehaviour
    {
        [SerializeField] UILocalisedText _localisedTextTitle = null;

        [SerializeField] StringArgumentEvent _clicked = new StringArgumentEvent();

        public string URL
        {
            get; set;
        }

        /// <summary>
        /// When true, URL is treated as a localisation ID and the current language's text is sent
        /// instead. Nothing in InfoTextManager sets it, so it stays false there.
        /// </summary>
        public bool ResolveLocalisedURL
        {
            get; set;
        }

        public StringArgumentEvent Clicked
        {
            get { return _clicked; }
        }

        public virtual string Title
        {
            get { return _localisedTextTitle != null ? _localisedTextTitle.ID : null; }
            set
            {
                if (_localisedTextTitle != null)
                {
                    _localisedTextTitle.ID = value;
                }
            }
        }

        public void HandleButtonClicked()
        {
            _clicked?.Invoke(ResolveLocalisedURL ? LocalisationHelper.GetLocalisedTextForCurrentLanguage(URL) : URL);
        }
    }
}
