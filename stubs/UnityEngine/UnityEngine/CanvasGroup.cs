// Stand-in for UnityEngine.CanvasGroup and UnityEngine.ICanvasRaycastFilter (Unity engine): alpha, interactable and
// raycast blocking for a UI subtree; a change tells the Selectables below it to update their state.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public partial interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    [DisallowMultipleComponent]
    public sealed partial class CanvasGroup : Behaviour, ICanvasRaycastFilter
    {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] bool m_BlocksRaycasts = true;
        [SerializeField] bool m_IgnoreParentGroups;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable != value)
                {
                    m_Interactable = value;
                    NotifyChanged();
                }
            }
        }

        public bool blocksRaycasts
        {
            get { return m_BlocksRaycasts; }
            set { m_BlocksRaycasts = value; }
        }

        public bool ignoreParentGroups
        {
            get { return m_IgnoreParentGroups; }
            set
            {
                if (m_IgnoreParentGroups != value)
                {
                    m_IgnoreParentGroups = value;
                    NotifyChanged();
                }
            }
        }

        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            return m_BlocksRaycasts;
        }

        void OnEnable()
        {
            NotifyChanged();
        }

        void OnDisable()
        {
            NotifyChanged();
        }

        void NotifyChanged()
        {
            if ((object)m_GameObject == null || !IsAlive)
            {
                return;
            }
            foreach (UIBehaviour b in m_GameObject.GetComponentsInChildren<UIBehaviour>())
            {
                b.SendCanvasGroupChanged();
            }
        }

        // Walks up from a GameObject through the enabled groups (stopping after one that ignores its parents).
        internal static bool GroupsAllowInteraction(GameObject go)
        {
            for (Transform t = (object)go != null ? go.transform : null; (object)t != null; t = t.m_Parent)
            {
                CanvasGroup g = t.m_GameObject.GetComponent<CanvasGroup>();
                if ((object)g == null || !g.m_Enabled)
                {
                    continue;
                }
                if (!g.m_Interactable)
                {
                    return false;
                }
                if (g.m_IgnoreParentGroups)
                {
                    break;
                }
            }
            return true;
        }

        internal static float InheritedAlpha(GameObject go)
        {
            float a = 1f;
            for (Transform t = (object)go != null ? go.transform : null; (object)t != null; t = t.m_Parent)
            {
                CanvasGroup g = t.m_GameObject.GetComponent<CanvasGroup>();
                if ((object)g == null || !g.m_Enabled)
                {
                    continue;
                }
                a *= g.m_Alpha;
                if (g.m_IgnoreParentGroups)
                {
                    break;
                }
            }
            return a;
        }
    }
}
