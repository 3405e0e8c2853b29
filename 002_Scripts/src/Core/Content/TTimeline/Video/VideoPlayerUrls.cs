/*
 * Serialized id-to-URL map for video lookups, optionally passing each found URL through a
 * VideoPlayerUrlPathModify.
 */
using System.Collections.Generic;
using NordaVan.TCore.TUtilities.TTypes.TDotNetExtended;
using UnityEngine;

namespace NordaVan.TCoreContent.TTimeline.Video
{
	public class VideoPlayerUrls : MonoBehaviour
	{
		[SerializeField]
		private VideoPlayerUrlPathModify _urlPathModify = null;

		[SerializeField]
		private List<PairStringString> _urlMap = new List<PairStringString>();

		public void Set(string id, string url)
		{
			// Updates the first pair with this key or appends a new one, so keys stay unique when
			// only Set adds them.
			var pair = GetPair (id);

			if (pair != null)
			{
				pair.Value = url;	
			}
			else
			{		
				_urlMap.Add(new PairStringString {	Key = id, Value = url });
			}
		}

		public void Unset(string id)
		{		
			// Also removes null entries as a side effect.
			_urlMap.RemoveAll((x) => (x == null) || (x.Key == id));
		}

		public string GetURL(string id)
		{
			var pair = GetPair (id);

			if (pair == null)
				return null;

			return _urlPathModify != null ? 
				_urlPathModify.ModifyPath (pair.Value) : pair.Value;
		}

		/// <returns></returns>
		public bool GetURL(string id, out string url)
		{
			// When the id is unknown, url stays null and false is returned.
			url = null;

			var pair = GetPair (id);

			if (pair == null)
				return false;

			url = _urlPathModify != null ? 
				_urlPathModify.ModifyPath (pair.Value) : pair.Value;

			return true;
		}

		/// <param name="id"></param>
		/// <returns></returns>
		private PairStringString GetPair(string id)
		{
			// Returns the first non-null pair whose key equals id, or null when none matches.
			return _urlMap.Find((x) => (x != null) && (x.Key == id));
		}
	}
}
