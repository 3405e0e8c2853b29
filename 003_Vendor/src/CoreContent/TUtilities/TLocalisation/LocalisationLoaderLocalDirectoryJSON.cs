/*
 * Loads every file that matches the search pattern in the top level of a directory and parses each
 * one as a JSON language. Files sharing an ID are merged using the local flags, then the results
 * are appended to the shared list and LoadComplete is raised. It runs synchronously; LoadAsync
 * just calls Load and finishes at once.
 */
using System.Collections;
using System.Collections.Generic;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TFileIO;
using System.IO;
using System;
using NordaVan.TCore.TUtilities;
using UnityEngine;

namespace NordaVan.TCoreContent.TUtilities.TLocalisation
{
	public class LocalisationLoaderLocalDirectoryJSON : LocalisationLoader
	{
		[SerializeField]
		[EnumFlags]
		private LanguageMergeOverwrite _overwriteFlagsLocal;
		[Header("Custom loader properties")]
		[SerializeField]
		private URIBuilder _uriBuilder = new URIBuilder();
		[SerializeField]
		private string _searchPattern = "*.json";

		public URIBuilder URIBuilder
		{
			get { return _uriBuilder;}
		}
		public string SearchPattern
		{
			get { return _searchPattern; }
			set { _searchPattern = value; }
		}
		public override bool IsAsync
		{
			get { return false; }
		}

		public override void Load(List<LocalisationLoaderResult> allResults)
		{
			string[] files = null;
			// A bad or missing directory is logged rather than thrown and leaves files null, so
			// the load yields no results and LoadComplete receives null.
			try
			{
				files = Directory.GetFiles(URIBuilder.URI, SearchPattern, SearchOption.TopDirectoryOnly);
			}
			catch (Exception e)
			{
				Debug.LogWarning("[LocalisationLoaderLocalDirectoryJSON.Load] Exception: " + e.Message);
			}

			List<LocalisationLanguage> languages = new List<LocalisationLanguage>();
			if (files != null)
			{
				foreach (string file in files)
				{
					JSONLocalisation.JSONLocalisationLanguage json = LoadJson(file);
					LocalisationLanguage newLanguage = CreateLanguage(json);
					AddOrMergeLanguage(ref languages, newLanguage, _overwriteFlagsLocal);
				}
			}

			// CreateResult returns null for an empty list, so allResults is only extended when
			// something loaded.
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
		/// Missing files, empty text and JSON that fails to parse all yield null, which
		/// CreateLanguage and AddOrMergeLanguage then pass over.
		/// </summary>
		private JSONLocalisation.JSONLocalisationLanguage LoadJson(string file)
		{
			if (!File.Exists(file))
			{
				return null;
			}
			string jsonText = File.ReadAllText(file);
			if (String.IsNullOrEmpty(jsonText))
			{
				return null;
			}

			JSONLocalisation.JSONLocalisationLanguage json = null;
			try
			{
				json = JsonUtility.FromJson<JSONLocalisation.JSONLocalisationLanguage>(jsonText);
			}
			catch (Exception e)
			{
				Debug.LogError("[LocalisationLoaderLocalDirectoryJSON.LoadJson] Exception: " + e.Message + "\nfile: " + file);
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
