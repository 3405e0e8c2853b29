/*
 * Holds one language of localised texts in a shape XmlSerializer can read: an id, a display name
 * and a list of id/text pairs. After loading, ApplySpecialChars turns each escaped line break in
 * the texts into a real one.
 */
using System;
using System.Collections.Generic;

namespace NordaVan.TCoreContent.TUtilities.TLocalisation
{
	#region XML structure

	// Read with XmlSerializer (XMLIO):
	// <XMLLocalisationLanguage><_sID>de</_sID><_sName>Deutsch</_sName>
	//   <_languageSettings><XMLLanguageItem><_sID>C_ID</_sID><_sText>Text</_sText></XMLLanguageItem>...</_languageSettings>
	// </XMLLocalisationLanguage>
	public class XMLLocalisation
	{
		#region Language container
		[Serializable]
		public class XMLLocalisationLanguage
		{
			public string _sID;
			public string _sName;
			public List<XMLLanguageItem> _languageSettings = new List<XMLLanguageItem>();

			public void ApplySpecialChars()
			{
				// The list is assigned again during deserialisation, so it can be null here.
				if (_languageSettings == null)
				{
					return;
				}

				foreach (XMLLanguageItem item in _languageSettings)
				{
					if (item == null || String.IsNullOrEmpty(item._sText))
					{
						continue;
					}
					// A typed backslash followed by n becomes a newline, e.g. "A\nB" gives two
					// lines.
					item._sText = item._sText.Replace(@"\n", "\n");
				}
			}
		}
		#endregion
		#region Language text item
		[Serializable]
		public class XMLLanguageItem
		{
			public string _sID;
			public string _sText;
		}
		#endregion
	}
	#endregion
}
