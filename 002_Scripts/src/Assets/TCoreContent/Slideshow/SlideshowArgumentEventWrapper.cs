/*
 * Forwards the slide count of each received slideshow to an int event; a null slideshow is
 * ignored.
 */
using UnityEngine;

using NordaVan.TCore;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;

namespace NordaVan.TCoreContent.TModel.TSlideshow
{
	public class SlideshowArgumentEventWrapper : MonoBehaviour
	{
		[SerializeField]
		private IntArgumentEvent _onSlideCountChanged = null;

		public void HandleSlideshow( Slideshow arg )
		{
			if( arg == null )
				return;
			
			if( _onSlideCountChanged != null )
				_onSlideCountChanged.Invoke( arg.SlideCount );
		}
	}
}
