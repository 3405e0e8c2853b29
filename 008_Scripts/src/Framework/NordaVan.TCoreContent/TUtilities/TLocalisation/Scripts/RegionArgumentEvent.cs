/*
 * Serializable UnityEvent subclasses that pass a Region or list to inspector listeners.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;

[Serializable]
public class RegionArgumentEvent : UnityEvent<Region>
{
}

[Serializable]
public class ListRegionArgumentEvent : UnityEvent<List<Region>>
{
}
