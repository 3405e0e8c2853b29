/*
 * Base for components that react to a visibility alpha. HandleAlphaChanged optionally remaps the
 * value into _remapRange before passing it to the subclass's ApplyValue.
 */
using NordaVan.TCore.TUtilities.TTypes.TDotNetExtended;
using UnityEngine;

namespace NordaVan.TCoreContent.TObject.Visibility
{
    public abstract class ObjectVisibilityConsumer : MonoBehaviour
    {
        [SerializeField]
        private bool _remapValue = false;
        [SerializeField]
        private PairFloatFloat _remapRange = new PairFloatFloat();

        public abstract void Initialize(float value);
        public abstract void Destroy();
        protected abstract void ApplyValue(float value);

        public void HandleAlphaChanged(float value)
        {
            if(_remapValue)
            {
                value = RemapValue(value);
            }
            ApplyValue(value);
        }

        protected float RemapValue(float value)
        {
            // Mathf.Lerp clamps alpha to 0..1. With a range of 0.2 to 0.8, an alpha of 0.5 gives
            // 0.5 and an alpha of 0 gives 0.2.
            return Mathf.Lerp(_remapRange.Key, _remapRange.Value, value);
        }
    }
}
