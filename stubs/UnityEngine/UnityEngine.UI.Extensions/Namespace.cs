// Stand-in for the namespace UnityEngine.UI.Extensions (Unity UI Extensions package): the scripts import it but use none of its types,
// so it only needs to exist; this internal marker type makes it exist.
namespace UnityEngine.UI.Extensions
{
    internal static class NamespaceMarker
    {
    }
}
