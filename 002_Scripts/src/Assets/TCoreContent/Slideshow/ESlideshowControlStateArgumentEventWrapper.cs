/*
 * Translates slideshow control states into ints and ints back into states, so components that use
 * only one of the two can be wired together in the inspector. Both directions use the same
 * optional table of int-state pairs and take the first pair whose side matches. With a null or
 * empty table, the enum's numeric value is used directly. State changes also fan out to one
 * parameterless event per state.
 */
using System;

using UnityEngine;
using UnityEngine.Events;

using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCore.TUtilities.TTypes.TDotNetExtended;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;

namespace NordaVan.TCoreContent.TModel.TSlideshow
{
	public class ESlideshowControlStateArgumentEventWrapper : MonoBehaviour
	{
		/// <summary>
		/// A closed, non-generic subclass so the pair can be serialized and edited as an array in
		/// the inspector.
		/// </summary>
		[Serializable]
		public class PairIntESlideshowControlState : Pair<int, SlideshowControl.ESlideshowControlState> { };

		[Header("Int to state mapping. Empty = use enum value")]
		[SerializeField]
		private PairIntESlideshowControlState[] _items = null;

		[Header("State to int")]
		[SerializeField]
		private IntArgumentEvent _onInt           = null;
		[SerializeField]
		private UnityEvent       _onStatePlaying  = null;
		[SerializeField]
		private UnityEvent       _onStatePaused   = null;
		[SerializeField]
		private UnityEvent       _onStateStopped  = null;

		public void HandleESlideshowControlState( SlideshowControl.ESlideshowControlState value )
		{
			if( _onInt != null )
			{
				if( DotNetHelper.NullOrEmptyGeneric( _items ) )
				{
					_onInt.Invoke( (int)value );
				}
				else
				{
					var pair = Array.Find( _items, (x) => x.Value == value );
					
					// With a table but no pair for this state, the method leaves here, so the
					// per-state events below are skipped too. For example, a table holding only
					// (10, Playing) turns Playing into 10 and ignores Paused entirely.
					if( pair == null )
						return;
					
					_onInt.Invoke( pair.Key );
				}
			}
			
			switch( value )
			{
				case SlideshowControl.ESlideshowControlState.Stopped:
					if( _onStateStopped != null ) _onStateStopped.Invoke();
					break;
				case SlideshowControl.ESlideshowControlState.Playing:
					if( _onStatePlaying != null ) _onStatePlaying.Invoke();
					break;
				case SlideshowControl.ESlideshowControlState.Paused:
					if( _onStatePaused  != null ) _onStatePaused.Invoke();
					break;
			}
		}

		[Header("Int to state")]
		[SerializeField]
		private SlideshowControl.ESlideshowControlStateArgumentEvent _onState = null;

		public void HandleInt( int value )
		{
			if( _onState == null )
				return;
			
			// Without a table the int is cast straight to the enum, so 2 becomes Paused.
			if( DotNetHelper.NullOrEmptyGeneric( _items ) )
			{
				_onState.Invoke( (SlideshowControl.ESlideshowControlState)value );
			}
			else
			{
				var pair = Array.Find( _items, (x) => x.Key == value );
				
				if( pair == null )
					return;
				
				_onState.Invoke( pair.Value );
			}
		}
	}
}
