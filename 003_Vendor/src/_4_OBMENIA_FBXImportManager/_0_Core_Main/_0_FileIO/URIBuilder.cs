/*
 * Assembles URI strings from three serialized parts: a protocol prefix, a base folder picked by
 * EPath mostly from Unity's Application paths, and an appendix joined onto that base. GetURI does
 * the assembly for both the static calls and the instance properties, so URI and
 * URIWithoutProtocol are rebuilt on each read. Parse goes the other way, splitting a string into
 * protocol and appendix and resetting the base to AbsolutePath, whose empty base leaves the
 * appendix to carry the whole path.
 */
using System.IO;

using UnityEngine;

namespace NordaVan.TCore.TFileIO
{
  [System.Serializable]
  public class URIBuilder
  {

    public enum EURIProtocol
    {
      None,
      File,
      HTTP,
      HTTPS,
      FTP,
      SFTP
    }

    public enum EPath
    {
      AbsolutePath,
      StreamingAssetsPath,
      PersistentDataPath,
      DataPath,
      TemporaryCachePath,
      SystemTempPath,
      AssetBundleEditor,
      AssetBundleMacro,
      AbsoluteUrl,
      EditorProjectPath
    }

    /// <summary>
    /// GetProtocol matches these with StartsWith and Parse cuts off their lengths, so each must be
    /// the exact text put into URIs.
    /// </summary>
    private static readonly string __sProtocolNone = "";
    private static readonly string __sProtocolFile = "file://";
    private static readonly string __sProtocolHTTP = "http://";
    private static readonly string __sProtocolHTTPS = "https://";
    private static readonly string __sProtocolFTP = "ftp://";
    private static readonly string __sProtocolSFTP = "sftp://";

    [SerializeField] private EURIProtocol _protocol;
    [SerializeField] private EPath _path;
    [SerializeField] private string _sPathAppendix;

    public EURIProtocol Protocol { get => _protocol; set => _protocol = value; }
    public EPath Path { get => _path; set => _path = value; }
    public string PathAppendix { get => _sPathAppendix; set => _sPathAppendix = value; }
    public string URI { get => GetURI(_protocol, _path, _sPathAppendix); }
    public string URIWithoutProtocol { get => GetURI(EURIProtocol.None, _path, _sPathAppendix); }

    /// <summary>
    /// Returns None when no prefix matches, as for "C:/data/x.json". No prefix begins another, so
    /// the check order does not matter. A null uri throws.
    /// </summary>
    public static EURIProtocol GetProtocol(string uri)
    {
      if (uri.StartsWith(__sProtocolFile)) return EURIProtocol.File;
      if (uri.StartsWith(__sProtocolHTTP)) return EURIProtocol.HTTP;
      if (uri.StartsWith(__sProtocolHTTPS)) return EURIProtocol.HTTPS;
      if (uri.StartsWith(__sProtocolFTP)) return EURIProtocol.FTP;
      if (uri.StartsWith(__sProtocolSFTP)) return EURIProtocol.SFTP;
      return EURIProtocol.None;
    }

    public static string GetProtocolString(EURIProtocol protocol)
    {
      switch (protocol)
      {
        case EURIProtocol.None: return __sProtocolNone;
        case EURIProtocol.File: return __sProtocolFile;
        case EURIProtocol.HTTP: return __sProtocolHTTP;
        case EURIProtocol.HTTPS: return __sProtocolHTTPS;
        case EURIProtocol.FTP: return __sProtocolFTP;
        case EURIProtocol.SFTP: return __sProtocolSFTP;
      }
      return "";
    }

    /// <summary>
    /// AbsolutePath gives an empty base so the appendix stands alone, and the system temp folder
    /// has its backslashes turned into forward slashes.
    /// </summary>
    public static string GetPath(EPath path)
    {
      switch (path)
      {
        case EPath.AbsolutePath: return string.Empty;
        case EPath.StreamingAssetsPath: return Application.streamingAssetsPath;
        case EPath.PersistentDataPath: return Application.persistentDataPath;
        case EPath.DataPath: return Application.dataPath;
        case EPath.TemporaryCachePath: return Application.temporaryCachePath;
        case EPath.SystemTempPath: return System.IO.Path.GetTempPath().Replace('\\', '/');
        case EPath.AbsoluteUrl: return Application.absoluteURL;
        case EPath.AssetBundleEditor: return GetEditorProjectPath() + "/assetbundles";
        case EPath.AssetBundleMacro: return GetAssetBundleMacroPath();
        case EPath.EditorProjectPath: return GetEditorProjectPath();
      }
      return "";
    }

    public static string GetURI(EURIProtocol protocol, EPath path, string pathAppendix)
    {
      string sPath = GetPath(path);
      string sProtocol = GetProtocolString(protocol);
      string sPathRet = FileIOHelper.PathCombine(sPath, pathAppendix);

      // Only File URIs get backslashes turned into forward slashes, and other protocols keep the
      // combined path as it is.
      if (protocol == EURIProtocol.File && sPathRet.Contains("\\"))
      {
        sPathRet = sPathRet.Replace('\\', '/');
      }

      return sProtocol + sPathRet;
    }

    /// <summary>
    /// Joins the extra segment onto the stored appendix for this result only, and the fields stay
    /// unchanged.
    /// </summary>
    public string GetURIAppended(string appendix, bool stripProtocol = false)
    {
      return GetURI((stripProtocol) ? EURIProtocol.None : _protocol, _path, FileIOHelper.PathCombine(_sPathAppendix, appendix));
    }

    /// <summary>
    /// Cuts the 7 characters of "/Assets" off Application.dataPath, e.g. "/proj/Assets" becomes
    /// "/proj". The warning is logged on every call.
    /// </summary>
    public static string GetEditorProjectPath()
    {
      Debug.LogWarning("[URIBuilder.GetEditorProjectPath] Requesting editor only feature in non editor environment");
      return Application.dataPath.Substring(0, Application.dataPath.Length - "/Assets".Length);
    }

    public static string GetAssetBundleMacroPath()
    {
      return Application.dataPath + "/assetbundles";
    }

    public void Parse(string uri)
    {
      _protocol = GetProtocol(uri);
      _path = EPath.AbsolutePath;

      switch (_protocol)
      {
        case EURIProtocol.None: _sPathAppendix = uri; break;
        case EURIProtocol.File: _sPathAppendix = uri.Substring(__sProtocolFile.Length); break;
        case EURIProtocol.HTTP: _sPathAppendix = uri.Substring(__sProtocolHTTP.Length); break;
        case EURIProtocol.HTTPS: _sPathAppendix = uri.Substring(__sProtocolHTTPS.Length); break;
        case EURIProtocol.FTP: _sPathAppendix = uri.Substring(__sProtocolFTP.Length); break;
        case EURIProtocol.SFTP: _sPathAppendix = uri.Substring(__sProtocolSFTP.Length); break;
      }
    }
  }
}
