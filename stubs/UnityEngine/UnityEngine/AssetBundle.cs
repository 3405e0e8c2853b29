// Stand-in for UnityEngine.AssetBundle, AssetBundleRequest and AssetBundleCreateRequest (Unity engine): bundles are plain folders.
//
// Layout read by this stand-in (its own format, not Unity's binary one):
//   <base>/<bundle name>/...        a bundle is a folder named by the bundle under the base path or file:// URL. Its files (at any
//                                   depth) are its assets: text files load as TextAsset, .png/.jpg as Texture2D or Sprite (the
//                                   loaders Resources uses); a .prefab as a blank placeholder GameObject named after the file.
//   <base>/<bundle name>/X.unity    a scene (content ignored): GetAllScenePaths lists "X.unity" (path inside the folder) and
//                                   SceneManager.LoadScene("X") loads it as the scene named X.
//   <base>/<manifest name>[.json]   the manifest, a JSON file (format in AssetBundleManifest.cs). Loaded like a bundle
//                                   (LoadFromFile("<base>/<manifest name>")) it holds one asset, the AssetBundleManifest,
//                                   named "AssetBundleManifest".
// Asset names: the file's path inside the bundle folder, lower case, '/' separated ("images/logo.png"). LoadAsset finds an asset
// by that path or by its file name, each with or without extension, ignoring case.
// Loads complete at once; the async requests report done from the next frame on (as Unity's do), or at once when their result
// is read. Loading a bundle that is already loaded logs an error and gives null, as Unity does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public partial class AssetBundle : Object
    {
        static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();

        string m_Folder;                 // content bundle: its folder
        AssetBundleManifest m_Manifest;  // manifest bundle: its manifest
        readonly List<Object> m_LoadedAssets = new List<Object>();

        AssetBundle()
        {
        }

        public bool isStreamedSceneAssetBundle
        {
            get
            {
                if (m_Folder == null)
                {
                    return false;
                }
                List<string> files = Files();
                return files.Any(IsScene) && !files.Any(f => !IsScene(f));
            }
        }

        // ---- loading bundles ----

        public static AssetBundle LoadFromFile(string path)
        {
            return Open(path);
        }

        public static AssetBundle LoadFromFile(string path, uint crc)
        {
            return Open(path);
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            return new AssetBundleCreateRequest(Open(path));
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc)
        {
            return new AssetBundleCreateRequest(Open(path));
        }

        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles()
        {
            Prune();
            return s_Loaded.ToArray();
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            Prune();
            foreach (AssetBundle bundle in s_Loaded.ToArray())
            {
                bundle.Unload(unloadAllObjects);
            }
        }

        // A file:// URL or a path; the folder (content bundle) or the JSON file (manifest bundle) it names.
        static AssetBundle Open(string path)
        {
            string local = LocalPath(path);
            if (local == null)
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            string folder = null;
            string manifestFile = null;
            if (Directory.Exists(local))
            {
                folder = Path.GetFullPath(local);
            }
            else if (File.Exists(local))
            {
                manifestFile = Path.GetFullPath(local);
            }
            else if (File.Exists(local + ".json"))
            {
                manifestFile = Path.GetFullPath(local + ".json");
            }
            else
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            string key = folder ?? manifestFile;
            Prune();
            if (s_Loaded.Any(b => string.Equals(b.m_Folder ?? b.m_Manifest.m_File, key, StringComparison.Ordinal)))
            {
                Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            var bundle = new AssetBundle();
            bundle.name = Path.GetFileName(local.TrimEnd('/', '\\'));
            if (folder != null)
            {
                bundle.m_Folder = folder;
            }
            else
            {
                bundle.m_Manifest = AssetBundleManifest.Read(manifestFile);
                if (bundle.m_Manifest == null)
                {
                    return null;
                }
            }
            s_Loaded.Add(bundle);
            return bundle;
        }

        internal static string LocalPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            if (path.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                Uri uri;
                return Uri.TryCreate(path, UriKind.Absolute, out uri) ? uri.LocalPath : null;
            }
            if (path.Contains("://"))
            {
                return null;
            }
            return path;
        }

        // Bundles made before an EngineHost.Reset, or destroyed, are no longer loaded.
        static void Prune()
        {
            s_Loaded.RemoveAll(b => !b.IsAlive);
        }

        // ---- assets ----

        public string[] GetAllAssetNames()
        {
            if (m_Manifest != null)
            {
                return new[] { AssetBundleManifest.AssetName.ToLowerInvariant() };
            }
            return Files().Where(f => !IsScene(f)).Select(f => Relative(f).ToLowerInvariant()).ToArray();
        }

        public string[] GetAllScenePaths()
        {
            if (m_Manifest != null)
            {
                return new string[0];
            }
            return Files().Where(IsScene).Select(Relative).ToArray();
        }

        public bool Contains(string name)
        {
            return Find(name) != null || (m_Manifest != null && IsManifestName(name));
        }

        public Object LoadAsset(string name)
        {
            return LoadAsset(name, typeof(Object));
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return LoadAsset(name, typeof(T)) as T;
        }

        public Object LoadAsset(string name, Type type)
        {
            if (name == null)
            {
                throw new NullReferenceException("The input asset name cannot be null.");
            }
            if (name.Length == 0)
            {
                throw new ArgumentException("The input asset name cannot be empty.");
            }
            if (!CheckLoaded())
            {
                return null;
            }
            type = type ?? typeof(Object);
            if (m_Manifest != null)
            {
                return IsManifestName(name) && type.IsAssignableFrom(typeof(AssetBundleManifest)) ? m_Manifest : null;
            }
            string file = Find(name);
            return file != null ? Track(Resources.LoadAssetFile(file, type)) : null;
        }

        public AssetBundleRequest LoadAssetAsync(string name)
        {
            return LoadAssetAsync(name, typeof(Object));
        }

        public AssetBundleRequest LoadAssetAsync<T>(string name)
        {
            return LoadAssetAsync(name, typeof(T));
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            Object asset = LoadAsset(name, type);
            return new AssetBundleRequest(asset, (object)asset != null ? new[] { asset } : new Object[0]);
        }

        public Object[] LoadAllAssets()
        {
            return LoadAllAssets(typeof(Object));
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            return LoadAllAssets(typeof(T)).Cast<T>().ToArray();
        }

        public Object[] LoadAllAssets(Type type)
        {
            if (!CheckLoaded())
            {
                return new Object[0];
            }
            type = type ?? typeof(Object);
            if (m_Manifest != null)
            {
                return type.IsAssignableFrom(typeof(AssetBundleManifest)) ? new Object[] { m_Manifest } : new Object[0];
            }
            var result = new List<Object>();
            foreach (string file in Files().Where(f => !IsScene(f)))
            {
                Object asset = Track(Resources.LoadAssetFile(file, type));
                if ((object)asset != null)
                {
                    result.Add(asset);
                }
            }
            return result.ToArray();
        }

        public AssetBundleRequest LoadAllAssetsAsync()
        {
            return LoadAllAssetsAsync(typeof(Object));
        }

        public AssetBundleRequest LoadAllAssetsAsync<T>()
        {
            return LoadAllAssetsAsync(typeof(T));
        }

        public AssetBundleRequest LoadAllAssetsAsync(Type type)
        {
            Object[] all = LoadAllAssets(type);
            return new AssetBundleRequest(all.Length > 0 ? all[0] : null, all);
        }

        // unloadAllLoadedObjects: the assets loaded from this bundle are destroyed too.
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (!IsAlive)
            {
                return;
            }
            s_Loaded.Remove(this);
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in m_LoadedAssets)
                {
                    DestroyImmediate(asset, true);
                }
                if (m_Manifest != null)
                {
                    DestroyImmediate(m_Manifest, true);
                }
            }
            m_LoadedAssets.Clear();
            DestroyImmediate(this, true);
        }

        bool CheckLoaded()
        {
            if (!IsAlive)
            {
                Debug.LogError("The AssetBundle has been unloaded.");
                return false;
            }
            return true;
        }

        Object Track(Object asset)
        {
            if ((object)asset != null && !m_LoadedAssets.Contains(asset))
            {
                m_LoadedAssets.Add(asset);
            }
            return asset;
        }

        static bool IsManifestName(string name)
        {
            return string.Equals(name, AssetBundleManifest.AssetName, StringComparison.OrdinalIgnoreCase);
        }

        static bool IsScene(string file)
        {
            return file.EndsWith(".unity", StringComparison.OrdinalIgnoreCase);
        }

        List<string> Files()
        {
            if (m_Folder == null || !Directory.Exists(m_Folder))
            {
                return new List<string>();
            }
            return Directory.GetFiles(m_Folder, "*", SearchOption.AllDirectories)
                .Where(f => !f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => f, StringComparer.Ordinal)
                .ToList();
        }

        string Relative(string file)
        {
            return file.Substring(m_Folder.Length).Replace('\\', '/').TrimStart('/');
        }

        string Find(string name)
        {
            if (m_Folder == null)
            {
                return null;
            }
            string wanted = name.Replace('\\', '/').Trim('/');
            List<string> files = Files().Where(f => !IsScene(f)).ToList();
            Func<string, string>[] keys =
            {
                f => Relative(f),
                f => StripExtension(Relative(f)),
                f => Path.GetFileName(f),
                f => Path.GetFileNameWithoutExtension(f)
            };
            foreach (Func<string, string> key in keys)
            {
                string match = files.FirstOrDefault(f => string.Equals(key(f), wanted, StringComparison.OrdinalIgnoreCase));
                if (match != null)
                {
                    return match;
                }
            }
            return null;
        }

        static string StripExtension(string relative)
        {
            string extension = Path.GetExtension(relative);
            return extension.Length > 0 ? relative.Substring(0, relative.Length - extension.Length) : relative;
        }
    }

    // Done from the frame after its creation on (polled by the player loop), or at once when its result is read.
    public partial class AssetBundleCreateRequest : AsyncOperation
    {
        readonly AssetBundle m_Bundle;
        readonly int m_Frame;

        internal AssetBundleCreateRequest(AssetBundle bundle)
        {
            m_Bundle = bundle;
            m_Frame = Time.frameCount;
            m_Progress = 0.5f;
            Track();
        }

        public AssetBundle assetBundle
        {
            get
            {
                SetDone();
                return m_Bundle;
            }
        }

        internal override void PollCompletion()
        {
            if (Time.frameCount != m_Frame)
            {
                SetDone();
            }
        }
    }

    public partial class AssetBundleRequest : AsyncOperation
    {
        readonly Object m_Asset;
        readonly Object[] m_AllAssets;
        readonly int m_Frame;

        internal AssetBundleRequest(Object asset, Object[] allAssets)
        {
            m_Asset = asset;
            m_AllAssets = allAssets;
            m_Frame = Time.frameCount;
            m_Progress = 0.5f;
            Track();
        }

        public Object asset
        {
            get
            {
                SetDone();
                return m_Asset;
            }
        }

        public Object[] allAssets
        {
            get
            {
                SetDone();
                return m_AllAssets;
            }
        }

        internal override void PollCompletion()
        {
            if (Time.frameCount != m_Frame)
            {
                SetDone();
            }
        }
    }
}
