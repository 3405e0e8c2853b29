// Stand-in for UnityEngine.Animator (Unity engine): holds its float parameters and set triggers by name hash, and its speed; no
// state machine runs, so nothing consumes a trigger.
using System.Collections.Generic;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public partial class Animator : Behaviour
    {
        [SerializeField] private float m_Speed = 1f;

        readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        readonly HashSet<int> m_Triggers = new HashSet<int>();

        public float speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }

        public static int StringToHash(string name)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(name ?? "");
            return (int)Crc32.Compute(bytes, 0, bytes.Length);
        }

        public float GetFloat(int id)
        {
            float value;
            return m_Floats.TryGetValue(id, out value) ? value : 0f;
        }

        public void SetFloat(string name, float value)
        {
            SetFloat(StringToHash(name), value);
        }

        public void SetFloat(int id, float value)
        {
            m_Floats[id] = value;
        }

        public void SetTrigger(string name)
        {
            m_Triggers.Add(StringToHash(name));
        }
    }
}
