/*
 * Maps a VideoPlayerState value onto one of three argument-less inspector events. This lets
 * listeners react to play, pause or stop without inspecting the state value.
 */
using UnityEngine;
using UnityEngine.Events;
using VideoPlayerState = NordaVan.TCoreContent.TMedia.TVideo.UnityVideoPlayerControl.VideoPlayerState;

namespace NordaVan.TCoreContent.TMedia.TVideo {
    public class VideoPlayerStateArgumentEventWrapper : MonoBehaviour {
        [SerializeField]
        private UnityEvent _onPlay;

        [SerializeField]
        private UnityEvent _onPause;

        [SerializeField]
        private UnityEvent _onStop;

        public void HandleState(VideoPlayerState state) {
            // VideoPlayerState.Unset matches no case, so it invokes nothing.
            switch (state) {
                case VideoPlayerState.Stop:
                    _onStop?.Invoke();
                    break;

                case VideoPlayerState.Pause:
                    _onPause?.Invoke();
                    break;

                case VideoPlayerState.Play:
                    _onPlay?.Invoke();
                    break;
            } // switch
        } // HandleState
    } // VideoPlayerStateArgumentEventWrapper
} // NordaVan.TCoreContent.TMedia.TVideo
