/*
 * Finds the scene's UpdateAvailableCheck and passes it a null response, which fires both of its
 * events with false. If none is found, nothing happens.
 */
using UnityEngine;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;

namespace NordaVan.Albevex {
  public class UpdateAvailableCheckInterface : MonoBehaviour {
    public void HandleUpdateCheckDoneNoUpdate() {
      UpdateAvailableCheck instance = FindObjectOfType<UpdateAvailableCheck>();
      if (instance != null) {
        instance.HandleUpdateCheckDone(null);
      }
    }
  }
}
