using System;
using System.Net;
using System.Text;
using NordaVan.TCore.TFileIO;
using NordaVan.TCore.TUtilities;
using UnityEngine;

/// <summary>
/// This class is used to handle automatic, custom or disabled proxy setting
/// </summary>
public class ApplicationProxy : SingletonCSharp<ApplicationProxy>
{
  /// <summary>
  /// Proxy data
  /// </summary>
  public struct ProxyData
  {
    public string Address { get; set; }
    public int Port { get; set; }
    public string Username { get; set; }
    public string Password { get; set; }

    public override string ToString()
    {
      StringBuilder stringBuilder = new StringBuilder();
      stringBuilder.Append("Address: " + (Address == null ? "null" : Address));
      stringBuilder.Append(" Port: " + Port);
      stringBuilder.Append(" Username: " + (Username == null ? "null" : Username));
      // Only the password length is written, so this text can be logged without the password
      // itself.
      stringBuilder.Append(" Password: " + (Password == null ? "null" : Password.Length.ToString()));
      return stringBuilder.ToString();
    }
  }

  /// <summary>
  /// Mode types
  /// </summary>
  public enum ProxyMode
  {
    None,
    System,
    Custom
  };

  /// <summary>
  /// System proxy data
  /// </summary>
  private ProxyData _systemProxyData;

  /// <summary>
  /// Custom proxy data
  /// </summary>
  private ProxyData _customProxyData;

  /// <summary>
  /// Proxy mode selected
  /// </summary>
  private ProxyMode? _proxyMode;





  /// <summary>
  /// Event for handling System proxy data changed
  /// </summary>
  public event Action<ProxyData, IWebProxy> SystemProxyChanged;


  /// <summary>
  /// Event for handling custom proxy data changed
  /// </summary>
  public event Action<ProxyData, IWebProxy> CustomProxyChanged;

  /// <summary>
  /// Event for handling proxy mode changed
  /// </summary>
  public event Action<ProxyMode> ProxyModeChanged;

  /// <summary>
  /// Get current proxy using the mode
  /// </summary>
  public IWebProxy Proxy
  {
    get
    {
      // Until Mode is first set, all three getters return null, even though Mode then reads as
      // None, for which ProxySecondary and ProxyTertiary would return a proxy.
      if (_proxyMode != null)
      {
        switch (_proxyMode)
        {
          case ProxyMode.None:
            return null;
          case ProxyMode.System:
            return SystemProxy;
          case ProxyMode.Custom:
            return CustomProxy;
        }
      }
      return null;
    }
  }

  /// <summary>
  /// Get current secondary proxy using the mode
  /// </summary>
  public IWebProxy ProxySecondary
  {
    // Mirrors slot 1 of GetProxyList for each mode.
    get
    {
      if (_proxyMode != null)
      {
        switch (_proxyMode)
        {
          case ProxyMode.None:
            return SystemProxy;
          case ProxyMode.System:
            return null;
          case ProxyMode.Custom:
            return null;
        }
      }
      return null;
    }
  }

  /// <summary>
  /// Get current tertiary proxy using the mode
  /// </summary>
  public IWebProxy ProxyTertiary
  {
    // Mirrors slot 2 of GetProxyList for each mode.
    get
    {
      if (_proxyMode != null)
      {
        switch (_proxyMode)
        {
          case ProxyMode.None:
            return CustomProxy;
          case ProxyMode.System:
            return CustomProxy;
          case ProxyMode.Custom:
            return SystemProxy;
        }
      }
      return null;
    }
  }

  /// <summary>
  /// Get or set the proxy mode
  /// </summary>
  public ProxyMode Mode
  {
    get
    {
      if (_proxyMode == null)
      {
        return ProxyMode.None;
      }

      return (ProxyMode)_proxyMode;
    }
    set
    {
      // The first assignment always goes through, even with None, so ProxyModeChanged fires on the
      // initial set.
      if (_proxyMode != null && value == _proxyMode)
      {
        return;
      }

      // Set
      _proxyMode = value;

      // Notify
      if (ProxyModeChanged != null)
      {
        // Listeners run before the system proxy is refreshed, so a handler that reads SystemProxy
        // when switching to System still sees the previous value.
        ProxyModeChanged(value);
      }

      // Update system proxy
      if (value == ProxyMode.System)
      {
        // Only System is rebuilt here; CustomProxy is rebuilt by the Custom setters instead.
        UpdateProxy(ProxyMode.System, _systemProxyData);
      }
    }
  }

  /// <summary>
  /// Get system proxy data
  /// </summary>
  public ProxyData SystemProxyData
  {
    get
    {
      return _systemProxyData;
    }
  }


  /// <summary>
  /// Manual system proxy server address
  /// </summary>
  public string SystemAddress
  {
    get
    {
      return _systemProxyData.Address;
    }
    set
    {
      if (value == _systemProxyData.Address)
      {
        return;
      }
      // Each changed System value runs UpdateProxy, which launches the external lookup again.
      _systemProxyData.Address = value;

      // Update proxy
      UpdateProxy(ProxyMode.System, _systemProxyData);
    }
  }

