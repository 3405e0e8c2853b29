// Stand-in for UnityEngine.SkinnedMeshRenderer (Unity engine): a renderer of a skinned mesh; no bones move, so the baked mesh is the shared mesh.
namespace UnityEngine
{
    public partial class SkinnedMeshRenderer : Renderer
    {
        [SerializeField] internal Mesh m_Mesh;

        public void BakeMesh(Mesh mesh)
        {
            if (mesh != null)
            {
                mesh.CopyFrom(m_Mesh);
            }
        }
    }
}
