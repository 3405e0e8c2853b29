/*
 * Holds one visibility alpha for an object, forwards every change to a list of consumer
 * components, and then raises _alphaChanged with the new value. The first change from the unset
 * state initializes all consumers before any value is applied. Destroying this component calls
 * Destroy on each consumer.
 */
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;
using UnityEngine;

namespace NordaVan.TCoreContent.TObject.Visibility
{
    public class ObjectVisibility2 : MonoBehaviour
    {
        /// <summary>
        /// float.MaxValue marks that no alpha has been set yet; the getter returns it until the
        /// first assignment.
        /// </summary>
        private float _alpha = float.MaxValue;
        [SerializeField]
        private ObjectVisibilityConsumer[] _consumer;
        [SerializeField]
        private FloatArgumentEvent _alphaChanged = new FloatArgumentEvent();

        public float Alpha
        {
            get
            {
                return _alpha;
            }
            set
            {
                if (value == _alpha)
                {
                    return;
                }

                // Initialize runs before _alpha is overwritten, so consumers receive
                // float.MaxValue as their initial value.
                if (_alpha == float.MaxValue)
                {
                    Initialize();
                }

                _alpha = value;
                ApplyAlpha(value);

                if(_alphaChanged != null)
                {
                    _alphaChanged.Invoke(value);
                }
            }
        }
        public FloatArgumentEvent AlphaChanged
        {
            get
            {
                return _alphaChanged;
            }
        }

        private void ApplyAlpha(float value)
        {
            if (_consumer == null)
            {
                return;
            }
            foreach (ObjectVisibilityConsumer consumerTmp in _consumer)
            {
                consumerTmp.HandleAlphaChanged(value);
            }
        }

        private void OnDestroy()
        {
            if (_consumer == null)
            {
                return;
            }
            foreach (ObjectVisibilityConsumer consumerTmp in _consumer)
            {
                consumerTmp.Destroy();
            }
        }

        public void Initialize()
        {
            if(_consumer == null)
            {
                return;
            }
            foreach (ObjectVisibilityConsumer consumerTmp in _consumer)
            {
                consumerTmp.Initialize(_alpha);
            }
        }

        public void Show()
        {
            Alpha = 1;
        }
        public void Hide()
        {
            Alpha = 0;
        }
        public void Toggle()
        {
            // Any value other than exactly 1 toggles to 1, including the unset value and 0.5.
            Alpha = Alpha == 1 ? 0 : 1;
        }
    }
}
