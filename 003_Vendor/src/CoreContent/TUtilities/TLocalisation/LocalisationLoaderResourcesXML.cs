/*
 * Loads XML language files from Unity's Resources under a set path and filters the text assets by
 * a case-insensitive name prefix. Languages with the same ID are merged using the local flags, and
 * the results are appended to the shared list. It runs synchronously, and LoadAsync just calls
 * Load.
 */
using System.Collections;
using System.Collections.Generic;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TFileIO;
using NordaVan.TCore.TFileIO.TXML;
using System;
using NordaVan.TCore.TUtilities;
using UnityEngine;

namespace NordaVan.TCoreContent.TUtilities.TLocalisation
{
	public class LocalisationLoaderResourcesXML : LocalisationLoader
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
			get { return false; }
		}

		public override void Load(List<LocalisationLoaderResult> allResults)
		{
			// When no text assets are found, the loop is skipped and LoadComplete receives null.
			TextAsset[] assets = Resources.LoadAll<TextAsset>(_resourcePath);
			string assetPattern = _assetNamePattern.ToLower();
			List<LocalisationLanguage> languages = new List<LocalisationLanguage>();
			foreach (TextAsset textAsset in assets)
			{
				if (!textAsset.name.ToLower().StartsWith(assetPattern))
				{
					continue;
				}
				XMLLocalisation.XMLLocalisationLanguage xml = LoadXML(textAsset);
				LocalisationLanguage newLanguage = CreateLanguage(xml);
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
		/// Parses the asset's text as XML; a null read drops the asset, and only a successful read
		/// has its special characters converted.
		/// </summary>
		private XMLLocalisation.XMLLocalisationLanguage LoadXML(TextAsset textAsset)
		{
			XMLLocalisation.XMLLocalisationLanguage xml = XMLIO.ReadXMLFromString<XMLLocalisation.XMLLocalisationLanguage>(textAsset.text, true);
			if (xml == null)
			{
				return null;
			}
			xml.ApplySpecialChars();
			return xml;
		}
	}
}
