/*
 * Holds the battery-configurator resource, looked up from ResourceManager by the ID that
 * ResourceObjectHelper supplies. The lookup runs in Start and again on any read of Resource while
 * the field is null, so a missing ResourceManager only delays it.
 */
using UnityEngine;

public class ChapterBatteryConfigurator : MonoBehaviour {
    private ROBatteryConfigurator _resource;
    public ROBatteryConfigurator Resource {
        get {
            if (_resource == null) {
                GetResource();
            }

            return _resource;
        }

    }

    void Start() {
        if (_resource == null) {
            GetResource();
        }
    }

    private void GetResource() {
        if (ResourceManager.Instance == null) {
            return;
        }

        ResourceSourceDefinition definition = ResourceObjectHelper.GetResourceDefinitionBatteryConfigurator();
        _resource = ResourceManager.Instance.GetSource<ROBatteryConfigurator>(definition.ID);
    }
}
