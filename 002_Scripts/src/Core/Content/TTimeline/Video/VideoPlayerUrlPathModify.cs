/*
 * Base hook that returns paths unchanged; subclasses override ModifyPath to rewrite them.
 */
using UnityEngine;

namespace NordaVan.TCoreContent.TTimeline.Video
{
	public class VideoPlayerUrlPathModify : MonoBehaviour
	{
		public virtual string ModifyPath(string path)
		{
			return path;
		}
	}
}
