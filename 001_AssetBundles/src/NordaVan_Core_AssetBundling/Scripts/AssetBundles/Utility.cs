using UnityEngine;

namespace NordaVan.AssetBundles
{
    /// <summary>Asset bundle helpers.</summary>
    public static class Utility
    {
#region Public
        /// <summary>Name of the platform folder asset bundles are built for ("Windows", "Android", "iOS", ...).</summary>
        public static string GetPlatformName()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return "Android";
                case RuntimePlatform.IPhonePlayer:
                    return "iOS";
                case RuntimePlatform.WebGLPlayer:
                    return "WebGL";
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.OSXEditor:
                    return "OSX";
                default:
                    return "Windows";
            }
        }
#endregion Public
    }
}
