// Stand-in for UnityEngine.Video.VideoPlayer (Unity engine, Video): plays a file's clock, decodes nothing. Prepare finds the file
// (url, "file://" url or the clip's originalPath) and completes in the next frame: a missing file raises errorReceived (logged as an
// error when nobody listens, as in Unity); an existing one gets its length and picture size from an MP4/MOV header (else length 0,
// which plays on without end), frame rate 30, and a blank texture of the picture size. While playing, time advances with the clock
// of timeReference times playbackSpeed; at the end it loops or stops (loopPointReached either way). With source VideoClip but no
// clip set, the url is played.
using System;
using System.IO;

namespace UnityEngine.Video
{
    public partial class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);
        public delegate void FrameReadyEventHandler(VideoPlayer source, long frameIdx);

        internal const float StandInFrameRate = 30f;

        enum PrepareState
        {
            None,
            Preparing,
            Prepared
        }

        [SerializeField] private VideoSource m_Source = VideoSource.VideoClip;
        [SerializeField] private VideoClip m_VideoClip;
        [SerializeField] private string m_Url = "";
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private bool m_Looping;
        [SerializeField] private float m_PlaybackSpeed = 1f;
        [SerializeField] private VideoRenderMode m_RenderMode = VideoRenderMode.CameraFarPlane;
        [SerializeField] private RenderTexture m_TargetTexture;
        [SerializeField] private VideoAspectRatio m_AspectRatio = VideoAspectRatio.FitHorizontally;
        [SerializeField] private VideoTimeReference m_TimeReference = VideoTimeReference.Freerun;
        [SerializeField] private bool m_SendFrameReadyEvents;

        [NonSerialized] private PrepareState m_PrepareState;
        [NonSerialized] private bool m_Playing;
        [NonSerialized] private bool m_StartPending;
        [NonSerialized] private bool m_PrepareCompletedPending;
        [NonSerialized] private bool m_SeekPending;
        [NonSerialized] private double m_Time;
        [NonSerialized] private double m_Length;
        [NonSerialized] private RenderTexture m_Texture;
        [NonSerialized] private long m_LastFrame = -1;
        [NonSerialized] private double m_ExternalReferenceTime;
        [NonSerialized] private double m_LastExternalReferenceTime = double.NaN;

        public event EventHandler prepareCompleted;
        public event EventHandler started;
        public event EventHandler loopPointReached;
        public event EventHandler seekCompleted;
        public event ErrorEventHandler errorReceived;
        public event FrameReadyEventHandler frameReady;

        public VideoSource source
        {
            get { return m_Source; }
            set
            {
                if (value != m_Source)
                {
                    m_Source = value;
                    Release();
                }
            }
        }

        public string url
        {
            get { return m_Url; }
            set
            {
                value = value ?? "";
                if (value != m_Url)
                {
                    m_Url = value;
                    Release();
                }
            }
        }

        public VideoClip clip
        {
            get { return m_VideoClip; }
            set
            {
                if ((object)value != (object)m_VideoClip)
                {
                    m_VideoClip = value;
                    Release();
                }
            }
        }

        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public bool isLooping { get { return m_Looping; } set { m_Looping = value; } }
        public float playbackSpeed { get { return m_PlaybackSpeed; } set { m_PlaybackSpeed = Mathf.Max(0f, value); } }
        public VideoRenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
        public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }
        public VideoAspectRatio aspectRatio { get { return m_AspectRatio; } set { m_AspectRatio = value; } }
        public VideoTimeReference timeReference { get { return m_TimeReference; } set { m_TimeReference = value; } }
        public bool sendFrameReadyEvents { get { return m_SendFrameReadyEvents; } set { m_SendFrameReadyEvents = value; } }
        public double externalReferenceTime { get { return m_ExternalReferenceTime; } set { m_ExternalReferenceTime = value; } }

        public bool isPrepared
        {
            get { return m_PrepareState == PrepareState.Prepared; }
        }

        // True from Play until Pause/Stop or the end (also while it still prepares).
        public bool isPlaying
        {
            get { return m_Playing; }
        }

        public double length
        {
            get { return isPrepared ? m_Length : 0.0; }
        }

        public float frameRate
        {
            get { return isPrepared ? StandInFrameRate : 0f; }
        }

        public ulong frameCount
        {
            get { return isPrepared ? (ulong)Math.Round(m_Length * StandInFrameRate) : 0UL; }
        }

        public double time
        {
            get { return m_Time; }
            set
            {
                m_Time = Math.Max(0.0, isPrepared && m_Length > 0.0 ? Math.Min(value, m_Length) : value);
                m_SeekPending = isPrepared;
            }
        }

        // The index of the frame at the current time; -1 before the player is prepared.
        public long frame
        {
            get { return isPrepared ? FrameAt(m_Time) : -1L; }
            set { time = Math.Max(0L, value) / (double)StandInFrameRate; }
        }

        // The picture: the target texture when rendering to one, else a blank texture of the video's size (null when unknown).
        public Texture texture
        {
            get
            {
                if (!isPrepared)
                {
                    return null;
                }
                if (m_RenderMode == VideoRenderMode.RenderTexture && m_TargetTexture != null)
                {
                    return m_TargetTexture;
                }
                return m_Texture;
            }
        }

        public void Prepare()
        {
            if (m_PrepareState == PrepareState.Prepared)
            {
                m_PrepareCompletedPending = true;
                return;
            }
            m_PrepareState = PrepareState.Preparing;
        }

        public void Play()
        {
            if (string.IsNullOrEmpty(SourcePath()))
            {
                Debug.LogWarning("VideoPlayer.Play: " + name + " has no source to play.");
                return;
            }
            if (m_Playing)
            {
                return;
            }
            m_Playing = true;
            m_StartPending = true;
            if (m_PrepareState == PrepareState.None)
            {
                m_PrepareState = PrepareState.Preparing;
            }
        }

        public void Pause()
        {
            m_Playing = false;
            m_StartPending = false;
            if (m_PrepareState == PrepareState.None && !string.IsNullOrEmpty(SourcePath()))
            {
                m_PrepareState = PrepareState.Preparing;
            }
        }

        // Playing ends, time goes back to 0 and the prepared file is let go.
        public void Stop()
        {
            Release();
        }

        // ---- the loop ----

        private void Start()
        {
            if (m_PlayOnAwake && !string.IsNullOrEmpty(SourcePath()))
            {
                Play();
            }
        }

        private void OnDisable()
        {
            Release();
        }

        private void OnDestroy()
        {
            Release();
        }

        private void Update()
        {
            if (m_PrepareState == PrepareState.Preparing)
            {
                CompletePrepare();
                return;
            }
            if (m_PrepareState != PrepareState.Prepared)
            {
                return;
            }
            if (m_PrepareCompletedPending)
            {
                m_PrepareCompletedPending = false;
                Raise(prepareCompleted);
            }
            if (m_SeekPending)
            {
                m_SeekPending = false;
                Raise(seekCompleted);
            }
            if (!m_Playing)
            {
                return;
            }
            if (m_StartPending)
            {
                BeginPlaying();
                return;
            }
            m_Time += ClockDelta() * m_PlaybackSpeed;
            if (m_Length > 0.0 && m_Time >= m_Length)
            {
                if (m_Looping)
                {
                    m_Time %= m_Length;
                }
                else
                {
                    m_Time = m_Length;
                    m_Playing = false;
                }
                RaiseFrameReady();
                Raise(loopPointReached);
                return;
            }
            RaiseFrameReady();
        }

        void CompletePrepare()
        {
            string path = SourcePath();
            string file = LocalFile(path);
            if (string.IsNullOrEmpty(path) || (file != null && !File.Exists(file)))
            {
                m_PrepareState = PrepareState.None;
                m_Playing = false;
                m_StartPending = false;
                string message = "VideoPlayer cannot play url : " + path + " (file not found)";
                if (errorReceived == null)
                {
                    Debug.LogError(message);
                    return;
                }
                try
                {
                    errorReceived(this, message);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                return;
            }
            VideoFileInfo info = file != null ? VideoFileInfo.Read(file) : new VideoFileInfo();
            m_Length = info.Length;
            if (m_Texture != null)
            {
                Destroy(m_Texture);
            }
            m_Texture = info.Width > 0 ? new RenderTexture(info.Width, info.Height, 0, RenderTextureFormat.Default) { name = "VideoTexture" } : null;
            m_PrepareState = PrepareState.Prepared;
            m_LastFrame = -1;
            m_SeekPending = false;
            if (m_Length > 0.0)
            {
                m_Time = Math.Min(m_Time, m_Length);
            }
            Raise(prepareCompleted);
            if (m_Playing && m_StartPending && m_PrepareState == PrepareState.Prepared)
            {
                BeginPlaying();
            }
        }

        void BeginPlaying()
        {
            m_StartPending = false;
            if (m_Length > 0.0 && m_Time >= m_Length)
            {
                m_Time = 0.0;
            }
            m_LastExternalReferenceTime = double.NaN;
            Raise(started);
            RaiseFrameReady();
        }

        // Seconds that passed on the clock the player follows.
        double ClockDelta()
        {
            switch (m_TimeReference)
            {
                case VideoTimeReference.InternalTime:
                    return Time.deltaTime;
                // Advances by however much externalReferenceTime grew since the last frame, or by
                // unscaled frame time on the first frame after a start or when the value went
                // back: a reference going from 2.0 to 2.5 moves the video 0.5 s times
                // playbackSpeed. Unity's player instead plays on its own clock and corrects drift
                // toward the external time.
                case VideoTimeReference.ExternalTime:
                    double last = m_LastExternalReferenceTime;
                    m_LastExternalReferenceTime = m_ExternalReferenceTime;
                    if (!double.IsNaN(last) && m_ExternalReferenceTime >= last)
                    {
                        return m_ExternalReferenceTime - last;
                    }
                    return Time.unscaledDeltaTime;
                default:
                    return Time.unscaledDeltaTime;
            }
        }

        void Release()
        {
            m_PrepareState = PrepareState.None;
            m_Playing = false;
            m_StartPending = false;
            m_PrepareCompletedPending = false;
            m_SeekPending = false;
            m_Time = 0.0;
            m_Length = 0.0;
            m_LastFrame = -1;
            if (m_Texture != null)
            {
                Destroy(m_Texture);
            }
            m_Texture = null;
        }

        string SourcePath()
        {
            if (m_Source == VideoSource.VideoClip && m_VideoClip != null)
            {
                return m_VideoClip.originalPath;
            }
            return m_Url;
        }

        // The local file a url names (plain path or file:// url); null for a remote url (played as a clock of unknown length).
        static string LocalFile(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string rest = Uri.UnescapeDataString(path.Substring("file://".Length));
                return rest.Length > 2 && rest[0] == '/' && rest[2] == ':' ? rest.Substring(1) : rest;
            }
            if (path.Contains("://"))
            {
                return null;
            }
            return path;
        }

        static long FrameAt(double t)
        {
            return (long)Math.Floor(t * StandInFrameRate + 1e-6);
        }

        void RaiseFrameReady()
        {
            long current = FrameAt(m_Time);
            if (current == m_LastFrame)
            {
                return;
            }
            m_LastFrame = current;
            if (m_SendFrameReadyEvents && frameReady != null)
            {
                try
                {
                    frameReady(this, current);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        void Raise(EventHandler handler)
        {
            if (handler == null)
            {
                return;
            }
            try
            {
                handler(this);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
