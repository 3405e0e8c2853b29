// Stand-in for UnityEngine.Material (Unity engine), property part: float, colour, vector and texture values kept by name.
namespace UnityEngine
{
    public partial class Material : Object
    {
        public void SetFloat(string name, float value)
        {
            m_Properties[name] = value;
        }

        public void SetColor(string name, Color value)
        {
            m_Properties[name] = value;
        }

        public void SetVector(string name, Vector4 value)
        {
            m_Properties[name] = value;
        }

        public void SetTexture(string name, Texture value)
        {
            m_Properties[name] = value;
        }
    }
}
