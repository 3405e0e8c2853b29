namespace NordaVan.TCoreUI.TUI
{
	using System.Collections;
	using NordaVan.TCore.TInput;
	using NordaVan.TCore.TUtilities;
	using NordaVan.TCore.TUtilities.TStatic;
	using UnityEngine;
	using UnityEngine.Serialization;
	using UnityEngine.UI;

	/// <summary>
	/// A singleton that owns one tooltip display on an overlay canvas. Each ShowToolTip restarts a
	/// delay-then-duration coroutine.
	/// </summary>
	public class UIToolTipRenderer : SingletonMonoBehaviourNullableNonPersistent<UIToolTipRenderer>
	{
		[SerializeField] private Canvas _tooltipCanvas;
		public Canvas Canvas => _tooltipCanvas;

        [SerializeField] private int _canvasSortingOrder = 500;
        [SerializeField] private bool _canvasMakePersistent = false;
        
        /// <summary>
        /// Holds prefab with a <see cref="UIToolTipDisplay"/> attached,
        /// its Text needs to hold the content.
        /// </summary>
        [SerializeField] [FormerlySerializedAs("_goPrefabToolTipDisplay")] private GameObject _prefabToolTipDisplay;
		public UIToolTipDisplay Tooltip { get; private set; }
		
		/// <summary>
        /// How long to wait before the tool tip will show after trigger
        /// Time in seconds.
        /// </summary>
        [SerializeField] [FormerlySerializedAs("_fShowDelay")] private float _showDelay = 0.5f;
        
        public float ShowDelay
        {
            get => _showDelay;
            set => _showDelay = value;
        }
        
        /// <summary>
        /// For how long the tool tip will shower after trigger, and trigger activation.
        /// Time in seconds
        /// </summary>
        [SerializeField] [FormerlySerializedAs("_fShowDuration")] private float _showDuration = 2f;
        
        public float ShowDuration
        {
            get => _showDuration;
            set => _showDuration = value;
        }
        
        /// <summary>
        /// Offset of the tool tip from the mouse position.
        /// This value needs to be added to the position of the mouse during the rendering
        /// in order to correctly display the tool tip next to it. 
        /// </summary>
        [SerializeField] [FormerlySerializedAs("_v2ToolTipPositionOffset")] private Vector2 _toolTipPositionOffsetMouse = new(12, -12);
		
		public Vector2 ToolTipPositionOffsetMouse { get => _toolTipPositionOffsetMouse; set => _toolTipPositionOffsetMouse = value; }
		
		
		[SerializeField] private Vector2 _toolTipPositionOffsetTouch = new(30, -30);
		
		public Vector2 ToolTipPositionOffsetTouch { get => _toolTipPositionOffsetTouch; set => _toolTipPositionOffsetTouch = value; }
		
		private EPointerSource _inputMode;
		
		/// <summary>
		/// The offset changes only when the pointer source changes. Touch uses its own offset, by
		/// default (30, -30) against (12, -12) for the mouse.
		/// </summary>
		private EPointerSource InputMode
		{
			set
			{
				if (value == _inputMode)
					return;
				
				_inputMode = value;
				
				if (Tooltip != default(UIToolTipDisplay))
					Tooltip.Offset = (value == EPointerSource.PointerSourceTouch) ? _toolTipPositionOffsetTouch : _toolTipPositionOffsetMouse;
			}
		}
		
		/// <summary>
		/// Current 'animation' coroutine
		/// We use coroutines to implement time expiry.
		/// </summary>
		private Coroutine _coroutine;
		
		// Methods
		private void Awake()
		{
			// A duplicate instance skips all setup, including input registration.
			if (!SingletonMonoBehaviourHelper.IsValidSingleton(Instance, this))
				return;
			
            SpawnCanvas();
			
			if (InputProcessor.Instance != default(InputProcessor))
				InputProcessor.Instance.RegisterPointerDown(HandlePointerDown);
            
            // The tooltip starts hidden until the first ShowToolTip call.
            HideToolTip();
		}
		
		private void OnDestroy()
		{
			HideToolTip();
			
			if (InputProcessor.InstanceQuery != default(InputProcessor))
				InputProcessor.Instance.UnregisterPointerDown(HandlePointerDown, ushort.MaxValue);
			
			if (_tooltipCanvas != default(Canvas))
				Destroy(_tooltipCanvas);
		}
		
		private void SpawnCanvas()
		{
			// Without a prefab that carries UIToolTipDisplay, the renderer removes itself. Tooltip
			// stays null, so Show and Hide then do nothing.
			if (_prefabToolTipDisplay == default(GameObject) || _prefabToolTipDisplay.GetComponent<UIToolTipDisplay>() == default(UIToolTipDisplay))
			{
				Debug.LogWarning($"[{nameof(UIToolTipRenderer)}.{nameof(SpawnCanvas)}]: no tool tip prefab set");
				ComponentHelper.ComponentDestroyDeleteEmptyGameObject(this);
				
				return;
			}
			
			// A canvas assigned in the inspector is used as is. Only a created canvas gets the
			// sorting order and scaler settings.
			if (_tooltipCanvas == default(Canvas))
			{
				GameObject goCanvas		= new("CanvasToolTip", typeof(Canvas), typeof(CanvasScaler));
				goCanvas.name				= "CanvasToolTip";
				
				if (_canvasMakePersistent)
					DontDestroyOnLoad(goCanvas);
				
				_tooltipCanvas				= goCanvas.GetComponent<Canvas>();
				
				if (_tooltipCanvas != default(Canvas))
				{
					_tooltipCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
					_tooltipCanvas.sortingOrder = _canvasSortingOrder;
				}
				
				CanvasScaler canvasScaler	= goCanvas.GetComponent<CanvasScaler>();
				
				if (canvasScaler != default(CanvasScaler))
				{
					canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
					canvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
					canvasScaler.referenceResolution = new Vector2(1920, 1080);
					// A value of 1 scales by height only, so at 2560x1440 the scale factor is
					// 1440/1080 ≈ 1.33 whatever the width.
					canvasScaler.matchWidthOrHeight = 1;
				}
			}
			
			GameObject goToolTipDisplay	= Instantiate(_prefabToolTipDisplay, _tooltipCanvas.transform);
            Tooltip							= goToolTipDisplay.GetComponent<UIToolTipDisplay>();
            Tooltip.Offset					= _toolTipPositionOffsetMouse;
		}
		
		public void ShowToolTip(string text) { ShowToolTip(new ToolTipShowArguments(text, _showDelay, _showDuration)); }

        /// <summary>
        /// Shows a Tooltip for the desired string with given delay and duration.
        /// </summary>
        /// <param name="args"> TootipArguments <see cref="ToolTipShowArguments"/> including, sktring that should be shown, wait delay and duration.</param>
        public void ShowToolTip(ToolTipShowArguments args)
		{
			// Calls with no display, null arguments or empty text are ignored, and a tooltip
			// already running continues.
			if (Tooltip == default(UIToolTipDisplay) || args == null || string.IsNullOrEmpty(args.Text))
				return;

			// Stopping the previous coroutine first means a new show replaces the text and
			// restarts the delay.
			CoroutineHelper.StopCoroutine(ref _coroutine, this);
			_coroutine = CoroutineHelper.StartCoroutine(this, UpdateToolTip(args), true);
		}
		
		public void HideToolTip()
		{
			if (Tooltip != default(UIToolTipDisplay))
				Tooltip.Visible = false;
			
			CoroutineHelper.StopCoroutine(ref _coroutine, this);
		}
		
		private IEnumerator UpdateToolTip(ToolTipShowArguments args)
		{
			// A delay of 0 shows the tooltip immediately, but a duration of 0 falls back to the
			// default. With the -1 values from UIToolTip, both defaults apply (0.5 s and 2 s).
			float fDelay = args.Delay >= 0 ? args.Delay : _showDelay;
			float fDuration = args.Duration > 0 ? args.Duration : _showDuration ;
				
			Tooltip.Text	= args.Text;
			Tooltip.Visible	= false;
			
			// Realtime waits keep the tooltip timing even while Time.timeScale is 0.
			yield return new WaitForSecondsRealtime(fDelay);
			Tooltip.Visible	= true;
			
			yield return new WaitForSecondsRealtime(fDuration);
			HideToolTip();
		}
		
		private void HandlePointerDown(object source, PointerDownEventArgs args)
		{
			// Records the source of each pointer-down so the display uses the matching offset.
			InputMode = args.Source;
		}
        public class ToolTipShowArguments
        {
	        public string Text { get; set; }
	        public float Delay { get; set; }
	        public float Duration { get; set; }

	        public ToolTipShowArguments(string text, float delay, float duration)
            {
                Text = text;
                Delay = delay;
                Duration = duration;
            }
        }
    }
}
