using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

namespace Obvebex.MindFusion.Drawing
{
	/// <summary>
	/// Represents a texture brush for paint operations.
	/// </summary>
	[Serializable]
	public class TextureBrush : Brush, ISerializable	
	{
		// private storage
		private Image				_image;
		private WrapMode			_wrapMode;


        /// <summary>
        /// Creates an instance of the TextureBrush class.
        /// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public TextureBrush(string representation)
        {
            Restore(representation);
        }


		/// <summary>
		/// Creates an instance of the TextureBrush class.
		/// </summary>
		public TextureBrush(Image image)
		{
			_image = image;
			_wrapMode = WrapMode.Tile;
		}


		/// <summary>
		/// Creates an instance of the TextureBrush class.
		/// </summary>
		public TextureBrush(Image image, WrapMode wrapMode)
		{
			_image = image;
			_wrapMode = wrapMode;
		}


		internal TextureBrush(SerializationInfo info, StreamingContext context)
		{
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
			// The image is cloned so the copy does not share it, and this throws when the image is
			// null.
			return new TextureBrush((Image)_image.Clone(), _wrapMode);
		}

		public override bool Equals(object obj)
		{
			TextureBrush brush = obj as TextureBrush;
			if (brush == null)
				return false;
			// Images are compared by reference, so two brushes holding equal but separate images
			// are not equal.
			if (_image != brush._image)
				return false;
			if (_wrapMode != brush._wrapMode)
				return false;
			return true;
		}


		public override int GetHashCode()
		{
			// Throws when the image is null, although Equals and Store both accept a null image.
			return _image.GetHashCode() ^ _wrapMode.GetHashCode();
		}


		/// <summary>
		/// Returns a string representation of the brush.
		/// </summary>
		public override string ToString()
		{
			return "Texture";
		}


		#region Persistence

		internal override string Store()
		{
			StringBuilder result = new StringBuilder();
			// A null image is stored as an empty first field, so the text always starts with a
			// field and a ';'.
			if (_image != null)
				result.Append(Convert.FromImage(_image));
			result.Append(";");
			// The wrap mode is stored as its integer value, for example "…;0" for Tile.
			result.Append(Obvebex.MindFusion.Drawing.Convert.FromInt32((int)_wrapMode));
			return result.ToString();
		}


		internal override void Restore(string image)
		{
			int pos = 0;

			string[] arr = image.Split(';');
			// An empty first field means no image.
			if (arr[pos].Length > 0)
				_image = Convert.ToImage(arr[pos++]);
			else
			{
				_image = null;
				pos++;
			}
			// The index now points to the field after the ';', which holds the wrap mode.
			_wrapMode = (WrapMode)Obvebex.MindFusion.Drawing.Convert.ToInt32(arr[pos++]);
		}

		#endregion


        /// <summary>
        /// Returns or sets the texture brush image.
        /// </summary>
        public Image Image
        {
            get { return _image; }
            set { _image = value; }
        }


        /// <summary>
        /// Returns or sets the brush wrap mode.
        /// </summary>
        public WrapMode WrapMode
        {
            get { return _wrapMode; }
            set { _wrapMode = value; }
        }


		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static float ScaleFactor
		{
			get { return _scaleFactor; }
			set { _scaleFactor = value; }
		}

		/// <summary>
		/// This is static, so one scale applies to every texture brush in the process.
		/// </summary>
		private static float _scaleFactor = 1;

		/// <summary>
		/// Creates a GDI mirror representation of the brush.
		/// </summary>
		public override System.Drawing.Brush CreateGdiBrush(RectangleF rc)
		{
			System.Drawing.TextureBrush res = new System.Drawing.TextureBrush(_image, _wrapMode);
			// Append applies the scale after any transform already on the brush.
			res.ScaleTransform(_scaleFactor, _scaleFactor, MatrixOrder.Append);
			return res;
		}


		/// <summary>
		/// Creates a GDI mirror representation of the brush.
		/// </summary>
		public override System.Drawing.Brush CreateGdiBrush(RectangleF rc, float dx, float dy)
		{
			// The source rectangle covers the whole image, so a null image throws here.
			RectangleF rect = new RectangleF(0, 0, _image.Width, _image.Height);
			System.Drawing.TextureBrush res = new System.Drawing.TextureBrush(_image, _wrapMode, rect);
			// The translation is applied before the appended scale, so the offset is scaled too.
			// For example, dx 10 with a scale of 2 gives a 20-pixel shift.
			res.TranslateTransform(dx, dy);
			res.ScaleTransform(_scaleFactor, _scaleFactor, MatrixOrder.Append);
			return res;
		}
	}
}
