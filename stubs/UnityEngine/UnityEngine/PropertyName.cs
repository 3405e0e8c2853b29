// Stand-in for UnityEngine.PropertyName (Unity engine): the name key of an exposed reference (ExposedReference<T>.exposedName).
using System;

namespace UnityEngine
{
    [Serializable]
    public partial struct PropertyName : IEquatable<PropertyName>
    {
        [SerializeField] internal string m_Name;

        public PropertyName(string name)
        {
            m_Name = name ?? "";
        }

        public static bool IsNullOrEmpty(PropertyName prop)
        {
            return string.IsNullOrEmpty(prop.m_Name);
        }

        public static implicit operator PropertyName(string name)
        {
            return new PropertyName(name);
        }

        public bool Equals(PropertyName other)
        {
            return string.Equals(m_Name ?? "", other.m_Name ?? "", StringComparison.Ordinal);
        }

        public override bool Equals(object other)
        {
            return other is PropertyName && Equals((PropertyName)other);
        }

        public override int GetHashCode()
        {
            return (m_Name ?? "").GetHashCode();
        }

        public static bool operator ==(PropertyName lhs, PropertyName rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(PropertyName lhs, PropertyName rhs)
        {
            return !lhs.Equals(rhs);
        }

        public override string ToString()
        {
            // Gives the bare name; Unity's PropertyName keeps an integer id made from the name,
            // and its ToString adds that id after the name.
            return m_Name ?? "";
        }
    }
}
