/*
 * Holds the reply to an update check: status, message, version, archive and content. The fields
 * are private and marked for Unity's serializer, and callers can only read them through getters.
 */
using UnityEngine;

namespace NordaVan.Albevex {
  public class UpdateCheckMessage {
    [SerializeField]
    private int status;
    [SerializeField]
    private string message;
    [SerializeField]
    private string version;
    [SerializeField]
    private string archive;
    [SerializeField]
    private string content;
    public int Status {get {return status;}}
    public string Message {get {return message;}}
    public string Version {get {return version;}}
    public string Archive {get {return archive;}}
    public string Content {get {return content;}}
    /// <summary>
    /// The summary string leaves out Message.
    /// </summary>
    public override string ToString()
    {
      return "status: " + status.ToString() + " version: " + version + " archive: " + archive + " content: " + content;
    }
  }
}
