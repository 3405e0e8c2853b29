// Stand-in for the update server's content store (Albevex content update server): the files of one folder, read afresh
// for every request, each with its MD5, size and date, and the content hash that names this state of the folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UpdateServer
{
    public sealed class ContentFolder
    {
        private readonly string _root;

        public ContentFolder(string root)
        {
            _root = Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar);
        }

        public string Root
        {
            get { return _root; }
        }

        // Every file below the folder (names starting with '.' left out), ordered by path.
        public FileMetaData[] ListFiles()
        {
            var result = new List<FileMetaData>();
            foreach (string relative in RelativePaths())
            {
                string file = Path.Combine(_root, relative.Replace('/', Path.DirectorySeparatorChar));
                var info = new FileInfo(file);
                result.Add(new FileMetaData
                {
                    Path = relative,
                    Hash = Md5Hex(File.ReadAllBytes(file)),
                    Size = info.Length,
                    Date = (long)(info.LastWriteTimeUtc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds
                });
            }
            result.Sort((a, b) => string.CompareOrdinal(a.Path, b.Path));
            return result.ToArray();
        }

        // The content hash: MD5 (lower-case hex) of the lines "<path>:<hash>\n" of all files in path order; "" when the
        // folder holds no files. Any change of a file's path or bytes changes it.
        public static string ContentHash(FileMetaData[] files)
        {
            if (files == null || files.Length == 0)
            {
                return "";
            }
            var text = new StringBuilder();
            foreach (FileMetaData file in files)
            {
                text.Append(file.Path).Append(':').Append(file.Hash).Append('\n');
            }
            return Md5Hex(Encoding.UTF8.GetBytes(text.ToString()));
        }

        // The file at a relative path ('/' separated), or null when it is not a listed file inside the folder.
        public string Resolve(string relativePath)
        {
            if (string.IsNullOrEmpty(relativePath))
            {
                return null;
            }
            string[] segments = relativePath.Split('/');
            foreach (string segment in segments)
            {
                if (segment.Length == 0 || segment == "." || segment == ".." || segment.StartsWith(".", StringComparison.Ordinal))
                {
                    return null;
                }
            }
            string full = Path.GetFullPath(Path.Combine(_root, relativePath.Replace('/', Path.DirectorySeparatorChar)));
            if (!full.StartsWith(_root + Path.DirectorySeparatorChar, StringComparison.Ordinal))
            {
                return null;
            }
            if (File.Exists(full))
            {
                return full;
            }
            // the client lower-cases paths on its side; match a file whose path differs only in case
            foreach (string relative in RelativePaths())
            {
                if (string.Equals(relative, relativePath, StringComparison.OrdinalIgnoreCase))
                {
                    return Path.Combine(_root, relative.Replace('/', Path.DirectorySeparatorChar));
                }
            }
            return null;
        }

        private IEnumerable<string> RelativePaths()
        {
            if (!Directory.Exists(_root))
            {
                yield break;
            }
            foreach (string file in Directory.GetFiles(_root, "*", SearchOption.AllDirectories))
            {
                string relative = file.Substring(_root.Length + 1).Replace(Path.DirectorySeparatorChar, '/');
                if (!Array.Exists(relative.Split('/'), s => s.StartsWith(".", StringComparison.Ordinal)))
                {
                    yield return relative;
                }
            }
        }

        public static string Md5Hex(byte[] bytes)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(bytes);
                var hex = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                {
                    hex.Append(b.ToString("x2"));
                }
                return hex.ToString();
            }
        }
    }
}
