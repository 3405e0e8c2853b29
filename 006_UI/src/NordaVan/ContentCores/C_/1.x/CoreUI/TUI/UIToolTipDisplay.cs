namespace NordaVan.TCoreUI.TUI
{
	using NordaVan.TCore.TInput;
	using UnityEngine;
	using UnityEngine.UI;
	
	public class UIToolTipDisplay : MonoBehaviour
	{
		/// <summary>
		/// Setting Position adds Offset and clamps the result to the screen. Reading it returns the
		/// clamped transform position.
		/// </summary>
		public Vector2 Position { get { return transform.position; } set { transform.position = value + Offset; FitToScreen(); } }
		
		// internal representation of ToolTipDisplay.Text
		[SerializeField] private Text _uiTextToolTip;
		
		public string Text { get { return _uiTextToolTip.text; } set { _uiTextToolTip.text = value; } }
		
		/// <summary>
		/// Refreshing the position before the visibility change places the tooltip at the current
		/// mouse even while it was hidden.
		/// </summary>
		public bool Visible { get { return gameObject.activeSelf; } set { Update(); gameObject.SetActive(value); } }
		
		public Vector2 Offset { get; set; }
		
		// Methods
		private void FitToScreen()
		{
			RectTransform rectTransform	= (RectTransform)transform;
			Vector2 v2Size					= new(rectTransform.sizeDelta.x * rectTransform.lossyScale.x, rectTransform.sizeDelta.y * rectTransform.lossyScale.y);
			Vector3 v3Position				= Position;
			
			v3Position.x = Mathf.Clamp(v3Position.x, 0, Screen.width - v2Size.x);
			// The box extends down from its position. For example, on a 1920x1080 screen with a
			// 200x50 size, x stays in [0, 1720] and y stays in [50, 1080].
			v3Position.y = Mathf.Clamp(v3Position.y, 0 + v2Size.y, Screen.height);
			
			transform.position = v3Position;
		}
		
		// NOTE: This is a really bad work around if tooltip is hidden we most likely still want to know where to show it.
		// (might happen if it is shown after the mouse does not move anymore
		private void Update()
		{
			Position = InputHelper.GetPointerPosition(EPointerSource.PointerSourceMouse);
		}
	}
}
