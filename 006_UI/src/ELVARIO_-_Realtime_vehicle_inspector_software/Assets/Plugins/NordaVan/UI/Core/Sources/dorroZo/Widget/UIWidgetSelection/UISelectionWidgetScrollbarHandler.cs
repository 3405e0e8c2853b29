/*
 * Scrolls a vertical ScrollRect so the selected entry of a selection model comes into view, easing
 * the position over several frames. It scrolls once when registered and again on every
 * SelectedItem change. It also scrolls whenever the model view reports a new sorted order, which
 * it stores because the on-screen order can differ from the model's list.
 */
using System.Collections;
using System.ComponentModel;
using NordaVan.TCore.TDebug;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;
using UnityEngine.UI;

namespace NordaVan.TCoreUI.TUI
{
	public class UISelectionWidgetScrollbarHandler : MonoBehaviour
	{
		[SerializeField]
		private ScrollRect _scrollRect;
		[SerializeField]
		private SelectionWidgetModelView _widgetBuilder;
		[SerializeField]
		private SelectionWidgetModelComponent _modelComponent;
		[SerializeField]
		private float _centerTime = 0.3f;

		private SelectionWidgetModel Model { get; set; }
		/// <summary>
		/// Reads 0 and ignores writes when no ScrollRect is assigned.
		/// </summary>
		private float ScrollValue
		{
			get
			{
				if (_scrollRect == null)
				{
					return 0f;
				}
				return _scrollRect.verticalNormalizedPosition;
			}
			set
			{
				if (_scrollRect != null)
				{
					_scrollRect.verticalNormalizedPosition = value;
				}
			}
		}
		private Coroutine _currentCoroutine;
		/// <summary>
		/// Holds the latest order from SortingChanged; when present, index and count come from it
		/// rather than from the model list.
		/// </summary>
		private SelectionWidgetItem[] _sortedItemList;

		private void Start()
		{
			Initialize();
		}
		private void OnDestroy()
		{
			Unregister(Model);
		}
		protected virtual void Initialize()
		{
			if (!DebugHelper.AssertNonNull(_modelComponent, "[" + GetType() + ".Initialize] " + typeof(SelectionWidgetModelComponent) + " not found", this, LogType.Error))
			{
				return;
			}
			if (!DebugHelper.AssertNonNull(_modelComponent.Model, "[" + GetType() + ".Initialize] Model not set", this, LogType.Error))
			{
				return;
			}
			Model = _modelComponent.Model;
			Register(Model);
		}
		protected void Register(SelectionWidgetModel model)
		{
			if (model == null)
			{
				return;
			}
			model.PropertyChanged += HandlePropertyChanged;
			ScrollToActiveElement(model.SelectedItem);
			if (_widgetBuilder != null)
			{
				_widgetBuilder.SortingChanged += HandleItemListChanged;
			}
		}
		protected void Unregister(SelectionWidgetModel model)
		{
			if (model != null)
			{
				model.PropertyChanged -= HandlePropertyChanged;
			}
			if (_widgetBuilder != null)
			{
				_widgetBuilder.SortingChanged -= HandleItemListChanged;
			}
		}
		#region Event handler
		private void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			SelectionWidgetModel model = sender as SelectionWidgetModel;
			if (model == null)
			{
				return;
			}
			if (e.PropertyName == "SelectedItem")
			{
				ScrollToActiveElement(model.SelectedItem);
			}
		}
		public void HandleItemListChanged(SelectionWidgetItem[] itemlist)
		{
			_sortedItemList = itemlist;
			if (Model != null)
			{
				ScrollToActiveElement(Model.SelectedItem);
			}
		}
		#endregion

		private void ScrollToActiveElement(SelectionWidgetItem item)
		{
			if (Model == null)
			{
				return;
			}
			var itemList = Model.ItemList;
			if (itemList.NullOrEmptyGeneric() || item == null)
			{
				return;
			}
			int index = itemList.IndexOf(item);
			int count = itemList.Count;
			if (_sortedItemList != null && _sortedItemList.Length > 0)
			{
				index = System.Array.IndexOf(_sortedItemList, item);
				count = _sortedItemList.Length;
			}
			// Position 1 is the top, so the first item maps to 1 and the last to 0. With 5 items,
			// index 2 gives 1 - 2/4 = 0.5.
			float value = Mathf.Max(1 - (float)index / (count - 1), 0);
			// _currentCoroutine is passed by reference to CoroutineHelper together with the new
			// animation.
			CoroutineHelper.StartCoroutine(ref _currentCoroutine, this, SetScrollbarValueSmooth(value, _centerTime));
		}
		private IEnumerator SetScrollbarValueSmooth(float newValue, float smoothTime)
		{
			// Exact equality only catches a position already at the target; any other case runs
			// the loop.
			if (newValue == ScrollValue)
			{
				_currentCoroutine = null;
				yield break;
			}
			// velocity is local, so each new animation starts from rest.
			float velocity = 0f;
			do
			{
				// SmoothDamp moves one step toward the target each frame, taking roughly
				// smoothTime seconds (0.3 by default) to arrive.
				ScrollValue = Mathf.SmoothDamp(ScrollValue, newValue, ref velocity, smoothTime);
				yield return null;
			} while (!ScrollValue.ValueIsApproximately(newValue, 0.001f));
			// Clearing the handle marks that no animation is running.
			_currentCoroutine = null;
		}
	}
}
