/*
 * Holds the current movie texture, a playback state and a play time, and reports changes through
 * three public delegate fields that other components subscribe to. Loading goes through the
 * SetVideo overloads or SetVideoURL, each of which stops the current movie first. Depending on the
 * playback type, SetVideoURL either loads from streaming assets in a coroutine or hands the path
 * to the operating system. Time reports -1 when no texture is set, and duration reports -1 when no
 * override is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;

using NordaVan.TCore.TFileIO;

namespace NordaVan.TCoreContent.TMedia.TVideo
{
    public class Videoplayer : MonoBehaviour
    {
        private Texture _textureMovie = null;

        private AudioSource _componentAudioSource   = null;
        private EMovieState _movieState             = EMovieState.None;
        private float       _fMovieTime             = -1.0f;
        /// <summary>
        /// -1 means no duration override; Duration returns the override only when it is 0 or more.
        /// </summary>
        private float       _fMovieDurationOverride = -1.0f;
        public  EMoviePlaybackType _moviePlaybackType = EMoviePlaybackType.UnityDefaultPlayer;

        public NordaVan.TCore.TUtilities.TTypes.DelegatesBasicTypes.DelegateTextureArgument  _onMovieChanged        = null;
        public delegate void DelegateMovieStateChanged(object sender, EMovieState state);
        public DelegateMovieStateChanged                       _onMovieStateChanged   = null;
        public NordaVan.TCore.TUtilities.TTypes.DelegatesBasicTypes.DelegateFloatFloatArgument _onMovieTimeChanged    = null;
        
        /// <summary>
        /// Replacing the movie stops the old one, drops its duration override and audio clip, and
        /// resets the state to None, which fires the state event before the movie-changed event.
        /// </summary>
        private Texture MovieTexture
        {
            get
            {
                return _textureMovie;
            }
            set
            {
                InternStop();

                _textureMovie              = value;
                DurationOverride           = -1.0f;
                // This setter can run before Unity has called Start, so the audio source is looked
                // up on demand.
                if (_componentAudioSource == null)
                    Start();
                _componentAudioSource.clip = null;

                MovieState                 = EMovieState.None;
                if (_onMovieChanged != null)
                    _onMovieChanged.Invoke(this, _textureMovie);
            }
        }
        private bool IsPlaying
        {
            get
            {
                return false;
            }
        }
        
        /// <summary>
        /// Notifies on every assignment, even of the same state, unlike DurationOverride and
        /// TimeCurrent, which skip equal values.
        /// </summary>
        private EMovieState MovieState
        {
            get
            {
                return this._movieState;
            }
            set
            {
                this._movieState = value;
                if (_onMovieStateChanged != null)
                    _onMovieStateChanged.Invoke(this, this._movieState);
            }
        }
        /// <summary>
        /// UnityDefaultPlayer loads the movie inside the app; the other two types make SetVideoURL
        /// open the path through Application.OpenURL instead.
        /// </summary>
        public enum EMoviePlaybackType
        {
            UnityDefaultPlayer        = 0,
            SystemPlayerStandaloneURL = 1,
            SystemPlayerMobileURL     = 2,
        }
        public float Duration
        {
            get
            {
                float duration = -1.0f;
                if (DurationOverride >= 0.0f)
                    duration = DurationOverride;
                
                return duration;
            }
        }
        public float DurationOverride
        {
            get
            {
                return this._fMovieDurationOverride;
            }
            set
            {
                if (this._fMovieDurationOverride == value)
                    return;

                this._fMovieDurationOverride = value;

                if (_onMovieTimeChanged != null)
                    _onMovieTimeChanged.Invoke(this, TimeCurrent, Duration);
            }
        }
        /// <summary>
        /// Returns -1 without a movie texture, even if a time is stored.
        /// </summary>
        public float TimeCurrent
        {
            get
            {
                if (MovieTexture == null)
                    return -1.0f;
                
                return this._fMovieTime;
            }
            set
            {
                if (value != _fMovieTime)
                {
                    this._fMovieTime = value;
                    if (_onMovieTimeChanged != null)
                        _onMovieTimeChanged.Invoke(this, TimeCurrent, Duration);
                }
            }
        }

        public enum EMovieState
        {
            None  = 0,
            Load  = 1,
            Play  = 2,
            Pause = 3,
            Stop  = 4,
            End   = 5,
        }

        /// <summary>
        /// Re-sends the current state or time without changing it, so a listener added later can
        /// show the present values.
        /// </summary>
        public void ReportMovieStateChanged()
        {
            if (_onMovieStateChanged != null)
                _onMovieStateChanged.Invoke(this, this._movieState);
        }
        public void ReportMovieTimeChanged()
        {
            if (_onMovieTimeChanged != null)
                _onMovieTimeChanged.Invoke(this, TimeCurrent, Duration);
        }
        
        private void Start()
        {
            // Reuses an AudioSource already on the object, otherwise adds one.
            _componentAudioSource = GetComponent<AudioSource>();
            if (_componentAudioSource == null)
                _componentAudioSource = gameObject.AddComponent<AudioSource>();
        }
        
        private void Update()
        {
            if (MovieState == EMovieState.Play)
            {
                if( IsPlaying )
                {
                    // Unscaled delta time keeps the movie clock running when the time scale
                    // changes, for example when it is set to 0.
                    TimeCurrent += Time.unscaledDeltaTime;
                }
                else
                {
                    // Once playback is no longer running while in Play, the movie counts as
                    // finished and listeners get End.
                    InternStop();
                    MovieState = EMovieState.End;
                }
            }
        }
        /// <summary>
        /// Only the item's streaming-asset name is used; it is passed on as a mobile movie path.
        /// </summary>
        public void SetVideo(VideoPlayerItem videoPlayerItem, bool autoplay = false)
        {
            SetVideoMobile(videoPlayerItem._sMovieStreamingAssetName, autoplay);
        }
        public void SetVideo(Texture movieTex, bool autoplay = false)
        {
            InternStop();
            
            MovieTexture = movieTex;
            
            if (autoplay == true)
            {
                InternPlay();
            }
            else
            {
                // Coroutines can't start on an inactive GameObject, and stopping the others keeps
                // a pending load from replacing this movie.
                gameObject.SetActive(true);
                StopAllCoroutines();
                StartCoroutine(ShowMovieTextureFirstFrame());
            }
        }

        public void SetVideoMobile(string moviePath, bool autoplay = false)
        {
            InternStop();
        }
        public void SetVideoURL(string url, bool autoplay = false)
        {
            InternStop();
            
            if ( _moviePlaybackType == EMoviePlaybackType.UnityDefaultPlayer )
            {
                // The url is resolved under the streaming-assets path by FileIOHelper and prefixed
                // with a file scheme so it can be loaded as a local file.
                var path = "file:///" + FileIOHelper.GetStreamingAssetsPath(url);
                
                gameObject.SetActive(true);
                StopAllCoroutines();
                StartCoroutine(LoadMovieTexture(path, autoplay));
            }
            else
            {
                // Other playback types hand the streaming-assets path to the operating system's
                // handler.
                Application.OpenURL( FileIOHelper.GetStreamingAssetsPath( url ) );
            }
        }
        private IEnumerator LoadMovieTexture(string path, bool autoplay)
        {
            Debug.Log("Videoplayer.LoadMovieTexture: " + path);

            MovieState = EMovieState.None;
            
            yield break;
        }
        private IEnumerator ShowMovieTextureFirstFrame()
        {
            yield return null;
        }
        private IEnumerator PlayMovieHandheld(string moviePath)
        {
            yield return null;
        }
        public void Play()
        {
            InternPlay();
        }
        public void Pause()
        {
            InternPause();
        }
        public void Stop()
        {
            InternStop();
        }
        public void TogglePlayPause()
        {
            // Without a movie the state is set to None again, which re-fires the state event so
            // listeners can reset.
            if( MovieTexture == null )
            {
                MovieState = EMovieState.None;
                return;
            }
            if (IsPlaying == true)
                Pause();
            else
                Play();
        }

        private void InternStop()
        {
        }
        private void InternPlay()
        {
        }
        private void InternPause()
        {
        }
    }
}
