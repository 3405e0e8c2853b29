// Stand-in for UnityEngine.MeshRenderer (Unity engine): draws the MeshFilter's mesh (here: nothing).
namespace UnityEngine
{
    public partial class MeshRenderer : Renderer
    {
    }
}
