// Stand-in for UnityEngine.Serialization.FormerlySerializedAsAttribute (Unity engine): the field's older serialized name.
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = true)]
    public partial class FormerlySerializedAsAttribute : Attribute
    {
        private readonly string m_OldName;

        public FormerlySerializedAsAttribute(string oldName)
        {
            m_OldName = oldName;
        }

        public string oldName
        {
            get { return m_OldName; }
        }
    }
}
