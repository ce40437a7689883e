using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Xml;
using Obvebex.MindFusion.Drawing;
using Pen = System.Drawing.Pen;


namespace Obvebex.MindFusion.Diagramming
{
    /// <summary>
    /// An element template that is drawn as a 4-point bezier.
    /// </summary>
    public class BezierTemplate : ElementTemplate, IPersists
    {
        /// <summary>
        /// Initializes a new instance of the BezierTemplate class.
        /// </summary>
        /// <param name="x1">X coordinate of the first point.</param>
        /// <param name="y1">Y coordinate of the first point.</param>
        /// <param name="x2">X coordinate of the second point.</param>
        /// <param name="y2">Y coordinate of the second point.</param>
        /// <param name="x3">X coordinate of the third point.</param>
        /// <param name="y3">Y coordinate of the third point.</param>
        /// <param name="x4">X coordinate of the fourth point.</param>
        /// <param name="y4">Y coordinate of the fourth point.</param>
        public BezierTemplate(
            float x1, float y1,
            float x2, float y2,
            float x3, float y3,
            float x4, float y4)
        {
            // Points are stored flat as x1, y1, x2, y2, x3, y3, x4, y4. Values from 0 to 100 lie
            // inside the template frame (see OutsideBounds).
            points = new float[] { x1, y1, x2, y2, x3, y3, x4, y4 };
        }

        /// <summary>
        /// Initializes a new instance of the BezierTemplate class.
        /// </summary>
        /// <param name="x1">X coordinate of the first point.</param>
        /// <param name="y1">Y coordinate of the first point.</param>
        /// <param name="x2">X coordinate of the second point.</param>
        /// <param name="y2">Y coordinate of the second point.</param>
        /// <param name="x3">X coordinate of the third point.</param>
        /// <param name="y3">Y coordinate of the third point.</param>
        /// <param name="x4">X coordinate of the fourth point.</param>
        /// <param name="y4">Y coordinate of the fourth point.</param>
        /// <param name="color">Color of the template lines.</param>
        /// <param name="dashStyle">Dash style of the template lines.</param>
        /// <param name="width">Width of the template lines.</param>
        public BezierTemplate(
            float x1, float y1,
            float x2, float y2,
            float x3, float y3,
            float x4, float y4,
            Color color,
            DashStyle dashStyle,
            float width)
            : this(x1, y1, x2, y2, x3, y3, x4, y4)
        {
            Color = color;
            DashStyle = dashStyle;
            Width = width;
        }

        private float[] points;

        #region IPersists Members

        /// <summary>
        /// The explicit IPersists members only forward to the internal overrides.
        /// </summary>
        int IPersists.GetClassId()
        {
            return GetClassId();
        }

        void IPersists.SaveTo(BinaryWriter writer, PersistContext ctx)
        {
            SaveTo(writer, ctx);
        }

        void IPersists.LoadFrom(BinaryReader reader, PersistContext ctx)
        {
            LoadFrom(reader, ctx);
        }

        void IPersists.SetReference(int refId, object obj, PersistContext ctx)
        {
            SetReference(refId, obj);
        }

        #endregion

        #region IItemPersists Members

        internal override int GetClassId()
        {
            // Identifies this type in binary files, so it must stay unique and unchanged.
            return 29;
        }

        /// <summary>
        /// Saves the state of this object to a stream.
        /// </summary>
        /// <param name="writer">The writer to write to.</param>
        /// <param name="ctx">A serialization context.</param>
        internal override void SaveTo(
            BinaryWriter writer,
            PersistContext ctx)
        {
            // Base data comes first, then the point array. LoadFrom mirrors this order.
            base.SaveTo(writer, ctx);
            ctx.SaveFloatArray(points);
        }

        /// <summary>
        /// Restores the state of this object from a stream.
        /// </summary>
        /// <param name="reader">The reader to read from.</param>
        /// <param name="ctx">A deserialization context.</param>
        internal override void LoadFrom(
            BinaryReader reader,
            PersistContext ctx)
        {
            // Files at version 30 or earlier hold no base data for this template, only the points.
            if (ctx.FileVersion > 30)
                base.LoadFrom(reader, ctx);
            points = ctx.LoadFloatArray();
        }

