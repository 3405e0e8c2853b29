/*
 * Lets designers choose, per item, which InputProcessor pointer events get consumed and blocked
 * when the pointer is over UI, as judged by a chosen UIRaycaster query. Start registers every
 * item's handlers and OnDestroy unregisters them. Each handler runs HitCheck at the event's
 * position and, on a hit, consumes the event with EEventPasshrough.Block. Items are independent,
 * so several items may subscribe to the same event with different modes or orders.
 */
namespace NordaVan.TCoreUI.TUI
{
	using NordaVan.TCore.TInput;
	using NordaVan.TCore.TUI;
	using NordaVan.TCore.TUtilities;
	using NordaVan.TCore.TUtilities.TStatic;
	using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
	using UnityEngine;
	
	public class UIRaycasterInputPorcessorRegister : MonoBehaviour
	{
		[SerializeField] private UIRaycasterInputPorcessorRegisterItem[] _items;
		
		// Methods
		private void Start()
		{
			// An unassigned array leaves nothing to do, so the component is handed to
			// ComponentHelper.ComponentDestroyDeleteEmptyGameObject and Start stops.
			if (_items is null)
			{
				ComponentHelper.ComponentDestroyDeleteEmptyGameObject(this);
				return;
			}
			
			// Each item registers its own handlers, and one item's flags do not affect another's.
			foreach (UIRaycasterInputPorcessorRegisterItem item in _items)
				item.Register();
		}
		
		private void OnDestroy()
		{
			if (_items is null)
				return;
			
			foreach (UIRaycasterInputPorcessorRegisterItem item in _items)
				item.Unregister();
		}
		
		// Nested Classes
		[System.Serializable]
		private class UIRaycasterInputPorcessorRegisterItem
		{
			/// <summary>
			/// Bit flags combined in the inspector; e.g. 17 (PointerDown | PointerHold) subscribes
			/// HandlePointerDown and HandlePointerHold only.
			/// </summary>
			[SerializeField] [EnumFlags] private EUIRaycasterRegisterEvent _eventType;
			
			[SerializeField] private EUIRaycasterMode _checkMode;
			
			/// <summary>
			/// Passed unchanged as the order to every Register and Unregister call of this item.
			/// </summary>
			[SerializeField] private int _iOrder = -255;
			
			// Methods
			public void Register()
			{
				// Clearing existing subscriptions first means a repeated Register does not add the
				// same handler twice.
				Unregister();
				
				if (InputProcessor.Instance == default(InputProcessor))
					return;
				
				if ((_eventType & EUIRaycasterRegisterEvent.PointerDown) > 0)
					InputProcessor.Instance.RegisterPointerDown(HandlePointerDown, _iOrder);
				
				if ((_eventType & EUIRaycasterRegisterEvent.PointerUp) > 0)
					InputProcessor.Instance.RegisterPointerUp(HandlePointerUp, _iOrder);
				
				// Both drag flags subscribe to the same PointerDrag event with different handlers,
				// so setting both runs two hit checks per drag event, one for each position.
				if ((_eventType & EUIRaycasterRegisterEvent.PointerDragStartPosition) > 0)
					InputProcessor.Instance.RegisterPointerDrag(HandlePointerDragPositionStart, _iOrder);
				
				if ((_eventType & EUIRaycasterRegisterEvent.PointerDragCurrentPosition) > 0)
					InputProcessor.Instance.RegisterPointerDrag(HandlePointerDragPositionEnd, _iOrder);
				
				if ((_eventType & EUIRaycasterRegisterEvent.PointerHold) > 0)
					InputProcessor.Instance.RegisterPointerHold(HandlePointerHold, _iOrder);
			}
			
			public void Unregister()
			{
				// Without an InputProcessor there is nothing to remove, matching Register, which
				// subscribes nothing in that case.
				if (InputProcessor.Instance == default(InputProcessor))
					return;
				
				if ((_eventType & EUIRaycasterRegisterEvent.PointerDown) > 0)
					InputProcessor.Instance.UnregisterPointerDown(HandlePointerDown, _iOrder);
				
				if ((_eventType & EUIRaycasterRegisterEvent.PointerUp) > 0)
					InputProcessor.Instance.UnregisterPointerUp(HandlePointerUp, _iOrder);
				
				if ((_eventType & EUIRaycasterRegisterEvent.PointerDragStartPosition) > 0)
					InputProcessor.Instance.UnregisterPointerDrag(HandlePointerDragPositionStart, _iOrder);
				
				if ((_eventType & EUIRaycasterRegisterEvent.PointerDragCurrentPosition) > 0)
					InputProcessor.Instance.UnregisterPointerDrag(HandlePointerDragPositionEnd, _iOrder);
				
				if ((_eventType & EUIRaycasterRegisterEvent.PointerHold) > 0)
					InputProcessor.Instance.UnregisterPointerHold(HandlePointerHold, _iOrder);
			}
			
