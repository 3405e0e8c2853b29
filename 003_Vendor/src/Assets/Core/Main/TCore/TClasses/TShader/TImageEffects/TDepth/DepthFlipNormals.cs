/*
 * All work happens once in Start; the renderer is still enabled and the component still removed
 * when FlipMesh returns early for lack of a MeshFilter.
 */
namespace NordaVan.TCore.TShader.TImageEffects.TDepth
{
    using UnityEngine;

    /// <summary> 
    /// Flips the triangle winding and normals of the attached mesh, then removes itself.
    /// </summary>
    public class DepthFlipNormals : MonoBehaviour
    {
        /// <summary>
        /// Optional renderer switched on after the flip; left alone when null.
        /// </summary>
        public MeshRenderer _mr = null;

        private void Start()
        {
            FlipMesh();

            if (_mr != null)
            {
                _mr.enabled = true;
            }

            Destroy(this);
        }

        private void FlipMesh()
        {
            MeshFilter mf = gameObject.GetComponent<MeshFilter>();

            if (mf == null)
            {
                Debug.Log("DepthFlipNormals: no mesh filter");
                return;
            }

            // mf.mesh gives this object's own mesh instance, so the shared mesh asset is not
            // edited.
            Mesh msh = mf.mesh;
            int[] tris = msh.triangles;

            int triangles = tris.Length / 3;

            if (triangles * 3 > tris.Length)
            {
                Debug.Log("DepthFlipNormals: triangles.length not multiple of 3");
                return;
            }

            for (int i = 0; i < triangles; i++)
            {
                int i0 = i * 3;

                // Swapping the first and third index turns (a, b, c) into (c, b, a), which
                // reverses the winding.
                int temp = tris[i0];
                tris[i0] = tris[i0 + 2];
                tris[i0 + 2] = temp;
            }

            // Assigning the arrays back is what applies these edits to the mesh.
            msh.triangles = tris;

            Vector3[] normals = msh.normals;

            for (int i = 0; i < normals.Length; i++)
            {
                normals[i] = -normals[i];
            }

            msh.normals = normals;
        }
    }
}
