/*
 * Fires OnHit or OnMiss on each pointer-down from InputProcessor, depending on whether a graphic
 * raycast at the pointer position hits any of the configured GameObjects. Start wraps _gos in a
 * UIBlockList, and OnEnable/OnDisable keep the pointer-down subscription in step with the
 * component's enabled state.
 */
namespace NordaVan.TCoreUI.TUI
{
	using System.Collections.Generic;
	using NordaVan.TCore.TUI;
	using NordaVan.TCore.TUtilities;
	using NordaVan.TCore.TInput;
	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.Events;
	using Events = UnityEngine.EventSystems;
	
	public class UIGraphicsHitCheck : MonoBehaviour
	{
		[SerializeField] private int _iEventReceiveOrder;
		
		[SerializeField] private EEventReceive _eventReceiveMode = EEventReceive.Always;
		
		[SerializeField] private List<GameObject> _gos;
		
		private UIBlockList _blockList;
		
		public UnityEvent OnHit => _onHit;
		
		[SerializeField] private UnityEvent _onHit;
		
		public UnityEvent OnMiss => _onMiss;
		
		[SerializeField] private UnityEvent _onMiss;
		
		// Methods
		private void Start()
		{
			_blockList = new(default(GraphicRaycaster), _gos);
			
			_blockList.AutoFix();
			
			// A list that fails validation is dropped, after which HandlePointerDownEvent returns
			// without firing either event.
			if (!_blockList.Validate())
				_blockList = null;
			
			Register();
		}
		
		private void OnEnable()
		{
			Register();
		}
		
		private void OnDisable()
		{
			Unregister();
		}
		
		private void Register()
		{
			// Unity calls OnEnable before Start, so Register runs twice on first activation;
			// unsubscribing first keeps a single handler.
			Unregister();
			
			if (InputProcessor.Instance != default(InputProcessor))
				InputProcessor.Instance.RegisterPointerDown(HandlePointerDownEvent, _iEventReceiveOrder, _eventReceiveMode, null);
		}
		
		private void Unregister()
		{
			if (InputProcessor.Instance != default(InputProcessor))
				InputProcessor.Instance.UnregisterPointerDown(HandlePointerDownEvent, ushort.MaxValue);
		}
		
		private void HandlePointerDownEvent(object sender, PointerDownEventArgs e)
		{
			if (_blockList is null)
				return;
			
			Events.PointerEventData pointerData = new(Events.EventSystem.current);
			List<Events.RaycastResult> resultData = new();
			
			pointerData.position = e.PositionPointer;
			
			_blockList.GraphicRaycaster.Raycast(pointerData, resultData);
			
			bool bHit = false;
			
			// A hit means at least one blocking GameObject appears anywhere in the raycast
			// results; e.g. results [A, B] with GOsBlocking [C, B] give a hit.
			foreach (GameObject go in _blockList.GOsBlocking)
				if (resultData.Exists(raycastResult => raycastResult.gameObject == go))
				{
					bHit = true;
					break;
				}
			
			if (_onHit != default(UnityEvent) && bHit)
				_onHit.Invoke();
			
			if (_onMiss != default(UnityEvent) && !bHit)
				_onMiss.Invoke();
		}
	}
}
