/*
 * Describes a content bundle by its hash, the app version it was built for and its files'
 * metadata, with a check against the running app version.
 */
namespace NordaVan.Albevex.DataManagement {
	/// <summary>
	/// Application content (assets, scenes...) Info
	/// </summary>
	public class ContentInfo {
		public string hash;
		public string appVersion;
		public FileMetaData[] files;


		public override string ToString() {
			return "hash: " + hash + " appVersion: " + appVersion + " files: " + (files != null ? files.Length.ToString() : "null");
		}

		/// <summary>
		/// Uses plain string equality, so versions must match exactly, case included.
		/// </summary>
		public bool AppVersionMatching {
			get {
				return appVersion == UpdateHelper.AppVersion;
			}
		}

	}
}
