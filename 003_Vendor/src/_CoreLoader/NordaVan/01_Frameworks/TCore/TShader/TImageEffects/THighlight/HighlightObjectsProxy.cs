/*
 * Fans item changes out to several other highlight effects, so one caller can drive them all at
 * once. SetItems, AddItem and RemoveItem pass the same argument to each non-null entry, in array
 * order. Copying and moving are not supported and return null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NordaVan.TCore.TShader.TImageEffects.THighlight
{
    public class HighlightObjectsProxy : HighlightObjects
    {
        /// <summary>
        /// Null entries are skipped, and a null array makes every call do nothing.
        /// </summary>
        [SerializeField]
        private HighlightObjects[] _highlightObjects;

        public override void SetItems(ICollection<HighlightObjectsItem> items)
        {
            if (_highlightObjects != null)
            {
                foreach (HighlightObjects activeEffect in _highlightObjects)
                {
                    if (activeEffect != null)
                    {
                        activeEffect.SetItems(items);
                    }
                }
            }
        }

        public override void AddItem(HighlightObjectsItem item)
        {
            if (_highlightObjects != null)
            {
                foreach (HighlightObjects activeEffect in _highlightObjects)
                {
                    if (activeEffect != null)
                    {
                        activeEffect.AddItem(item);
                    }
                }
            }
        }

        public override void RemoveItem(HighlightObjectsItem item)
        {
            if (_highlightObjects != null)
            {
                foreach (HighlightObjects activeEffect in _highlightObjects)
                {
                    if (activeEffect != null)
                    {
                        activeEffect.RemoveItem(item);
                    }
                }
            }
        }

        /// <summary>
        /// Nothing is added to the target, and callers receive null.
        /// </summary>
        public override MonoBehaviour CopyTo(GameObject target)
        {
            return null;
        }

        public override MonoBehaviour MoveTo(GameObject target)
        {
            return null;
        }
    }
}
