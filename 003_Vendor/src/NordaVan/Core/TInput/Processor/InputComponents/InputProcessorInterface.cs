/*
 * Forwards the InputProcessor singleton's registration-changed events to UnityEvents that are
 * configured in the inspector, so scene objects can react when pointer, key, button, axis or
 * any-input registrations change. Start hooks the handlers onto the singleton and OnDestroy
 * removes them. If no InputProcessor instance exists when Start runs, nothing is hooked until
 * Register is called again from outside.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace NordaVan.TCore.TInput
{
    public class InputProcessorInterface : MonoBehaviour
    {
        /// <summary>
        /// These inspector-assigned targets receive the registration record unchanged from the
        /// matching InputProcessor event.
        /// </summary>
        [SerializeField]
        private PointerRegistrationArgumentEvent _pointerRegisttrationChanged;
        [SerializeField]
        private KeyRegistrationArgumentEvent _keyRegistrationChanged;
        [SerializeField]
        private ButtonRegistrationArgumentEvent _buttonRegistrationChanged;
        [SerializeField]
        private AxisRegistrationArgumentEvent _axisRegistrationChanged;
        [SerializeField]
        private AnyInputRegistrationArgumentEvent _anyRegistrationChanged;

        private void HandlePointerRegistration(PointerRegistration arg)
        {
            if (_pointerRegisttrationChanged != null)
                _pointerRegisttrationChanged.Invoke(arg);
        }

        private void HandleKeyRegistration(KeyRegistration arg)
        {
            if (_keyRegistrationChanged != null)
                _keyRegistrationChanged.Invoke(arg);
        }

        private void HandleButtonRegistration(ButtonRegistration arg)
        {
            if (_buttonRegistrationChanged != null)
                _buttonRegistrationChanged.Invoke(arg);
        }

        private void HandleAxisRegistration(AxisRegistration arg)
        {
            if (_axisRegistrationChanged != null)
                _axisRegistrationChanged.Invoke(arg);
        }

        private void HandleAnyInputRegistration(AnyInputRegistration arg)
        {
            if (_anyRegistrationChanged != null)
                _anyRegistrationChanged.Invoke(arg);
        }

        void Start()
        {
            Register();
        }

        void OnDestroy()
        {
            Unregister();
        }

        /// <summary>
        /// Returns early when the singleton is missing, so calling this before an InputProcessor
        /// exists does nothing.
        /// </summary>
        public void Register()
        {
            if (InputProcessor.Instance == null)
                return;

            // UnityEvent.AddListener does not reject duplicates, so removing the handlers first
            // keeps repeated Register calls from making each change fire twice.
            Unregister();

            InputProcessor.Instance.PointerRegistrationChanged.AddListener(HandlePointerRegistration);
            InputProcessor.Instance.KeyRegistrationChanged.AddListener(HandleKeyRegistration);
            InputProcessor.Instance.ButtonRegistrationChanged.AddListener(HandleButtonRegistration);
            InputProcessor.Instance.AxisRegistrationChanged.AddListener(HandleAxisRegistration);
            InputProcessor.Instance.AnyRegistrationChanged.AddListener(HandleAnyInputRegistration);
        }

        /// <summary>
        /// Each handler is passed as a new method-group delegate, which still compares equal to the
        /// one that was added, so RemoveListener finds it.
        /// </summary>
        public void Unregister()
        {
            if (InputProcessor.Instance == null)
                return;

            InputProcessor.Instance.PointerRegistrationChanged.RemoveListener(HandlePointerRegistration);
            InputProcessor.Instance.KeyRegistrationChanged.RemoveListener(HandleKeyRegistration);
            InputProcessor.Instance.ButtonRegistrationChanged.RemoveListener(HandleButtonRegistration);
            InputProcessor.Instance.AxisRegistrationChanged.RemoveListener(HandleAxisRegistration);
            InputProcessor.Instance.AnyRegistrationChanged.RemoveListener(HandleAnyInputRegistration);
        }
    }
}
