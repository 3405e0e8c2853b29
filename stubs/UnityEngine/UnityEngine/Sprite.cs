// Stand-in for UnityEngine.Sprite (Unity engine): a sprite asset type.
namespace UnityEngine
{
    public partial class Sprite : Object
    {
    }
}
