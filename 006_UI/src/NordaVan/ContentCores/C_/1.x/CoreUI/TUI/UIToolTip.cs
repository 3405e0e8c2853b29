/*
 * Shows a tooltip through the UIToolTipRenderer singleton while the pointer is over this object,
 * covering both UI pointer events and Unity mouse callbacks. When a LocalisationManager exists,
 * the text is replaced by the entry for _sTextID on start and on each language change.
 */
namespace NordaVan.TCoreUI.TUI
{
	using NordaVan.TCore.TInput;
	using NordaVan.TCore.TUtilities;
	using NordaVan.TCoreContent.TUtilities.TLocalisation;
	using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
	using UnityEngine;
	using Events = UnityEngine.EventSystems;
	
	[AddComponentMenu("UI/NordaVan/UIToolTip")]
	public class UIToolTip : MonoBehaviour, Events.IPointerEnterHandler, Events.IPointerExitHandler
	{
		[SerializeField] private string _sText;
		
		[Help("Requires LocaiisationManager", HelpAttribute.EHelpAttributeColor.Yellow)]
		[SerializeField] private string _sTextID;
		
		/// <summary>
		/// A value of -1 defers to the renderer, which uses Delay only when it is &gt;= 0 and
		/// Duration only when it is &gt; 0, and otherwise falls back to its ShowDelay and
		/// ShowDuration.
		/// </summary>
		[SerializeField] private float _fDelay = -1f;
		
		[SerializeField] private float _fDuration = -1f;
		
		private UIToolTipRenderer Renderer
		{
			get
			{
				// Looked up lazily, and looked up again on each access while still unset.
				if (_renderer == default(UIToolTipRenderer))
					_renderer = UIToolTipRenderer.Instance;
				
				return _renderer;
			}
		}
		
		private UIToolTipRenderer _renderer;
		
		// Methods
		private void Start()
		{
			// Turns the two characters backslash and n, as typed in the inspector, into a line
			// break.
			_sText = _sText.Replace(@"\n", "\n");
			
			if (LocalisationManager.Instance != default(LocalisationManager))
			{
				LocalisationManager.Instance.LanguageChanged				+= HandleLanguageChanged;
				LocalisationManager.Instance.LanguageCurrentModified	+= HandleLanguageChanged;
				
				// Applies the current language at once instead of waiting for the first change
				// event.
				HandleLanguageChanged(LocalisationManager.Instance.Language);
			}
		}
		
		private void OnDestroy()
		{
			if (LocalisationManager.InstanceQuery != default(LocalisationManager))
			{
				LocalisationManager.Instance.LanguageChanged				-= HandleLanguageChanged;
				LocalisationManager.Instance.LanguageCurrentModified	-= HandleLanguageChanged;
			}
		}
		
		public void OnPointerEnter(Events.PointerEventData data)
		{
			OnTooltipShow();
		}
		
		public void OnPointerExit(Events.PointerEventData data)
		{
			OnTooltipHide();
		}
		
		private void OnMouseEnter()
		{
			OnTooltipShow();
		}
		
		private void OnMouseExit()
		{
			OnTooltipHide();
		}
		
		private void OnTooltipShow()
		{
			// Nothing is shown while the text is null or empty.
			if (!string.IsNullOrEmpty(_sText) && Renderer != default(UIToolTipRenderer))
				Renderer.ShowToolTip(new UIToolTipRenderer.ToolTipShowArguments(_sText, _fDelay, _fDuration));
		}
		
		private void OnTooltipHide()
		{
			if (Renderer != default(UIToolTipRenderer))
				Renderer.HideToolTip();
		}
		
		private void HandleLanguageChanged(LocalisationLanguage args)
		{
			if (args is null)
				return;
			
			string sText = args.GetText(_sTextID);
			
			// A missing entry keeps the previous text, so the tooltip goes on showing the
			// inspector string or the last language's string.
			if (sText is null)
			{
				Debug.LogWarning($"[UIToolTip.{nameof(HandleLanguageChanged)}] Can't find entry for {_sTextID} in langeuage {args.ID} for object {name}", this);
				return;
			}
			
			_sText = sText;
		}
	}
}
