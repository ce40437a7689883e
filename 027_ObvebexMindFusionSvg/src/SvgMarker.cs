/*
 * Reads an SVG marker: reference point, size, units, orientation and viewBox. It then merges the
 * geometry of its direct shape children into one GraphicsPath. GdiMarker pairs a marker with the
 * path, pen, brush and pen transform chosen to draw it, and measures the area it covers.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Obvebex.MindFusion.Svg
{
    public class SvgMarker : SvgElement
    {
        private XmlElement xml;

        private string markerUnits;
        private float refX;
        private float refY;
        private float markerWidth;
        private float markerHeight;
        private string orient;
        private RectangleF viewBox;

        public SvgMarker() : base() { }

        public SvgMarker(Svg parent) : base(parent) { }

        public override bool LoadFromXml(XmlElement xmlElement)
        {
            xml = xmlElement;

            // Path starts empty and is filled by the child loop below. A marker with no shape
            // children keeps an empty path.
            Path = new GraphicsPath();

            RefX = SvgHelper.LengthToFloat(xmlElement.GetAttribute("refX"));
            RefY = SvgHelper.LengthToFloat(xmlElement.GetAttribute("refY"));
            // The value 3 matches the default marker width and height in SVG.
            MarkerWidth = SvgHelper.LengthToFloat(xmlElement.GetAttribute("markerWidth"), 3);
            MarkerHeight = SvgHelper.LengthToFloat(xmlElement.GetAttribute("markerHeight"), 3);
            MarkerUnits = xmlElement.GetAttribute("markerUnits");
            // If markerUnits is absent, it falls back to strokeWidth, which is the SVG default.
            // Orient has no fallback and stays an empty string when absent.
            if (MarkerUnits == string.Empty)
                MarkerUnits = "strokeWidth";
            Orient = xmlElement.GetAttribute("orient");

            string viewBoxString = xmlElement.GetAttribute("viewBox");
            if (viewBoxString != string.Empty)
            {
                // Turning spaces into commas and dropping empty entries accepts spaces, commas or
                // a mix. For example, "0, 0 10,10" yields 0, 0, 10 and 10 as x, y, width and
                // height. Four values are needed. Without a viewBox attribute the field keeps an
                // empty rectangle.
                viewBoxString = viewBoxString.Replace(" ", ",");
                string[] bounds = viewBoxString.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
                viewBox = new RectangleF(
                    Convert.ToSingle(bounds[0]),
                    Convert.ToSingle(bounds[1]),
                    Convert.ToSingle(bounds[2]),
                    Convert.ToSingle(bounds[3]));
            }

            // The base loader runs before the children are read, after all of the marker's own
            // attributes are set.
            base.LoadFromXml(xmlElement);

            // Only direct children are read, in document order. Text nodes and other tags, such as
            // g, match none of the names and are skipped. Each shape is built with the parentless
            // constructor and loaded on its own. Only its Path is kept.
            foreach(XmlNode child in xmlElement.ChildNodes)
            {
                if(child.Name == "path")
                {
                    SvgPath path=new SvgPath();
                    path.LoadFromXml((XmlElement)child);
                    // Passing false keeps each child's first figure apart from the path's last figure.
                    Path.AddPath(path.Path, false);
                }
                if(child.Name == "line")
                {
                    SvgLine line=new SvgLine();
                    line.LoadFromXml((XmlElement)child);
                    Path.AddPath(line.Path, false);
                }
                if(child.Name == "rect")
                {
                    SvgRect rect=new SvgRect();
                    rect.LoadFromXml((XmlElement)child);
                    Path.AddPath(rect.Path, false);
                }
                if(child.Name == "circle")
                {
                    SvgCircle circle=new SvgCircle();
                    circle.LoadFromXml((XmlElement)child);
                    Path.AddPath(circle.Path, false);
                }
                if(child.Name == "ellipse")
                {
                    SvgEllipse ellipse=new SvgEllipse();
                    ellipse.LoadFromXml((XmlElement)child);
                    Path.AddPath(ellipse.Path, false);
                }
                if(child.Name == "polyline")
                {
                    SvgPolyline polyline=new SvgPolyline();
                    polyline.LoadFromXml((XmlElement)child);
                    Path.AddPath(polyline.Path, false);
                }
                if(child.Name == "polygon")
                {
                    SvgPolygon polygon=new SvgPolygon();
                    polygon.LoadFromXml((XmlElement)child);
                    Path.AddPath(polygon.Path, false);
                }
            }

            return true;
        }

        public string MarkerUnits
        {
            get { return markerUnits; }
            set { markerUnits = value; }
        }

        public float RefX
        {
            get { return refX; }
            set { refX = value; }
        }

        public float RefY
        {
            get { return refY; }
            set { refY = value; }
        }

        public float MarkerWidth
        {
            get { return markerWidth; }
            set { markerWidth = value; }
        }

        public float MarkerHeight
        {
            get { return markerHeight; }
            set { markerHeight = value; }
        }

        public string Orient
        {
            get { return orient; }
            set { orient = value; }
        }

        public RectangleF ViewBox
        {
            get { return viewBox; }
            set { viewBox = value; }
        }
    }

    /// <summary>
    /// Bundles a marker with the drawing objects chosen for it. The values are stored as given;
    /// this class neither creates nor disposes them.
    /// </summary>
    public class GdiMarker
    {
        private SvgMarker svgMarker;
        private GraphicsPath path;
        private Pen pen;
        private Brush brush;
        private Matrix penTransform;

        public GdiMarker(SvgMarker svgMarker, GraphicsPath path, Pen pen, Brush brush, Matrix penTransform)
        {
            this.path = path;
            this.pen = pen;
            this.brush = brush;
            this.svgMarker = svgMarker;
            this.penTransform = penTransform;
        }

        /// <summary>
        /// Returns the area the drawn marker covers. The path is cloned first, so flattening
        /// (turning curves into line segments) leaves the stored path unchanged, and the clone is
        /// disposed afterwards. Half the pen width is added on each side, because a stroke extends
        /// that far beyond the path. For example, with a pen 2 wide, a 10 by 10 box at (0,0)
        /// becomes 12 by 12 at (-1,-1). A null path yields an empty rectangle.
        /// </summary>
        public RectangleF GetBounds()
        {
            if (path == null)
                return new RectangleF();

            GraphicsPath clonePath = (GraphicsPath)path.Clone();
            clonePath.Flatten();

            RectangleF rect = clonePath.GetBounds();
            if (!rect.IsEmpty)
            {
                if (Pen != null)
                    rect.Inflate(Pen.Width / 2, Pen.Width / 2);
            }
            clonePath.Dispose();
            return rect;
        }

        public GraphicsPath Path
        {
            get { return path; }
        }

        public Pen Pen
        {
            get { return pen; }
        }

        public Brush Brush
        {
            get { return brush; }
        }

        public SvgMarker SvgMarker
        {
            get { return svgMarker; }
        }

        public Matrix PenTransform
        {
            get { return penTransform; }
        }
    }
}
