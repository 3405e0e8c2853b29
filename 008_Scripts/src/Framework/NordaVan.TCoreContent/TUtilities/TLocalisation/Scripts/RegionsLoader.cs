/*
 * Replaces RegionManager's regions with those in a JSON file, and falls back to one inspector-set
 * region when the file cannot be used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;

public class RegionsLoader : MonoBehaviour
{
	[SerializeField] private SerializedRegion _regionOnFail;

	public void LoadFromResource(string filePath)
	{
		Load(ResourceManager.GetResourceFilePath(filePath));
	}

	public void Load(string filePath)
	{
		if (RegionManager.Instance == null)
		{
			return;
		}

		// Clearing before the read means that on failure the list holds only the fallback region.
		RegionManager.Instance.ClearRegions();
		
		RegionJson json = null;

		try
		{
			if (File.Exists(filePath))
			{
				var file = File.ReadAllText(filePath);
				json = JsonUtility.FromJson<RegionJson>(file);
			}
		}
		catch (Exception e)
		{
			Debug.LogError("[RegionsLoader.Load] Exception:\n" + e);
		}

		// A missing file, a read or parse exception, and an empty or absent array all end here.
		if (json == null || json.Regions.NullOrEmptyGeneric())
		{
			AddOnFail();
			return;
		}

		var regions = new List<Region>();

		foreach (var loaded in json.Regions)
		{
			// Only ID and Name are copied; NameLocalizedID is not passed on.
			var region = new Region(loaded.ID, loaded.Name);
			regions.Add(region);
		}

		RegionManager.Instance.SetRegions(regions);
	}

	private void AddOnFail()
	{
		if (RegionManager.Instance == null)
		{
			return;
		}
		
		var region = new Region(_regionOnFail.ID, _regionOnFail.Name);
		RegionManager.Instance.AddRegions(new List<Region> { region });
	}
}
