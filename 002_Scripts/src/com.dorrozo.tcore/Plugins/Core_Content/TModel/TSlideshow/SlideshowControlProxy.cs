/*
 * Forwards commands and events between scene objects and a SlideshowControl located at runtime.
 * The SlideshowControlCache property finds a control with FindObjectOfType on first use. Whenever
 * the cached control changes, it moves the listener registration from the old control to the new
 * one. Each Handle method re-raises the control's event on the matching serialized event of this
 * proxy. Setters and commands do nothing when no control exists, and getters return fallbacks:
 * slide 0, Paused, Clamp.
 */
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;
using UnityEngine;
using UnityEngine.Events;

namespace NordaVan.TCoreContent.TModel.TSlideshow
{
	public class SlideshowControlProxy : MonoBehaviour
	{
		#region Events
		[SerializeField]
		private FloatFloatArgumentEvent _timeDurationChanged = new FloatFloatArgumentEvent();
		#endregion

		/// <summary>
		/// Holds the control whose events this proxy is currently subscribed to.
		/// </summary>
		private SlideshowControl _slideshowControlCache;

		public SlideshowControl SlideshowControlCache
		{
			get
			{
				if (_slideshowControlCache == null)
				{
					// Assigns through the setter rather than the field so that Register runs. If
					// no control exists, the scene search repeats on every access. Because Unity's
					// equality treats a destroyed control as null, a destroyed control also
					// triggers a new search.
					SlideshowControlCache = FindObjectOfType< SlideshowControl >();
				}
				return _slideshowControlCache;
			}
			set
			{
				// Stops a reassignment of the same control from unsubscribing and resubscribing.
				if (value == _slideshowControlCache)
				{
					// Do nothing
					return;
				}

				// The old control must be unsubscribed before the field is overwritten; otherwise
				// its events would keep calling this proxy.
				Unregister(_slideshowControlCache);

				_slideshowControlCache = value;

				Register(_slideshowControlCache);
			}
		}

		/// <summary>
		/// Write-only; the assigned slideshow is passed straight to the control.
		/// </summary>
		public Slideshow Slideshow
		{
			set
			{
				if (SlideshowControlCache == null)
				{
					return;
				}

				SlideshowControlCache.Slideshow = value;
			}
		}

		public int SlideIndex
		{
			get
			{
				if (SlideshowControlCache != null)
				{
					return SlideshowControlCache.SlideIndex;
				}
				return 0;
			}
			set
			{
				if (SlideshowControlCache != null)
				{
					SlideshowControlCache.SlideIndex = value;
				}
			}
		}
		/// <summary>
		/// The Force and Silent variants are passed unchanged to the same-named members of the
		/// control, which define their behavior.
		/// </summary>
		public int SlideIndexForce
		{
			set
			{
				if (SlideshowControlCache != null)
				{
					SlideshowControlCache.SlideIndexForce = value;
				}
			}
		}
		public int SlideIndexSilent
		{
			set
			{
				if (SlideshowControlCache != null)
				{
					SlideshowControlCache.SlideIndexSilent = value;
				}
			}
		}

		public SlideshowControl.ESlideshowControlState State
		{
			get
			{
				if (SlideshowControlCache != null)
				{
					return SlideshowControlCache.State;
				}
				// Fallback reported when no control exists.
				return SlideshowControl.ESlideshowControlState.Paused;
			}
			set
			{
				if (SlideshowControlCache != null)
				{
					SlideshowControlCache.State = value;
				}
			}
		}
		public SlideshowControl.ESlideshowControlState StateForce
		{
			set
			{
				if (SlideshowControlCache != null)
				{
					SlideshowControlCache.StateForce = value;
				}
			}
		}
		/// <summary>
		/// Int-typed setters forwarded to the control's int variants of State.
		/// </summary>
		public int StateInt
		{
			set
			{
				if (SlideshowControlCache != null)
				{
					SlideshowControlCache.StateInt = value;
				}
			}
		}
		public int StateForceInt
		{
			set
			{
				if (SlideshowControlCache != null)
				{
					SlideshowControlCache.StateForceInt = value;
				}
			}
		}

		public SlideshowControl.ESlideshowWrapMode WrapMode
		{
			get
			{
				if (SlideshowControlCache != null)
				{
					return SlideshowControlCache.WrapMode;
				}
				return SlideshowControl.ESlideshowWrapMode.Clamp;
			}
			set
			{
				if (SlideshowControlCache != null)
				{
					SlideshowControlCache.WrapMode = value;
				}
			}
		}

