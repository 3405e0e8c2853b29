/*
 * Reorders 2D UI panels so their sibling order follows the camera-space depth of linked 3D
 * anchors. Panels are registered explicitly with HandleItemAdd as a panel plus anchor pair. Every
 * _iRecalculateIntervall frames, Sort computes each anchor's view-space z, sorts ascending and
 * moves each panel to the last sibling position in that order. In view space the camera looks down
 * -z, so anchors at z -10 and -2 end with the -2 panel last, drawn on top.
 */
using System.Collections.Generic;
using UnityEngine;

using NordaVan.TCore.TCamera;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TUtilities.TStatic;

#region Namespace
namespace NordaVan.TCoreUI.TUI
{
    #region UIDepthSort2DCanvas

    [AddComponentMenu("UI/NordaVan/Canvas2D/UIDepthSort2DCanvas")]
    public class UIDepthSort2DCanvas : MonoBehaviour
    {
        #region Local Class

        class UIDepthSortItem
        {
            public Transform _transform;
            public Transform _transformAnchor;
            public float _fDepth;

            public UIDepthSortItem(Transform t, Transform anchor) {
                _transform = t;
                _transformAnchor = anchor;
                _fDepth = 0;
            }
        }

        #endregion

        #region Private Variables

        [SerializeField]
        [HelpAttribute("This component does not automatically handle new children.\nYou need to call HandleItemAdd/Remove methods to add or remove children.\nThe methods require a 2D panel transform and a 3D anchor transform.",
            HelpAttribute.EHelpAttributeColor.Default)]
        int _iRecalculateIntervall = 4;

        /// <summary>
        /// Filled only through HandleItemAdd; children added to the hierarchy are not picked up.
        /// </summary>
        List<UIDepthSortItem> _uiDepthSortItems = new List<UIDepthSortItem>();

        #endregion

        #region Methods

        #region Unity Callback Methods

        void Update () {
            // Max(1) avoids a modulo by zero when the field is below 1; with 4, sorting runs on
            // frames 0, 4, 8 and so on.
            if (Time.frameCount % Mathf.Max(1, _iRecalculateIntervall) == 0)
                Sort();
        }

        #endregion

        public void OnValidate() {
            // Holds the interval at 2 or more when edited in the inspector.
            _iRecalculateIntervall = Mathf.Max(2, _iRecalculateIntervall);
        }

        void Sort() {
            if (_uiDepthSortItems.NullOrEmptyGeneric())
                return;
            foreach (var sortItem in _uiDepthSortItems)
                sortItem._fDepth = CameraManager.CurrentCamera.worldToCameraMatrix.MultiplyPoint(sortItem._transformAnchor.position).z;
            // List.Sort is not stable, so panels with equal depth may swap between passes.
            _uiDepthSortItems.Sort((x1, x2) => x1._fDepth.CompareTo(x2._fDepth));
            foreach (var sortItem in _uiDepthSortItems)
                sortItem._transform.SetAsLastSibling();
		}

        /// <summary>
        /// Ignores null arguments and panels already registered, keeping the first anchor.
        /// </summary>
        public void HandleItemAdd(Transform t, Transform anchor) {
            if (t == null || anchor == null)
                return;

            var uiDepthSortItem = _uiDepthSortItems.Find(x => x._transform == t);
            if (uiDepthSortItem != null)
                return;

            _uiDepthSortItems.Add(new UIDepthSortItem(t, anchor));
        }

        public void HandleItemRemove(Transform t, Transform anchor) {
            // Matches on the panel alone and removes every entry for it.
            _uiDepthSortItems.RemoveAll(x => x._transform == t);
        }

        public void Clear() {
            _uiDepthSortItems.Clear();
        }

        #endregion
    }

    #endregion
}
#endregion
