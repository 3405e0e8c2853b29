/*
 * Consumer that sets a GameObject active when the alpha, possibly remapped, reaches
 * _activeThreshold, and inactive below it; initialization and destruction do nothing.
 */
using UnityEngine;

namespace NordaVan.TCoreContent.TObject.Visibility
{
    public class ObjectVisibilityConsumerGameObjectActive : ObjectVisibilityConsumer
    {
        [SerializeField]
        private GameObject _gameObject;
        [SerializeField, Range(0.001f, 1)]
        private float _activeThreshold = 1;

        public override void Destroy()
        {
        }

        public override void Initialize(float value)
        {
        }

        protected override void ApplyValue(float value)
        {
            if(_gameObject == null)
            {
                return;
            }
            // With the default threshold of 1, only a fully visible alpha activates the object; an
            // alpha of 0.99 deactivates it.
            _gameObject.SetActive(value >= _activeThreshold);
        }
    }
}
