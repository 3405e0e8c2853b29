/*
 * Sets the transform's local Z rotation from Progress with Mathf.Lerp over the range, so a range
 * of 0 to 90 and a Progress of 0.5 give 45 degrees.
 */
using UnityEngine;
using NordaVan.TCore.TUtilities.TTypes.TDotNetExtended;

public class AC1AnimationKlappe : MonoBehaviour
{
    //  Properties:
    public float Progress { set { if(_transform != null) _transform.localRotation = Quaternion.Euler(0.0f, 0.0f, Mathf.Lerp(_range.Key, _range.Value, value)); } }

    //  Members:
    [SerializeField] private Transform _transform;
    [SerializeField] private PairFloatFloat _range;
}
