// Stand-in for UnityEngine.Material (Unity engine), texture offset by name and by property id: reads and writes the offset kept in "<name>_ST".
namespace UnityEngine
{
    public partial class Material
    {
        public Vector2 GetTextureOffset(string name)
        {
            Vector4 st = TextureScaleOffset(name);
            return new Vector2(st.z, st.w);
        }

        public Vector2 GetTextureOffset(int nameID)
        {
            return GetTextureOffset(Shader.PropertyName(nameID));
        }

        public void SetTextureOffset(int nameID, Vector2 value)
        {
            SetTextureOffset(Shader.PropertyName(nameID), value);
        }
    }
}
