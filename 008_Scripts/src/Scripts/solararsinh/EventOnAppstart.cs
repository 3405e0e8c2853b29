/*
 * When Check runs while Time.frameCount is at most 1, it raises _appstartDetected; in every case
 * it then hands itself to ComponentHelper.ComponentDestroyDeleteEmptyGameObject.
 */
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;
using UnityEngine.Events;

public class EventOnAppstart : MonoBehaviour
{
    [SerializeField]
    private UnityEvent _appstartDetected = null;

    public void Check()
    {
        if (Time.frameCount <= 1)
        {
            if (_appstartDetected != null)
            {
                _appstartDetected.Invoke();
            }
        }

        ComponentHelper.ComponentDestroyDeleteEmptyGameObject(this, true);
    }
}
