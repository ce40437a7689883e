/*
 * Holds one run of text together with the layout results computed for it: start position, measured
 * size, left indent, glyph outlines, decoration rectangles and the bounds of those outlines.
 * Setting Position, Size or Indent also raises its matching IsSet flag, so a layout pass can tell
 * a value it already filled in from the default and keep it on a later pass.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Obvebex.MindFusion.Svg
{
	internal class PositionedText
	{
		private string text;
		private PointF position;
		private SizeF size;
		private float indent;
		/// <summary>
		/// Glyph outlines for this run; the layout code appends GraphicsPath clones here, and
		/// drawing strokes and fills each one in order.
		/// </summary>
		private ArrayList paths;
		private GraphicsPath decorBack;
		private GraphicsPath decorFront;
		private RectangleF bounds;

		private bool positionIsSet;
		private bool sizeIsSet;
		private bool indentIsSet;

		/// <summary>
		/// Leaves Paths null, so outlines can only be added after a list is assigned or when the
		/// string constructor is used.
		/// </summary>
		public PositionedText()
		{
		}

		public PositionedText(string text)
		{
			Text = text;
			PositionIsSet = false;
			SizeIsSet = false;
			IndentIsSet = false;
			Paths = new ArrayList();
		}

		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		public PointF Position
		{
			get { return position; }
			set
			{
				position = value;
				PositionIsSet = true;
			}
		}

		public SizeF Size
		{
			get { return size; }
			set
			{
				size = value;
				SizeIsSet = true;
			}
		}

		public float Indent
		{
			get { return indent; }
			set
			{
				indent = value;
				IndentIsSet = true;
			}
		}

		public ArrayList Paths
		{
			get { return paths; }
			set { paths = value; }
		}

		public GraphicsPath DecorBack
		{
			get { return decorBack; }
			set { decorBack = value; }
		}

		public GraphicsPath DecorFront
		{
			get { return decorFront; }
			set { decorFront = value; }
		}

		public RectangleF Bounds
		{
			get { return bounds; }
			set { bounds = value; }
		}

		public bool PositionIsSet
		{
			get { return positionIsSet; }
			set { positionIsSet = value; }
		}

		public bool SizeIsSet
		{
			get { return sizeIsSet; }
			set { sizeIsSet = value; }
		}

		public bool IndentIsSet
		{
			get { return indentIsSet; }
			set { indentIsSet = value; }
		}
	}
}