  /// <summary>
  /// Manual system proxy server port
  /// </summary>
  public int SystemPort
  {
    get
    {
      return _systemProxyData.Port;
    }
    set
    {
      if (value == _systemProxyData.Port)
      {
        return;
      }
      _systemProxyData.Port = value;

      // Update proxy
      UpdateProxy(ProxyMode.System, _systemProxyData);
    }
  }

  /// <summary>
  /// Manual proxy server authentication username
  /// </summary>
  public string SystemUsername
  {
    get
    {
      return _systemProxyData.Username;
    }
    set
    {
      if (value == _systemProxyData.Username)
      {
        return;
      }
      _systemProxyData.Username = value;

      // Update proxy
      UpdateProxy(ProxyMode.System, _systemProxyData);
    }
  }

  /// <summary>
  /// Manual proxy server authentication password
  /// </summary>
  public string SystemPassword
  {
    get
    {
      return _systemProxyData.Password;
    }
    set
    {
      if (value == _systemProxyData.Password)
      {
        return;
      }
      _systemProxyData.Password = value;

      // Update proxy
      UpdateProxy(ProxyMode.System, _systemProxyData);
    }
  }


  /// <summary>
  /// Current custom proxy data
  /// </summary>
  public ProxyData CustomProxyData
  {
    get
    {
      return _customProxyData;
    }
  }

  /// <summary>
  /// Manual custom proxy server address
  /// </summary>
  public string CustomAddress
  {
    get
    {
      return _customProxyData.Address;
    }
    set
    {
      if (value == _customProxyData.Address)
      {
        return;
      }
      _customProxyData.Address = value;

      // Update proxy
      UpdateProxy(ProxyMode.Custom, _customProxyData);
    }
  }

  /// <summary>
  /// Manual custom proxy server port
  /// </summary>
  public int CustomPort
  {
    get
    {
      return _customProxyData.Port;
    }
    set
    {
      if (value == _customProxyData.Port)
      {
        return;
      }
      _customProxyData.Port = value;

      // Update proxy
      UpdateProxy(ProxyMode.Custom, _customProxyData);
    }
  }

  /// <summary>
  /// Manual custom proxy server authentication username
  /// </summary>
  public string CustomUsername
  {
    get
    {
      return _customProxyData.Username;
    }
    set
    {
      if (value == _customProxyData.Username)
      {
        return;
      }
      _customProxyData.Username = value;

      // Update proxy
      UpdateProxy(ProxyMode.Custom, _customProxyData);
    }
  }

  /// <summary>
  /// Manual custom proxy server authentication password
  /// </summary>
  public string CustomPassword
  {
    get
    {
      return _customProxyData.Password;
    }
    set
    {
      if (value == _customProxyData.Password)
      {
        return;
      }
      _customProxyData.Password = value;

      // Update proxy
      UpdateProxy(ProxyMode.Custom, _customProxyData);
    }
  }


  /// <summary>
  /// Set proxy data to current mode
  /// </summary>
  public void SetData(string address, int port, string username, string password)
  {
    // With Mode None nothing is stored, because the overload below has no None case.
    SetData(Mode, address, port, username, password);
  }

  /// <summary>
  /// Set proxy data with mode
  /// </summary>
  public void SetData(ProxyMode mode, ProxyData proxyData)
  {
    SetData(mode, proxyData.Address, proxyData.Port, proxyData.Username, proxyData.Password);
  }

  /// <summary>
  /// Set proxy data with mode
  /// </summary>
  /// <param name="mode"></param>
  /// <param name="address"></param>
  /// <param name="port"></param>
  /// <param name="username"></param>
  /// <param name="password"></param>
  public void SetData(ProxyMode mode, string address, int port, string username, string password)
  {
    switch (mode)
    {
      case ProxyMode.System:
        {
          // Each of these four setters can launch the lookup process, so one call may start it up
          // to four times.
          SystemAddress = address;
          SystemPort = port;
          SystemUsername = username;
          SystemPassword = password;
        }
        break;
      case ProxyMode.Custom:
        {
          CustomAddress = address;
          CustomPort = port;
          CustomUsername = username;
          CustomPassword = password;
        }
        break;
    }
  }


  /// <summary>
  /// Update proxy
  /// </summary>
  /// <param name="mode"></param>
  /// <param name="data"></param>
  private void UpdateProxy(ProxyMode mode, ProxyData data)
  {
    switch (mode)
    {
      case ProxyMode.System:
        {
          // Update proxy
          SystemProxy = GetSystemProxy(ref data);

          // Update value
          _systemProxyData.Address = data.Address;
          // Address and port read from the system replace any value set through SystemAddress or
          // SystemPort; only username and password are kept for credentials.
          _systemProxyData.Port = data.Port;

          // Notify
          if (SystemProxyChanged != null)
          {
            SystemProxyChanged(data, SystemProxy);
          }
        }
        break;
      case ProxyMode.Custom:
        {
          // Update proxy
          CustomProxy = GetProxy(data);

          // Notify
          if (CustomProxyChanged != null)
          {
            CustomProxyChanged(data, CustomProxy);
          }
        }
        break;
    }
  }


