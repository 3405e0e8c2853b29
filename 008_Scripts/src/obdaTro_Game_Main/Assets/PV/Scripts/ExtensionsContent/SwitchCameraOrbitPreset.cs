/*
 * Checks newPreset each frame and applies presets[newPreset] to the orbit camera whenever it
 * changes. Start records the initial index, so only later changes, such as inspector edits,
 * trigger a switch.
 */
using NordaVan.TCore.TCamera.TCameraOrbit;
using UnityEngine;

public class SwitchCameraOrbitPreset : MonoBehaviour {
    [SerializeField] private CameraOrbit cam;
    [SerializeField] private CameraOrbitPreset[] presets;
    [SerializeField] private int newPreset;
    private int previousPreset;

    // Use this for initialization
    void Start() {
        previousPreset = newPreset;
    }

    // Update is called once per frame
    void Update() {
        if (newPreset != previousPreset) {
            SetPreset(newPreset);
            previousPreset = newPreset;
        }
    }

    public void SetPreset(int id) {
        cam.SetOrbitPreset(presets[id]);
    }
}
