/*
 * Copies a UIAlphaCalculator's alpha onto a CanvasGroup. Start subscribes to the calculator's
 * delegate, applies the current alpha once and then disables this component, because further
 * updates arrive only through the delegate. At exactly zero alpha, the group can also lose
 * interactability and have its GameObject deactivated, depending on the two flags.
 */
using UnityEngine;

using NordaVan.TCore.TUtilities;
using static NordaVan.TCore.TUtilities.TTypes.DelegatesBasicTypes;

#region Namespace
namespace NordaVan.TCoreUI.TUI
{
    #region UIAlphaCalculatorCanvasGroupBind

    [AddComponentMenu("UI/NordaVan/UIAlphaCalculatorCanvasGroupBind")]
    public class UIAlphaCalculatorCanvasGroupBind : MonoBehaviour
    {
        #region Public Variables

        public CanvasGroup _uiCanvasGroup;
        public UIAlphaCalculator _uiAlphaCalculator;

        public bool _bInteractableOnInvisible = false;
        public bool _bGameObjectActiveOnInvisible = false;

        #endregion

        #region Methods

        #region Unity Callback Methods

        void Start () {
            // Without a calculator there is nothing to follow, so the component passes itself to
            // ComponentHelper and stops.
            if (_uiAlphaCalculator == null) {
                TCore.TUtilities.TStatic.ComponentHelper.ComponentDestroyDeleteEmptyGameObject(this);
                return;
            }

            // Falls back to a new CanvasGroup on this GameObject when none is assigned.
            if (_uiCanvasGroup == null)
                _uiCanvasGroup = gameObject.AddComponent<CanvasGroup>();

            _uiAlphaCalculator._onAlphaChanged += HandleAlphaChanged;
            HandleAlphaChanged(null, _uiAlphaCalculator.Alpha);

            // Disabling stops only Unity's per-frame callbacks; delegate calls and OnDestroy still
            // run.
            enabled = false;
        }

        void OnDestroy() {
            if (_uiAlphaCalculator != null)
                _uiAlphaCalculator._onAlphaChanged -= HandleAlphaChanged;
        }

        #endregion

        void HandleAlphaChanged(object sender, float alpha) {
            _uiCanvasGroup.alpha = alpha;
            // Exact zero only: an AlphaMin above 0 means the group is never hidden here.
            if (alpha == 0) {
                if (!_bInteractableOnInvisible)
                    _uiCanvasGroup.interactable = false;
                if (!_bGameObjectActiveOnInvisible)
                    _uiCanvasGroup.gameObject.SetActive(false);
            }
            else {
                // When a flag is true, the matching state is left untouched in both branches.
                if (!_bInteractableOnInvisible && !_uiCanvasGroup.interactable)
                    _uiCanvasGroup.interactable = true;
                if (!_bGameObjectActiveOnInvisible && !_uiCanvasGroup.gameObject.activeSelf)
                    _uiCanvasGroup.gameObject.SetActive(true);
            }
        }

        #endregion
    }

    #endregion
}
#endregion
