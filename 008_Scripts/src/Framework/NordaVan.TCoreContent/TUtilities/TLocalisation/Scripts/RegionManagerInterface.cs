/*
 * Forwards RegionManager's C# events to inspector UnityEvents and forwards region calls back to
 * the manager. It registers in Awake, OnEnable or Start, as chosen by _registrationType, and can
 * push the current state right after registering. Handlers are removed in OnDestroy.
 */
using System.Collections.Generic;
using NordaVan.TCore.TUtilities;
using NordaVan.TCoreContent.TUtilities.TLocalisation;
using UnityEngine;

public class RegionManagerInterface : MonoBehaviour
{
	[Header("Startup behaviour")]
	[SerializeField] private RegistrationType _registrationType;
	/// <summary>
	/// When set, the current region and list are sent to the UnityEvents right after registering,
	/// so listeners start in sync.
	/// </summary>
	[SerializeField] private bool _invokeAfterRegistration;

	[Header("Events")]
	public RegionArgumentEvent RegionChanged;
	public RegionArgumentEvent RegionAnyModified;
	public RegionArgumentEvent RegionCurrentModified;
	public ListRegionArgumentEvent RegionsChanged;

	// Unity

	private void Start()
	{
		if (_registrationType == RegistrationType.Start)
		{
			// Awake, OnEnable and Start run in that order, and only the one matching
			// _registrationType registers.
			RegisterAndInvoke(_invokeAfterRegistration);
		}
	}

	private void Awake()
	{
		if (_registrationType == RegistrationType.Awake)
		{
			RegisterAndInvoke(_invokeAfterRegistration);
		}
	}

	private void OnEnable()
	{
		if (_registrationType == RegistrationType.OnEnable)
		{
			RegisterAndInvoke(_invokeAfterRegistration);
		}
	}

	private void OnDestroy()
	{
		Unregister();
	}

	// Logic

	public void RegisterAndInvoke(bool invoke)
	{
		Register();

		if (invoke)
		{
			InvokeAfterRegister();
		}
	}

	private void Register()
	{
		if (RegionManager.Instance == null)
		{
			return;
		}

		// Removing first keeps a repeated registration, such as OnEnable running on each enable,
		// from adding the handlers twice.
		Unregister();

		RegionManager.Instance.RegionChanged += HandleRegionChanged;
		RegionManager.Instance.RegionCurrentModified += HandleRegionCurrentModified;
		RegionManager.Instance.RegionAnyModified += HandleRegionAnyChanged;
		RegionManager.Instance.RegionsChanged += HandleRegionsChanged;
	}

	private void Unregister()
	{
		if (RegionManager.Instance == null)
		{
			return;
		}

		RegionManager.Instance.RegionChanged -= HandleRegionChanged;
		RegionManager.Instance.RegionCurrentModified -= HandleRegionCurrentModified;
		RegionManager.Instance.RegionAnyModified -= HandleRegionAnyChanged;
		RegionManager.Instance.RegionsChanged -= HandleRegionsChanged;
	}

	private void InvokeAfterRegister()
	{
		if (RegionManager.Instance == null)
		{
			return;
		}

		// Only the region and list are pushed; the modified events fire only on actual name
		// changes.
		HandleRegionChanged(RegionManager.Instance.Region);
		HandleRegionsChanged(RegionManager.Instance.Regions);
	}

	// Event triggers

	private void HandleRegionChanged(Region region)
	{
		if (RegionChanged != null)
		{
			RegionChanged.Invoke(region);
		}
	}

	private void HandleRegionCurrentModified(Region region)
	{
		if (RegionCurrentModified != null)
		{
			RegionCurrentModified.Invoke(region);
		}
	}

	private void HandleRegionAnyChanged(Region region)
	{
		if (RegionAnyModified != null)
		{
			RegionAnyModified.Invoke(region);
		}
	}

	private void HandleRegionsChanged(List<Region> regions)
	{
		if (RegionsChanged != null)
		{
			RegionsChanged.Invoke(regions);
		}
	}

	// Region Methods

	public void SetRegion(string id, bool force = false)
	{
		if (RegionManager.Instance != null)
		{
			// The manager's true/false result is discarded, so callers cannot tell whether the ID
			// was found.
			RegionManager.Instance.SetRegion(id, force);
		}
	}

	public void SetRegions(List<Region> regions)
	{
		if (RegionManager.Instance != null)
		{
			RegionManager.Instance.SetRegions(regions);
		}
	}

	public void AddRegions(List<Region> regions)
	{
		if (RegionManager.Instance != null)
		{
			RegionManager.Instance.AddRegions(regions);
		}
	}

	public void ClearRegions()
	{
		if (RegionManager.Instance != null)
		{
			RegionManager.Instance.ClearRegions();
		}
	}
}
