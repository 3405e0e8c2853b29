// Stand-in for UnityEngine.Sprite imported from an image under Resources (Unity engine): Resources.Load<Sprite> gives one for a .png/.jpg file, named after it; nothing is decoded or drawn.
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public partial class Sprite
    {
        [ModuleInitializer]
        internal static void RegisterResourcesLoader()
        {
            Resources.Loaders.Add(LoadFromImageFile);
        }

        static Object LoadFromImageFile(string file, Type type)
        {
            string extension = Path.GetExtension(file).ToLowerInvariant();
            if ((extension != ".png" && extension != ".jpg" && extension != ".jpeg") || !typeof(Sprite).IsAssignableFrom(type))
            {
                return null;
            }
            return new Sprite { name = Path.GetFileNameWithoutExtension(file) };
        }
    }
}
