// Stand-in for Material.SetBuffer (Unity engine): the buffer is kept as the named property's value.
namespace UnityEngine
{
    public partial class Material
    {
        public void SetBuffer(string name, ComputeBuffer value)
        {
            m_Properties[name] = value;
        }
    }
}
