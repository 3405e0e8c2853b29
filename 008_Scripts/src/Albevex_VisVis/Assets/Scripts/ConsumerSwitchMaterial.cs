/*
 * Assigns an on or off material through a MaterialAccessBase in response to consumer state events,
 * ignoring the minute arguments.
 */
using NordaVan.TCore.TObject.TMaterials;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;

public class ConsumerSwitchMaterial : MonoBehaviour
{
    [SerializeField]
    private Material _materialOn;

    [SerializeField]
    private Material _materialOff;

    [SerializeField]
    private MaterialAccessBase _materialAccess;

    public void HandleConsumerStateChanged(ConsumerState.State state, int minutesOfDay)
    {
        // Unset is handled like Off and selects _materialOff, because only On picks the on
        // material.
        SetMaterial(state == ConsumerState.State.On ? _materialOn : _materialOff);
    }
    public void HandleCosumerStateOn(int minutes)
    {
        SetMaterial(_materialOn);
    }
    public void HandleConsumerStateOff(int minutes)
    {
        SetMaterial(_materialOff);
    }

    private void SetMaterial(Material m)
    {
        if (_materialAccess == null)
        { return; }
        
        // Nothing is assigned when no material access is set.
        _materialAccess.Material = m;
    }
}
