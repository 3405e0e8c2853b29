/*
 * Sizes an image to fill its parent's width at the sprite's aspect ratio, capped by an optional
 * maximum height, and reports the resulting height to the layout system through a LayoutElement.
 * Sizing runs as a coroutine that restarts whenever the sprite changes or the object is enabled.
 */
using System.Collections;
using NordaVan.CoreOne4All.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace NordaVan.CoreOne4All.GUI
{
    public class UIImageItem : MonoBehaviour
    {
        [SerializeField] Image         _image         = null;
        [SerializeField] LayoutElement _layoutElement = null;
        /// <summary>
        /// Zero or below disables the height cap.
        /// </summary>
        [SerializeField] float         _maxHeight     = -1;

        Coroutine _coroutine = null;

        public Sprite Sprite
        {
            get { return _image != null ? _image.sprite : null; }
            set
            {
                if (_image == null || _image.sprite == value)
                {
                    return;
                }

                _image.sprite = value;
                AdjustSize();
            }
        }

        public UILocalisedID UILocalisedID
        {
            get { return GetComponent<UILocalisedID>(); }
        }

        void OnEnable()
        {
            AdjustSize();
        }

        void AdjustSize()
        {
            if (_coroutine != null)
            {
                StopCoroutine(_coroutine);
            }
            // Coroutines cannot start on an inactive object; OnEnable repeats the sizing once it
            // becomes active.
            if (gameObject.activeInHierarchy)
            {
                _coroutine = StartCoroutine(AdjustSize(_image, _layoutElement));
            }
        }

        IEnumerator AdjustSize(Image image, LayoutElement layoutElement)
        {
            if (image == null || image.sprite == null || layoutElement == null)
            {
                if (layoutElement != null)
                {
                    // Placeholder height used when the image or sprite is missing.
                    layoutElement.preferredHeight = 32;
                }
                yield break;
            }

            RectTransform rectTransformParent = image.transform.parent.GetComponent<RectTransform>();
            if (rectTransformParent == null)
            {
                yield break;
            }

            // Waits one frame so the parent's rect width reflects the current layout.
            yield return null; // Wait for layout updates

            float width  = rectTransformParent.rect.width;
            float height = image.sprite.rect.width == 0 ? 0 : width * image.sprite.rect.height / image.sprite.rect.width;

            Vector2 newSize = new Vector2(width, height);

            // Example: a parent width of 400 and a 200x100 sprite give 400x200. With a cap of 150,
            // the width shrinks to 150*200/100 = 300, giving 300x150.
            if (_maxHeight > 0 && height > _maxHeight)
            {
                width      = image.sprite.rect.height == 0 ? 0 : _maxHeight * image.sprite.rect.width / image.sprite.rect.height;
                newSize    = new Vector2(width, _maxHeight);
            }

            image.rectTransform.sizeDelta      = newSize;
            image.preserveAspect               = true;
            layoutElement.preferredHeight      = newSize.y;
            _coroutine                         = null;
        }
    }
}
