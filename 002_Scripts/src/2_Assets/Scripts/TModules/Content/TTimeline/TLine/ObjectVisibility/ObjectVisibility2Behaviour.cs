using NordaVan.TCoreContent.TObject;
using NordaVan.TCoreContent.TObject.Visibility;
using UnityEngine;
using UnityEngine.Playables;


namespace NordaVan.TCoreContent.TTimeline.Video.ObjectVisibility
{
	[System.Serializable]
	public class ObjectVisibility2Behaviour : PlayableBehaviour
	{
		/// <summary>
		/// Serialized per clip and pushed to the bound object on every evaluated frame. It defaults
		/// to fully opaque.
		/// </summary>
		[SerializeField]
		private float _alpha = 1.0f;
		public float Alpha { get { return _alpha; } }


		/// <summary>
		/// This function is called when a frame in which the parent <see cref="Playable"/> is considered is re-evaluated.
		/// </summary>
		/// <param name="playable">Playable that owns this FrameData.</param>
		/// <param name="playerData">Value set with <see cref="PlayableOutput.SetUserData"/> or as object passed into <see
		/// cref="PlayableExtensions.SetUserData"/></param> <param name="info">Evaluation infos for the frame.</param>
		/// <remarks>This function is called when playing or scrubbing, but not paused.</remarks>
		public override void ProcessFrame(Playable playable, FrameData info, object playerData)
		{
			// Only a track bound to an ObjectVisibility2 receives the clip alpha; any other or
			// missing binding leaves the frame untouched.
			var objectVisibility2 = playerData as ObjectVisibility2;

			if (objectVisibility2 != null)
			{
				objectVisibility2.Alpha = _alpha;
			}
		}
	}
}
