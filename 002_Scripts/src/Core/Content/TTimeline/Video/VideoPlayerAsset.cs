using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Video;
using NordaVan.TCoreContent.TObject;

namespace NordaVan.TCoreContent.TTimeline.Video
{
	public class VideoPlayerAsset : PlayableAsset
	{
		[SerializeField]
		private ExposedReference<VideoPlayer> _videoPlayer = new ExposedReference<VideoPlayer> ();

		[SerializeField]
		private ExposedReference<VideoPlayerUrls> _videoPlayerUrls =
			new ExposedReference<VideoPlayerUrls> ();
		
		[SerializeField]
		private string _id;

		[SerializeField]
		private float _startTime = 0.0f;


		/// <summary>
		/// These fields are only used when the clip ends, in OnBehaviourPause.
		/// </summary>
		[Header ("Clear on end")]

		[SerializeField]
		private ExposedReference<RenderTextureFromResolution> _renderTextureFromResolution =
			new ExposedReference<RenderTextureFromResolution> ();

		[SerializeField]
		private bool _clearTexture;

		[SerializeField]
		private Color _clearColor;


		/// <summary>
		/// This method is called by Unity, and implemented by your custom PlayableAsset class to return the runtime
		/// playable implementation.
		/// </summary>
		/// <param name="graph"></param>
		/// <param name="owner"></param>
		/// <returns>A playable that implements the inherited behaviour.</returns>
		/// <remarks>
		/// Unity calls this method at initialization. If this method is not implemented, the PlayableAsset will play
		/// nothing.
		/// </remarks>
		/// <seealso cref="PlayableAsset.CreatePlayable"/>
		public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
		{
			// The behaviour takes no inputs.
			var playable = ScriptPlayable<VideoPlayerBehaviour>.Create(graph, 0);

			var behaviour = playable.GetBehaviour();

			// Get path and modify if url struct exists and has pair.
			var path = _id;
			var urlStruct = _videoPlayerUrls.Resolve (graph.GetResolver ());
			// GetURL sets path to null on a miss, so the raw _id is restored. For example, id
			// "intro" with no pair plays URL "intro".
			if (urlStruct != null && !urlStruct.GetURL (_id, out path))
				path = _id;
			
			behaviour.VideoPlayer = _videoPlayer.Resolve (graph.GetResolver ());
			behaviour.URL = path;
			behaviour.StartTime = _startTime;
			behaviour.RenderTextureFromResolution =
				_renderTextureFromResolution.Resolve (graph.GetResolver ());
			behaviour.ClearTexture= _clearTexture;
			behaviour.ClearColor = _clearColor;

			// Subscribes to prepareCompleted now, or does nothing if no VideoPlayer resolved.
			// OnPlayableDestroy unsubscribes.
			behaviour.Register ();

			return playable;
		}
	}
}
