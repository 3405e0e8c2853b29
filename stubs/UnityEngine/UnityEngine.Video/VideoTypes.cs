// Stand-in for UnityEngine.Video.VideoClip, VideoSource, VideoRenderMode, VideoAspectRatio and VideoTimeReference (Unity engine,
// Video): a video asset naming its file, and the VideoPlayer's settings (names only; nothing is decoded or drawn).
namespace UnityEngine.Video
{
    public enum VideoSource
    {
        VideoClip = 0,
        Url = 1
    }

    public enum VideoRenderMode
    {
        CameraFarPlane = 0,
        CameraNearPlane = 1,
        RenderTexture = 2,
        MaterialOverride = 3,
        APIOnly = 4
    }

    public enum VideoAspectRatio
    {
        NoScaling = 0,
        FitVertically = 1,
        FitHorizontally = 2,
        FitInside = 3,
        FitOutside = 4,
        Stretch = 5
    }

    public enum VideoTimeReference
    {
        Freerun = 0,
        InternalTime = 1,
        ExternalTime = 2
    }

    // A video asset: the file it was made from (played like a url).
    public partial class VideoClip : Object
    {
        [SerializeField] private string m_OriginalPath = "";

        public string originalPath
        {
            get { return m_OriginalPath; }
            set { m_OriginalPath = value ?? ""; }
        }
    }
}
