/*
 * Downloads XML language files from a list of URIs one after another and parses each one into a
 * language. Languages with the same ID are merged using the local flags, and the results are
 * appended to the shared list before LoadComplete is raised. It is asynchronous: the manager waits
 * on LoadAsync, while calling Load starts the same coroutine on this component and returns at
 * once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TFileIO;
using NordaVan.TCore.TFileIO.TXML;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCore.TUtilities;
using UnityEngine.Networking;
using UnityEngine;

namespace NordaVan.TCoreContent.TUtilities.TLocalisation
{
	public class LocalisationLoaderWebRequestXML : LocalisationLoader
	{
		[Header("Custom loader properties")]
		[SerializeField]
		private List<URIBuilder> _uriBuilders = new List<URIBuilder>();
		[SerializeField]
		[EnumFlags]
		private LanguageMergeOverwrite _overwriteFlagsLocal;

		public List<URIBuilder> URIBuilders
		{
			get { return _uriBuilders;}
		}
		public override bool IsAsync
		{
			get { return true; }
		}

		public override void Load(List<LocalisationLoaderResult> allResults)
		{
			StartCoroutine(LoadAsync(allResults));
		}

		public override IEnumerator LoadAsync(List<LocalisationLoaderResult> allResults)
		{
			// With no URIs, listeners get null and the shared list is left untouched.
			if (DotNetHelper.NullOrEmptyGeneric(URIBuilders))
			{
				if (LoadComplete != null)
				{
					LoadComplete.Invoke(null);
				}
				yield break;
			}

			List<LocalisationLanguage> languagesLoaded = new List<LocalisationLanguage>();
			foreach (URIBuilder builder in URIBuilders)
			{
				if (builder == null)
				{
					continue;
				}
				string xmlText = null;
				using (UnityWebRequest www = UnityWebRequest.Get(builder.URI))
				{
					// Connection, protocol and data-processing failures are logged and that URI is
					// skipped; leaving the using block through continue still disposes the
					// request.
					yield return www.SendWebRequest();
					if (www.result == UnityWebRequest.Result.ConnectionError || www.result == UnityWebRequest.Result.DataProcessingError || www.result == UnityWebRequest.Result.ProtocolError)
					{
						Debug.LogWarning("[LocalisationLoaderWebRequestXML.LoadAsync] Error while downloading " + www.url + "\n" + www.error);
						continue;
					}
					xmlText = www.downloadHandler.text;
				}

				// An empty body, or XML that reads as null, also skips the URI, so one bad source
				// doesn't stop the rest.
				if (String.IsNullOrEmpty(xmlText))
				{
					Debug.LogWarning("[LocalisationLoaderWebRequestXML.LoadAsync] Downloaded content is empty");
					continue;
				}

				XMLLocalisation.XMLLocalisationLanguage xmlLanguage = LoadXML(xmlText);
				if(xmlLanguage == null)
				{
					continue;
				}

				LocalisationLanguage newLanguage = CreateLanguage(xmlLanguage);
				AddOrMergeLanguage(ref languagesLoaded, newLanguage, _overwriteFlagsLocal);
			}

			// CreateResult returns null when nothing loaded, and LoadComplete then receives that
			// null.
			List<LocalisationLoaderResult> results = CreateResult(languagesLoaded);
			if (results != null && results.Count > 0)
			{
				allResults.AddRange(results);
			}

			if (LoadComplete != null)
			{
				LoadComplete.Invoke(results);
			}
		}
		private XMLLocalisation.XMLLocalisationLanguage LoadXML(string xmlText)
		{
			XMLLocalisation.XMLLocalisationLanguage xml = XMLIO.ReadXMLFromString<XMLLocalisation.XMLLocalisationLanguage>(xmlText, true);
			if (xml == null)
			{
				return null;
			}
			xml.ApplySpecialChars();
			return xml;
		}
	}
}
