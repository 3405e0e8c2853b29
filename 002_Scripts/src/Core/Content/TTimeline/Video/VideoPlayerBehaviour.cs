using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Video;
using NordaVan.TCoreContent.TObject;

namespace NordaVan.TCoreContent.TTimeline.Video
{
	public class VideoPlayerBehaviour : PlayableBehaviour
	{
		public VideoPlayer VideoPlayer { get; set; }

		public string URL { get; set; }

		public float StartTime { get; set; }

		public RenderTextureFromResolution RenderTextureFromResolution { get; set; }

		public bool ClearTexture { get; set; }

		public Color ClearColor { get; set; }

		/// <summary>
		/// Clip start plus the clip-local time at play. For example, StartTime 2 resumed 3.5 s into
		/// the clip seeks to 5.5.
		/// </summary>
		float StartTimeModified { get { return this.StartTime + _startTimeOffset; } }

		/// <summary>
		/// At most 0.01 s, and smaller at high frame rates. For example, 60 fps gives 0.01 and 200
		/// fps gives 0.005.
		/// </summary>
		float TimeEpsilon { get { return Mathf.Min (0.01f, Time.unscaledDeltaTime); } }


		private bool _restart = false;

		private float _startTimeOffset = 0.0f;
		private bool _isActive = false;

		/// <summary>
		/// registers videoPlayer prepare callback
		/// </summary>
		public void Register()
		{
			if (VideoPlayer == null)
				return;

			// Unsubscribing first prevents a second subscription.
			this.Unregister ();

			VideoPlayer.prepareCompleted += HandleVideoPlayerPrepareCompleted;
		}

		/// <summary>
		/// unregister
		/// </summary>
		public void Unregister()
		{
			if (VideoPlayer == null)
				return;

			VideoPlayer.prepareCompleted -= HandleVideoPlayerPrepareCompleted;
		}

		/// <summary>
		/// sets the video time to the start time once preparation has completed
		/// </summary>
		/// <param name="videoPlayer"></param>
		private void HandleVideoPlayerPrepareCompleted(VideoPlayer videoPlayer)
		{
			// Preparation can finish after the clip paused; it is ignored then.
			if (VideoPlayer == null || !this._isActive)
				return;

			VideoPlayer.time = StartTimeModified;
			VideoPlayer.Play ();
		}

		/// <summary>
		/// This function is called when the scheduled time of the parent <see cref="Playable"/> is reached
		/// </summary>
		/// <param name="playable">Playable that owns this FrameData.</param>
		/// <remarks>This function may be called at unknown times, following a time change. It is advised that
		/// implementors provide an <see cref="OnBehaviourBecomeRelevant"/> implementation as true equivalent to
		/// this.</remarks>
		public override void PrepareFrame(Playable playable, FrameData info)
		{	
			if (!Application.isPlaying)
				return;

			if (VideoPlayer == null || !VideoPlayer.isPlaying)
				return;

			// The video is set to ExternalTime in OnBehaviourPlay. Feeding the clip time keeps it
			// on the timeline clock, but only in play mode while playing.
			VideoPlayer.externalReferenceTime = playable.GetTime ();
		}

		/// <summary>
		/// See <see cref="IPlayableBehaviour.OnPlayableDestroy"/>.
		/// </summary>
		/// <param name="playable">The playable this behaviour is part of.</param>
		/// <seealso cref="ScriptPlayable{T}.GetBehaviour"/>
		public override void OnPlayableDestroy(Playable playable)
		{
			base.OnPlayableDestroy (playable);

			this.Unregister ();
		}

		/// <summary>
		/// This function is called when the <see cref="PlayState"/> of the parent <see cref="Playable"/> becomes
		/// <see cref="PlayState.Paused"/>.
		/// </summary>
		/// <param name="playable">Playable that owns this FrameData.</param>
		/// <remarks>This functions is called if the timeline is stopped as well as paused, and the time loops. It is
		/// advised that implementors not hold on to unmanaged resources, and instead perform all necessary cleanup within
		/// <see cref="OnBehaviourPause"/>, as it is possible timelines will never be destroyed.</remarks>
		public override void OnBehaviourPause(Playable playable, FrameData info)
		{
			base.OnBehaviourPause (playable, info);

			// Cleared before the early return, so a late prepareCompleted is ignored in edit mode
			// too.
			this._isActive = false;

			if (!Application.isPlaying || VideoPlayer == null)
				return;

			var duration = playable.GetDuration ();

			// Within TimeEpsilon of the end counts as finished. For example, duration 10, time
			// 9.995 and epsilon 0.01 stop the video; otherwise it pauses so a resume continues.
			var restart = playable.GetTime () + TimeEpsilon >= duration;

			_restart = restart;

			if (restart)
			{
				VideoPlayer.Stop();

				if (ClearTexture && RenderTextureFromResolution != null)
				{
					RenderTextureFromResolution.ClearRenderTexture (ClearColor);
				}
			}
			else
				VideoPlayer.Pause();
		}

		/// <summary>
		/// This function is called when the <see cref="PlayState"/> of the parent <see cref="Playable"/> becomes <see
		/// cref="PlayState.Playing"/>.
		/// </summary>
		/// <param name="playable">Playable that owns this FrameData.</param>
		/// <remarks>If this Playable is scheduled to play instantly with <see cref="Playable.Play()"/>, <see cref="PrepareFrame"/>
		/// will be called to allow time for preroll before the <see cref="Playable"/> actually start playing..</remarks>
		public override void OnBehaviourPlay(Playable playable, FrameData info)
		{
			base.OnBehaviourPlay (playable, info);

			if (!Application.isPlaying || VideoPlayer == null)
				return;

			_isActive = true;

			double time = playable.GetTime ();

			// Entering mid-clip seeks the video to the matching position.
			_startTimeOffset = (float)time;

			// With the URL already loaded there is no new Prepare; the video seeks and plays at
			// once.
			if (VideoPlayer.url == this.URL)
			{
				Debug.Log ("[XBehaviour.OnBehaviourPlay] url already set");

				// don't know exactly why. but this synchonizes..
				VideoPlayer.time = StartTimeModified;
				VideoPlayer.Play ();
			}
			else
			{
				// A new URL needs Prepare; playback starts in HandleVideoPlayerPrepareCompleted.
				VideoPlayer.source = VideoSource.Url;
				VideoPlayer.url = URL;
				VideoPlayer.timeReference = VideoTimeReference.ExternalTime;
				VideoPlayer.Prepare ();
			}
		}
	}
}
