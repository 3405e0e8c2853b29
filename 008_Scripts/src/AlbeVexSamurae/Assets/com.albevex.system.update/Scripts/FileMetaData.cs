using System;
using UnityEngine;

namespace NordaVan.Albevex
{
    /// <summary>
    /// Metadata of one content file: its path relative to the content folder ('/' separated),
    /// its hash (MD5, lower-case hex), its size in bytes and its last write time in Unix seconds.
    /// Serialized as the update server lists it (path, hash, size, date) and as db/content.json stores it.
    /// </summary>
    [Serializable]
    public class FileMetaData
    {
        //***********************************************
        // members
        //***********************************************
        [SerializeField]
        private string path;

        [SerializeField]
        private string hash;

        [SerializeField]
        private long size;

        [SerializeField]
        private long date;


        //***********************************************
        // public members - properties
        //***********************************************
        public string Path
        {
            get { return path; }
        }

        public string Hash
        {
            get { return hash; }
        }


        //***********************************************
        // methods
        //***********************************************
        public FileMetaData(string path, string hash, long size, long unixTime)
        {
            this.path = path;
            this.hash = hash;
            this.size = size;
            this.date = unixTime;
        }

        public override string ToString()
        {
            return "path: " + path + " hash: " + hash + " size: " + size + " date: " + date;
        }
    }


    /// <summary>
    /// Which metadata a local file listing computes besides the path (PersistentDataIO.GetLocalFileList).
    /// </summary>
    [Flags]
    public enum FileMetaDataFlags
    {
        Hash = 1 << 0,
        Size = 1 << 1,
        Date = 1 << 2
    }
}
