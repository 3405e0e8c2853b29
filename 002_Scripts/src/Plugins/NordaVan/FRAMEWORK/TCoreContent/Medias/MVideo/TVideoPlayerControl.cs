/*
 * Wraps a Unity VideoPlayer in a small state machine (Stop, Pause, Play) and republishes its
 * activity as serialized UnityEvents. Setting URL stops playback, optionally checks that a local
 * file exists, and starts Prepare. The player's prepareCompleted callback then sets IsReady and
 * may auto-play. The State setter is the single place that drives the player and also toggles this
 * component's enabled flag. Update therefore polls time, frame and actual playing status only
 * while playing, and pulls State back in line with the player. Player callbacks are subscribed in
 * Awake and whenever the VideoPlayer property changes, and are removed in OnDestroy.
 */
using System;
using System.IO;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Video;


namespace NordaVan.TCoreContent.TMedia.TVideo {

    public class UnityVideoPlayerControl : MonoBehaviour {
        [SerializeField]
        private bool _bAutoPlayAfterLoad = true;
        [SerializeField]
        private bool _allowNullUrl = true;
        [SerializeField]
        private VideoPlayer _videoPlayer;
        [SerializeField]
        private VideoPlayerLoop _loop;
        [SerializeField]
        private bool _localFileExistsCheck;

        /// <summary>
        /// Defaults to Unset, so the first Stop, Pause or Play always passes the equality check in
        /// the State setter.
        /// </summary>
        private VideoPlayerState _state;

        public bool IsReady { get; private set; }

        public VideoPlayer VideoPlayer {
            get {
                return _videoPlayer;
            }
            // Moves the callback subscriptions from the old player to the new one. Assigning null
            // simply detaches the current player.
            set {
                if (value == _videoPlayer) {
                    return;
                }
                Unregister(_videoPlayer);
                _videoPlayer = value;
                Register(_videoPlayer);
            }
        } // VideoPlayer

        public float Time {
            get {
                return _videoPlayer != null ? (float)_videoPlayer.time : 0f;
            } // get
            set {
                // Setting the current time does nothing and fires no event. TimeForce always
                // writes.
                if (_videoPlayer == null || value == _videoPlayer.time) {
                    return;
                }
                TimeForce = value;
            }
        } // Time

        public float TimeForce {
            set {
                if (_videoPlayer == null) {
                    return;
                }
                _videoPlayer.time = value;
                // Recording the written value stops the next CheckTime from reporting the same
                // time again.
                _fTimeLast = value;
                _onTimeChanged?.Invoke(value);
            }
        }

        public long Frame {
            get {
                return _videoPlayer != null ? _videoPlayer.frame : 0L;
            }
            set {
                if (_videoPlayer == null || value == _videoPlayer.frame) {
                    return;
                }
                FrameForce = value;
            }
        } // Frame

        public long FrameForce {
            set {
                if (_videoPlayer == null) {
                    return;
                }
                _videoPlayer.frame = value;
                _frameLast = value;
                _onFrameChanged?.Invoke(value);
            }
        }

        public string URL {
            get {
                return _videoPlayer != null ? _videoPlayer.url : "";
            } // get
            set {
                if (_videoPlayer == null) {
                    return;
                }

                // Re-assigning the current URL only notifies listeners and does not prepare again.
                if (value == _videoPlayer.url) {
                    _urlAlreadySet?.Invoke(value);
                } else {
                    Stop();
                    IsReady = false;
                    // When null or empty URLs are disallowed, playback has already been stopped
                    // and marked not ready, but the old URL stays on the player.
                    if (!_allowNullUrl && string.IsNullOrEmpty(value)) {
                        return;
                    }
                    if (_localFileExistsCheck && !LocalFileExists(value)) {
                        // A missing file goes through the same error path as player errors,
                        // leaving IsReady false.
                        HandleErrorReceived(_videoPlayer, "File not found: " + value);
                        return;
                    }
                    _videoPlayer.url = value;
                    Debug.Log("[UnityVideoPlayerControl.URL] value: " + value);
                    _onPrepareBegin?.Invoke(value);
                    // Preparation finishes asynchronously in HandlePrepareCompleted, which sets
                    // IsReady and may start playback.
                    _videoPlayer.Prepare();
                }
            }
        }

