/*
 * Loads application build metadata once from a JSON text asset in Resources and serves it through
 * static getters. The first read of ApplicationHelper.ApplicationInfo loads the asset, parses it
 * with JsonUtility into an ApplicationInfo and caches it in a static field that every later read
 * returns. If the asset is missing or cannot be parsed, a default ApplicationInfo built from the
 * field initializers is cached instead, so callers never get null. A startup hook triggers that
 * load after the first scene and logs the result.
 */
using System;

using UnityEngine;

namespace NordaVan.TCore.TUtilities.TStatic
{
	
	/// <summary>
	/// Plain serializable data holder: JsonUtility fills the private [SerializeField] fields, which
	/// the public properties only wrap, so JSON keys must match field names such as _hash and
	/// _versionMajor, not the property names.
	/// </summary>
	[Serializable]
	public class ApplicationInfo
    {

        public string Hash
        {
            get
            {
                return _hash;
            }
            set
            {
                _hash = value;
            }
        }

        public string VersionMajor
        {
            get
            {
                return _versionMajor;
            }
            set
            {
                _versionMajor = value;
            }
        }

        public string VersionMinor
        {
            get
            {
                return _versionMinor;
            }
            set
            {
                _versionMinor = value;
            }
        }

        public string VersionName
        {
            get
            {
                return _versionName;
            }
            set
            {
                _versionName = value;
            }
        }

        public string VersionDescription
        {
            get
            {
                return _versionDescription;
            }
            set
            {
                _versionDescription = value;
            }
        }

        public string Company
        {
            get
            {
                return _company;
            }
            set
            {
                _company = value;
            }
        }

        public string ProductName
        {
            get
            {
                return _productName;
            }
            set
            {
                _productName = value;
            }
        }

        public int CopyrightYear
        {
            get
            {
                return _copyrightYear;
            }
            set
            {
                _copyrightYear = value;
            }
        }

        public string BundleIdentifier
        {
            get
            {
                return _bundleIdentifier;
            }
            set
            {
                _bundleIdentifier = value;
            }
        }

        public string BuildNumber
        {
            get
            {
                return _buildNumber;
            }
            set
            {
                _buildNumber = value;
            }
        }

        [SerializeField]
		private string _hash = "00000000"; //fallback value for hash

		[SerializeField]
		private string _versionMajor = "1.0"; //public visual version
		[SerializeField]
		private string _versionMinor = "0";

		[SerializeField]
		private string _versionName = "";
		[SerializeField]
		private string _versionDescription = "";

        /// copyright section
		[SerializeField]
		private string _company = "Sample Vendor Ltd";
		[SerializeField]
		private string _productName = "SampleApp";
		/// <summary>
		/// No initializer, so the year stays 0 unless the JSON supplies it.
		/// </summary>
		[SerializeField]
		private int _copyrightYear;

		[SerializeField]
		private string _bundleIdentifier = "com.samplevendor.ID";
		[SerializeField]
		private string _buildNumber = "0";

        /// <summary>
        /// Builds a tab-indented dump with one property per line; PrintApplicationInfo logs this
        /// text.
        /// </summary>
        public override string ToString()
        {
            return "[ApplicationInfo]\n" + "\tHash: " + Hash + 
                   "\n\tVersionMajor: " + VersionMajor + 
                   "\n\tVersionMinor: " + VersionMinor + 
                   "\n\tVersionName: " + VersionName + 
                   "\n\tVersionDescription: " + VersionDescription + 
                   "\n\tCompany: " + Company + 
                   "\n\tProductName: " + ProductName + 
                   "\n\tCopyrightYear: " + CopyrightYear +
                   "\n\tBundleIdentifier: " + BundleIdentifier +
                   "\n\tBuildNumber: " + BuildNumber + "\n";
        }

    }

	public class ApplicationHelper
    {

		/// <summary>
		/// Path given to Resources.Load, so the asset must sit in a Resources folder under this
		/// name and be imported as a TextAsset, such as a .json or .txt file.
		/// </summary>
		public static readonly string ApplicationInfoAsset = "ApplicationInfo";

        /// <summary>
        /// Filled on the first ApplicationInfo read and never cleared; because of the fallback
        /// below it is never left null, so the asset is read once per run.
        /// </summary>
        private static ApplicationInfo ApplicationInfoInstance;

        public static ApplicationInfo ApplicationInfo
        {
            get
            {

                if (ApplicationInfoInstance == null)
                {
                    // load from resources

                    TextAsset fileContent = Resources.Load(ApplicationInfoAsset) as TextAsset;

                    if (fileContent != null)
                    {

                        string fileContentString = fileContent.text;
                        try
                        {
                            // Exceptions from malformed JSON are caught and logged here, which
                            // leaves the cache null so the fallback below takes over.
                            ApplicationInfoInstance = JsonUtility.FromJson<ApplicationInfo>(fileContentString);
                        }
                        catch (Exception e)
                        {
                            Debug.LogError("[ApplicationHelper.ApplicationInfo] Exception: " + e.Message);
                        }

                    }
                    else
                    {
                        Debug.LogWarning("[ApplicationInfo] Source file not found");
                    }

                    // Reached after a missing asset, a parse exception or a parse that gave null;
                    // caching a default instance keeps every getter non-null and stops later reads
                    // from retrying the load.
                    if (ApplicationInfoInstance == null)
                    {
                        Debug.LogWarning("[ApplicationInfo] Content invalid");

                        ApplicationInfoInstance = new ApplicationInfo();
                    }

                }

                return ApplicationInfoInstance;
            }
        }

		/// <summary>
		/// Parses Hash as a decimal integer with Convert.ToInt32, so "123" gives 123; "a1b2" throws
		/// FormatException and a value beyond int range throws OverflowException, both logged and
		/// returned as 0, as is a null hash.
		/// </summary>
		public static int GetApplicationHashInt()
		{

			int retValue = 0;

			string hash = ApplicationInfo.Hash;

			if (hash != null)
			{
				try
				{
					retValue = System.Convert.ToInt32 (hash);
				}
				catch (System.Exception e)
				{
					Debug.LogWarning ("GetApplicationHash failed:\n" + e.Message);
				}
			}

			return retValue;

		}

		/// <summary>
		/// Each of these getters reads one field through ApplicationInfo, so whichever runs first
		/// may trigger the resource load.
		/// </summary>
		public static string GetApplicationHash(){
            return ApplicationInfo.Hash;
		}

		public static string GetApplicationVersionMajor(){
			return ApplicationInfo.VersionMajor;
		}

		public static string GetApplicationVersionMinor(){
			return ApplicationInfo.VersionMinor;
		}

		public static string GetApplicationVersionName(){
			return ApplicationInfo.VersionName;
		}

		public static string GetApplicationVersionDescription(){
			return ApplicationInfo.VersionDescription;
		}

		public static string GetApplicationProductName(){
			return ApplicationInfo.ProductName;
		}

		public static string GetApplicationCompany(){
			return ApplicationInfo.Company;
		}

		/// <summary>
		/// Runs automatically once the first scene has loaded; reading ApplicationInfo here forces
		/// the load at startup and logs the text from ToString.
		/// </summary>
		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
		private static void PrintApplicationInfo()
        {

            if (ApplicationInfo == null)
            {
                return;
            }

			Debug.Log (ApplicationInfo);

        }

		/// <summary>
		/// Prefix for log lines, e.g. "[120]" on frame 120.
		/// </summary>
		public static string GetFrameStampBracketed(){
			return ("[" + Time.frameCount + "]");
		}

		public static RuntimePlatform GetRuntimePlatform ()
		{
			return Application.platform;
		}


	}
}
