/*
 * Static helpers that read texts from the localisation manager's languages and format numbers with
 * a language's culture. Text lookups return null when the manager or the language is missing.
 * Formatting replaces no-break spaces with plain spaces and falls back to a simpler format when
 * the format call throws.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Globalization;

using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TModel;
using NordaVan.TCore.TUI;
using NordaVan.TCore.TCamera;
using NordaVan.TCoreContent.TUtilities;
using UnityEngine.Video;
using NordaVan.TCoreContent.TUtilities.TLocalisation;

namespace NordaVan.Albevex.SalesApp {
	public class LocalisationHelper {
		public static string GetCurrentLocalisedText(string id) {
			if (LocalisationManager.InstanceQuery == null) {
				return null;
			}

			LocalisationLanguage currentLanguage = LocalisationManager.Instance.Language;
			if (currentLanguage == null) {
				return null;
			}

			return currentLanguage.GetText(id);
		}

		public static string GetTextToLanguage(string languageID, string textID) {
			if (LocalisationManager.InstanceQuery == null) {
				return null;
			}
			LocalisationLanguage language = LocalisationManager.Instance.Languages.Find(x => x.ID == languageID);

			if (language == null) {
				return null;
			}
			return language.GetText(textID);
		}

		/// <summary>
		/// Maps language ID to text and omits languages whose text is null or empty; returns null,
		/// not an empty map, when there is no manager.
		/// </summary>
		public static Dictionary<string, string> GetTextInLanguages(string textID) {
			if (LocalisationManager.InstanceQuery == null) {
				return null;
			}
			Dictionary<string, string> languageTextById = new Dictionary<string, string>();
			foreach (LocalisationLanguage language in LocalisationManager.Instance.Languages) {
				string text = language.GetText(textID);
				if (!string.IsNullOrEmpty(text)) {
					languageTextById.Add(language.ID, text);
				}
			}
			return languageTextById;
		}

		public static string FormatFloat(float value, string format, LocalisationLanguage language) {
			// A null language is replaced by the manager's current language before its culture is
			// used.
			if (language == null && LocalisationManager.Instance != null) {
				language = LocalisationManager.Instance.Language;
			}

			return FormatFloat(value, format, language != null ? language.CultureInfo : null);
		}

		public static string FormatFloat(float value, string format, CultureInfo cultureInfo) {
			string result = null;
			try {
				if (cultureInfo != null) {
					// Cultures whose group separator is a no-break space, such as French, come out
					// with a plain space instead, e.g. "1 234,5".
					result = value.ToString(format, cultureInfo).Replace('\u00A0', ' ');
				} else {
					// Without a culture the thread's current culture applies, whereas FormatValue
					// below uses the invariant culture in that case.
					result = value.ToString(format);
				}
			} catch {
				// An invalid format string lands here, and the value is printed with one decimal
				// in the thread's culture, e.g. 3.14159 as 3.1.
				result = value.ToString("F1");
			}
			return result;
		}

		public static string FormatValue<T>(T value, string format) where T : IFormattable {
			if (LocalisationManager.Instance == null || LocalisationManager.Instance.Language == null || LocalisationManager.Instance.Language.CultureInfo == null) {
				// With no culture available the format string is ignored entirely.
				return value.ToString();
			}

			return FormatValue(value, format, LocalisationManager.Instance.Language.CultureInfo);
		}

		public static string FormatValue<T>(T value, string format, CultureInfo cultureInfo) where T : IFormattable {
			string result = null;
			try {
				if (cultureInfo != null) {
					result = value.ToString(format, cultureInfo).Replace('\u00A0', ' ');
				} else {
					result = value.ToString(format, CultureInfo.InvariantCulture);
				}
			} catch {
				result = value.ToString();
			}
			return result;
		}
	}
} //end namespace
