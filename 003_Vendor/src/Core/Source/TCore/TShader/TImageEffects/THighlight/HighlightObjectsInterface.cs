/*
 * Forwards add, set, remove and clear requests to one HighlightObjects component, wrapping a
 * single GameObject in a one-element item array or a whole hierarchy through
 * HighlightObjectsItem.GetItemsForHierachy. Every method reads the HighlightObjects accessor,
 * which falls back to finding the target by its ID, and returns without effect when no target is
 * found or the GameObject argument is null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NordaVan.TCore.TShader.TImageEffects.THighlight
{
    public class HighlightObjectsInterface : MonoBehaviour
    {
        #region --Fields--
#pragma warning disable 0414

        [SerializeField] private HighlightObjects   _script     = null;
        /// <summary>
        /// Read only while _script is null; a null or empty ID turns the lookup off.
        /// </summary>
        [SerializeField] private string             _scriptID   = null;
        /// <summary>
        /// Defaults to int.MaxValue (bits 0 to 30 set) and is applied only by AddItem, SetItem and
        /// RemoveItem, not by the hierarchy or collection methods.
        /// </summary>
        private int                                 _materialIndexMask = int.MaxValue;

#pragma warning restore 0414
        #endregion

        
        #region --Accessors--
        public HighlightObjects HighlightObjects
        {
            get 
            {
                // A found component is cached in _script, but when nothing matches nothing is
                // cached, so each later method call scans the scene again.
                if (_script == null && !String.IsNullOrEmpty(_scriptID))
                {
                    // FindObjectsOfType skips components on inactive GameObjects, and when several
                    // share the ID the first match in the returned array wins.
                    var array = FindObjectsOfType<HighlightObjects>();
                    _script = Array.Find(array, x => x.ID == _scriptID);
                }

                return _script;
            }
            // Setting null while an ID is still set makes the next read search by ID again.
            set { _script = value; }
        }

        public int MaterialIndexMask
        {
            get { return _materialIndexMask; }
            set { _materialIndexMask = value; }
        }

        #endregion


        #region --Public Methods--

        public void ClearItems()
        {
            if (HighlightObjects == null)
            {
                return;
            }

            // Passes null rather than an empty array, the same call the crease outline subclass
            // uses to empty its items.
            HighlightObjects.SetItems(null);
        }

        public void AddItem(GameObject go)
        {
            if (HighlightObjects == null || go == null)
            {
                return;
            }

            HighlightObjects.AddItems(new[] {new HighlightObjectsItem(go, _materialIndexMask)});
        }

        public void AddItemHierarchy(GameObject go)
        {
            if (HighlightObjects == null || go == null)
            {
                return;
            }

            HighlightObjects.AddItems(HighlightObjectsItem.GetItemsForHierachy(go));
        }

        public void AddItems(ICollection<HighlightObjectsItem> items)
        {
            if (HighlightObjects == null)
            {
                return;
            }

            HighlightObjects.AddItems(items);
        }

        public void SetItem(GameObject go)
        {
            if (HighlightObjects == null || go == null)
            {
                return;
            }

            HighlightObjects.SetItems(new[] { new HighlightObjectsItem(go, _materialIndexMask) });
        }
        public void SetItemHierarchy(GameObject go)
        {
            if (HighlightObjects == null || go == null)
            {
                return;
            }

            // Replaces every current item with the hierarchy's items; unlike SetItem, the mask
            // field plays no part here.
            HighlightObjects.SetItems(HighlightObjectsItem.GetItemsForHierachy(go));
        }

        public void SetItems(ICollection<HighlightObjectsItem> items)
        {
            if (HighlightObjects == null)
            {
                return;
            }

            HighlightObjects.SetItems(items);
        }

        public void RemoveItem(GameObject go)
        {
            if (HighlightObjects == null || go == null)
            {
                return;
            }

            // The item is rebuilt with the current mask, and the crease outline subclass's
            // RemoveItem matches on both GameObject and mask, so changing MaterialIndexMask after
            // adding can leave that object highlighted.
            HighlightObjects.RemoveItems(new[] { new HighlightObjectsItem(go, _materialIndexMask) });
        }

        public void RemoveItemHierarchy(GameObject go)
        {
            if (HighlightObjects == null || go == null)
            {
                return;
            }

            HighlightObjects.RemoveItems(HighlightObjectsItem.GetItemsForHierachy(go));
        }

        public void RemoveItems(ICollection<HighlightObjectsItem> items)
        {
            if (HighlightObjects == null)
            {
                return;
            }

            HighlightObjects.RemoveItems(items);
        }
        
        #endregion
    }
}
