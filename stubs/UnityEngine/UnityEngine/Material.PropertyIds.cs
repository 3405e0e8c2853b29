// Stand-in for UnityEngine.Material (Unity engine), more property members: access by property id (Shader.PropertyToID), reading
// floats and colours back (an unset float reads 0, an unset colour white, as the usual shader defaults), texture scale/offset (kept
// as "<name>_ST" = scale.xy, offset.zw) and copying another material's values.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Material
    {
        public bool HasProperty(int nameID)
        {
            return HasProperty(Shader.PropertyName(nameID));
        }

        public float GetFloat(string name)
        {
            object value;
            return m_Properties.TryGetValue(name, out value) && value is float ? (float)value : 0f;
        }

        public float GetFloat(int nameID)
        {
            return GetFloat(Shader.PropertyName(nameID));
        }

        public void SetFloat(int nameID, float value)
        {
            SetFloat(Shader.PropertyName(nameID), value);
        }

        public Color GetColor(string name)
        {
            object value;
            if (!m_Properties.TryGetValue(name, out value))
            {
                return Color.white;
            }
            return value is Color ? (Color)value : value is Vector4 ? (Color)(Vector4)value : Color.white;
        }

        public Color GetColor(int nameID)
        {
            return GetColor(Shader.PropertyName(nameID));
        }

        public void SetColor(int nameID, Color value)
        {
            SetColor(Shader.PropertyName(nameID), value);
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            Vector4 st = TextureScaleOffset(name);
            m_Properties[name + "_ST"] = new Vector4(st.x, st.y, value.x, value.y);
        }

        public void SetTextureScale(string name, Vector2 value)
        {
            Vector4 st = TextureScaleOffset(name);
            m_Properties[name + "_ST"] = new Vector4(value.x, value.y, st.z, st.w);
        }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            if (mat == null)
            {
                return;
            }
            foreach (KeyValuePair<string, object> pair in mat.m_Properties)
            {
                m_Properties[pair.Key] = pair.Value;
            }
        }

        Vector4 TextureScaleOffset(string name)
        {
            object value;
            return m_Properties.TryGetValue(name + "_ST", out value) && value is Vector4 ? (Vector4)value : new Vector4(1f, 1f, 0f, 0f);
        }
    }
}
