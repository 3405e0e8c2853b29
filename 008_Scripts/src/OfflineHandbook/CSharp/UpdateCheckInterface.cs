/*
 * Exposes the UpdateCheck singleton to the Unity inspector. It forwards UpdateCheck's C# events to
 * serialized UnityEvents and offers Check, Cancel and write-only URL, HttpAuth and Active setters
 * that pass through to the singleton. Initialize subscribes the handlers and replays the
 * singleton's current state, so a component created during or after a check still shows the right
 * status. OnDestroy cancels any running check and unsubscribes.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using NordaVan.TCore.TFileIO;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TTypes.TDotNetExtended;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;


namespace NordaVan.Albevex
{
    /// <summary>
    /// A concrete serializable subclass, so the inspector can show and store an event that takes an
    /// UpdateCheckResponse.
    /// </summary>
    [Serializable]
    public class UpdateCheckResponseArgumentEvent : UnityEvent<UpdateCheckResponse> {}

    public class UpdateCheckInterface : MonoBehaviour
    {
        /*
         * events
         */

        [SerializeField]
        private bool _initializeOnAwake = true;

        [SerializeField, ReorderableEvent]
        public UpdateCheckResponseArgumentEvent UpdateCheckInit = new UpdateCheckResponseArgumentEvent();

        [SerializeField, ReorderableEvent]
        public UpdateCheckResponseArgumentEvent UpdateCheckDone = new UpdateCheckResponseArgumentEvent();

        [SerializeField, ReorderableEvent]
        public UnityEvent UpdateCheckRejected = new UnityEvent();

        [SerializeField, ReorderableEvent]
        public BoolArgumentEvent ActiveChanged = new BoolArgumentEvent();

        /*
         * fields
         */

        [SerializeField]
        private URIBuilder _updateURI;

        /// <summary>
        /// The serialized credentials reach UpdateCheck only when ApplyHttpAuth is called; the same
        /// holds for _updateURI and ApplyURI.
        /// </summary>
        [SerializeField]
        private PairStringString _httpAuth;

        /*
         * properties
         */

        public string URL
        {
            // These setters do nothing when UpdateCheck.Instance is null.
            set
            {
                if (UpdateCheck.Instance != null)
                {
                    UpdateCheck.Instance.URL = value;
                }
            }
        }

        public PairStringString HttpAuth
        {
            set
            {
                if (UpdateCheck.Instance != null)
                {
                    UpdateCheck.Instance.HttpAuth = value;
                }
            }
        }

        public bool Active
        {
            set
            {
                if (UpdateCheck.Instance != null)
                {
                    UpdateCheck.Instance.Active = value;
                }
            }
        }

        /*
         * methods: MonoBehaviour
         */

        private void Awake()
        {
            if (_initializeOnAwake)
            {
                this.Initialize();
            }
        }

        private void OnDestroy()
        {
            // Cancel acts on the shared singleton, so destroying this component also stops a check
            // that other listeners may be waiting on.
            this.Cancel();

            UpdateCheck uc = UpdateCheck.InstanceQuery;
            if (uc == null)
            {
                return;
            }
            // Unsubscribing leaves the singleton holding no delegates that point at a destroyed
            // component.
            uc.UpdateCheckInit -= this.HandleUpdateCheckInit;
            uc.UpdateCheckDone -= this.HandleUpdateCheckDone;
            uc.UpdateCheckRejected -= this.HandleUpdateRejected;
            uc.ActiveChanged -= this.HandleActiveChanged;
        }

        /*
         * methods
         */

        public void Initialize()
        {
            // Awake calls this unless _initializeOnAwake is false; each call adds another set of
            // handlers to the singleton.
            UpdateCheck uc = UpdateCheck.Instance;
            if (uc == null)
            {
                return;
            }

            uc.UpdateCheckInit += this.HandleUpdateCheckInit;
            uc.UpdateCheckDone += this.HandleUpdateCheckDone;
            uc.UpdateCheckRejected += this.HandleUpdateRejected;
            uc.ActiveChanged += this.HandleActiveChanged;

            // A running check replays UpdateCheckInit with ActiveResponse; otherwise
            // UpdateCheckDone fires with LastResponse, which is null if no check has completed.
            if (uc.ActiveResponse != null)
            {
                this.HandleUpdateCheckInit(uc.ActiveResponse);
            }
            else
            {
                this.HandleUpdateCheckDone(uc.LastResponse);
            }

            // Replays Active as well, which reads false if it was never assigned.
            this.HandleActiveChanged(uc.Active);
        }

        public void Check(bool force)
        {
            if (UpdateCheck.Instance == null)
            {
                return;
            }
            UpdateCheck.Instance.Check(force);
        }

        public void Cancel()
        {
            if (UpdateCheck.Instance == null)
            {
                return;
            }
            UpdateCheck.Instance.Cancel();
        }

        public void ApplyURI()
        {
            // Sets only the pinned URL; the singleton's URLs list is left as it is.
            this.URL = _updateURI.URI;
        }

        public void ApplyHttpAuth()
        {
            // Passes a copy, so later edits of the serialized pair do not change the object
            // UpdateCheck holds; a null pair sets the credentials to null.
            this.HttpAuth = _httpAuth == null ? null : new PairStringString() { Key = _httpAuth.Key, Value = _httpAuth.Value };
        }

        /*
         * methods: UpdateCheck handling
         */

        public void HandleUpdateCheckInit(UpdateCheckResponse response)
        {
            if (this.UpdateCheckInit != null)
            {
                this.UpdateCheckInit.Invoke(response);
            }
        }

        public void HandleUpdateCheckDone(UpdateCheckResponse response)
        {
            if (this.UpdateCheckDone != null)
            {
                this.UpdateCheckDone.Invoke(response);
            }
        }

        public void HandleActiveChanged(bool value)
        {
            if (this.ActiveChanged != null)
            {
                this.ActiveChanged.Invoke(value);
            }
        }

        public void HandleUpdateRejected()
        {
            if (this.UpdateCheckRejected != null)
            {
                this.UpdateCheckRejected.Invoke();
            }
        }
    }
}
