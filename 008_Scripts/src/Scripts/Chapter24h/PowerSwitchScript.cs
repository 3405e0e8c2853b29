/*
 * Turns the scroll animation of each cable on or off from switch and value inputs. The bool
 * methods pass their flag straight through, and the float methods compare the value against a
 * threshold. All of them end in UpdateCables, which sets the component's Active to True or False.
 */
using UnityEngine;

public class PowerSwitchScript : MonoBehaviour
{
    [SerializeField]
    private Machine_Animation_ScrollUVs _cableTV;
    [SerializeField]
    private Machine_Animation_ScrollUVs _cableOven;
    [SerializeField]
    private Machine_Animation_ScrollUVs _cableComputer;
    [SerializeField]
    private Machine_Animation_ScrollUVs _cableAusKeller;
    [SerializeField]
    private Machine_Animation_ScrollUVs _cableFromPanel;
    [SerializeField]
    private Machine_Animation_ScrollUVs _cableToPump;
    [SerializeField]
    private Machine_Animation_ScrollUVs _cableToBattery;
    [SerializeField]
    private Machine_Animation_ScrollUVs _cableFromBattery;
    [SerializeField]
    private Machine_Animation_ScrollUVs _cableWechsel2SK;

    public void SwitchCableTV(bool on)
    {
        UpdateCables(_cableTV, on);
    }

    public void SwitchOven(bool on)
    {
        UpdateCables(_cableOven, on);
    }

    public void SwitchComputer(bool on)
    {
        UpdateCables(_cableComputer, on);
    }

    public void CheckCableAusKeller(float f)
    {
        UpdateCables(_cableAusKeller, f > 0);
    }

    /// <summary>
    /// A positive value turns on the panel, to-battery and _cableWechsel2SK cables and turns off
    /// _cableFromBattery; zero or below reverses all four, so here the from-battery cable is never
    /// on together with the other three.
    /// </summary>
    public void CheckCableFromPanel(float f)
    {
        UpdateCables(_cableFromPanel, f > 0);
        UpdateCables(_cableToBattery, f > 0);
        UpdateCables(_cableWechsel2SK, f > 0);
        UpdateCables(_cableFromBattery, f <= 0);
    }

    public void CheckCableToPump(float f)
    {
        // The threshold here is 1, not 0: a value of 1 leaves the pump cable off, while 1.5 turns
        // it on.
        UpdateCables(_cableToPump, f > 1);
    }

    private void UpdateCables(Machine_Animation_ScrollUVs component, bool on)
    {
        // Unassigned cable slots are skipped.
        if (component == null)
            return;
        component.Active = on
            ? NordaVan.TCore.TUtilities.TTypes.TDotNetExtended.BoolEnum.True
            : NordaVan.TCore.TUtilities.TTypes.TDotNetExtended.BoolEnum.False;
    }
}
