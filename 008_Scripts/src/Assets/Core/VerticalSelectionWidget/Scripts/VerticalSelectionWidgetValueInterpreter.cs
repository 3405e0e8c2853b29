/*
 * Links a ScrollRect to a VerticalSelectionWidget so that scrolling and selection follow each
 * other. When the widget refreshes its GUI, the selected item's index is turned into a normalized
 * vertical scroll position and eased there. When a pointer that went down over the scroll area is
 * released, the scroll position is rounded to the nearest item index and the view snaps to it. The
 * widget's selection is updated if that index differs. Pointer events come from the InputProcessor
 * singleton; handlers are registered in Start and removed in OnDestroy.
 */
using System.Collections;
using NordaVan.TCore.TInput;
using NordaVan.TCore.TUI;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;
using UnityEngine.UI;

namespace NordaVan.TCoreUI.TUI.TComponents.VerticalSelectionWidget
{
    public class VerticalSelectionWidgetValueInterpreter : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private float _centerTime = 0.3f;

        [SerializeField]
        private VerticalSelectionWidget _verticalSelectionWidget;
        [SerializeField]
        private ScrollRect _scrollRect;

        /// <summary>
        /// Nullable, so before the first assignment CurrentIndex reads as int.MaxValue and the
        /// first real index counts as a change that scrolls.
        /// </summary>
        private int? _currentIndex;

        /// <summary>
        /// The running easing coroutine, kept so that a new target or a pointer press can stop it
        /// first.
        /// </summary>
        private Coroutine _currentCoroutine;

        /// <summary>
        /// The pointer that started an interaction on the scroll area; PointerIDNone when no
        /// interaction is in progress.
        /// </summary>
        private EPointerID _pointerDown;

        #endregion

        #region Properties

        private int CurrentIndex
        {
            get
            {
                if (_currentIndex == null)
                    return int.MaxValue;
                return _currentIndex.Value;
            }
            set
            {
                // Only a change of index starts a scroll animation; HandlePointerUp handles the
                // unchanged case itself.
                if (CurrentIndex == value)
                    return;

                _currentIndex = value;

                SetScrollbarValue();
            }
        }
        private int ObjectCount
        {
            get
            {
                if (_verticalSelectionWidget != null)
                    return _verticalSelectionWidget.ItemCount;
                return 0;
            }
        }
        private float ScrollValue
        {
            get
            {
                if (_scrollRect != null)
                    return _scrollRect.verticalNormalizedPosition;
                return 0.0f;
            }
            set
            {
                if (_scrollRect != null)
                    _scrollRect.verticalNormalizedPosition = value;
            }
        }

        #endregion

        #region Methods

        private void Start()
        {
            if (_verticalSelectionWidget != null)
            {
                _verticalSelectionWidget.GUIUpdateRequested += HandleGUIUpdateRequested;
                // Called once right away so the scroll position matches the selection present at
                // start.
                HandleGUIUpdateRequested(_verticalSelectionWidget, _verticalSelectionWidget.SelectedID);
            }

            if (SingletonMonoBehaviourNonNullablePersistent<InputProcessor>.Instance != null)
            {
                SingletonMonoBehaviourNonNullablePersistent<InputProcessor>.Instance.RegisterPointerUp(
                    HandlePointerUp,
                    1,
                    EEventReceive.Default,
                    "VerticalSelectionWidgetValueInterpreter"
                );
                SingletonMonoBehaviourNonNullablePersistent<InputProcessor>.Instance.RegisterPointerDown(
                    HandlePointerDown,
                    1,
                    EEventReceive.Default,
                    "VerticalSelectionWidgetValueInterpreter"
                );
            }
        }

        private void OnDestroy()
        {
            if (_verticalSelectionWidget != null)
                _verticalSelectionWidget.GUIUpdateRequested -= HandleGUIUpdateRequested;

            if (SingletonMonoBehaviourNonNullablePersistent<InputProcessor>.InstanceQuery != null)
            {
                SingletonMonoBehaviourNonNullablePersistent<InputProcessor>.InstanceQuery.UnregisterPointerUp(HandlePointerUp, 65535);
                SingletonMonoBehaviourNonNullablePersistent<InputProcessor>.InstanceQuery.UnregisterPointerDown(HandlePointerDown, 65535);
            }
        }

