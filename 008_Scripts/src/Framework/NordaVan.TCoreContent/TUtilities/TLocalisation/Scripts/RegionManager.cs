/*
 * Singleton holding the region list and the current region and relaying Region name changes. Each
 * listed region is subscribed to HandleRegionAnyModified, and the current region also to
 * HandleRegionCurrentModified, so renaming the current region raises both RegionAnyModified and
 * RegionCurrentModified. Replacing the list moves the subscriptions from the old list to the new
 * one and reselects the current region by ID.
 */
using System;
using System.Collections.Generic;
using NordaVan.TCore.TUtilities;

public class RegionManager : SingletonCSharp<RegionManager>
{
	private List<Region> _regions = new List<Region>();
	private Region _region;
	/// <summary>
	/// Set only for the duration of one SetRegion call so that the Region setter does not skip an
	/// equal value.
	/// </summary>
	private bool _regionForceSet = false;

	public event Action<Region> RegionChanged;
	public event Action<Region> RegionAnyModified;
	public event Action<Region> RegionCurrentModified;

	public event Action<List<Region>> RegionsChanged;

	public List<Region> Regions
	{
		get { return _regions; }
		private set
		{
			if (value == _regions)
			{
				return;
			}

			var previousRegionID = (string)null;

			// Example: the current "de" object is missing from the new list, but the list holds a
			// new Region with ID "de". The current region becomes null (RegionChanged(null)),
			// RegionsChanged fires, and SetRegion("de") then selects the new object. A null list
			// leaves the current region unchanged.
			if (value != null && Region != null && !value.Exists(x => x != null && x == this.Region))
			{
				previousRegionID = Region.ID;
				Region = null;
			}

			UnregisterRegions(_regions);
			_regions = value;
			RegisterRegions(_regions);

			if (RegionsChanged != null)
			{
				RegionsChanged(_regions);
			}

			if (previousRegionID != null)
			{
				SetRegion(previousRegionID);
			}
		}
	}
	public Region Region
	{
		get { return _region; }
		private set
		{
			// Assigning the same region is ignored unless forced, so force re-raises RegionChanged
			// for the same region.
			if (!_regionForceSet && value == _region)
			{
				return;
			}

			UnregisterRegion(_region, false, true);
			_region = value;
			RegisterRegion(_region, false, true);

			if (RegionChanged != null)
			{
				RegionChanged(_region);
			}
		}
	}

	public int RegionCount
	{
		get
		{
			if (Regions == null)
			{
				return 0;
			}

			return Regions.Count;
		}
	}

	private void RegisterRegions(List<Region> regions)
	{
		if (regions == null)
		{
			return;
		}

		foreach (var region in regions)
		{
			RegisterRegion(region, true, false);
		}
	}

	private void UnregisterRegions(List<Region> regions)
	{
		if (regions == null)
		{
			return;
		}

		foreach (var region in regions)
		{
			UnregisterRegion(region, true, false);
		}
	}

	/// <summary>
	/// anyChange wires the list-wide handler and currentChange wires the current-region handler;
	/// the same Region can carry both.
	/// </summary>
	private void RegisterRegion(Region region, bool anyChange, bool currentChange)
	{
		if (region == null)
		{
			return;
		}

		if (anyChange)
		{
			region.RegionModified += HandleRegionAnyModified;
		}

		if (currentChange)
		{
			region.RegionModified += HandleRegionCurrentModified;
		}
	}

	private void UnregisterRegion(Region region, bool anyChange, bool currentChange)
	{
		if (region == null)
		{
			return;
		}

		if (anyChange)
		{
			region.RegionModified -= HandleRegionAnyModified;
		}

		if (currentChange)
		{
			region.RegionModified -= HandleRegionCurrentModified;
		}
	}

	private void HandleRegionAnyModified(Region region)
	{
		if (region == null)
		{
			return;
		}

		if (RegionAnyModified != null)
		{
			RegionAnyModified(region);
		}
	}

	private void HandleRegionCurrentModified(Region region)
	{
		if (region == null)
		{
			return;
		}

		if (RegionCurrentModified != null)
		{
			RegionCurrentModified(region);
		}
	}

	public bool SetRegion(string id, bool force = false)
	{
		if (Regions == null)
		{
			return false;
		}

		var region = Regions.Find(x => x != null && x.ID == id);

		if (region != null)
		{
			// Reset right after the assignment so force applies to this call only.
			_regionForceSet = force;
			Region = region;
			_regionForceSet = false;

			return true;
		}
		else
		{
			return false;
		}
	}

	public void SetRegions(List<Region> regions)
	{
		Regions = regions;
	}

	public void AddRegions(List<Region> regions)
	{
		if (regions == null)
		{
			return;
		}

		// A copy is needed because the Regions setter ignores the same list reference. Existing
		// IDs win: [de] plus [de', fr] gives [de, fr].
		var joined = new List<Region>(Regions);

		foreach (var region in regions)
		{
			var existing = joined.Find(x => x.ID == region.ID);

			if (existing == null)
			{
				joined.Add(region);
			}
		}

		Regions = joined;
	}

	public void ClearRegions()
	{
		// Clearing the current region first raises RegionChanged(null) before the list is
		// replaced, so the setter has no current region to reselect.
		Region = null;
		Regions = new List<Region>();
	}
}
