// Stand-in for UnityEngine.EventSystems.UIBehaviour (Unity UI package), its lifecycle part: the virtual messages the UI
// components and their subclasses override.
namespace UnityEngine.EventSystems
{
    public abstract partial class UIBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }

        public bool IsDestroyed()
        {
            return !IsAlive;
        }

        protected virtual void OnRectTransformDimensionsChange()
        {
        }

        protected virtual void OnBeforeTransformParentChanged()
        {
        }

        protected virtual void OnTransformParentChanged()
        {
        }

        protected virtual void OnDidApplyAnimationProperties()
        {
        }

        protected virtual void OnCanvasGroupChanged()
        {
        }

        protected virtual void OnCanvasHierarchyChanged()
        {
        }

        internal void SendCanvasGroupChanged()
        {
            if (IsAlive && m_Awoken)
            {
                OnCanvasGroupChanged();
            }
        }
    }
}
