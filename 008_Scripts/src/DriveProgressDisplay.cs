/*
 * Builds an SVG document as a string from the serialized graph list. CreateGraphSVG creates a
 * fresh XmlDocument in _doc and sizes the root svg element from _viewportRect. It then defines a
 * rectangle from _clipRect, wraps it in a clip path, and appends one clipped path per graph that
 * has samples. Each sample is mapped from the graph's DefinitionArea into _graphRect by
 * mapGraphToSVG, with the y axis flipped, and written as M/L path commands. Stroke and fill
 * settings add only SVG color and width attributes, and the finished document is serialized
 * indented, with one attribute per line.
 */
using System;
using System.Text;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

public class SVGGraphBuilder : MonoBehaviour
{
    [Serializable]
    public struct Sample
    {
        [SerializeField]
        private float _x;
        [SerializeField]
        private float _y;

        public float X
        {
            get
            {
                return _x;
            }
            set
            {
                _x = value;
            }
        }

        public float Y
        {
            get
            {
                return _y;
            }
            set
            {
                _y = value;
            }
        }

        public Sample(float x, float y)
        {
            _x = x;
            _y = y;
        }
    }

    /// <summary>
    /// Line draws a polyline through the samples. InequationY_ge_0 adds a point on y = 0 below the
    /// first and last sample, so the path outlines the area between the curve and the zero line;
    /// SVG fills an open path as if it were closed, so with fill enabled that area is painted.
    /// </summary>
    [Serializable]
    public enum GraphType
    {
        Line,
        InequationY_ge_0
    }

    [Serializable]
    public class Stroke
    {
        [SerializeField]
        private bool _isEnabled;

        [SerializeField]
        private Color _color;

        [SerializeField]
        private float _halfThickness;

        [SerializeField]
        private float[] _pattern;

        [SerializeField]
        private float _patternOffset;

