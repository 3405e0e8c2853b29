// Stand-in for UnityEngine.Rendering.OnDemandRendering (Unity engine): the frame interval at which frames would be rendered; nothing is drawn.
namespace UnityEngine.Rendering
{
    public static partial class OnDemandRendering
    {
        static int s_Generation;
        static int s_RenderFrameInterval = 1;

        // 1 (every frame) again after each EngineHost.Reset; values below 1 count as 1.
        public static int renderFrameInterval
        {
            get
            {
                if (s_Generation != Object.s_Generation)
                {
                    s_Generation = Object.s_Generation;
                    s_RenderFrameInterval = 1;
                }
                return s_RenderFrameInterval;
            }
            set
            {
                s_Generation = Object.s_Generation;
                s_RenderFrameInterval = value < 1 ? 1 : value;
            }
        }

        public static bool willCurrentFrameRender
        {
            get { return Time.frameCount % renderFrameInterval == 0; }
        }

        // The target frame rate (60 when unlimited) divided by the interval.
        public static int effectiveRenderFrameRate
        {
            get
            {
                int rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
                return Mathf.RoundToInt((float)rate / renderFrameInterval);
            }
        }
    }
}
