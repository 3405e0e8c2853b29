// Stand-in for UnityEngine.EventSystems.BaseInputModule (Unity UI package): the base of the modules that turn input into UI
// events, with pointer enter/exit over the hovered hierarchy.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(EventSystem))]
    public abstract partial class BaseInputModule : UIBehaviour
    {
        protected List<RaycastResult> m_RaycastResultCache = new List<RaycastResult>();
        AxisEventData m_AxisEventData;
        BaseEventData m_BaseEventData;
        EventSystem m_EventSystem;

        protected EventSystem eventSystem
        {
            get
            {
                // The EventSystem is fetched here on first use and fetched again once it is
                // destroyed; in Unity the field is set only in OnEnable, so before that the
                // property gives null there.
                if ((object)m_EventSystem == null || !m_EventSystem)
                {
                    m_EventSystem = GetComponent<EventSystem>();
                }
                return m_EventSystem;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if ((object)eventSystem != null)
            {
                eventSystem.UpdateModules();
            }
        }

        protected override void OnDisable()
        {
            if ((object)eventSystem != null)
            {
                eventSystem.UpdateModules();
            }
            base.OnDisable();
        }

        public abstract void Process();

        protected static RaycastResult FindFirstRaycast(List<RaycastResult> candidates)
        {
            foreach (RaycastResult r in candidates)
            {
                if ((object)r.gameObject != null && r.gameObject)
                {
                    return r;
                }
            }
            return new RaycastResult();
        }

        protected static MoveDirection DetermineMoveDirection(float x, float y)
        {
            return DetermineMoveDirection(x, y, 0.6f);
        }

        protected static MoveDirection DetermineMoveDirection(float x, float y, float deadZone)
        {
            if (new Vector2(x, y).sqrMagnitude < deadZone * deadZone)
            {
                return MoveDirection.None;
            }
            if (Mathf.Abs(x) > Mathf.Abs(y))
            {
                return x > 0f ? MoveDirection.Right : MoveDirection.Left;
            }
            return y > 0f ? MoveDirection.Up : MoveDirection.Down;
        }

        protected static GameObject FindCommonRoot(GameObject g1, GameObject g2)
        {
            if ((object)g1 == null || (object)g2 == null || !g1 || !g2)
            {
                return null;
            }
            for (Transform a = g1.transform; (object)a != null; a = a.m_Parent)
            {
                for (Transform b = g2.transform; (object)b != null; b = b.m_Parent)
                {
                    if (ReferenceEquals(a, b))
                    {
                        return a.m_GameObject;
                    }
                }
            }
            return null;
        }

        // Exit for the objects the pointer left (up to the common ancestor), enter for the ones it came into (leaf first).
        protected void HandlePointerExitAndEnter(PointerEventData currentPointerData, GameObject newEnterTarget)
        {
            GameObject old = currentPointerData.pointerEnter;
            bool newAlive = (object)newEnterTarget != null && newEnterTarget;
            if (!newAlive || (object)old == null || !old)
            {
                foreach (GameObject go in currentPointerData.hovered.ToArray())
                {
                    ExecuteEvents.Execute(go, currentPointerData, ExecuteEvents.pointerExitHandler);
                }
                currentPointerData.hovered.Clear();
                if (!newAlive)
                {
                    currentPointerData.pointerEnter = null;
                    return;
                }
            }
            else if (ReferenceEquals(old, newEnterTarget))
            {
                return;
            }
            GameObject common = FindCommonRoot(old, newEnterTarget);
            if ((object)old != null && old)
            {
                for (Transform t = old.transform; (object)t != null; t = t.m_Parent)
                {
                    if ((object)common != null && ReferenceEquals(t.m_GameObject, common))
                    {
                        break;
                    }
                    ExecuteEvents.Execute(t.m_GameObject, currentPointerData, ExecuteEvents.pointerExitHandler);
                    currentPointerData.hovered.Remove(t.m_GameObject);
                }
            }
            currentPointerData.pointerEnter = newEnterTarget;
            for (Transform t = newEnterTarget.transform; (object)t != null; t = t.m_Parent)
            {
                if ((object)common != null && ReferenceEquals(t.m_GameObject, common))
                {
                    break;
                }
                ExecuteEvents.Execute(t.m_GameObject, currentPointerData, ExecuteEvents.pointerEnterHandler);
                if (!currentPointerData.hovered.Contains(t.m_GameObject))
                {
                    currentPointerData.hovered.Add(t.m_GameObject);
                }
            }
        }

        protected virtual AxisEventData GetAxisEventData(float x, float y, float moveDeadZone)
        {
            if (m_AxisEventData == null)
            {
                m_AxisEventData = new AxisEventData(eventSystem);
            }
            m_AxisEventData.Reset();
            m_AxisEventData.moveVector = new Vector2(x, y);
            m_AxisEventData.moveDir = DetermineMoveDirection(x, y, moveDeadZone);
            return m_AxisEventData;
        }

        protected virtual BaseEventData GetBaseEventData()
        {
            if (m_BaseEventData == null)
            {
                m_BaseEventData = new BaseEventData(eventSystem);
            }
            m_BaseEventData.Reset();
            return m_BaseEventData;
        }

        public virtual bool IsPointerOverGameObject(int pointerId)
        {
            return false;
        }

        public virtual bool ShouldActivateModule()
        {
            return enabled && gameObject.activeInHierarchy;
        }

        public virtual void DeactivateModule()
        {
        }

        public virtual void ActivateModule()
        {
        }

        public virtual void UpdateModule()
        {
        }

        public virtual bool IsModuleSupported()
        {
            return true;
        }
    }
}