        [SerializeField]
        private float _tippedCornerLimit;

        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
            }
        }

        public Color Color
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;
            }
        }

        public float HalfThickness
        {
            get
            {
                return _halfThickness;
            }
            set
            {
                _halfThickness = value;
            }
        }

        public float[] Pattern
        {
            get
            {
                return _pattern;
            }
            set
            {
                _pattern = value;
            }
        }

        public float PatternOffset
        {
            get
            {
                return _patternOffset;
            }
            set
            {
                _patternOffset = value;
            }
        }

        public float TippedCornerLimit
        {
            get
            {
                return _tippedCornerLimit;
            }
            set
            {
                _tippedCornerLimit = value;
            }
        }

        /// <summary>
        /// Starts with an empty dash pattern so a Stroke created in code has a non-null array.
        /// </summary>
        public Stroke()
        {
            Pattern = new float[0];
        }
    }

    [Serializable]
    public class SolidFill
    {
        [SerializeField]
        private bool _isEnabled;

        [SerializeField]
        private Color _color = Color.clear;

        [SerializeField]
        private float _opacity = 1f;

        [SerializeField]
        private Unity.VectorGraphics.FillMode _fillMode;

        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
            }
        }

        public Color Color
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;
            }
        }

        public float Opacity
        {
            get
            {
                return _opacity;
            }
            set
            {
                _opacity = value;
            }
        }

        public Unity.VectorGraphics.FillMode Mode
        {
            get
            {
                return _fillMode;
            }
            set
            {
                _fillMode = value;
            }
        }
    }

    [Serializable]
    public class Graph
    {
        [SerializeField]
        private GraphType _graphType;

        /// <summary>
        /// Graph-space rectangle stretched onto _graphRect: its x range spans the target width,
        /// yMin lands at the bottom and yMax at the top.
        /// </summary>
        [SerializeField]
        private Rect _definitionArea;

        [SerializeField]
        private Stroke _stroke;

        [SerializeField]
        private SolidFill _fill;

        [SerializeField]
        private Sample[] _samples;

        public GraphType GraphType
        {
            get
            {
                return _graphType;
            }
            set
            {
                _graphType = value;
            }
        }

        public Sample[] Samples
        {
            get
            {
                return _samples;
            }
            set
            {
                _samples = value;
            }
        }

        public Stroke Stroke
        {
            get
            {
                return _stroke;
            }
            set
            {
                _stroke = value;
            }
        }

        public SolidFill Fill
        {
            get
            {
                return _fill;
            }
            set
            {
                _fill = value;
            }
        }

        public Rect DefinitionArea
        {
            get
            {
                return _definitionArea;
            }
            set
            {
                _definitionArea = value;
            }
        }
    }

    /// <summary>
    /// Written as x, y, width and height on the root svg element.
    /// </summary>
    public Rect _viewportRect;

    /// <summary>
    /// Area that every path is clipped to, through the defs rectangle and the clip path that
    /// references it.
    /// </summary>
    public Rect _clipRect;

    /// <summary>
    /// Target area in SVG units into which every graph's DefinitionArea is stretched.
    /// </summary>
    public Rect _graphRect;

    [SerializeField]
    private Graph[] _graphs;

    private XmlDocument _doc;

    public Graph[] Graphs
    {
        get
        {
            return _graphs;
        }
        set
        {
            _graphs = value;
        }
    }

    /// <summary>
    /// ContextMenu adds a Recreate entry to the component's Inspector menu, which runs this method
    /// and ignores the returned string. Each call starts from a new document, so the result
    /// reflects the current field values.
    /// </summary>
    [ContextMenu("Recreate")]
    public string CreateGraphSVG()
    {
        _doc = new XmlDocument();
        XmlDeclaration declaration = _doc.CreateXmlDeclaration("1.0", "ISO-8859-1", "yes");
        // Invariant culture keeps '.' as the decimal separator in every number written, whatever
        // the device locale is.
        System.Globalization.CultureInfo iFormat = System.Globalization.CultureInfo.InvariantCulture;
        string xmlns = "http://www.w3.org/2000/svg";
        XmlElement svgElement = (XmlElement)_doc.AppendChild(_doc.CreateElement("svg", "http://www.w3.org/2000/svg"));
        _doc.DocumentElement.SetAttribute("xmlns", "http://www.w3.org/2000/svg");
        _doc.DocumentElement.SetAttribute("xmlns:xlink", "http://www.w3.org/1999/xlink");
        _doc.InsertBefore(declaration, svgElement);
        SetRectAttributes(svgElement, _viewportRect, iFormat);
        // The clip rectangle sits inside defs so it is not drawn itself; its id lets the clip path
        // reference it.
        XmlElement clipRectElement = (XmlElement)((XmlElement)svgElement.AppendChild(_doc.CreateElement("defs", xmlns))).AppendChild(_doc.CreateElement("rect", xmlns));
        clipRectElement.SetAttribute("id", "SVGID_1_");
        SetRectAttributes(clipRectElement, _clipRect, iFormat);
        XmlElement clipPathElement = (XmlElement)svgElement.AppendChild(_doc.CreateElement("clipPath", xmlns));
        clipPathElement.SetAttribute("id", "SVGID_2_");
        // The use element pulls the defs rectangle into clipPath SVGID_2_ through an href in the
        // xlink namespace, and each path then points at SVGID_2_ through clip-path.
        XmlElement useElement = (XmlElement)clipPathElement.AppendChild(_doc.CreateElement("use", xmlns));
        useElement.SetAttribute("href", "http://www.w3.org/1999/xlink", "#SVGID_1_");
        useElement.SetAttribute("overflow", "visible");

        Graph[] graphs = Graphs;
        for (int i = 0; i < graphs.Length; i++)
        {
            Graph graph = graphs[i];
            // Graphs without samples produce no path element at all; the reads of index 0 and
            // Length - 1 below rely on this check.
            if (graph.Samples.Length == 0)
            {
                continue;
            }
            XmlElement pathElement = (XmlElement)svgElement.AppendChild(_doc.CreateElement("path", xmlns));
            // Defaults to no fill; replaced below when the graph's fill is enabled.
            pathElement.SetAttribute("fill", "none");
            pathElement.SetAttribute("clip-path", "url(#SVGID_2_)");
            if (graph.Stroke.IsEnabled)
            {
                pathElement.SetAttribute("stroke", "#" + ColorUtility.ToHtmlStringRGB(graph.Stroke.Color));
                // stroke-width is the full width, twice HalfThickness: 1.5 becomes "3". Colors are
                // written as six hex digits, so their alpha is not carried into the SVG.
                pathElement.SetAttribute("stroke-width", (graph.Stroke.HalfThickness * 2f).ToString(iFormat));
            }
            if (graph.Fill.IsEnabled)
            {
                pathElement.SetAttribute("fill", "#" + ColorUtility.ToHtmlStringRGB(graph.Fill.Color));
            }
            Rect definitionArea = graph.DefinitionArea;
            StringBuilder pathData = new StringBuilder();
            bool isFirstPoint = true;
            // For the inequation type the path starts on y = 0 at the first sample's x, so the M
            // command goes there and every sample follows as L.
            if (graph.GraphType == GraphType.InequationY_ge_0)
            {
                Vector2 point = mapGraphToSVG(new Sample(graph.Samples[0].X, 0f), definitionArea);
                pathData.AppendFormat(iFormat, "{0}{1},{2}", new object[3] { isFirstPoint ? "M" : "L", point.x, point.y });
                isFirstPoint = false;
            }
            // Samples are joined in array order without sorting. For example, samples (1,3),(2,5)
            // with the inequation type's extra points give the graph-space outline
            // (1,0),(1,3),(2,5),(2,0).
            for (int j = 0; j < graph.Samples.Length; j++)
            {
                Vector2 point = mapGraphToSVG(graph.Samples[j], definitionArea);
                pathData.AppendFormat(iFormat, "{0}{1},{2}", new object[3] { isFirstPoint ? "M" : "L", point.x, point.y });
                isFirstPoint = false;
            }
            // Dropping to y = 0 under the last sample ends the outline on the baseline, opposite
            // the start point.
            if (graph.GraphType == GraphType.InequationY_ge_0)
            {
                Vector2 point = mapGraphToSVG(new Sample(graph.Samples[graph.Samples.Length - 1].X, 0f), definitionArea);
                pathData.AppendFormat(iFormat, "{0}{1},{2}", new object[3] { isFirstPoint ? "M" : "L", point.x, point.y });
                isFirstPoint = false;
            }
            pathElement.SetAttribute("d", pathData.ToString());
        }
        StringBuilder svgBuilder = new StringBuilder();
        XmlWriterSettings settings = new XmlWriterSettings
        {
            OmitXmlDeclaration = true,
            Indent = true,
            NewLineOnAttributes = true
        };
       
        using (XmlWriter w = XmlWriter.Create(svgBuilder, settings))
        {
            _doc.Save(w);
        }
        return svgBuilder.ToString();
    }

    /// <summary>
    /// Normalizes the sample within definitionArea to 0..1 on each axis, then scales it into
    /// _graphRect, flipping y because SVG y grows downward. Example: area (0,0,100,50), _graphRect
    /// (10,20,200,100) and sample (50,25) give t = 0.5, normalizedY = 0.5, x = 110 and y = 100 - 50
    /// + 20 = 70. Sample (0,0) lands at (10,120), the bottom-left corner. Values outside the area
    /// map outside _graphRect, and a zero width or height divides by zero.
    /// </summary>
    private Vector2 mapGraphToSVG(Sample sample, Rect definitionArea)
    {
        float t = (sample.X - definitionArea.xMin) / definitionArea.width;
        float normalizedY = (sample.Y - definitionArea.yMin) / definitionArea.height;
        float x = _graphRect.width * t + _graphRect.xMin;
        float y = _graphRect.height - _graphRect.height * normalizedY + _graphRect.yMin;
        return new Vector2(x, y);
    }

    private void AddGraphAsPath(XmlElement svgElement, Graph graph)
    {
        XmlElement newChild = (XmlElement)svgElement.AppendChild(_doc.CreateElement("path"));
    }

    /// <summary>
    /// Numbers are formatted with the given provider so the attribute text does not depend on the
    /// current culture.
    /// </summary>
    private static void SetRectAttributes(XmlElement element, Rect rect, IFormatProvider formatProvider)
    {
        element.SetAttribute("x", rect.x.ToString(formatProvider));
        element.SetAttribute("y", rect.y.ToString(formatProvider));
        element.SetAttribute("width", rect.width.ToString(formatProvider));
        element.SetAttribute("height", rect.height.ToString(formatProvider));
    }
}
