// Stand-in for UnityEngine.Sprite (Unity engine): a sprite asset type; no members are called by this part yet.
namespace UnityEngine
{
    public partial class Sprite : Object
    {
    }
}
