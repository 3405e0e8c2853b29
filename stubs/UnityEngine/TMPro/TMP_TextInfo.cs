// Stand-in for TMPro.TMP_TextInfo, TMP_CharacterInfo, TMP_LinkInfo, TMP_MeshInfo and the TextMeshPro enums (TextMeshPro
// package): what a text's layout produced, character by character, with its <link> tags and per-vertex colours.
using System;
using UnityEngine;

namespace TMPro
{
    [Flags]
    public enum TMP_VertexDataUpdateFlags
    {
        None = 0,
        Vertices = 1,
        Uv0 = 2,
        Uv2 = 4,
        Uv4 = 8,
        Colors32 = 16,
        All = 255
    }

    [Flags]
    public enum FontStyles
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        Underline = 4,
        LowerCase = 8,
        UpperCase = 16,
        SmallCaps = 32,
        Strikethrough = 64,
        Superscript = 128,
        Subscript = 256,
        Highlight = 512
    }

    public enum TextOverflowModes
    {
        Overflow = 0,
        Ellipsis = 1,
        Masking = 2,
        Truncate = 3,
        ScrollRect = 4,
        Page = 5,
        Linked = 6
    }

    // Horizontal part in the low byte (Left 1, Center 2, Right 4, Justified 8, Flush 16, Geometry 32), vertical above
    // (Top 256, Middle 512, Bottom 1024, Baseline 2048, Midline 4096, Capline 8192).
    public enum TextAlignmentOptions
    {
        TopLeft = 257,
        Top = 258,
        TopRight = 260,
        TopJustified = 264,
        TopFlush = 272,
        TopGeoAligned = 288,
        Left = 513,
        Center = 514,
        Right = 516,
        Justified = 520,
        Flush = 528,
        CenterGeoAligned = 544,
        BottomLeft = 1025,
        Bottom = 1026,
        BottomRight = 1028,
        BottomJustified = 1032,
        BottomFlush = 1040,
        BottomGeoAligned = 1056,
        BaselineLeft = 2049,
        Baseline = 2050,
        BaselineRight = 2052,
        BaselineJustified = 2056,
        BaselineFlush = 2064,
        BaselineGeoAligned = 2080,
        MidlineLeft = 4097,
        Midline = 4098,
        MidlineRight = 4100,
        MidlineJustified = 4104,
        MidlineFlush = 4112,
        MidlineGeoAligned = 4128,
        CaplineLeft = 8193,
        Capline = 8194,
        CaplineRight = 8196,
        CaplineJustified = 8200,
        CaplineFlush = 8208,
        CaplineGeoAligned = 8224
    }

    public partial struct TMP_CharacterInfo
    {
        public char character;
        public int index;
        public int stringLength;
        public int lineNumber;
        public int pageNumber;
        public int materialReferenceIndex;
        public int vertexIndex;
        public float pointSize;
        public Vector3 topLeft;
        public Vector3 bottomLeft;
        public Vector3 topRight;
        public Vector3 bottomRight;
        public float origin;
        public float xAdvance;
        public float ascender;
        public float baseLine;
        public float descender;
        public float scale;
        public Color32 color;
        public FontStyles style;
        public bool isVisible;
    }

    public partial struct TMP_LinkInfo
    {
        public TMP_Text textComponent;
        public int hashCode;
        public int linkIdFirstCharacterIndex;
        public int linkIdLength;
        public int linkTextfirstCharacterIndex;
        public int linkTextLength;

        // The id as written in the text's <link="id"> tag.
        public string GetLinkID()
        {
            if ((object)textComponent == null)
            {
                return string.Empty;
            }
            string source = textComponent.text ?? string.Empty;
            if (linkIdFirstCharacterIndex < 0 || linkIdFirstCharacterIndex + linkIdLength > source.Length)
            {
                return string.Empty;
            }
            return source.Substring(linkIdFirstCharacterIndex, linkIdLength);
        }

        public string GetLinkText()
        {
            if ((object)textComponent == null)
            {
                return string.Empty;
            }
            TMP_TextInfo info = textComponent.textInfo;
            char[] chars = new char[linkTextLength];
            for (int i = 0; i < linkTextLength; i++)
            {
                chars[i] = info.characterInfo[linkTextfirstCharacterIndex + i].character;
            }
            return new string(chars);
        }
    }

    public partial struct TMP_MeshInfo
    {
        public Vector3[] vertices;
        public Vector4[] uvs0;
        public Vector2[] uvs2;
        public Color32[] colors32;
        public int[] triangles;
        public int vertexCount;
    }

    public partial struct TMP_LineInfo
    {
        public int characterCount;
        public int visibleCharacterCount;
        public int firstCharacterIndex;
        public int lastCharacterIndex;
        public float width;
        public float ascender;
        public float baseline;
        public float descender;
        public float lineHeight;
    }

    public partial class TMP_TextInfo
    {
        public TMP_Text textComponent;
        public int characterCount;
        public int spriteCount;
        public int spaceCount;
        public int wordCount;
        public int linkCount;
        public int lineCount;
        public int pageCount;
        public int materialCount;
        /// <summary>
        /// Every array starts with length 0 here and stays that way until something assigns one,
        /// whereas TextMeshPro's constructors allocate starting arrays for the characters, lines
        /// and meshes.
        /// </summary>
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
        public TMP_LineInfo[] lineInfo = new TMP_LineInfo[0];
        public TMP_MeshInfo[] meshInfo = new TMP_MeshInfo[0];

        public TMP_TextInfo()
        {
        }

        public TMP_TextInfo(TMP_Text textComponent)
        {
            this.textComponent = textComponent;
        }

        /// <summary>
        /// Only these counters go back to 0; TextMeshPro's Clear also sets each meshInfo entry's
        /// vertexCount to 0, which this stub leaves as it was.
        /// </summary>
        public void Clear()
        {
            characterCount = 0;
            spaceCount = 0;
            wordCount = 0;
            linkCount = 0;
            lineCount = 0;
            pageCount = 0;
            spriteCount = 0;
        }
    }
}
