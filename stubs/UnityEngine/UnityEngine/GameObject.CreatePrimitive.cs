// Stand-in for GameObject.CreatePrimitive and UnityEngine.PrimitiveType (Unity engine): a new GameObject named after the shape with a
// MeshFilter (an empty mesh named after the shape), a MeshRenderer with a default material, and the collider Unity gives it where
// the stand-in has that shape (Cube: BoxCollider, Sphere: SphereCollider; the others get none).
namespace UnityEngine
{
    public enum PrimitiveType
    {
        Sphere = 0,
        Capsule = 1,
        Cylinder = 2,
        Cube = 3,
        Plane = 4,
        Quad = 5
    }

    public sealed partial class GameObject
    {
        static Material s_DefaultMaterial;

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            string shape = type.ToString();
            GameObject go = new GameObject(shape);
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = shape };
            if (s_DefaultMaterial == null)
            {
                s_DefaultMaterial = new Material(Shader.Find("Standard")) { name = "Default-Material" };
            }
            go.AddComponent<MeshRenderer>().sharedMaterials = new[] { s_DefaultMaterial };
            switch (type)
            {
                case PrimitiveType.Cube:
                    go.AddComponent<BoxCollider>();
                    break;
                case PrimitiveType.Sphere:
                    go.AddComponent<SphereCollider>();
                    break;
            }
            return go;
        }
    }
}
