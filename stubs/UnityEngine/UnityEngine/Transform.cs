// Stand-in for UnityEngine.Transform and UnityEngine.Space (Unity engine): position, rotation, scale and the parent/child hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }

    public partial class Transform : Component, IEnumerable
    {
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();
        bool m_HasChanged = true;

        protected Transform()
        {
        }

        // Takes over place and hierarchy from the transform it replaces (a RectTransform added to a GameObject).
        internal void TakeOver(Transform old)
        {
            m_LocalPosition = old.m_LocalPosition;
            m_LocalRotation = old.m_LocalRotation;
            m_LocalScale = old.m_LocalScale;
            m_Parent = old.m_Parent;
            m_Children = old.m_Children;
            foreach (Transform c in m_Children)
            {
                c.m_Parent = this;
            }
            if ((object)m_Parent != null)
            {
                int i = m_Parent.m_Children.IndexOf(old);
                if (i >= 0)
                {
                    m_Parent.m_Children[i] = this;
                }
            }
            old.m_Children = new List<Transform>();
            old.m_Parent = null;
        }

        void Changed()
        {
            m_HasChanged = true;
        }

        public bool hasChanged
        {
            get { return m_HasChanged; }
            set { m_HasChanged = value; }
        }

        // ---- local values ----

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; Changed(); }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; Changed(); }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; Changed(); }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        // ---- world values ----

        public Vector3 position
        {
            get { return (object)m_Parent == null ? m_LocalPosition : m_Parent.localToWorldMatrix.MultiplyPoint3x4(m_LocalPosition); }
            set { localPosition = (object)m_Parent == null ? value : m_Parent.worldToLocalMatrix.MultiplyPoint3x4(value); }
        }

        public Quaternion rotation
        {
            get { return (object)m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { localRotation = (object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get
            {
                if ((object)m_Parent == null)
                {
                    return m_LocalScale;
                }
                // This stub multiplies the scales component by component and ignores rotation.
                // Unity derives lossyScale from the full world matrix, so the two can differ for a
                // rotated child under a non-uniformly scaled parent.
                return Vector3.Scale(m_Parent.lossyScale, m_LocalScale);
            }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
            set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
                return (object)m_Parent == null ? local : m_Parent.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get { return localToWorldMatrix.inverse; }
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            return localToWorldMatrix.MultiplyPoint3x4(position);
        }

        public Vector3 TransformPoint(float x, float y, float z)
        {
            return TransformPoint(new Vector3(x, y, z));
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            return worldToLocalMatrix.MultiplyPoint3x4(position);
        }

        public Vector3 InverseTransformPoint(float x, float y, float z)
        {
            return InverseTransformPoint(new Vector3(x, y, z));
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public Vector3 InverseTransformDirection(Vector3 direction)
        {
            return Quaternion.Inverse(rotation) * direction;
        }

        public Vector3 TransformVector(Vector3 vector)
        {
            return localToWorldMatrix.MultiplyVector(vector);
        }

        public Vector3 InverseTransformVector(Vector3 vector)
        {
            return worldToLocalMatrix.MultiplyVector(vector);
        }

        public void Translate(Vector3 translation)
        {
            Translate(translation, Space.Self);
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : TransformDirection(translation);
        }

        public void Translate(float x, float y, float z)
        {
            Translate(new Vector3(x, y, z), Space.Self);
        }

        public void Translate(float x, float y, float z, Space relativeTo)
        {
            Translate(new Vector3(x, y, z), relativeTo);
        }

        public void Rotate(Vector3 eulers)
        {
            Rotate(eulers, Space.Self);
        }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self)
            {
                localRotation = m_LocalRotation * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
        }

        public void Rotate(Vector3 axis, float angle)
        {
            Rotate(axis, angle, Space.Self);
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self)
            {
                localRotation = m_LocalRotation * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Transform target)
        {
            if (target != null)
            {
                LookAt(target.position, Vector3.up);
            }
        }

        public void LookAt(Transform target, Vector3 worldUp)
        {
            if (target != null)
            {
                LookAt(target.position, worldUp);
            }
        }

        public void LookAt(Vector3 worldPosition)
        {
            LookAt(worldPosition, Vector3.up);
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 1e-12f)
            {
                rotation = Quaternion.LookRotation(dir, worldUp);
            }
        }

        // ---- hierarchy ----

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_Parent))
            {
                return;
            }
            if ((object)p != null && p.IsChildOf(this))
            {
                Debug.LogError("Cannot set the parent of " + name + " to one of its own children.");
                return;
            }
            GameObject go = m_GameObject;
            bool wasActive = go.activeInHierarchy;
            Vector3 wp = position;
            Quaternion wr = rotation;
            Vector3 ws = lossyScale;
            PlayerLoop.SendToTree(go, LoopMessage.OnBeforeTransformParentChanged);

            Transform old = m_Parent;
            SceneData scene = root.m_GameObject.m_Scene;
            if ((object)old != null)
            {
                old.m_Children.Remove(this);
            }
            else
            {
                SceneManager.RemoveRoot(go);
            }
            m_Parent = p;
            if ((object)p != null)
            {
                p.m_Children.Add(this);
            }
            else
            {
                SceneManager.AddRoot(scene ?? SceneManager.ActiveSceneData, go);
            }

            if (worldPositionStays)
            {
                if ((object)p == null)
                {
                    m_LocalPosition = wp;
                    m_LocalRotation = wr;
                    m_LocalScale = ws;
                }
                else
                {
                    m_LocalPosition = p.InverseTransformPoint(wp);
                    m_LocalRotation = Quaternion.Inverse(p.rotation) * wr;
                    Vector3 ps = p.lossyScale;
                    m_LocalScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
                }
            }
            Changed();

            PlayerLoop.SendToTree(go, LoopMessage.OnTransformParentChanged);
            if ((object)old != null)
            {
                PlayerLoop.SendToGameObject(old.m_GameObject, LoopMessage.OnTransformChildrenChanged);
            }
            if ((object)p != null)
            {
                PlayerLoop.SendToGameObject(p.m_GameObject, LoopMessage.OnTransformChildrenChanged);
            }

            bool nowActive = go.activeInHierarchy;
            if (!wasActive && nowActive)
            {
                PlayerLoop.ActivateTree(go);
            }
            else if (wasActive && !nowActive)
            {
                PlayerLoop.DeactivateTree(go, true);
            }
        }

        static float Div(float a, float b)
        {
            return Math.Abs(b) < 1e-12f ? a : a / b;
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while ((object)t.m_Parent != null)
                {
                    t = t.m_Parent;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count)
            {
                // This stub throws ArgumentOutOfRangeException, while Unity throws UnityException
                // with the same message.
                throw new ArgumentOutOfRangeException("index", "Transform child out of bounds");
            }
            return m_Children[index];
        }

        public Transform Find(string n)
        {
            if (n == null)
            {
                throw new ArgumentNullException("n");
            }
            Transform cur = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = null;
                foreach (Transform c in cur.m_Children)
                {
                    if (c.name == part)
                    {
                        next = c;
                        break;
                    }
                }
                if ((object)next == null)
                {
                    return null;
                }
                cur = next;
            }
            return cur;
        }

        public bool IsChildOf(Transform parent)
        {
            if ((object)parent == null)
            {
                return false;
            }
            for (Transform t = this; (object)t != null; t = t.m_Parent)
            {
                if (ReferenceEquals(t, parent))
                {
                    return true;
                }
            }
            return false;
        }

        List<Transform> SiblingList()
        {
            if ((object)m_Parent != null)
            {
                return m_Parent.m_Children;
            }
            SceneData s = m_GameObject.m_Scene;
            if (s == null)
            {
                return null;
            }
            return s.roots;
        }

        public int GetSiblingIndex()
        {
            List<Transform> list = SiblingList();
            return list == null ? 0 : Math.Max(0, list.IndexOf(this));
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> list = SiblingList();
            if (list == null || !list.Remove(this))
            {
                return;
            }
            if (index < 0)
            {
                index = 0;
            }
            if (index > list.Count)
            {
                index = list.Count;
            }
            list.Insert(index, this);
            if ((object)m_Parent != null)
            {
                PlayerLoop.SendToGameObject(m_Parent.m_GameObject, LoopMessage.OnTransformChildrenChanged);
            }
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            List<Transform> list = SiblingList();
            SetSiblingIndex(list == null ? 0 : list.Count);
        }

        public void DetachChildren()
        {
            while (m_Children.Count > 0)
            {
                m_Children[m_Children.Count - 1].SetParent(null, true);
            }
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < m_Children.Count; i++)
            {
                yield return m_Children[i];
            }
        }
    }
}
