/*
 * Sets this transform's x scale while keeping the y and z scale captured on the first call.
 */
using UnityEngine;

public class TransAnimateWidth : MonoBehaviour
{
    private bool _initialized;
    private Vector3 _scale = Vector3.one;

    public void SetWidth(float f)
    {
        if (!_initialized)
        {
            _scale = transform.localScale;
            _initialized = true;
        }

        _scale.x = f;
        transform.localScale = _scale;
    }
}
