/*
 * Gives the proxy settings a save or discard choice. Show snapshots the proxy's mode and both data
 * sets. Save hides the panel, persists through the store and restarts the update process. Discard
 * hides the panel and writes the snapshot back.
 */
using NordaVan.TCore.TUtilities;
using UnityEngine;

public class ProxyPopup : MonoBehaviour
{

    [SerializeField]
    private GameObject _panel;

    [SerializeField]
    private UpdateLogic _updateLogic;

    [SerializeField]
    private ApplicationProxyStore _applicationProxyStore;

    private bool _hasBackupData;
    private ApplicationProxy.ProxyMode _mode;
    private ApplicationProxy.ProxyData _systemProxyData;
    private ApplicationProxy.ProxyData _customProxyData;

    public void Show() {
        if (_panel != null)
            _panel.SetActive(true);

        var proxy = SingletonCSharp<ApplicationProxy>.InstanceQuery;
        // Records whether a snapshot was taken. Discard restores only when this is true.
        _hasBackupData = proxy != null;

        if (proxy != null) {
            _mode = proxy.Mode;
            _systemProxyData = proxy.SystemProxyData;
            _customProxyData = proxy.CustomProxyData;
        }
    }

    public void Hide() {
        if (_panel != null)
            _panel.SetActive(false);
    }

    public void Save() {

        Hide();

        if (_applicationProxyStore != null)
            _applicationProxyStore.Store();

        // Runs after the settings have been stored.
        _updateLogic.StartProcessKeepAutomatic();
    }

    public void Discard() {

        Hide();

        if (!_hasBackupData)
            return;

        var proxy = SingletonCSharp<ApplicationProxy>.InstanceQuery;
        if (proxy != null) {
            // Both data sets are written back before the saved mode is restored.
            proxy.SetData(ApplicationProxy.ProxyMode.System, _systemProxyData);
            proxy.SetData(ApplicationProxy.ProxyMode.Custom, _customProxyData);
            proxy.Mode = _mode;
        }
    }
}
