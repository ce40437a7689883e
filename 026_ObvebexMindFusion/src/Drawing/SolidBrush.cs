using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Text;

namespace Obvebex.MindFusion.Drawing
{
	/// <summary>
	/// Represents a solid color brush.
	/// </summary>
	[Serializable]
	public class SolidBrush : Brush, ISerializable	
	{
		// private storage
		private Color	_color;


		/// <summary>
		/// Creates an instance of the SolidBrush class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public SolidBrush(string representation)
		{
			// The text form is whatever Store produces, so this constructor and Store must change
			// together.
			Restore(representation);
		}


		/// <summary>
		/// Creates an instance of the SolidBrush class.
		/// </summary>
		public SolidBrush(Color color)
		{
			_color = color;			
		}


		internal SolidBrush(SerializationInfo info, StreamingContext context)
		{
			// Binary serialization keeps only the text form under the "representation" key written
			// by GetObjectData.
			Restore(info.GetString("representation"));
		}


		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("representation", this.Store());
		}


		/// <summary>
		/// Returns a copy of this brush.
		/// </summary>
		public override object Clone()
		{
			// Copies by round-tripping through the text form, so the clone shares no state with
			// this brush.
			return new SolidBrush(this.Store());
		}


		/// <summary>
		/// Returns a string representation of the brush.
		/// </summary>
		public override string ToString()
		{
			return "Solid";
		}


		#region Persistence

		internal override string Store()
		{
			StringBuilder result = new StringBuilder();
			// The whole representation is the color text alone, with no separator or type prefix.
			result.Append(Convert.FromColor(_color));
			return result.ToString();
		}


		internal override void Restore(string image)
		{
			_color = Convert.ToColor(image);
		}

		#endregion


		/// <summary>
		/// Creates a GDI+ mirror representation of the brush.
		/// </summary>
		public override System.Drawing.Brush CreateGdiBrush(RectangleF rc)
		{
			// Each call returns a new GDI+ brush that the caller owns and must dispose.
			return new System.Drawing.SolidBrush(_color);
		}


        /// <summary>
        /// Returns or sets the color of the solid brush.
        /// </summary>
        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }
	}
}
