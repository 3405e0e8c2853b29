/*
 * Binds a uGUI panel to a UnityVideoPlayerControl in both directions. User input methods such as
 * PlayPauseToggle, HandleUIPlayPauseStateChanged and HandleUITimeChanged forward commands to the
 * control. Handle* methods receive the control's events and update the display image, time texts,
 * slider and play/pause button. Every control command is skipped when no control is assigned. The
 * panel opens itself once preparation finishes, and closing it applies a configured player state.
 */
using System;
using NordaVan.TCoreUI.TUI;
using NordaVan.TCoreUI.TUI.TComponents;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using VideoPlayerState = NordaVan.TCoreContent.TMedia.TVideo.UnityVideoPlayerControl.VideoPlayerState;

namespace NordaVan.TCoreContent.TMedia.TVideo.TUI {
    public class UIUnityVideoPlayerControl : MonoBehaviour {
        [Header("Controls")]
        [SerializeField]
        private UnityVideoPlayerControl _unityVideoPlayerControl;

        [SerializeField]
        private VideoPlayerState _stateOnClose;

        [Header("UI display")]
        [SerializeField]
        private RawImage _displayImage;
        [SerializeField]
        private AspectRatioFitter _displayImageAspectRatioFitter;
        [SerializeField]
        private Text _textDuration;
        [SerializeField]
        private Text _textTime;
        [SerializeField]
        [FormerlySerializedAs("_sFormat")]
        private string _timeFormat = "{0:D2}:{1:D2}:{2:D2}";
        [SerializeField]
        private GameObject _loadingIndicator;

        [Header("UI controls")]
        [SerializeField]
        private UIMultiStateButton buttonPlayPause;
        [SerializeField]
        private SliderValueChangedOnInput _timeSlider;


        public void Play() {
            if (_unityVideoPlayerControl != null) {
                _unityVideoPlayerControl.Play();
            }
        }

        public void Pause() {
            if (_unityVideoPlayerControl != null) {
                _unityVideoPlayerControl.Pause();
            }
        }

        public void Stop() {
            if (_unityVideoPlayerControl != null) {
                _unityVideoPlayerControl.Stop();
            }
        }

        public void PlayPauseToggle() {
            if (_unityVideoPlayerControl == null) {
                return;
            }

            // Any state other than Play, including Stop and Unset, toggles to Play.
            _unityVideoPlayerControl.State = (_unityVideoPlayerControl.State == VideoPlayerState.Play ? VideoPlayerState.Pause : VideoPlayerState.Play);
        }

        public void HandleUIPlayPauseStateChanged(int value) {
            if (_unityVideoPlayerControl == null) {
                return;
            }

            // The button's state index maps 0 to pause and 1 to play, mirroring
            // HandleStateChanged. Other values are ignored.
            switch (value) {
                case 0:
                    _unityVideoPlayerControl.Pause();
                    break;

                case 1:
                    _unityVideoPlayerControl.Play();
                    break;
            }
        } // HandleUIPlayPauseStateChanged

        public void HandleUITimeChanged(float value) {
            if (_unityVideoPlayerControl != null) {
                _unityVideoPlayerControl.Time = value;
            }
        }

        public void OpenUI() {
            gameObject.SetActive(true);
        }

        public void CloseUI() {
            // The panel is hidden before the close state is applied. The switch only issues
            // commands to the control, so hiding first does not block them.
            gameObject.SetActive(false);
            switch (_stateOnClose) {
                case VideoPlayerState.Stop:
                    Stop();
                    break;

                case VideoPlayerState.Pause:
                    Pause();
                    break;

                case VideoPlayerState.Play:
                    Play();
                    break;
            }
        } // CloseUI

        public void HandlePrepare(bool prepareDone) {
            if (_loadingIndicator != null) {
                // The loading indicator shows while preparation is pending. A false value never
                // closes the panel; it only shows the indicator.
                _loadingIndicator.SetActive(!prepareDone);
            }
            if (prepareDone) {
                OpenUI();
            }
        } // HandlePrepare

        public void HandleVideoTextureChanged(RenderTexture rt) {
            if (_displayImage != null) {
                _displayImage.texture = rt;
            }

            // A null texture clears the image but keeps the previous aspect ratio.
            if (_displayImageAspectRatioFitter != null && rt != null) {
                _displayImageAspectRatioFitter.aspectRatio = ((float)rt.width) / rt.height;
            }
        }

        public void HandleVideoTextureDiscarded() {
            HandleVideoTextureChanged(null);
        }

        public void HandleTimeChanged(float value) {
            // Unity's bool conversion on a component is false both for null and for a destroyed
            // object.
            if (_textTime) {
                // A null result from FormatTime, caused by an empty format or a formatting error,
                // falls back to the raw seconds.
                _textTime.text = FormatTime(value, _timeFormat) ?? value.ToString();
            }
            if (_timeSlider != null) {
                _timeSlider.value = value;
            }
        } // HandleTimeChanged

        public void HandleDurationChanged(float value) {
            if (_textDuration) {
                _textDuration.text = FormatTime(value, _timeFormat) ?? value.ToString();
            }

            if (_timeSlider != null) {
                // The slider's maximum follows the duration, so the time values set in
                // HandleTimeChanged stay on the same scale.
                _timeSlider.maxValue = value;
            }
        }

        public void HandleStateChanged(VideoPlayerState state) {
            if (buttonPlayPause == null) {
                return;
            }
            switch (state) {
                case VideoPlayerState.Stop:
                    // Stop and Pause both show the button's paused state 0; Unset leaves the
                    // button unchanged.
                    buttonPlayPause.State = 0;
                    break;

                case VideoPlayerState.Pause:
                    buttonPlayPause.State = 0;
                    break;

                case VideoPlayerState.Play:
                    buttonPlayPause.State = 1;
                    break;
            } // switch
        } // HandleStateChanged

        private string FormatTime(float value, string format) {
            if (string.IsNullOrEmpty(format)) {
                return null;
            }

            // For example, 3725.5 seconds becomes 1 h 2 min 5 s 500 ms and is formatted as
            // "01:02:05". Hours is the component below a day, so 90000 seconds shows as
            // "01:00:00".
            TimeSpan time = TimeSpan.FromSeconds(value);
            string sResult = null;
            try {
                sResult = string.Format(_timeFormat, time.Hours, time.Minutes, time.Seconds, time.Milliseconds);
            } catch (Exception e) {
                Debug.LogError("[TimeSpanArgumentEventWrapper.HandleTimeSpan] Exception: " + e.Message);
            } // try-catch

            return sResult;
        } // FormatTime
    } // UIUnityVideoPlayerControl
} // NordaVan.TCoreContent.TMedia.TVideo.TUI