		#region OnSlideUnset
		/// <summary>
		/// Listeners attach to these events on the proxy instead of to the control, so they keep
		/// working when the cached control changes.
		/// </summary>
		[Header("Slide set events")]
		[SerializeField]
		private IntArgumentEvent _onSlideUnsetInt;
		[SerializeField]
		private SlideshowControl.SlideshowItemArgumentEvent _onSlideUnset;

		public IntArgumentEvent OnSlideUnsetInt { get { return _onSlideUnsetInt; } }
		public SlideshowControl.SlideshowItemArgumentEvent OnSlideUnset { get { return _onSlideUnset; } }
		#endregion

		#region OnSlideSet
		[SerializeField]
		private IntArgumentEvent _onSlideSetInt;
		[SerializeField]
		private SlideshowControl.SlideshowItemArgumentEvent _onSlideSet;

		public IntArgumentEvent OnSlideSetInt { get { return _onSlideSetInt; } }
		public SlideshowControl.SlideshowItemArgumentEvent OnSlideSet { get { return _onSlideSet; } }
		#endregion
		#region OnStateChanged
		[Header("Play state change events")]
		[SerializeField]
		private SlideshowControl.ESlideshowControlStateArgumentEvent _onStateChanged;

		public SlideshowControl.ESlideshowControlStateArgumentEvent OnStateChanged { get { return _onStateChanged; } }
		#endregion

		#region OnSlideshow
		[Header("Slideshow change events")]
		[SerializeField]
		private SlideshowControl.SlideshowArgumentEvent _onSlideshowGoingToChange;
		[SerializeField]
		private SlideshowControl.SlideshowArgumentEvent _onSlideshowChanged;

		public SlideshowControl.SlideshowArgumentEvent OnSlideshowGoingToChange { get { return _onSlideshowGoingToChange; } }
		public SlideshowControl.SlideshowArgumentEvent OnSlideshowChanged { get { return _onSlideshowChanged; } }
		#endregion

		#region OnTime
		[Header("Time events")]
		[SerializeField]
		private FloatArgumentEvent _onTimeChanged;

		public FloatArgumentEvent OnTimeChanged { get { return _onTimeChanged; } }
		public FloatFloatArgumentEvent TimeDurationChanged { get { return _timeDurationChanged;	} }
		#endregion

		#region OnWrapMode
		[Header("Wrap mode events")]
		[SerializeField]
		private SlideshowControl.ESlideshowWrapModeArgumentEvent _onWrapModeChanged;

		public SlideshowControl.ESlideshowWrapModeArgumentEvent OnWrapModeChanged { get { return _onWrapModeChanged; } }
		#endregion

		/// <summary>
		/// Uses the field rather than the property so that destruction never starts a scene search.
		/// </summary>
		void OnDestroy()
		{
			Unregister(_slideshowControlCache);
		}

		private void Register(SlideshowControl slideshowControl)
		{
			if (slideshowControl == null)
			{
				return;
			}

			// Clearing first keeps a repeated Register from attaching the same handlers twice,
			// since UnityEvent accepts duplicate listeners.
			Unregister(slideshowControl);

			// This list of handlers must stay in step with Unregister; a handler added here but
			// not removed there would stay attached to an old control.
			slideshowControl.OnSlideUnsetInt.AddListener(HandleOnSlideUnsetInt);
			slideshowControl.OnSlideUnset.AddListener(HandleOnSlideUnset);
			slideshowControl.OnSlideSetInt.AddListener(HandleOnSlideSetInt);
			slideshowControl.OnSlideSet.AddListener(HandleOnSlideSet);
			slideshowControl.OnStateChanged.AddListener(HandleOnStateChanged);
			slideshowControl.OnSlideshowGoingToChange.AddListener(HandleOnSlideshowGoingToChange);
			slideshowControl.OnSlideshowChanged.AddListener(HandleOnSlideshowChanged);
			slideshowControl.OnTimeChanged.AddListener(HandleOnTimeChanged);
			slideshowControl.TimeDurationChanged.AddListener(HandleTimeDurationChanged);
			slideshowControl.OnWrapModeChanged.AddListener(HandleOnWrapModeChanged);
		}

