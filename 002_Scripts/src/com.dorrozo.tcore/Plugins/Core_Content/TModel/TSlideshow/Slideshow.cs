/*
 * Holds an ordered array of slides, each with a duration, a title and set/unset UnityEvents. All
 * access goes through Slides, which substitutes a single default slide when the array is empty. As
 * a result SlideCount is at least 1, and GetSlide clamps any index into range.
 */
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using UnityEngine;
using UnityEngine.Events;

namespace NordaVan.TCoreContent.TModel.TSlideshow
{
	public class Slideshow : MonoBehaviour
	{
		[SerializeField]
		private SlideshowItem[] _slides;
		#region Array access
		private SlideshowItem[] Slides
		{
			get
			{
				if (_slides == null || _slides.Length == 0)
				{
					// Replaces the field itself, so the default slide stays on this instance after
					// the first access.
					_slides = new SlideshowItem[]
					{
						new SlideshowItem()
					};
				}

				return _slides;
			}
		}

		public int SlideCount
		{
			get { return Slides.Length; }
		}
		public SlideshowItem GetSlide(int index)
		{
			// With 3 slides, index 5 becomes 2 and -1 becomes 0.
			index = Mathf.Clamp(index, 0, SlideCount - 1);
			return Slides[index];
		}
		#endregion

		[System.Serializable]
		public class SlideshowItem
		{
			[SerializeField]
			private float _fDuration = 1.0f;
			[SerializeField]
			private string _sTitle;
			[SerializeField]
			[ReorderableEvent]
			private UnityEvent _onSet;
			[SerializeField]
			[ReorderableEvent]
			private UnityEvent _onUnset;

			public float Duration
			{
				get { return _fDuration; }
			}
			public string Title
			{
				get { return _sTitle; }
			}
			public UnityEvent OnSet
			{
				get { return _onSet; }
			}
			public UnityEvent OnUnset
			{
				get { return _onUnset; }
			}

			public void InvokeOnSet()
			{
				// The event fields may be null, so each invoke is guarded.
				if (_onSet != null)
				{
					_onSet.Invoke();
				}
			}
			public void InvokeOnUnset()
			{
				if (_onUnset != null)
				{
					_onUnset.Invoke();
				}
			}
		}
	}
}
