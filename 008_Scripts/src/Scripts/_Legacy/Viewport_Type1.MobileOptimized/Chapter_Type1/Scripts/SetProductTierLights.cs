/*
 * Turns the scene's lights tagged LightMain and LightCamera on or off from two serialized
 * tri-state settings when SetLights is called, leaving a light untouched when its setting is
 * Unset.
 */
using UnityEngine;
using NordaVan.TCore.TUtilities.TTypes.TDotNetExtended;

/// <summary>
/// Sets "camera" and "main" lights in a scene to the specified value.
/// </summary>
public class SetProductTierLights : MonoBehaviour
{
    //  Methods:
    public void SetLights()
    {
        if(_setCameraLight == BoolEnum.Unset && _setMainLight == BoolEnum.Unset)
        {
            return;
        }

        // Searches once for active lights and shares the array between both tags; Array.Find
        // changes only the first light carrying each tag.
        Light[] lights = FindObjectsOfType<Light>();
        SetLight("LightMain", _setMainLight, lights);
        SetLight("LightCamera", _setCameraLight, lights);
    }

    private void SetLight(string tag, BoolEnum value, Light[] lights)
    {
        if(value == BoolEnum.Unset)
        {
            return;
        }

        Light light = System.Array.Find(lights, x => x.tag == tag);
        if(light == null)
        {
            return;
        }

        light.gameObject.SetActive(value == BoolEnum.True);
    }

    //  Members:
    [SerializeField] private BoolEnum _setMainLight;
    [SerializeField] private BoolEnum _setCameraLight;
}
