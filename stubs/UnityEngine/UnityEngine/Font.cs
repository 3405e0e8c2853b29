// Stand-in for UnityEngine.Font (Unity engine): a font asset; Resources gives one for a .ttf/.otf file; no glyphs are rasterised.
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public partial class Font : Object
    {
        [ModuleInitializer]
        internal static void RegisterResourcesLoader()
        {
            Resources.Loaders.Add(LoadFromFile);
        }

        static Object LoadFromFile(string file, Type type)
        {
            string extension = Path.GetExtension(file).ToLowerInvariant();
            if ((extension != ".ttf" && extension != ".otf") || !type.IsAssignableFrom(typeof(Font)))
            {
                return null;
            }
            return new Font { name = Path.GetFileNameWithoutExtension(file) };
        }
    }
}
