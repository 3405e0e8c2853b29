/*
 * Applies the camera orbit preset whose ratio is closest to the screen's width-to-height ratio.
 * The flag chooses between a full preset change and a change of its values only. A 1920x1080
 * screen gives 1.78, so with items at 1.33 and 1.78 the second wins. Equal differences keep the
 * earlier item, and an empty list passes a null preset.
 */
using System;
using NordaVan.TCore.TCamera.TCameraOrbit;
using NordaVan.TCoreContent.TCamera.TCameraOrbit;
using UnityEngine;

public class SetOrbitPresetByScreenRatio : MonoBehaviour {
    [SerializeField] private Item[] _items;
    [SerializeField] private SetCameraOrbitPresetTransitioned _transition;

    public void Set(bool onlyValuesTransitioned = false) {
        if (_transition == null) {
            return;
        }

        // The float cast keeps this from being integer division.
        float currentScreenRatio = (float)Screen.width / Screen.height;
        float smallestDifference = float.MaxValue;
        CameraOrbitPreset bestMatchPreset = null;
        foreach (Item item in _items) {
            float difference = Mathf.Abs(item.Ratio - currentScreenRatio);
            if (difference < smallestDifference) {
                smallestDifference = difference;
                bestMatchPreset = item.Preset;
            }
        }

        if (onlyValuesTransitioned) {
            _transition.SetCameraOrbitPresetValues(bestMatchPreset);
            return;
        }

        _transition.SetCameraOrbitPreset(bestMatchPreset);
    }

    [Serializable]
    private class Item {
        [SerializeField] private float _ratio;
        public float Ratio {
            get => _ratio;
            set => _ratio = value;
        }

        [SerializeField] private CameraOrbitPreset _preset;
        public CameraOrbitPreset Preset {
            get => _preset;
            set => _preset = value;
        }
    }
}
