/*
 * Recolors a set of graphics to match the selection state reported by the UIButtonExtendTransition
 * on the same object. Each item resolves its scheme through the base Apply, and Refresh pushes the
 * current state's color to every item. Awake subscribes to the transition's state changes and
 * seeds the current state. It can also hook a UIMultiStateButton, whose changes only refresh. When
 * monitoring is on, it attaches helper components so a re-enabled graphic gets its color back.
 * OnDestroy detaches these handlers. Until an item has a scheme, its DoStateTransition does
 * nothing, so colors first show once Apply has run.
 */
using System;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCore.TUtilities.TTypes.TUnityExtended;
using NordaVan.TCoreUI.TUI.TComponents;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace NordaVan.TCoreUI.TUI
{
	[RequireComponent(typeof(UIButtonExtendTransition))]
	public partial class ColorSchemedMultiStateTransition : ColorSchemedObjects<ColorSchemedMultiStateTransition.Item>
	{
		/// <summary>
		/// One recolored graphic plus the scheme key inherited from the base item; the resolved
		/// scheme and the graphic's CanvasRenderer are cached per item.
		/// </summary>
		[Serializable]
		public class Item : ColorSchemedObjectsItem
		{
			[SerializeField]
			private Graphic _graphic;

			/// <summary>
			/// Cache filled lazily by the CanvasRenderer property and reset when Graphic changes,
			/// so the lookup repeats for the new graphic.
			/// </summary>
			private CanvasRenderer _canvasRenderer;

			/// <summary>
			/// Null until Apply finds a scheme for ID; while null, DoStateTransition returns
			/// without touching the graphic.
			/// </summary>
			private SOUIColorScheme ColorScheme
			{
				get;
				set;
			}

			public Graphic Graphic
			{
				get
				{
					return _graphic;
				}
				set
				{
					if (value == _graphic)
					{
						return;
					}

					_graphic = value;
					_canvasRenderer = null;
				}
			}

			public CanvasRenderer CanvasRenderer
			{
				get
				{
					// If the graphic has no CanvasRenderer, the cache stays null and GetComponent
					// runs again on every access.
					if (_canvasRenderer == null && _graphic != null)
					{
						_canvasRenderer = _graphic.GetComponent<CanvasRenderer>();
					}

					return _canvasRenderer;
				}
			}

			/// <summary>
			/// Stores whatever the manager returns for ID, replacing any earlier scheme; a null
			/// manager leaves the earlier scheme in place.
			/// </summary>
			public override void Apply(ColorSchemeManager colorManager)
			{
				if (colorManager == null)
				{
					return;
				}

				ColorScheme = colorManager.GetColorScheme(ID);
			}

			public void DoStateTransition(SelectionStatePublic state, float duration)
			{
				// Reading the CanvasRenderer property here also fills _canvasRenderer, which the
				// direct-set path at the end of this method relies on.
				if (_graphic == null || ColorScheme == null || CanvasRenderer == null)
				{
					return;
				}

				Color color;

				switch (state)
				{
					case SelectionStatePublic.Normal:
						{
							color = ColorScheme.ColorSelectableNormal;
							break;
						}
					case SelectionStatePublic.Highlighted:
						{
							color = ColorScheme.ColorSelectableHighlight;
							break;
						}
					case SelectionStatePublic.Pressed:
						{
							color = ColorScheme.ColorSelectablePressed;
							break;
						}
					case SelectionStatePublic.Disabled:
						{
							color = ColorScheme.ColorSelectableDisabled;
							break;
						}
					// Any other state value, including the initial sentinel held in _stateCurrent,
					// renders black.
					default:
						{
							color = Color.black;
							break;
						}
				}

				// An inactive graphic cannot run a tween, so the color is written straight to its
				// CanvasRenderer instead. CrossFadeColor is called with ignoreTimeScale and
				// useAlpha both true.
				if (_graphic.gameObject.activeInHierarchy)
				{
					_graphic.CrossFadeColor(color, duration, true, true);
					return;
				}

				_canvasRenderer.SetColor(color);
			}
		}

		/// <summary>
		/// Starts as a value cast from int.MaxValue so the first real state reported differs from
		/// it and is not dropped by the equality check in HandlStateTransitionChanged.
		/// </summary>
		private SelectionStatePublic _stateCurrent = (SelectionStatePublic)int.MaxValue;

		/// <summary>
		/// Fade time passed to CrossFadeColor; measured in unscaled time because ignoreTimeScale is
		/// passed true.
		/// </summary>
		[SerializeField] 
		private float _fadeDuration;

		[SerializeField]
		[Help("Disabling and re-enabling graphics does not keep color state.\nIf monitor active changed is true, the state will be re-applied when graphic is re-enabled.\nOnly applies to items in this component (e.g. not Button transitions)", HelpAttribute.EHelpAttributeColor.Grey)]
		private bool _monitorActiveChanged;

		/// <summary>
		/// Without a UIButtonExtendTransition there is no state source, so the component goes to
		/// the ComponentHelper call and subscribes to nothing.
		/// </summary>
		private void Awake()
		{
			UIButtonExtendTransition transition = gameObject.GetComponent<UIButtonExtendTransition>();

			if (transition == null)
			{
				ComponentHelper.ComponentDestroyDeleteEmptyGameObject(this, true, false);
				return;
			}

			// Removing before adding keeps this handler attached at most once.
			transition.OnSelectionStateChanged -= HandlStateTransitionChanged;
			transition.OnSelectionStateChanged += HandlStateTransitionChanged;

			// Optional
			UIMultiStateButton multiStateButton = gameObject.GetComponent<UIMultiStateButton>();

			if (multiStateButton != null)
			{
				// A multi-state change does not alter the selection state; it only repaints with
				// the current one.
				multiStateButton._onStateChanged += HandleMultiStateButtonStateChanged;
			}

			// Read only here, so changing the flag after Awake has no effect. Each item with a
			// graphic gets its own helper, so two items sharing one graphic add two helpers.
			if (_monitorActiveChanged)
			{
				foreach (Item child in _items)
				{
					if (child == null || child.Graphic == null)
					{
						continue;
					}

					ActiveChangedHelper helper = child.Graphic.gameObject.AddComponent<ActiveChangedHelper>();

					if (helper != null)
					{
						// The payload tells the shared handler which single item to recolor when
						// this graphic is enabled again.
						helper.Payload = child;
						helper.OnEnabled += HandleChildActiveChanged;
					}
				}
			}

			// Seeds _stateCurrent from the transition's present state so a state is known before
			// any change event arrives.
			HandlStateTransitionChanged(null, transition.State);
		}

		/// <summary>
		/// Unsubscribes from every helper found on the item graphics, whether or not monitoring was
		/// on; the helper components themselves stay on the graphics.
		/// </summary>
		private void OnDestroy()
		{
			UIButtonExtendTransition transition = gameObject.GetComponent<UIButtonExtendTransition>();

			if (transition != null)
			{
				transition.OnSelectionStateChanged -= HandlStateTransitionChanged;
			}

			UIMultiStateButton multiStateButton = gameObject.GetComponent<UIMultiStateButton>();

			if (multiStateButton != null)
			{
				multiStateButton._onStateChanged -= HandleMultiStateButtonStateChanged;
			}

			foreach (Item child in _items)
			{
				if (child == null || child.Graphic == null)
				{
					continue;
				}

				ActiveChangedHelper helper = child.Graphic.gameObject.GetComponent<ActiveChangedHelper>();

				if (helper != null)
				{
					helper.OnEnabled -= HandleChildActiveChanged;
				}
			}
		}

		/// <summary>
		/// Reapplies the current colors whenever this component is enabled.
		/// </summary>
		private void OnEnable()
		{
			Refresh();
		}

		private void HandlStateTransitionChanged(object sender, SelectionStatePublic state)
		{
			// Ignoring repeats avoids restarting a fade for a state that is already shown.
			if (state == _stateCurrent)
			{
				return;
			}

			_stateCurrent = state;
			Refresh();
		}

		private void HandleMultiStateButtonStateChanged(object sender, int state)
		{
			Refresh();
		}

		/// <summary>
		/// Runs after item schemes are re-resolved (from Start or the Items and ColorManager
		/// setters), so the new schemes are painted at once.
		/// </summary>
		protected override void Apply()
		{
			base.Apply();
			Refresh();
		}

		#region Helpers

		/// <summary>
		/// Uses the stored state and duration, so it can be called at any time; items without a
		/// graphic, scheme or renderer are skipped inside DoStateTransition.
		/// </summary>
		public void Refresh()
		{
			foreach (Item item in _items)
			{
				item.DoStateTransition(_stateCurrent, _fadeDuration);
			}
		}

		/// <summary>
		/// Exists only to forward its GameObject's OnEnable to the owning component, passing itself
		/// so the handler can read Payload.
		/// </summary>
		private class ActiveChangedHelper : MonoBehaviour
		{
			public Item Payload;

			public event Action<ActiveChangedHelper> OnEnabled;

			private void OnEnable()
			{
				OnEnabled?.Invoke(this);
			}
		}

		/// <summary>
		/// Recolors only the item whose graphic was re-enabled, not the whole list.
		/// </summary>
		private void HandleChildActiveChanged(ActiveChangedHelper arg)
		{
			if (arg.Payload != null)
			{
				arg.Payload.DoStateTransition(_stateCurrent, _fadeDuration);
			}
		}

		#endregion
	}
}
