using System.Runtime.CompilerServices;
using UnityEngine;

namespace NordaVan.TCore.TInput
{
    public class InputProcessorInterface : MonoBehaviour
    {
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

        private void KeyRegistrationArgumentEvent(KeyRegistration arg)
        {
            if (_keyRegistrationChanged != null)
                _keyRegistrationChanged.Invoke(arg);
        }

        private void ButtonRegistrationArgumentEvent(ButtonRegistration arg)
        {
            if (_buttonRegistrationChanged != null)
                _buttonRegistrationChanged.Invoke(arg);
        }

        private void AxisRegistrationArgumentEvent(AxisRegistration arg)
        {
            if (_axisRegistrationChanged != null)
                _axisRegistrationChanged.Invoke(arg);
        }

        private void AnyInputRegistrationArgumentEvent(AnyInputRegistration arg)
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

        public void Register()
        {
            if (InputProcessor.Instance == null)
                return;

            Unregister();

            InputProcessor.Instance.PointerRegistrationChanged.AddListener(HandlePointerRegistration);
            InputProcessor.Instance.KeyRegistrationChanged.AddListener(KeyRegistrationArgumentEvent);
            InputProcessor.Instance.ButtonRegistrationChanged.AddListener(ButtonRegistrationArgumentEvent);
            InputProcessor.Instance.AxisRegistrationChanged.AddListener(AxisRegistrationArgumentEvent);
            InputProcessor.Instance.AnyRegistrationChanged.AddListener(AnyInputRegistrationArgumentEvent);
        }

        public void Unregister()
        {
            if (InputProcessor.Instance == null)
                return;

            InputProcessor.Instance.PointerRegistrationChanged.RemoveListener(HandlePointerRegistration);
            InputProcessor.Instance.KeyRegistrationChanged.RemoveListener(KeyRegistrationArgumentEvent);
            InputProcessor.Instance.ButtonRegistrationChanged.RemoveListener(ButtonRegistrationArgumentEvent);
            InputProcessor.Instance.AxisRegistrationChanged.RemoveListener(AxisRegistrationArgumentEvent);
            InputProcessor.Instance.AnyRegistrationChanged.RemoveListener(AnyInputRegistrationArgumentEvent);
        }
    }
}
