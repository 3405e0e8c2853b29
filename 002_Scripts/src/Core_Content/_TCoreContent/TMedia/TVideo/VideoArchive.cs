/*
 * Keeps a list of video entries and plays them on one Videoplayer, chosen by index, by ID or by
 * stepping to the next. At Start it subscribes a UIVideoPlayer to the player's delegates and
 * buttons, then pushes the current state and time to it. OnDestroy removes the delegate
 * subscriptions again.
 */
using UnityEngine;
using UnityEngine.UI;

using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCoreContent.TMedia.TVideo.TUI;

namespace NordaVan.TCoreContent.TMedia.TVideo
{
    /// <summary>
    /// A video entry; its ID is what Play(string) matches against.
    /// </summary>
    [System.Serializable]
    public class VideoPlayerItem
    {
        public string _sID;
        public Texture _textureMovie;
        public string _sMovieURL;
        public string _sMovieStreamingAssetName;
        public float _fDurationOverride = -1.0f;
    }

    public class VideoArchive : MonoBehaviour
    {
        public Videoplayer _videoPlayer;
        public UIVideoPlayer _uiVideoPlayer;
        public VideoPlayerItem[] _videoPlayerItems;
        private int _iIndex = 0;

        private void Start()
        {
            LinkVideoPlayer();
        }

        private void LinkVideoPlayer()
        {
            _videoPlayer._onMovieChanged += _uiVideoPlayer.HandleMovieChanged;
            _videoPlayer._onMovieStateChanged += _uiVideoPlayer.HandleMovieStateChanged;
            _videoPlayer._onMovieTimeChanged += _uiVideoPlayer.HandleMovieTimeChanged;

            if (_uiVideoPlayer.ButtonPlayPause != null)
                _uiVideoPlayer.ButtonPlayPause.onClick.AddListener(_videoPlayer.TogglePlayPause);
            if (_uiVideoPlayer.ButtonStop != null)
                _uiVideoPlayer.ButtonStop.onClick.AddListener(_videoPlayer.Stop);
            if (_uiVideoPlayer.ButtonClose != null)
                _uiVideoPlayer.ButtonClose.onClick.AddListener(_videoPlayer.Stop);

            // The slider only displays time; the user can't seek with it.
            _uiVideoPlayer.SliderTime.interactable = false;

            // Sent after subscribing so the UI shows the player's present state and time straight
            // away.
            _videoPlayer.ReportMovieStateChanged();
            _videoPlayer.ReportMovieTimeChanged();
        }

        private void OnDestroy()
        {
            if (_videoPlayer != null)
            {
                _videoPlayer._onMovieChanged -= _uiVideoPlayer.HandleMovieChanged;
                _videoPlayer._onMovieStateChanged -= _uiVideoPlayer.HandleMovieStateChanged;
                _videoPlayer._onMovieTimeChanged -= _uiVideoPlayer.HandleMovieTimeChanged;
            }
        }

        public void PlayNext(bool autoplay = false)
        {
            if (DotNetHelper.NullOrEmpty(_videoPlayerItems))
                return;

            // Steps before playing and wraps to the start, so with 3 items index 2 moves to 0;
            // starting from index 0, the first call plays item 1.
            Play(_iIndex = (_iIndex + 1) % _videoPlayerItems.Length, autoplay);
        }

        public void Play(string id, bool autoplay = false)
        {
            if (DotNetHelper.NullOrEmpty(_videoPlayerItems))
                return;
            
            // The first entry with the given ID wins; an unknown ID does nothing.
            int index = System.Array.FindIndex(_videoPlayerItems, (x) => x._sID == id);
            
            if (index < 0)
                return;
            
            Play(index, autoplay);
        }

        public void Play(int index, bool autoplay = false)
        {
            // Out-of-range indices are ignored and leave the current index unchanged.
            if ( index >= 0 && index < _videoPlayerItems.Length)
            {
                _iIndex = index;
                _videoPlayer.SetVideo( _videoPlayerItems[_iIndex], autoplay);
            }
        }
    }
}
