/*
 * Shows and hides an agreement panel whose content and button labels are localisation IDs, set
 * through write-only properties. Show replaces, rather than adds to, the Accepted, Declined and
 * URLRequested handlers, then makes the panel visible. Accept and Decline hide the panel before
 * invoking their handler, while ShowURL leaves it open.
 */
namespace NordaVan.Albevex.Tracking.Eula
{
    using System;
    using NordaVan.TCore.TDebug;
    using NordaVan.TCoreContent.TUtilities.TLocalisation.TUI;
    using UnityEngine;

    public class EULADialog : MonoBehaviour
    {
        [SerializeField]
        private GameObject _panel;

        [SerializeField]
        private UILocalisedText _contentID;

        [SerializeField]
        private UILocalisedText _acceptID;

        [SerializeField]
        private UILocalisedText _declineID;

        public event Action Accepted;
        public event Action Declined;
        public event Action URLRequested;

        private bool Visible
        {
            set
            {
                // A missing panel is reported by the assertion and the visibility change is
                // skipped.
                if (DebugHelper.AssertNonNull(this._panel, "[EULADialog.Visible] Panel not set"))
                {
                    this._panel.gameObject.SetActive(value);
                }
            }
        }

        public string ContentID
        {
            set
            {
                // Labels not assigned in the inspector are skipped silently, so setting these IDs
                // never fails.
                if (this._contentID != null)
                {
                    this._contentID.ID = value;
                }
            }
        }

        public string AcceptID
        {
            set
            {
                if (this._acceptID != null)
                {
                    this._acceptID.ID = value;
                }
            }
        }

        public string DeclineID
        {
            set
            {
                if (this._declineID != null)
                {
                    this._declineID.ID = value;
                }
            }
        }

        public void Accept()
        {
            // Hiding first means the panel is already closed if the handler throws or quits.
            this.Visible = false;

            if (this.Accepted != null)
            {
                this.Accepted();
            }
        }

        public void Decline()
        {
            this.Visible = false;

            if (this.Declined != null)
            {
                this.Declined();
            }
        }

        public void ShowURL()
        {
            if (this.URLRequested != null)
            {
                this.URLRequested();
            }
        }

        public void Show(Action accepted, Action declined, Action urlRequested)
        {
            // Plain assignment drops the handlers from any earlier Show call, so repeated Show
            // calls do not stack callbacks.
            this.Accepted = accepted;
            this.Declined = declined;
            this.URLRequested = urlRequested;

            this.Visible = true;
        }
    }
}
