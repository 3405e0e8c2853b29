/*
 * Forwards a received minute of the day unchanged to a serialized int event, so one time source
 * can reach every listener configured on this object.
 */
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;
using UnityEngine;

public class IntForwardEvent : MonoBehaviour
{
    [SerializeField, ReorderableEvent]
    private IntArgumentEvent _timeChanged;

    public void HandleTimeChanged(int minuteOfDay)
    {
        if (_timeChanged != null)
        {
            _timeChanged.Invoke(minuteOfDay);
        }
    }
}
