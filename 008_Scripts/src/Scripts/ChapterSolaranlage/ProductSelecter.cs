/*
 * Maps the configured ProductAction to an EProductType, asks SceneStackInterface to load that
 * product scene, and then invokes _activated.
 */
using UnityEngine;
using UnityEngine.Events;

public class ProductSelecter : MonoBehaviour
{
    public enum ProductAction
    {
        Module,
        Battery,
        EM,
        Carport,
        Waermepumpe,
        Company,
    }

    [SerializeField]
    private ProductAction _action;

    [SerializeField]
    private UnityEvent _activated;

    /// <summary>
    /// Read-only, so the action is set only through the serialized field.
    /// </summary>
    public ProductAction Action
    {
        get { return _action; }
    }

    public void Activate()
    {
        // The mapping does not follow the names one to one: Battery loads BatteryMain, EM loads
        // EnergyManager and Waermepumpe loads Heat.
        switch (_action)
        {
            case ProductAction.Module:
                OpenProductScene(EProductType.Module);
                break;
            case ProductAction.Battery:
                OpenProductScene(EProductType.BatteryMain);
                break;
            case ProductAction.EM:
                OpenProductScene(EProductType.EnergyManager);
                break;
            case ProductAction.Carport:
                OpenProductScene(EProductType.Carport);
                break;
            case ProductAction.Waermepumpe:
                OpenProductScene(EProductType.Heat);
                break;
            case ProductAction.Company:
                OpenProductScene(EProductType.Company);
                break;
        }

        // Fires even when the action matched no case and no scene was requested.
        if (_activated != null)
            _activated.Invoke();
    }

    private void OpenProductScene(EProductType type)
    {
        SceneStackInterface.LoadProductStatic(type);
    }
}
