/*
 * Turns an update check result into two bool events, one for an app update and one for a content
 * update. Both events fire on every call, and both get false when the response is unusable.
 */
using UnityEngine;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;

namespace NordaVan.Albevex {
  public class UpdateAvailableCheck : MonoBehaviour {

    [SerializeField]
    public BoolArgumentEvent AppUpdateAvailable;

    [SerializeField]
    public BoolArgumentEvent ContentUpdateAvailable;

    public void HandleUpdateCheckDone(UpdateCheckResponse response) {
      // The response is usable only when it is non-null, its ReturnCode is zero or more and it was
      // not aborted. For example, a ReturnCode of -1 sends false to both events.
      bool validResponse = response != null && response.ReturnCode >= 0 && response.Aborted == false;
      bool newAppAvailable = validResponse ? response.NewAppAvailable : false;
      bool newContentAvailable = validResponse ? response.NewContentAvailable : false;

      if (AppUpdateAvailable != null) {
        AppUpdateAvailable.Invoke(newAppAvailable);
      }

      if (ContentUpdateAvailable != null) {
        ContentUpdateAvailable.Invoke(newContentAvailable);
      }
    }
  }
}
