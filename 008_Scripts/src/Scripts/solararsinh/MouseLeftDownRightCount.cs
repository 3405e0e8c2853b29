/*
 * Counts mouse releases of one pointer while a given set of pointers is held, and raises
 * _triggered when the count reaches _count. It subscribes to InputProcessor pointer-up events in
 * Start with a configurable registration order and unsubscribes in OnDestroy.
 */
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TInput;
using NordaVan.TCore.TUtilities;
using UnityEngine;
using UnityEngine.Events;




public class MouseLeftDownRightCount : MonoBehaviour
{
    [SerializeField]
    private int _count = 8;
    [SerializeField]
    private UnityEvent _triggered = new UnityEvent();

    private int _currentCount = 0;


    [SerializeField]
    [EnumFlagsZero]
    private EPointerID _idsHold;
    [SerializeField]
    private EPointerID _idTrigger;


    [SerializeField]
    private int _inputRegisterOrder = -20000;




    private void Start()
    {
        if (InputProcessor.Instance != null)
        {
            InputProcessor.Instance.RegisterPointerUp(HandlePointerUp, _inputRegisterOrder, EEventReceive.Default, "MouseLeftDownRightCount");
        }
    }

    private void OnDestroy()
    {
        if (InputProcessor.InstanceQuery != null)
        {
            InputProcessor.InstanceQuery.UnregisterPointerUp(HandlePointerUp);
        }
    }


    private void HandlePointerUp(object sender, PointerUpEventArgs arg)
    {
        // Any other release resets the count. Every flag in _idsHold must be set in arg.IDs, extra
        // held pointers are allowed, and the released pointer must be _idTrigger.
        if (arg.Source != EPointerSource.PointerSourceMouse || arg.IDActive != _idTrigger || ((arg.IDs & _idsHold) != _idsHold))
        {
            _currentCount = 0;
            return;
        }


        _currentCount++;

        // Fires only at the exact count; further qualifying releases count past it silently.
        if (_currentCount == _count)
        {
            if (_triggered != null)
            {
                _triggered.Invoke();
            }
        }
    }
}
