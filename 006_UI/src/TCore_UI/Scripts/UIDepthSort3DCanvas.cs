/*
 * Orders all direct children of this transform by the camera-space depth of their own positions.
 * Start collects the children. Each Sort first re-collects them when ChildrenChanged reports a
 * change, then stores each child's view-space z, sorts ascending and moves each child to the last
 * sibling position. As a result, the nearest child is drawn last.
 */
using System.Collections.Generic;
using UnityEngine;

using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCore.TCamera;

#region Namespace
namespace NordaVan.TCoreUI.TUI
{
    #region UIDepthSort3DCanvas

    [AddComponentMenu("UI/NordaVan/Canvas3D/UIDepthSort3DCanvas")]
    public class UIDepthSort3DCanvas : MonoBehaviour
    {
        #region Local Class

        class UIDepthSortItem
        {
            public Transform _transform;
            public float _fDepth;

            public UIDepthSortItem(Transform t, float depth) {
                _transform = t;
                _fDepth = depth;
            }
        }

        #endregion

        #region Private Variables

        List<UIDepthSortItem> _uiDepthSortItems;

        /// <summary>
        /// Sorting runs every this many frames; OnValidate keeps it at 2 or more.
        /// </summary>
        public int _iRecalculateIntervall = 4;
        int _iChildHash = -1;

        #endregion

        #region Delegated Variables

        /// <summary>
        /// Reports a change on a count mismatch, else compares the sum of child hash codes with the
        /// stored sum and stores the new one. A sum ignores order, so the reordering done by Sort
        /// itself does not count as a change.
        /// </summary>
        bool ChildrenChanged {
            get {
                if (_uiDepthSortItems.Count != transform.childCount)
                    return true;

                var ch = _iChildHash;
                var ch1 = 0;
                for (int i = 0; i < transform.childCount; i++)
                    ch1 += transform.GetChild(i).GetHashCode();
                _iChildHash = ch1;

                return ch1 != ch;
            }
        }

        #endregion

        #region Methods

        #region Unity Callback Methods

        void Start () {
            CollectChildren();
        }

        void Update () {
            if (Time.frameCount % Mathf.Max(1, _iRecalculateIntervall) == 0)
                Sort();
        }

        #endregion

        public void OnValidate() {
            _iRecalculateIntervall = Mathf.Max(2, _iRecalculateIntervall);
        }

        /// <summary>
        /// Reuses the list and rebuilds it in current child order.
        /// </summary>
        void CollectChildren() {
            if (_uiDepthSortItems == null)
                _uiDepthSortItems = new List<UIDepthSortItem>();
            _uiDepthSortItems.Clear();

            // Depth 0 is a placeholder until UpdateDepthSortItems sets it.
            for (int i = 0; i < transform.childCount; i++)
                _uiDepthSortItems.Add(new UIDepthSortItem(transform.GetChild(i), 0));
        }

        void UpdateDepthSortItems() {
            if (_uiDepthSortItems == null || ChildrenChanged)
                CollectChildren();

            foreach (var child in _uiDepthSortItems)
                child._fDepth = CameraManager.CurrentCamera.worldToCameraMatrix.MultiplyPoint(child._transform.position).z;
        }

        void Sort() {
            // Refreshes the list and depths before the emptiness check, so children added later
            // are still sorted.
            UpdateDepthSortItems();

            if (_uiDepthSortItems == null || _uiDepthSortItems.Count == 0)
                return;

            _uiDepthSortItems.Sort((x1,x2) => x1._fDepth.CompareTo(x2._fDepth));
            foreach(var sortItem in _uiDepthSortItems)
                sortItem._transform.SetAsLastSibling();
		}

        #endregion
    }

    #endregion
}
#endregion
