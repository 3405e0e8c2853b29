/*
 * Turns pointer presses and drags on a rectangle into a two-dimensional value between a minimum
 * and a maximum corner. The pointer's screen position is converted to the rectangle's local space,
 * clamped to its bounds, normalized to 0..1 and mapped onto the range. Each new value moves the
 * optional thumb and raises the change event, and the rectangle and canvas render mode are looked
 * up lazily on first use.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace NordaVan.TCoreUI.TUI.TComponents
{
	using TCore.TCamera;
	using TCore.TUtilities.TStatic;
	using TCore.TUtilities.TTypes.TUnityExtended;
	using static TCore.TUtilities.TTypes.DelegatesBasicTypes;

	/// <summary>
	/// Slider in two dimensions
	/// </summary>
	[RequireComponent(typeof(Image), typeof(RectTransform))]
	[AddComponentMenu("UI/NordaVan/UISlider2D")]
	public class UISlider2D : MonoBehaviour, IDragHandler, IPointerDownHandler
	{
		public RectTransform _uiRectTransformThumb;
		public Vector2 _v2MinValue;
		public Vector2 _v2MaxValue;

		private RectTransform _uiRectTransform;
		private Vector2 _v2Value;

		// to make sure world space is ok for DragWithPos in RenderMode.WorldSpace and RenderMode.ScreenSpaceCamera
		private RenderMode _renderModeCanvas;

		public Vector2 Value
		{
			get { return _v2Value; }
			set {
				// Equal values return without moving the thumb or raising the event.
				if (value == _v2Value) return;
				_v2Value = value;
				UpdateThumb();
				ReportValueChanged();
			}
		}

		public Vector2 ValueRelative
		{
			// Per axis, e.g. min (0,0), max (10,20) and value (5,5) give (0.5,0.25); min and max
			// must differ on each axis.
			get { return new Vector2((Value.x - _v2MinValue.x) / (_v2MaxValue.x - _v2MinValue.x), (Value.y - _v2MinValue.y) / (_v2MaxValue.y - _v2MinValue.y)); }
			// Mathf.Lerp clamps its parameter, so inputs outside 0..1 land on min or max.
			set { Value = new Vector2(Mathf.Lerp(_v2MinValue.x, _v2MaxValue.x, value.x), Mathf.Lerp(_v2MinValue.y, _v2MaxValue.y, value.y)); }
		}

		public Vector2 ValueUI
		{
			set
			{
				Vector2 pivotPosition = UIHelper.PivotTransformLocalPosition(value, _uiRectTransform, Vector2.zero);
				Rect rect = _uiRectTransform.rect;
				// Clamped to the rectangle, then divided by its size: width 200 with x 250 gives
				// 1, and x 50 gives 0.25.
				pivotPosition.x = Mathf.Clamp(pivotPosition.x, 0f, rect.width) / rect.width;
				pivotPosition.y = Mathf.Clamp(pivotPosition.y, 0f, rect.height) / rect.height;
				ValueRelative = pivotPosition;
			}
		}

		public event DelegateVector2Argument _onValueChanged;
		public void ReportValueChanged()
		{
			_onValueChanged?.Invoke(this, _v2Value);
		}

		#region mono behaviour

		private void Awake()
		{
			InitializeOnce();
		}

		#endregion

		#region event input handling

		/// <see cref="IDragHandler.OnDrag(PointerEventData)"/>
		public void OnDrag(PointerEventData data)
		{
			SetSlider(data.position);
		}

		/// <see cref="IPointerDownHandler.OnPointerDown(PointerEventData)"/>
		public void OnPointerDown(PointerEventData data)
		{
			SetSlider(data.position);
		}

		#endregion

		private void SetSlider(Vector2 positionPointer)
		{
			InitializeOnce();

			Vector2 localPos = Vector2.zero;

			// Overlay canvases need no camera; other modes project the pointer through the current
			// camera onto the rectangle's plane, then into local space.
			if (_renderModeCanvas == RenderMode.ScreenSpaceOverlay)
			{
				RectTransformUtility.ScreenPointToLocalPointInRectangle(_uiRectTransform, positionPointer, null, out localPos); // camera = null will work
			}
			else
			{
				Vector3 ptWorld = Vector3.zero;
				RectTransformUtility.ScreenPointToWorldPointInRectangle(_uiRectTransform, positionPointer, CameraManager.CurrentCamera, out ptWorld);
				localPos = _uiRectTransform.worldToLocalMatrix.MultiplyPoint(ptWorld);
			}

			ValueUI = localPos;
		}

		private void UpdateThumb()
		{
			if (_uiRectTransformThumb == null)
			{
				return;
			}

			InitializeOnce();

			Vector2 valueRel = ValueRelative;
			Rect rect = _uiRectTransform.rect;

			// Relative (0,0) puts the thumb at the rectangle's lower-left corner and (1,1) at its
			// upper-right, in the rectangle's local coordinates.
			Vector2 thumbPos = new Vector2(
				rect.x + valueRel.x * rect.width,
				rect.y + valueRel.y * rect.height
				);

			_uiRectTransformThumb.localPosition = thumbPos;
		}

		private void InitializeOnce()
		{
			// If no parent canvas exists, the render mode keeps its default, ScreenSpaceOverlay.
			if (_uiRectTransform == null)
			{
				_uiRectTransform = gameObject.GetComponent<RectTransform>();

				Canvas c = transform.GetComponentInParent<Canvas>();
				if (c != null)
				{
					_renderModeCanvas = c.renderMode;
				}
			}
		}
	}
}
