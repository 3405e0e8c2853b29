// Stand-in for UnityEngine.Caching (Unity engine): the cache of downloaded asset bundles; nothing is cached here, so clearing succeeds.
namespace UnityEngine
{
    public sealed partial class Caching
    {
        public static bool ClearCache()
        {
            return true;
        }
    }
}
