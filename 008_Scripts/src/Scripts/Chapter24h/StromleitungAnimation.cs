/*
 * Drives a scrolling power-line material. On first use the MaterialAccessBase creates a material
 * instance, and compress and speed are written into it. After that the renderer is switched
 * between that instance and _materialInactive according to a bit mask of activation flags: any set
 * bit shows the animated material, and a mask of zero shows the inactive one.
 */
using NordaVan.TCore.TObject.TMaterials;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;

public class StromleitungAnimation : MonoBehaviour
{
    private const float ReferenceLength = 210f;

    [SerializeField]
    private float _splineLength = 210f;

    [SerializeField]
    private float _compress;

    [SerializeField]
    private float _speed;

    [SerializeField]
    private bool _invert;

    [SerializeField]
    private MaterialAccessBase _materialAccessBase;

    [SerializeField]
    private Material _materialInactive;

    private Material _material;
    private int _propertyHash = Shader.PropertyToID("_Offset");
    private float _offset;
    private int _active;

    public bool Invert
    {
        get { return _invert; }
        set
        {
            if (_invert == value)
                return;
            _invert = value;
            // A change made before the material exists only updates the field; InstantiateMaterial
            // applies it later with the current values.
            SetMaterialParameters(_compress, _speed, _invert);
        }
    }

    public int Active
    {
        get { return _active; }
        set
        {
            _active = value;
            // Creates the instance first if needed, because the line below hands it to the
            // renderer; this runs on every set, including each flag change.
            InstantiateMaterial();
            _materialAccessBase.Material = value != 0 ? _material : _materialInactive;
        }
    }

    private void InstantiateMaterial()
    {
        // Runs only once, because later calls return as soon as _material is set. If the access
        // object yields no material, this component is passed to ComponentHelper for destruction
        // and no parameters are written.
        if (_materialAccessBase == null || _material != null)
            return;
        _materialAccessBase.InstantiateMaterial();
        _material = _materialAccessBase.Material;
        if (_material == null)
        {
            ComponentHelper.ComponentDestroyDeleteEmptyGameObject(this, true, false);
            return;
        }
        SetMaterialParameters(_compress, _speed, _invert);
    }

    private void Start()
    {
        InstantiateMaterial();
    }

    private void SetMaterialParameters(float compress, float speed, bool invert)
    {
        if (_material == null)
            return;
        // Scales compress by the spline length relative to 210: a spline of length 105 with
        // _compress 4 sends 2 to _Compress.
        float compressScaled = _splineLength / ReferenceLength * compress;
        _material.SetFloat("_Compress", compressScaled);
        _material.SetFloat("_Speed", invert ? -_speed : _speed);
    }

    public void SetActiveFlag(int bit)
    {
        // Bit n ORs in 1 << n, so SetActiveFlag(2) adds 4 to the mask; the line stays active until
        // every set bit has been cleared again.
        Active |= 1 << bit;
    }

    public void UnsetActiveFlag(int bit)
    {
        Active &= ~(1 << bit);
    }

    [ContextMenu("Get MaterialAccessBase")]
    private void DebugGetMaterialAccessBase()
    {
        if (_materialAccessBase == null)
            _materialAccessBase = new MaterialAccessBase(null, 0);
        _materialAccessBase.Renderer = GetComponent<MeshRenderer>();
    }
}