        private void HandlePointerDown(object sender, PointerDownEventArgs e)
        {
            if (!gameObject.activeInHierarchy || _scrollRect == null)
                return;

            // Only the primary mouse button or a single touch starts an interaction; other buttons
            // and multi-touch are ignored.
            if ((e.Source == EPointerSource.PointerSourceMouse && e.IDActive != EPointerID.PointerID0) ||
                (e.Source == EPointerSource.PointerSourceTouch && Input.touchCount > 1))
                return;

            if (UIRaycaster.PointerOverGameObject(_scrollRect.gameObject, e.PositionPointer))
            {
                _pointerDown = e.IDActive;

                // Stopping the easing lets the user drag without the animation pulling the view
                // back.
                if (_currentCoroutine != null)
                {
                    StopCoroutine(_currentCoroutine);
                    _currentCoroutine = null;
                }
            }
        }
        private void HandlePointerUp(object sender, PointerUpEventArgs e)
        {
            // For touch, once every finger is lifted during an interaction, the release is
            // accepted under its own ID even if it differs from the one recorded on press.
            if (e.Source == EPointerSource.PointerSourceTouch && _pointerDown != EPointerID.PointerIDNone && Input.touchCount == 0)
                _pointerDown = e.IDActive;

            if (e.IDActive != _pointerDown)
                return;

            _pointerDown = EPointerID.PointerIDNone;

            float val = GetScrollbarValue(ScrollValue);

            if (float.IsNaN(val))
                return;

            // The fractional position is rounded and clamped into the item range. With five items
            // and a scroll value of 0.35, GetScrollbarValue gives (1 - 0.35) * 4 = 2.6, which
            // rounds to index 3.
            int realVal = Mathf.Clamp((int) Mathf.Round(val), 0, ObjectCount - 1);
            bool indexChanged = realVal != CurrentIndex;
            
            CurrentIndex = realVal;

            // The setter does nothing when the index is unchanged, so the snap back to that item's
            // position is requested here.
            if (!indexChanged)
                SetScrollbarValue();

            // The widget's selection changes only when it points at a different index, which
            // avoids a redundant SelectionChanged.
            if (_verticalSelectionWidget != null && _verticalSelectionWidget.GetIndex(_verticalSelectionWidget.SelectedID) != CurrentIndex)
                SetWidgetSelectedID(CurrentIndex);
        }

        private void HandleGUIUpdateRequested(VerticalSelectionWidget widget, int selectedID)
        {
            // GetIndex returns -1 when the ID is not in the list.
            CurrentIndex = widget.GetIndex(selectedID);
        }
        private void SetWidgetSelectedID(int index)
        {
            if (_verticalSelectionWidget == null)
                return;

            int selectedID = _verticalSelectionWidget.GetID(index);
            _verticalSelectionWidget.SelectedID = selectedID;
        }
        private void SetScrollbarValue()
        {
            if (ObjectCount == 0)
                return;

            // Index 0 maps to the top (1) and the last index to the bottom (0); with five items,
            // index 1 gives 1 - 1/4 = 0.75.
            float newValue = Mathf.Max(1.0f - CurrentIndex / (float) (ObjectCount - 1), 0.0f);

            if (_currentCoroutine != null)
            {
                StopCoroutine(_currentCoroutine);
                _currentCoroutine = null;
            }

            // Coroutines cannot run on an inactive object, so in that case the value is set
            // immediately.
            if (gameObject.activeInHierarchy)
                _currentCoroutine = StartCoroutine(SetScrollbarValueSmooth(newValue, _centerTime));
            else
                ScrollValue = newValue;
        }
        private float GetScrollbarValue(float value)
        {
            // Inverse of the mapping in SetScrollbarValue; NaN signals an empty widget so the
            // caller skips snapping.
            int count = ObjectCount - 1;

            if (count < 0)
                return float.NaN;

            value = 1.0f - value;
            value *= count;

            return value;
        }

        private IEnumerator SetScrollbarValueSmooth(float newValue, float smoothTime)
        {
            // Exits at once when already at the target. Otherwise SmoothDamp eases toward it, one
            // step per frame, until the value is within 0.001 of it.
            if (newValue == ScrollValue)
            {
                _currentCoroutine = null;
                yield break;
            }

            float velocity = 0.0f;

            do
            {
                ScrollValue = Mathf.SmoothDamp(ScrollValue, newValue, ref velocity, smoothTime);
                yield return null;
            } while (!MathHelper.ValueIsApproximately(ScrollValue, newValue, 0.001f));

            _currentCoroutine = null;
        }

        #endregion
    }
}
