/*
 * Registers a set of UIBlockList entries with the UIRaycaster singleton at startup, optionally
 * auto-fixing and then validating each list first. The component removes itself when no
 * UIRaycaster exists and disables itself once Start has run.
 */
namespace NordaVan.TCoreUI.TUI
{
	using NordaVan.TCore.TUI;
	using NordaVan.TCore.TUtilities;
	using UnityEngine;
	
	[AddComponentMenu("UI/NordaVan/UIBlockableMultiple")]
	public class UIBlockableMultiple : MonoBehaviour
	{
		/// <summary>
		/// Register passes each entry to UIRaycaster.AddUIBlockList, and Unregister passes each to
		/// RemoveUIBlockList.
		/// </summary>
		public UIBlockList[] _blockLists;
		
		public bool _bAutoFix;
		
		public bool _bRegisterOnStart = true;
		
		// Methods
		private void Start()
		{
			if (UIRaycaster.Instance is null)
			{
				Object.Destroy(this);
				return;
			}
			
			// AutoFix runs before Validate so that validation sees the repaired lists.
			if (_bAutoFix)
				AutoFixBlockList();
			
			Validate();
			
			if (_bRegisterOnStart)
				Register();
			
			// Disable Object since Register / Unregister should be called manually
			enabled = false;
		}
		
		private void Register()
		{
			if (UIRaycaster.Instance is null)
				return;
			
			foreach (UIBlockList blockList in _blockLists)
				UIRaycaster.Instance.AddUIBlockList(blockList);
		}
		
		private void Unregister()
		{
			if (UIRaycaster.Instance is null)
				return;
			
			foreach (UIBlockList blockList in _blockLists)
				UIRaycaster.Instance.RemoveUIBlockList(blockList);
		}
		
		private void Validate()
		{
			foreach (UIBlockList blockList in _blockLists)
				blockList.Validate();
		}
		
		private void AutoFixBlockList()
		{
			foreach (UIBlockList blockList in _blockLists)
				blockList.AutoFix();
		}
	}
}
