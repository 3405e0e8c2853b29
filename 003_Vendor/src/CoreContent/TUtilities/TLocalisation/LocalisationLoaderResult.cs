/*
 * Pairs one loaded language with the overwrite flags and priority that the manager uses when
 * merging results from all loaders.
 */
using UnityEngine.Events;
using System.Collections.Generic;
using NordaVan.TCore.TUtilities;
using UnityEngine;
using System;

namespace NordaVan.TCoreContent.TUtilities.TLocalisation
{
	public class LocalisationLoaderResult
	{
		public LocalisationLanguage Language { get; private set; }
		public LanguageMergeOverwrite OverwriteFlags { get; private set; }
		public int Priority { get; private set; }

		public LocalisationLoaderResult(LocalisationLanguage language, LanguageMergeOverwrite overwriteFlags, int priority)
		{
			Language = language;
			OverwriteFlags = overwriteFlags;
			Priority = priority;
		}
	}
	/// <summary>
	/// Serializable so a list of results can be wired to listeners in the inspector.
	/// </summary>
	[Serializable]
	public class LocalisationLoaderResultArgumentEvent : UnityEvent<List<LocalisationLoaderResult>>
	{

	}
}
