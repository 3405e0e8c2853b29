/*
 * Runs a list of loader components in order, gathers all their results into one list and raises
 * LoadComplete with it. Depending on the registration type, loading starts by itself in Awake,
 * OnEnable or Start, or only when Load is called. SetLoadResults replaces the languages held by
 * LocalisationManager.Instance with the merged results, while AddLoadResults merges them into the
 * current ones.
 */
using System.Collections;
using System.Collections.Generic;
using NordaVan.TCore.TUtilities;
using UnityEngine;

namespace NordaVan.TCoreContent.TUtilities.TLocalisation
{
	public class LocalisationLoaderManager : MonoBehaviour
	{
		[Header("Language loader list")]
		[SerializeField]
		private List<LocalisationLoader> _loader = new List<LocalisationLoader>();

		[Header("Startup behaviour")]
		[SerializeField]
		private RegistrationType _registrationType;

		[Header("Events")]
		[SerializeField]
		public LocalisationLoaderResultArgumentEvent LoadComplete;

		public List<LocalisationLoader> Loader
		{
			get { return _loader; }
		}

		private void Start()
		{
			if (_registrationType != RegistrationType.Start)
			{
				return;
			}
			Load(_loader);
		}

		private void Awake()
		{
			if (_registrationType != RegistrationType.Awake)
			{
				return;
			}
			Load(_loader);
		}
		private void OnEnable()
		{
			if (_registrationType != RegistrationType.OnEnable)
			{
				return;
			}
			Load(_loader);
		}

		public void Load()
		{
			Load(_loader);
		}
		public void Load(List<LocalisationLoader> loader)
		{
			// Coroutines cannot run on an inactive GameObject, so the object is activated before
			// the coroutine starts.
			gameObject.SetActive(true);
			StartCoroutine(LoadCoroutine(loader));
		}
		private IEnumerator LoadCoroutine(List<LocalisationLoader> loader)
		{
			List<LocalisationLoaderResult> languages = new List<LocalisationLoaderResult>();

			if (loader != null)
			{
				foreach (LocalisationLoader item in loader)
				{
					if (item == null)
					{
						continue;
					}

					// Async loaders are waited on before the next loader runs, which keeps results
					// in list order; sync loaders fill the list directly.
					if (item.IsAsync)
					{
						yield return item.LoadAsync(languages);
					}
					else
					{
						item.Load(languages);
					}
				}
			}

			if (LoadComplete != null)
			{
				LoadComplete.Invoke(languages);
			}
		}

		public void SetLoadResults(List<LocalisationLoaderResult> results)
		{
			if (LocalisationManager.Instance != null)
			{
				List<LocalisationLanguage> languages = new List<LocalisationLanguage>();
				if (MergeLanguages(ref languages, results))
				{
					LocalisationManager.Instance.SetLanguages(languages);
				}
			}
		}
		public void AddLoadResults(List<LocalisationLoaderResult> results)
		{
			if (LocalisationManager.Instance != null)
			{
				// The list is copied but its language objects are shared, so merging changes the
				// manager's existing languages in place before SetLanguages is called.
				List<LocalisationLanguage> languages = new List<LocalisationLanguage>(LocalisationManager.Instance.Languages);
				if (MergeLanguages(ref languages, results))
				{
					LocalisationManager.Instance.SetLanguages(languages);
				}
			}
		}
		private bool MergeLanguages(ref List<LocalisationLanguage> languages, List<LocalisationLoaderResult> toMerge)
		{
			if (languages == null || toMerge == null || toMerge.Count == 0)
			{
				return false;
			}

			// Sorting by ascending priority reorders the caller's list and makes higher-priority
			// results merge last, so with the Texts flag a priority 1 text replaces a priority 0
			// text for the same ID.
			toMerge.Sort((x, y) => x.Priority.CompareTo(y.Priority));

			bool result = false;
			foreach (LocalisationLoaderResult item in toMerge)
			{
				if (item.Language == null)
				{
					continue;
				}

				LocalisationLanguage foundLanguage = languages.Find(x => x.ID == item.Language.ID);
				if (foundLanguage == null)
				{
					languages.Add(item.Language);
				}
				else
				{
					foundLanguage.Merge(item.Language, item.OverwriteFlags);
				}
				result = true;
			}
			return result;
		}
	}
}