        public VideoPlayerState State {
            get {
                return _state;
            } // get
            set {
                // With no player, or when the value equals the current state, nothing runs and no
                // event fires.
                if (_videoPlayer == null || value == _state) {
                    return;
                }

                _state = value;
                switch (value) {
                    case VideoPlayerState.Stop:
                        _videoPlayer.Stop();
                        // Stop rewinds through the Force setters, so time 0 and frame 0 are always
                        // reported even if already there.
                        TimeForce = 0f;
                        FrameForce = 0L;
                        // Disabling the component stops Update from polling. Only Play, and
                        // HandleStarted, enable it again.
                        enabled = false;
                        break;

                    case VideoPlayerState.Pause:
                        _videoPlayer.Pause();
                        enabled = false;
                        break;

                    case VideoPlayerState.Play:
                        _videoPlayer.Play();
                        enabled = true;
                        break;
                }
                _onStateChange?.Invoke(value);
            } // set
        } // State

        public bool AutoPlayAfterLoad {
            get {
                return _bAutoPlayAfterLoad;
            }
            set {
                _bAutoPlayAfterLoad = value;
            }
        }

        public VideoPlayerStateArgumentEvent StateChange {
            get {
                return _onStateChange;
            }
        }
        public FloatArgumentEvent TimeChanged {
            get {
                return _onTimeChanged;
            }
        }
        public LongArgumentEvent FrameChanged {
            get {
                return _onFrameChanged;
            }
        }
        public FloatArgumentEvent SeekTime {
            get {
                return _onSeekTime;
            }
        }
        public LongArgumentEvent SeekFrame {
            get {
                return _onSeekFrame;
            }
        }
        /// <summary>
        /// A public field invoked together with the serialized _errorReceived on every error.
        /// </summary>
        public VideoPlayerArgumentEvent ErrorReceived = new VideoPlayerArgumentEvent();
        public StringArgumentEvent UrlAlreadySet {
            get {
                return _urlAlreadySet;
            }
        }
        public StringArgumentEvent PrepareBegin {
            get {
                return _onPrepareBegin;
            }
        }
        public VideoPlayerArgumentEvent PrepareCompleted {
            get {
                return _onPrepareCompleted;
            }
        }
        public VideoPlayerArgumentEvent LoopPointReached {
            get {
                return _loopPointReached;
            }
        }


        /// <summary>
        /// Unset is the default value of _state and the only state that drives nothing on the
        /// player.
        /// </summary>
        public enum VideoPlayerState {
            Unset = 0,
            Stop = 1,
            Pause = 2,
            Play = 3
        } // VideoPlayerState

        /// <summary>
        /// Chooses what HandleLoopPointReached does when the clip reaches its end; Unset only
        /// forwards the event.
        /// </summary>
        public enum VideoPlayerLoop {
            Unset = 0,
            Pause = 1,
            Stop = 2,
            Repeat = 3
        } // VideoPlayerLoop

        [Serializable]
        public class VideoPlayerStateArgumentEvent : UnityEvent<VideoPlayerState> {

        } // VideoPlayerStateArgumentEvent

        [Serializable]
        public class VideoPlayerArgumentEvent : UnityEvent<VideoPlayer> {

        } // VideoPlayerArgumentEvent

        [Header("State")]
        [SerializeField]
        private VideoPlayerStateArgumentEvent _onStateChange = new VideoPlayerStateArgumentEvent();

