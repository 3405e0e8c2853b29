using System;

namespace NordaVan.TCoreContent.TPreferences
{
	/// <summary>
	/// Flags: operations combine with OR, and All covers Load, Store and Clear.
	/// </summary>
	[Flags]
	public enum PreferenceOp
	{
		None		= 0x0,
		Load		= 0x1,
		Store		= 0x2,
		Clear		= 0x4,
		All			= Load | Store | Clear
	}

	public enum ValueType
	{
		Unset,		// value has never been written, reading will provide the default value
		Loaded,		// value was loaded from device, no need to store
		Modified	// value was changed manually, it has to be written to the device
	};

	/// <summary>
	/// Flags: targets combine, e.g. Modules | PlayerPrefs is 0x3.
	/// </summary>
	[Flags]
	public enum PreferenceClear
	{
		None			= 0x0,
		Modules			= 0x1,
		PlayerPrefs		= 0x2,
		DownloadCache	= 0x4,
		All				= Modules | PlayerPrefs | DownloadCache
	}
}
