/*
 * Exposes an Inspector-assigned UnityEvent through a public Invoke method, so other code or UI can
 * fire it.
 */
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;
using UnityEngine;
using UnityEngine.Events;

public class RuntimeOnlyEvent : MonoBehaviour
{
    [SerializeField]
    private UnityEvent _event;

    public void Invoke()
    {
        if (_event != null)
        {
            _event.Invoke();
        }
    }
}
