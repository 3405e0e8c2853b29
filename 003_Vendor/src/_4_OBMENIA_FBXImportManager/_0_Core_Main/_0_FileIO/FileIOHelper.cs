using System.Collections.Generic;

using UnityEngine;

namespace NordaVan.TCore.TFileIO
{
  public static class FileIOHelper
  {
    private static readonly char[] __cSeparators = { '/', '\\' };
    private static readonly char[] __cInvalidPathChars = { '"', '<', '>', '|' };

    // Joins two paths or URL parts with '/'; either may be null. The result is normalised:
    // '/' separators, "." and ".." segments resolved, no trailing separator. A protocol prefix ("file://", "http://") is kept.
    public static string PathCombine(string a, string b)
    {
      if (string.IsNullOrEmpty(a)) return NormalizePath(b);
      if (string.IsNullOrEmpty(b)) return NormalizePath(a);
      return NormalizePath(a.TrimEnd(__cSeparators) + "/" + b.TrimStart(__cSeparators));
    }

    // Folder of the application executable: in a standalone player the data folder (<name>_Data) lies beside the executable.
    public static string GetExecuteableFolderPath(string path)
    {
      return PathCombine(PathCombine(Application.dataPath, ".."), path);
    }

    public static string GetStreamingAssetsPath(string path)
    {
      return PathCombine(Application.streamingAssetsPath, path);
    }

    public static bool IsValidPath(string path)
    {
      if (string.IsNullOrEmpty(path) || path.Trim().Length == 0) return false;
      foreach (char c in path)
      {
        if (c < 32 || System.Array.IndexOf(__cInvalidPathChars, c) >= 0) return false;
      }
      return true;
    }

    private static string NormalizePath(string path)
    {
      if (string.IsNullOrEmpty(path)) return path;

      path = path.Replace('\\', '/');
      string sPrefix = "";
      int iProtocol = path.IndexOf("://");
      if (iProtocol > 0)
      {
        sPrefix = path.Substring(0, iProtocol + 3);
        path = path.Substring(iProtocol + 3);
      }
      if (path.StartsWith("/"))
      {
        sPrefix += "/";
        path = path.TrimStart('/');
      }

      List<string> segments = new List<string>();
      foreach (string segment in path.Split('/'))
      {
        if (segment.Length == 0 || segment == ".") continue;
        if (segment == ".." && segments.Count > 0 && segments[segments.Count - 1] != "..")
        {
          segments.RemoveAt(segments.Count - 1);
          continue;
        }
        segments.Add(segment);
      }
      return sPrefix + string.Join("/", segments.ToArray());
    }
  }
}
