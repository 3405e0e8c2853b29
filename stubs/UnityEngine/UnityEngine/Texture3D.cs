// Stand-in for UnityEngine.Texture3D (Unity engine): a volume texture type; no members are called by the project yet.
namespace UnityEngine
{
    public partial class Texture3D : Texture
    {
    }
}
