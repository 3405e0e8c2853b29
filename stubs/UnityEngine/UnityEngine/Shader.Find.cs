// Stand-in for UnityEngine.Shader (Unity engine), lookup part: every shader name is found (one Shader object per name); all are supported.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_ByName = new Dictionary<string, Shader>();

        public bool isSupported
        {
            get { return true; }
        }

        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            lock (s_ByName)
            {
                Shader shader;
                // Unlike Unity, unknown names never return null here.
                if (!s_ByName.TryGetValue(name, out shader) || shader == null)
                {
                    shader = new Shader();
                    shader.name = name;
                    s_ByName[name] = shader;
                }
                return shader;
            }
        }
    }
}
