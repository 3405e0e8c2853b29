// Stand-in for Shader.PropertyToID (Unity engine): one id per property name for the run (the same name gives the same id), and back.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Shader
    {
        static readonly Dictionary<string, int> s_PropertyIds = new Dictionary<string, int>();
        static readonly List<string> s_PropertyNamesById = new List<string>();

        public static int PropertyToID(string name)
        {
            name = name ?? "";
            lock (s_PropertyIds)
            {
                int id;
                if (!s_PropertyIds.TryGetValue(name, out id))
                {
                    id = s_PropertyNamesById.Count;
                    s_PropertyNamesById.Add(name);
                    s_PropertyIds[name] = id;
                }
                return id;
            }
        }

        internal static string PropertyName(int id)
        {
            lock (s_PropertyIds)
            {
                return id >= 0 && id < s_PropertyNamesById.Count ? s_PropertyNamesById[id] : "";
            }
        }
    }
}
