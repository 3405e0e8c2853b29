/*
 * Turns GameObject calls into collections of HighlightObjectsItem and raises one of three
 * serialized UnityEvents with them, so the listeners set in the inspector decide what happens to
 * the items. Single-object methods wrap the object in a one-element array tagged with
 * MaterialMask, while hierarchy methods pass whatever HighlightObjectsItem.GetItemsForHierachy
 * builds from the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace NordaVan.TCore.TShader.TImageEffects.THighlight
{
    public class HighlightObjectsEventInterface : MonoBehaviour
    {
        #region --Classes--

        [Serializable]
        public class HighlightObjectsItemCollectionArgumentEvent : UnityEvent<ICollection<HighlightObjectsItem>> { }

        #endregion


        #region --Fields--
#pragma warning disable 0414

        [SerializeField] private HighlightObjectsItemCollectionArgumentEvent _onItemAdd     = new HighlightObjectsItemCollectionArgumentEvent();
        [SerializeField] private HighlightObjectsItemCollectionArgumentEvent _onItemRemove  = new HighlightObjectsItemCollectionArgumentEvent();
        [SerializeField] private HighlightObjectsItemCollectionArgumentEvent _onClear       = new HighlightObjectsItemCollectionArgumentEvent();
        /// <summary>
        /// Defaults to int.MaxValue, which has bits 0 to 30 set and only the sign bit clear; it
        /// goes into each single-object item and plays no part in the hierarchy methods.
        /// </summary>
        private int _iMaterialMask = int.MaxValue; 

#pragma warning restore 0414
        #endregion


        #region --Accessors--

        public int MaterialMask
        {
            get { return _iMaterialMask; }
            set { _iMaterialMask = value; }
        }
        public HighlightObjectsItemCollectionArgumentEvent OnItemAdd
        {
            get { return _onItemAdd; }
        }
        public HighlightObjectsItemCollectionArgumentEvent OnItemRemove
        {
            get { return _onItemRemove; }
        }
        public HighlightObjectsItemCollectionArgumentEvent OnClear
        {
            get { return _onClear; }
        }

        #endregion


        #region --Public Methods--

        public void AddItemSingle(GameObject go)
        {
            // A null GameObject or a null event returns without raising anything, so listeners
            // never receive an item built around null.
            if (go == null || _onItemAdd == null)
            {
                return;
            }

            _onItemAdd.Invoke(new[] { new HighlightObjectsItem(go, MaterialMask) });
        }

        public void RemoveItemSingle(GameObject go)
        {
            if (go == null || _onItemRemove == null)
            {
                return;
            }

            _onItemRemove.Invoke(new[] { new HighlightObjectsItem(go, MaterialMask) });
        }
        
        public void AddItemHierarchy(GameObject go)
        {
            if (go == null || _onItemAdd == null)
            {
                return;
            }

            // The hierarchy path builds its items without MaterialMask.
            _onItemAdd.Invoke(HighlightObjectsItem.GetItemsForHierachy(go));
        }

        public void RemoveItemHierarchy(GameObject go)
        {
            if (go == null || _onItemRemove == null)
            {
                return;
            }

            _onItemRemove.Invoke(HighlightObjectsItem.GetItemsForHierachy(go));
        }

        public void Clear()
        {
            if (_onClear == null)
            {
                return;
            }

            // Clear raises its event with a null collection rather than an empty one, so any
            // listener bound here must accept null, as the crease outline's SetItems does in its
            // own OnDestroy.
            _onClear.Invoke(null);
        }
        
        #endregion
    }
}
