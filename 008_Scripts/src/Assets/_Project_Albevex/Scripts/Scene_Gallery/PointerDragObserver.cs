/*
 * Detects horizontal swipes: stores the pointer position on press and, on release, fires the right
 * or left event if the pointer moved at least the range in that direction.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// For detecting moves via mouse.
/// Used for example in the gallery view to switch between elements.
/// </summary>
public class PointerDragObserver : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{

    [SerializeField]
    private PointerDraggedRange OnMovedLeft;

    [SerializeField]
    private PointerDraggedRange OnMovedRight;

    [SerializeField]
    private float _range = 150f;

    [Serializable]
    public class PointerDraggedRange : UnityEvent { }

    Vector2 startPosition;

    public void OnPointerDown(PointerEventData data)
    {
        startPosition = data.position;
    }

    public void OnPointerUp(PointerEventData data)
    {
        
        var currentPosition = data.position;
        // Only x counts; e.g. with range 150, a press at 100 and release at 260 gives 160, a right
        // move, while shorter moves fire nothing.
        var dist = currentPosition.x - startPosition.x;
        if (dist >= _range)
        {
            if (OnMovedRight != null)
            {
                OnMovedRight.Invoke();
            }
        }
        else if (dist <= -_range)
        {
            if (OnMovedLeft != null)
            {
                OnMovedLeft.Invoke();
            }
        }
    }
}
