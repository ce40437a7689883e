using System;
using System.Text;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.ComponentModel;
using SysDrawing = System.Drawing;
using Drawing2D = System.Drawing.Drawing2D;

namespace Obvebex.MindFusion.Drawing
{
    /// <summary>
    /// Defines a path gradient <see cref="PathGradientBrush"/> for filling shapes.
    /// </summary>
    [System.Serializable]
    public class PathGradientBrush : Brush, ISerializable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PathGradientBrush"/> class with the specified 
        /// parameters given as a string, containing serialized <see cref="PathGradientBrush"/> object.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public PathGradientBrush(string representation)
        {
            // Accepts only the layout written by Store, as described at Restore.
            Restore(representation);
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="PathGradientBrush"/> class with the specified 
        /// parameters - center <b>Color</b> and surrounding <b>Color</b>.
        /// </summary>
        /// <param name="centerColor">The center color of the gradient.</param>
        /// <param name="surroundingColor">The surrounding color of the gradient.</param>
        public PathGradientBrush(SysDrawing.Color centerColor, SysDrawing.Color surroundingColor)
        {
            _centerColor = centerColor;
            _surroundingColor = surroundingColor;
            // An empty center point means the rectangle's middle is used when the GDI brush is
            // created.
            _centerPoint = SysDrawing.PointF.Empty;
        }

        internal PathGradientBrush(SerializationInfo info, StreamingContext context)
        {
            Restore(info.GetString("representation"));
        }

        /// <summary>
        /// Populates a SerializationInfo with the information required to deserialize the current <see cref="PathGradientBrush"/> object.
        /// </summary>
        /// <param name="info"><b>SerializationInfo</b> to populate with data.</param>
        /// <param name="context"><b>StreamingContext</b> for the current serialization. (This parameter is reserved for future use.)</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("representation", Store());
        }

        ///<inheritdoc/>
        public override object Clone()
        {
            return new PathGradientBrush(Store());
        }

        ///<inheritdoc/>
        public override string ToString()
        {
            return "PathGradient";
        }

        #region Brush methods
        /// <summary>
        /// The layout is center;surround;x;y;colorCount;colors...;positionCount;positions... Every
        /// field ends with ';', so the text also ends with one.
        /// </summary>
        internal override string Store()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(Convert.FromColor(_centerColor));
            sb.Append(";");
            sb.Append(Convert.FromColor(_surroundingColor));
            sb.Append(";");
            sb.Append(Convert.FromSingle(_centerPoint.X));
            sb.Append(";");
            sb.Append(Convert.FromSingle(_centerPoint.Y));
            sb.Append(";");
            if (_interpolationColors != null)
            {
                sb.Append(Convert.FromInt32(_interpolationColors.Colors.Length));
                sb.Append(";");
                foreach (SysDrawing.Color c in _interpolationColors.Colors)
                {
                    sb.Append(Convert.FromColor(c));
                    sb.Append(";");
                }
                sb.Append(Convert.FromInt32(_interpolationColors.Positions.Length));
                sb.Append(";");
                foreach (float p in _interpolationColors.Positions)
                {
                    sb.Append(Convert.FromSingle(p));
                    sb.Append(";");
                }
            }
            else
            {
                // Two zero counts keep the layout readable by Restore when there is no blend.
                sb.Append("0;");
                sb.Append("0;");
            }

