/*
 * Drives a Slideshow by tracking the current slide index, a play state and the time spent on the
 * current slide, and reports every change through inspector-assigned UnityEvents. Index changes
 * are wrapped or clamped by the wrap mode, then the old slide is unset and the new one set; the
 * silent variant skips those notifications. While playing, one coroutine counts the slide's time
 * up to its Duration and then advances the index, which replaces it with a fresh coroutine for the
 * next slide. Setters that must also act on an unchanged value have Force variants.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.Video;

using NordaVan.TCore;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCore.TUtilities.TTypes.TDotNetExtended;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;

namespace NordaVan.TCoreContent.TModel.TSlideshow
{
	public class SlideshowControl : MonoBehaviour
	{
		/// <summary>
		/// Repeat steps from the last slide back to the first. Clamp holds at the ends, and
		/// automatic advance pauses on the last slide instead.
		/// </summary>
		public enum ESlideshowWrapMode
		{
			Repeat = 0,
			Clamp  = 1,
		}

		[SerializeField]
		private Slideshow _slideshow = null;

		/// <summary>
		/// Read when a timer coroutine starts. Slide changes already reset the time to 0 before
		/// that, so this only makes a difference when resuming from pause.
		/// </summary>
		[SerializeField][Help("If true, the slide time will be reset to 0 when changing to play state.\n"                +
		                      "Otherwise the slide will return on the currently set time.\n"                             +
                                      "Not resetting the time might lead to unwanted results/transitions.",
                                      HelpAttribute.EHelpAttributeColor.Blue)]
		private bool _bResetTimeOnPlayResume = true;

		[SerializeField][Help("Sets the current slide again (and invokes events) "    + 
		                      "when changing to play state.",
		                      HelpAttribute.EHelpAttributeColor.Blue)]
		private bool _bReSetSlideOnPlayResume = false;

		/// Slide set events
		
		[Header("Slide set events")]
		[SerializeField]
		private IntArgumentEvent          _onSlideUnsetInt = null;
		[SerializeField]
		private SlideshowItemArgumentEvent _onSlideUnset    = null;

		[SerializeField]
		private IntArgumentEvent          _onSlideSetInt = null;
		[SerializeField]
		private SlideshowItemArgumentEvent _onSlideSet    = null;
		[SerializeField]
		private IntArgumentEvent          _onIndexOutOfBounds = null;

		/// Play state change events
		
		public enum ESlideshowControlState
		{
			Stopped = 0,
			Playing = 1,
			Paused  = 2,
		}

		[Serializable]
		public class ESlideshowControlStateArgumentEvent : UnityEvent<ESlideshowControlState> {}

		[Header("Play state change events")]
		[SerializeField]
		private ESlideshowControlStateArgumentEvent _onStateChanged = null;
		
		/// Slideshow change events
		
		[Serializable]
		public class SlideshowItemArgumentEvent : UnityEvent<Slideshow.SlideshowItem> {}
		[Serializable]
		public class SlideshowArgumentEvent : UnityEvent<Slideshow> {}
		
		[Header("Slideshow change events")]
		[SerializeField]
		private SlideshowArgumentEvent     _onSlideshowGoingToChange = null;
		[SerializeField]
		private SlideshowArgumentEvent     _onSlideshowChanged       = null;
		
		/// Event - Slide time change - with argument : current slide set time
		
		[Header("Time events")]
		[SerializeField]
		private FloatArgumentEvent        _onTimeChanged      = null;
		[SerializeField]
		private FloatFloatArgumentEvent   _timeDurationChanged = new FloatFloatArgumentEvent();
		
		/// wrap mode
		
		[SerializeField]
		private ESlideshowWrapMode _wrapMode = ESlideshowWrapMode.Repeat;
		[Serializable]
		public class ESlideshowWrapModeArgumentEvent : UnityEvent<ESlideshowWrapMode> { }
		[Header("Wrap mode events")]
		[SerializeField]
		private ESlideshowWrapModeArgumentEvent _onWrapModeChanged = null;

		private ESlideshowControlState _slideshowControlState = ESlideshowControlState.Stopped;


		/// <summary>
		/// -1 means no slide is set yet; SlideIndexForce only unsets a previous slide when this is
		/// 0 or more.
		/// </summary>
		private int   _iSlideIndex   = -1;
		private float _fTime         = -1.0f;
		
		private UnityEngine.Coroutine _coroutine = null;
		
		public int SlideIndex
		{
			get
			{
				return _iSlideIndex;
			}
			set
			{
				// Compares after wrapping, so with 5 slides in Repeat mode, asking for 7 while on
				// slide 2 changes nothing.
				if( WrapIndex( value ) == SlideIndex )
					return;
				
				SlideIndexForce = value;
			}
		}
		
		/// <summary>
		/// Re-applies the index even if it is unchanged: unsets the old slide, wraps the value,
		/// resets the time, restarts the timer when playing, then sets the new slide with its
		/// events.
		/// </summary>
		public int SlideIndexForce
		{
			set
			{
				if( Slideshow != null && _iSlideIndex >= 0 )
				{
					Slideshow.SlideshowItem slideArgument = Slideshow.GetSlide( SlideIndex );
					
					if( slideArgument != null )
						slideArgument.InvokeOnUnset();
					
					if( _onSlideUnsetInt != null )
						_onSlideUnsetInt.Invoke( this._iSlideIndex );
					if( _onSlideUnset != null )
						_onSlideUnset.Invoke( slideArgument );
				}
				
				// out of bounds
				bool bIndexOutOfBounds = IndexOutOfBounds( value );
				// The out-of-bounds check above uses the raw value. With 5 slides in Repeat mode,
				// 5 becomes slide 0 but still reports out of bounds with 5. The check is false
				// without a slideshow.
				_iSlideIndex = WrapIndex( value );

				Time = 0.0f;
				CoroutineSetNextSlide = null;

				
				if( Slideshow == null )
					return;
				
				Slideshow.SlideshowItem slideshowItem = Slideshow.GetSlide( SlideIndex );
				
				if(     State == ESlideshowControlState.Playing
				     && Slideshow != null )
					StartSetNextSlideDelayedCoroutine( slideshowItem.Duration );
				
				// init slide
				slideshowItem.InvokeOnSet();
				
				if( _onSlideSetInt != null )
					_onSlideSetInt.Invoke( SlideIndex );
				if( _onSlideSet != null )
					_onSlideSet.Invoke( slideshowItem );
				
				// out of bounds
				if( bIndexOutOfBounds && _onIndexOutOfBounds != null )
					_onIndexOutOfBounds.Invoke( value );
			}
		}
		
		/// <summary>
		/// Moves to another slide without the set and unset notifications. The time is still reset,
		/// which fires the time events, and the timer restarts when playing. An index that wraps to
		/// the current one is ignored.
		/// </summary>
		public int SlideIndexSilent
		{
			set
			{
				value = WrapIndex( value );
				
				if( value == SlideIndex )
					return;
				
				_iSlideIndex = value;

				Time = 0.0f;
				CoroutineSetNextSlide = null;
				
				if( Slideshow == null )
					return;
				
				Slideshow.SlideshowItem slideshowItem = Slideshow.GetSlide( SlideIndex );
				
				if(     State == ESlideshowControlState.Playing
				     && Slideshow != null )
					StartSetNextSlideDelayedCoroutine( slideshowItem.Duration );
			}
		}
		
		public ESlideshowControlState State
		{
			get
			{
				return _slideshowControlState;
			}
			set
			{
				if( value == State )
					return;
				
				StateForce = value;
			}
		}
		
		/// <summary>
		/// Applies the state even if it is unchanged and fires the state event; any pending timer
		/// is cancelled first.
		/// </summary>
		public ESlideshowControlState StateForce
		{
			set
			{
				this._slideshowControlState = value;
				CoroutineSetNextSlide = null;
				
				switch( State )
				{
					case ESlideshowControlState.Playing:
						if( Slideshow != null )
						{
							// SlideIndexForce resets the time and, since the state is already
							// Playing, starts its own timer. That timer is cancelled and the old
							// time restored, so the timer started below can resume from it.
							if( _bReSetSlideOnPlayResume )
							{
								float oldTime = Time;
								SlideIndexForce = SlideIndex;
								CoroutineSetNextSlide = null;
								Time = oldTime;
							}
							
							StartSetNextSlideDelayedCoroutine( Slideshow.GetSlide( SlideIndex ).Duration );
						}
						break;
					case ESlideshowControlState.Stopped:
						// Rewinds through the checked setter, so if the show is already on slide 0
						// no slide events fire.
						SlideIndex = 0;
						break;
					case ESlideshowControlState.Paused:
						break;
				}
				
				if( _onStateChanged != null )
					_onStateChanged.Invoke( State );
			}
		}
		
		/// <summary>
		/// Integer entry points for int-argument events, cast directly to the state enum (0
		/// Stopped, 1 Playing, 2 Paused).
		/// </summary>
		public int StateInt
		{
			set
			{
				State = (ESlideshowControlState)value;
			}
		}
		public int StateForceInt
		{
			set
			{
				StateForce = (ESlideshowControlState)value;
			}
		}
		
		/// <summary>
		/// Swapping slideshows stops and rewinds, unsets the old slideshow's slide, installs the
		/// new one, sets its first slide with full notifications, and then restores the earlier
		/// play state.
		/// </summary>
		public Slideshow Slideshow
		{
			get
			{
				return this._slideshow;
			}
			set
			{
				if( value == Slideshow )
					return;
				
				if( _onSlideshowGoingToChange != null )
					_onSlideshowGoingToChange.Invoke( Slideshow );
				
				var oldState = State;
				CoroutineSetNextSlide = null;
				// Stopping fires the state event and rewinds to slide 0, so the unset below runs
				// on the old slideshow's first slide.
				State = ESlideshowControlState.Stopped;
				SlideIndex = 0;
				
				if( Slideshow != null )
				{
					Slideshow.SlideshowItem oldSlide = Slideshow.GetSlide( SlideIndex );
					
					if( oldSlide != null )
						oldSlide.InvokeOnUnset();
					
					if( _onSlideUnsetInt != null )
						_onSlideUnsetInt.Invoke( this._iSlideIndex );
					if( _onSlideUnset != null )
						_onSlideUnset.Invoke( oldSlide );
				}
				// Marked unset so that SlideIndexForce below does not unset a slide again against
				// the new slideshow.
				_iSlideIndex = -1;

				this._slideshow = value;
				
				if( _onSlideshowChanged != null )
					_onSlideshowChanged.Invoke( Slideshow );
				
				SlideIndexForce = 0;
				// The state is now Stopped, so an earlier Playing or Paused state is re-applied
				// through the checked setter, and Playing starts the timer on the new first slide.
				State = oldState;
			}
		}
		
		public ESlideshowWrapMode WrapMode
		{
			get
			{
				return _wrapMode;
			}
			set
			{
				if( value == WrapMode )
					return;
				
				_wrapMode = value;
				
				if( _onWrapModeChanged != null )
					_onWrapModeChanged.Invoke( WrapMode );
			}
		}
		
		private float Time
		{
			get
			{
				return this._fTime;
			}
			set
			{
				if( value == Time )
					return;
				
				TimeForce = value;
			}
		}
		
		/// <summary>
		/// Always notifies. The time-duration event carries the current slide's duration, or -1
		/// when there is no slideshow or slide.
		/// </summary>
		private float TimeForce
		{
			set
			{
				this._fTime = value;
				
				if( _onTimeChanged != null )
					_onTimeChanged.Invoke( this._fTime );
				
				if( _timeDurationChanged != null )
				{
					var currentSlide = Slideshow != null ? Slideshow.GetSlide( SlideIndex ) : null;
					_timeDurationChanged.Invoke( value,
					                             currentSlide != null ? currentSlide.Duration : -1.0f
					                            );
				}
			}
		}
		
		/// <summary>
		/// Assigning any value, including null, stops the previously stored coroutine; this is how
		/// every timer is cancelled.
		/// </summary>
		private UnityEngine.Coroutine CoroutineSetNextSlide
		{
			get
			{
				return this._coroutine;
			}
			set
			{
				if( _coroutine != null )
					StopCoroutine( this._coroutine );
				
				this._coroutine = value;
			}
		}
		
		public IntArgumentEvent OnSlideUnsetInt
		{
			get
			{
				return _onSlideUnsetInt;
			}
		}
		public SlideshowItemArgumentEvent OnSlideUnset
		{
			get
			{
				return _onSlideUnset;
			}
		}
		public IntArgumentEvent OnSlideSetInt
		{
			get
			{
				return _onSlideSetInt;
			}
		}
		public SlideshowItemArgumentEvent OnSlideSet
		{
			get
			{
				return _onSlideSet;
			}
		}
		
		public ESlideshowControlStateArgumentEvent OnStateChanged
		{
			get
			{
				return _onStateChanged;
			}
		}
		
		public SlideshowArgumentEvent OnSlideshowGoingToChange
		{
			get
			{
				return _onSlideshowGoingToChange;
			}
		}

		public SlideshowArgumentEvent OnSlideshowChanged
		{
			get
			{
				return _onSlideshowChanged;
			}
		}
		
		public FloatArgumentEvent OnTimeChanged
		{
			get
			{
				return _onTimeChanged;
			}
		}
		public FloatFloatArgumentEvent TimeDurationChanged
		{
			get
			{
				return this._timeDurationChanged;
			}
		}
		
		public  ESlideshowWrapModeArgumentEvent OnWrapModeChanged
		{
			get
			{
				return _onWrapModeChanged;
			}
		}
		
		private bool IndexOutOfBounds( int value )
		{
			if( this._slideshow == null )
				return false;

			return IndexOutOfBounds( value, this._slideshow.SlideCount );
		}
		private bool IndexOutOfBounds( int value, int count )
		{
			return (value < 0) || (value >= count);
		}

		private int WrapIndex( int value )
		{
			return WrapIndex( value,
			                  (this._slideshow != null) ? this._slideshow.SlideCount : 0,
			                  this._wrapMode
			                 );
		}
		/// <summary>
		/// Repeat takes the index modulo the count, using at least 1 so an empty slideshow never
		/// divides by zero; 7 with 5 slides gives 2. Clamp limits the index to 0..count-1, so 7
		/// gives 4, -3 gives 0, and an empty slideshow gives 0.
		/// </summary>
		private int WrapIndex( int value, int count, ESlideshowWrapMode wrapMode )
		{
			switch( wrapMode )
			{
				case ESlideshowWrapMode.Repeat:
					value = MathHelper.Mod( value, Mathf.Max( 1, count ) );
					break;
				case ESlideshowWrapMode.Clamp:
				default:
					value = Mathf.Clamp( value, 0, Mathf.Max( 0, count - 1 ) );
					break;
			}
			
			return value;
		}

		private void StartSetNextSlideDelayedCoroutine( float delay )
		{
			// Coroutines can't be started on an inactive GameObject, so the object is activated
			// first.
			gameObject.SetActive( true );

			CoroutineSetNextSlide = StartCoroutine( SetNextSlideDelayed( delay, _bResetTimeOnPlayResume ? 0.0f : this.Time ) );
		}
		/// <summary>
		/// Adds frame time until the slide's duration is reached, which is about 180 frames for a
		/// 3-second slide at 60 fps, then advances the slide. The index change cancels this
		/// coroutine and starts the next slide's.
		/// </summary>
		private IEnumerator SetNextSlideDelayed( float delay, float timeStart )
		{
			Time = timeStart;
			while( Time < delay )
			{
				Time += UnityEngine.Time.deltaTime;
				yield return null;
			}
			
			if( Slideshow != null )
			{
				switch( _wrapMode )
				{
					case ESlideshowWrapMode.Repeat:
					default:
						SlideIndex = SlideIndex + 1;
						break;
					case ESlideshowWrapMode.Clamp:
						// At the last slide, Clamp mode pauses instead of advancing, since the
						// index can't move past it.
						if( SlideIndex >= Slideshow.SlideCount - 1 )
							Pause();
						else
							SlideIndex = SlideIndex + 1;
						break;
				}
			}
		}

		/// Play
		public void Play()
		{
			State = ESlideshowControlState.Playing;
		}
		/// Pause
		public void Pause()
		{
			State = ESlideshowControlState.Paused;
		}
		/// Stop
		public void Stop()
		{
			State = ESlideshowControlState.Stopped;
		}
		
		public void TogglePlayPause()
		{
			if( State == ESlideshowControlState.Playing )
				Pause();
			else
				Play();
		}
		public void TogglePlayStop()
		{
			if( State == ESlideshowControlState.Playing )
				Stop();
			else
				Play();
		}
		
		/// <summary>
		/// Follows the current wrap mode; in Clamp mode, stepping past either end keeps the index
		/// and fires nothing.
		/// </summary>
		public void ChangeSlideIndexRelative( int offset )
		{
			SlideIndex = SlideIndex + offset;
		}
		
		/// <summary>
		/// Wraps modulo the slide count whatever the wrap mode is, so even in Clamp mode slide 4 of
		/// 5 plus 1 gives 0.
		/// </summary>
		public void ChangeSlideIndexRelativeWrapRepeat( int offset )
		{
			if( Slideshow == null )
				return;
			
			int indexNew = MathHelper.Mod( SlideIndex + offset, Slideshow.SlideCount );
			SlideIndex = indexNew;
		}
	}
}
