// Stand-in for the update server's replies (Albevex content update server): the JSON the client reads with JsonUtility
// into NordaVan.Albevex.UpdateCheckMessage (status, message, version, archive, content), UpdateGetMessage (status, message,
// algo, path, files) and FileMetaData (path, hash, size, date). The client's classes use UnityEngine, so the server writes
// the same field names with Newtonsoft.Json instead of compiling them.
using Newtonsoft.Json;

namespace UpdateServer
{
    public static class Status
    {
        public const int UpToDate = 0;
        public const int NewContent = 1;     // flags: the client's content hash differs from the folder's
        public const int NewApp = 2;         // flags: the server's app version is newer than the client's
        public const int BadRequest = -1;    // missing or unknown parameter (platform)
        public const int UnknownRequest = -2;
        public const int UnknownContent = -3; // ?request=get for a content hash the server does not hold
    }

    public sealed class UpdateCheckMessage
    {
        [JsonProperty("status")] public int Status;
        [JsonProperty("message")] public string Message;
        [JsonProperty("version")] public string Version;
        [JsonProperty("archive")] public string Archive;
        [JsonProperty("content")] public string Content;
    }

    public sealed class UpdateGetMessage
    {
        [JsonProperty("status")] public int Status;
        [JsonProperty("message")] public string Message;
        [JsonProperty("algo")] public string Algo;
        [JsonProperty("path")] public string Path;
        [JsonProperty("files")] public FileMetaData[] Files;
    }

    public sealed class FileMetaData
    {
        [JsonProperty("path")] public string Path;   // relative to the content folder, '/' separated
        [JsonProperty("hash")] public string Hash;   // MD5 of the file's bytes, lower-case hex
        [JsonProperty("size")] public long Size;     // bytes
        [JsonProperty("date")] public long Date;     // last write time, Unix seconds (UTC)
    }
}
