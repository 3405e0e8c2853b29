/*
 * Inspector component whose items each bind one key and key state to a UnityEvent taking
 * KeyEventArgs. An item registers its HandleKey with InputProcessor, and HandleKey then re-raises
 * the key event to whatever listeners were set up in the inspector.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace NordaVan.TCore.TInput
{
    public class InputProcessorKeyUnityEvents : InputProcessorUnityEvents<InputProcessorKeyUnityEvents.InputProcessorKeyUnityEventsItem>
    {
        [Serializable]
        public class InputProcessorKeyUnityEventsItem : InputProcessorUnityEventsItem
        {
            [SerializeField]
            private EKeyState _keyState = EKeyState.KeyStateUp;
            [SerializeField]
            private KeyCode _keyCode;
            [SerializeField]
            private KeyEventArgsEvent _keyEvent;

#region InputProcessorKeyEventItem Impl.

            public override void Register()
            {
                // Unregistering first keeps a second Register from adding the same handler twice.
                Unregister();

                if (InputProcessor.Instance == null)
                    return;

                // Only persistent (inspector-assigned) listeners are counted, so an event that has
                // only runtime AddListener listeners is never registered.
                if (_keyEvent != null && _keyEvent.GetPersistentEventCount() > 0)
                    InputProcessor.Instance.RegisterKey(_keyState, _keyCode, HandleKey, _sComment);
            }

            public override void Unregister()
            {
                if (InputProcessor.Instance == null)
                    return;

                // Removal uses the current _keyState and _keyCode. If those change after Register,
                // this call targets a different key than the one that was registered.
                InputProcessor.Instance.UnregisterKey(_keyState, _keyCode, HandleKey);
            }

#endregion

            private void HandleKey(object sender, KeyEventArgs e)
            {
                if (_keyEvent != null)
                    _keyEvent.Invoke(e);
            }
        }

        [Serializable]
        public class KeyEventArgsEvent : UnityEvent<KeyEventArgs> { }
    }
}
