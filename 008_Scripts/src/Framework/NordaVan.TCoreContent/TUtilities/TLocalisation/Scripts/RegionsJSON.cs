/*
 * Data shapes for JsonUtility. JsonUtility matches serialized private fields by name, so the JSON
 * keys must be "_regions", "_id", "_name" and "_nameLocalizedID".
 */
using System;
using UnityEngine.Events;
using UnityEngine;
using NordaVan.TCore.TUtilities.TStatic;

[Serializable]
public class RegionJson
{
	[SerializeField] private SerializedRegion[] _regions;

	public SerializedRegion[] Regions
	{
		get { return _regions; }
	}
}

[Serializable]
public class SerializedRegion
{
	[SerializeField] private string _id;
	[SerializeField] private string _name;
	[SerializeField] private string _nameLocalizedID;

	public string ID
	{
		get { return _id; }
	}

	public string Name
	{
		get { return _name; }
	}

	public string NameLocalizedID
	{
		get { return _nameLocalizedID; }
	}

	public SerializedRegion()
	{
	}
}
