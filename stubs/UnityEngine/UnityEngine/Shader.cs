// Stand-in for UnityEngine.Shader (Unity engine): a named shader that may declare property names; compiles nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Shader : Object
    {
        internal readonly HashSet<string> m_PropertyNames = new HashSet<string>();

        internal bool HasPropertyCore(string propertyName)
        {
            return m_PropertyNames.Contains(propertyName);
        }
    }
}
