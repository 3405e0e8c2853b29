/*
 * Relays properties of a prepared VideoPlayer to inspector-wired events: resolution, aspect ratio,
 * frame count, frame rate and a derived duration in seconds. HandleVideoPlayer is the single entry
 * point and fires each event at most once per call.
 */
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;
using UnityEngine;
using UnityEngine.Video;

namespace NordaVan.TCoreContent.TMedia.TVideo {
    public class VideoPlayerArgumentEventWrapper : MonoBehaviour {
        [SerializeField]
        private FloatArgumentEvent _onDurationChanged;
        [SerializeField]
        private ULongArgumentEvent _onFrameCountChanged;
        [SerializeField]
        private FloatArgumentEvent _onFramerateChanged;
        [SerializeField]
        private ResolutionExtendedArgumentEvent _onResolutionChanged;
        [SerializeField]
        private FloatArgumentEvent _onResolutionAspectRatioChanged;

        public void HandleVideoPlayer(VideoPlayer videoPlayer) {
            // The resolution and aspect-ratio events fire only when a texture exists; the frame
            // count and frame rate events fire regardless.
            if (videoPlayer.texture != null) {
                _onResolutionChanged?.Invoke(new TCore.TUtilities.TTypes.TUnityExtended.ResolutionExtended(
                    videoPlayer.texture.width,
                    videoPlayer.texture.height, false));

                // The cast to float avoids integer division, so a 1920 x 1080 texture gives 1.777…
                // rather than 1.
                _onResolutionAspectRatioChanged?.Invoke(((float)videoPlayer.texture.width) / videoPlayer.texture.height);
            }

            _onFrameCountChanged?.Invoke(videoPlayer.frameCount);
            _onFramerateChanged?.Invoke(videoPlayer.frameRate);

            // The duration is frames divided by frames per second, so 300 frames at 30 fps gives
            // 10 seconds.
            var fDurationInSec = videoPlayer.frameCount / videoPlayer.frameRate;
            _onDurationChanged?.Invoke(fDurationInSec);
        } // HandleVideoPlayer
    } // VideoPlayerArgumentEventWrapper
} // NordaVan.TCoreContent.TMedia.TVideo
