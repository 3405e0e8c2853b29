// Stand-in for UnityEngine.ExposedReference<T> (Unity engine): a reference from an asset to a scene object, resolved by name through
// an IExposedPropertyTable (the playing director), else its default value.
using System;

namespace UnityEngine
{
    [Serializable]
    public partial struct ExposedReference<T> where T : Object
    {
        [SerializeField] public PropertyName exposedName;
        [SerializeField] public Object defaultValue;

        public T Resolve(IExposedPropertyTable resolver)
        {
            if (resolver != null && !PropertyName.IsNullOrEmpty(exposedName))
            {
                bool valid;
                Object value = resolver.GetReferenceValue(exposedName, out valid);
                if (valid)
                {
                    return value as T;
                }
            }
            return defaultValue as T;
        }
    }
}