        internal override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.SaveToXml(xmlElement, context);
            // Four "point" elements, written in order: start, two control points, end.
            context.WritePointF(points[0], points[1], "point", xmlElement);
            context.WritePointF(points[2], points[3], "point", xmlElement);
            context.WritePointF(points[4], points[5], "point", xmlElement);
            context.WritePointF(points[6], points[7], "point", xmlElement);
        }

        internal override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);

            XmlNodeList nodes = context.SelectNodes(xmlElement, "point");
            // With fewer than four points, the current points are kept. Any points beyond the
            // fourth are ignored.
            if (nodes.Count < 4)
                return;

            PointF pt1 = context.ReadPointF((XmlElement)nodes[0]);
            PointF pt2 = context.ReadPointF((XmlElement)nodes[1]);
            PointF pt3 = context.ReadPointF((XmlElement)nodes[2]);
            PointF pt4 = context.ReadPointF((XmlElement)nodes[3]);
            points = new float[] { pt1.X, pt1.Y, pt2.X, pt2.Y, pt3.X, pt3.Y, pt4.X, pt4.Y };
        }

        /// <summary>
        /// Creates a copy of this template with the same settings.
        /// </summary>
        /// <returns>The new object instance.</returns>
        public override object Clone()
        {
            // The constructor builds a new array, so the clone never shares points with this
            // template.
            BezierTemplate template;

            template = new BezierTemplate(
                points[0], points[1],
                points[2], points[3],
                points[4], points[5],
                points[6], points[7]);

            template.Color = Color;
            template.DashStyle = DashStyle;
            template.Width = Width;
            return template;
        }

        #endregion

        internal override void AddToPath(
            GraphicsPath path,              // contours of the shape
            RectangleF rc,
            float orientation)
        {
            // SetBufferPoints is called before every use of buffer, because rc and orientation can
            // differ between calls.
            SetBufferPoints(rc, orientation, points);

            path.AddBezier(
                buffer[0],
                buffer[1],
                buffer[2],
                buffer[3]);
        }

        internal override bool OutsideBounds()
        {
            // Any coordinate below 0 or above 100 means the curve reaches outside the frame.
            // Exactly 0 or 100 counts as inside.
            for (int k=0; k<points.Length; k++)
            {
                if (points[k] < 0 || points[k] > 100)
                    return true;
            }

            return false;
        }

        internal override bool HitTest(
            PointF point,
            RectangleF rc,
            float maxDist,
            float orientation)
        {
            SetBufferPoints(rc, orientation, points);

            // The count of 4 is the number of points passed in buffer.
            return
                Utilities.DistToBezier(
                    point,
                    buffer,
                    4) < maxDist;
        }

        public override bool SameAs(ElementTemplate obj)
        {
            BezierTemplate template = obj as BezierTemplate;
            if (template == null)
                return false;

            for (int k=0; k<points.Length; k++)
            {
                // Templates are equal when every coordinate differs by less than 0.0001.
                if (Math.Abs(points[k] - template.points[k]) >= 0.0001)
                    return false;
            }

            return true;
        }

        internal override PointF StartPoint
        {
            get
            {
                // The ends are the first and fourth points. The control points are not endpoints.
                return new PointF(points[0], points[1]);
            }
        }

        internal override PointF EndPoint
        {
            get
            {
                return new PointF(points[6], points[7]);
            }
        }

        internal override void Draw(
            IGraphics graphics,
            Pen pen,
            RectangleF rc,
            float orientation)
        {
            // GetElementPen may return the caller's pen itself. Only a pen it created is disposed
            // below.
            Pen elemPen = GetElementPen(pen);

            SetBufferPoints(rc, orientation, points);

            graphics.DrawBezier(
                elemPen,
                buffer[0],
                buffer[1],
                buffer[2],
                buffer[3]);

            if (elemPen != pen)
                elemPen.Dispose();
        }

        internal override string XmlName
        {
            get { return "bezier"; }
        }

        /// <summary>
        /// Gets an array of 8 numbers that specify the coordinates
        /// of the template's four points.
        /// </summary>
        public float[] Coordinates
        {
            // Returns the live array, so writes through it change this template.
            get
            {
                return points;
            }
        }
    }
}
