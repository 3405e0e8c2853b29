using NordaVan.TCore.TUtilities;
using NordaVan.TCoreContent.TPreferences;
using UnityEngine;

/// <summary>
/// Stores the proxy settings of the ApplicationProxy in the preferences (Store, e.g. when the proxy popup is saved)
/// and restores them when it awakes: the mode, the custom proxy (address, port, username, password) and the
/// credentials for the system proxy (its address and port come from the system).
/// </summary>
public class ApplicationProxyStore : MonoBehaviour
{
    #region private members

    const string KeyMode = "ProxyMode";
    const string KeyCustomAddress = "ProxyCustomAddress";
    const string KeyCustomPort = "ProxyCustomPort";
    const string KeyCustomUsername = "ProxyCustomUsername";
    const string KeyCustomPassword = "ProxyCustomPassword";
    const string KeySystemUsername = "ProxySystemUsername";
    const string KeySystemPassword = "ProxySystemPassword";

    [SerializeField]
    private bool _restoreOnAwake = true;

    #endregion private members

    #region MonoBehaviour

    private void Awake()
    {
        if (_restoreOnAwake)
        {
            Restore();
        }
    }

    #endregion MonoBehaviour

    #region public methods

    public void Store()
    {
        var proxy = SingletonCSharp<ApplicationProxy>.Instance;
        if (proxy == null)
            return;

        ApplicationProxy.ProxyData custom = proxy.CustomProxyData;
        ApplicationProxy.ProxyData system = proxy.SystemProxyData;

        PreferenceHelper.PutInt(KeyMode, (int)proxy.Mode);
        PreferenceHelper.PutString(KeyCustomAddress, custom.Address ?? "");
        PreferenceHelper.PutInt(KeyCustomPort, custom.Port);
        PreferenceHelper.PutString(KeyCustomUsername, custom.Username ?? "");
        PreferenceHelper.PutString(KeyCustomPassword, custom.Password ?? "");
        PreferenceHelper.PutString(KeySystemUsername, system.Username ?? "");
        PreferenceHelper.PutString(KeySystemPassword, system.Password ?? "");
        PlayerPrefs.Save();

        Debug.Log("[ApplicationProxyStore.Store] mode: " + proxy.Mode + " custom: " + custom);
    }

    public void Restore()
    {
        var proxy = SingletonCSharp<ApplicationProxy>.Instance;
        if (proxy == null)
            return;

        if (!PreferenceHelper.FetchInt(KeyMode, out int mode))
            return;

        PreferenceHelper.FetchString(KeyCustomAddress, out string customAddress);
        PreferenceHelper.FetchInt(KeyCustomPort, out int customPort);
        PreferenceHelper.FetchString(KeyCustomUsername, out string customUsername);
        PreferenceHelper.FetchString(KeyCustomPassword, out string customPassword);
        proxy.SetData(ApplicationProxy.ProxyMode.Custom, customAddress, customPort, customUsername, customPassword);

        // every change of the system proxy data asks the system again: set only what was stored
        if (PreferenceHelper.FetchString(KeySystemUsername, out string systemUsername) && systemUsername.Length > 0)
            proxy.SystemUsername = systemUsername;

        if (PreferenceHelper.FetchString(KeySystemPassword, out string systemPassword) && systemPassword.Length > 0)
            proxy.SystemPassword = systemPassword;

        if (mode >= (int)ApplicationProxy.ProxyMode.None && mode <= (int)ApplicationProxy.ProxyMode.Custom)
            proxy.Mode = (ApplicationProxy.ProxyMode)mode;

        Debug.Log("[ApplicationProxyStore.Restore] mode: " + proxy.Mode + " custom: " + proxy.CustomProxyData);
    }

    #endregion public methods
}
