// Stand-in for UnityEngine.LayerMask (Unity engine): a 32-bit layer bit mask, convertible to and from int.
using System;

namespace UnityEngine
{
    [Serializable]
    public partial struct LayerMask
    {
        [SerializeField] private int m_Mask;

        // Unity's built-in layer names; the project defines no others that it looks up by name.
        private static readonly string[] s_BuiltinNames = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < s_BuiltinNames.Length ? (s_BuiltinNames[layer] ?? "") : "";
        }

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < s_BuiltinNames.Length; i++)
            {
                if (s_BuiltinNames[i] != null && s_BuiltinNames[i] == layerName) return i;
            }
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null) throw new ArgumentNullException(nameof(layerNames));
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }

        public override string ToString() { return m_Mask.ToString(); }
    }
}
