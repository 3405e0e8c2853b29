using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NordaVan;
using NordaVan.TCore.TFileIO;
using NordaVan.TCore.TUtilities.TTypes.TDotNetExtended;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.Albevex.DataManagement;
using UnityEngine;

namespace NordaVan.Albevex
{
    /// <summary>
    /// Static helpers for the updater: a cached version and file list, version comparison, URL
    /// trimming and selection of file metadata by path and hash.
    /// </summary>
    public class UpdateHelper
    {
        //***********************************************
        // members
        //***********************************************
        private static string AppVersionCached = null;

        /// <summary>
        /// Filled on the first GetCachedFileList call and kept until ClearCachedFileList, so later
        /// changes on disk are not seen before then.
        /// </summary>
        private static FileMetaData[] FileListCached = null;


        //***********************************************
        // methods
        //***********************************************

        /// <summary>
        /// Impl. version getter from Unity.PlayerSettings..
        /// </summary>
        public static string AppVersion
        {
            get
            {
                // An empty value also counts as unset, so assigning "" through the setter makes
                // the next read fall back to the application info.
                if (string.IsNullOrEmpty(AppVersionCached))
                {
                    AppVersionCached = ApplicationHelper.ApplicationInfo.VersionMajor;
                }

                return AppVersionCached;
            }

            set
            {
                AppVersionCached = value;
            }
        }


        /// <summary>
        /// Download file museum content version number.
        /// </summary>
        public static string ContentVersion
        {
            get
            {
                // read profile data
                ContentInfo profile = ApplicationDataHelper.GetContentInfo();
                // The profile hash doubles as the content version.
                string content = profile.hash;

                // client has no local saved profile data
                if (string.IsNullOrEmpty(content))
                {
                    // A null or empty hash is returned as is, meaning no local content, before any
                    // file check runs.
                    return content;
                }

                // check existence of all files required
                // re-download missing
                // return content version is vital
                if(! ResourceCheck.ValidateLocalFiles(profile.files))
                {
                    // A file listed in the profile fails the local check, so null is returned and
                    // the content counts as unknown.
                    return null;
                }

                return profile.hash;
            }
        }


        public static string GetPlatform()
        {
            return "win";
        }


        /// <summary>
        /// Compare semantic version numbers string.
        /// a := b -> 0
        /// a  > b -> -1
        /// a  < b -> 1
        /// </summary>
        /// <returns>The compare.</returns>
        /// <param name="a">First version.</param>
        /// <param name="b">Second version.</param>
        public static int VersionCompare(string a, string b)
        {
            // guard clause
            if (string.IsNullOrEmpty(a) && string.IsNullOrEmpty(b))
            {
                return 0;
            }

            // An empty version sorts below any given one: VersionCompare(null, "1.0") is 1, and
            // the reverse is -1.
            if (string.IsNullOrEmpty(a))
            {
                return 1;
            }

            if (string.IsNullOrEmpty(b))
            {
                return -1;
            }

            // pick numbers between delimiters
            string[] components1 = a.Split(new char[] { '.', '_' });
            // '.' and '_' both split, so "1_2" and "1.2" compare equal.
            string[] components2 = b.Split(new char[] { '.', '_' });

            //***********************************************
            // main 
            //***********************************************
            int maxLength = Mathf.Max(components1.Length, components2.Length);
            // A missing component counts as 0, so "1.2" equals "1.2.0". A non-numeric part such as
            // "rc1" also counts as 0. Parts compare as numbers: "1.10" against "1.9" gives -1
            // because 10 > 9.
            for (int index = 0; index < maxLength; ++index)
            {
                // try parse number component from string
                // return zero if unavailable
                int num1;
                if (index >= components1.Length || !int.TryParse(components1[index], out num1))
                {
                    num1 = 0;
                }

                // try parse number component from string
                // return zero if unavailable
                int num2;
                if (index >= components2.Length || !int.TryParse(components2[index], out num2))
                {
                    num2 = 0;
                }

                // use parse logical operators
                if (num2 < num1)
                {
                    // The sign is the opposite of CompareTo: a larger first argument yields -1.
                    return -1;
                }

                if (num2 > num1)
                {
                    return 1;
                }
            }

            return 0;
        }


        /// <summary>
        /// Gets the cached file list.
        /// </summary>
        /// <returns>The file list cached.</returns>
        public static FileMetaData[] GetCachedFileList()
        {
            if (FileListCached != null)
                return FileListCached;

            // All metadata flags are requested and MD5 hashes computed, so the first call reads
            // and hashes every file in the content folder.
            FileListCached = PersistentDataIO.GetLocalFileList(PersistentDataIO.GetPath(PathType.Content, null),
                                                               (FileMetaDataFlags)int.MaxValue,
                                                               new MD5Hashing());

            return FileListCached;
        }


        /// <summary>
        /// Call after content changed on disk so the next GetCachedFileList scans again.
        /// </summary>
        public static void ClearCachedFileList()
        {
            FileListCached = null;
        }


        /// <summary>
        /// Array to string.
        /// </summary>
        /// <returns>The to string.</returns>
        /// <param name="values">Values.</param>
        public static string ArrayToString(System.Collections.IEnumerable values)
        {
            if (values == null)
            {
                return "null";
            }

            // Each item ends with a newline, including the last one. An empty sequence yields "".
            string ret = "";
            foreach (var test in values)
            {
                ret += (test != null ? test.ToString() : "null") + "\n";
            }

            return ret;
        }


