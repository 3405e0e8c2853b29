// Stand-in for Unity's native Object.Instantiate (Unity engine): clones a GameObject hierarchy, a component's hierarchy or an asset,
// copying serialized fields by Unity's rules and remapping references inside the cloned hierarchy to the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    internal static class ObjectCloner
    {
        const int MaxDepth = 10;

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, bool hasPose, Vector3 position, Quaternion rotation)
        {
            GameObject go = original as GameObject;
            Component component = original as Component;
            if ((object)go == null && (object)component != null)
            {
                go = component.gameObject;
            }
            if ((object)go != null)
            {
                Dictionary<Object, Object> map;
                CloneGameObject(go, parent, worldPositionStays, hasPose, position, rotation, out map);
                Object result;
                return map.TryGetValue(original, out result) ? result : null;
            }
            return CloneAsset(original);
        }

        static GameObject CloneGameObject(GameObject src, Transform parent, bool worldPositionStays, bool hasPose, Vector3 position, Quaternion rotation, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = BuildStructure(src, map, pairs);
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                CopySerializedFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
            }
            root.m_Name = src.name + "(Clone)";

            Transform rt = root.transform;
            Transform st = src.transform;
            if (Object.IsAliveObject(parent))
            {
                rt.m_Parent = parent;
                parent.m_Children.Add(rt);
            }
            else
            {
                parent = null;
                SceneManager.AddRoot(SceneManager.ActiveSceneData, root);
            }
            if (hasPose)
            {
                rt.position = position;
                rt.rotation = rotation;
            }
            else if ((object)parent == null || worldPositionStays)
            {
                rt.position = st.position;
                rt.rotation = st.rotation;
                Vector3 ws = st.lossyScale;
                Vector3 ps = (object)parent == null ? Vector3.one : parent.lossyScale;
                rt.localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            if ((object)parent != null)
            {
                PlayerLoop.SendToGameObject(parent.m_GameObject, LoopMessage.OnTransformChildrenChanged);
            }
            if (root.activeInHierarchy)
            {
                PlayerLoop.ActivateTree(root);
            }
            return root;
        }

        static float Div(float a, float b)
        {
            return Math.Abs(b) < 1e-12f ? a : a / b;
        }

        static GameObject BuildStructure(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject dst = new GameObject(src.m_Name, true);
            dst.m_ActiveSelf = src.m_ActiveSelf;
            dst.m_Tag = src.m_Tag;
            dst.m_Layer = src.m_Layer;
            dst.m_HideFlags = src.m_HideFlags;
            map[src] = dst;
            foreach (Component sc in src.m_Components)
            {
                if (!sc.IsAlive)
                {
                    continue;
                }
                Component dc = PlayerLoop.CreateComponentInstance(sc.GetType());
                if ((object)dc == null)
                {
                    continue;
                }
                PlayerLoop.Attach(dst, dc);
                dc.m_HideFlags = sc.m_HideFlags;
                map[sc] = dc;
                pairs.Add(new KeyValuePair<Component, Component>(sc, dc));
                Behaviour sb = sc as Behaviour;
                if ((object)sb != null)
                {
                    ((Behaviour)dc).m_Enabled = sb.m_Enabled;
                }
                Transform stf = sc as Transform;
                if ((object)stf != null)
                {
                    Transform dtf = (Transform)dc;
                    dtf.m_LocalPosition = stf.m_LocalPosition;
                    dtf.m_LocalRotation = stf.m_LocalRotation;
                    dtf.m_LocalScale = stf.m_LocalScale;
                }
            }
            foreach (Transform child in src.transform.m_Children)
            {
                if (!child.m_GameObject.IsAlive)
                {
                    continue;
                }
                GameObject cc = BuildStructure(child.m_GameObject, map, pairs);
                cc.transform.m_Parent = dst.transform;
                dst.transform.m_Children.Add(cc.transform);
            }
            return dst;
        }

        static Object CloneAsset(Object src)
        {
            Object dst;
            ScriptableObject so = src as ScriptableObject;
            if ((object)so != null)
            {
                dst = (ScriptableObject)Activator.CreateInstance(src.GetType(), true);
                Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
                map[src] = dst;
                CopySerializedFields(src, dst, src.GetType(), map, 0);
                dst.m_HideFlags = src.m_HideFlags;
                dst.m_Name = src.name + "(Clone)";
                PlayerLoop.AwakeScriptableObject((ScriptableObject)dst);
                return dst;
            }
            dst = src.MemberwiseCloneInternal();
            CopyCollections(dst);
            dst.m_Name = src.name + "(Clone)";
            return dst;
        }

        // After a memberwise copy of an asset: its arrays and collections become its own.
        static void CopyCollections(Object obj)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = obj.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    object v = f.GetValue(obj);
                    if (v == null)
                    {
                        continue;
                    }
                    Array arr = v as Array;
                    if (arr != null)
                    {
                        f.SetValue(obj, arr.Clone());
                        continue;
                    }
                    Type vt = v.GetType();
                    if (vt.IsGenericType)
                    {
                        Type def = vt.GetGenericTypeDefinition();
                        if (def == typeof(List<>) || def == typeof(Dictionary<,>) || def == typeof(HashSet<>))
                        {
                            f.SetValue(obj, Activator.CreateInstance(vt, v));
                        }
                    }
                }
            }
        }

        // ---- serialized fields (the serialization rules of the contract) ----

        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> s_SerializableTypes = new Dictionary<Type, bool>();
        static readonly HashSet<string> s_UnityClasses = new HashSet<string> { "AnimationCurve", "Gradient", "RectOffset", "GUIStyle" };

        internal static FieldInfo[] GetSerializedFields(Type type)
        {
            FieldInfo[] fields;
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out fields))
                {
                    return fields;
                }
            }
            List<FieldInfo> list = new List<FieldInfo>();
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (IsSerializedField(f))
                    {
                        list.Add(f);
                    }
                }
            }
            fields = list.ToArray();
            lock (s_Fields)
            {
                s_Fields[type] = fields;
            }
            return fields;
        }

        internal static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
            {
                return false;
            }
            // Only public fields and fields marked SerializeField pass this check, so a field
            // marked SerializeReference is not recognised in this stub, and an interface or
            // abstract field type is rejected below as well, whereas Unity serializes
            // SerializeReference fields by reference, keeping their concrete types.
            if (!f.IsPublic && !HasSerializeField(f))
            {
                return false;
            }
            return IsSerializableType(f.FieldType, true);
        }

        static bool HasSerializeField(FieldInfo f)
        {
            foreach (object a in f.GetCustomAttributes(false))
            {
                if (a.GetType().FullName == "UnityEngine.SerializeField")
                {
                    return true;
                }
            }
            return false;
        }

        internal static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsArray)
            {
                return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return allowCollection && IsSerializableType(t.GetGenericArguments()[0], false);
            }
            bool result;
            lock (s_SerializableTypes)
            {
                if (s_SerializableTypes.TryGetValue(t, out result))
                {
                    return result;
                }
            }
            result = ComputeSerializable(t);
            lock (s_SerializableTypes)
            {
                s_SerializableTypes[t] = result;
            }
            return result;
        }

        static bool ComputeSerializable(Type t)
        {
            if (typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsPrimitive)
            {
                return t != typeof(IntPtr) && t != typeof(UIntPtr);
            }
            if (t.IsEnum || t == typeof(string))
            {
                return true;
            }
            if (t.IsPointer || t.IsByRef || t.IsInterface || t.IsAbstract || t.ContainsGenericParameters || typeof(Delegate).IsAssignableFrom(t))
            {
                return false;
            }
            if (IsFrameworkAssembly(t.Assembly))
            {
                return false;
            }
            if (t.Assembly == typeof(Object).Assembly)
            {
                return t.IsValueType || t.IsSerializable || s_UnityClasses.Contains(t.Name);
            }
            return t.IsSerializable;
        }

        static bool IsFrameworkAssembly(Assembly a)
        {
            if (a == typeof(object).Assembly)
            {
                return true;
            }
            string n = a.GetName().Name;
            return n.StartsWith("System") || n.StartsWith("Microsoft") || n.StartsWith("Mono.") || n == "netstandard" || n.StartsWith("Newtonsoft");
        }

        internal static void CopySerializedFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in GetSerializedFields(type))
            {
                f.SetValue(dst, CloneValue(f.GetValue(src), f.FieldType, map, depth + 1));
            }
        }

        // As Unity's serializer does for a new component: null serialized fields get an empty string, array or list, or a
        // new instance of their [Serializable] class (UnityEvents among them); Object references stay null.
        internal static void FillNullSerializedFields(object obj, int depth)
        {
            if (depth > MaxDepth)
            {
                return;
            }
            foreach (FieldInfo f in GetSerializedFields(obj.GetType()))
            {
                if (f.FieldType.IsValueType || typeof(Object).IsAssignableFrom(f.FieldType) || f.GetValue(obj) != null)
                {
                    continue;
                }
                object value = CloneValue(null, f.FieldType, s_NoMap, depth + 1);
                f.SetValue(obj, value);
                if (value != null && !(value is string) && !(value is IList))
                {
                    FillNullSerializedFields(value, depth + 1);
                }
            }
        }

        static readonly Dictionary<Object, Object> s_NoMap = new Dictionary<Object, Object>();

        static object CloneValue(object v, Type declared, Dictionary<Object, Object> map, int depth)
        {
            if (typeof(Object).IsAssignableFrom(declared))
            {
                Object o = v as Object;
                if ((object)o == null)
                {
                    return null;
                }
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            if (declared.IsPrimitive || declared.IsEnum)
            {
                return v;
            }
            if (declared == typeof(string))
            {
                return v ?? "";
            }
            if (depth > MaxDepth)
            {
                return declared.IsValueType ? Activator.CreateInstance(declared) : null;
            }
            if (declared.IsArray)
            {
                Type et = declared.GetElementType();
                Array srcArr = v as Array;
                int n = srcArr == null ? 0 : srcArr.Length;
                Array arr = Array.CreateInstance(et, n);
                for (int i = 0; i < n; i++)
                {
                    arr.SetValue(CloneValue(srcArr.GetValue(i), et, map, depth + 1), i);
                }
                return arr;
            }
            if (declared.IsGenericType && declared.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = declared.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(declared);
                IList srcList = v as IList;
                if (srcList != null)
                {
                    foreach (object item in srcList)
                    {
                        list.Add(CloneValue(item, et, map, depth + 1));
                    }
                }
                return list;
            }
            if (declared.IsValueType)
            {
                object box = v ?? Activator.CreateInstance(declared);
                if (GetSerializedFields(declared).Length > 0)
                {
                    CopySerializedFields(box, box, declared, map, depth);
                }
                return box;
            }
            if (declared.Assembly == typeof(Object).Assembly && !declared.IsSerializable)
            {
                return v == null ? CreateDefault(declared) : MemberwiseDeep(v);
            }
            object inst = CreateDefault(declared);
            if (inst != null && v != null)
            {
                CopySerializedFields(v, inst, declared, map, depth);
            }
            return inst;
        }

        static object CreateDefault(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return FormatterServices.GetUninitializedObject(t);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        // Unity value classes kept by the engine (AnimationCurve, Gradient, ...): a copy with arrays and lists of its own.
        static object MemberwiseDeep(object v)
        {
            object copy = s_MemberwiseClone.Invoke(v, null);
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = copy.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    object fv = f.GetValue(copy);
                    Array arr = fv as Array;
                    if (arr != null)
                    {
                        f.SetValue(copy, arr.Clone());
                    }
                    else if (fv != null && fv.GetType().IsGenericType && fv.GetType().GetGenericTypeDefinition() == typeof(List<>))
                    {
                        f.SetValue(copy, Activator.CreateInstance(fv.GetType(), fv));
                    }
                }
            }
            return copy;
        }
    }
}
