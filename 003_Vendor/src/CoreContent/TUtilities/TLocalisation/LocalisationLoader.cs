/*
 * Defines the JSON shape of a language file and the shared base for the loader components. A
 * concrete loader reads its source and turns each parsed XML or JSON language into a
 * LocalisationLanguage through CreateLanguage. It folds languages with the same ID together via
 * AddOrMergeLanguage and wraps the outcome with CreateResult, so each language carries this
 * loader's global overwrite flags and priority. Sync loaders do their work in Load and async ones
 * in LoadAsync; both append to the shared result list passed in.
 */
using System.Collections;
using System.Collections.Generic;
using NordaVan.TCore.TFileIO;
using NordaVan.TCore.TFileIO.TXML;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine;
using System;

namespace NordaVan.TCoreContent.TUtilities.TLocalisation
{
	#region JSON structure

	/// <summary>
	/// JsonUtility matches the serialised field names id, name, translations and value against JSON
	/// keys, so renaming one of these fields changes the expected file format.
	/// </summary>
	public class JSONLocalisation
	{
		#region Language container
		[Serializable]
		public class JSONLocalisationLanguage
		{
			[SerializeField]
			private string id = "xx";
			[SerializeField]
			private string name = "default";
			[SerializeField]
			private JSONLanguageItem[] translations;

			public string ID
			{
				get { return id; }
				set { id = value; }
			}
			public string Name
			{
				get { return name; } 
				set { name = value; }
			}
			public JSONLanguageItem[] Translations
			{
				get { return translations; } 
				set { translations = value; }
			}

			/// <summary>
			/// Turns the two-character sequence backslash-n into a real line break, so a value
			/// written as Hello\nWorld in the file shows on two lines; null items and empty values
			/// are skipped.
			/// </summary>
			public void ApplySpecialChars()
			{
				if (translations == null)
				{
					return;
				}

				for (int i = 0; i < translations.Length; ++i)
				{
					JSONLanguageItem item = translations[i];
					if (item == null || String.IsNullOrEmpty(item.Value))
					{
						continue;
					}
					item.Value = item.Value.Replace(@"\n", "\n");
				}
			}
		}
		#endregion
		#region Language text item
		[Serializable]
		public class JSONLanguageItem
		{
			[SerializeField]
			private string id = "";
			[SerializeField]
			private string value = "";

			public string ID
			{
				get { return id; }
				set { id = value;}
			}
			public string Value
			{
				get { return value; } 
				set { this.value = value; }
			}
		}
		#endregion
	}
	#endregion

	#region Base class abstract loader

	public abstract class LocalisationLoader : MonoBehaviour
	{
		/// <summary>
		/// These flags and the priority travel with every result and apply when results from all
		/// loaders are merged, while the loaders shown here use their own local flags for merging
		/// within a single load.
		/// </summary>
		[Header("Global result merge")]
		[SerializeField, EnumFlags]
		private LanguageMergeOverwrite _overwriteFlags;
		[SerializeField]
		private int _priority;

		[Header("Local notify")]
		[SerializeField]
		public LocalisationLoaderResultArgumentEvent LoadComplete;


		public LanguageMergeOverwrite OverwriteFlags
		{
			get { return _overwriteFlags; } 
			set { _overwriteFlags = value; }
		}
		public int Priority
		{
			get { return _priority; } 
			set { _priority = value; }
		}

		[Header("Sprite from Resources")]
		[SerializeField]
		private string _spriteResourceFolder = "Localisation/Sprites/Flags";

		public string SpriteResourceFolder
		{
			get { return _spriteResourceFolder;}
			set { _spriteResourceFolder = value;}
		}

		public abstract bool IsAsync { get; }

		public abstract void Load(List<LocalisationLoaderResult> allResults);
		public abstract IEnumerator LoadAsync(List<LocalisationLoaderResult> allResults);

		protected Sprite LoadSprite(string languageID)
		{
			return LocalisationHelper.LoadFlagSpriteFromResources(_spriteResourceFolder, languageID);
		}

		/// <summary>
		/// Returns null rather than an empty list when there are no languages, so callers and
		/// LoadComplete listeners must handle a null result.
		/// </summary>
		protected List<LocalisationLoaderResult> CreateResult(List<LocalisationLanguage> languages)
		{
			if (languages == null || languages.Count == 0)
			{
				return null;
			}

			List<LocalisationLoaderResult> results = new List<LocalisationLoaderResult>();
			foreach (LocalisationLanguage language in languages)
			{
				LocalisationLoaderResult result = new LocalisationLoaderResult(language, OverwriteFlags, Priority);
				results.Add(result);
			}
			return results;
		}

		/// <summary>
		/// Matches by ID: an unseen language is added by reference, and a known one absorbs the new
		/// one in place via Merge. A null list or language is ignored, which lets loaders pass
		/// failed parses straight through.
		/// </summary>
		public static void AddOrMergeLanguage(ref List<LocalisationLanguage> languages, LocalisationLanguage language, LanguageMergeOverwrite overwriteFlags)
		{
			if (languages == null || language == null)
			{
				return;
			}

			LocalisationLanguage localisationLanguage = languages.Find(x => x.ID == language.ID);
			if (localisationLanguage == null)
			{
				languages.Add(language);
			}
			else
			{
				localisationLanguage.Merge(language, overwriteFlags);
			}
		}
		/// <summary>
		/// Returns null for a missing language or an empty ID. Duplicate text IDs keep the first
		/// value and log a warning, so two entries with ID greeting keep the first text. The icon
		/// is loaded from the sprite folder using the language ID.
		/// </summary>
		protected LocalisationLanguage CreateLanguage(XMLLocalisation.XMLLocalisationLanguage language)
		{
			if (language == null || String.IsNullOrEmpty(language._sID))
			{
				return null;
			}

			Dictionary<string, string> texts = new Dictionary<string, string>();
			if (language._languageSettings != null)
			{
				foreach (XMLLocalisation.XMLLanguageItem item in language._languageSettings)
				{
					if (texts.ContainsKey(item._sID))
					{
						Debug.LogWarning("[LocalisationLoader.CreateLanguage] Key already in dictionary. ID: " + item._sID);
						continue;
					}
					texts.Add(item._sID, item._sText);
				}
			}

			Sprite icon = LoadSprite(language._sID);
			LocalisationLanguage newLanguage = new LocalisationLanguage(language._sID, language._sName, icon, texts);
			return newLanguage;
		}

		protected LocalisationLanguage CreateLanguage(JSONLocalisation.JSONLocalisationLanguage language)
		{
			if (language == null || String.IsNullOrEmpty(language.ID))
			{
				return null;
			}

			Dictionary<string, string> texts = new Dictionary<string, string>();
			if (language.Translations != null)
			{
				JSONLocalisation.JSONLanguageItem[] json = language.Translations;
				foreach (JSONLocalisation.JSONLanguageItem item in json)
				{
					if (texts.ContainsKey(item.ID))
					{
						Debug.LogWarning("[LocalisationLoader.CreateLanguage] Key already in dictionary. ID: " + item.ID);
						continue;
					}
					texts.Add(item.ID, item.Value);
				}
			}

			Sprite icon = LoadSprite(language.ID);
			LocalisationLanguage newLanguage = new LocalisationLanguage(language.ID, language.Name, icon, texts);
			return newLanguage;
		}
	}

	#endregion
}
