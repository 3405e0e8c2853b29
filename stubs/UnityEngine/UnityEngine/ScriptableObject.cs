// Stand-in for UnityEngine.ScriptableObject (Unity engine): a data object outside the scene; Awake/OnEnable on creation, OnDisable/OnDestroy on Destroy.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public partial class ScriptableObject : Object
    {
        public ScriptableObject()
        {
            ObjectRegistry.RegisterScriptableObject(this);
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("Instance of " + (type == null ? "null" : type.Name) + " couldn't be created because it is not a ScriptableObject or is abstract.");
                return null;
            }
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            ObjectCloner.FillNullSerializedFields(so, 0);
            PlayerLoop.AwakeScriptableObject(so);
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }
    }
}
