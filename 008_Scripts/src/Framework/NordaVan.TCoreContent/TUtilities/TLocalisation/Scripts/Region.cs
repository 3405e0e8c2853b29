/*
 * Holds a region's ID and name and raises RegionModified when the name is set to a different
 * value.
 */
using System;

[Serializable]
public class Region
{
	private bool _invokeModified = true;

	public event Action<Region> RegionModified;

	private string _name;
	private bool _forceValueSet = false;

	public string ID { get; private set; }
	public string Name
	{
		get { return _name; }
		set
		{
			if (!_forceValueSet && value == _name)
			{
				return;
			}

			_name = value;
			OnRegionModified();
		}
	}

	public Region(string id, string name)
	{
		ID = id;
		// Goes through the setter, but nothing has subscribed yet, so no handler runs.
		Name = name;
	}

	private void OnRegionModified()
	{
		if (_invokeModified && RegionModified != null)
		{
			RegionModified(this);
		}
	}
}
