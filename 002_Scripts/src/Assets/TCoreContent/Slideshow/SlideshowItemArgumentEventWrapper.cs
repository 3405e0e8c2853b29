/*
 * Splits a received slideshow item into its duration, sent to a float event, and its title, sent
 * to a string event; a null item sends nothing.
 */
using UnityEngine;

using NordaVan.TCore;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;

namespace NordaVan.TCoreContent.TModel.TSlideshow
{
	public class SlideshowItemArgumentEventWrapper : MonoBehaviour
	{
		[SerializeField]
		private FloatArgumentEvent _onDuration = null;
		[SerializeField]
		private StringArgumentEvent _onTitle = null;

		public void HandleSlideshowItem( Slideshow.SlideshowItem item )
		{
			if( item == null )
				return;
			
			if( _onDuration != null )
				_onDuration.Invoke( item.Duration );
			
			if( _onTitle != null )
				_onTitle.Invoke( item.Title );
		}
	}
}
