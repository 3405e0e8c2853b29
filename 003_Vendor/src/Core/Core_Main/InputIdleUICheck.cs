/*
 * Tracks idle time the same way as InputIdle, reusing its IdleCallback for threshold crossings and
 * delayed removal. Pointer events reset the timer only when the pointer is inside the window and
 * UIRaycaster does not report it over a blockable element. Keys, buttons and axes from
 * InputProcessor reset it unconditionally. Update advances TimeIdle each frame, and each change
 * runs the queued removals, then the crossing check for every callback.
 */
using System.Collections.Generic;
using UnityEngine;
using NordaVan.TCore.TUI;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TTypes;

namespace NordaVan.TCore.TInput {
    public class InputIdleUICheck : SingletonMonoBehaviourNonNullableNonPersistent<InputIdleUICheck> {
        private float _fTimeIdle = 0.0f;
        public event DelegatesBasicTypes.DelegateNoArgument _onIdleReset;
        private List<InputIdle.IdleCallback> _idleCallbacks = new List<InputIdle.IdleCallback>();
        private List<InputIdle.IdleCallback> _idleCallbacksRemoveDelayed = new List<InputIdle.IdleCallback>();
        /// <summary>
        /// The setter follows the same rules as in InputIdle: an equal value does nothing, and
        /// queued removals apply before the loop.
        /// </summary>
        public float TimeIdle {
            get {
                return this._fTimeIdle;
            }
            private set {
                if (value == this.TimeIdle) {
                    return;
                }

                this._fTimeIdle = value;

                if (this._idleCallbacksRemoveDelayed.Count > 0) {
                    foreach (InputIdle.IdleCallback idleCallbackRemoveDelayedCurrent in this._idleCallbacksRemoveDelayed) {
                        this._idleCallbacks.Remove(idleCallbackRemoveDelayedCurrent);
                    }
                    this._idleCallbacksRemoveDelayed.Clear();
                }

                foreach (InputIdle.IdleCallback idleCallbackCurrent in this._idleCallbacks) {
                    idleCallbackCurrent.CheckInvoke(this._fTimeIdle, Time.deltaTime);
                }
            }
        }

        private void Start() {
            Register();
        }

        private void OnDestroy() {
            Unregister();
        }

        private void Update() {
            TimeIdle += Time.deltaTime;
        }

        /// <summary>
        /// Pointer events go through HandleAnyPointerInput for the position filter, while the other
        /// three go straight to the reset.
        /// </summary>
        private void Register() {
            if (InputProcessor.Instance == null) {
                return;
            }
            InputProcessor.Instance.RegisterAnyPointer(HandleAnyPointerInput, null);
            InputProcessor.Instance.RegisterAnyRegisteredKey(HandleAnyInput, null);
            InputProcessor.Instance.RegisterAnyRegisteredButton(HandleAnyInput, null);
            InputProcessor.Instance.RegisterAnyRegisteredAxis(HandleAnyInput, null);
        }

        private void Unregister() {
            if (InputProcessor.Instance == null) {
                return;
            }
            InputProcessor.Instance.UnregisterAnyPointer(HandleAnyPointerInput);
            InputProcessor.Instance.UnregisterAnyRegisteredKey(HandleAnyInput);
            InputProcessor.Instance.UnregisterAnyRegisteredButton(HandleAnyInput);
            InputProcessor.Instance.UnregisterAnyRegisteredAxis(HandleAnyInput);
        }

        /// <summary>
        /// Uses touch 0 when any touch exists, otherwise the mouse position. Input outside the
        /// window or over a blockable element is ignored, so clicks on such UI keep the idle time
        /// running. Without a UIRaycaster, only the window check applies.
        /// </summary>
        private void HandleAnyPointerInput(object sender) {
            Vector2 posScreen = InputHelper.GetPointerPosition(InputHelper.IsTouch() ? EPointerSource.PointerSourceTouch : EPointerSource.PointerSourceMouse);
            if (!InputHelper.PointerInWindow(posScreen) ||
                SingletonCSharp<UIRaycaster>.Instance != null && SingletonCSharp<UIRaycaster>.Instance.PointerOverBlockable(posScreen)) {
                return;
            }

            HandleAnyInput(sender);
        }

        /// <summary>
        /// _onIdleReset listeners run before TimeIdle goes to 0.
        /// </summary>
        private void HandleAnyInput(object sender) {
            if (this._onIdleReset != null) {
                this._onIdleReset(this);
            }
            TimeIdle = 0.0f;
        }

        /// <summary>
        /// Ignores a second registration with the same threshold and delegate. With
        /// checkCurrentIdle, a threshold already passed fires at once with this component as
        /// sender, since the setter only fires on a crossing.
        /// </summary>
        public void RegsiterCallback(float timeIdle, DelegatesBasicTypes.DelegateNoArgument callback, bool checkCurrentIdle = false) {
            InputIdle.IdleCallback callbackIdleCurrent = this._idleCallbacks.Find((x) => { return x.Equals(timeIdle, callback); });
            if (callbackIdleCurrent != null) {
                return;
            }

            this._idleCallbacks.Add(new InputIdle.IdleCallback(timeIdle, callback));

            if (checkCurrentIdle) {
                if (this.TimeIdle > timeIdle && callback != null) {
                    callback(this);
                }
            }
        }

        /// <summary>
        /// Removes the entry directly. Calling this from inside a callback while the setter loops
        /// over the list would throw, so use UnregisterCallbackDelayed there.
        /// </summary>
        public void UnregsiterCallback(float timeIdle, DelegatesBasicTypes.DelegateNoArgument callback) {
            InputIdle.IdleCallback callbackIdleCurrent = this._idleCallbacks.Find((x) => { return x.Equals(timeIdle, callback); });
            if (callbackIdleCurrent != null) {
                this._idleCallbacks.Remove(callbackIdleCurrent);
            }
        }

        /// <summary>
        /// Queues the entry, which leaves the list at the next TimeIdle change.
        /// </summary>
        public void UnregisterCallbackDelayed(float timeIdle, DelegatesBasicTypes.DelegateNoArgument callback) {
            InputIdle.IdleCallback callbackIdleCurrent = this._idleCallbacks.Find((x) => { return x.Equals(timeIdle, callback); });
            if (callbackIdleCurrent != null) {
                this._idleCallbacksRemoveDelayed.Add(callbackIdleCurrent);
            }
        }
    }
}