        /// <summary>
        /// Merges two arrays.
        /// </summary>
        /// <returns>The array.</returns>
        /// <param name="a">First array.</param>
        /// <param name="b">Second array.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public static T[] MergeArray<T>(T[] a, T[] b)
        {
            // Returns null, not an empty array, when both are null or empty.
            if (DotNetHelper.NullOrEmptyGeneric(a) && DotNetHelper.NullOrEmptyGeneric(b))
            {
                return null;
            }

            // When one side is empty the other array itself is returned, not a copy, so the result
            // may be the same instance as an input.
            if (DotNetHelper.NullOrEmptyGeneric(a))
            {
                return b;
            }

            if (DotNetHelper.NullOrEmptyGeneric(b))
            {
                return a;
            }

            // Keeps order, all of a then all of b. Duplicates are not removed.
            T[] merged = new T[a.Length + b.Length];
            Array.Copy(a, 0, merged, 0, a.Length);
            Array.Copy(b, 0, merged, a.Length, b.Length);
            return merged;
        }

        /// <summary>
        /// Strips the url.
        /// Examples:
        /// http://museum.example/client/file.jpg => http://museum.example/client
        /// http://museum.example/client/ => http://museum.example/client
        /// </summary>
        /// <returns>The dot marked filename.</returns>
        /// <param name="url">URL.</param>
        public static string StripDotMarkedFilename(string url)
        {
            int index = url.IndexOf("://");
            if (index >= 0)
                index += 3;

            // always choose last occurrence of "/" as boundary
            int boundary = url.LastIndexOf('/');

            // check for protocoll marker ://
            // otherwise init value is highest if url is only "http://"
            if (boundary <= 0 || boundary <= index)
                return url;

            // single url not allowed to be returned
            bool markedForStrip = url.IndexOf('.', boundary) > boundary || boundary == url.Length - 1;
            if (!markedForStrip)
            {
                return url;
            }

            string urlStripped = url.Substring(0, boundary);
            return urlStripped;
        }



        /// <summary>
        /// Returns the the filtered file metadata starting from a enumerated by comparison of b
        /// </summary>
        /// <returns>The meta data select.</returns>
        /// <param name="a">Files to select from.</param>
        /// <param name="b">Files to compare with.</param>
        public static FileMetaData[] FileMetaDataSelect(IEnumerable<FileMetaData> a, IEnumerable<FileMetaData> b, FileCompareFlags pathCompare, FileCompareFlags hashCompare)
        {
            // A null source gives an empty array. A null b only means no entry finds a match.
            if (a == null) {
                return new FileMetaData[0];
            }

            List<FileMetaData> list = new List<FileMetaData>();
            FileMetaData aToB = null;

            foreach (var fmd in a)
            {
                // Null entries in a are never selected.
                if (fmd != null)
                {
                    // find b in a by path
                    aToB = FindFileMetaDataByPath(b, fmd.Path);

                    // find missing related
                    if (aToB == null)
                    {
                        // no path and hash preference is a presideration
                        // => therefore a is missing in b
                        // otherwise proceed quest with existing b
                        if(pathCompare != FileCompareFlags.RequireEqual && hashCompare != FileCompareFlags.RequireEqual)
                        {
                            // Without a match in b, an entry is selected only when neither flag
                            // requires equality. With (RequireNotEqual, Any) this picks the
                            // entries of a that are absent from b.
                            list.Add(fmd);
                        }
                    }
                    else
                    {
                        // do not select file
                        // if it contains a valid path in b,
                        // but with invalid case
                        if( pathCompare != FileCompareFlags.Any)
                        {
                            // FindFileMetaDataByPath already matched ignoring case, so the
                            // lowercased paths are always equal here. RequireEqual accepts every
                            // matched entry and RequireNotEqual rejects it.
                            string aPath = (fmd.Path != null ? fmd.Path.ToLowerInvariant() : "");
                            string aPathToB = aToB.Path != null ? aToB.Path.ToLowerInvariant() : "";

                            if((pathCompare == FileCompareFlags.RequireEqual    && aPath != aPathToB) ||
                               (pathCompare == FileCompareFlags.RequireNotEqual && aPath == aPathToB))
                            {
                                continue;
                            }
                        }

                        // do not select file
                        // if it contains a valid hash in b
                        // but with invalid case
                        if (hashCompare != FileCompareFlags.Any)
                        {
                            // Hashes compare exactly and case-sensitively. A null hash equals an
                            // empty one.
                            string aHash = (fmd.Hash != null ? fmd.Hash : "");
                            string aHashToB = (aToB.Hash != null ? aToB.Hash : "");

                            if((hashCompare == FileCompareFlags.RequireEqual    && aHash != aHashToB) ||
                               (hashCompare == FileCompareFlags.RequireNotEqual && aHash == aHashToB))
                            {
                                continue;
                            }
                        }

                        // here we are
                        // selected file contains valid path and hash related in b
                        list.Add(fmd);
                    }
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Finds the FileMetaData in a given collection by the filepath.
        /// Returns null if file could not be found.
        /// </summary>
        /// <returns>The file meta data by path.</returns>
        /// <param name="a">Files to search.</param>
        /// <param name="path">Path.</param>
        public static FileMetaData FindFileMetaDataByPath(IEnumerable<FileMetaData> a, string path)
        {
            // An empty path never matches, not even an entry with an empty path.
            if (a == null || string.IsNullOrEmpty(path))
            {
                return null;
            }

            // Paths compare ignoring case. If several entries differ only in case, the first one
            // wins.
            string aLower = (path != null ? path.ToLowerInvariant() : "");
            string bLower;

            foreach (var fmd in a)
            {
                if (fmd != null)
                {
                    bLower = fmd.Path != null ? fmd.Path.ToLowerInvariant() : "";

                    if (aLower == bLower)
                    {
                        return fmd;
                    }
                }
            }

            return null;
        }
    }
}
