/*
 * Follows the same flow as the JSON directory loader, but for XML. Every file matching the pattern
 * in the top level of the directory is read as an XML language, files with the same ID are merged
 * using the local flags, and the results go into the shared list before LoadComplete fires.
 */
using System.Collections;
using System.Collections.Generic;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TFileIO;
using NordaVan.TCore.TFileIO.TXML;
using System.IO;
using System;
using NordaVan.TCore.TUtilities;
using UnityEngine;

namespace NordaVan.TCoreContent.TUtilities.TLocalisation
{
	public class LocalisationLoaderLocalDirectoryXML : LocalisationLoader
	{
		[SerializeField]
		[EnumFlags]
		private LanguageMergeOverwrite _overwriteFlagsLocal;
		[Header("Custom loader properties")]
		[SerializeField]
		private URIBuilder _uriBuilder = new URIBuilder();
		[SerializeField]
		private string _searchPattern = "*.xml";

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
			get { return false;}
		}

		public override void Load(List<LocalisationLoaderResult> allResults)
		{
			string[] files = null;
			try
			{
				// Directory errors are logged and leave files null, so the loader reports a null
				// result instead of failing.
				files = Directory.GetFiles(URIBuilder.URI, SearchPattern, SearchOption.TopDirectoryOnly);
			}
			catch (Exception e)
			{
				Debug.LogWarning("[LocalisationLoaderLocalXML.Load] Exception: " + e.Message);
			}

			List<LocalisationLanguage> languages = new List<LocalisationLanguage>();
			if (files != null)
			{
				foreach (string file in files)
				{
					// A file that reads as null is dropped by CreateLanguage, so one unreadable
					// file does not stop the others.
					XMLLocalisation.XMLLocalisationLanguage xml = LoadXML(file);
					LocalisationLanguage newLanguage = CreateLanguage(xml);
					AddOrMergeLanguage(ref languages, newLanguage, _overwriteFlagsLocal);
				}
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
		/// Special characters are converted only after a successful read.
		/// </summary>
		private XMLLocalisation.XMLLocalisationLanguage LoadXML(string file)
		{
			XMLLocalisation.XMLLocalisationLanguage xml = XMLIO.ReadXML<XMLLocalisation.XMLLocalisationLanguage>(file);
			if (xml == null)
			{
				return null;
			}
			xml.ApplySpecialChars();
			return xml;
		}
	}
}
