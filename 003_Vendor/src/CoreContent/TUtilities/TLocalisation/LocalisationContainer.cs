/*
 * Holds one language: its ID, display name, flag icon and a table from text IDs to translated
 * strings, plus UnityEvent types for passing one language or a list of them to inspector-wired
 * listeners. The Name and Icon setters, SetText and Merge each raise LanguageModified with the
 * language itself. During Merge the per-field notices are held back, and a single one is raised at
 * the end.
 */
using UnityEngine.Events;
using System.Collections.Generic;
using NordaVan.TCore.TUtilities;
using UnityEngine;
using System;

namespace NordaVan.TCoreContent.TUtilities.TLocalisation
{
	[Serializable]
	public class LocalisationLanguageArgumentEvent : UnityEvent<LocalisationLanguage>
	{

	}
	[Serializable]
	public class ListLocalisationLanguagesArgumentEvent : UnityEvent<List<LocalisationLanguage>>
	{

	}
	[Serializable]
	public class LocalisationLanguage
	{
		[SerializeField]
		private string _name;
		[SerializeField]
		private Sprite _icon;

		private bool _forceValueSet = false;

		public event Action<LocalisationLanguage> LanguageModified;

		public string ID { get; private set; }
		public string Name 
		{
			get { return _name; } 
			set 
			{ 
				// Unless _forceValueSet is true, assigning the current value returns early and
				// raises no event.
				if(!_forceValueSet && value == _name)
				{
					// no change to set
					return;
				}
				_name = value; 
				OnLanguageModified();
			}
		}
		public Sprite Icon
		{
			get { return _icon; } 
			set 
			{
				if(!_forceValueSet && value == _icon)
				{
					// no change to set
					return;
				}
				_icon = value; 
				OnLanguageModified();
			}
		}

		private System.Globalization.CultureInfo _cultureInfo;
		private bool _cultureInfoGetLock = false;
		public System.Globalization.CultureInfo CultureInfo
		{
			get
			{
				// lazy loading
				if (_cultureInfo == null && !_cultureInfoGetLock)
				{
					// lock the getter to avoid infinite recursion loops
					_cultureInfoGetLock = true;
					_cultureInfo = LocalisationHelper.GetCultureInfo(ID);
				}
				return _cultureInfo;
			}
		}

		public Dictionary<string, string> IDToTexts { get; private set; }

		private bool _invokeModified = true;

		/// <summary>
		/// The text dictionary is kept by reference, not copied.
		/// </summary>
		public LocalisationLanguage(string id, string name, Sprite icon, Dictionary<string, string> texts)
		{
			ID = id;
			Name = name;
			Icon = icon;
			IDToTexts = texts;
		}

		public string GetText(string id)
		{
			string value = null;
			if (IDToTexts != null && !String.IsNullOrEmpty(id))
			{
				IDToTexts.TryGetValue(id, out value);
			}
			return value;
		}

		public void SetText(string id, string text)
		{
			if (IDToTexts == null)
			{
				return;
			}

			// The event fires only for a new key or a differing value; a null table makes the call
			// do nothing.
			bool changed = false;
			if (IDToTexts.ContainsKey(id))
			{
				if (IDToTexts[id] != text)
				{
					IDToTexts[id] = text;
					changed = true;
				}
			}
			else
			{
				IDToTexts.Add(id, text);
				changed = true;
			}

			if (changed)
			{
				OnLanguageModified();
			}
		}

		public void Merge(LocalisationLanguage language, LanguageMergeOverwrite mergeFlags)
		{
			if (language == null)
			{
				return;
			}

			if (ID != language.ID)
			{
				Debug.LogWarning("[LocalisationLanguage.Merge] ID mismatch. ID: " + ID + " merge ID: " + language.ID);				
			}

			// With notices off, the Name and Icon setters below stay silent, and listeners get
			// exactly one event at the end even if nothing changed.
			_invokeModified = false;

			if ((mergeFlags & LanguageMergeOverwrite.ID) != 0)
			{
				ID = language.ID;
			}
			if ((mergeFlags & LanguageMergeOverwrite.Name) != 0)
			{
				Name = language.Name;
			}
			if ((mergeFlags & LanguageMergeOverwrite.Icon) != 0)
			{
				Icon = language.Icon;
			}
			// Missing keys are always added, while existing keys are replaced only with the Texts
			// flag, so with only Name set an existing entry keeps its old text.
			foreach (KeyValuePair<string, string> item in language.IDToTexts)
			{
				if (IDToTexts.ContainsKey(item.Key))
				{
					if ((mergeFlags & LanguageMergeOverwrite.Texts) != 0)
					{
						IDToTexts[item.Key] = item.Value;
					}
				}
				else
				{
					IDToTexts.Add(item.Key, item.Value);
				}
			}

			_invokeModified = true;
			OnLanguageModified();
		}

		private void OnLanguageModified()
		{
			if (!_invokeModified)
			{
				return;
			}
			if (LanguageModified != null)
			{
				LanguageModified.Invoke(this);
			}
		}
		public override string ToString()
		{
			return base.ToString() + " ID: " + ID + " Name: " + Name + " Hash: " + GetHashCode();
		}
	}
}
