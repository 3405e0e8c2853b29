// Stand-in for UnityEngine.GUIStyle, GUIStyleState and RectOffset (Unity engine, immediate-mode GUI): style settings held, never rendered.
using System;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }

    public enum TextClipping
    {
        Overflow = 0,
        Clip = 1
    }

    [Serializable]
    public partial class RectOffset
    {
        [SerializeField] int m_Left;
        [SerializeField] int m_Right;
        [SerializeField] int m_Top;
        [SerializeField] int m_Bottom;

        public RectOffset()
        {
        }

        public RectOffset(int left, int right, int top, int bottom)
        {
            m_Left = left;
            m_Right = right;
            m_Top = top;
            m_Bottom = bottom;
        }

        public int left { get { return m_Left; } set { m_Left = value; } }
        public int right { get { return m_Right; } set { m_Right = value; } }
        public int top { get { return m_Top; } set { m_Top = value; } }
        public int bottom { get { return m_Bottom; } set { m_Bottom = value; } }
    }

    [Serializable]
    public partial class GUIStyleState
    {
        [SerializeField] Texture2D m_Background;
        [SerializeField] Color m_TextColor = Color.black;

        public Texture2D background { get { return m_Background; } set { m_Background = value; } }
        public Color textColor { get { return m_TextColor; } set { m_TextColor = value; } }

        internal GUIStyleState Copy()
        {
            return new GUIStyleState { m_Background = m_Background, m_TextColor = m_TextColor };
        }
    }

    [Serializable]
    public partial class GUIStyle
    {
        [SerializeField] string m_Name = "";
        [SerializeField] GUIStyleState m_Normal = new GUIStyleState();
        [SerializeField] GUIStyleState m_Hover = new GUIStyleState();
        [SerializeField] GUIStyleState m_Active = new GUIStyleState();
        [SerializeField] GUIStyleState m_Focused = new GUIStyleState();
        [SerializeField] GUIStyleState m_OnNormal = new GUIStyleState();
        [SerializeField] GUIStyleState m_OnHover = new GUIStyleState();
        [SerializeField] GUIStyleState m_OnActive = new GUIStyleState();
        [SerializeField] GUIStyleState m_OnFocused = new GUIStyleState();
        [SerializeField] RectOffset m_Border = new RectOffset();
        [SerializeField] RectOffset m_Padding = new RectOffset();
        [SerializeField] RectOffset m_Margin = new RectOffset();
        [SerializeField] RectOffset m_Overflow = new RectOffset();
        [SerializeField] Font m_Font;
        [SerializeField] TextAnchor m_Alignment;
        [SerializeField] TextClipping m_Clipping;
        [SerializeField] bool m_WordWrap;
        [SerializeField] bool m_RichText = true;
        [SerializeField] Vector2 m_ContentOffset;
        [SerializeField] float m_FixedHeight;
        [SerializeField] bool m_StretchWidth = true;

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            if (other == null)
            {
                return;
            }
            m_Name = other.m_Name;
            m_Normal = other.m_Normal.Copy();
            m_Hover = other.m_Hover.Copy();
            m_Active = other.m_Active.Copy();
            m_Focused = other.m_Focused.Copy();
            m_OnNormal = other.m_OnNormal.Copy();
            m_OnHover = other.m_OnHover.Copy();
            m_OnActive = other.m_OnActive.Copy();
            m_OnFocused = other.m_OnFocused.Copy();
            m_Border = new RectOffset(other.m_Border.left, other.m_Border.right, other.m_Border.top, other.m_Border.bottom);
            m_Padding = new RectOffset(other.m_Padding.left, other.m_Padding.right, other.m_Padding.top, other.m_Padding.bottom);
            m_Margin = new RectOffset(other.m_Margin.left, other.m_Margin.right, other.m_Margin.top, other.m_Margin.bottom);
            m_Overflow = new RectOffset(other.m_Overflow.left, other.m_Overflow.right, other.m_Overflow.top, other.m_Overflow.bottom);
            m_Font = other.m_Font;
            m_Alignment = other.m_Alignment;
            m_Clipping = other.m_Clipping;
            m_WordWrap = other.m_WordWrap;
            m_RichText = other.m_RichText;
            m_ContentOffset = other.m_ContentOffset;
            m_FixedHeight = other.m_FixedHeight;
            m_StretchWidth = other.m_StretchWidth;
        }

        public string name { get { return m_Name; } set { m_Name = value; } }
        public GUIStyleState normal { get { return m_Normal; } set { m_Normal = value; } }
        public GUIStyleState hover { get { return m_Hover; } set { m_Hover = value; } }
        public GUIStyleState active { get { return m_Active; } set { m_Active = value; } }
        public GUIStyleState focused { get { return m_Focused; } set { m_Focused = value; } }
        public GUIStyleState onNormal { get { return m_OnNormal; } set { m_OnNormal = value; } }
        public GUIStyleState onHover { get { return m_OnHover; } set { m_OnHover = value; } }
        public GUIStyleState onActive { get { return m_OnActive; } set { m_OnActive = value; } }
        public GUIStyleState onFocused { get { return m_OnFocused; } set { m_OnFocused = value; } }
        public RectOffset border { get { return m_Border; } set { m_Border = value; } }
        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
        public RectOffset margin { get { return m_Margin; } set { m_Margin = value; } }
        public RectOffset overflow { get { return m_Overflow; } set { m_Overflow = value; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
        public TextClipping clipping { get { return m_Clipping; } set { m_Clipping = value; } }
        public bool wordWrap { get { return m_WordWrap; } set { m_WordWrap = value; } }
        public bool richText { get { return m_RichText; } set { m_RichText = value; } }
        public Vector2 contentOffset { get { return m_ContentOffset; } set { m_ContentOffset = value; } }
        public float fixedHeight { get { return m_FixedHeight; } set { m_FixedHeight = value; } }
        public bool stretchWidth { get { return m_StretchWidth; } set { m_StretchWidth = value; } }
    }
}
