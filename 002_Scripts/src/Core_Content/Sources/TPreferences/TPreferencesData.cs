using System;

namespace NordaVan.TCoreContent.TPreferences
{
	[Flags]
	public enum PreferenceOp
	{
		Load		= 0x1,
		Store		= 0x2,
		Clear		= 0x4
	}

	public enum ValueType
	{
		Unset,		// value has never been written, reading will provide the default value
		Loaded,		// value was loaded from device, no need to store
		Modified	// value was changed manually, it has to be written to the device
	};

	[Flags]
	public enum PreferenceClear
	{
		Modules			= 0x1,
		PlayerPrefs		= 0x2,
		DownloadCache	= 0x4
	}
}