            return sb.ToString();
        }

        /// <summary>
        /// posIdx walks the fields in the order Store writes them. The empty field after the final
        /// ';' is never read.
        /// </summary>
        internal override void Restore(string image)
        {
            int posIdx = 0;

            string[] parts = image.Split(new char[] { ';' });

            _centerColor = Convert.ToColor(parts[posIdx++]);
            _surroundingColor = Convert.ToColor(parts[posIdx++]);
            float cx = Convert.ToSingle(parts[posIdx++]);
            float cy = Convert.ToSingle(parts[posIdx++]);
            _centerPoint = new SysDrawing.PointF(cx, cy);

            // The counts decide how many fields are read. A count larger than the remaining data
            // throws IndexOutOfRangeException.
            int cc = Convert.ToInt32(parts[posIdx++]);
            SysDrawing.Color[] colors = new SysDrawing.Color[cc];
            for (int i = 0; i < cc; i++)
                colors[i] = Convert.ToColor(parts[posIdx++]);

            int pc = Convert.ToInt32(parts[posIdx++]);
            float[] positions = new float[pc];
            for (int i = 0; i < pc; i++)
                positions[i] = Convert.ToSingle(parts[posIdx++]);

            // A blend is kept only when both counts are non-zero and equal. Otherwise the
            // surrounding color is used. Example: 2 colors with 3 positions restores no blend.
            if (cc > 0 && pc > 0 && cc == pc)
            {
                _interpolationColors = new Drawing2D.ColorBlend();
                _interpolationColors.Colors = colors;
                _interpolationColors.Positions = positions;
            }
            else
            {
                _interpolationColors = null;
            }
        }

        public override SysDrawing.Brush CreateGdiBrush(SysDrawing.RectangleF rc)
        {
            // Normalizing makes a rectangle with negative width or height still give a properly
            // ordered polygon.
            SysDrawing.RectangleF rect = NormalizeRect(rc);
            // A zero size falls back to a 1x1 rectangle at the origin, so the polygon always
            // encloses some area.
            if (rect.Width <= 0 || rect.Height <= 0)
                rect = new SysDrawing.RectangleF(0, 0, 1, 1);

            Drawing2D.PathGradientBrush brush = null;
            // An explicit path replaces the rectangle as the boundary. The rectangle then only
            // positions the default center.
            if (_path != null)
                brush = new Drawing2D.PathGradientBrush(_path);
            else
                brush = new Drawing2D.PathGradientBrush(new SysDrawing.PointF[] {
                            new SysDrawing.PointF( rect.X, rect.Y ),
                            new SysDrawing.PointF( rect.X + rect.Width, rect.Y ),
                            new SysDrawing.PointF( rect.X + rect.Width, rect.Y + rect.Height),
                            new SysDrawing.PointF ( rect.X, rect.Y + rect.Height ) } );

            brush.CenterColor = _centerColor;
            // (0,0) counts as unset, so an explicit center at the origin is replaced by the
            // middle. Example: rect 10,20,40,60 gives a center of 30,50.
            if (!_centerPoint.Equals(SysDrawing.PointF.Empty))
                brush.CenterPoint = _centerPoint;
            else
                brush.CenterPoint = new SysDrawing.PointF(rect.X + rect.Width / 2.0f, rect.Y + rect.Height / 2.0f);

            // A blend overrides the surrounding color. A single surround color applies to every
            // boundary point.
            if (_interpolationColors != null)
                brush.InterpolationColors = _interpolationColors;
            else
                brush.SurroundColors = new SysDrawing.Color[] { _surroundingColor };

            // The caller owns the returned GDI brush and must dispose it.
            return brush;
        }

        /// <summary>
        /// Example: Left=10 with Width=-4 gives X=6 and Width=4.
        /// </summary>
        private static SysDrawing.RectangleF NormalizeRect(SysDrawing.RectangleF rc)
        {
            SysDrawing.RectangleF rect = SysDrawing.RectangleF.Empty;
            rect.X = Math.Min(rc.Left, rc.Right);
            rect.Width = Math.Abs(rc.Width);
            rect.Y = Math.Min(rc.Top, rc.Bottom);
            rect.Height = Math.Abs(rc.Height);
            return rect;
        }
        #endregion

        /// <summary>
        /// Gets or sets the center <b>Color</b> of this PathGradientBrush.
        /// </summary>
        public SysDrawing.Color CenterColor
        {
            get { return _centerColor; }
            set { _centerColor = value; }
        }

        /// <summary>
        /// Gets or sets the surrounding <b>Color</b> of this PathGradientBrush.
        /// </summary>
        public SysDrawing.Color SurroundingColor
        {
            get { return _surroundingColor; }
            set { _surroundingColor = value; }
        }

        /// <summary>
        /// Gets or sets the center point of this PathGradientBrush.
        /// </summary>
        [Browsable(false)]
        public SysDrawing.PointF CenterPoint
        {
            get { return _centerPoint; }
            set { _centerPoint = value; }
        }

        /// <summary>
        /// Gets or sets the ColorBlend for this PathGradientBrush.
        /// </summary>
        [Browsable(false)]
        public Drawing2D.ColorBlend InterpolationColors
        {
            get { return _interpolationColors; }
            set { _interpolationColors = value; }
        }

        /// <summary>
        /// Gets or sets the graphics path that defines the boundary of the gradient.
        /// </summary>
        [Browsable(false)]
        public Drawing2D.GraphicsPath Path
        {
            get { return _path; }
            set { _path = value; }
        }

       
        SysDrawing.Color _centerColor, _surroundingColor;
        SysDrawing.PointF _centerPoint;
        Drawing2D.ColorBlend _interpolationColors;
        /// <summary>
        /// _path is not written by Store. Clone, Equals, serialization and the string constructor
        /// therefore ignore it or leave it null.
        /// </summary>
        Drawing2D.GraphicsPath _path;
    }
}
