/*
 * The requested ID in _sLanguageIDRequested carries across reloads. SetLanguage records it even
 * when that language is not loaded, SetLanguages tries it first when choosing the current
 * language, and ClearLanguages fills it from the current language when it is empty. SetCurrent is
 * the only place the current language changes, and it moves the LanguageModified subscription
 * along with it, so only edits to the current language reach LanguageCurrentModified.
 */
using System;
using System.Collections.Generic;
using NordaVan.TCore.TUtilities;
using UnityEngine;

namespace NordaVan.TCoreContent.TUtilities.TLocalisation
{
	// Holds the loaded languages and the current one. A language asked for before it is loaded becomes current when it arrives;
	// without one asked for, the first loaded language is current.
	public class LocalisationManager : SingletonCSharp<LocalisationManager>
	{
		#region Fields
		private List<LocalisationLanguage> _languages = new List<LocalisationLanguage>();
		private LocalisationLanguage _language;
		private string _sLanguageIDRequested;
		#endregion

		#region Events
		public event Action<LocalisationLanguage> LanguageChanged;
		public event Action<LocalisationLanguage> LanguageCurrentModified;
		public event Action<List<LocalisationLanguage>> LanguagesChanged;
		#endregion

		#region Properties
		public LocalisationLanguage Language
		{
			get { return _language; }
		}
		public List<LocalisationLanguage> Languages
		{
			get { return _languages; }
		}
		#endregion

		#region Public methods
		public bool SetLanguage(string id, bool force)
		{
			if (String.IsNullOrEmpty(id))
			{
				return false;
			}

			// The ID is stored before the lookup, so a language that is not loaded yet is picked
			// up by the next SetLanguages call.
			_sLanguageIDRequested = id;
			LocalisationLanguage language = _languages.Find(x => x.ID == id);
			if (language == null)
			{
				Debug.LogWarning("[LocalisationManager.SetLanguage] Language not loaded. ID: " + id);
				return false;
			}

			bool changed = SetCurrent(language);
			// force raises LanguageChanged again even when this language was already current.
			if (changed || force)
			{
				OnLanguageChanged();
			}
			// True means the language is loaded, whether or not the current language changed.
			return true;
		}

		public void SetLanguages(List<LocalisationLanguage> languages)
		{
			// The list is copied, so later changes to the caller's list do not reach the manager.
			// A null list becomes an empty one, and null entries are dropped.
			_languages = languages != null ? new List<LocalisationLanguage>(languages) : new List<LocalisationLanguage>();
			_languages.RemoveAll(x => x == null);

			// The current language is chosen in this order: the requested ID, then the previous
			// current language's ID, then the first entry. For example, if "fr" was requested,
			// only de and en are loaded and en was current, en stays current; with no previous
			// language, de is chosen.
			LocalisationLanguage current = FindLanguage(_sLanguageIDRequested);
			if (current == null && _language != null)
			{
				current = FindLanguage(_language.ID);
			}
			if (current == null && _languages.Count > 0)
			{
				current = _languages[0];
			}

			bool changed = SetCurrent(current);
			// LanguagesChanged fires on every call, and before LanguageChanged, so its handlers
			// already see the new list.
			if (LanguagesChanged != null)
			{
				LanguagesChanged.Invoke(_languages);
			}
			// LanguageChanged fires only when the current language changed to a non-null one;
			// losing every language raises LanguagesChanged alone.
			if (changed && _language != null)
			{
				OnLanguageChanged();
			}
		}

		public void ClearLanguages()
		{
			if (_language != null && String.IsNullOrEmpty(_sLanguageIDRequested))
			{
				// a reload picks the same language again
				_sLanguageIDRequested = _language.ID;
			}
			// Clearing the current language unsubscribes from it, and no LanguageChanged event is
			// raised.
			SetCurrent(null);
			_languages = new List<LocalisationLanguage>();
			if (LanguagesChanged != null)
			{
				LanguagesChanged.Invoke(_languages);
			}
		}
		#endregion

		#region Private methods
		private LocalisationLanguage FindLanguage(string id)
		{
			if (String.IsNullOrEmpty(id))
			{
				return null;
			}
			return _languages.Find(x => x.ID == id);
		}

		private bool SetCurrent(LocalisationLanguage language)
		{
			// For the same reference nothing changes and no handler is moved, so callers get false
			// and raise no event.
			if (language == _language)
			{
				return false;
			}
			if (_language != null)
			{
				_language.LanguageModified -= HandleLanguageModified;
			}
			_language = language;
			if (_language != null)
			{
				_language.LanguageModified += HandleLanguageModified;
			}
			return true;
		}

		private void OnLanguageChanged()
		{
			if (LanguageChanged != null)
			{
				LanguageChanged.Invoke(_language);
			}
		}

		private void HandleLanguageModified(LocalisationLanguage language)
		{
			// Edits of any language other than the current one are ignored.
			if (language != _language)
			{
				return;
			}
			if (LanguageCurrentModified != null)
			{
				LanguageCurrentModified.Invoke(language);
			}
		}
		#endregion
	}
}
