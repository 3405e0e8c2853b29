/*
 * Returns the UI culture's two-letter language code, except en-US gives "us" and en-GB gives "gb";
 * fr-FR gives "fr".
 */
using System.Globalization;
using UnityEngine;

public class RegionHelper
{
	public static string GetSystemRegionTwoLetterISOLanguageName()
	{
		var ci = CultureInfo.CurrentUICulture;

		var id = ci.TwoLetterISOLanguageName;

		Debug.Log("[RegionHelper.GetSystemRegion] id: " + id);

		var cultureName = ci.Name.ToLower();

		if (cultureName == "en-us")
		{
			id = "us";
		}
		else if (cultureName == "en-gb")
		{
			id = "gb";
		}

		Debug.Log("[RegionHelper.GetSystemRegion] id: " + id);

		return id;
	}
}
