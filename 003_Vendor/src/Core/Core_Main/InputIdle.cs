/*
 * Counts how long the game has gone without input and fires registered callbacks once when the
 * idle time passes each callback's threshold. Update adds the frame time every frame. Any pointer,
 * key, button or axis event reported by InputProcessor raises _onIdleReset and sets the time back
 * to zero. Every change to TimeIdle first drops callbacks queued for delayed removal, then lets
 * each callback check whether its threshold was crossed. Input is hooked only if InputProcessor
 * exists when Start runs.
 */
using System.Collections.Generic;
using UnityEngine;
using NordaVan.TCore.TUtilities.TTypes;
using NordaVan.TCore.TUtilities;

namespace NordaVan.TCore.TInput {
    public class InputIdle : SingletonMonoBehaviourNonNullableNonPersistent<InputIdle> {
        /// <summary>
        /// Pairs one threshold with one delegate. It fires only on the step where idle time crosses
        /// the threshold, so it fires again only after a reset and a new crossing.
        /// </summary>
        public class IdleCallback {
            public float _fTimeIdle = 0.0f;
            private event DelegatesBasicTypes.DelegateNoArgument _onIdle;

            public IdleCallback(float timeIdle, DelegatesBasicTypes.DelegateNoArgument callback) {
                this._fTimeIdle = timeIdle;
                this._onIdle = callback;
            }

            /// <summary>
            /// Fires when the threshold lies in (time - delta, time], using Time.deltaTime as
            /// delta. For example, threshold 5, delta 0.03 and time 5.01 give 4.98 &lt; 5 &lt;=
            /// 5.01. A threshold of 0 fires when time is set back to 0 in a frame with nonzero
            /// delta.
            /// </summary>
            public void CheckInvoke(float time, float delta) {
                if (time - delta < this._fTimeIdle && _fTimeIdle <= time) {
                    Invoke();
                }
            }

            public void Invoke() {
                if (this._onIdle != null) {
                    // The IdleCallback itself is passed as the sender, not the owning component.
                    this._onIdle(this);
                }
            }

            /// <summary>
            /// Delegates compare by equality, so the same method on the same target with the same
            /// threshold counts as a match.
            /// </summary>
            public bool Equals(float timeIdle, DelegatesBasicTypes.DelegateNoArgument callback) {
                return this._fTimeIdle == timeIdle && this._onIdle == callback;
            }
        }

        private float _fTimeIdle = 0.0f;

        public event DelegatesBasicTypes.DelegateNoArgument _onIdleReset;

        private List<IdleCallback> _idleCallbacks = new List<IdleCallback>();
        private List<IdleCallback> _idleCallbacksRemoveDelayed = new List<IdleCallback>();

        public float TimeIdle {
            get {
                return this._fTimeIdle;
            }
            // An unchanged value returns early, so a frame with zero deltaTime runs no checks and
            // no delayed removals.
            private set {
                if (value == this.TimeIdle) {
                    return;
                }

                this._fTimeIdle = value;

                // Removals queued by UnregisterCallbackDelayed are applied here, before the loop,
                // because removing from a List while the foreach below enumerates it would throw.
                if (this._idleCallbacksRemoveDelayed.Count > 0) {
                    foreach (IdleCallback idleCallbackRemoveDelayedCurrent in this._idleCallbacksRemoveDelayed) {
                        this._idleCallbacks.Remove(idleCallbackRemoveDelayedCurrent);
                    }
                    this._idleCallbacksRemoveDelayed.Clear();
                }

                foreach (IdleCallback idleCallbackCurrent in this._idleCallbacks) {
                    idleCallbackCurrent.CheckInvoke(this._fTimeIdle, Time.deltaTime);
                }
            }
        }

        private void Awake() {
            SingletonMonoBehaviourHelper.IsValidSingleton(Instance, this);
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
		/// The same handler serves all four kinds of input, so any of them resets idle time.
		/// Without an InputProcessor at Start, the timer is never reset.
		/// </summary>
		private void Register() {
			if (InputProcessor.Instance == null) {
				return;
			}
			InputProcessor.Instance.RegisterAnyPointer(HandleAnyInput, null);
			InputProcessor.Instance.RegisterAnyRegisteredKey(HandleAnyInput, null);
			InputProcessor.Instance.RegisterAnyRegisteredButton(HandleAnyInput, null);
			InputProcessor.Instance.RegisterAnyRegisteredAxis(HandleAnyInput, null);
		}

		private void Unregister() {
			if (InputProcessor.Instance == null) {
				return;
			}
			InputProcessor.Instance.UnregisterAnyPointer(HandleAnyInput);
			InputProcessor.Instance.UnregisterAnyRegisteredKey(HandleAnyInput);
			InputProcessor.Instance.UnregisterAnyRegisteredButton(HandleAnyInput);
			InputProcessor.Instance.UnregisterAnyRegisteredAxis(HandleAnyInput);
		}

		/// <summary>
		/// Listeners of _onIdleReset run before the reset, so they can still read the old TimeIdle.
		/// </summary>
		private void HandleAnyInput(object sender) {
			if (this._onIdleReset != null) {
				this._onIdleReset(this);
			}
			TimeIdle = 0.0f;
		}

		/// <summary>
		/// A second entry with the same threshold and delegate is ignored. Crossings are only
		/// detected as time advances, so checkCurrentIdle calls the delegate at once when idle time
		/// is already past the threshold, passing this InputIdle as sender.
		/// </summary>
		public void RegisterCallback(float timeIdle, DelegatesBasicTypes.DelegateNoArgument callback, bool checkCurrentIdle = false) {
            IdleCallback callbackIdleCurrent = this._idleCallbacks.Find((x) => { return x.Equals(timeIdle, callback); });
            if (callbackIdleCurrent != null) {
                return;
            }

            this._idleCallbacks.Add(new IdleCallback(timeIdle, callback));

            if (checkCurrentIdle) {
                if (this.TimeIdle > timeIdle && callback != null) {
                    callback(this);
                }
            }
        }

        public void UnregisterCallback(float timeIdle, DelegatesBasicTypes.DelegateNoArgument callback) {
            IdleCallback callbackIdleCurrent = this._idleCallbacks.Find((x) => { return x.Equals(timeIdle, callback); });
            if (callbackIdleCurrent != null) {
                this._idleCallbacks.Remove(callbackIdleCurrent);
            }
        }

        /// <summary>
        /// Use this from inside an idle callback; the entry leaves the list at the next TimeIdle
        /// change rather than during the current loop.
        /// </summary>
        public void UnregisterCallbackDelayed(float timeIdle, DelegatesBasicTypes.DelegateNoArgument callback) {
            IdleCallback callbackIdleCurrent = this._idleCallbacks.Find((x) => { return x.Equals(timeIdle, callback); });
            if (callbackIdleCurrent != null) {
                this._idleCallbacksRemoveDelayed.Add(callbackIdleCurrent);
            }
        }
    }
}
