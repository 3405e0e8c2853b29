/*
 * Generic MonoBehaviour that owns an inspector-filled array of items and drives their registration
 * with InputProcessor over the object's lifetime. Start registers every item unless
 * _bRegisterOnStart is off, and OnDestroy always unregisters them.
 */
using UnityEngine;

namespace NordaVan.TCore.TInput
{
    public class InputProcessorUnityEvents<T> : MonoBehaviour where T : InputProcessorUnityEventsItem
    {
        [SerializeField]
        private bool _bRegisterOnStart = true;
        [SerializeField]
        private T[] _items;

        void Start()
        {
            // With the flag off, nothing in this class calls Register, because the method is
            // private.
            if (_bRegisterOnStart)
                Register();
        }

        private void OnDestroy()
        {
            Unregister();
        }

        private void Register()
        {
            // Each item is unregistered before any is registered again, so no handler is left
            // registered twice.
            Unregister();

            // A null array means there is nothing to register or unregister.
            if (_items == null)
                return;

            foreach(var item in _items)
            {
                item.Register();
            }
        }

        private void Unregister()
        {
            if (_items == null)
                return;

            foreach (var item in _items)
            {
                item.Unregister();
            }
        }
    }
}
