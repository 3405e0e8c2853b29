/*
 * A settable record that gathers the result of an update check: the current and available app and
 * content versions, download locations and a file list. Two computed properties turn the version
 * pairs into update flags.
 */
using UnityEngine;

namespace NordaVan.Albevex {
  //standardized response from indivdual check solutions that will be forwarded to the actual update mechanism
  public class UpdateCheckResponse {
    public bool Aborted { get; set; }
    public int ReturnCode { get; set; }
    public string AppVersionCurrent { get; set; }
    public string AppVersionAvailable { get; set; }
    public string ContentVersionCurrent { get; set; }
    public string ContentVersionAvailable { get; set; }
    public string URL { get; set; }
    public string Archive { get; set; }
    public FileMetaData[] Files { get; set; }
    public string FilesPathPrefix { get; set; }
    public string[] URLs { get; set; }
    public bool NewAppAvailable {
      // True only when UpdateHelper.VersionCompare(current, available) returns a positive value;
      // the ordering rules live in that method.
      get { return UpdateHelper.VersionCompare(AppVersionCurrent, AppVersionAvailable) > 0; }
    }
    public bool NewContentAvailable {
      // This is a plain string inequality, so any non-empty available value that differs from the
      // current one counts as new. A null or empty available value means there is no update.
      get { return (!string.IsNullOrEmpty(ContentVersionAvailable) && ContentVersionCurrent != ContentVersionAvailable); }
    }
    public override string ToString()
    {
      // The URLs are joined with a newline and a tab, one entry per line.
      return ("ReturnCode: " + ReturnCode.ToString()
        + "\nAppVersionCurrent: " + AppVersionCurrent
        + "\nAppVersionAvailable: " + AppVersionAvailable
        + "\nContentVersionCurrent: " + ContentVersionCurrent
        + "\nContentVersionAvailable: " + ContentVersionAvailable
        + "\nURL: " + URL
        + "\nArchive: " + Archive
        + "\nFiles: " + (Files != null ? Files.Length.ToString() : "null")
        + "\nFilesPathPrefix: " + FilesPathPrefix
        + "\nAborted: " + Aborted.ToString()
        + "\nURLs: " + (URLs != null ? string.Join("\n\t", URLs) : "null"));
    }
  }
}
