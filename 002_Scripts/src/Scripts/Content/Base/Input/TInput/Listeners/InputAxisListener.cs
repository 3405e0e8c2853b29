/*
 * Watches the shared InputProcessor for pointer events and raises UnityEvents when the kind of
 * input in use changes between mouse, touch, key and axis. Start registers handlers for the down,
 * press and up events chosen in the mode flags. It then fires the initial source if no source has
 * been recorded yet. All three handlers funnel into Invoke, which ignores a repeat of the last
 * source, and OnDestroy unregisters everything.
 */
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TInput;
using NordaVan.TCore.TUtilities;
using UnityEngine;
using UnityEngine.Events;

namespace NordaVan.TCoreContent.TInput
{
    public class InputSourceListener : MonoBehaviour
    {
        [System.Serializable]
        public class EPointerSourceEvent : UnityEvent<EPointerSource> { }

        /// <summary>
        /// Bit values so modes can combine in the flags field; for example, 5 listens to both down
        /// and up.
        /// </summary>
        private enum EInputSourceListenerMode
        {
            PointerDown = 1,
            PointerPress = 2,
            PointerUp = 4
        }

#pragma warning disable 0649
        [SerializeField] private EPointerSource _sourceInitial;
        [SerializeField, EnumFlags] private EInputSourceListenerMode _mode = EInputSourceListenerMode.PointerDown;
        [SerializeField] private EPointerSourceEvent _onPointerChanged;
        [SerializeField] private UnityEvent _onPointerMouse;
        [SerializeField] private UnityEvent _onPointerTouch;
        [SerializeField] private UnityEvent _onPointerKey;
        [SerializeField] private UnityEvent _onPointerAxis;
#pragma warning restore 0649

        /// <summary>
        /// -1 is the marker for no source seen yet, which Start checks before firing the initial
        /// source.
        /// </summary>
        private EPointerSource _sourceLast = (EPointerSource)(-1);

        #region Unity

        private void Start()
        {
            Register();

            // Fires the configured initial source only while no real source has been recorded.
            if (_sourceLast == (EPointerSource)(-1))
                Invoke(_sourceInitial);

            //no need to update this component
            this.enabled = false;
        }
        private void OnDestroy()
        {
            Unregister();
        }

        #endregion
        #region Register/Unregister

        private void Register()
        {
            // Calls Unregister first so registration always starts from a cleared state.
            Unregister();

            // Without a processor instance nothing is registered, and only the initial source is
            // ever fired.
            if (SingletonMonoBehaviourNonNullablePersistent<InputProcessor>.Instance != null)
            {
                if ((_mode & EInputSourceListenerMode.PointerDown) != 0)
                    SingletonMonoBehaviourNonNullablePersistent<InputProcessor>.Instance.RegisterPointerDown(new PointerDownEvent(HandlePointerDown));
                if ((_mode & EInputSourceListenerMode.PointerUp) != 0)
                    SingletonMonoBehaviourNonNullablePersistent<InputProcessor>.Instance.RegisterPointerUp(new PointerUpEvent(HandlePointerUp));
                if ((_mode & EInputSourceListenerMode.PointerPress) != 0)
                    SingletonMonoBehaviourNonNullablePersistent<InputProcessor>.Instance.RegisterPointerHold(new PointerHoldEvent(HandlePointerPress));
            }
        }
        private void Unregister()
        {
            if (SingletonMonoBehaviourNonNullablePersistent<InputProcessor>.Instance != null)
            {
                // All three handlers are removed whatever the mode; C# delegates built from the
                // same method and target compare equal, so these fresh wrappers can match the
                // registered ones.
                SingletonMonoBehaviourNonNullablePersistent<InputProcessor>.Instance.UnregisterPointerDown(new PointerDownEvent(HandlePointerDown));
                SingletonMonoBehaviourNonNullablePersistent<InputProcessor>.Instance.UnregisterPointerUp(new PointerUpEvent(HandlePointerUp));
                SingletonMonoBehaviourNonNullablePersistent<InputProcessor>.Instance.UnregisterPointerHold(new PointerHoldEvent(HandlePointerPress));
            }
        }

        #endregion
        #region Functions

        private void HandlePointerDown(object sender, PointerDownEventArgs e)
        {
            Invoke(e.Source);
        }
        private void HandlePointerUp(object sender, PointerUpEventArgs e)
        {
            Invoke(e.Source);
        }
        private void HandlePointerPress(object sender, PointerHoldEventArgs e)
        {
            Invoke(e.Source);
        }

        /// <summary>
        /// A repeat of the last source returns early, so the events fire only on a change: the
        /// sequence mouse, mouse, touch raises them twice.
        /// </summary>
        private void Invoke(EPointerSource source)
        {
            if (source == _sourceLast)
                return;

            _sourceLast = source;

            //specific switching
            if (_onPointerChanged != null)
                _onPointerChanged.Invoke(source);

            // The general change event fires first, then the one matching the source; a source
            // outside the four cases fires only the general event.
            switch (source)
            {
                case EPointerSource.PointerSourceMouse:
                {
                    if (_onPointerMouse != null)
                        _onPointerMouse.Invoke();
                }
                break;
                case EPointerSource.PointerSourceTouch:
                {
                    if (_onPointerTouch != null)
                        _onPointerTouch.Invoke();
                }
                break;
                case EPointerSource.PointerSourceKey:
                {
                    if (_onPointerKey != null)
                        _onPointerKey.Invoke();
                }
                break;
                case EPointerSource.PointerSourceAxis:
                {
                    if (_onPointerAxis != null)
                        _onPointerAxis.Invoke();
                }
                break;
            }
        }

        #endregion
    }
}