        [Header("Time events")]
        [SerializeField]
        private FloatArgumentEvent _onTimeChanged = new FloatArgumentEvent();
        [SerializeField]
        private LongArgumentEvent _onFrameChanged = new LongArgumentEvent();
        [SerializeField]
        private FloatArgumentEvent _onSeekTime = new FloatArgumentEvent();
        [SerializeField]
        private LongArgumentEvent _onSeekFrame = new LongArgumentEvent();

        [Header("Prepare events")]
        [SerializeField]
        private StringArgumentEvent _urlAlreadySet = new StringArgumentEvent();
        [SerializeField]
        private StringArgumentEvent _onPrepareBegin = new StringArgumentEvent();
        [SerializeField]
        private VideoPlayerArgumentEvent _onPrepareCompleted = new VideoPlayerArgumentEvent();
        [SerializeField]
        private VideoPlayerArgumentEvent _errorReceived = new VideoPlayerArgumentEvent();

        [Header("Loop events")]
        [SerializeField]
        private VideoPlayerArgumentEvent _loopPointReached = new VideoPlayerArgumentEvent();

        /// <summary>
        /// Maximum-value sentinels make the first CheckTime report the current time and frame.
        /// </summary>
        private float _fTimeLast = float.MaxValue;
        private long _frameLast = long.MaxValue;


        private void Awake() {
            // The field may already be set from the inspector, so Awake subscribes it because the
            // property setter never ran.
            Register();
        }

        private void OnDestroy() {
            // Routing through the setter removes the callbacks from the player before this
            // component goes away.
            VideoPlayer = null;
        }


        private void Update() {
            if (_videoPlayer == null) {
                enabled = false;
                return;
            }

            CheckTime();

            // This reconciles State with the player when playback starts or stops without going
            // through the State setter. For example, with the component enabled at start, State
            // Unset and the player idle, the first Update sets Pause, which disables polling.
            if (_videoPlayer.isPlaying && State != VideoPlayerState.Play) {
                State = VideoPlayerState.Play;
            }
            if (!_videoPlayer.isPlaying && State != VideoPlayerState.Pause && State != VideoPlayerState.Stop) {
                State = VideoPlayerState.Pause;
            }
        } // Update

        private void CheckTime() {
            // Floats are compared exactly, so any change at all fires TimeChanged.
            if (_fTimeLast != Time) {
                _fTimeLast = Time;
                _onTimeChanged?.Invoke(Time);
            }
            if (_frameLast != Frame) {
                _frameLast = Frame;
                _onFrameChanged?.Invoke(Frame);
            }
        } // CheckTime


        public void SeekTimeRelative(float offset) {
            if (VideoPlayer == null) {
                return;
            }

            // The seek event carries the target, such as 10 + (-5) = 5, before the write. An
            // offset of 0 fires the event but the Time setter then skips the write.
            _onSeekTime?.Invoke(Time + offset);
            Time += offset;
        } // SeekTimeRelative

        public void SeekFrameRelative(int offset) {
            if (VideoPlayer == null) {
                return;
            }

            _onSeekFrame?.Invoke(Frame + offset);
            Frame += offset;
        } // SeekFrameRelative

        public void Play() {
            State = VideoPlayerState.Play;
        }

        public void PlayIfReady() {
            if (_videoPlayer == null) {
                return;
            }

            // Requires a player, a non-empty URL and a finished prepare, so it can be called
            // repeatedly without side effects.
            if (string.IsNullOrEmpty(_videoPlayer.url)) {
                return;
            }
            if (!IsReady) {
                return;
            }
            Play();
        }

        public void Pause() {
            State = VideoPlayerState.Pause;
        }

        public void Stop() {
            State = VideoPlayerState.Stop;
        }


        private void Register() {
            Register(VideoPlayer);
        }

        private void Unregister() {
            Unregister(VideoPlayer);
        }

