/*
 * Loads JSON language files from Unity's Resources under a set path, keeping only text assets
 * whose name starts with the given prefix. It turns them into results the same way the other
 * loaders do, and it runs synchronously.
 */
using System.Collections;
using System.Collections.Generic;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TFileIO;
using System;
using NordaVan.TCore.TUtilities;
using UnityEngine;

namespace NordaVan.TCoreContent.TUtilities.TLocalisation
{
	public class LocalisationLoaderResourcesJSON : LocalisationLoader
	{
		[Header("Custom loader properties")]
		[SerializeField]
		private string _resourcePath = "Localisation";
		[SerializeField]
		private string _assetNamePattern = "LocalisationLanguage_";
		[SerializeField]
		[EnumFlags]
		private LanguageMergeOverwrite _overwriteFlagsLocal;

		public override bool IsAsync
		{
			get { return false;}
		}

		public override void Load(List<LocalisationLoaderResult> allResults)
		{
			TextAsset[] assets = Resources.LoadAll<TextAsset>(_resourcePath);
			// Both sides are lowercased, so the prefix check ignores case: an asset named
			// localisationlanguage_de matches LocalisationLanguage_.
			string assetPattern = _assetNamePattern.ToLower();
			List<LocalisationLanguage> languages = new List<LocalisationLanguage>();
			foreach (TextAsset textAsset in assets)
			{
				if (!textAsset.name.ToLower().StartsWith(assetPattern))
				{
					continue;
				}
				// AddOrMergeLanguage ignores a null parse result, so a bad asset is simply
				// skipped.
				JSONLocalisation.JSONLocalisationLanguage json = LoadJson(textAsset);
				LocalisationLanguage newLanguage = CreateLanguage(json);
				AddOrMergeLanguage(ref languages, newLanguage, _overwriteFlagsLocal);
			}

			List<LocalisationLoaderResult> results = CreateResult(languages);
			if (results != null && results.Count > 0)
			{
				allResults.AddRange(results);
			}

			if (LoadComplete != null)
			{
				LoadComplete.Invoke(results);
			}
		}

		public override IEnumerator LoadAsync(List<LocalisationLoaderResult> allResults)
		{
			Load(allResults);
			yield break;
		}
		/// <summary>
		/// Parse errors are logged with the asset name and return null; backslash-n sequences are
		/// converted only on success.
		/// </summary>
		private JSONLocalisation.JSONLocalisationLanguage LoadJson(TextAsset textAsset)
		{
			JSONLocalisation.JSONLocalisationLanguage json = null;
			try
			{
				json = JsonUtility.FromJson<JSONLocalisation.JSONLocalisationLanguage>(textAsset.text);
			}
			catch (Exception e)
			{
				Debug.LogError("[LocalisationLoaderResourcesJSON.LoadJson] Exception: " + e.Message + "\ntextAsset: " + textAsset.name);
			}

			if (json == null)
			{
				return null;
			}
			json.ApplySpecialChars();
			return json;
		}
	}
}
