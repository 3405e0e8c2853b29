// Stand-in for UnityEngine.Material (Unity engine): holds its shader, keywords, render queue and the property values set on it; renders nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Material : Object
    {
        internal readonly Dictionary<string, object> m_Properties = new Dictionary<string, object>();
        internal readonly List<string> m_Keywords = new List<string>();
        internal int m_RenderQueue = -1;

        public Shader shader { get; set; }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = (shader != null) ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_RenderQueue = source.m_RenderQueue;
            m_Keywords.AddRange(source.m_Keywords);
            foreach (KeyValuePair<string, object> pair in source.m_Properties)
            {
                m_Properties[pair.Key] = pair.Value;
            }
        }

        // -1 means "the shader's queue"; the stand-in shader's queue is Geometry.
        public int renderQueue
        {
            get { return m_RenderQueue >= 0 ? m_RenderQueue : (int)Rendering.RenderQueue.Geometry; }
            set { m_RenderQueue = value; }
        }

        public string[] shaderKeywords
        {
            get { return m_Keywords.ToArray(); }
            set
            {
                m_Keywords.Clear();
                if (value != null)
                {
                    m_Keywords.AddRange(value);
                }
            }
        }

        public void EnableKeyword(string keyword)
        {
            if (!m_Keywords.Contains(keyword))
            {
                m_Keywords.Add(keyword);
            }
        }

        public void DisableKeyword(string keyword)
        {
            m_Keywords.Remove(keyword);
        }

        // A property exists once it is set here or declared by the shader.
        public bool HasProperty(string name)
        {
            return m_Properties.ContainsKey(name) || (shader != null && shader.HasPropertyCore(name));
        }

        public void SetInt(string name, int value)
        {
            m_Properties[name] = (float)value;
        }
    }
}
