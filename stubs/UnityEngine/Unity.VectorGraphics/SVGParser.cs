// Stand-in for Unity.VectorGraphics.SVGParser (Vector Graphics package): reads the <svg> element's width, height and viewBox with
// an XmlReader and counts its shape elements; the shapes themselves are not parsed.
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using UnityEngine;

namespace Unity.VectorGraphics
{
    public static partial class SVGParser
    {
        public partial struct SceneInfo
        {
            public Scene Scene { get; internal set; }
            public Rect SceneViewport { get; internal set; }
        }

        static readonly string[] s_Shapes = { "path", "rect", "circle", "ellipse", "line", "polyline", "polygon", "text", "image" };

        // dpi: for lengths in physical units (pt, mm, cm, in, pc); 0 means 90 as the package assumes. Malformed XML throws.
        public static SceneInfo ImportSVG(TextReader textReader, float dpi = 0f)
        {
            if (dpi <= 0f)
            {
                dpi = 90f;
            }
            var scene = new Scene();
            bool seenRoot = false;
            float width = -1f, height = -1f;
            Rect? viewBox = null;
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            using (XmlReader reader = XmlReader.Create(textReader, settings))
            {
                while (reader.Read())
                {
                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }
                    if (!seenRoot)
                    {
                        if (reader.LocalName != "svg")
                        {
                            throw new Exception("Unknown root element: " + reader.LocalName + " (an <svg> element is expected)");
                        }
                        seenRoot = true;
                        width = Length(reader.GetAttribute("width"), dpi);
                        height = Length(reader.GetAttribute("height"), dpi);
                        viewBox = ViewBox(reader.GetAttribute("viewBox"));
                        continue;
                    }
                    // Shape elements are only counted here, so m_ShapeCount is all the scene keeps
                    // of the drawing; the package parses each one into the scene's node tree with
                    // its paths, fills and strokes.
                    if (Array.IndexOf(s_Shapes, reader.LocalName) >= 0)
                    {
                        scene.m_ShapeCount++;
                    }
                }
            }
            if (!seenRoot)
            {
                throw new Exception("No <svg> element found");
            }
            Rect viewport;
            if (viewBox.HasValue)
            {
                viewport = viewBox.Value;
            }
            else
            {
                viewport = new Rect(0f, 0f, Mathf.Max(0f, width), Mathf.Max(0f, height));
            }
            scene.m_Viewport = viewport;
            return new SceneInfo { Scene = scene, SceneViewport = viewport };
        }

        // A length with an optional unit; -1 when absent or a percentage (relative to a window that is not known here).
        static float Length(string value, float dpi)
        {
            if (string.IsNullOrEmpty(value))
            {
                return -1f;
            }
            string s = value.Trim();
            string[] units = { "px", "pt", "pc", "mm", "cm", "in", "em", "ex", "%" };
            string unit = "";
            foreach (string u in units)
            {
                if (s.EndsWith(u, StringComparison.OrdinalIgnoreCase))
                {
                    unit = u;
                    s = s.Substring(0, s.Length - u.Length).Trim();
                    break;
                }
            }
            float number;
            // A percentage gives -1 here, while the package resolves it against the window width
            // and height passed to ImportSVG, which this stub does not take.
            if (!float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out number) || unit == "%")
            {
                return -1f;
            }
            switch (unit)
            {
                case "pt": return number * dpi / 72f;
                case "pc": return number * dpi / 6f;
                case "mm": return number * dpi / 25.4f;
                case "cm": return number * dpi / 2.54f;
                case "in": return number * dpi;
                case "em": return number * 16f;
                case "ex": return number * 8f;
                default: return number;
            }
        }

        static Rect? ViewBox(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            string[] parts = value.Split(new[] { ' ', ',', '\t', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 4)
            {
                return null;
            }
            var n = new float[4];
            for (int i = 0; i < 4; i++)
            {
                if (!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out n[i]))
                {
                    return null;
                }
            }
            return new Rect(n[0], n[1], n[2], n[3]);
        }
    }
}
