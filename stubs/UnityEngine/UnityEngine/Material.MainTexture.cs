// Stand-in for Material.mainTexture (Unity engine): the texture property "_MainTex".
namespace UnityEngine
{
    public partial class Material
    {
        public Texture mainTexture
        {
            get
            {
                object value;
                return m_Properties.TryGetValue("_MainTex", out value) ? value as Texture : null;
            }
            set { m_Properties["_MainTex"] = value; }
        }
    }
}
