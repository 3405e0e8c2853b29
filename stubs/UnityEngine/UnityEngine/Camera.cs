// Stand-in for UnityEngine.Camera, CameraClearFlags and RenderingPath (Unity engine): the camera's settings, its matrices
// (OpenGL convention: camera space looks down -Z, clip z in [-1, 1]) and screen/viewport/world conversions; rendering draws nothing.
using System;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public enum RenderingPath
    {
        UsePlayerSettings = -1,
        VertexLit = 0,
        Forward = 1,
        DeferredLighting = 2,
        DeferredShading = 3
    }

    public partial class Camera : Behaviour
    {
        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private float m_NearClipPlane = 0.3f;
        [SerializeField] private float m_FarClipPlane = 1000f;
        [SerializeField] private bool m_Orthographic;
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private float m_Depth;
        [SerializeField] private int m_CullingMask = -1;
        [SerializeField] private CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
        [SerializeField] private Color m_BackgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        [SerializeField] private Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
        [SerializeField] private RenderTexture m_TargetTexture;
        [SerializeField] private bool m_AllowHDR = true;
        [SerializeField] private RenderingPath m_RenderingPath = RenderingPath.UsePlayerSettings;
        [SerializeField] private bool m_UseOcclusionCulling = true;

        [NonSerialized] private bool m_HasCustomProjection;
        [NonSerialized] private Matrix4x4 m_CustomProjection;
        [NonSerialized] private bool m_HasCustomAspect;
        [NonSerialized] private float m_CustomAspect;

        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = Mathf.Clamp(value, 1e-5f, 179f); } }
        public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
        public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public float depth { get { return m_Depth; } set { m_Depth = value; } }
        public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
        public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
        public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
        public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }
        public bool allowHDR { get { return m_AllowHDR; } set { m_AllowHDR = value; } }
        public RenderingPath renderingPath { get { return m_RenderingPath; } set { m_RenderingPath = value; } }
        public bool useOcclusionCulling { get { return m_UseOcclusionCulling; } set { m_UseOcclusionCulling = value; } }

        // Normalized viewport rectangle, clamped to [0, 1].
        public Rect rect
        {
            get { return m_Rect; }
            set
            {
                float xMin = Mathf.Clamp01(value.xMin), yMin = Mathf.Clamp01(value.yMin);
                float xMax = Mathf.Clamp01(value.xMax), yMax = Mathf.Clamp01(value.yMax);
                m_Rect = Rect.MinMaxRect(xMin, yMin, Mathf.Max(xMin, xMax), Mathf.Max(yMin, yMax));
            }
        }

        // Pixel rectangle on the render target (the target texture, else the screen).
        public Rect pixelRect
        {
            // Only a getter here. Unity's pixelRect can also be set, which changes the viewport
            // rectangle.
            get
            {
                float w = TargetWidth, h = TargetHeight;
                return new Rect(m_Rect.x * w, m_Rect.y * h, m_Rect.width * w, m_Rect.height * h);
            }
        }

        public int pixelWidth { get { return Mathf.RoundToInt(pixelRect.width); } }
        public int pixelHeight { get { return Mathf.RoundToInt(pixelRect.height); } }

        float TargetWidth { get { return (object)m_TargetTexture != null ? m_TargetTexture.width : Screen.width; } }
        float TargetHeight { get { return (object)m_TargetTexture != null ? m_TargetTexture.height : Screen.height; } }

        // Width / height of the pixel rectangle unless set.
        public float aspect
        {
            get
            {
                if (m_HasCustomAspect)
                {
                    return m_CustomAspect;
                }
                Rect r = pixelRect;
                return r.height > 0f ? r.width / r.height : 1f;
            }
            set
            {
                m_HasCustomAspect = true;
                m_CustomAspect = value;
            }
        }

        public void ResetAspect()
        {
            m_HasCustomAspect = false;
        }

        // Built from fieldOfView/orthographicSize, aspect and the clip planes unless set; a set matrix stays until ResetProjectionMatrix.
        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (m_HasCustomProjection)
                {
                    return m_CustomProjection;
                }
                if (m_Orthographic)
                {
                    float h = m_OrthographicSize, w = h * aspect;
                    return Matrix4x4.Ortho(-w, w, -h, h, m_NearClipPlane, m_FarClipPlane);
                }
                return Matrix4x4.Perspective(m_FieldOfView, aspect, m_NearClipPlane, m_FarClipPlane);
            }
            set
            {
                m_HasCustomProjection = true;
                m_CustomProjection = value;
            }
        }

        public void ResetProjectionMatrix()
        {
            m_HasCustomProjection = false;
        }

        // World to camera space: the transform's pose (without scale) inverted, z flipped so that the camera looks down -Z.
        public Matrix4x4 worldToCameraMatrix
        {
            // This is always derived from the transform here. Unity also lets this matrix be set,
            // and a set matrix stays until ResetWorldToCameraMatrix is called.
            get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
        }

        public Matrix4x4 cameraToWorldMatrix
        {
            get { return worldToCameraMatrix.inverse; }
        }

        // ---- conversions (screen: pixels, origin bottom-left; z: distance along the view direction in world units) ----

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            Rect r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 view = worldToCameraMatrix.MultiplyPoint3x4(position);
            Vector4 clip = projectionMatrix * new Vector4(view.x, view.y, view.z, 1f);
            float w = clip.w != 0f ? clip.w : 1e-7f;
            return new Vector3((clip.x / w + 1f) * 0.5f, (clip.y / w + 1f) * 0.5f, -view.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 near, far;
            ScreenToViewLine(position, out near, out far);
            float t = Mathf.Approximately(far.z, near.z) ? 0f : (-position.z - near.z) / (far.z - near.z);
            return cameraToWorldMatrix.MultiplyPoint3x4(near + (far - near) * t);
        }

        // A ray from the near plane through the screen point.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 near, far;
            ScreenToViewLine(pos, out near, out far);
            Matrix4x4 toWorld = cameraToWorldMatrix;
            Vector3 origin = toWorld.MultiplyPoint3x4(near);
            return new Ray(origin, toWorld.MultiplyPoint3x4(far) - origin);
        }

        // The screen point's line in camera space, from the near to the far clip plane.
        void ScreenToViewLine(Vector3 screen, out Vector3 near, out Vector3 far)
        {
            Rect r = pixelRect;
            float x = r.width > 0f ? (screen.x - r.x) / r.width * 2f - 1f : 0f;
            float y = r.height > 0f ? (screen.y - r.y) / r.height * 2f - 1f : 0f;
            Matrix4x4 inv = projectionMatrix.inverse;
            near = inv.MultiplyPoint(new Vector3(x, y, -1f));
            far = inv.MultiplyPoint(new Vector3(x, y, 1f));
        }

        // ---- rendering (plain; Render and RenderToCubemap are in Camera.RenderMessages.cs) ----

        // Takes over the other camera's settings and its transform's pose and layer.
        public void CopyFrom(Camera other)
        {
            if ((object)other == null)
            {
                return;
            }
            m_FieldOfView = other.m_FieldOfView;
            m_NearClipPlane = other.m_NearClipPlane;
            m_FarClipPlane = other.m_FarClipPlane;
            m_Orthographic = other.m_Orthographic;
            m_OrthographicSize = other.m_OrthographicSize;
            m_Depth = other.m_Depth;
            m_CullingMask = other.m_CullingMask;
            m_ClearFlags = other.m_ClearFlags;
            m_BackgroundColor = other.m_BackgroundColor;
            m_Rect = other.m_Rect;
            m_TargetTexture = other.m_TargetTexture;
            m_AllowHDR = other.m_AllowHDR;
            m_RenderingPath = other.m_RenderingPath;
            m_UseOcclusionCulling = other.m_UseOcclusionCulling;
            m_DepthTextureMode = other.m_DepthTextureMode;
            m_HasCustomProjection = other.m_HasCustomProjection;
            m_CustomProjection = other.m_CustomProjection;
            m_HasCustomAspect = other.m_HasCustomAspect;
            m_CustomAspect = other.m_CustomAspect;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
            gameObject.layer = other.gameObject.layer;
        }
    }
}
