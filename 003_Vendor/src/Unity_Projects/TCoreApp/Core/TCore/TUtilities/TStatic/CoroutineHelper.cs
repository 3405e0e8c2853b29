using System.Collections;
using UnityEngine;

namespace NordaVan.TCore.TUtilities.TStatic
{
    public static class CoroutineHelper
    {
        // Starts the routine on the behaviour; with activateGameObject an inactive GameObject is activated first,
        // since coroutines only run on active objects. Returns null when the routine cannot be started.
        public static Coroutine StartCoroutine(MonoBehaviour behaviour, IEnumerator routine, bool activateGameObject = false)
        {
            if (behaviour == null || routine == null)
            {
                return null;
            }

            if (activateGameObject && !behaviour.gameObject.activeInHierarchy)
            {
                behaviour.gameObject.SetActive(true);
            }

            if (!behaviour.gameObject.activeInHierarchy)
            {
                return null;
            }

            return behaviour.StartCoroutine(routine);
        }

        // Stops the coroutine held in the reference and stores the new one there.
        public static void StartCoroutine(ref Coroutine coroutine, MonoBehaviour behaviour, IEnumerator routine, bool activateGameObject = false)
        {
            StopCoroutine(ref coroutine, behaviour);
            coroutine = StartCoroutine(behaviour, routine, activateGameObject);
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