  /// <summary>
  /// Get a proxy from the proxy data
  /// </summary>
  /// <returns></returns>
  public static WebProxy GetProxy(ProxyData proxyData)
  {
    if (string.IsNullOrEmpty(proxyData.Address))
    {
      return null;
    }

    WebProxy webProxy = new WebProxy(proxyData.Address, proxyData.Port);

    // Credentials are added only with a non-empty username and a non-null password; an empty
    // password is accepted.
    if (!string.IsNullOrEmpty(proxyData.Username) && proxyData.Password != null)
    {
      webProxy.Credentials = new NetworkCredential(proxyData.Username, proxyData.Password);
    }

    return webProxy;
  }

  /// <summary>
  /// Get the current system proxy
  /// </summary>
  /// <param name="proxyData"></param>
  /// <returns></returns>
  public static WebProxy GetSystemProxy(ref ProxyData proxyData)
  {
    // Runs Tools/GetSystemProxy.exe from the executable folder and expects "address:port" on its
    // standard output.
    System.Diagnostics.Process process = new System.Diagnostics.Process();
    process.EnableRaisingEvents = false;
    process.StartInfo.FileName = FileIOHelper.GetExecuteableFolderPath($"Tools/GetSystemProxy.exe");
    process.StartInfo.CreateNoWindow = true;
    process.StartInfo.UseShellExecute = false;
    process.StartInfo.RedirectStandardOutput = true;
    process.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;

    string outputResult = null;
    try
    {
      process.Start();
      // Read the output fully before WaitForExit; waiting first can block when the child fills the
      // output pipe.
      outputResult = process.StandardOutput.ReadToEnd();
      process.WaitForExit();
    }
    catch (Exception exception)
    {
      Debug.LogWarning($"[ApplicationProxy.GetSystemProxy] Exception: {exception.Message}");
    }

    // If outputResult is null, return default
    if (outputResult == null || outputResult.Length == 0)
    {
      proxyData.Address = "0.0.0.0";
      proxyData.Port = 0;

      return null;
    }

    // Split result
    string[] outputResultSplitted = outputResult.Split(':');
    if (outputResultSplitted.Length <= 1)
    {
      proxyData.Address = "0.0.0.0";
      proxyData.Port = 0;

      return null;
    }

    string address = outputResultSplitted[0].Trim();
    string port = outputResultSplitted[1].Trim();

    int portInt = 0;
    // A port that does not parse stays 0.
    int.TryParse(port, out portInt);

    proxyData.Address = address;
    proxyData.Port = portInt;
    Debug.Log($"[ApplicationProxy.GetSystemProxy] proxyData: {proxyData}");

    // Get proxy based on data
    if (string.IsNullOrEmpty(proxyData.Address))
    {
      return null;
    }

    WebProxy webProxy = new WebProxy(proxyData.Address, proxyData.Port);

    if (!string.IsNullOrEmpty(proxyData.Username) && proxyData.Password != null)
    {
      webProxy.Credentials = new NetworkCredential(proxyData.Username, proxyData.Password);
    }

    return webProxy;
  }

  /// <summary>
  /// Get proxy list in order
  /// </summary>
  /// <returns></returns>
  public IWebProxy[] GetProxyList()
  {

    // Every call refreshes the system proxy and so launches the lookup process.
    IWebProxy[] proxyList = null;

    // Update proxy from system
    UpdateProxy(ProxyMode.System, _systemProxyData);

    // Current settings
    proxyList = new IWebProxy[3];
    // Slot order matches Proxy, ProxySecondary and ProxyTertiary for the same mode.
    switch (Mode)
    {
      case ProxyMode.None:
        proxyList[0] = null;
        proxyList[1] = SystemProxy;
        proxyList[2] = CustomProxy;
        break;
      case ProxyMode.System:
        proxyList[0] = SystemProxy;
        proxyList[1] = null;
        proxyList[2] = CustomProxy;
        break;
      case ProxyMode.Custom:
        proxyList[0] = CustomProxy;
        proxyList[1] = null;
        proxyList[2] = SystemProxy;
        break;
    }

    return proxyList;
  }

  /// <summary>
  /// Get proxy list in order
  /// </summary>
  /// <returns></returns>
  public static IWebProxy[] GetProxyListStatic()
  {
    // Returns null, not an array, when no instance exists.
    if (ApplicationProxy.Instance == null)
    {
      return null;
    }

    return ApplicationProxy.Instance.GetProxyList();
  }


  /// <summary>
  /// Get system proxy from application
  /// </summary>
  public IWebProxy SystemProxy
  {
    get;
    private set;
  }

  /// <summary>
  /// Get custom proxy from application
  /// </summary>
  public IWebProxy CustomProxy
  {
    get;
    private set;
  }
}
