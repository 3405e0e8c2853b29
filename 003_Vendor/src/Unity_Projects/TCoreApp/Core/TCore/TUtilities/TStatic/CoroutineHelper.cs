using System.Collections;
using UnityEngine;

namespace NordaVan.TCore.TUtilities.TStatic
{
    public static class CoroutineHelper
    {
        // Starts the routine on the behaviour; with checkActive nothing is started on an inactive GameObject (where
        // coroutines cannot run) and the caller gets null to fall back on.
        public static Coroutine StartCoroutine(MonoBehaviour behaviour, IEnumerator routine, bool checkActive = false)
        {
            if (behaviour == null || routine == null)
            {
                return null;
            }

            if (checkActive && !behaviour.gameObject.activeInHierarchy)
            {
                return null;
            }

            return behaviour.StartCoroutine(routine);
        }

        // Stops the coroutine held in the reference and stores the new one there.
        public static void StartCoroutine(ref Coroutine coroutine, MonoBehaviour behaviour, IEnumerator routine, bool checkActive = false)
        {
            StopCoroutine(ref coroutine, behaviour);
            coroutine = StartCoroutine(behaviour, routine, checkActive);
        }

        public static void StopCoroutine(ref Coroutine coroutine, MonoBehaviour behaviour)
        {
            if (coroutine != null && behaviour != null)
            {
                behaviour.StopCoroutine(coroutine);
            }

            coroutine = null;
        }
    }
}
