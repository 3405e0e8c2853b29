// Stand-in for UnityEngine.Resources (Unity engine), asset bundle part: bundles turn their files into assets with the same loaders as Resources.
// A .prefab is art this stand-in cannot read: it loads as a blank placeholder GameObject named after the file, an asset outside any scene.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Resources
    {
        internal static Object LoadAssetFile(string file, Type type)
        {
            return LoadFile(file, type ?? typeof(Object));
        }

        [ModuleInitializer]
        internal static void RegisterPrefabPlaceholderLoader()
        {
            Loaders.Add(LoadPrefabPlaceholder);
        }

        static Object LoadPrefabPlaceholder(string file, Type type)
        {
            if (!string.Equals(Path.GetExtension(file), ".prefab", StringComparison.OrdinalIgnoreCase) || !type.IsAssignableFrom(typeof(GameObject)))
            {
                return null;
            }
            GameObject placeholder = new GameObject(Path.GetFileNameWithoutExtension(file));
            SceneManager.RemoveRoot(placeholder);
            return placeholder;
        }
    }
}
