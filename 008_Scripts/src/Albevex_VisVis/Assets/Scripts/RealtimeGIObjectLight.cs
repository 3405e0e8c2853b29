/*
 * Cycles an object's emission color through a list on each Next call and refreshes realtime GI.
 */
using NordaVan.TCore.TObject.TMaterials;
using UnityEngine;

public class RealtimeGIObjectLight : MonoBehaviour
{
    [SerializeField]
    private MaterialAccessBase _materialAccess;

    [SerializeField, ColorUsage(true, true)]
    private Color[] _colors;

    private int _index = int.MaxValue;

    public void Next()
    {
        // int.MaxValue marks the first call: the material is instantiated once, and the index is
        // set so that the first color used is at index 0.
        if (_index == int.MaxValue)
        {
            _materialAccess.InstantiateMaterial();
            _index = -1;
        }

        _index = (_index + 1) % _colors.Length;
        var c = _colors[_index];

        _materialAccess.Material.SetColor("_EmissionColor", c);
        _materialAccess.Renderer.UpdateGIMaterials();
    }
}
