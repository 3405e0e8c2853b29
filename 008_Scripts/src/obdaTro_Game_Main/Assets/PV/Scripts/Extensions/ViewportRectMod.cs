/*
 * Raises the bottom of a camera's viewport above a RectTransform's on-screen height, one frame
 * after each request. A new request stops the pending one.
 */
using System.Collections;
using UnityEngine;

public class ViewportRectMod : MonoBehaviour {
    [SerializeField] private Camera _camera;
    [SerializeField] private RectTransform _rectTransform;
    private Coroutine _coroutine = null;

    void Start() {
        SetRectRequest();
    }

    public void SetRectRequest() {
        if (_coroutine != null) {
            StopCoroutine(_coroutine);
        }

        _coroutine = StartCoroutine(SetRectCoroutine());
    }

    private IEnumerator SetRectCoroutine() {
        yield return null;
        SetRect();
    }

    private void SetRect() {
        if (_camera == null || _rectTransform == null) {    
            return;
        }

        // Example: a height of 200 at scale 0.5 on a 1000-pixel screen gives 0.1, so the viewport
        // spans y 0.1 to 1.
        float yOffset = (_rectTransform.sizeDelta.y * _rectTransform.lossyScale.y) / Screen.height;
        Rect rect = _camera.rect;
        rect.y = yOffset;
        rect.height = 1 - yOffset;
        _camera.rect = rect;
    }
}  
