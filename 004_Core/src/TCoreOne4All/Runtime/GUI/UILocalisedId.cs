/*
 * Turns LocalisationManager language events into per-object LanguageChanged events that carry this
 * component, so owners can refresh text tied to ItemID. It subscribes in Start and fires once
 * straight away for the current language. On destruction it unsubscribes and raises ItemDestroyed
 * so owners can drop their reference.
 */
using System;
using NordaVan.TCore.TUtilities;
using NordaVan.TCoreContent.TUtilities.TLocalisation;
using NordaVan.TCoreContent.TUtilities.TLocalisation.TUI;
using UnityEngine;

namespace NordaVan.CoreOne4All.GUI
{
    /// <summary>
    /// MonoBehaviour to insert item ID on UI GUI-Items.
    /// </summary>
    public class UILocalisedID : MonoBehaviour
    {
        public String ItemID
        {
            get; set;
        }

        public event Action<UILocalisedID> LanguageChanged;
        public event Action<UILocalisedID> ItemDestroyed;

        void Start()
        {
            // If there is no manager at Start, the component never subscribes and never fires
            // LanguageChanged.
            if (SingletonCSharp<LocalisationManager>.Instance == null)
            {
                return;
            }

            Register();

            HandleLanguageChanged(SingletonCSharp<LocalisationManager>.Instance.Language);
        }

        void OnDestroy()
        {
            Unregister();

            ItemDestroyed?.Invoke(this);
        }

        void Register()
        {
            // Removing the handlers first stops repeated registration from adding them twice.
            Unregister();

            if (SingletonCSharp<LocalisationManager>.Instance != null)
            {
                SingletonCSharp<LocalisationManager>.Instance.LanguageChanged += HandleLanguageChanged; // React to language set
                SingletonCSharp<LocalisationManager>.Instance.LanguageCurrentModified += HandleLanguageChanged;
            }
        }

        void Unregister()
        {
            if (SingletonCSharp<LocalisationManager>.Instance != null)
            {
                SingletonCSharp<LocalisationManager>.Instance.LanguageChanged -= HandleLanguageChanged;
                SingletonCSharp<LocalisationManager>.Instance.LanguageCurrentModified -= HandleLanguageChanged;
            }
        }

        /// <summary>
        /// Both manager events arrive here. The language argument is ignored, and listeners receive
        /// this component.
        /// </summary>
        void HandleLanguageChanged(LocalisationLanguage args)
        {
            LanguageChanged?.Invoke(this);
        }
    }
}
