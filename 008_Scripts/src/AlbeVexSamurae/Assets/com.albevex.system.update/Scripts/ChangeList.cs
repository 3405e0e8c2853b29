using System.Collections.Generic;

namespace NordaVan.Albevex
{
    /// <summary>
    /// The changes between the local files and the files the server offers, compared by path (ignoring case) and hash:
    /// New: remote files with no local file of their path.
    /// Outdated: remote files whose local file has another hash.
    /// Obsolete: local files the server no longer lists.
    /// New and Outdated hold the remote metadata (what is to be downloaded), Obsolete the local metadata.
    /// </summary>
    public class ChangeList
    {
        //***********************************************
        // members
        //***********************************************
        private FileMetaData[] _local;

        private FileMetaData[] _remote;


        //***********************************************
        // public members - properties
        //***********************************************
        public FileMetaData[] New { get; private set; }

        public FileMetaData[] Outdated { get; private set; }

        public FileMetaData[] Obsolete { get; private set; }

        public bool HasChanges
        {
            get
            {
                return New.Length > 0 || Outdated.Length > 0 || Obsolete.Length > 0;
            }
        }


        //***********************************************
        // methods
        //***********************************************
        public ChangeList(FileMetaData[] local, FileMetaData[] remote)
        {
            _local = local ?? new FileMetaData[0];
            _remote = remote ?? new FileMetaData[0];

            New = UpdateHelper.FileMetaDataSelect(_remote, _local, FileCompareFlags.RequireNotEqual, FileCompareFlags.Any);
            Outdated = UpdateHelper.FileMetaDataSelect(_remote, _local, FileCompareFlags.RequireEqual, FileCompareFlags.RequireNotEqual);
            Obsolete = UpdateHelper.FileMetaDataSelect(_local, _remote, FileCompareFlags.RequireNotEqual, FileCompareFlags.Any);
        }


        /// <summary>
        /// Whether a path (ignoring case) is listed twice on one side, or a listed file has no path:
        /// such a list cannot be applied file by file.
        /// </summary>
        public bool HasDuplicates()
        {
            return HasDuplicates(_remote) || HasDuplicates(_local);
        }


        static bool HasDuplicates(FileMetaData[] files)
        {
            HashSet<string> paths = new HashSet<string>();
            foreach (var file in files)
            {
                if (file == null || string.IsNullOrEmpty(file.Path))
                {
                    return true;
                }

                if (!paths.Add(file.Path.ToLowerInvariant()))
                {
                    return true;
                }
            }
            return false;
        }


        public override string ToString()
        {
            return "new: " + New.Length + " outdated: " + Outdated.Length + " obsolete: " + Obsolete.Length
                + " (local: " + _local.Length + " remote: " + _remote.Length + ")";
        }
    }
}
