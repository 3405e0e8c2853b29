// Stand-in for UnityEngine.EventSystems.EventSystem (Unity UI package), its selection and processing part: the selected
// object, the drag threshold, the ordering of raycast hits (topmost first) and, in Update, the active input module.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public partial class EventSystem
    {
        [SerializeField] GameObject m_FirstSelected;
        [SerializeField] bool m_sendNavigationEvents = true;
        [SerializeField] int m_DragThreshold = 10;

        readonly List<BaseInputModule> m_SystemInputModules = new List<BaseInputModule>();
        BaseInputModule m_CurrentInputModule;
        GameObject m_CurrentSelected;
        bool m_SelectionGuard;
        BaseEventData m_DummyData;

        public GameObject firstSelectedGameObject
        {
            get { return m_FirstSelected; }
            set { m_FirstSelected = value; }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_CurrentSelected; }
        }

        [System.Obsolete("lastSelectedGameObject is no longer supported")]
        public GameObject lastSelectedGameObject
        {
            get { return null; }
        }

        public bool sendNavigationEvents
        {
            get { return m_sendNavigationEvents; }
            set { m_sendNavigationEvents = value; }
        }

        public int pixelDragThreshold
        {
            get { return m_DragThreshold; }
            set { m_DragThreshold = value; }
        }

        public BaseInputModule currentInputModule
        {
            get { return m_CurrentInputModule; }
        }

        public bool alreadySelecting
        {
            get { return m_SelectionGuard; }
        }

        public bool isFocused
        {
            // Always true in this stub; Unity's tracks application focus through
            // OnApplicationFocus.
            get { return true; }
        }

        BaseEventData baseEventDataCache
        {
            get { return m_DummyData ?? (m_DummyData = new BaseEventData(this)); }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, baseEventDataCache);
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            try
            {
                if (ReferenceEquals(selected, m_CurrentSelected))
                {
                    return;
                }
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
                m_CurrentSelected = selected;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            }
            finally
            {
                m_SelectionGuard = false;
            }
        }

        public void UpdateModules()
        {
            m_SystemInputModules.Clear();
            foreach (BaseInputModule module in GetComponents<BaseInputModule>())
            {
                if (module.IsActive())
                {
                    m_SystemInputModules.Add(module);
                }
            }
        }

        public bool IsPointerOverGameObject()
        {
            return IsPointerOverGameObject(PointerInputModule.kMouseLeftId);
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return (object)m_CurrentInputModule != null && m_CurrentInputModule.IsPointerOverGameObject(pointerId);
        }

        // Topmost first: camera depth, then the raycasters' priorities, sorting layer and order, drawing depth, distance.
        static int CompareRaycastResults(RaycastResult lhs, RaycastResult rhs)
        {
            if (!ReferenceEquals(lhs.module, rhs.module) && (object)lhs.module != null && (object)rhs.module != null)
            {
                Camera lc = lhs.module.eventCamera;
                Camera rc = rhs.module.eventCamera;
                if ((object)lc != null && (object)rc != null && lc.depth != rc.depth)
                {
                    return rc.depth.CompareTo(lc.depth);
                }
                if (lhs.module.sortOrderPriority != rhs.module.sortOrderPriority)
                {
                    return rhs.module.sortOrderPriority.CompareTo(lhs.module.sortOrderPriority);
                }
                if (lhs.module.renderOrderPriority != rhs.module.renderOrderPriority)
                {
                    return rhs.module.renderOrderPriority.CompareTo(lhs.module.renderOrderPriority);
                }
            }
            // Compares the sortingLayer ids themselves; Unity compares the layers' order values
            // (SortingLayer.GetLayerValueFromID), so layers whose ids and order disagree can sort
            // the other way here.
            if (lhs.sortingLayer != rhs.sortingLayer)
            {
                return rhs.sortingLayer.CompareTo(lhs.sortingLayer);
            }
            if (lhs.sortingOrder != rhs.sortingOrder)
            {
                return rhs.sortingOrder.CompareTo(lhs.sortingOrder);
            }
            bool sameRoot = (object)lhs.module != null && (object)rhs.module != null && ReferenceEquals(lhs.module.rootRaycaster, rhs.module.rootRaycaster);
            if (lhs.depth != rhs.depth && sameRoot)
            {
                return rhs.depth.CompareTo(lhs.depth);
            }
            if (lhs.distance != rhs.distance)
            {
                return lhs.distance.CompareTo(rhs.distance);
            }
            if (lhs.index != rhs.index)
            {
                return lhs.index.CompareTo(rhs.index);
            }
            // Unity's comparer stops at index; this stub adds a further tie-break that orders
            // otherwise equal results by their raycaster's instance id.
            int li = (object)lhs.module != null ? lhs.module.GetInstanceID() : 0;
            int ri = (object)rhs.module != null ? rhs.module.GetInstanceID() : 0;
            return li.CompareTo(ri);
        }

        partial void SortRaycastResults(List<RaycastResult> raycastResults)
        {
            raycastResults.Sort(CompareRaycastResults);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateModules();
        }

        protected override void OnDisable()
        {
            if ((object)m_CurrentInputModule != null)
            {
                m_CurrentInputModule.DeactivateModule();
                m_CurrentInputModule = null;
            }
            if (ReferenceEquals(s_Current, this))
            {
                s_Current = null;
            }
            base.OnDisable();
        }

        protected override void Start()
        {
            base.Start();
            if ((object)m_FirstSelected != null && m_FirstSelected && (object)m_CurrentSelected == null)
            {
                SetSelectedGameObject(m_FirstSelected);
            }
        }

        void ChangeEventModule(BaseInputModule module)
        {
            if (ReferenceEquals(m_CurrentInputModule, module))
            {
                return;
            }
            if ((object)m_CurrentInputModule != null)
            {
                m_CurrentInputModule.DeactivateModule();
            }
            if ((object)module != null)
            {
                module.ActivateModule();
            }
            m_CurrentInputModule = module;
        }

        // Only the current event system processes input: the first module that wants to be active handles this frame.
        protected virtual void Update()
        {
            if (!ReferenceEquals(current, this))
            {
                return;
            }
            UpdateModules();
            foreach (BaseInputModule module in m_SystemInputModules)
            {
                module.UpdateModule();
            }
            BaseInputModule chosen = null;
            foreach (BaseInputModule module in m_SystemInputModules)
            {
                if (module.IsModuleSupported() && module.ShouldActivateModule())
                {
                    chosen = module;
                    break;
                }
            }
            // When no module wants to activate, this picks the first supported one, or none, even
            // while a module is current; Unity then keeps the current module and falls back only
            // when there is none.
            if ((object)chosen == null)
            {
                foreach (BaseInputModule module in m_SystemInputModules)
                {
                    if (module.IsModuleSupported())
                    {
                        chosen = module;
                        break;
                    }
                }
            }
            ChangeEventModule(chosen);
            // Process runs on the same frame a module is switched in; Unity skips Process on a
            // frame where the module changed.
            if ((object)m_CurrentInputModule != null)
            {
                m_CurrentInputModule.Process();
            }
        }

        public override string ToString()
        {
            return "<b>Selected:</b>" + m_CurrentSelected + "\n" + ((object)m_CurrentInputModule != null ? m_CurrentInputModule.ToString() : "No module");
        }
    }
}
