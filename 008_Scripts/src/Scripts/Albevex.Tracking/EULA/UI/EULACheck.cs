/*
 * On Start, checks the agreement version required by the loaded ChapterMainResources against
 * EULAAcceptance. When that version is not accepted and AppTrackingTransparency is unavailable, it
 * shows the EULADialog with accept, quit and open-URL callbacks.
 */
namespace NordaVan.Albevex.Tracking.Eula
{
    using NordaVan.TCore.TDebug;
    using NordaVan.TCore.TUtilities;
    using UnityEngine;

    public class EULACheck : MonoBehaviour
    {
        [SerializeField]
        private EULADialog _eulaDialog;

        private void Start()
        {
            this.Verify();
        }

        public void Verify()
        {
            var resources = GameObject.FindObjectOfType<ChapterMainResources>();

            // Stops after the assertion's log if the resources object, or its loaded resource
            // below, is missing.
            if (!DebugHelper.AssertNonNull(resources, "[EULACheck.Verify] ChapterMainResources not found"))
            {
                return;
            }

            var resource = resources.Resource;

            if (!DebugHelper.AssertNonNull(resource, "[EULACheck.Verify] ChapterMainResources not loaded"))
            {
                return;
            }

            // Verify runs first and updates IsAccepted either way. Accepting stores
            // resource.EulaVersion; declining quits the application.
            if (!EULAAcceptance.Instance.Verify(resource.EulaVersion) && !AppTrackingTransparency.IsAvailable)
            {
                this._eulaDialog.AcceptID = "EULA_DIALOG_ACCEPT";
                this._eulaDialog.DeclineID = "EULA_DIALOG_DECLINE";
                this._eulaDialog.ContentID = "EULA_DIALOG_CONTENT";
                this._eulaDialog.Show(
                    () => { EULAAcceptance.Instance.Accept(resource.EulaVersion); },
                    () => { Application.Quit(); },
                    () => { OpenURLHelper.OpenURLLocalisedID(resource.EulaUrl); });
            }
        }
    }
}
