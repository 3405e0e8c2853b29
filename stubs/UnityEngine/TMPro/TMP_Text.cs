// Stand-in for TMPro.TMP_Text, TextMeshProUGUI and TextMeshPro (TextMeshPro package): a text with rich-text tags. Its
// layout is plain: each character half the font size wide, lines 1.2 font sizes apart, wrapped at spaces to the rectangle's
// width and aligned in it; <link="id">…</link> tags give textInfo.linkInfo, other tags are dropped. No glyphs are drawn.
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract partial class TMP_Text : MaskableGraphic, ILayoutElement
    {
        internal const float CharacterWidth = 0.5f;
        internal const float LineHeight = 1.2f;
        const float Ascent = 0.8f;
        const float Descent = 0.2f;

        [SerializeField] [TextArea(5, 10)] protected string m_text = string.Empty;
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected FontStyles m_fontStyle = FontStyles.Normal;
        [SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
        [SerializeField] protected bool m_isRichText = true;
        [SerializeField] protected bool m_enableWordWrapping = true;
        [SerializeField] protected TextOverflowModes m_overflowMode = TextOverflowModes.Overflow;
        [SerializeField] protected float m_lineSpacing;
        [SerializeField] protected float m_characterSpacing;
        [SerializeField] protected int m_maxVisibleCharacters = 99999;
        [SerializeField] protected bool m_enableAutoSizing;

        TMP_TextInfo m_TextInfo;
        bool m_Dirty = true;
        Rect m_LaidOutRect;
        float m_RenderedWidth;
        float m_RenderedHeight;

        public virtual string text
        {
            get { return m_text; }
            set
            {
                string v = value ?? string.Empty;
                if (m_text == v)
                {
                    return;
                }
                m_text = v;
                Changed();
            }
        }

        public void SetText(string sourceText)
        {
            text = sourceText;
        }

        public void SetText(string sourceText, bool syncTextInputBox)
        {
            text = sourceText;
        }

        public void SetText(StringBuilder sourceText)
        {
            text = sourceText != null ? sourceText.ToString() : string.Empty;
        }

        public float fontSize { get { return m_fontSize; } set { if (m_fontSize != value) { m_fontSize = value; Changed(); } } }
        public FontStyles fontStyle { get { return m_fontStyle; } set { if (m_fontStyle != value) { m_fontStyle = value; Changed(); } } }
        public TextAlignmentOptions alignment { get { return m_textAlignment; } set { if (m_textAlignment != value) { m_textAlignment = value; Changed(); } } }
        public bool richText { get { return m_isRichText; } set { if (m_isRichText != value) { m_isRichText = value; Changed(); } } }
        public bool enableWordWrapping { get { return m_enableWordWrapping; } set { if (m_enableWordWrapping != value) { m_enableWordWrapping = value; Changed(); } } }
        public TextOverflowModes overflowMode { get { return m_overflowMode; } set { if (m_overflowMode != value) { m_overflowMode = value; Changed(); } } }
        public float lineSpacing { get { return m_lineSpacing; } set { if (m_lineSpacing != value) { m_lineSpacing = value; Changed(); } } }
        public float characterSpacing { get { return m_characterSpacing; } set { if (m_characterSpacing != value) { m_characterSpacing = value; Changed(); } } }
        public int maxVisibleCharacters { get { return m_maxVisibleCharacters; } set { if (m_maxVisibleCharacters != value) { m_maxVisibleCharacters = value; Changed(); } } }
        /// <summary>
        /// Only stored: the layout never reads it, so the font size is never fitted to the
        /// rectangle, unlike TextMeshPro, where auto-sizing picks a size between the minimum and
        /// maximum.
        /// </summary>
        public bool enableAutoSizing { get { return m_enableAutoSizing; } set { m_enableAutoSizing = value; Changed(); } }

        public override Color color
        {
            get { return base.color; }
            set
            {
                if (base.color == value)
                {
                    return;
                }
                base.color = value;
                Changed();
            }
        }

        public bool havePropertiesChanged
        {
            get { return m_Dirty; }
            set
            {
                if (value)
                {
                    Changed();
                }
            }
        }

        // The layout of the current text, made again when the text, its settings or its rectangle changed.
        public TMP_TextInfo textInfo
        {
            get
            {
                if (m_TextInfo == null || m_Dirty || (object)rectTransform == null || rectTransform.rect != m_LaidOutRect)
                {
                    Layout();
                }
                return m_TextInfo;
            }
        }

        public bool isTextOverflowing
        {
            get
            {
                TMP_TextInfo info = textInfo;
                return (object)rectTransform != null && (m_RenderedHeight > rectTransform.rect.height + 0.01f);
            }
        }

        public float renderedWidth
        {
            get { TMP_TextInfo info = textInfo; return m_RenderedWidth; }
        }

        public float renderedHeight
        {
            get { TMP_TextInfo info = textInfo; return m_RenderedHeight; }
        }

        void Changed()
        {
            m_Dirty = true;
            SetVerticesDirty();
            SetLayoutDirty();
        }

        /// <summary>
        /// Both arguments are ignored and the layout is always redone, unlike TextMeshPro, where
        /// they control updating an inactive object and forcing the text to be parsed again.
        /// </summary>
        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
            Layout();
            UpdateVertexData(TMP_VertexDataUpdateFlags.All);
        }

        public virtual void UpdateVertexData()
        {
            UpdateVertexData(TMP_VertexDataUpdateFlags.All);
        }

        // Hands the (possibly changed) mesh data to the canvas renderer.
        public virtual void UpdateVertexData(TMP_VertexDataUpdateFlags flags)
        {
            if (m_TextInfo == null || m_TextInfo.meshInfo.Length == 0 || (object)canvasRenderer == null)
            {
                return;
            }
            TMP_MeshInfo mesh = m_TextInfo.meshInfo[0];
            List<UIVertex> vertices = new List<UIVertex>(mesh.vertexCount);
            for (int i = 0; i < mesh.vertexCount; i++)
            {
                UIVertex v = UIVertex.simpleVert;
                v.position = mesh.vertices[i];
                v.color = mesh.colors32[i];
                vertices.Add(v);
            }
            canvasRenderer.SetVertices(vertices);
        }

        // The text without its tags.
        public string GetParsedText()
        {
            TMP_TextInfo info = textInfo;
            char[] chars = new char[info.characterCount];
            for (int i = 0; i < info.characterCount; i++)
            {
                chars[i] = info.characterInfo[i].character;
            }
            return new string(chars);
        }

        // ---- parsing and layout ----

        struct ParsedChar
        {
            public char Character;
            public int Index;
        }

        struct ParsedLink
        {
            public int IdStart;
            public int IdLength;
            public int FirstChar;
            public int Length;
        }

        static bool IsTag(string tag)
        {
            if (tag.Length == 0)
            {
                return false;
            }
            char c = tag[0] == '/' ? (tag.Length > 1 ? tag[1] : '\0') : tag[0];
            return char.IsLetter(c) || c == '#' || (tag[0] == '/' && tag.Length == 1);
        }

        void Parse(List<ParsedChar> chars, List<ParsedLink> links)
        {
            string s = m_text ?? string.Empty;
            int openLink = -1;
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                if (m_isRichText && c == '<')
                {
                    int end = s.IndexOf('>', i + 1);
                    if (end > i)
                    {
                        string tag = s.Substring(i + 1, end - i - 1);
                        if (IsTag(tag))
                        {
                            // Only link and br tags have an effect here; every other recognised
                            // tag, such as b, color or size, is dropped, unlike TextMeshPro, which
                            // applies its styling.
                            string lower = tag.ToLowerInvariant();
                            if (lower.StartsWith("link"))
                            {
                                int eq = tag.IndexOf('=');
                                int idStart = i + 1 + (eq >= 0 ? eq + 1 : tag.Length);
                                int idLength = eq >= 0 ? tag.Length - eq - 1 : 0;
                                if (idLength >= 2 && (s[idStart] == '"' || s[idStart] == '\'') && s[idStart + idLength - 1] == s[idStart])
                                {
                                    idStart++;
                                    idLength -= 2;
                                }
                                if (openLink >= 0)
                                {
                                    ParsedLink prev = links[openLink];
                                    prev.Length = chars.Count - prev.FirstChar;
                                    links[openLink] = prev;
                                }
                                links.Add(new ParsedLink { IdStart = idStart, IdLength = idLength, FirstChar = chars.Count });
                                openLink = links.Count - 1;
                            }
                            else if (lower == "/link")
                            {
                                if (openLink >= 0)
                                {
                                    ParsedLink open = links[openLink];
                                    open.Length = chars.Count - open.FirstChar;
                                    links[openLink] = open;
                                    openLink = -1;
                                }
                            }
                            else if (lower == "br")
                            {
                                chars.Add(new ParsedChar { Character = '\n', Index = i });
                            }
                            i = end + 1;
                            continue;
                        }
                    }
                }
                if (c != '\r')
                {
                    chars.Add(new ParsedChar { Character = c, Index = i });
                }
                i++;
            }
            if (openLink >= 0)
            {
                ParsedLink open = links[openLink];
                open.Length = chars.Count - open.FirstChar;
                links[openLink] = open;
            }
        }

        float CharWidth
        {
            get { return Mathf.Max(0.01f, m_fontSize * CharacterWidth + m_characterSpacing * m_fontSize * 0.01f); }
        }

        float LineStep
        {
            get { return m_fontSize * LineHeight + m_lineSpacing * m_fontSize * 0.01f; }
        }

        // Lines as [first, end) ranges of the parsed characters, wrapped at spaces to maxWidth (<= 0: no wrapping).
        List<KeyValuePair<int, int>> BreakLines(List<ParsedChar> chars, float maxWidth)
        {
            List<KeyValuePair<int, int>> lines = new List<KeyValuePair<int, int>>();
            float w = CharWidth;
            int start = 0;
            int lastSpace = -1;
            for (int i = 0; i < chars.Count; i++)
            {
                char c = chars[i].Character;
                if (c == '\n')
                {
                    lines.Add(new KeyValuePair<int, int>(start, i + 1));
                    start = i + 1;
                    lastSpace = -1;
                    continue;
                }
                if (c == ' ')
                {
                    lastSpace = i;
                    continue;
                }
                if (maxWidth > 0f && (i - start + 1) * w > maxWidth + 0.001f && lastSpace >= start)
                {
                    lines.Add(new KeyValuePair<int, int>(start, lastSpace + 1));
                    start = lastSpace + 1;
                    lastSpace = -1;
                }
            }
            lines.Add(new KeyValuePair<int, int>(start, chars.Count));
            return lines;
        }

        static int VisibleLength(List<ParsedChar> chars, KeyValuePair<int, int> line)
        {
            int end = line.Value;
            while (end > line.Key && char.IsWhiteSpace(chars[end - 1].Character))
            {
                end--;
            }
            return end - line.Key;
        }

        void Layout()
        {
            m_Dirty = false;
            if (m_TextInfo == null)
            {
                m_TextInfo = new TMP_TextInfo(this);
            }
            TMP_TextInfo info = m_TextInfo;
            info.Clear();
            RectTransform rt = rectTransform;
            Rect r = (object)rt != null ? rt.rect : new Rect(0f, 0f, 0f, 0f);
            m_LaidOutRect = r;

            List<ParsedChar> chars = new List<ParsedChar>();
            List<ParsedLink> links = new List<ParsedLink>();
            Parse(chars, links);
            // The overflow mode is never read, so text past the rectangle is always laid out in
            // full, unlike TextMeshPro, where modes such as Ellipsis or Truncate cut it.
            List<KeyValuePair<int, int>> lines = BreakLines(chars, m_enableWordWrapping ? r.width : 0f);

            float w = CharWidth;
            float step = LineStep;
            int align = (int)m_textAlignment;
            int horizontal = align & 0xFF;
            int vertical = align & ~0xFF;
            float blockHeight = lines.Count * step;
            float top;
            if (vertical == 512 || vertical == 4096)
            {
                top = r.center.y + blockHeight * 0.5f;
            }
            else if (vertical == 1024)
            {
                top = r.yMin + blockHeight;
            }
            else
            {
                top = r.yMax;
            }

            TMP_CharacterInfo[] infos = new TMP_CharacterInfo[chars.Count];
            TMP_LineInfo[] lineInfos = new TMP_LineInfo[lines.Count];
            Vector3[] vertices = new Vector3[chars.Count * 4];
            Color32[] colors = new Color32[chars.Count * 4];
            Vector4[] uvs = new Vector4[chars.Count * 4];
            Color32 tint = color;
            float maxLineWidth = 0f;
            int visibleSoFar = 0;
            for (int li = 0; li < lines.Count; li++)
            {
                KeyValuePair<int, int> line = lines[li];
                float lineWidth = VisibleLength(chars, line) * w;
                maxLineWidth = Mathf.Max(maxLineWidth, lineWidth);
                float x0;
                // Justified and flush horizontal alignments fall through to the left edge here,
                // unlike TextMeshPro, which spreads their lines across the width.
                if ((horizontal & 2) != 0)
                {
                    x0 = r.center.x - lineWidth * 0.5f;
                }
                else if ((horizontal & 4) != 0)
                {
                    x0 = r.xMax - lineWidth;
                }
                else
                {
                    x0 = r.xMin;
                }
                float baseline = top - li * step - m_fontSize * Ascent;
                int visibleInLine = 0;
                for (int i = line.Key; i < line.Value; i++)
                {
                    char c = chars[i].Character;
                    float x = x0 + (i - line.Key) * w;
                    bool visible = !char.IsWhiteSpace(c) && !char.IsControl(c) && visibleSoFar < m_maxVisibleCharacters;
                    TMP_CharacterInfo ci = new TMP_CharacterInfo
                    {
                        character = c,
                        index = chars[i].Index,
                        stringLength = 1,
                        lineNumber = li,
                        materialReferenceIndex = 0,
                        vertexIndex = i * 4,
                        pointSize = m_fontSize,
                        origin = x,
                        xAdvance = x + w,
                        ascender = baseline + m_fontSize * Ascent,
                        baseLine = baseline,
                        descender = baseline - m_fontSize * Descent,
                        scale = 1f,
                        color = tint,
                        style = m_fontStyle,
                        isVisible = visible
                    };
                    ci.bottomLeft = new Vector3(x, ci.descender, 0f);
                    ci.topLeft = new Vector3(x, ci.ascender, 0f);
                    ci.topRight = new Vector3(x + w, ci.ascender, 0f);
                    ci.bottomRight = new Vector3(x + w, ci.descender, 0f);
                    infos[i] = ci;
                    vertices[i * 4] = ci.bottomLeft;
                    vertices[i * 4 + 1] = ci.topLeft;
                    vertices[i * 4 + 2] = ci.topRight;
                    vertices[i * 4 + 3] = ci.bottomRight;
                    for (int k = 0; k < 4; k++)
                    {
                        colors[i * 4 + k] = visible ? tint : new Color32(tint.r, tint.g, tint.b, 0);
                    }
                    uvs[i * 4] = new Vector4(0f, 0f);
                    uvs[i * 4 + 1] = new Vector4(0f, 1f);
                    uvs[i * 4 + 2] = new Vector4(1f, 1f);
                    uvs[i * 4 + 3] = new Vector4(1f, 0f);
                    if (visible)
                    {
                        visibleSoFar++;
                        visibleInLine++;
                    }
                    if (c == ' ')
                    {
                        info.spaceCount++;
                    }
                }
                lineInfos[li] = new TMP_LineInfo
                {
                    characterCount = line.Value - line.Key,
                    visibleCharacterCount = visibleInLine,
                    firstCharacterIndex = line.Key,
                    lastCharacterIndex = Mathf.Max(line.Key, line.Value - 1),
                    width = lineWidth,
                    ascender = baseline + m_fontSize * Ascent,
                    baseline = baseline,
                    descender = baseline - m_fontSize * Descent,
                    lineHeight = step
                };
            }

            int words = 0;
            bool inWord = false;
            foreach (ParsedChar pc in chars)
            {
                bool letter = char.IsLetterOrDigit(pc.Character);
                if (letter && !inWord)
                {
                    words++;
                }
                inWord = letter;
            }

            TMP_LinkInfo[] linkInfos = new TMP_LinkInfo[links.Count];
            for (int i = 0; i < links.Count; i++)
            {
                ParsedLink l = links[i];
                // The hash comes from string.GetHashCode, unlike TextMeshPro, which uses its own
                // simple hash of the id, so the two values are not the same.
                string id = m_text.Substring(l.IdStart, l.IdLength);
                linkInfos[i] = new TMP_LinkInfo
                {
                    textComponent = this,
                    hashCode = id.GetHashCode(),
                    linkIdFirstCharacterIndex = l.IdStart,
                    linkIdLength = l.IdLength,
                    linkTextfirstCharacterIndex = l.FirstChar,
                    linkTextLength = l.Length
                };
            }

            info.textComponent = this;
            info.characterCount = chars.Count;
            info.characterInfo = infos;
            info.lineCount = lines.Count;
            info.lineInfo = lineInfos;
            info.linkCount = links.Count;
            info.linkInfo = linkInfos;
            info.wordCount = words;
            // One page and one material are always reported, unlike TextMeshPro, where Page
            // overflow gives several pages and fallback fonts or sprites add materials and
            // sub-meshes.
            info.pageCount = 1;
            info.materialCount = 1;
            info.meshInfo = new[]
            {
                new TMP_MeshInfo { vertices = vertices, colors32 = colors, uvs0 = uvs, uvs2 = new Vector2[vertices.Length], vertexCount = vertices.Length, triangles = new int[0] }
            };
            m_RenderedWidth = maxLineWidth;
            m_RenderedHeight = chars.Count == 0 ? 0f : blockHeight;
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            TMP_TextInfo info = textInfo;
            if (info.meshInfo.Length == 0)
            {
                return;
            }
            TMP_MeshInfo mesh = info.meshInfo[0];
            for (int i = 0; i < info.characterCount; i++)
            {
                if (!info.characterInfo[i].isVisible)
                {
                    continue;
                }
                int v = info.characterInfo[i].vertexIndex;
                int start = vh.currentVertCount;
                for (int k = 0; k < 4; k++)
                {
                    vh.AddVert(mesh.vertices[v + k], mesh.colors32[v + k], mesh.uvs0[v + k]);
                }
                vh.AddTriangle(start, start + 1, start + 2);
                vh.AddTriangle(start + 2, start + 3, start);
            }
        }

        // ---- layout element ----

        public Vector2 GetPreferredValues()
        {
            return new Vector2(preferredWidth, preferredHeight);
        }

        public Vector2 GetPreferredValues(string text)
        {
            string old = m_text;
            m_text = text ?? string.Empty;
            List<ParsedChar> chars = new List<ParsedChar>();
            Parse(chars, new List<ParsedLink>());
            List<KeyValuePair<int, int>> lines = BreakLines(chars, 0f);
            m_text = old;
            float width = 0f;
            foreach (KeyValuePair<int, int> line in lines)
            {
                width = Mathf.Max(width, VisibleLength(chars, line) * CharWidth);
            }
            return new Vector2(width, lines.Count * LineStep);
        }

        public virtual void CalculateLayoutInputHorizontal()
        {
        }

        public virtual void CalculateLayoutInputVertical()
        {
        }

        public virtual float minWidth { get { return 0f; } }
        public virtual float preferredWidth { get { return GetPreferredValues(m_text).x; } }
        public virtual float flexibleWidth { get { return -1f; } }
        public virtual float minHeight { get { return 0f; } }
        public virtual float preferredHeight { get { return GetPreferredValues(m_text).y; } }
        public virtual float flexibleHeight { get { return -1f; } }
        public virtual int layoutPriority { get { return 0; } }
    }

    [AddComponentMenu("UI/TextMeshPro - Text (UI)", 11)]
    [ExecuteAlways]
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public partial class TextMeshProUGUI : TMP_Text
    {
    }

    [ExecuteAlways]
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public partial class TextMeshPro : TMP_Text
    {
    }
}
