/*
 * Selects the current region from an ordered list of preferred IDs and can move an ID to the front
 * of that list.
 */
using System;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;

public class RegionSet : MonoBehaviour
{
	[SerializeField] private string[] _preferredLanguages;

	public string[] PreferredLanguages
	{
		get { return _preferredLanguages; }
		set { _preferredLanguages = value; }
	}

	public void SetPreferredRegion(bool forceSet)
	{
		if (PreferredLanguages.NullOrEmpty() || RegionManager.Instance == null || RegionManager.Instance.Regions.NullOrEmptyGeneric())
		{
			return;
		}

		foreach (var current in PreferredLanguages)
		{
			var id = current;

			// Any entry that is not exactly two characters is replaced by the system language
			// code, e.g. an empty entry on an en-US system becomes "us".
			if (string.IsNullOrEmpty(id) || id.Length != 2)
			{
				id = RegionHelper.GetSystemRegionTwoLetterISOLanguageName();
			}

			if (RegionManager.Instance.Regions.Find(x => x.ID == id) == null)
			{
				Debug.LogWarning("[RegionSet.SetPreferredRegion] Region not found, using first available. id: " + id);
				continue;
			}

			// The first ID that exists in the list and is accepted ends the search.
			if (RegionManager.Instance.SetRegion(id, forceSet))
			{
				return;
			}
		}

		// When no preferred ID matched, the first region in the list is used.
		RegionManager.Instance.SetRegion(RegionManager.Instance.Regions[0].ID, forceSet);
	}

	public void SetPreferredRegionID(string id)
	{
		if (id == null)
		{
			return;
		}

		// Length grows by one only when id is new; an existing id is moved rather than copied.
		// Example: ["de","fr"] with "fr" gives ["fr","de"], with "en" gives ["en","de","fr"].
		var newPreferred = new string[PreferredLanguages.Length + (Array.FindIndex(PreferredLanguages, x => x == id) < 0 ? 1 : 0)];

		newPreferred[0] = id;

		var newIndex = 1;

		for (var i = 0; i < PreferredLanguages.Length; i++)
		{
			if (PreferredLanguages[i] != id)
			{
				newPreferred[newIndex] = PreferredLanguages[i];
				newIndex++;
			}
		}

		PreferredLanguages = newPreferred;
	}
}
