/*
 * Keeps the controls and the display in step with a player through three handlers, one each for
 * movie, play state and time changes. Every display field is optional and is null-checked before
 * use. The time handler passes seconds to FormatTime, which builds text from the serialized format
 * string.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace NordaVan.TCoreContent.TMedia.TVideo.TUI
{
    // The UI of the legacy Videoplayer (VideoArchive links them): shows the movie texture, the play state and the time;
    // its buttons are wired to the player by the VideoArchive, the close button also hides this UI.
    public class UIVideoPlayer : MonoBehaviour
    {
        #region Controls
        [Header("Controls")]
        [SerializeField]
        private Button _buttonPlayPause;
        [SerializeField]
        private Button _buttonStop;
        [SerializeField]
        private Button _buttonClose;
        [SerializeField]
        private Slider _sliderTime;

        public Button ButtonPlayPause
        {
            get { return _buttonPlayPause; }
        }
        public Button ButtonStop
        {
            get { return _buttonStop; }
        }
        public Button ButtonClose
        {
            get { return _buttonClose; }
        }
        public Slider SliderTime
        {
            get { return _sliderTime; }
        }
        #endregion

        #region Display
        [Header("Display")]
        [SerializeField]
        private RawImage _rawImageMovie;
        [SerializeField]
        private AspectRatioFitter _aspectRatioFitter;
        [SerializeField]
        private GameObject _goIconPlay;
        [SerializeField]
        private GameObject _goIconPause;
        [SerializeField]
        private GameObject _goLoadingIndicator;
        [SerializeField]
        private Text _textTime;
        [SerializeField]
        private Text _textDuration;
        [SerializeField]
        private string _sTimeFormat = "{0:D2}:{1:D2}:{2:D2}";
        [SerializeField]
        private string _sTimeUnknown = "--:--:--";
        #endregion

        private void Awake()
        {
            // The listener is added in Awake and removed in OnDestroy, so Close stays attached
            // exactly once for the object's lifetime.
            if (_buttonClose != null)
                _buttonClose.onClick.AddListener(Close);
        }

        private void OnDestroy()
        {
            if (_buttonClose != null)
                _buttonClose.onClick.RemoveListener(Close);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        #region Handling
        public void HandleMovieChanged(object sender, Texture texture)
        {
            if (_rawImageMovie != null)
            {
                _rawImageMovie.texture = texture;
                // A null texture leaves the image disabled instead of drawing it without a movie.
                _rawImageMovie.enabled = texture != null;
            }

            // The height must be positive so the division cannot be by zero. A 1920x1080 texture
            // gives about 1.78. A null texture keeps the last ratio.
            if (_aspectRatioFitter != null && texture != null && texture.height > 0)
                _aspectRatioFitter.aspectRatio = ((float)texture.width) / texture.height;
        }

        public void HandleMovieStateChanged(object sender, Videoplayer.EMovieState state)
        {
            bool bPlaying = state == Videoplayer.EMovieState.Play;

            // the play/pause button shows what a click does: pause while playing, else play
            if (_goIconPlay != null)
                _goIconPlay.SetActive(!bPlaying);
            if (_goIconPause != null)
                _goIconPause.SetActive(bPlaying);
            if (_goLoadingIndicator != null)
                _goLoadingIndicator.SetActive(state == Videoplayer.EMovieState.Load);
            // Stop can only be clicked while playing or paused; while loading or in any other
            // state it is disabled.
            if (_buttonStop != null)
                _buttonStop.interactable = bPlaying || state == Videoplayer.EMovieState.Pause;
        }

        // Negative values: no movie (time) or unknown length (duration).
        public void HandleMovieTimeChanged(object sender, float fTime, float fDuration)
        {
            if (_sliderTime != null)
            {
                _sliderTime.minValue = 0.0f;
                // Without a positive duration, the range becomes 0..1 and the value 0, so the
                // slider never gets an empty range.
                _sliderTime.maxValue = fDuration > 0.0f ? fDuration : 1.0f;
                // Handlers on onValueChanged do not run for updates coming from the player. A time
                // past the end is clamped: fTime 75 with fDuration 60 sets 60.
                _sliderTime.SetValueWithoutNotify(fDuration > 0.0f ? Mathf.Clamp(fTime, 0.0f, fDuration) : 0.0f);
            }

            if (_textTime != null)
                _textTime.text = FormatTime(fTime);
            if (_textDuration != null)
                _textDuration.text = FormatTime(fDuration);
        }
        #endregion

        private string FormatTime(float fSeconds)
        {
            // Negative seconds stand for an unknown value and show the placeholder text.
            if (fSeconds < 0.0f || string.IsNullOrEmpty(_sTimeFormat))
                return _sTimeUnknown;

            TimeSpan time = TimeSpan.FromSeconds(fSeconds);
            try
            {
                // The format receives hours, minutes, seconds and milliseconds as indices 0 to 3.
                // For example, 3725.5 s with the default format gives "01:02:05". Whole days are
                // dropped, because TimeSpan.Hours runs 0..23: 90000 s shows as "01:00:00".
                return string.Format(_sTimeFormat, time.Hours, time.Minutes, time.Seconds, time.Milliseconds);
            }
            catch (FormatException e)
            {
                Debug.LogError("[UIVideoPlayer.FormatTime] Exception: " + e.Message);
                // A format with a placeholder beyond index 3 throws FormatException, and the raw
                // seconds are shown instead.
                return fSeconds.ToString();
            }
        }
    }
}
