using UnityEngine;

/// <summary>
/// Name of the store the app of this platform comes from (null where it comes from no store).
/// </summary>
public static class AppStoreNaming
{
    public static string StoreName
    {
        get
        {
            switch (Application.platform)
            {
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                    return "Microsoft Store";
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.OSXEditor:
                    return "Mac App Store";
                case RuntimePlatform.IPhonePlayer:
                    return "App Store";
                case RuntimePlatform.Android:
                    return "Google Play";
                default:
                    return null;
            }
        }
    }
}
