/*
 * Timeline behaviour carrying a serialized string ID, exposed read-only through ID.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace NordaVan.TCoreContent.TTimeline
{
	[System.Serializable]
	public class TimelineClipIDBehaviour : PlayableBehaviour
	{
		[SerializeField]
		string _id;
		public string ID { get { return _id; } }
	}
}
