// Stand-in for UnityEngine.UI.Text and UnityEngine.UI.FontData (Unity UI package): a text label with its font settings;
// its vertices are plain quads, one per visible character laid out left to right (no glyphs are rasterised).
using System;
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    [Serializable]
    public partial class FontData
    {
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] FontStyle m_FontStyle = FontStyle.Normal;
        [SerializeField] bool m_BestFit;
        [SerializeField] int m_MinSize = 10;
        [SerializeField] int m_MaxSize = 40;
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] bool m_AlignByGeometry;
        [SerializeField] bool m_RichText = true;
        [SerializeField] HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        [SerializeField] VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;
        [SerializeField] float m_LineSpacing = 1f;

        public static FontData defaultFontData
        {
            get { return new FontData(); }
        }

        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }
        public bool bestFit { get { return m_BestFit; } set { m_BestFit = value; } }
        public int minSize { get { return m_MinSize; } set { m_MinSize = value; } }
        public int maxSize { get { return m_MaxSize; } set { m_MaxSize = value; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
        public bool alignByGeometry { get { return m_AlignByGeometry; } set { m_AlignByGeometry = value; } }
        public bool richText { get { return m_RichText; } set { m_RichText = value; } }
        public HorizontalWrapMode horizontalOverflow { get { return m_HorizontalOverflow; } set { m_HorizontalOverflow = value; } }
        public VerticalWrapMode verticalOverflow { get { return m_VerticalOverflow; } set { m_VerticalOverflow = value; } }
        public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; } }
    }

    [RequireComponent(typeof(CanvasRenderer))]
    [AddComponentMenu("UI/Legacy/Text", 100)]
    public partial class Text : MaskableGraphic, ILayoutElement
    {
        // The stand-in's plain metrics: a character is half the font size wide, a line 1.15 font sizes high.
        internal const float CharacterWidth = 0.5f;
        internal const float LineHeight = 1.15f;

        static readonly Regex s_RichTextTag = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>", RegexOptions.IgnoreCase);

        [SerializeField] FontData m_FontData = FontData.defaultFontData;
        [TextArea(3, 10)] [SerializeField] protected string m_Text = string.Empty;

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? string.Empty;
                if (m_Text == v)
                {
                    return;
                }
                m_Text = v;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public Font font
        {
            get { return m_FontData.font; }
            set { m_FontData.font = value; SetAllDirty(); }
        }

        public int fontSize
        {
            get { return m_FontData.fontSize; }
            set { m_FontData.fontSize = value; SetVerticesDirty(); SetLayoutDirty(); }
        }

        public FontStyle fontStyle
        {
            get { return m_FontData.fontStyle; }
            set { m_FontData.fontStyle = value; SetVerticesDirty(); SetLayoutDirty(); }
        }

        public TextAnchor alignment
        {
            get { return m_FontData.alignment; }
            set { m_FontData.alignment = value; SetVerticesDirty(); }
        }

        public bool alignByGeometry
        {
            get { return m_FontData.alignByGeometry; }
            set { m_FontData.alignByGeometry = value; SetVerticesDirty(); }
        }

        public bool supportRichText
        {
            get { return m_FontData.richText; }
            set { m_FontData.richText = value; SetVerticesDirty(); SetLayoutDirty(); }
        }

        public bool resizeTextForBestFit
        {
            get { return m_FontData.bestFit; }
            set { m_FontData.bestFit = value; SetVerticesDirty(); }
        }

        public int resizeTextMinSize
        {
            get { return m_FontData.minSize; }
            set { m_FontData.minSize = value; SetVerticesDirty(); }
        }

        public int resizeTextMaxSize
        {
            get { return m_FontData.maxSize; }
            set { m_FontData.maxSize = value; SetVerticesDirty(); }
        }

        public HorizontalWrapMode horizontalOverflow
        {
            get { return m_FontData.horizontalOverflow; }
            set { m_FontData.horizontalOverflow = value; SetVerticesDirty(); SetLayoutDirty(); }
        }

        public VerticalWrapMode verticalOverflow
        {
            get { return m_FontData.verticalOverflow; }
            set { m_FontData.verticalOverflow = value; SetVerticesDirty(); SetLayoutDirty(); }
        }

        public float lineSpacing
        {
            get { return m_FontData.lineSpacing; }
            set { m_FontData.lineSpacing = value; SetVerticesDirty(); SetLayoutDirty(); }
        }

        /// <summary>
        /// Only the canvas scale factor here (1 without a canvas), while Unity's Text gives the
        /// font's own size over fontSize for a font that is not dynamic.
        /// </summary>
        public float pixelsPerUnit
        {
            get
            {
                Canvas c = canvas;
                return (object)c != null ? c.scaleFactor : 1f;
            }
        }

        /// <summary>
        /// Always null in this stub, while Unity's Text gives the font material's texture, the
        /// material's texture or a white texture.
        /// </summary>
        public override Texture mainTexture
        {
            get { return null; }
        }

        // The text as shown: rich text tags taken out when rich text is on.
        internal string VisibleText
        {
            get { return supportRichText ? s_RichTextTag.Replace(m_Text ?? "", "") : (m_Text ?? ""); }
        }

        float CharWidth
        {
            get { return Mathf.Max(1, fontSize) * CharacterWidth; }
        }

        float LineStep
        {
            get { return Mathf.Max(1, fontSize) * LineHeight * lineSpacing; }
        }

        string[] Lines()
        {
            return VisibleText.Replace("\r", "").Split('\n');
        }

        /// <summary>
        /// Draws a flat quad for each character that is not whitespace, half the font size wide and
        /// one font size high, even with no font set, where Unity's Text leaves the mesh empty
        /// without a font; font, style, wrapping, overflow and best fit are ignored. Example with
        /// LowerRight (8, so column 2 and row 2), two lines, size 20 and spacing 1: step is 23 and
        /// blockHeight is 46, so top is yMin + 46 and the second line's quads span yMin + 3 to yMin
        /// + 23.
        /// </summary>
        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            toFill.Clear();
            if ((object)rectTransform == null)
            {
                return;
            }
            Rect r = rectTransform.rect;
            string[] lines = Lines();
            float w = CharWidth;
            float h = Mathf.Max(1, fontSize);
            float step = LineStep;
            Color32 c = color;
            int anchor = (int)alignment;
            int column = anchor % 3;
            int row = anchor / 3;
            float blockHeight = lines.Length * step;
            float top = row == 0 ? r.yMax : row == 1 ? r.center.y + blockHeight * 0.5f : r.yMin + blockHeight;
            for (int li = 0; li < lines.Length; li++)
            {
                string line = lines[li];
                float lineWidth = line.Length * w;
                float x0 = column == 0 ? r.xMin : column == 1 ? r.center.x - lineWidth * 0.5f : r.xMax - lineWidth;
                float y1 = top - li * step;
                float y0 = y1 - h;
                for (int i = 0; i < line.Length; i++)
                {
                    if (char.IsWhiteSpace(line[i]))
                    {
                        continue;
                    }
                    float x = x0 + i * w;
                    int start = toFill.currentVertCount;
                    toFill.AddVert(new Vector3(x, y0), c, new Vector4(0f, 0f));
                    toFill.AddVert(new Vector3(x, y1), c, new Vector4(0f, 1f));
                    toFill.AddVert(new Vector3(x + w, y1), c, new Vector4(1f, 1f));
                    toFill.AddVert(new Vector3(x + w, y0), c, new Vector4(1f, 0f));
                    toFill.AddTriangle(start, start + 1, start + 2);
                    toFill.AddTriangle(start + 2, start + 3, start);
                }
            }
        }

        public virtual void CalculateLayoutInputHorizontal()
        {
        }

        public virtual void CalculateLayoutInputVertical()
        {
        }

        public virtual float minWidth
        {
            get { return 0f; }
        }

        /// <summary>
        /// The longest line's character count, spaces included and rich text tags taken out, times
        /// half the font size, where Unity measures the font: lines "abc" and "hello" at size 20
        /// give 5 × 10 = 100.
        /// </summary>
        public virtual float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in Lines())
                {
                    longest = Mathf.Max(longest, line.Length);
                }
                return longest * CharWidth;
            }
        }

        public virtual float flexibleWidth
        {
            get { return -1f; }
        }

        public virtual float minHeight
        {
            get { return 0f; }
        }

        /// <summary>
        /// Line count times LineStep, with no wrapping: two lines at size 20 and spacing 1 give 2 ×
        /// 23 = 46.
        /// </summary>
        public virtual float preferredHeight
        {
            get { return Lines().Length * LineStep; }
        }

        public virtual float flexibleHeight
        {
            get { return -1f; }
        }

        public virtual int layoutPriority
        {
            get { return 0; }
        }

        public override string ToString()
        {
            return base.ToString();
        }
    }
}
