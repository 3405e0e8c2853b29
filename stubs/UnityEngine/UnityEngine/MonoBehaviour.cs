// Stand-in for UnityEngine.MonoBehaviour (Unity engine): the base of scripts, with coroutines run by the stand-in's player loop.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            return CoroutineScheduler.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo mi = FindCoroutineMethod(GetType(), methodName);
            if (mi == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = mi.GetParameters().Length == 0 ? null : new object[] { value };
            IEnumerator routine;
            try
            {
                routine = (IEnumerator)mi.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException ?? e;
            }
            if (routine == null)
            {
                return null;
            }
            return CoroutineScheduler.Start(this, routine, methodName);
        }

        static MethodInfo FindCoroutineMethod(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(flags))
                {
                    if (mi.Name == name && typeof(IEnumerator).IsAssignableFrom(mi.ReturnType) && mi.GetParameters().Length <= 1)
                    {
                        return mi;
                    }
                }
            }
            return null;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine.m_Owner, this))
            {
                CoroutineScheduler.Stop(routine);
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            if (routine != null)
            {
                CoroutineScheduler.StopByEnumerator(this, routine);
            }
        }

        public void StopCoroutine(string methodName)
        {
            if (methodName != null)
            {
                CoroutineScheduler.StopByName(this, methodName);
            }
        }

        public void StopAllCoroutines()
        {
            CoroutineScheduler.StopAll(this);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
