// Stand-in for UnityEngine.Resources (Unity engine): assets are the files under <Application.dataPath>/Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static partial class Resources
    {
        // Extension point for other asset kinds (e.g. Texture2D/Sprite from image files): each loader gets the file path
        // (with extension) and the requested type, and returns the asset or null when the file is not its kind.
        // Loaders are tried in order before the built-in TextAsset loader.
        internal static readonly List<Func<string, Type, Object>> Loaders = new List<Func<string, Type, Object>>();

        // Files that are never TextAssets in Unity (they import as textures, fonts, audio, models, ...).
        private static readonly HashSet<string> s_NonTextExtensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            ".png", ".jpg", ".jpeg", ".tga", ".psd", ".gif", ".bmp", ".tif", ".tiff", ".exr", ".hdr", ".iff", ".pict",
            ".ttf", ".otf", ".wav", ".mp3", ".ogg", ".aif", ".aiff", ".mp4", ".webm", ".mov", ".avi", ".m4v",
            ".fbx", ".obj", ".dae", ".blend", ".mat", ".prefab", ".asset", ".unity", ".shader", ".anim", ".controller",
            ".meta", ".svg"
        };

        private static readonly object s_Lock = new object();
        private static readonly Dictionary<string, List<Object>> s_Cache = new Dictionary<string, List<Object>>();

        internal static string RootPath
        {
            get { return Path.Combine(Application.dataPath, "Resources"); }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null)
            {
                return null;
            }
            Type type = systemTypeInstance ?? typeof(Object);
            foreach (string file in FindFiles(path))
            {
                Object asset = LoadFile(file, type);
                if (asset != null)
                {
                    return asset;
                }
            }
            return null;
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return LoadAll(path, typeof(T)).Cast<T>().ToArray();
        }

        // A folder path gives every asset of the type in it and its subfolders; a file path gives that file's asset.
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            var result = new List<Object>();
            string folder = Path.Combine(RootPath, Normalize(path ?? ""));
            IEnumerable<string> files = Directory.Exists(folder)
                ? Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                : FindFiles(path ?? "");
            foreach (string file in files)
            {
                Object asset = LoadFile(file, type);
                if (asset != null)
                {
                    result.Add(asset);
                }
            }
            return result.ToArray();
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            if (ReferenceEquals(assetToUnload, null))
            {
                return;
            }
            lock (s_Lock)
            {
                foreach (List<Object> assets in s_Cache.Values)
                {
                    assets.RemoveAll(a => ReferenceEquals(a, assetToUnload));
                }
            }
        }

        // Loaded assets stay cached (whether they are still used is not known here); the operation is complete at once.
        public static AsyncOperation UnloadUnusedAssets()
        {
            var operation = new AsyncOperation();
            operation.SetDone();
            return operation;
        }

        private static string Normalize(string path)
        {
            return path.Replace('\\', '/').Trim('/');
        }

        // Files whose name without extension is the path's last part, exact case first.
        private static List<string> FindFiles(string path)
        {
            var result = new List<string>();
            string relative = Normalize(path);
            if (relative.Length == 0)
            {
                return result;
            }
            string folder = Path.Combine(RootPath, Path.GetDirectoryName(relative) ?? "");
            string fileName = Path.GetFileName(relative);
            if (!Directory.Exists(folder))
            {
                return result;
            }
            string[] files = Directory.GetFiles(folder);
            Array.Sort(files, StringComparer.Ordinal);
            result.AddRange(files.Where(f => Path.GetFileNameWithoutExtension(f) == fileName && !f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)));
            result.AddRange(files.Where(f => Path.GetFileNameWithoutExtension(f) != fileName
                && string.Equals(Path.GetFileNameWithoutExtension(f), fileName, StringComparison.OrdinalIgnoreCase)
                && !f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)));
            return result;
        }

        // One asset instance per file and kind, as Unity hands out the same object for repeated loads.
        private static Object LoadFile(string file, Type type)
        {
            lock (s_Lock)
            {
                List<Object> cached;
                if (!s_Cache.TryGetValue(file, out cached))
                {
                    cached = new List<Object>();
                    s_Cache[file] = cached;
                }
                cached.RemoveAll(a => a == null);
                foreach (Object asset in cached)
                {
                    if (type.IsInstanceOfType(asset))
                    {
                        return asset;
                    }
                }
                Object loaded = null;
                foreach (Func<string, Type, Object> loader in Loaders)
                {
                    Object candidate = loader(file, type);
                    if (candidate != null && type.IsInstanceOfType(candidate))
                    {
                        loaded = candidate;
                        break;
                    }
                }
                if (loaded == null && type.IsAssignableFrom(typeof(TextAsset)) && !s_NonTextExtensions.Contains(Path.GetExtension(file)))
                {
                    loaded = new TextAsset(File.ReadAllBytes(file), Path.GetFileNameWithoutExtension(file));
                }
                if (loaded != null)
                {
                    cached.Add(loaded);
                }
                return loaded;
            }
        }
    }
}
