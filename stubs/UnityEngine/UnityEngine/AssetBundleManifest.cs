// Stand-in for UnityEngine.AssetBundleManifest (Unity engine): the bundles, their dependencies and hashes, read from a JSON file.
//
// Format of the manifest file (this stand-in's own; it lies in the bundles' base folder, see AssetBundle.cs):
//   {
//     "bundles": [
//       { "name": "scenes", "dependencies": [ "textures" ], "hash": "0123456789abcdef0123456789abcdef" },
//       { "name": "textures" }
//     ]
//   }
// "dependencies" (direct ones; GetAllDependencies follows them transitively) and "hash" (up to 32 hex digits) may be left out.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public partial class AssetBundleManifest : Object
    {
        internal const string AssetName = "AssetBundleManifest";

        sealed class Entry
        {
            internal string name;
            internal readonly List<string> dependencies = new List<string>();
            internal Hash128 hash;
        }

        internal string m_File;
        readonly List<Entry> m_Entries = new List<Entry>();

        AssetBundleManifest()
        {
        }

        internal static AssetBundleManifest Read(string file)
        {
            try
            {
                JObject root = JObject.Parse(File.ReadAllText(file));
                var manifest = new AssetBundleManifest { m_File = file, name = AssetName };
                if (root["bundles"] is JArray bundles)
                {
                    foreach (JToken b in bundles)
                    {
                        string bundleName = (string)b["name"];
                        if (string.IsNullOrEmpty(bundleName))
                        {
                            continue;
                        }
                        var entry = new Entry { name = bundleName, hash = Hash128.Parse((string)b["hash"]) };
                        if (b["dependencies"] is JArray dependencies)
                        {
                            foreach (JToken d in dependencies)
                            {
                                entry.dependencies.Add((string)d);
                            }
                        }
                        manifest.m_Entries.Add(entry);
                    }
                }
                return manifest;
            }
            catch (Exception e)
            {
                Debug.LogError("Unable to read the AssetBundle manifest " + file + ": " + e.Message);
                return null;
            }
        }

        Entry Get(string assetBundleName)
        {
            return m_Entries.Find(e => e.name == assetBundleName);
        }

        public string[] GetAllAssetBundles()
        {
            return m_Entries.ConvertAll(e => e.name).ToArray();
        }

        // Direct dependencies first, then theirs, each once.
        public string[] GetAllDependencies(string assetBundleName)
        {
            var result = new List<string>();
            var queue = new Queue<string>();
            queue.Enqueue(assetBundleName);
            while (queue.Count > 0)
            {
                Entry entry = Get(queue.Dequeue());
                if (entry == null)
                {
                    continue;
                }
                foreach (string d in entry.dependencies)
                {
                    if (d != assetBundleName && !result.Contains(d))
                    {
                        result.Add(d);
                        queue.Enqueue(d);
                    }
                }
            }
            return result.ToArray();
        }

        public Hash128 GetAssetBundleHash(string assetBundleName)
        {
            Entry entry = Get(assetBundleName);
            return entry != null ? entry.hash : default(Hash128);
        }
    }
}
