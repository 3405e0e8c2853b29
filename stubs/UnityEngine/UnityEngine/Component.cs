// Stand-in for UnityEngine.Component (Unity engine): a part of a GameObject; GetComponent* calls forward to the GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return (object)m_GameObject != null ? m_GameObject.transform : null; }
        }

        public string tag
        {
            get { return (object)m_GameObject != null ? m_GameObject.tag : "Untagged"; }
            set
            {
                if ((object)m_GameObject != null)
                {
                    m_GameObject.tag = value;
                }
            }
        }

        internal override string GetNameCore()
        {
            return (object)m_GameObject != null ? m_GameObject.name : base.GetNameCore();
        }

        internal override void SetNameCore(string value)
        {
            if ((object)m_GameObject != null)
            {
                m_GameObject.name = value;
            }
            else
            {
                base.SetNameCore(value);
            }
        }

        public bool CompareTag(string tag)
        {
            return (object)m_GameObject != null && m_GameObject.CompareTag(tag);
        }

        public Component GetComponent(Type type)
        {
            return (object)m_GameObject != null ? m_GameObject.GetComponent(type) : null;
        }

        public T GetComponent<T>()
        {
            return (object)m_GameObject != null ? m_GameObject.GetComponent<T>() : default(T);
        }

        public bool TryGetComponent(Type type, out Component component)
        {
            component = GetComponent(type);
            return (object)component != null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            if ((object)m_GameObject == null)
            {
                component = default(T);
                return false;
            }
            return m_GameObject.TryGetComponent(out component);
        }

        public Component[] GetComponents(Type type)
        {
            return (object)m_GameObject != null ? m_GameObject.GetComponents(type) : new Component[0];
        }

        public T[] GetComponents<T>()
        {
            return (object)m_GameObject != null ? m_GameObject.GetComponents<T>() : new T[0];
        }

        public void GetComponents<T>(List<T> results)
        {
            if ((object)m_GameObject != null)
            {
                m_GameObject.GetComponents(results);
            }
            else
            {
                results.Clear();
            }
        }

        public Component GetComponentInChildren(Type t)
        {
            return GetComponentInChildren(t, false);
        }

        public Component GetComponentInChildren(Type t, bool includeInactive)
        {
            return (object)m_GameObject != null ? m_GameObject.GetComponentInChildren(t, includeInactive) : null;
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (object)m_GameObject != null ? m_GameObject.GetComponentInChildren<T>(includeInactive) : default(T);
        }

        public Component[] GetComponentsInChildren(Type t)
        {
            return GetComponentsInChildren(t, false);
        }

        public Component[] GetComponentsInChildren(Type t, bool includeInactive)
        {
            return (object)m_GameObject != null ? m_GameObject.GetComponentsInChildren(t, includeInactive) : new Component[0];
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return (object)m_GameObject != null ? m_GameObject.GetComponentsInChildren<T>(includeInactive) : new T[0];
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            GetComponentsInChildren(false, results);
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            if ((object)m_GameObject != null)
            {
                m_GameObject.GetComponentsInChildren(includeInactive, results);
            }
            else
            {
                results.Clear();
            }
        }

        public Component GetComponentInParent(Type t)
        {
            return GetComponentInParent(t, false);
        }

        public Component GetComponentInParent(Type t, bool includeInactive)
        {
            return (object)m_GameObject != null ? m_GameObject.GetComponentInParent(t, includeInactive) : null;
        }

        public T GetComponentInParent<T>()
        {
            return GetComponentInParent<T>(false);
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            return (object)m_GameObject != null ? m_GameObject.GetComponentInParent<T>(includeInactive) : default(T);
        }

        public Component[] GetComponentsInParent(Type t)
        {
            return GetComponentsInParent(t, false);
        }

        public Component[] GetComponentsInParent(Type t, bool includeInactive)
        {
            return (object)m_GameObject != null ? m_GameObject.GetComponentsInParent(t, includeInactive) : new Component[0];
        }

        public T[] GetComponentsInParent<T>()
        {
            return GetComponentsInParent<T>(false);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            return (object)m_GameObject != null ? m_GameObject.GetComponentsInParent<T>(includeInactive) : new T[0];
        }
    }
}