		private void Unregister(SlideshowControl slideshowControl)
		{
			if (slideshowControl == null)
			{
				return;
			}

			slideshowControl.OnSlideUnsetInt.RemoveListener(HandleOnSlideUnsetInt);
			slideshowControl.OnSlideUnset.RemoveListener(HandleOnSlideUnset);
			slideshowControl.OnSlideSetInt.RemoveListener(HandleOnSlideSetInt);
			slideshowControl.OnSlideSet.RemoveListener(HandleOnSlideSet);
			slideshowControl.OnStateChanged.RemoveListener(HandleOnStateChanged);
			slideshowControl.OnSlideshowGoingToChange.RemoveListener(HandleOnSlideshowGoingToChange);
			slideshowControl.OnSlideshowChanged.RemoveListener(HandleOnSlideshowChanged);
			slideshowControl.OnTimeChanged.RemoveListener(HandleOnTimeChanged);
			slideshowControl.TimeDurationChanged.RemoveListener(HandleTimeDurationChanged);
			slideshowControl.OnWrapModeChanged.RemoveListener(HandleOnWrapModeChanged);
		}

		#region Handling
		private void HandleOnSlideUnsetInt(int value)
		{
			// Every handler forwards its arguments unchanged and does nothing when the proxy's
			// event is null.
			if (_onSlideUnsetInt != null)
			{
				_onSlideUnsetInt.Invoke(value);
			}
		}

		private void HandleOnSlideUnset(Slideshow.SlideshowItem slide)
		{
			if (_onSlideUnset != null)
			{
				_onSlideUnset.Invoke(slide);
			}
		}

		private void HandleOnSlideSetInt(int value)
		{
			if (_onSlideSetInt != null)
			{
				_onSlideSetInt.Invoke(value);
			}
		}

		private void HandleOnSlideSet(Slideshow.SlideshowItem slide)
		{
			if (_onSlideSet != null)
			{
				_onSlideSet.Invoke(slide);
			}
		}

		private void HandleOnStateChanged(SlideshowControl.ESlideshowControlState state)
		{
			if (_onStateChanged != null)
			{
				_onStateChanged.Invoke(state);
			}
		}

		private void HandleOnSlideshowGoingToChange(Slideshow value)
		{
			if (_onSlideshowGoingToChange != null)
			{
				_onSlideshowGoingToChange.Invoke(value);
			}
		}

		private void HandleOnSlideshowChanged(Slideshow value)
		{
			if (_onSlideshowChanged != null)
			{
				_onSlideshowChanged.Invoke(value);
			}
		}

		private void HandleOnTimeChanged(float value)
		{
			if (_onTimeChanged != null)
			{
				_onTimeChanged.Invoke(value);
			}
		}

		/// <summary>
		/// Passes both the time value and the duration on in the same order they are received.
		/// </summary>
		private void HandleTimeDurationChanged(float value, float duration)
		{
			if (_timeDurationChanged != null)
			{
				_timeDurationChanged.Invoke(value, duration);
			}
		}

		private void HandleOnWrapModeChanged(SlideshowControl.ESlideshowWrapMode value)
		{
			if (_onWrapModeChanged != null)
			{
				_onWrapModeChanged.Invoke(value);
			}
		}
		#endregion

		#region Functions
		/// <summary>
		/// Each command reads the property, which may trigger a scene search, and is silently
		/// ignored when no control is found.
		/// </summary>
		public void Play()
		{
			if (SlideshowControlCache != null)
			{
				SlideshowControlCache.Play();
			}
		}

		public void Pause()
		{
			if (SlideshowControlCache != null)
			{
				SlideshowControlCache.Pause();
			}
		}

		public void Stop()
		{
			if (SlideshowControlCache != null)
			{
				SlideshowControlCache.Stop();
			}
		}

		public void TogglePlayPause()
		{
			if (SlideshowControlCache != null)
			{
				SlideshowControlCache.TogglePlayPause();
			}
		}

		public void TogglePlayStop()
		{
			if (SlideshowControlCache != null)
			{
				SlideshowControlCache.TogglePlayStop();
			}
		}

		/// <summary>
		/// The offset is passed as is; wrapping and clamping are decided by the control.
		/// </summary>
		public void ChangeSlideIndexRelative(int offset)
		{
			if (SlideshowControlCache != null)
			{
				SlideshowControlCache.ChangeSlideIndexRelative(offset);
			}
		}

		public void ChangeSlideIndexRelativeWrapRepeat(int offset)
		{
			if (SlideshowControlCache != null)
			{
				SlideshowControlCache.ChangeSlideIndexRelativeWrapRepeat(offset);
			}
		}
		#endregion
	}
}
