// Stand-in for UnityEngine.Behaviour (Unity engine): a component that can be enabled or disabled (OnEnable/OnDisable).
using UnityEngine.StandIn;

namespace UnityEngine
{
    public partial class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                PlayerLoop.OnEnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && IsAlive && (object)m_GameObject != null && m_GameObject.activeInHierarchy; }
        }
    }
}
