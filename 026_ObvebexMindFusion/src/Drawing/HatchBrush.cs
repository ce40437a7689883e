using System;
using System.Text;
using System.ComponentModel;
using System.Runtime.Serialization;
using SysDrawing = System.Drawing;
using Drawing2D = System.Drawing.Drawing2D;

namespace Obvebex.MindFusion.Drawing
{
    /// <summary>
    /// Defines a <see cref="HatchBrush"/> object that uses a hatch pattern, foreground color, and background color to paint a hatch effect. 
    /// </summary>
    [System.Serializable]
    public class HatchBrush : Brush, ISerializable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HatchBrush"/> class with the specified 
        /// parameters given as a string, containing serialized <see cref="HatchBrush"/> object.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public HatchBrush(string representation)
        {
            Restore(representation);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HatchBrush"/> class with the specified 
        /// parameters - <b>HatchStyle</b> and foreground <b>Color</b>.
        /// </summary>
        /// <param name="hatchStyle">One of the <see cref="SysDrawing.Drawing2D.HatchStyle"/> values that represents the pattern drawn by this brush.</param>
        /// <param name="foreColor">The foreground color to use when drawing this brush.</param>
        public HatchBrush(SysDrawing.Drawing2D.HatchStyle hatchStyle, SysDrawing.Color foreColor)
        {
            // This overload leaves the background black.
            _hatchStyle = hatchStyle;
            _foreColor = foreColor;
            _backColor = SysDrawing.Color.Black;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HatchBrush"/> class with the specified 
        /// parameters - <b>HatchStyle</b>, foreground <b>Color</b> and background <b>Color</b>.
        /// </summary>
        /// <param name="hatchStyle">One of the <see cref="SysDrawing.Drawing2D.HatchStyle"/> values that represents the pattern drawn by this brush.</param>
        /// <param name="foreColor">The foreground color to use when drawing this brush.</param>
        /// <param name="backColor">The background color to use when drawing this brush.</param>
        public HatchBrush(SysDrawing.Drawing2D.HatchStyle hatchStyle, SysDrawing.Color foreColor, SysDrawing.Color backColor)
        {
            _hatchStyle = hatchStyle;
            _foreColor = foreColor;
            _backColor = backColor;
        }

        /// <summary>
        /// The key must match the one written in GetObjectData.
        /// </summary>
        internal HatchBrush(SerializationInfo info, StreamingContext context)
        {
            Restore(info.GetString("representation"));
        }

        /// <summary>
        /// Populates a SerializationInfo with the information required to deserialize the current <see cref="HatchBrush"/> object.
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
            // The clone is rebuilt from the stored text, so it shares no state with this brush.
            return new HatchBrush(Store());
        }

        ///<inheritdoc/>
        public override string ToString()
        {
            return "Hatch";
        }

        #region Brush methods
        /// <summary>
        /// The layout is "style;foreColor;backColor". Restore reads the fields in this same order.
        /// </summary>
        internal override string Store()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(Convert.FromInt32((int)_hatchStyle));
            sb.Append(";");
            sb.Append(Convert.FromColor(_foreColor));
            sb.Append(";");
            sb.Append(Convert.FromColor(_backColor));

            return sb.ToString();
        }

        internal override void Restore(string image)
        {
            // At least three fields are needed. Missing ones throw IndexOutOfRangeException, and
            // extra ones are ignored.
            string[] parts = image.Split(new char[] { ';' });

            _hatchStyle = (Drawing2D.HatchStyle)Convert.ToInt32(parts[0]);
            _foreColor = Convert.ToColor(parts[1]);
            _backColor = Convert.ToColor(parts[2]);
        }

        /// <summary>
        /// The rectangle is not used for hatches. The caller owns the returned GDI brush and must
        /// dispose it.
        /// </summary>
        public override SysDrawing.Brush CreateGdiBrush(SysDrawing.RectangleF rc)
        {
            return new Drawing2D.HatchBrush(_hatchStyle, _foreColor, _backColor);
        }
        #endregion

        /// <summary>
        /// Gets or sets a <see cref="SysDrawing.Drawing2D.HatchStyle"/> that represents 
        /// the pattern drawn by the brush. 
        /// </summary>
        public SysDrawing.Drawing2D.HatchStyle HatchStyle
        {
            get { return _hatchStyle; }
            set { _hatchStyle = value; }
        }

        /// <summary>
        /// Gets or sets the foreground color of the hatch brush.
        /// </summary>
        public SysDrawing.Color ForegroundColor
        {
            get { return _foreColor; }
            set { _foreColor = value; }
        }

        /// <summary>
        /// Gets or sets the background color of the hatch brush.
        /// </summary>
        public SysDrawing.Color BackgroundColor
        {
            get { return _backColor; }
            set { _backColor = value; }
        }

        /// <summary>
        /// All three fields are part of Store, so they decide Equals, GetHashCode and Clone.
        /// </summary>
        private SysDrawing.Drawing2D.HatchStyle _hatchStyle;
        private SysDrawing.Color _foreColor, _backColor;
    }
}