        private void Register(VideoPlayer videoPlayer) {
            if (videoPlayer == null) {
                return;
            }
            // Removing first keeps a repeated Register from subscribing each handler twice;
            // removing a handler that is not subscribed has no effect.
            Unregister(videoPlayer);

            videoPlayer.prepareCompleted += HandlePrepareCompleted;
            videoPlayer.seekCompleted += HandleSeekCompleted;
            videoPlayer.started += HandleStarted;
            videoPlayer.errorReceived += HandleErrorReceived;
            videoPlayer.loopPointReached += HandleLoopPointReached;
        }

        private void Unregister(VideoPlayer videoPlayer) {
            if (videoPlayer == null) {
                return;
            }

            videoPlayer.prepareCompleted -= HandlePrepareCompleted;
            videoPlayer.seekCompleted -= HandleSeekCompleted;
            videoPlayer.started -= HandleStarted;
            videoPlayer.errorReceived -= HandleErrorReceived;
            videoPlayer.loopPointReached -= HandleLoopPointReached;
        } // Unregister

        private void HandleLoopPointReached(VideoPlayer source) {
            Debug.Log("[UnityVideoControl.HandleLoopPointReached] _loop: " + _loop);
            switch (_loop) {
                case VideoPlayerLoop.Pause:
                    State = VideoPlayerState.Pause;
                    break;

                case VideoPlayerLoop.Stop:
                    State = VideoPlayerState.Stop;
                    break;

                case VideoPlayerLoop.Repeat:
                    // Seeking to 0 goes through the Time setter, which skips the write if time is
                    // already 0.
                    Time = 0f;
                    break;
            } // switch

            if (_loopPointReached != null) {
                _loopPointReached.Invoke(source);
            }
        }

        private void HandlePrepareCompleted(VideoPlayer source) {
            Debug.Log("[UnityVideoControl.HandlePrepareCompleted]");
            // Readiness is read from the current player rather than from source, so a callback
            // from a detached player reflects the current one.
            IsReady = _videoPlayer != null && _videoPlayer.isPrepared;

            if (_onPrepareCompleted != null) {
                _onPrepareCompleted.Invoke(source);
            }
            CheckAutoPlay();
        }

        private void HandleErrorReceived(VideoPlayer source, string message) {
            Debug.Log("[UnityVideoControl.HandleErrorReceived] message: " + message);
            IsReady = false;

            if (_errorReceived != null) {
                _errorReceived.Invoke(source);
            }
            ErrorReceived?.Invoke(source);
        } // HandleErrorReceived

        private void HandleSeekCompleted(VideoPlayer source) {
            Debug.Log("[UnityVideoControl.HandleSeekCompleted]");
            CheckTime();
        }

        private void HandleStarted(VideoPlayer source) {
            Debug.Log("[UnityVideoControl.HandleStarted]");
            // The field is set directly rather than through State, so the player is not told to
            // Play again. The state event is still fired.
            _state = VideoPlayerState.Play;
            enabled = true;

            if (_onStateChange != null) {
                _onStateChange.Invoke(VideoPlayerState.Play);
            }
        }

        private bool LocalFileExists(string path) {
            if (string.IsNullOrEmpty(path)) {
                return false;
            } // if

            if (path.ToLowerInvariant().StartsWith("file://")) {
                path = path.Substring("file://".Length);
            } // if

            try {
                return System.IO.File.Exists(path);
            } catch ( System.IO.IOException ex) {
                // An IOException is logged and treated as a missing file.
                Debug.LogWarning("[UnityVideoPlayerControl.LocalFileExists] Exception: " + ex);
            } // try-catch

            return false;
        } // LocalFileExists


        public void HandleRendertextureDiscarded() {
            if (_videoPlayer != null) {
                _videoPlayer.targetTexture = null;
            } // if
        } // HandleRendertextureDiscarded

        public void CheckAutoPlay() {
            // Runs after every completed prepare and is public, so callers can also trigger
            // auto-play directly.
            if (_bAutoPlayAfterLoad) {
                State = VideoPlayerState.Play;
            }
        }
    } // UnityVideoPlayerControl
} // NordaVan.TCoreContent.TMedia.TVideo
