/*
 * Counts releases of the fifth touch while at least five fingers are down, and raises _triggered
 * when the count reaches _count.
 */
using UnityEngine;
using UnityEngine.Events;

public class FiveFingerTap : MonoBehaviour
{

    [SerializeField]
    private int _count = 8;
    [SerializeField]
    private UnityEvent _triggered = new UnityEvent();

    private int _currentCount = 0;



    private void Update()
    {
        // Fewer than three touches restarts the count, while three or four touches keep it without
        // counting.
        if (Input.touchCount < 3)
        {
            _currentCount = 0;
            return;
        }

        if (Input.touchCount < 5)
        {
            return;
        }

        if (Input.GetTouch(4).phase == TouchPhase.Ended)
        {
            _currentCount++;

            // Fires only on the tap that reaches _count exactly; later taps count past it without
            // firing again.
            if (_currentCount == _count)
            {
                if (_triggered != null)
                {
                    _triggered.Invoke();
                }
            }
        }
    }
}
