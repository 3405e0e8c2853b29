// Stand-in for UnityEngine.Resources (Unity engine), asset bundle part: bundles turn their files into assets with the same loaders as Resources.
using System;

namespace UnityEngine
{
    public static partial class Resources
    {
        internal static Object LoadAssetFile(string file, Type type)
        {
            return LoadFile(file, type ?? typeof(Object));
        }
    }
}
