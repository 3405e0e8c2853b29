/*
 * Writes a float shader property on an instanced material, driven by a curve sampled over the
 * fraction of the day that has passed.
 */
using NordaVan.TCore.TObject.TMaterials;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;

public class SetMaterialBlend : MonoBehaviour
{
    [SerializeField]
    private MaterialAccessBase _materialAccessBase;

    [SerializeField]
    private string _propertyName;

    [SerializeField]
    private AnimationCurve _curve;

    private int _propertyID;
    private Material _material;

    public float Blend
    {
        set
        {
            // The first set instantiates the material and caches the property ID; if no material
            // results, the value is dropped and the next set tries again.
            if (_material == null)
            {
                if (_materialAccessBase != null)
                {
                    _materialAccessBase.InstantiateMaterial();
                    _material = _materialAccessBase.Material;
                }

                if (_material == null)
                { return; }

                _propertyID = Shader.PropertyToID(_propertyName);
            }

            _material.SetFloat(_propertyID, value);
        }
    }

    public void HandleTimeChanged(int time)
    {
        // A day has 1440 minutes, so minute 720 samples the curve at 0.5.
        float t = time / 1440f;
        
        Blend = _curve.Evaluate(t);
    }
}
