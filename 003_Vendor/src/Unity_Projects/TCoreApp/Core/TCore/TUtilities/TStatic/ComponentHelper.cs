/*
 * Component utilities. One group destroys a component or its emptied GameObject, or a transform's
 * children, either deferred or immediately. The other copies or moves components of chosen types
 * between GameObjects. Components that implement IMigrateableComponent handle their own transfer.
 * All others are added to the target by runtime type and get their serialisable fields and enabled
 * state copied by reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace NordaVan.TCore.TUtilities.TStatic
{
    public static class ComponentHelper
    {
        public enum ECopyComponentMode { Copy, Move }

        #region Destroy

        // Destroys the component and, when nothing but its Transform remains, its GameObject too.
        public static void ComponentDestroyDeleteEmptyGameObject(this Component component, bool deleteEmptyGameObject = true, bool immediate = false)
        {
            if (component == null)
            {
                return;
            }

            GameObject go = component.gameObject;
            // The GameObject is destroyed instead of the component only when the flag is set and
            // nothing else would remain.
            bool bDeleteGameObject = deleteEmptyGameObject && go != null && IsEmptyWithout(go, component);

            if (bDeleteGameObject)
            {
                Destroy(go, immediate);
            }
            else
            {
                Destroy(component, immediate);
            }
        }

        public static void DestroyChildren(Transform parent, bool immediate)
        {
            if (parent == null)
            {
                return;
            }

            // Goes backwards because DestroyImmediate detaches each child at once, which would
            // shift later indices in a forward loop.
            for (int i = parent.childCount - 1; i >= 0; i--)
            {
                Destroy(parent.GetChild(i).gameObject, immediate);
            }
        }

        private static bool IsEmptyWithout(GameObject go, Component component)
        {
            // Any child keeps the GameObject alive.
            if (go.transform.childCount > 0)
            {
                return false;
            }

            foreach (Component c in go.GetComponents<Component>())
            {
                // Null entries, from missing scripts, are ignored, as are the component being
                // removed and the Transform or RectTransform.
                if (c != null && c != component && !(c is Transform))
                {
                    return false;
                }
            }

            return true;
        }

        private static void Destroy(UnityEngine.Object o, bool immediate)
        {
            if (immediate)
            {
                UnityEngine.Object.DestroyImmediate(o);
            }
            else
            {
                UnityEngine.Object.Destroy(o);
            }
        }

        #endregion

        #region Copy

        // Copies (or moves) every component of the given types from source to target.
        public static void CopyExplicit(GameObject source, GameObject target, Type[] types, ECopyComponentMode mode)
        {
            // The same object as source and target does nothing.
            if (source == null || target == null || types == null || source == target)
            {
                return;
            }

            foreach (Type type in types)
            {
                // Transform types are skipped because a GameObject has exactly one and
                // AddComponent cannot add another.
                if (type == null || !typeof(Component).IsAssignableFrom(type) || typeof(Transform).IsAssignableFrom(type))
                {
                    continue;
                }

                foreach (Component component in source.GetComponents(type))
                {
                    if (component == null)
                    {
                        continue;
                    }

                    // Such components do their own copy or move. No reflection copy or destroy
                    // happens for them here.
                    IMigrateableComponent migrateable = component as IMigrateableComponent;
                    if (migrateable != null)
                    {
                        if (mode == ECopyComponentMode.Move)
                        {
                            migrateable.MoveTo(target);
                        }
                        else
                        {
                            migrateable.CopyTo(target);
                        }
                        continue;
                    }

                    // The runtime type is used, so a subclass is copied as itself. A null result
                    // skips the component.
                    Component copy = target.AddComponent(component.GetType());
                    if (copy == null)
                    {
                        continue;
                    }

                    CopySerializedFields(component, copy);

                    if (mode == ECopyComponentMode.Move)
                    {
                        // Destruction is deferred, so source and copy both exist until the end of
                        // the frame.
                        UnityEngine.Object.Destroy(component);
                    }
                }
            }
        }

        private static void CopySerializedFields(Component source, Component target)
        {
            Behaviour behaviourSource = source as Behaviour;
            if (behaviourSource != null)
            {
                ((Behaviour)target).enabled = behaviourSource.enabled;
            }

            // Walks from the runtime type up to the Unity base classes. DeclaredOnly visits each
            // level's private fields once.
            for (Type type = source.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(field))
                    {
                        // Shallow copy: lists, arrays and object references end up shared by both
                        // components.
                        field.SetValue(target, field.GetValue(source));
                    }
                }
            }
        }

        private static bool IsSerialized(FieldInfo field)
        {
            // Static, readonly, const and [NonSerialized] fields are never copied. Of the rest,
            // public fields or [SerializeField] fields are copied.
            if (field.IsStatic || field.IsInitOnly || field.IsLiteral || field.IsNotSerialized)
            {
                return false;
            }

            return field.IsPublic || field.IsDefined(typeof(SerializeField), true);
        }

        #endregion
    }
}