			private bool HitCheck(EUIRaycasterMode mode, Vector2 position)
			{
				bool bRet = false;
				
				// A mode outside the three cases leaves bRet false, so the event passes on
				// unconsumed.
				switch (_checkMode)
				{
					case EUIRaycasterMode.AnyUI:
						bRet = UIRaycaster.PointerOverAnyUI(position);
						break;
					
					case EUIRaycasterMode.RegsiteredRaycaster:
						bRet = UIRaycaster.Instance.PointerOverRegisteredRaycaster(position);
						break;
					
					case EUIRaycasterMode.RegisteredGameObject:
						bRet = UIRaycaster.Instance.PointerOverBlockable(position);
						break;
				}
				
				return bRet;
			}
			
			private void HandlePointerDown(object sender, PointerDownEventArgs arg)
			{
				if (HitCheck(_checkMode, arg.PositionPointer))
					arg.Consume(this, EEventPasshrough.Block);
			}
			
			private void HandlePointerUp(object sender, PointerUpEventArgs arg)
			{
				if (HitCheck(_checkMode, arg.PositionPointer))
					arg.Consume(this, EEventPasshrough.Block);
			}
			
			private void HandlePointerDragPositionStart(object sender, PointerDragEventArgs arg)
			{
				// Tests where the drag began, so a drag that started over UI is consumed on every
				// drag event even after the pointer moves off the UI.
				if (HitCheck(_checkMode, arg.PositionDragStart))
					arg.Consume(this, EEventPasshrough.Block);
			}
			
			private void HandlePointerDragPositionEnd(object sender, PointerDragEventArgs arg)
			{
				// Tests the live position of the pointer source that produced the drag, read from
				// InputHelper rather than from the event arguments.
				if (HitCheck(_checkMode, InputHelper.GetPointerPosition(arg.Source)))
					arg.Consume(this, EEventPasshrough.Block);
			}
			
			private void HandlePointerHold(object sender, PointerHoldEventArgs arg)
			{
				if  (HitCheck(_checkMode, arg.PositionPointer))
					arg.Consume(this, EEventPasshrough.Block);
			}
		}
		
		// Nested Classes
		public enum EUIRaycasterRegisterEvent
		{
			/// <summary>
			/// Invoked by corresponding <see cref="T:TPointerEvent.PointerDown"/> event
			/// </summary>
			PointerDown = 1 << 0,
			/// <summary>
			/// Invoked by corresponding <see cref="T:TPointerEvent.PointerUp"/> event
			/// </summary>
			PointerUp = 1 << 1,
			/// <summary>
			/// Invoked by corresponding <see cref="T:TPointerEvent.PointerDrag"/> event.
			/// Calls <see cref="T:PointerDragEventArgs.PositionDragStart"/>
			/// </summary>
			PointerDragStartPosition = 1 << 2,
			/// <summary>
			/// Invoked by corresponding <see cref="T:TPointerEvent.PointerDrag"/> event.
			/// Calls <see cref="T:InputHelper.GetPointerPosition"/>
			/// </summary>
			PointerDragCurrentPosition = 1 << 3,
			/// <summary>
			/// Invoked by corresponding <see cref="T:TPointerEvent.PointerHold"/> event
			/// </summary>
			PointerHold = 1 << 4,
		}
		
		/// <summary>
		/// Chosen per item in the inspector; selects which UIRaycaster query HitCheck runs.
		/// </summary>
		public enum EUIRaycasterMode
		{
			/// <summary>
			/// If the pointer is over any UI element
			/// </summary>
			AnyUI,
			/// <summary>
			/// If the pointer is over any registered <see cref="T:UIRaycaster"/>s
			/// </summary>
			RegsiteredRaycaster,
			/// <summary>
			/// If the pointer is over any registered <see cref="T:UIBlockable"/>s
			/// </summary>
			RegisteredGameObject,
		}
	}
}
