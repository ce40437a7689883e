using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Xml;
using System.Collections;
using System.IO;

using Obvebex.MindFusion.Drawing;
using Brush = System.Drawing.Brush;
using Pen = System.Drawing.Pen;
using HatchBrush = System.Drawing.Drawing2D.HatchBrush;
using TextureBrush = System.Drawing.TextureBrush;

namespace Obvebex.MindFusion.Svg
{
	/// <summary>
	/// Provides methods for drawing and AddXxx functions which create SVG childs to DOM root
	/// </summary>
	/// <remarks>
	/// 1. Use AddXxx functions to create SVG draw commands from GDI+ casualties
	/// 2. Use Drawxxx functions mimick IGraphics drawing functions - draws to image along with storing SVG commands
	/// </remarks>
	public class SvgGraphics : IGraphics, IDisposable
	{
		#region Private members

		/// <summary>
		/// Holder for source image
		/// </summary>
		System.Drawing.Image m_InnerImage;

		/// <summary>
		/// Absolute auxillary matrix
		/// </summary>
		public readonly Matrix auxilaryMatrix = null;

		/// <summary>
		/// NOT USED. Now image layout rect is managed via .Width & .Height properties of image
		/// </summary>
		public readonly RectangleF layoutRectangle = RectangleF.Empty;

		/// <summary>
		/// Internal Graphics object used for drawing and measuring
		/// </summary>
		private GdiGraphics gdiGraphics = null;

		/// <summary>
		/// Flag to call GDI function
		/// </summary>
		private bool m_UseDefault = true;

		/// <summary>
		/// SVG version measure unit
		/// </summary>
		GraphicsUnit m_MeasureUnit = GraphicsUnit.Millimeter;

		/// <summary>
		/// Svg file default XML. Must be user specified
		/// </summary>
		private string m_XMLDefault = "<?xml version=\"1.0\"?>\n" +
			"<svg xmlns=\"{0}\" version=\"1.1\" width=\"{1:UM}\" height=\"{2:UM}\" viewBox=\"{3}\" preserveAspectRatio=\"none\" xmlns:xlink=\"http://www.w3.org/1999/xlink\">\n" +
			"<defs>\n" +
			"</defs>\n" +
			"</svg>";

		/// <summary>
		/// Svg file body XML
		/// </summary>
		private string m_XML = "";

		/// <summary>
		/// Default Svg file namespace
		/// </summary>
		private string m_NsDefault = "http://www.w3.org/2000/svg";

		/// <summary>
		/// Svg file path
		/// </summary>
		private string m_SvgPath = "";

		/// <summary>
		/// Fallback jpeg image path
		/// </summary>
		private string m_JpgPath = "";

		/// <summary>
		/// Xml handling objects which need optimization
		/// </summary>
		private XmlNamespaceManager m_nsManager = null;
		private XmlDocument m_InnerDoc = null;
		private XmlNode m_InnerRoot = null;
		private XmlNode m_InnerDefs = null;
		private XmlNode m_InnerNode = null;

		/// <summary>
		/// Last exception tracker
		/// </summary>
		private System.Exception m_LastException = null;

		/// <summary>
		/// Unit formatter assistant
		/// </summary>
		private UnitFormatter UF = null;

		/// <summary>
		/// Pointer to last created node
		/// </summary>
		private XmlNode m_LastNode = null;

		/// <summary>
		/// Control size
		/// </summary>
		private SizeF szDim = SizeF.Empty;

		/// <summary>
		/// Count and hash for gradients, images and hatches
		/// </summary>
		int iGradientCount = 0;
		int iImageCount = 0;
		int iHatchCount = 0;
		public Hashtable ImageHash = new Hashtable();
		public Hashtable HatchHash = new Hashtable();

		/// <summary>
		/// Hyperlink & target
		/// </summary>
		string m_Url = "";
		string m_Target = "";

		/// <summary>
		/// Flag for inline and gzip output
		/// </summary>
		private bool m_InlineImages = true;
		private bool m_GZipOutput = false;

		/// <summary>
		/// Flag and size trackers for hatch as image
		/// </summary>
		private string m_FileTitle = "";
		private bool m_HatchAsImage = true;
		private int m_HatchSize = 16;

		/// <summary>
		/// Global scale for non-resizable documents
		/// </summary>
		private float globalScale = 1.0f;

		/// <summary>
		/// Prefix to distinguish svgs from each other
		/// </summary>
		private string prefix = "";

		#endregion

		#region Public constructors

		/// <summary>
		/// Creates a new instance with border defined by points [0, 0, width, height]
		/// </summary>
		/// <remarks>Size must be specified in pixels</remarks>
		/// <param name="size"></param>
		/// <param name="unit"></param>
		/// <param name="pageScale"></param>
		public SvgGraphics(SizeF size, GraphicsUnit unit, float pageScale)
		{
			// from Bitmap
			this.gdiGraphics = new GdiGraphics(System.Drawing.Graphics.FromImage(new System.Drawing.Bitmap(1, 1)));
			// The 1x1 bitmap gives the GDI+ surface something to measure text and hold transforms
			// on; nothing drawn on it is ever saved.
			this.szDim = size;
			this.SvgPath = "";
			PageUnit = unit;
			PageScale = pageScale;
			// A fresh GUID prefix goes into every gradient and pattern id, so two SVGs embedded in
			// one page cannot resolve each other's url(#...) references.
			prefix = Guid.NewGuid().ToString();

			// init internals
			if (!InitInternals()) this.m_InnerDoc = null;
		}

		/// <summary>
		/// Creates a new instance with border defined by points [rectangle.x, rectangle.y, width, height]
		/// </summary>
		/// <remarks>Size must be specified in pixels</remarks>
		/// <param name="rect"></param>
		/// <param name="unit"></param>
		/// <param name="pageScale"></param>
		public SvgGraphics(RectangleF rect, GraphicsUnit unit, float pageScale) : this(rect.Size, unit, pageScale)
		{
			if (!rect.Location.Equals(PointF.Empty))
			{
				// Shapes drawn at rect.X, rect.Y are shifted back so the document's top-left
				// corner becomes the origin.
				auxilaryMatrix = new Matrix();
				auxilaryMatrix.Translate(-rect.X, -rect.Y);
			}
		}

		/// <summary>
		/// Create new instance with specified GraphicsUnit but after saving SVG commads drawable area is assumed (inches, -size.Width, size.Height)
		/// </summary>
		/// <remarks>Size must be specified in pixels</remarks>
		/// <param name="g"></param>
		/// <param name="size"></param>
		/// <param name="filePath"></param>
		/// <param name="gu"></param>
		public SvgGraphics(Graphics g, SizeF size, string filePath, GraphicsUnit gu)
		{
			// from Graphics
			gdiGraphics = new GdiGraphics(g);
			this.szDim = size;
			this.SvgPath = filePath;
			this.m_FileTitle = Path.GetFileNameWithoutExtension(this.SvgPath);
			this.PageUnit = gu;
			prefix = Guid.NewGuid().ToString();

			// init internals
			if (!InitInternals()) this.m_InnerDoc = null;
		}

		/// <summary>
		/// Create new instance with specified GraphicsUnit but after saving SVG commads drawable area is assumed (inches, -size.Width, size.Height)
		/// </summary>
		/// <remarks>Size must be specified in pixels</remarks>
		/// <param name="rect"></param>
		/// <param name="filePath"></param>
		/// <param name="gu"></param>
		public SvgGraphics(RectangleF rect, string filePath, GraphicsUnit gu) : this(new Bitmap((int) rect.Width, (int) rect.Height), filePath, gu)
		{
			if (!rect.Location.Equals(PointF.Empty))
			{
				this.auxilaryMatrix = new Matrix();
				this.auxilaryMatrix.Translate(-rect.X, -rect.Y);
			}
		}

		/// <summary>
		/// Create new instance with specified GraphicsUnit but after saving SVG commads drawable area is assumed (inches, -size.Width, size.Height)
		/// </summary>
		/// <remarks>Size must be specified in pixels</remarks>
		/// <param name="rect"></param>
		/// <param name="filePath"></param>
		/// <param name="gu"></param>
		public SvgGraphics(Rectangle rect, string filePath, GraphicsUnit gu) : this(new Bitmap(rect.Width, rect.Height), filePath, gu)
		{
			if (!rect.Location.Equals(Point.Empty))
			{
				this.auxilaryMatrix = new Matrix();
				this.auxilaryMatrix.Translate(-rect.X, -rect.Y);
			}
		}

		/// <summary>
		/// Create new instance with specified GraphicsUnit but after saving SVG commands drawable area is assumed (inches, -size.Width, size.Height)
		/// </summary>
		/// <remarks>Size must be specified in pixels</remarks>
		/// <param name="img"></param>
		/// <param name="filePath"></param>
		/// <param name="gu"></param>
		public SvgGraphics(Image img, string filePath, GraphicsUnit gu) : this(Graphics.FromImage(img), (SizeF) img.Size, filePath, gu)
		{
			// m_InnerImage belongs to this instance; cleanup of this instance disposes it.
			m_InnerImage = img;
		}

		#endregion

		#region Public internals handling

		/// <summary>
		/// Call this function in custom constructor
		/// </summary>
		/// <returns></returns>
		public bool InitInternals()
		{
			bool bRet = false;

			try
			{
				// Reset first so a stale error from earlier work cannot be read as a failure of
				// this initialisation.
				m_LastException = null;

				// MeasureUnit * 3/4 = Svg Unit, ex. mm * 3/4 => Svg mm = 25.4/(96.0/4*3)=35.277
				UF = new UnitFormatter(UnitFormatter.GetUnitsScale(PageUnit, GraphicsUnit.Pixel), ".", m_MeasureUnit, PageScale);

				// build Xml document body, doc will be loaded later
				m_XML = String.Format(UF, m_XMLDefault, m_NsDefault, 
					szDim.Width*globalScale, szDim.Height*globalScale, 
					String.Format(System.Globalization.CultureInfo.InvariantCulture, "0 0 {0} {1}", szDim.Width, szDim.Height)
					);

				// create inner Xml document and load body
				m_InnerDoc = new XmlDocument();
				// The template places width and height in the {1:UM} and {2:UM} slots, multiplied
				// by globalScale, while the viewBox keeps the unscaled size. For example, with a
				// 200x100 size and GlobalScale 2 the outer size is 400x200 units but the viewBox
				// stays "0 0 200 100", so drawn coordinates need not change.
				m_InnerDoc.LoadXml(m_XML);

				// XPath needs a prefix bound to the SVG namespace; an unprefixed query would not
				// match elements in the default namespace.
				m_nsManager = new System.Xml.XmlNamespaceManager(m_InnerDoc.NameTable);
				m_nsManager.AddNamespace("svg", m_NsDefault);
				m_nsManager.AddNamespace("xlink", "http://www.w3.org/1999/xlink");

				m_InnerRoot = m_InnerDoc.SelectSingleNode("svg:svg", m_nsManager);
				m_InnerDefs = m_InnerDoc.SelectSingleNode("svg:svg//svg:defs", m_nsManager);

				// remove viewBox if unit is not Pixel, Inch, Millimeter, Document or Point
				if (!UnitFormatter.IsUnitAccepted(m_MeasureUnit)) m_InnerRoot.Attributes["viewBox"].RemoveAll();

				// done
				bRet = true;
			}
			catch(Exception ex)
			{
				// Errors are stored rather than thrown, so callers must check the bool result or
				// LastException.
				LastException = ex;
				bRet = false;
			}

			return bRet;
		}

		/// <summary>
		/// Call this function in SvgManager.Dispose()
		/// </summary>
		/// <returns></returns>
		public bool CleanInternals()
		{
			// Called from both Dispose and the finalizer, so the document can be saved twice; each
			// save writes the same DOM.
			bool bRet = false;

			try
			{
				// save body
				SaveInnerSvg();
				// The save runs before the surface is disposed, because clipping images while
				// saving goes through the graphics object.
				SaveInnerImage();

				// clean internals
				gdiGraphics.Dispose();

				// clean the rest
				if (m_InnerImage != null)
				{
					m_InnerImage.Dispose();
					m_InnerImage = null;
				}

				// clean hashes
				ImageHash.Clear();
				HatchHash.Clear();

				// done
				bRet = true;
			}
			catch(Exception ex)
			{
				LastException = ex;
				bRet = false;
			}

			return bRet;		
		}

		/// <summary>
		/// Saves output and releases internals on finalization
		/// </summary>
		~SvgGraphics()
		{
			// Finalizers run on their own thread in no set order, so the GDI objects used here may
			// already be finalized.
			CleanInternals();
		}

		/// <summary>
		/// Saves output and releases internals
		/// </summary>
		public void Dispose()
		{
			CleanInternals();
		}

		#endregion

		#region Public stuff

		/// <summary>
		/// Streams arc coordinates to string
		/// </summary>
		/// <remarks>This function uses offset cx, cy</remarks>
		/// <param name="cx"></param>
		/// <param name="cy"></param>
		/// <param name="rx"></param>
		/// <param name="ry"></param>
		/// <param name="startAngle"></param>
		/// <param name="sweepAngle"></param>
		/// <param name="firstPass"></param>
		/// <param name="ptLast"></param>
		/// <param name="ptFirst"></param>
		/// <returns></returns>
		public string Arc2String(float cx, float cy, float rx, float ry, float startAngle, float sweepAngle, ref bool firstPass, ref PointF ptLast, ref PointF ptFirst)
		{
			// The result is an "A" command with no leading "M"; callers must emit the move-to
			// themselves, using ptFirst.
			string sRet = "";

			try
			{
				// we are using 15 degree delta for arcs over 180 degrees
				if (sweepAngle <= 180)
				{
					// Angles arrive in degrees clockwise from the x axis (GDI+ convention, y down)
					// and are converted to radians here.
					float fStartX = (float)(cx + rx * Math.Cos(startAngle * Math.PI / 180));
					float fStartY = (float)(cy + ry * Math.Sin(startAngle * Math.PI / 180));

					float fEndX = (float)(cx + rx * Math.Cos((startAngle+sweepAngle) * Math.PI / 180));
					float fEndY = (float)(cy + ry * Math.Sin((startAngle+sweepAngle) * Math.PI / 180));

					// Arguments 0 and 1 (the start point) are not in the format string; only the
					// end point is written, because SVG arcs continue from the current point. The
					// large-arc flag is 1 only for exactly 180 here, and the sweep flag is 1 for
					// positive sweeps.
					sRet = String.Format(UF, "A{2:U},{3:U} 0 {5},{6} {7:U},{8:U} ",
						fStartX, fStartY, rx, ry, sweepAngle, sweepAngle < 180 ? 0 : 1, (sweepAngle > 0) ? 1 : 0, fEndX, fEndY);

					// record first
					if (firstPass) 
					{
						ptFirst = new PointF(fStartX, fStartY);
						// Only the first piece of a split arc records its start, so ptFirst stays
						// the true start of the whole arc.
						firstPass = false;
					}

					// record last
					ptLast = new PointF(fEndX, fEndY);
				}
				else
				{
					float fStartAngle = startAngle;
					// Sweeps over 180 are cut into 15-degree pieces so each SVG arc stays
					// unambiguous. For example, a 200-degree sweep becomes 13 pieces of 15 degrees
					// (195) plus one of 5.
					float fDeltaAngle = 15;

					while ((fStartAngle < (startAngle + sweepAngle)))
					{
						// calc delta
						if ((fStartAngle + fDeltaAngle) >= (startAngle + sweepAngle))
							fDeltaAngle = (startAngle + sweepAngle) - fStartAngle;

						// dig infinite
						if (fDeltaAngle <= 0) break;

						// convert using delta
						sRet += Arc2String(cx, cy, rx, ry, fStartAngle, fDeltaAngle, ref firstPass, ref ptLast, ref ptFirst);

						// step forward
						fStartAngle += fDeltaAngle;
					}
				}
			}
			catch(Exception ex)
			{
				LastException = ex;
			}

			return sRet;
		}

		/// <summary>
		/// Streams bezier coordinates from pointArray to string
		/// </summary>
		/// <remarks>This function uses absolute values</remarks>
		/// <param name="pcol"></param>
		/// <returns></returns>
		public string Bezier2String(System.Drawing.Point[] pcol)
		{
			ArrayList al = new ArrayList();

			foreach(System.Drawing.Point p in pcol)
				al.Add(new PointF(p.X, p.Y));

			// Integer points are widened so both overloads share one formatter.
			return Bezier2String((al.ToArray(typeof(System.Drawing.PointF)) as PointF[]));
		}

		/// <summary>
		/// Streams bezier coordinates from pointArray to string
		/// </summary>
		/// <remarks>This function uses absolute values</remarks>
		/// <param name="pcol"></param>
		/// <returns></returns>
		public string Bezier2String(System.Drawing.PointF[] pcol)
		{
			string sRet = "";

			try
			{
				int iPt = 0;
				// Points follow the GDI+ Bezier layout: one start point, then three points per
				// segment, with each segment's end point also serving as the next segment's start.
				while(iPt < pcol.Length)
				{
					if (iPt + 3 > pcol.Length) {
						break;
					}

					// Only the first segment writes "M" plus the start point; later segments
					// continue from the previous end point and emit only "C".
					if (iPt == 0)
						sRet += String.Format(UF, "M{0:U},{1:U} C{2:U},{3:U} {4:U},{5:U} {6:U},{7:U} ", pcol[iPt+0].X, pcol[iPt+0].Y, pcol[iPt+1].X, pcol[iPt+1].Y, pcol[iPt+2].X, pcol[iPt+2].Y, pcol[iPt+3].X, pcol[iPt+3].Y);
					else
						sRet += String.Format(UF, "C{0:U},{1:U} {2:U},{3:U} {4:U},{5:U} ", pcol[iPt+1].X, pcol[iPt+1].Y, pcol[iPt+2].X, pcol[iPt+2].Y, pcol[iPt+3].X, pcol[iPt+3].Y);

					// step over 3 points
					iPt += 3;
				}
			}
			catch(Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.ToString());
			}

			return sRet;
		}

		/// <summary>
		/// Streams points to string
		/// </summary>
		/// <param name="pt1"></param>
		/// <param name="pt2"></param>
		/// <returns></returns>
		public string Line2String(PointF pt1, PointF pt2)
		{
			return Line2String(pt1.X, pt1.Y, pt2.X, pt2.Y);
		}

		/// <summary>
		/// Streams coordinates to string
		/// </summary>
		/// <returns></returns>
		public string Line2String(float x1, float y1, float x2, float y2)
		{
			string sRet = "";

			try
			{
				sRet = String.Format(UF, "M{0:U},{1:U} L{2:U},{3:U}", x1, y1, x2, y2);
			}
			catch(Exception ex)
			{
				LastException = ex;
			}

			return sRet;
		}
		/// <summary>
		/// Converts point array to Svg poliline string
		/// </summary>
		/// <remarks>This function uses absolute values</remarks>
		/// <param name="points"></param>
		/// <returns></returns>
		public string Polygon2String(PointF[] points)
		{
			string sRet = "";

			try
			{
				if (points == null) throw new System.NullReferenceException("Null point array passed");
				// At least two points are required, because the first pass writes points 0 and 1
				// together. A failure here is caught below and gives an empty string, which
				// AddPath then ignores.
				if (points.Length < 2) throw new System.ArgumentOutOfRangeException("Insufficient point array passed");


				for(int iPt = 0; iPt < points.Length; iPt++)
				{
					// The first pass opens the figure with "M" and immediately draws to point 1.
					if (iPt == 0)
						sRet += String.Format(UF, "M{0:U},{1:U} L{2:U},{3:U} ", points[iPt].X, points[iPt].Y, points[iPt+1].X, points[iPt+1].Y);
					else
						sRet += String.Format(UF, "L{0:U},{1:U} ", points[iPt].X, points[iPt].Y);
				}
			}
			catch(Exception ex)
			{
				LastException = ex;
			}

			return sRet;
		}

		/// <summary>
		/// Converts path to svg path
		/// </summary>
		/// <remarks>This is memory consuming function, recommended to cache path</remarks>
		/// <param name="path"></param>
		/// <returns></returns>
		public string Path2String(System.Drawing.Drawing2D.GraphicsPath path)
		{
			string sRet = "";

			try
			{
			}
			catch(Exception ex)
			{
				LastException = ex;
			}

			return sRet;
		}

		/// <summary>
		/// Streams points to string
		/// </summary>
		/// <param name="pt1"></param>
		/// <returns></returns>
		public string Line2String(PointF pt1)
		{
			return Line2String(pt1.X, pt1.Y);
		}

		/// <summary>
		/// Streams coordinates to string
		/// </summary>
		/// <returns></returns>
		public string Line2String(float x1, float y1)
		{
			string sRet = "";

			try
			{
				sRet = String.Format(UF, "L{0:U},{1:U}", x1, y1);
			}
			catch(Exception ex)
			{
				LastException = ex;
			}

			return sRet;
		}


		/// <summary>
		/// Add new empty svg:path node with empty PathData, SroykeWidth = 1px, Colors are transparent
		/// </summary>
		/// <remarks>Drawing controls must use this signature - other members access to default values</remarks>
		/// <returns>Added XmlNode</returns>
		public XmlNode AddPath(string PathData)
		{
			return AddPath(PathData, null, Color.Transparent, Color.Transparent);
		}

		/// <summary>
		/// Add new svg:path node with defined values and black color
		/// </summary>
		/// <returns>Added XmlNode</returns>
		public XmlNode AddPath(string PathData, string sStrokeWidth)
		{
			return AddPath(PathData, sStrokeWidth, Color.Transparent, Color.Transparent);
		}

		/// <summary>
		/// Add new svg:path node with defined values
		/// </summary>
		/// <returns>Added XmlNode</returns>
		public XmlNode AddPath(string PathData, string sStrokeWidth, Color colStroke)
		{
			return AddPath(PathData, sStrokeWidth, colStroke, Color.Transparent);
		}

		/// <summary>
		/// Appends child node to root with PathData
		/// </summary>
		/// <param name="PathData"></param>
		/// <param name="pen"></param>
		/// <param name="path"></param>
		/// <returns></returns>
		public XmlNode AddPath(string PathData, Pen pen, GraphicsPath path)
		{
			return AddPath(PathData, null, pen, path);
		}

		/// <summary>
		/// Appends child node to root with PathData
		/// </summary>
		/// <param name="PathData"></param>
		/// <param name="brush"></param>
		/// <param name="path"></param>
		/// <returns></returns>
		public XmlNode AddPath(string PathData, Brush brush, GraphicsPath path)
		{
			return AddPath(PathData, brush, null, path);
		}

		/// <summary>
		/// Appends child node to root with PathData
		/// </summary>
		/// <param name="PathData"></param>
		/// <param name="pen"></param>
		/// <returns></returns>
		public XmlNode AddPath(string PathData, Pen pen)
		{
			return AddPath(PathData, null, pen, null);
		}

		/// <summary>
		/// Appends child node to root with PathData
		/// </summary>
		/// <param name="PathData"></param>
		/// <param name="brush"></param>
		/// <returns></returns>
		public XmlNode AddPath(string PathData, Brush brush)
		{
			return AddPath(PathData, brush, null, null);
		}

		/// <summary>
		/// Appends child node to root with PathData
		/// </summary>
		/// <param name="PathData"></param>
		/// <param name="brush"></param>
		/// <param name="pen"></param>
		/// <returns></returns>
		public XmlNode AddPath(string PathData, Brush brush, Pen pen)
		{
			return AddPath(PathData, brush, pen, null);
		}

		/// <summary>
		/// Appends child node to root with PathData
		/// </summary>
		/// <param name="PathData"></param>
		/// <param name="brush"></param>
		/// <param name="pen"></param>
		/// <param name="path"></param>
		/// <returns></returns>
		public XmlNode AddPath(string PathData, Brush brush, Pen pen, GraphicsPath path)
		{
			// An empty path string creates no node and returns null, so callers assigning LastNode
			// can get null.
			if (PathData == "") return null;

			// check hyperlink
			m_InnerNode = WrapByHyperlink(m_InnerRoot, "path");

			if (m_InnerNode != null)
			{
				m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("d"));
				m_InnerNode.Attributes["d"].Value = PathData;
				m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("stroke"));
				m_InnerNode.Attributes["stroke"].Value = (pen == null) ? "none" : String.Format(UF, "{0:PCLR}", pen);
				m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("fill"));
				m_InnerNode.Attributes["fill"].Value = (brush == null) ? "none" : String.Format(UF, "{0:BCLR}", brush);

				// check fill rule only when we have fill-able path
				if (brush != null && path != null)
				{
					m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("fill-rule"));
					m_InnerNode.Attributes["fill-rule"].Value = 
						(path.FillMode == FillMode.Alternate) ? "evenodd" : "nonzero";
				}

				m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("stroke-width"));
				m_InnerNode.Attributes["stroke-width"].Value = (pen == null) ? "0" : String.Format(UF, "{0:PWDT}", pen);
				// AddAplha
				if (brush != null) {
					// The order matters. The gradient and the pattern overwrite the fill attribute
					// with a url reference, and the pattern also inserts a background copy of the
					// node; opacity is added last.
					AddGradient(m_InnerNode, brush);
					AddPattern(m_InnerNode, brush, path);
					AddAplha(m_InnerNode, brush);
				}

				if (pen != null) {
					AddAplha(m_InnerNode, pen);
					XmlElement elem = m_InnerNode as XmlElement;
					// Only non-solid dashes get a dasharray; solid pens leave the attribute out.
					if (pen.DashStyle != DashStyle.Solid && elem != null) {
						elem.SetAttribute("stroke-dasharray", DashPatternToString(pen.DashPattern, pen.Width, UF.UnitScale));
					}
				}
			}

			// return created element
			return m_InnerNode;
		}

		/// <summary>
		/// The GDI+ dash pattern is given in multiples of the pen width, while SVG wants absolute
		/// lengths. For example, the pattern {3, 1} with pen width 2 gives "6,2".
		/// </summary>
		private static string DashPatternToString(float[] array, float penWidth, float unitScale) {
			// For devices with 0 pen width we have to account pen width
			if (penWidth == 0) penWidth = 1/unitScale;
			
			string ret = "";
			for (int i = 0; i < array.Length; i++) {
				// The invariant culture keeps "." as the decimal separator whatever the thread
				// locale.
				ret += (array[i]*penWidth).ToString(System.Globalization.CultureInfo.InvariantCulture);
				if (i < array.Length-1) ret += ",";
			}
			return ret;
		}


		/// <summary>
		/// Add new svg:path node with default black color
		/// </summary>
		/// <returns>Added XmlNode</returns>
		public XmlNode AddPath(string PathData, string sStrokeWidth, Color colStroke, Color colFill)
		{
			if (PathData == "") return null;

			// append node to root
			m_InnerNode = m_InnerRoot.InsertAfter(m_InnerDoc.CreateNode(XmlNodeType.Element, "path", m_NsDefault), m_InnerRoot.LastChild);

			if (m_InnerNode != null)
			{
				m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("d"));
				m_InnerNode.Attributes["d"].Value = PathData;
				m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("stroke"));
				m_InnerNode.Attributes["stroke"].Value = UnitFormatter.Color2Str(colStroke);
				m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("fill"));
				m_InnerNode.Attributes["fill"].Value = UnitFormatter.Color2Str(colFill);

				if(sStrokeWidth != null)
				{
					m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("stroke-width"));
					m_InnerNode.Attributes["stroke-width"].Value = sStrokeWidth;
				}
			}

			// return created element
			return m_InnerNode;
		}

		/// <summary>
		/// Adds new rect
		/// </summary>
		/// <param name="brush"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <returns></returns>
		public XmlNode AddRect(Brush brush, float x, float y, float width, float height)
		{
			Color brushColor = Color.Transparent;
			try
			{
				if (brush == null) return null;

				// Only solid and hatch brushes give a plain fill color here; for a hatch brush
				// that is its background, and the pattern drawn on top supplies the lines.
				// Gradient and texture brushes rely on AddGradient or AddPattern replacing the
				// fill.
				if (brush is System.Drawing.SolidBrush) brushColor = (brush as System.Drawing.SolidBrush).Color;
				if (brush is System.Drawing.Drawing2D.HatchBrush) brushColor = (brush as System.Drawing.Drawing2D.HatchBrush).BackgroundColor;

				// Stroke stays transparent, so the stroke width of 1 has no visible effect.
				LastNode = AddRect(String.Format(UF, "{0:U}", x), String.Format(UF, "{0:U}", y), String.Format(UF, "{0:U}", width), String.Format(UF, "{0:U}", height), String.Format(UF, "{0:U}", 1), brushColor, Color.Transparent);

				// AddAplha
				if (brush != null) {
					AddGradient(LastNode, brush);
					AddPattern(LastNode, brush);
					AddAplha(LastNode, brush);
				}
			}
			catch(Exception ex)
			{
				LastException = ex;
			}

			return LastNode;
		}

		/// <summary>
		/// Adds new rect
		/// </summary>
		/// <param name="pen"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <returns></returns>
		public XmlNode AddRect(Pen pen, float x, float y, float width, float height)
		{
			try
			{
				if (pen == null) return null;

				System.Drawing.Color penColor = UnitFormatter.ColorFromPen(pen);

				// For a pen rectangle the fill is transparent and the stroke carries the pen
				// color.
				LastNode = AddRect(String.Format(UF, "{0:U}", x), String.Format(UF, "{0:U}", y), String.Format(UF, "{0:U}", width), String.Format(UF, "{0:U}", height), String.Format(UF, "{0:PWDT}", pen), Color.Transparent, penColor);

				// AddAplha
				AddAplha(LastNode, pen);
			}
			catch(Exception ex)
			{
				LastException = ex;
			}

			return LastNode;
		}

		/// <summary>
		/// Add new svg:rect node with defined values
		/// </summary>
		/// <returns>Added XmlNode</returns>
		public XmlNode AddRect(string sX, string sY, string sWidth, string sHeight, string sStrokeWidth, Color colFill, Color colStroke)
		{
			return AddRect(sX, sY, sWidth, sHeight, sStrokeWidth, colFill, colStroke, null, null, null);
		}

		/// <summary>
		/// Add new svg:rect node with defined values
		/// </summary>
		/// <returns>Added XmlNode</returns>
		public XmlNode AddRect(string sX, string sY, string sWidth, string sHeight, string sStrokeWidth, Color colFill, Color colStroke, string sRX, string sRY)
		{
			return AddRect(sX, sY, sWidth, sHeight, sStrokeWidth, colFill, colStroke, sRX, sRY, null, ImageAlign.Description, RectangleF.Empty);
		}

		/// <summary>
		/// Add new svg:rect node with defined values
		/// </summary>
		/// <returns>Added XmlNode</returns>
		public XmlNode AddRect(string sX, string sY, string sWidth, string sHeight, string sStrokeWidth, Color colFill, Color colStroke, string sRX, string sRY, System.Drawing.Image newImg)
		{
			return AddRect(sX, sY, sWidth, sHeight, sStrokeWidth, colFill, colStroke, sRX, sRY, newImg, ImageAlign.Description, RectangleF.Empty);
		}
		/// <summary>
		/// Add new svg:rect node with defined values
		/// </summary>
		/// <returns>Added XmlNode</returns>
		public XmlNode AddRect(string sX, string sY, string sWidth, string sHeight, string sStrokeWidth, Color colFill, Color colStroke, string sRX, string sRY, System.Drawing.Image newImg, Color Color2Repl)
		{
			// Color2Repl is accepted but not passed on, so it has no effect on the output.
			return AddRect(sX, sY, sWidth, sHeight, sStrokeWidth, colFill, colStroke, sRX, sRY, newImg, ImageAlign.Description, RectangleF.Empty);
		}
		/// <summary>
		/// Add new svg:rect node with defined values
		/// </summary>
		/// <returns>Added XmlNode</returns>
		public XmlNode AddRect(string sX, string sY, string sWidth, string sHeight, string sStrokeWidth, Color colFill, Color colStroke, string sRX, string sRY, System.Drawing.Image newImg, ImageAlign ia, RectangleF rect)
		{
			bool isImage = (newImg != null);

			// An image cannot carry a stroke, so a framed image first gets a separate outline rect
			// beneath it.
			if (isImage && colStroke != Color.Transparent)
			{
				AddRect(sX, sY, sWidth, sHeight, sStrokeWidth, colFill, colStroke, sRX, sRY);
			}

			// append node to root
			m_InnerNode = m_InnerRoot.InsertAfter(m_InnerDoc.CreateNode(XmlNodeType.Element, isImage ? "image" : "rect" , m_NsDefault), m_InnerRoot.LastChild);

			if (m_InnerNode != null)
			{
				m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("x"));
				m_InnerNode.Attributes["x"].Value = sX;
				m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("y"));
				m_InnerNode.Attributes["y"].Value = sY;

				if(sRX != null)
				{
					m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("rx"));
					m_InnerNode.Attributes["rx"].Value = sRX;
				}
				
				if(sRY != null)
				{
					m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("ry"));
					m_InnerNode.Attributes["ry"].Value = sRY;
				}

				m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("width"));
				m_InnerNode.Attributes["width"].Value = sWidth;
				m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("height"));
				m_InnerNode.Attributes["height"].Value = sHeight;

				if (!isImage)
				{
					m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("stroke"));
					m_InnerNode.Attributes["stroke"].Value = UnitFormatter.Color2Str(colStroke);
					m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("fill"));
					m_InnerNode.Attributes["fill"].Value = UnitFormatter.Color2Str(colFill);
					m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("stroke-width"));
					m_InnerNode.Attributes["stroke-width"].Value = sStrokeWidth;
				}
				else
				{
					string sLink = "";
					string sHref = "";

					// With external files, an image already written once is reused by its link.
					// The hash key is the Image object reference, not its pixels.
					if (!InlineImages)
					{
						if(ImageHash.ContainsKey(newImg))
						{
							sLink = (string)ImageHash[newImg];
						}
					}

					// The work is done on a clone so the caller's image is never altered by
					// clipping or saving.
					Image img = newImg.Clone() as System.Drawing.Image;
					// transform image, if in control there are applied any of AlignImage
					float width_  = 0f;
					float height_ = 0f;
					float x      = 0f;
					float y      = 0f;

					if (UnitFormatter.GetImageDim(img, rect, ia, ref width_, ref height_, ref x, ref y))
					{
						// Tiled images are capped to the target rectangle so a tile cannot spill
						// past it.
						if (ia == ImageAlign.Tile) 
						{
							width_  = width_  > rect.Width  ? rect.Width  : width_ ;
							height_ = height_ > rect.Height ? rect.Height : height_;
							// shrink size to fit rectangle size, NOT SUPPORTED
							m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("preserveAspectRatio"));
							m_InnerNode.Attributes["preserveAspectRatio"].Value = "none";
						}

						m_InnerNode.Attributes["width"].Value = String.Format(UF, "{0:U}", width_);
						m_InnerNode.Attributes["height"].Value = String.Format(UF, "{0:U}", height_);

						m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("preserveAspectRatio"));
						m_InnerNode.Attributes["preserveAspectRatio"].Value = "none meet";

						// if image is smaller than rectangle, then fix up positioning
						if (x != 0f)
						{
							m_InnerNode.Attributes["x"].Value = String.Format(UF, "{0:U}", x);
						}

						if (y != 0f)
						{
							m_InnerNode.Attributes["y"].Value = String.Format(UF, "{0:U}", y);
						}
					}

					if (sLink.Length == 0)
					{
						if (!InlineImages)
						{
							// The file name comes from FileTitle and the running image counter, so
							// it is unique within this document. The file is written to the
							// working directory when FileTitle has no folder.
							sHref = String.Format("{1}-Image{0}.jpg", iImageCount, FileTitle);

							// IE6+ patched
							using (Image clipped = SvgHelper.ClipImage(img, new RectangleF(x, y, width_, height_), graphics, UF.UnitScale, auxilaryMatrix)) clipped.Save(sHref);

							// The link is remembered so later draws of the same Image object reuse
							// the file.
							ImageHash.Add(newImg, sHref);
						}
						else
						{
							// The data URI is labelled jpg, whatever encoding Image2String
							// actually produces.
							using (Image clipped = SvgHelper.ClipImage(img, new RectangleF(x, y, width_, height_), graphics, UF.UnitScale, auxilaryMatrix))
								sHref = String.Format("data:image/jpg;base64,{0}", UnitFormatter.Image2String(clipped));
						}
					}
					else
					{
						sHref = String.Format("{0}", sLink);
					}

					img.Dispose();

					m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("href", "http://www.w3.org/1999/xlink"));
					m_InnerNode.Attributes["href"].Value = sHref;
					m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("id"));
					// Image ids are not prefixed with the GUID, unlike gradient and pattern ids.
					m_InnerNode.Attributes["id"].Value = String.Format("Image{0}", iImageCount);

					 // The counter advances even when a cached link was reused, which keeps every
					 // id unique.
					 iImageCount++;
				}

			}
			// done
			return m_InnerNode;

		}

		/// <summary>
		/// Appends bezier curve node to root
		/// </summary>
		/// <param name="points"></param>
		/// <param name="pen"></param>
		/// <returns></returns>
		public XmlNode AddBezier(Pen pen, PointF[] points)
		{
			string pathData = Bezier2String(points);
			LastNode = AddPath(pathData, pen, null);
			return LastNode;
		}

		/// <summary>
		/// Appends bezier curve node to root
		/// </summary>
		/// <param name="pen"></param>
		/// <param name="points"></param>
		/// <returns></returns>
		public XmlNode AddBezier(Pen pen, System.Drawing.Point[] points)
		{
			string pathData = Bezier2String(points);
			LastNode = AddPath(pathData, pen, null);
			return LastNode;
		}

		/// <summary>
		/// Adds float alpha to node
		/// </summary>
		/// <param name="ShapeNode"></param>
		/// <param name="ShapePen"></param>
		/// <returns></returns>
		public bool AddAplha(XmlNode ShapeNode, Pen ShapePen)
		{
			Color penColor;
			bool bRet = false;

			try
			{
				if (ShapeNode == null) throw new System.NullReferenceException("Null XmlNode reference passed");
				if (ShapePen == null) throw new System.NullReferenceException("Null pen reference passed");

				// create pen color
				penColor = UnitFormatter.ColorFromPen(ShapePen);

				// update forecolor
				ShapeNode.Attributes.Append(m_InnerDoc.CreateAttribute("stroke-opacity"));
				// Alpha is written as a fraction. For example, A = 128 gives 0.5019608.
				ShapeNode.Attributes["stroke-opacity"].Value = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", (float)penColor.A/255);

				bRet = true;
			}
			catch(Exception ex)
			{
				LastException = ex;
				bRet = false;
			}

			return bRet;
		}

		/// <summary>
		/// Adds float alpha to brush
		/// </summary>
		/// <param name="ShapeNode"></param>
		/// <param name="ShapeBrush"></param>
		/// <returns></returns>
		public bool AddAplha(XmlNode ShapeNode, Brush ShapeBrush)
		{
			Color penColor;
			bool bRet = false;

			try
			{
				if (ShapeNode == null) throw new System.NullReferenceException("Null XmlNode reference passed");
				if (ShapeBrush == null) throw new System.NullReferenceException("Null brush reference passed");

				// create brush color
				penColor = UnitFormatter.ColorFromBrush(ShapeBrush);

				// update forecolor
				ShapeNode.Attributes.Append(m_InnerDoc.CreateAttribute("fill-opacity"));
				ShapeNode.Attributes["fill-opacity"].Value = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", (float)penColor.A/255);

				bRet = true;
			}
			catch(Exception ex)
			{
				LastException = ex;
				bRet = false;
			}

			return bRet;
		}

		/// <summary>
		/// Pattern with path contains
		/// </summary>
		/// <param name="ShapeNode"></param>
		/// <param name="ShapeBrush"></param>
		/// <returns></returns>
		public bool AddPattern(XmlNode ShapeNode, Brush ShapeBrush)
		{
			return AddPattern(ShapeNode, ShapeBrush, null);
		}

		/// <summary>
		/// Adds brush to node
		/// </summary>
		/// <param name="ShapeNode"></param>
		/// <param name="ShapeBrush"></param>
		/// <returns></returns>
		public bool AddPattern(XmlNode ShapeNode, Brush ShapeBrush, GraphicsPath path)
		{
			bool bRet = false;

			try
			{
				if (ShapeNode == null) return true;
				// Only hatch and texture brushes produce a pattern; other brushes count as success
				// with nothing to do.
				if (!((ShapeBrush is System.Drawing.Drawing2D.HatchBrush) || (ShapeBrush is System.Drawing.TextureBrush))) return true;
				if (ShapeNode.Attributes["fill"] == null) return false;

				XmlNode Node, PatternNode;
				string sName;

				System.Drawing.Drawing2D.HatchBrush hatch = ShapeBrush as HatchBrush;

				// new pattern node
				PatternNode = m_InnerDefs.InsertAfter(m_InnerDoc.CreateNode(XmlNodeType.Element, "pattern", m_NsDefault), m_InnerDefs.LastChild);
				if (PatternNode == null) return false;

				// set pattern props
				sName = String.Format("{1}Pattern{0}", iGradientCount++, prefix);

				PatternNode.Attributes.Append(m_InnerDoc.CreateAttribute("id"));
				PatternNode.Attributes["id"].Value = sName;

				PatternNode.Attributes.Append(m_InnerDoc.CreateAttribute("patternUnits"));
				// userSpaceOnUse makes the tile size absolute, so it does not stretch with each
				// shape's bounding box.
				PatternNode.Attributes["patternUnits"].Value = "userSpaceOnUse";

				PatternNode.Attributes.Append(m_InnerDoc.CreateAttribute("patternContentUnits"));
				PatternNode.Attributes["patternContentUnits"].Value = "userSpaceOnUse";

				PatternNode.Attributes.Append(m_InnerDoc.CreateAttribute("x"));
				PatternNode.Attributes["x"].Value = "0";
				PatternNode.Attributes.Append(m_InnerDoc.CreateAttribute("y"));
				PatternNode.Attributes["y"].Value = "0";

				// adopt hatch brushes
				if (ShapeBrush is System.Drawing.Drawing2D.HatchBrush)
				{
					// HatchAsImage uses a raster tile; otherwise the hatch is rebuilt from SVG
					// shapes with the hatch's fore and back colors.
					if (HatchAsImage)
					{
						Node = AddHatchAsImage(ShapeBrush as HatchBrush, ref PatternNode, path);
					}
					else
					{
						Node = UnitFormatter.HatchStyle2String(hatch.HatchStyle, UnitFormatter.PatternSize, ref PatternNode, m_InnerDoc, m_NsDefault);

						if (Node != null)
						{
							Node.Attributes.Append(m_InnerDoc.CreateAttribute("fill"));
							Node.Attributes["fill"].Value = String.Format(UF, "{0:CLR}", hatch.BackgroundColor);

							Node.Attributes.Append(m_InnerDoc.CreateAttribute("stroke"));
							Node.Attributes["stroke"].Value = String.Format(UF, "{0:CLR}", hatch.ForegroundColor);

							Node.Attributes.Append(m_InnerDoc.CreateAttribute("stroke-width"));
							Node.Attributes["stroke-width"].Value = "0.2px";
						}
					}
				}

				// adopt texture brushes
				if (ShapeBrush is System.Drawing.TextureBrush)
				{
					Node = AddTextureAsImage(ShapeBrush as TextureBrush, ref PatternNode);
				}

				// append pattern attribute to shape
				ShapeNode.Attributes["fill"].Value = String.Format("url(#{0})", sName);

				// A copy of the shape is inserted before the original, so it renders underneath
				// and supplies the hatch background color behind the pattern.
				XmlNode curPath = ShapeNode.Clone();
				XmlNode newPath = ShapeNode.ParentNode.InsertBefore(curPath, ShapeNode);
				// This reads hatch, which is null for a texture brush; the resulting exception is
				// caught below, so a texture fill returns false after the pattern is already in
				// place.
				if (newPath != null) newPath.Attributes["fill"].Value = String.Format(UF, "{0:CLR}", hatch.BackgroundColor);

				// done
				bRet = true;
			}
			catch(Exception ex)
			{
				LastException = ex;
				bRet = false;
			}

			return bRet;
		}

		/// <summary>
		/// Adds gradient to node
		/// </summary>
		/// <param name="ShapeNode"></param>
		/// <param name="ShapeBrush"></param>
		/// <returns></returns>
		public bool AddGradient(XmlNode ShapeNode, Brush ShapeBrush)
		{
			bool bRet = false;

			try
			{
				XmlNode Node, GradientNode;

				if (ShapeNode == null) return true;
				if (ShapeBrush == null) return true;
				if (ShapeNode.Attributes["fill"] == null) return false;

				string sName;
				Color ColorMin;
				Color ColorMax;

				string P1X	= "0";
				string P1Y	= "1";
				string P2X	= "0";
				string P2Y	= "0";

				// collect passed brush info
				System.Drawing.Color[] colors = null;
				float[] positions = null;

				if (ShapeBrush is System.Drawing.Drawing2D.LinearGradientBrush)
				{
					bool hasInterpolationColors = false;
					// Reading InterpolationColors on a brush that has no preset blend can throw in
					// GDI+, so any failure here means "no blend".
					try {
						hasInterpolationColors = ((System.Drawing.Drawing2D.LinearGradientBrush)ShapeBrush).InterpolationColors != null;
					} catch (Exception) {
						hasInterpolationColors = false;
					}

					Matrix m = (ShapeBrush as System.Drawing.Drawing2D.LinearGradientBrush).Transform;

					// process linear brush
					if (m != null)
					{
						// Assume, most typical IGraphics brush:
						RectangleF rect = (ShapeBrush as System.Drawing.Drawing2D.LinearGradientBrush).Rectangle;

						// Center
						PointF pC = new PointF(rect.X + rect.Width/2, rect.Y + rect.Height/2);
						// Right center
						PointF pP1 = new PointF(rect.X + rect.Width, rect.Y + rect.Height/2);
						// Result start and end points
						PointF pC_ = PointF.Empty, pP1_ = PointF.Empty;
						// Transform
						PointF[] pmix = new PointF[] { pC, pP1 };
						// Angle
						float ang = 0;
						// Radius
						float radius = 0;

						// Transform points
						m.TransformVectors(pmix);

						// Find angle
						Geometry.Geometry2D.Convert.CartesianToPolar(pmix[0], pmix[1], ref ang, ref radius);

						// Normalize angle (0-360)
						ang = ang < 0 ? 360 - Math.Abs(ang) : ang;

						// Normalize angle to 90deg multiplier for future svg
						float scr = ang % 90; // To how much degrees ang should round up
						// Angles within 1 degree of a multiple of 90 snap to it, so nearly
						// axis-aligned gradients come out exactly horizontal or vertical. For
						// example, 91 becomes 90, 179.5 becomes 180, and 45 stays 45.
						float flr = ang - scr; // ang floor, might be used to lower angle
						if (scr != 0)
						{
							if (Math.Abs(scr) <= 1) ang = flr;
							else if (Math.Abs(scr) >= 89) ang = flr + 90;
						}

						// See in what part of circle does pmix[1].X relative to pmix[0].X
						int ang0to360 = (int) Math.Floor(ang / 90);
						// Quadrants 0 and 3 (and 4, reached at exactly 360) start the gradient at
						// the bounding-box origin; quadrants 1 and 2 start it at the opposite
						// corner (1,1), so the unit vector points back into the box.
						switch (ang0to360)
						{
							// start from the origin
							case 0: case 3: case 4:
							pC_ = new PointF(0, 0);
							break;

							// start from the opposite corner
							default:
							pC_ = new PointF(1, 1);
							break;
						}

						// End point at unit distance along the angle
						Geometry.Geometry2D.Convert.PolarToCartesian(pC_, ang, 1f, ref pP1_);

						// Convert to string
						P1X = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:###0.00}", pC_.X);
						P1Y = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:###0.00}", pC_.Y);
						P2X = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:###0.00}", pP1_.X);
						P2Y = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:###0.00}", pP1_.Y);
					}

					// get colors
					if (hasInterpolationColors) {
						ColorMin = (ShapeBrush as System.Drawing.Drawing2D.LinearGradientBrush).InterpolationColors.Colors[0];
						ColorMax = (ShapeBrush as System.Drawing.Drawing2D.LinearGradientBrush).InterpolationColors.Colors[(ShapeBrush as System.Drawing.Drawing2D.LinearGradientBrush).InterpolationColors.Colors.Length - 1];
						colors = (ShapeBrush as System.Drawing.Drawing2D.LinearGradientBrush).InterpolationColors.Colors;
						positions = (ShapeBrush as System.Drawing.Drawing2D.LinearGradientBrush).InterpolationColors.Positions;
					} else {				
						ColorMin = (ShapeBrush as System.Drawing.Drawing2D.LinearGradientBrush).LinearColors[0];
						ColorMax = (ShapeBrush as System.Drawing.Drawing2D.LinearGradientBrush).LinearColors[(ShapeBrush as System.Drawing.Drawing2D.LinearGradientBrush).LinearColors.Length - 1];
						colors = new System.Drawing.Color[] {(ShapeBrush as System.Drawing.Drawing2D.LinearGradientBrush).LinearColors[0], (ShapeBrush as System.Drawing.Drawing2D.LinearGradientBrush).LinearColors[(ShapeBrush as System.Drawing.Drawing2D.LinearGradientBrush).LinearColors.Length - 1]};
						// Without a preset blend, only the two end colors are kept, placed at 5%
						// and 95%.
						positions = new Single[] {.05f, .95f};
					}
				}
				else
					if (ShapeBrush is System.Drawing.Drawing2D.PathGradientBrush)
				{
					ColorMax = (ShapeBrush as System.Drawing.Drawing2D.PathGradientBrush).CenterColor;
					// A path gradient keeps only the center color and the first surround color;
					// any other surround colors are dropped.
					ColorMin = (ShapeBrush as System.Drawing.Drawing2D.PathGradientBrush).SurroundColors[0];
				}
				else
					// not supported brush
					return true;

				// new gradient node
				GradientNode = m_InnerDefs.InsertAfter(m_InnerDoc.CreateNode(XmlNodeType.Element,
					(ShapeBrush is System.Drawing.Drawing2D.LinearGradientBrush) ? "linearGradient" : "radialGradient", m_NsDefault), m_InnerDefs.LastChild);

				// The gradient element is created before its id is known, so a failure at this
				// point leaves no orphan reference on the shape.
				if (GradientNode == null) return false;

				// set gradient props
				sName = String.Format("{1}Gradient{0}", iGradientCount, prefix);

				GradientNode.Attributes.Append(m_InnerDoc.CreateAttribute("id"));
				GradientNode.Attributes["id"].Value = sName;

				iGradientCount++;

				// add stop nodes
				if (colors != null && positions != null) {
					for(int i = 0; i < colors.Length; i++)
					{
						Node = GradientNode.InsertAfter(m_InnerDoc.CreateNode(XmlNodeType.Element, "stop", m_NsDefault), GradientNode.LastChild);
						if (Node == null) return false;

						Node.Attributes.Append(m_InnerDoc.CreateAttribute("offset"));
						// Positions are truncated, not rounded. For example, 0.338 gives "33%".
						Node.Attributes["offset"].Value = String.Format("{0}%", (long) (positions[i]*100));

						Node.Attributes.Append(m_InnerDoc.CreateAttribute("stop-color"));
						Node.Attributes["stop-color"].Value = String.Format(UF, "{0:CLR}", colors[i]);

						Node.Attributes.Append(m_InnerDoc.CreateAttribute("stop-opacity"));
						Node.Attributes["stop-opacity"].Value = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", (float)colors[i].A/255);
					}
				} else {
					Node = GradientNode.InsertAfter(m_InnerDoc.CreateNode(XmlNodeType.Element, "stop", m_NsDefault), GradientNode.LastChild);
					if (Node == null) return false;

					Node.Attributes.Append(m_InnerDoc.CreateAttribute("offset"));
					Node.Attributes["offset"].Value = "5%";

					Node.Attributes.Append(m_InnerDoc.CreateAttribute("stop-color"));
					Node.Attributes["stop-color"].Value = String.Format(UF, "{0:CLR}", ColorMax);

					Node = GradientNode.InsertAfter(m_InnerDoc.CreateNode(XmlNodeType.Element, "stop", m_NsDefault), GradientNode.LastChild);
					if (Node == null) return false;

					Node.Attributes.Append(m_InnerDoc.CreateAttribute("offset"));
					Node.Attributes["offset"].Value = "95%";

					Node.Attributes.Append(m_InnerDoc.CreateAttribute("stop-color"));
					Node.Attributes["stop-color"].Value = String.Format(UF, "{0:CLR}", ColorMin);
				}

				// set linear gradient specific properties
				if (ShapeBrush is System.Drawing.Drawing2D.LinearGradientBrush)
				{
					GradientNode.Attributes.Append(m_InnerDoc.CreateAttribute("x1"));
					GradientNode.Attributes["x1"].Value = P1X;

					GradientNode.Attributes.Append(m_InnerDoc.CreateAttribute("y1"));
					GradientNode.Attributes["y1"].Value = P1Y;

					GradientNode.Attributes.Append(m_InnerDoc.CreateAttribute("x2"));
					GradientNode.Attributes["x2"].Value = P2X;

					GradientNode.Attributes.Append(m_InnerDoc.CreateAttribute("y2"));
					GradientNode.Attributes["y2"].Value = P2Y;
				}

				// set radial gradient specific properties
				System.Drawing.Drawing2D.PathGradientBrush RadialBrush = ShapeBrush as System.Drawing.Drawing2D.PathGradientBrush;
				if (RadialBrush != null)
				{
					// The radial focus is taken from FocusScales as a percentage. For example, 0.5
					// gives fx="50%".
					float fVal = Convert.ToSingle(100 * RadialBrush.FocusScales.X);
					GradientNode.Attributes.Append(m_InnerDoc.CreateAttribute("fx"));
					GradientNode.Attributes["fx"].Value = fVal.ToString(System.Globalization.CultureInfo.InvariantCulture) + "%";

					fVal = Convert.ToSingle(100 * RadialBrush.FocusScales.Y);

					GradientNode.Attributes.Append(m_InnerDoc.CreateAttribute("fy"));
					GradientNode.Attributes["fy"].Value = fVal.ToString(System.Globalization.CultureInfo.InvariantCulture) + "%";
				}

				// append gradient attribute to shape
				ShapeNode.Attributes["fill"].Value = String.Format("url(#{0})", sName);

				// done
				bRet = true;
			}
			catch(Exception ex)
			{
				// Errors are only traced here, not stored in LastException, unlike the other Add
				// methods.
				System.Diagnostics.Trace.WriteLine(String.Format("{0} error {1}\n", "SvgManager.AddGradient", ex.Message));
				bRet = false;	// not exception
			}
			return bRet;
		}

		/// <summary>
		/// Adds transform attribute to passed node from passed matrix
		/// </summary>
		/// <param name="ShapeNode"></param>
		/// <param name="mtx"></param>
		/// <returns></returns>
		public bool AddTransform(XmlNode ShapeNode, Matrix mtx)
		{
			bool bRet = false;

			try
			{
				if (ShapeNode == null) return true;
				if (mtx == null) return true;
				// An identity transform is skipped so unrotated shapes carry no transform
				// attribute.
				if (mtx.IsIdentity) return true;

				if (ShapeNode.Attributes["transform"] == null) ShapeNode.Attributes.Append(m_InnerDoc.CreateAttribute("transform"));

				string sAttr;

				System.Globalization.NumberFormatInfo nfi = new System.Globalization.NumberFormatInfo();
				nfi.NumberDecimalSeparator = ".";
				nfi.NumberDecimalDigits = 6;

				// Elements 0 to 3 are unitless scale and rotation factors written with 6 decimals;
				// elements 4 and 5 are translations, so they go through the unit formatter like
				// coordinates.
				sAttr = String.Format(nfi, "matrix({0:F} {1:F} {2:F} {3:F} {4} {5})", 
								   mtx.Elements[0], mtx.Elements[1], mtx.Elements[2], 
								   mtx.Elements[3], String.Format(UF, "{0:U}", mtx.Elements[4]), String.Format(UF, "{0:U}", mtx.Elements[5]));
				ShapeNode.Attributes["transform"].Value = sAttr;

				bRet = true;
			}
			catch(Exception ex)
			{
				bRet = false;
				LastException = ex;
			}

			return bRet;
		}

		/// <summary>
		/// Appends text node to root - must pass orientation matrix
		/// </summary>
		/// <param name="TextFont"></param>
		/// <param name="TextBrush"></param>
		/// <param name="Text"></param>
		/// <param name="TextFormat"></param>
		/// <param name="TextRect"></param>
		/// <returns></returns>
		public XmlNode AddText(Font TextFont, Brush TextBrush, string Text, StringFormat TextFormat, RectangleF TextRect, bool SupressRotation)
		{
			try
			{
				if (Text == "") return null;
				if (TextBrush == null) throw new System.NullReferenceException("Null brush reference is passed");
				if (TextFont == null) throw new System.NullReferenceException("Null text reference is passed");

				// since we have aux matrix, offset by matrix offset
				if (NonZeroCS) 
					TextRect.Offset(auxilaryMatrix.OffsetX, auxilaryMatrix.OffsetY);

				// Check hyperlink
				m_InnerNode = WrapByHyperlink(m_InnerRoot, "text");

				if (m_InnerNode == null) throw new System.Exception("Can't create new svg 'text' node");

				// update node props
				m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("x"));
				m_InnerNode.Attributes["x"].Value = String.Format(UF, "{0:U}", TextRect.X);
				m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("y"));
				m_InnerNode.Attributes["y"].Value = String.Format(UF, "{0:U}", TextRect.Y);
				m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("dx"));
				m_InnerNode.Attributes["dx"].Value = String.Format(UF, "{0:U}", 0);
				m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("dy"));
				m_InnerNode.Attributes["dy"].Value = String.Format(UF, "{0:U}", 0);

				m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("font-family"));
				m_InnerNode.Attributes["font-family"].Value = TextFont.FontFamily.Name;
				m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("font-size"));
				// The font size is converted to points and divided by the formatter's font scale,
				// so it follows the same page-unit scaling as coordinates.
				m_InnerNode.Attributes["font-size"].Value = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}pt", UnitFormatter.Unit2Unit(TextFont.Size, TextFont.Unit, GraphicsUnit.Point, PageUnit) / UF.FontScale);

				m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("fill"));
				m_InnerNode.Attributes["fill"].Value = String.Format(UF, "{0:BCLR}", TextBrush);
				m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("style"));
				m_InnerNode.Attributes["style"].Value = String.Format(UF, "{0:ALG}", TextFormat.Alignment);

				if(TextFont.Bold)
				{
					m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("font-weight"));
					m_InnerNode.Attributes["font-weight"].Value = "bold";
				}

				if(TextFont.Italic)
				{
					m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("font-style"));
					m_InnerNode.Attributes["font-style"].Value = "italic";
				}

				if (TextFont.Underline)
				{
					m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("text-decoration"));
					m_InnerNode.Attributes["text-decoration"].Value = "underline";
				}

				m_InnerNode.InnerText = Text;

				// Callers that already rotate their text box pass true so the world transform is
				// not applied twice.
				if (!SupressRotation) AddTransform(m_InnerNode, this.Transform);
			}
			catch(Exception ex)
			{
				m_InnerNode = null;
				LastException = ex;
			}
			return m_InnerNode;
		}

		/// <summary>
		/// Adds new ellipse
		/// </summary>
		/// <param name="rect"></param>
		/// <param name="brush"></param>
		/// <returns></returns>
		public XmlNode AddEllipse(RectangleF rect, Brush brush)
		{
			return AddEllipse(rect.X, rect.Y, rect.Width, rect.Height, null, brush);
		}

		/// <summary>
		/// Adds new ellipse
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="w"></param>
		/// <param name="h"></param>
		/// <param name="brush"></param>
		/// <returns></returns>
		public XmlNode AddEllipse(float x, float y, float w, float h, Brush brush)
		{
			return AddEllipse(x, y, w, h, null, brush);
		}

		/// <summary>
		/// Adds new ellipse
		/// </summary>
		/// <param name="rect"></param>
		/// <param name="pen"></param>
		/// <returns></returns>
		public XmlNode AddEllipse(RectangleF rect, Pen pen)
		{
			return AddEllipse(rect.X, rect.Y, rect.Width, rect.Height, pen, null);
		}

		/// <summary>
		/// Adds new ellipse
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="w"></param>
		/// <param name="h"></param>
		/// <param name="pen"></param>
		/// <returns></returns>
		public XmlNode AddEllipse(float x, float y, float w, float h, Pen pen)
		{
			return AddEllipse(x, y, w, h, pen, null);
		}

		/// <summary>
		/// Adds new ellipse
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="w"></param>
		/// <param name="h"></param>
		/// <param name="brush"></param>
		/// <param name="pen"></param>
		/// <returns></returns>
		public XmlNode AddEllipse(float x, float y, float w, float h, Pen pen, Brush brush)
		{
			try
			{
				// No node is created when initialisation failed.
				if (Valid == false) return null;
				if ((pen == null) && (brush == null)) throw new System.NullReferenceException("Both 'brush' and 'pen' reference are null");

				// append node to root
				m_InnerNode = m_InnerRoot.InsertAfter(m_InnerDoc.CreateNode(XmlNodeType.Element, "ellipse", m_NsDefault), m_InnerRoot.LastChild);

				if (m_InnerNode != null)
				{
					m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("cx"));
					m_InnerNode.Attributes["cx"].Value = String.Format(UF, "{0:U}", x + w/2.0F);
					m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("cy"));
					m_InnerNode.Attributes["cy"].Value = String.Format(UF, "{0:U}", y + h/2.0F);
					m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("rx"));
					m_InnerNode.Attributes["rx"].Value = String.Format(UF, "{0:U}", w/2.0F);
					m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("ry"));
					m_InnerNode.Attributes["ry"].Value = String.Format(UF, "{0:U}", h/2.0F);

					m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("stroke-width"));
					m_InnerNode.Attributes["stroke-width"].Value = (pen == null) ? "0" : String.Format(UF, "{0:PWDT}", pen);
					m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("stroke"));
					m_InnerNode.Attributes["stroke"].Value = (pen == null) ? "none" : String.Format(UF, "{0:PCLR}", pen);
					m_InnerNode.Attributes.Append(m_InnerDoc.CreateAttribute("fill"));
					m_InnerNode.Attributes["fill"].Value = (brush == null) ? "none" : String.Format(UF, "{0:BCLR}", brush);

					// The transform is added before the fills; AddPattern clones this node, so the
					// background copy inherits the same transform.
					AddTransform(m_InnerNode, this.Transform);

					// AddAlphaLayer
					if (brush != null) {
						AddGradient(m_InnerNode, brush);
						AddPattern(m_InnerNode, brush);
						AddAplha(m_InnerNode, brush);
					}
				}
			}
			catch(Exception ex)
			{
				LastException = ex;
			}
			return m_InnerNode;
		}

		/// <summary>
		/// Adds dull pie by int flags
		/// </summary>
		/// <param name="rect"></param>
		/// <param name="start"></param>
		/// <param name="sweep"></param>
		/// <param name="brush"></param>
		/// <returns></returns>
		public XmlNode AddPie(Rectangle rect, float start, float sweep, Brush brush)
		{
			return AddPie(rect, start, sweep, null, brush);
		}

		/// <summary>
		/// Adds dull pie by int flags
		/// </summary>
		/// <param name="rect"></param>
		/// <param name="start"></param>
		/// <param name="sweep"></param>
		/// <param name="pen"></param>
		/// <returns></returns>
		public XmlNode AddPie(Rectangle rect, float start, float sweep, Pen pen)
		{
			return AddPie(rect, start, sweep, pen, null);
		}

		/// <summary>
		/// Adds dull pie by int flags
		/// </summary>
		/// <param name="rect"></param>
		/// <param name="start"></param>
		/// <param name="sweep"></param>
		/// <param name="pen"></param>
		/// <param name="brush"></param>
		/// <returns></returns>
		public XmlNode AddPie(Rectangle rect, float start, float sweep, Pen pen, Brush brush)
		{
			return AddPie((float) rect.X, (float) rect.Y, (float) rect.Width, (float) rect.Height, start, sweep, pen, brush);
		}

		/// <summary>
		/// Adds dull pie by int flags
		/// </summary>
		/// <param name="rect"></param>
		/// <param name="start"></param>
		/// <param name="sweep"></param>
		/// <param name="brush"></param>
		/// <returns></returns>
		public XmlNode AddPie(RectangleF rect, float start, float sweep, Brush brush)
		{
			return AddPie(rect, start, sweep, null, brush);
		}

		/// <summary>
		/// Adds dull pie by int flags
		/// </summary>
		/// <param name="rect"></param>
		/// <param name="start"></param>
		/// <param name="sweep"></param>
		/// <param name="pen"></param>
		/// <returns></returns>
		public XmlNode AddPie(RectangleF rect, float start, float sweep, Pen pen)
		{
			return AddPie(rect, start, sweep, pen, null);
		}

		/// <summary>
		/// Adds dull pie by int flags
		/// </summary>
		/// <param name="rect"></param>
		/// <param name="start"></param>
		/// <param name="sweep"></param>
		/// <param name="pen"></param>
		/// <param name="brush"></param>
		/// <returns></returns>
		public XmlNode AddPie(RectangleF rect, float start, float sweep, Pen pen, Brush brush)
		{
			return AddPie(rect.X, rect.Y, rect.Width, rect.Height, start, sweep, pen, brush);
		}

		/// <summary>
		/// Adds dull pie by int flags
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="w"></param>
		/// <param name="h"></param>
		/// <param name="start"></param>
		/// <param name="sweep"></param>
		/// <param name="brush"></param>
		/// <returns></returns>
		public XmlNode AddPie(float x, float y, float w, float h, float start, float sweep, Brush brush)
		{
			return AddPie(x, y, w, h, start, sweep, null, brush);
		}

		/// <summary>
		/// Adds dull pie by int flags
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="w"></param>
		/// <param name="h"></param>
		/// <param name="start"></param>
		/// <param name="sweep"></param>
		/// <param name="pen"></param>
		/// <returns></returns>
		public XmlNode AddPie(float x, float y, float w, float h, float start, float sweep, Pen pen)
		{
			return AddPie(x, y, w, h, start, sweep, pen, null);
		}

		/// <summary>
		/// Adds dull pie by int flags
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="w"></param>
		/// <param name="h"></param>
		/// <param name="start"></param>
		/// <param name="sweep"></param>
		/// <param name="pen"></param>
		/// <param name="brush"></param>
		/// <returns></returns>
		public XmlNode AddPie(float x, float y, float w, float h, float start, float sweep, Pen pen, Brush brush)
		{
			string pathData;

			System.Drawing.Drawing2D.GraphicsPath p = new System.Drawing.Drawing2D.GraphicsPath();
			p.AddPie(x, y, w, h, start, sweep);
			// The pie is flattened into straight segments before the world transform and auxiliary
			// matrix are applied, so the output polygon is already in document coordinates.
			p.Flatten();
			p.Transform(this.Transform);

			// since we have aux matrix, transform path directly
			if (NonZeroCS)
				p.Transform(this.auxilaryMatrix);

			// create polyline string
			pathData = Polygon2String(p.PathPoints);

			// close polyline
			pathData += "z";

			// append to svg
			LastNode = AddPath(pathData, brush, pen);
			return LastNode;
		}

		/// <summary>
		/// Appends arc to root
		/// </summary>
		/// <param name="rect"></param>
		/// <param name="start"></param>
		/// <param name="sweep"></param>
		/// <param name="pen"></param>
		/// <returns></returns>
		public XmlNode AddArc(RectangleF rect, float start, float sweep, Pen pen)
		{
			return AddArc(rect.X, rect.Y, rect.Width, rect.Height, start, sweep, pen);
		}

		/// <summary>
		/// Appends arc to root
		/// </summary>
		/// <param name="rect"></param>
		/// <param name="start"></param>
		/// <param name="sweep"></param>
		/// <param name="pen"></param>
		/// <returns></returns>
		public XmlNode AddArc(Rectangle rect, float start, float sweep, Pen pen)
		{
			return AddArc(rect.X, rect.Y, rect.Width, rect.Height, start, sweep, pen);
		}

		/// <summary>
		/// Appends arc to root
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="w"></param>
		/// <param name="h"></param>
		/// <param name="start"></param>
		/// <param name="sweep"></param>
		/// <param name="pen"></param>
		/// <returns></returns>
		public XmlNode AddArc(float x, float y, float w, float h, float start, float sweep, Pen pen)
		{
			string pathData;

			System.Drawing.Drawing2D.GraphicsPath p = new System.Drawing.Drawing2D.GraphicsPath();
			p.AddArc(x, y, w, h, start, sweep);
			p.Flatten();
			p.Transform(this.Transform);

			// since we have aux matrix, transform path directly
			if (NonZeroCS)
				p.Transform(this.auxilaryMatrix);

			// create polyline string
			pathData = Polygon2String(p.PathPoints);

			// append to svg
			LastNode = AddPath(pathData, null, pen);
			return LastNode;
		}

		/// <summary>
		/// Appends image to root
		/// </summary>
		/// <param name="image"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public XmlNode AddImage(Image image, float x, float y)
		{
			if (image == null) return null;
			return AddImage(image, x, y, image.Width, image.Height);
		}

		/// <summary>
		/// Appends image to root
		/// </summary>
		/// <param name="image"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <returns></returns>
		public XmlNode AddImage(Image image, float x, float y, float width, float height)
		{
			try
			{
				RectangleF r = new RectangleF(x, y, width, height);
				ImageAlign ia = ImageAlign.Stretch;

				// if has clip and intersection should be resized
				if (!Clip.IsInfinite(graphics))
				{
					// Now bounds will be method of exclude or intersect
					r.Intersect(this.ClipBounds);
					ia = ImageAlign.Stretch;
				}

				// since we have aux matrix, offset by matrix offset
				if (NonZeroCS)
					r.Offset(auxilaryMatrix.OffsetX, auxilaryMatrix.OffsetY);

				LastNode = AddRect(String.Format(UF, "{0:U}", x), String.Format(UF, "{0:U}", y), String.Format(UF, "{0:U}", width), 
					String.Format(UF, "{0:U}", height), String.Format(UF, "{0:U}", 1), 
					Color.Transparent, Color.Transparent, "0", "0", image, ia, r);

				// The world transform is applied as an SVG attribute rather than baked into
				// coordinates.
				AddTransform(LastNode, this.Transform);
			}
			catch(Exception ex)
			{
				this.LastException = ex;
			}
			return LastNode;
		}

		/// <summary>
		/// Append polygon node with brush fill to root
		/// </summary>
		/// <param name="points"></param>
		/// <param name="brush"></param>
		/// <returns></returns>
		public XmlNode AddPolygon(System.Drawing.Point[] points, Brush brush)
		{
			return AddPolygon(points, null, brush);
		}

		/// <summary>
		/// Append polygon node with pen fill to root
		/// </summary>
		/// <param name="points"></param>
		/// <param name="pen"></param>
		/// <returns></returns>
		public XmlNode AddPolygon(System.Drawing.Point[] points, Pen pen)
		{
			return AddPolygon(points, pen, null);
		}

		/// <summary>
		/// Append polygon node with pen and brush fill to root
		/// </summary>
		/// <param name="points"></param>
		/// <param name="pen"></param>
		/// <param name="brush"></param>
		/// <returns></returns>
		public XmlNode AddPolygon(System.Drawing.Point[] points, Pen pen, Brush brush)
		{
			// convert points to pointfs and call the next function
			return AddPolygon(UnitFormatter.PtFFromPt(points), pen, brush);
		}

		/// <summary>
		/// Append polygon node with brush fill to root
		/// </summary>
		/// <param name="points"></param>
		/// <param name="brush"></param>
		/// <returns></returns>
		public XmlNode AddPolygon(System.Drawing.PointF[] points, Brush brush)
		{
			return AddPolygon(points, brush, null);
		}

		/// <summary>
		/// Append polygon node with brush fill and path to root
		/// </summary>
		/// <param name="points"></param>
		/// <param name="brush"></param>
		/// <returns></returns>
		public XmlNode AddPolygon(System.Drawing.PointF[] points, Brush brush, GraphicsPath path)
		{
			return AddPolygon(points, null, brush, path);
		}

		/// <summary>
		/// Append polygon node with pen fill to root
		/// </summary>
		/// <param name="points"></param>
		/// <param name="pen"></param>
		/// <returns></returns>
		public XmlNode AddPolygon(System.Drawing.PointF[] points, Pen pen)
		{
			return AddPolygon(points, pen, null);
		}

		/// <summary>
		/// Append polygon node with pen and brush fill to root
		/// </summary>
		/// <param name="points"></param>
		/// <param name="pen"></param>
		/// <param name="brush"></param>
		/// <returns></returns>
		public XmlNode AddPolygon(System.Drawing.PointF[] points, Pen pen, Brush brush)
		{
			return AddPolygon(points, pen, brush, null);
		}

		/// <summary>
		/// Append polygon node with pen and brush fill to root
		/// </summary>
		/// <param name="points"></param>
		/// <param name="pen"></param>
		/// <param name="brush"></param>
		/// <returns></returns>
		public XmlNode AddPolygon(System.Drawing.PointF[] points, Pen pen, Brush brush, GraphicsPath path)
		{
			try
			{
				// since we have aux matrix, transform points directly
				if (NonZeroCS)
				{
					points = (PointF[]) points.Clone();
					auxilaryMatrix.TransformPoints(points);
				}

				// create polyline string
				string pathData = Polygon2String(points);

				// close polyline
				pathData += " z";

				// append to svg
				LastNode = AddPath(pathData, brush, pen, path);
			}
			catch(Exception ex)
			{
				this.LastException = ex;
			}
			return LastNode;
		}

		/// <summary>
		/// Adds new polygon to root
		/// </summary>
		/// <remarks>No checks applied</remarks>
		/// <param name="points"></param>
		/// <param name="pen"></param>
		/// <returns></returns>
		public XmlNode AddPolygonDirectly(System.Drawing.PointF[] points, Pen pen)
		{
			try
			{
				// create polyline string
				string pathData = Polygon2String(points);

				// close polyline
				pathData += " z";

				// append to svg
				LastNode = AddPath(pathData, null, pen);
			}
			catch(Exception ex)
			{
				this.LastException = ex;
			}
			return LastNode;
		}

		/// <summary>
		/// Adds new polygon to root
		/// </summary>
		/// <remarks>No checks applied</remarks>
		/// <param name="points"></param>
		/// <param name="pen"></param>
		/// <returns></returns>
		public XmlNode AddPolygonDirectly(System.Drawing.Point[] points, Pen pen)
		{
			return AddPolygonDirectly(UnitFormatter.PtFFromPt(points), pen);
		}

		/// <summary>
		/// Save internal image to file (jpeg)
		/// </summary>
		/// <returns></returns>
		public bool SaveInnerImage()
		{
			return SaveInnerImage("");
		}

		/// <summary>
		/// Save internal image to file (jpeg)
		/// </summary>
		/// <returns></returns>
		public bool SaveInnerImage(string filePath)
		{
			bool bRet = false;

			try
			{
				// This reports success whenever an inner image exists; nothing is written to disk.
				if (m_InnerImage != null)
				{
					bRet = true;
				}
			}
			catch(Exception ex)
			{
				m_LastException = ex;
				bRet = false;
			}
			return bRet;
		}

		/// <summary>
		/// Save internal SVG document to file
		/// </summary>
		/// <returns></returns>
		public bool SaveInnerSvg()
		{
			return SaveInnerSvg("");
		}

		/// <summary>
		/// Save internal SVG document to file
		/// </summary>
		/// <returns></returns>
		public bool SaveInnerSvg(string filePath)
		{
			bool bRet = false;

			try
			{
				string sPath = (filePath == "") ? this.SvgPath : filePath;

				// With no path, nothing is saved and false is returned; the DOM stays available
				// through XmlDocument and SvgBody.
				if (!String.IsNullOrEmpty(sPath))
				{
					// save file
					this.m_InnerDoc.Save(sPath);

					// zip
					if (GZipOutput)
						SvgHelper.GZipFile(sPath, sPath.Replace(".svg", ".svgz"));

					bRet = true;
				}
			}
			catch(Exception ex)
			{
				m_LastException = ex;
				bRet = false;
			}
			return bRet;
		}

		/// <summary>
		/// Inserts text by carret
		/// </summary>
		/// <param name="text"></param>
		/// <param name="font"></param>
		/// <param name="brush"></param>
		/// <param name="textFormat"></param>
		/// <param name="rect"></param>
		/// <param name="fromPoint">In case Content was extended, then point will pass, otherwise will pass RectangleF</param>
		/// <returns></returns>
		public void AddWrappedText(string text, Font font, Brush brush, StringFormat textFormat, RectangleF rect, bool fromPoint)
		{
			// do nothing on empty strings
			if (text == "") return;

			// in case we have to wrap lines, but text is oriented, rotate it, and restore orientation
			if (textFormat.FormatFlags == StringFormatFlags.DirectionVertical)
			{
				// Vertical text is laid out in a rotated box. A centered box that is wider than
				// tall is only shifted left by half its width; any other box has width and height
				// swapped and is anchored on its vertical middle.
				if (textFormat.Alignment == StringAlignment.Center && rect.Width >= rect.Height)
				{
					rect = new RectangleF(rect.Left - rect.Width/2, rect.Top, rect.Width, rect.Height);
				}
				else
				{
					rect = new RectangleF(rect.Left - rect.Width, rect.Top + rect.Height/2, rect.Height, rect.Width);
				}

				// Alignment was already folded into the box, so the caller's format is changed
				// here to Near. This alters the StringFormat object the caller passed in.
				textFormat.Alignment = StringAlignment.Near;
			}

			// total height
			float fTotalHeight = MeasureString(text, font, (int) rect.Width, textFormat).Height;

			//svg:text props
			string sStr = text;
			RectangleF fText = rect;

			// leading within string
			float fSuckedLeading = 2.8346457f; // = 72/25.4
			// 2.8346457 is the number of points per millimetre (72 / 25.4). A quarter of it is
			// used below as a small left inset.
			int iStep = 0;

			// Each pass emits one line; leading whitespace is trimmed so a wrapped line does not
			// start with a space.
			for(; sStr.Length > 0; sStr = sStr.TrimStart(null))
			{
				// reset helper
				int idxLastStop = -1;
				SizeF szLastOut = SizeF.Empty;
				int idxow = 0;

				// inner positioning size
				SizeF sb = SizeF.Empty;

				for(int i = 0; i < sStr.Length; i++)
				{
					// current char
					char chr = sStr[i];

					// line break
					if (chr == '\n' || chr == '\r')
					{
						// A CR or LF ends the current line; the trim at the top of the loop then
						// drops it.
						break;
					}

					// measure current string, use infinite width, because idx is too intelligent to produce correct results
					SizeF szOut = MeasureString(sStr.Substring(0, i + 1), font, Int32.MaxValue, textFormat);				

					// breakable encountered
					if (char.IsWhiteSpace(chr))
					{
						szLastOut = szOut;
						idxLastStop = i;
					}

					// overrun detected
					if ((szOut.Width > rect.Width) && (idxow > (0)))
					{
						// do not write words we could have being writen
						if (idxLastStop > -1)
						{
							// Breaks fall back to the last whitespace, so words are not split. A
							// single word wider than the box is cut at the character that
							// overflows.
							sb = szLastOut;
							idxow = idxLastStop + 1;
						}

						break;
					}

					// set last string
					sb = szOut;
					idxow = i + 1;
				}//for

				// here we must apply x offset
				float fx = fSuckedLeading/4.0f;
				float fy = (0f);

				switch(textFormat.Alignment)
				{
					case StringAlignment.Center:
					{
						fx += (fText.Width/2.0f - sb.Width/2.0f);
						break;
					}
					case StringAlignment.Far:
					{
						fx += (fText.Width - sb.Width);
						break;
					}
				}

				if (fTotalHeight < rect.Height)
				{
					switch(textFormat.LineAlignment)
					{
						case StringAlignment.Center:
						{
							fy = (rect.Height / 2.0f) - (fTotalHeight / 2.0f);
							break;
						}
						case StringAlignment.Far:
						{
							fy = (rect.Height) - (fTotalHeight);
							break;
						}
					}
				}

				// only if writen a char do whatever
				if (idxow > (0))
				{
					// set string
					string s = sStr.Substring(0, idxow);

					// get em size
					float em = (float)UnitFormatter.Unit2Unit(font.Size, font.Unit, PageUnit, PageUnit) / PageScale;

					// advance steps
					iStep++;
			
					// create temporary box
					RectangleF fTextBox = RectangleF.FromLTRB(fText.X + fx, fText.Y + fy + em*iStep, fText.X + fx + sb.Width, rect.Y + fy + em*(iStep + 1));

					StringFormat tempFormat = new StringFormat(textFormat);
					tempFormat.Alignment = StringAlignment.Near;

					// create new node
					XmlNode Node = AddText(font, brush, s, tempFormat, fTextBox, !fromPoint);

					// With a layout rectangle, the transform is added here because AddText was
					// told to skip it.
					if (!fromPoint)
						AddTransform(Node, this.Transform);
				}
				
				// Stop once the next line would fall below the layout box.
				if ((fText.Y + fy + (float)UnitFormatter.Unit2Unit(font.Size, font.Unit, PageUnit, PageUnit) / PageScale * (iStep + 1)) > (rect.Bottom))
				{
					return;
				}

				//strip string
				sStr = sStr.Substring(idxow);
			}
		}

		/// <summary>
		/// Normalizes angle
		/// </summary>
		/// <param name="Angle"></param>
		/// <returns></returns>
		public static float NormalizeAngle(float Angle)
		{
			// The remainder keeps the sign of the input, and values over 180 are folded back. For
			// example, 270 gives 90, while -90 stays -90.
			float fRet = Angle % 360;

			if (fRet > 180) fRet = 360 - fRet;

			return fRet;
		}

		/// <summary>
		/// Inner Svg document
		/// </summary>
		public XmlDocument XmlDocument
		{
			get
			{
				return m_InnerDoc;
			}
		}

		/// <summary>
		/// Determines whether auxiliary matrix is set
		/// </summary>
		public bool NonZeroCS
		{
			get
			{
				return auxilaryMatrix != null;
			}
		}

		internal Graphics graphics {
			get {
				return gdiGraphics.Graphics;
			}
		}

		/// <summary>
		/// Whether to flatten paths when filling and drawing (default - true)
		/// </summary>
		/// <seealso cref="FlattenQuality"/>
		public bool FlattenPaths
		{
			get { return SvgHelper.FlattenPaths; }
			set { SvgHelper.FlattenPaths = value; }
		}

		/// <summary>
		/// Flatten quality of paths (default - 0.5f)
		/// </summary>
		/// <seealso cref="FlattenPaths"/>
		public float FlattenQuality {
			get { return SvgHelper.FlattenQuality; }
			set { SvgHelper.FlattenQuality = value; }
		}

		public GraphicsUnit PageUnit {
			get { return m_MeasureUnit; }
			// The GDI surface gets the same unit, so text measured through it matches the SVG
			// coordinates.
			set { m_MeasureUnit = gdiGraphics.PageUnit = value; }
		}

		/// <summary>
		/// Scale factor for svg units in comparison with document units
		/// </summary>
		/// <remarks>PageScale = 2.0f; will generate svg with viewPort property = 1.416667*2 when setting PageUnit to Inch</remarks>
		/// <remarks>Defaults to 1.0f</remarks>
		public float PageScale {
			get { return gdiGraphics.PageScale; }
			set { gdiGraphics.PageScale = value; }
		}

		/// <summary>
		/// Overrides specified svg document dimensions - good way to change image dependent svg after control is drawn
		/// </summary>
		public float GlobalScale {
			get { return globalScale; }
			set { globalScale = value; }
		}

		public float DpiX {
			get { return gdiGraphics.DpiX; }
		}

		public float DpiY {
			get { return gdiGraphics.DpiY; }
		}

		public Region Clip {
			get { return gdiGraphics.Clip; }
			set { gdiGraphics.Clip = value; }
		}

		public RectangleF ClipBounds {
			get { return gdiGraphics.ClipBounds; }
		}

		public bool IsClipEmpty {
			get { return gdiGraphics.IsClipEmpty; }
		}

		public RectangleF VisibleClipBounds {
			get { return gdiGraphics.VisibleClipBounds; }
		}

		public bool IsVisibleClipEmpty {
			get { return gdiGraphics.IsVisibleClipEmpty; }
		}

		/// <summary>
		/// Calls GDI+ IGraphics
		/// </summary>
		/// <remarks>True by default</remarks>
		public bool UseDefault
		{
			get
			{
				return m_UseDefault;
			}
	
			set
			{
				m_UseDefault = value;
			}
		}

		/// <summary>
		/// Default dimensions of control
		/// </summary>
		public SizeF Dimensions
		{
			get
			{
				return szDim;
			}

			set
			{
				// The root attributes exist only after a successful init; otherwise the new size
				// is ignored. This path does not apply GlobalScale, unlike InitInternals.
				if (Valid)
				{
					// in this version rectangle is defined as top-left (0, 0) (width, height)
					m_InnerRoot.Attributes["width"].Value = String.Format(UF, "{0:U}", value.Width);
					m_InnerRoot.Attributes["height"].Value = String.Format(UF, "{0:U}", value.Height);

					szDim = value;
				}
			}
		}

		/// <summary>
		/// Last create svg node tracker
		/// </summary>
		public XmlNode LastNode
		{
			get
			{
				return m_LastNode;
			}
	
			set
			{
				m_LastNode = value;
			}
		}

		/// <summary>
		/// Determines whether manager was correctly inited
		/// </summary>
		public bool Valid
		{
			get
			{
				return (this.m_InnerDoc != null) ? true : false;
			}
		}

		/// <summary>
		/// Reports Svg file path
		/// </summary>
		public string SvgPath
		{
			get
			{
				return m_SvgPath;
			}

			set
			{
				m_SvgPath = value;
	
				// Every ".svg" in the path is replaced, folders included.
				m_JpgPath = m_SvgPath.Replace(".svg", ".jpg");
			}
		}

		/// <summary>
		/// Reports Jpg file path
		/// </summary>
		public string JpgPath
		{
			get
			{
				m_JpgPath = m_SvgPath.Replace(".svg", ".jpg");
				return m_JpgPath;
			}
		}

		/// <summary>
		/// Reports current Svg file body
		/// </summary>
		public string SvgBody
		{
			get
			{
				return (Valid) ? m_InnerDoc.InnerXml : "";
			}
		}

		/// <summary>
		/// Exception result tracker
		/// </summary>
		public System.Exception LastException
		{
			get
			{
				return m_LastException;
			}
	
			set
			{
				m_LastException = value;
			}
		}

		/// <summary>
		/// Measure unit tracker
		/// </summary>
		public System.Drawing.GraphicsUnit MeasureUnit
		{
			get
			{
				return m_MeasureUnit;
			}
		}

		#endregion

		#region IGraphics members

		public float GetFontHeight(Font font) {
			return gdiGraphics.GetFontHeight(font);
		}

		/// <summary>
		/// Retrieves the handle to the device context for the graphics object.
		/// </summary>
		/// <returns>A handle to the device context for the graphics object.</returns>
		public IntPtr GetHdc() {
			return gdiGraphics.GetHdc();
		}

		/// <summary>
		/// Releases a device context handle obtained by previous call to the GetHdc method of this graphics object.
		/// </summary>
		public void ReleaseHdc() {
			graphics.ReleaseHdc();
		}

		/// <summary>
		/// Releases a Windows device context (HDC) obtained previously by using the GetHdc method.
		/// </summary>
		/// <param name="hdc">Handle to a Windows device context (HDC)</param>
		public void ReleaseHdc(IntPtr hdc) {
			gdiGraphics.ReleaseHdc(hdc);
		}

		/// <summary>
		/// Releases a Windows device context (HDC) obtained previously by using the GetHdc method.
		/// </summary>
		/// <param name="hdc">Handle to a Windows device context (HDC)</param>
		public void ReleaseHdcInternal(IntPtr hdc) {
			gdiGraphics.ReleaseHdcInternal(hdc);
		}

		/// <summary>
		/// Forces execution of all pending graphics operations and returns immediately, without waiting for the operations to finish.
		/// </summary>
		public void Flush() {
			gdiGraphics.Flush();
		}

		/// <summary>
		/// Forces execution of all pending graphics operations with the method waiting or not waiting, as specified, to return before the operations finish.
		/// </summary>
		/// <param name="intention">One of the FlushIntention enumeration elements that specifies whether to flush the Graphics object by flushing all batched rendering operations (GL) or by flushing all rendering to the target device (FlushIntention.Flush).</param>
		public void Flush(FlushIntention intention) {
			gdiGraphics.Flush(intention);
		}

		/// <summary>
		/// Resets the world transformation matrix of this Graphics object to be the identity matrix.
		/// </summary>
		public void ResetTransform() {
			gdiGraphics.ResetTransform();
		}

		/// <summary>
		/// Multiplies the world transformation matrix of this Graphics object and specified the matrix.
		/// </summary>
		/// <param name="matrix">Matrix3x2 that multiplies the world transformation matrix.</param>
		public void MultiplyTransform(Matrix matrix) {
			gdiGraphics.MultiplyTransform(matrix);
		}

		/// <summary>
		/// Multiplies the world transformation matrix of this Graphics object and the specified Matrix3x2 in the specified order.
		/// </summary>
		/// <param name="matrix">Matrix3x2 that multiplies the world transformation matrix of this Graphics object.</param>
		/// <param name="order">MatrixOrder that represents the order of the multiplication.</param>
		public void MultiplyTransform(Matrix matrix, MatrixOrder order) {
			gdiGraphics.MultiplyTransform(matrix, order);
		}
        
		/// <summary>
		/// Applies the specified translation to this Graphics object by prepending the translation to this object's world transformation matrix.
		/// </summary>
		/// <param name="dx">The x value of the X-axis translation.</param>
		/// <param name="dy">The y value of the Y-axis translation.</param>
		public void TranslateTransform(float dx, float dy) {
			gdiGraphics.TranslateTransform(dx, dy);
		}

		/// <summary>
		/// Applies the specified translation to the world transformation of this Graphics object by prepending or appending the translation to the matrix, as specified.
		/// </summary>
		/// <param name="dx">The x value of the X-axis translation.</param>
		/// <param name="dy">The y value of the Y-axis translation.</param>
		/// <param name="order">The MatrixOrder that represents the order of the translation operation.</param>
		public void TranslateTransform(float dx, float dy, MatrixOrder order) {
			gdiGraphics.TranslateTransform(dx, dy, order);
		}
        
		/// <summary>
		/// Applies the specified scaling operation to the world transformation matrix of this Graphics object by prepending it to that transformation matrix.
		/// </summary>
		/// <param name="sx">Scale factor in the x direction.</param>
		/// <param name="sy">Scale factor in the y direction. </param>
		public void ScaleTransform(float sx, float sy) {
			gdiGraphics.ScaleTransform(sx, sy);
		}

		/// <summary>
		/// Applies the specified scaling operation to the world transformation matrix of this Graphics object by prepending or appending it to the transformation matrix, as specified.
		/// </summary>
		/// <param name="sx">Scale factor in the x direction.</param>
		/// <param name="sy">Scale factor in the y direction. </param>
		/// <param name="order">A MatrixOrder that represents the order of the scaling operation.</param>
		public void ScaleTransform(float sx, float sy, MatrixOrder order) {
			gdiGraphics.ScaleTransform(sx, sy, order);
		}
        
		/// <summary>
		/// Applies the specified rotation to the world transformation of this Graphics object by prepending the rotation to the Graphics object's world transformation matrix.
		/// </summary>
		/// <param name="angle">The angle of the rotation, in degrees.</param>
		public void RotateTransform(float angle) {
			gdiGraphics.RotateTransform(angle);
		}

		/// <summary>
		/// Applies the specified rotation to the world transformation matrix of this Graphics object by prepending or appending the rotation to the matrix, as specified.
		/// </summary>
		/// <param name="angle">The angle of rotation, in degrees.</param>
		/// <param name="order">A MatrixOrder that represents the order of the rotation operation.</param>
		public void RotateTransform(float angle, MatrixOrder order) {
			gdiGraphics.RotateTransform(angle, order);
		}
        
		/// <summary>
		/// Converts points in a specified coordinate space into a destination coordinate space.
		/// </summary>
		/// <param name="destSpace">The destination coordinate space.</param>
		/// <param name="srcSpace">The source coordinate space.</param>
		/// <param name="pts">PointF array of ordered pairs that represent the point(s) to convert and the transformation to apply.</param>
		public void TransformPoints(CoordinateSpace destSpace, CoordinateSpace srcSpace, PointF[] pts) {
			gdiGraphics.TransformPoints(destSpace, srcSpace, pts);
		}

		/// <summary>
		/// Converts points in a specified coordinate space into a destination coordinate space.
		/// </summary>
		/// <param name="destSpace">The destination coordinate space.</param>
		/// <param name="srcSpace">The source coordinate space.</param>
		/// <param name="pts">Point array of ordered pairs that represent the point(s) to convert and the transformation to apply.</param>
		public void TransformPoints(CoordinateSpace destSpace, CoordinateSpace srcSpace, Point[] pts) {
			gdiGraphics.TransformPoints(destSpace, srcSpace, pts);
		}
       
		/// <summary>
		/// Gets the closest color to the specified color that this Graphics object can draw.
		/// </summary>
		/// <param name="color">Color structure for which to find a match.</param>
		/// <returns>Color that this Graphics object can draw and that is the closest match to color.</returns>
		/// <remarks>In case non-default drawing behavior, this method do not return nearest color.</remarks>
		public Color GetNearestColor(Color color) {
			// When GDI drawing is off, the requested color is returned unchanged, so the answer
			// does not depend on the raster surface.
			return m_UseDefault ? gdiGraphics.GetNearestColor(color) : color;
		}

		public void Clear(Color color) {
			if (UseDefault) gdiGraphics.Clear(color);
		}
		
		public void DrawLine(Pen pen, float x1, float y1, float x2, float y2) {
			if (UseDefault) gdiGraphics.DrawLine(pen, x1, y1, x2, y2);
			// SVG output is always produced; UseDefault only controls whether the raster surface
			// is painted too.
			DrawPath(pen, SvgHelper.Line2Path(x1, y1, x2, y2));
		}

		public void DrawLine(Pen pen, PointF pt1, PointF pt2) {
			if (UseDefault) gdiGraphics.DrawLine(pen, pt1, pt2);
			DrawPath(pen, SvgHelper.Line2Path(pt1, pt2));
		}

		public void DrawLine(Pen pen, int x1, int y1, int x2, int y2) {
			if (UseDefault) gdiGraphics.DrawLine(pen, x1, y1, x2, y2);
			DrawPath(pen, SvgHelper.Line2Path(x1, y1, x2, y2));
		}
		
		public void DrawLine(Pen pen, Point pt1, Point pt2) {
			if (UseDefault) gdiGraphics.DrawLine(pen, pt1, pt2);
			DrawPath(pen, SvgHelper.Line2Path(pt1, pt2));
		}

		public void DrawLines(Pen pen, Point[] points) {
			if (UseDefault) gdiGraphics.DrawLines(pen, points);
			DrawPath(pen, SvgHelper.Lines2Path(points));
		}
		
		public void DrawLines(Pen pen, PointF[] points) {
			if (UseDefault) gdiGraphics.DrawLines(pen, points);
			DrawPath(pen, SvgHelper.Lines2Path(points));
		}
		
		public void DrawArc(Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle) {
			if (UseDefault) gdiGraphics.DrawArc(pen, x, y, width, height, startAngle, sweepAngle);
			DrawPath(pen, SvgHelper.Arc2Path(x, y, width, height, startAngle, sweepAngle));
		}

		public void DrawArc(Pen pen, RectangleF rect, float startAngle, float sweepAngle) {
			if (UseDefault) gdiGraphics.DrawArc(pen, rect, startAngle, sweepAngle);
			DrawPath(pen, SvgHelper.Arc2Path(rect, startAngle, sweepAngle));
		}

		public void DrawArc(Pen pen, int x, int y, int width, int height, int startAngle, int sweepAngle) {
			if (UseDefault) gdiGraphics.DrawArc(pen, x, y, width, height, startAngle, sweepAngle);
			DrawPath(pen, SvgHelper.Arc2Path(x, y, width, height, startAngle, sweepAngle));
		}

		public void DrawArc(Pen pen, Rectangle rect, float startAngle, float sweepAngle) {
			if (UseDefault) gdiGraphics.DrawArc(pen, rect, startAngle, sweepAngle);
			DrawPath(pen, SvgHelper.Arc2Path(rect, startAngle, sweepAngle));
		}

		public void DrawBezier(Pen pen, float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4) {
			if (UseDefault) gdiGraphics.DrawBezier(pen, x1, y1, x2, y2, x3, y3, x4, y4);
			DrawPath(pen, SvgHelper.Bezier2Path(x1, y1, x2, y2, x3, y3, x4, y4));
		}

		public void DrawBezier(Pen pen, PointF pt1, PointF pt2, PointF pt3, PointF pt4) {
			if (UseDefault) gdiGraphics.DrawBezier(pen, pt1, pt2, pt3, pt4);
			DrawPath(pen, SvgHelper.Bezier2Path(pt1, pt2, pt3, pt4));
		}

		public void DrawBeziers(Pen pen, PointF[] points) {
			if (UseDefault) gdiGraphics.DrawBeziers(pen, points);
			DrawPath(pen, SvgHelper.Beziers2Path(points));
		}
		
		public void DrawBezier(Pen pen, Point pt1, Point pt2, Point pt3, Point pt4) {
			if (UseDefault) gdiGraphics.DrawBezier(pen, pt1, pt2, pt3, pt4);
			DrawPath(pen, SvgHelper.Bezier2Path(pt1, pt2, pt3, pt4));
		}
		
		public void DrawBeziers(Pen pen, Point[] points) {
			if (UseDefault) gdiGraphics.DrawBeziers(pen, points);
			DrawPath(pen, SvgHelper.Beziers2Path(points));
		}

		public void DrawRectangle(Pen pen, Rectangle rect) {
			if (UseDefault) gdiGraphics.DrawRectangle(pen, rect);
			DrawPath(pen, SvgHelper.Rect2Path(rect));
		}
		
		public void DrawRectangle(Pen pen, RectangleF rect) {
			if (UseDefault) gdiGraphics.DrawRectangle(pen, rect);
			DrawPath(pen, SvgHelper.Rect2Path(rect));
		}
		
		public void DrawRectangle(Pen pen, float x, float y, float width, float height) {
			if (UseDefault) gdiGraphics.DrawRectangle(pen, x, y, width, height);
			DrawPath(pen, SvgHelper.Rect2Path(x, y, width, height));
		}
		
		public void DrawRectangles(Pen pen, RectangleF[] rects) {
			if (UseDefault) gdiGraphics.DrawRectangles(pen, rects);
			foreach(RectangleF r in rects) DrawPath(pen, SvgHelper.Rect2Path(r));
		}
		
		public void DrawRectangle(Pen pen, int x, int y, int width, int height) {
			if (UseDefault) gdiGraphics.DrawRectangle(pen, x, y, width, height);
			DrawPath(pen, SvgHelper.Rect2Path(x, y, width, height));
		}

		public void DrawRectangles(Pen pen, Rectangle[] rects) {
			if (UseDefault) gdiGraphics.DrawRectangles(pen, rects);
			foreach(Rectangle rect in rects) DrawPath(pen, SvgHelper.Rect2Path(rect));
		}

		public void DrawEllipse(Pen pen, RectangleF rect) {
			if (UseDefault) gdiGraphics.DrawEllipse(pen, rect);
			DrawPath(pen, SvgHelper.Ellipse2Path(rect));
		}
		
		public void DrawEllipse(Pen pen, float x, float y, float width, float height) {
			if (UseDefault) gdiGraphics.DrawEllipse(pen, x, y, width, height);
			DrawPath(pen, SvgHelper.Ellipse2Path(x, y, width, height));
		}
		
		public void DrawEllipse(Pen pen, Rectangle rect) {
			if (UseDefault) gdiGraphics.DrawEllipse(pen, rect);
			DrawPath(pen, SvgHelper.Ellipse2Path(rect));
		}
		
		public void DrawEllipse(Pen pen, int x, int y, int width, int height) {
			if (UseDefault) gdiGraphics.DrawEllipse(pen, x, y, width, height);
			DrawPath(pen, SvgHelper.Ellipse2Path(x, y, width, height));
		}

		public void DrawPie(Pen pen, RectangleF rect, float startAngle, float sweepAngle) {
			if (UseDefault) gdiGraphics.DrawPie(pen, rect, startAngle, sweepAngle);
			DrawPath(pen, SvgHelper.Pie2Path(rect, startAngle, sweepAngle));
		}
		
		public void DrawPie(Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle) {
			if (UseDefault) gdiGraphics.DrawPie(pen, x, y, width, height, startAngle, sweepAngle);
			DrawPath(pen, SvgHelper.Pie2Path(x, y, width, height, startAngle, sweepAngle));
		}
		
		public void DrawPie(Pen pen, Rectangle rect, float startAngle, float sweepAngle) {
			if (UseDefault) gdiGraphics.DrawPie(pen, rect, startAngle, sweepAngle);
			DrawPath(pen, SvgHelper.Pie2Path(rect, startAngle, sweepAngle));
		}
		
		public void DrawPie(Pen pen, int x, int y, int width, int height, int startAngle, int sweepAngle) {
			if (UseDefault) gdiGraphics.DrawPie(pen, x, y, width, height, startAngle, sweepAngle);
			DrawPath(pen, SvgHelper.Pie2Path(x, y, width, height, startAngle, sweepAngle));
		}

		public void DrawPolygon(Pen pen, PointF[] points) {
			if (UseDefault) gdiGraphics.DrawPolygon(pen, points);		
			// Polygons go through AddPolygonDirectly, so the auxiliary matrix is not applied to
			// them, unlike paths.
			LastNode = AddPolygonDirectly(points, pen);
		}
		
		public void DrawPolygon(Pen pen, Point[] points) {
			if (UseDefault) gdiGraphics.DrawPolygon(pen, points);
			LastNode = AddPolygonDirectly(points, pen);
		}

		public void DrawPath(Pen pen, GraphicsPath path) {
			// An empty path returns before GDI+ is called, so neither output is painted.
			if (path == null || path.PointCount == 0) return;
			if (UseDefault) gdiGraphics.DrawPath(pen, path);

			// process path to pass exact dimensions in 'evenodd' or 'nonzero' mode
			System.Drawing.Drawing2D.GraphicsPath pathOut = SvgHelper.PreparePath(path, Transform);

			// since we have aux matrix, transform path directly
			if (NonZeroCS) pathOut.Transform(this.auxilaryMatrix);

			// Each subpath becomes its own path element, so a stroke is never joined across
			// separate figures.
			foreach (string d in Path2Strings(pathOut)) {
				LastNode = AddPath(d, null, pen);
				System.Diagnostics.Trace.WriteLine(String.Format("draw path: {0}", d));
			}
		}

		public void DrawCurve(Pen pen, PointF[] points) {
			if (UseDefault) gdiGraphics.DrawCurve(pen, points);
			DrawPath(pen, SvgHelper.Curve2Path(points));
		}
		
		public void DrawCurve(Pen pen, PointF[] points, float tension) {
			if (UseDefault) gdiGraphics.DrawCurve(pen, points, tension);
			DrawPath(pen, SvgHelper.Curve2Path(points));
		}
		
		public void DrawCurve(Pen pen, PointF[] points, int offset, int numberOfSegments) {
			if (UseDefault) gdiGraphics.DrawCurve(pen, points, offset, numberOfSegments);
			DrawPath(pen, SvgHelper.Curve2Path(points));
		}

		public void DrawCurve(Pen pen, PointF[] points, int offset, int numberOfSegments, float tension) {
			if (UseDefault) gdiGraphics.DrawCurve(pen, points, offset, numberOfSegments, tension);
			DrawPath(pen, SvgHelper.Curve2Path(points));
		}
		
		public void DrawCurve(Pen pen, Point[] points) {
			if (UseDefault) gdiGraphics.DrawCurve(pen, points);
			DrawPath(pen, SvgHelper.Curve2Path(points));
		}

		public void DrawCurve(Pen pen, Point[] points, float tension) {
			if (UseDefault) gdiGraphics.DrawCurve(pen, points, tension);
			DrawPath(pen, SvgHelper.Curve2Path(points));
		}
		
		public void DrawCurve(Pen pen, Point[] points, int offset, int numberOfSegments, float tension) {
			if (UseDefault) gdiGraphics.DrawCurve(pen, points, offset, numberOfSegments, tension);
			DrawPath(pen, SvgHelper.Curve2Path(points));
		}
		
		public void DrawClosedCurve(Pen pen, PointF[] points) {
			if (UseDefault) gdiGraphics.DrawClosedCurve(pen, points);
			DrawPath(pen, SvgHelper.ClosedCurve2Path(points));
		}

		public void DrawClosedCurve(Pen pen, PointF[] points, float tension, FillMode fillmode) {
			if (UseDefault) gdiGraphics.DrawClosedCurve(pen, points, tension, fillmode);
			DrawPath(pen, SvgHelper.ClosedCurve2Path(points));
		}
		
		public void DrawClosedCurve(Pen pen, Point[] points) {
			if (UseDefault) gdiGraphics.DrawClosedCurve(pen, points);
			DrawPath(pen, SvgHelper.ClosedCurve2Path(points));
		}

		public void DrawClosedCurve(Pen pen, Point[] points, float tension, FillMode fillmode) {
			if (UseDefault) gdiGraphics.DrawClosedCurve(pen, points, tension, fillmode);
			DrawPath(pen, SvgHelper.ClosedCurve2Path(points));
		}

		public void FillRectangle(Brush brush, RectangleF rect) {
			if (UseDefault) gdiGraphics.FillRectangle(brush, rect);
			FillPath(brush, SvgHelper.Rect2Path(rect));
		}
		
		public void FillRectangle(Brush brush, float x, float y, float width, float height) {
			if (UseDefault) gdiGraphics.FillRectangle(brush, x, y, width, height);
			FillPath(brush, SvgHelper.Rect2Path(x, y, width, height));
		}
		
		public void FillRectangles(Brush brush, RectangleF[] rects) {
			if (UseDefault) gdiGraphics.FillRectangles(brush, rects);
			foreach(RectangleF r in rects) FillPath(brush, SvgHelper.Rect2Path(r));
		}
		
		public void FillRectangle(Brush brush, Rectangle rect) {
			if (UseDefault) gdiGraphics.FillRectangle(brush, rect);
			FillPath(brush, SvgHelper.Rect2Path(rect));
		}
		
		public void FillRectangle(Brush brush, int x, int y, int width, int height) {
			if (UseDefault) gdiGraphics.FillRectangle(brush, x, y, width, height);
			FillPath(brush, SvgHelper.Rect2Path(x, y, width, height));
		}
		
		public void FillRectangles(Brush brush, Rectangle[] rects) {
			if (UseDefault) gdiGraphics.FillRectangles(brush, rects);
			foreach(Rectangle r in rects) {
				RectangleF rc = (RectangleF)r;
				FillPath(brush, SvgHelper.Rect2Path(rc));
			}
		}

		public void FillPolygon(Brush brush, PointF[] points) {
			if (UseDefault) gdiGraphics.FillPolygon(brush, points);
			LastNode = AddPolygon(points, brush);
		}
		
		public void FillPolygon(Brush brush, PointF[] points, FillMode fillMode) {
			if (UseDefault) gdiGraphics.FillPolygon(brush, points, fillMode);
			LastNode = AddPolygon(points, brush);
		}
		
		public void FillPolygon(Brush brush, Point[] points) {
			if (UseDefault) gdiGraphics.FillPolygon(brush, points);
			LastNode = AddPolygon(points, brush);
		}

		public void FillPolygon(Brush brush, Point[] points, FillMode fillMode) {
			if (UseDefault) gdiGraphics.FillPolygon(brush, points, fillMode);
			LastNode = AddPolygon(points, brush);
		}

		public void FillEllipse(Brush brush, RectangleF rect) {
			if (UseDefault) gdiGraphics.FillEllipse(brush, rect);
			FillPath(brush, SvgHelper.Ellipse2Path(rect));
		}
		
		public void FillEllipse(Brush brush, float x, float y, float width, float height) {
			if (UseDefault) gdiGraphics.FillEllipse(brush, x, y, width, height);
			FillPath(brush, SvgHelper.Ellipse2Path(x, y, width, height));
		}
		
		public void FillEllipse(Brush brush, Rectangle rect) {
			if (UseDefault) gdiGraphics.FillEllipse(brush, rect);
			FillPath(brush, SvgHelper.Ellipse2Path(rect));
		}
		
		public void FillEllipse(Brush brush, int x, int y, int width, int height) {
			if (UseDefault) gdiGraphics.FillEllipse(brush, x, y, width, height);
			FillPath(brush, SvgHelper.Ellipse2Path(x, y, width, height));
		}

		public void FillPie(Brush brush, Rectangle rect, float startAngle, float sweepAngle) {
			if (UseDefault) gdiGraphics.FillPie(brush, rect, startAngle, sweepAngle);
			FillPath(brush, SvgHelper.Pie2Path(rect, startAngle, sweepAngle));
		}
		
		public void FillPie(Brush brush, float x, float y, float width, float height, float startAngle, float sweepAngle) {
			if (UseDefault) gdiGraphics.FillPie(brush, x, y, width, height, startAngle, sweepAngle);
			FillPath(brush, SvgHelper.Pie2Path(x, y, width, height, startAngle, sweepAngle));
		}
		
		public void FillPie(Brush brush, int x, int y, int width, int height, int startAngle, int sweepAngle) {
			if (UseDefault) gdiGraphics.FillPie(brush, x, y, width, height, startAngle, sweepAngle);
			FillPath(brush, SvgHelper.Pie2Path(x, y, width, height, startAngle, sweepAngle));
		}

		public void FillPath(Brush brush, GraphicsPath path) {
			if (path == null || path.PointCount == 0) return;
			if (UseDefault) gdiGraphics.FillPath(brush, path);

			// A zero HatchSize rasterises the hatch over the whole path bounds and embeds it as
			// one image instead of a tiled pattern.
			if (brush is HatchBrush && HatchAsImage && HatchSize == 0) {
				using (Image img = SvgHelper.ImageFromHatch(brush, path, UF.UnitScale)) if (img != null) {
					// DrawImage also paints the raster surface when UseDefault is set, after
					// FillPath has already filled it once.
					DrawImage(img, path.GetBounds());
				}
			} else {
				// process path to pass exact dimensions in 'evenodd' or 'nonzero' mode
				System.Drawing.Drawing2D.GraphicsPath pathOut = SvgHelper.PreparePath(path, Transform);

				// since we have aux matrix, transform path directly
				if (NonZeroCS) pathOut.Transform(this.auxilaryMatrix);

				// draw with splitting
				foreach (string d in Path2Strings(pathOut, false)) {
					// The original, untransformed path is passed only for its FillMode and hatch
					// bounds.
					LastNode = AddPath(d, brush, null, path);
				}
			}
		}

		public void FillClosedCurve(Brush brush, PointF[] points) {
			if (UseDefault) gdiGraphics.FillClosedCurve(brush, points);
			FillPath(brush, SvgHelper.ClosedCurve2Path(points));
		}

		public void FillClosedCurve(Brush brush, PointF[] points, FillMode fillmode) {
			if (UseDefault) gdiGraphics.FillClosedCurve(brush, points, fillmode);
			FillPath(brush, SvgHelper.ClosedCurve2Path(points));
		}
		
		public void FillClosedCurve(Brush brush, PointF[] points, FillMode fillmode, float tension) {
			if (UseDefault) gdiGraphics.FillClosedCurve(brush, points, fillmode, tension);
			FillPath(brush, SvgHelper.ClosedCurve2Path(points));
		}

		public void FillClosedCurve(Brush brush, Point[] points) {
			if (UseDefault) gdiGraphics.FillClosedCurve(brush, points);
			FillPath(brush, SvgHelper.ClosedCurve2Path(points));
		}
		
		public void FillClosedCurve(Brush brush, Point[] points, FillMode fillmode) {
			if (UseDefault) gdiGraphics.FillClosedCurve(brush, points, fillmode);
			FillPath(brush, SvgHelper.ClosedCurve2Path(points));
		}
		
		public void FillClosedCurve(Brush brush, Point[] points, FillMode fillmode, float tension) {
			if (UseDefault) gdiGraphics.FillClosedCurve(brush, points, fillmode, tension);
			FillPath(brush, SvgHelper.ClosedCurve2Path(points));
		}
		
		public void FillRegion(Brush brush, Region region) {
			// Regions are painted on the raster surface only; no SVG is produced.
			if (UseDefault) gdiGraphics.FillRegion(brush, region);
		}
		
		public void DrawString(string s, Font font, Brush brush, float x, float y) {
			if (UseDefault) gdiGraphics.DrawString(s, font, brush, x, y);
			// A point-based string is turned into a measured box shifted by its alignment, and
			// true means AddText applies the world transform itself.
			AddWrappedText(s, font, brush, StringFormat.GenericDefault, GetTextRect(x, y, s, font, StringFormat.GenericDefault), true);
		}
		
		public void DrawString(string s, Font font, Brush brush, PointF point) {
			if (UseDefault) gdiGraphics.DrawString(s, font, brush, point);
			AddWrappedText(s, font, brush, StringFormat.GenericDefault, GetTextRect(point, s, font, StringFormat.GenericDefault), true);
		}
		
		public void DrawString(string s, Font font, Brush brush, float x, float y, StringFormat format) {
			if (UseDefault) gdiGraphics.DrawString(s, font, brush, x, y, format);
			AddWrappedText(s, font, brush, format, GetTextRect(x, y, s, font, format), true);
		}
		
		public void DrawString(string s, Font font, Brush brush, PointF point, StringFormat format) {
			if (UseDefault) gdiGraphics.DrawString(s, font, brush, point, format);
			AddWrappedText(s, font, brush, format, GetTextRect(point, s, font, format), true);
		}
		
		public void DrawString(string s, Font font, Brush brush, RectangleF layoutRectangle) {
			if (UseDefault) gdiGraphics.DrawString(s, font, brush, layoutRectangle);
			AddWrappedText(s, font, brush, StringFormat.GenericDefault, layoutRectangle, false);
		}

		public void DrawString(string s, Font font, Brush brush, RectangleF layoutRectangle, StringFormat format) {
			if (UseDefault) gdiGraphics.DrawString(s, font, brush, layoutRectangle, format);
			AddWrappedText(s, font, brush, format, layoutRectangle, false);
		}

		public SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat stringFormat, out int charactersFitted, out int linesFilled) {
			return gdiGraphics.MeasureString(text, font, layoutArea, stringFormat, out charactersFitted, out linesFilled);
		}

		public SizeF MeasureString(string text, Font font, PointF origin, StringFormat stringFormat) {
			return gdiGraphics.MeasureString(text, font, origin, stringFormat);
		}

		public SizeF MeasureString(string text, Font font, SizeF layoutArea) {
			return gdiGraphics.MeasureString(text, font, layoutArea);
		}

		public SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat stringFormat) {
			return gdiGraphics.MeasureString(text, font, layoutArea, stringFormat);
		}

		public SizeF MeasureString(string text, Font font) {
			return gdiGraphics.MeasureString(text, font);
		}

		public SizeF MeasureString(string text, Font font, int width) {
			return gdiGraphics.MeasureString(text, font, width);
		}

		public SizeF MeasureString(string text, Font font, int width, StringFormat format) {
			return gdiGraphics.MeasureString(text, font, width, format);
		}

		public RectangleF[] MeasureCharacterRanges(string text, Font font, RectangleF layoutRect, StringFormat stringFormat) {
			return gdiGraphics.MeasureCharacterRanges(text, font, layoutRect, stringFormat);
		}

		public void DrawIcon(Icon icon, int x, int y) {
			if (UseDefault) gdiGraphics.DrawIcon(icon, x, y);
			// ToBitmap creates a new image on each call, so icons never hit the image link cache.
			LastNode = AddImage(icon.ToBitmap(), x, y);
		}

		public void DrawIcon(Icon icon, Rectangle targetRect) {
			if (UseDefault) gdiGraphics.DrawIcon(icon, targetRect);
			LastNode = AddImage(icon.ToBitmap(), targetRect.X, targetRect.Y, targetRect.Width, targetRect.Height);
		}

		public void DrawIconUnstretched(Icon icon, Rectangle targetRect) {
			if (UseDefault) gdiGraphics.DrawIconUnstretched(icon, targetRect);
			LastNode = AddImage(icon.ToBitmap(), targetRect.X, targetRect.Y, targetRect.Width, targetRect.Height);
		}
		
		public void DrawImage(Image image, PointF point) {
			if (UseDefault) gdiGraphics.DrawImage(image, point);
			LastNode = AddImage(image, point.X, point.Y);
		}
		
		public void DrawImage(Image image, float x, float y) {
			if (UseDefault) gdiGraphics.DrawImage(image, x, y);
			LastNode = AddImage(image, x, y);
		}
		
		public void DrawImage(Image image, RectangleF rect) {
			if (UseDefault) gdiGraphics.DrawImage(image, rect);
			LastNode = AddImage(image, rect.X, rect.Y, rect.Width, rect.Height);
		}
		
		public void DrawImage(Image image, float x, float y, float width, float height) {
			if (UseDefault) gdiGraphics.DrawImage(image, x, y, width, height);
			LastNode = AddImage(image, x, y, width, height);
		}
		
		public void DrawImage(Image image, Point point) {
			if (UseDefault) gdiGraphics.DrawImage(image, point);
			LastNode = AddImage(image, point.X, point.Y);
		}
		
		public void DrawImage(Image image, int x, int y) {
			if (UseDefault) gdiGraphics.DrawImage(image, x, y);
			LastNode = AddImage(image, x, y);
		}
		
		public void DrawImage(Image image, Rectangle rect) {
			if (UseDefault) gdiGraphics.DrawImage(image, rect);
			LastNode = AddImage(image, rect.X, rect.Y, rect.Width, rect.Height);
		}
		
		public void DrawImage(Image image, int x, int y, int width, int height) {
			if (UseDefault) gdiGraphics.DrawImage(image, x, y, width, height);
			LastNode = AddImage(image, x, y, width, height);
		}
		
		public void DrawImageUnscaled(Image image, Point point) {
			if (UseDefault) gdiGraphics.DrawImageUnscaled(image, point);
			LastNode = AddImage(image, point.X, point.Y);
		}
		
		public void DrawImageUnscaled(Image image, int x, int y) {
			if (UseDefault) gdiGraphics.DrawImageUnscaled(image, x, y);
			LastNode = AddImage(image, x, y);
		}
		
		public void DrawImageUnscaled(Image image, Rectangle rect) {
			if (UseDefault) gdiGraphics.DrawImageUnscaled(image, rect);
			// Only the position is passed; the image's own pixel size is used, not the
			// rectangle's.
			LastNode = AddImage(image, rect.X, rect.Y);
		}
		
		public void DrawImageUnscaled(Image image, int x, int y, int width, int height) {
			if (UseDefault) gdiGraphics.DrawImageUnscaled(image, x, y, width, height);
			LastNode = AddImage(image, x, y);
		}
		
		public void DrawImage(Image image, PointF[] destPoints) {
			if (UseDefault) gdiGraphics.DrawImage(image, destPoints);
			// Only the first destination point is used, so skewing or rotating through the
			// parallelogram does not reach the SVG.
			LastNode = AddImage(image, destPoints[0].X, destPoints[0].Y);
		}
		
		public void DrawImage(Image image, Point[] destPoints) {
			if (UseDefault) gdiGraphics.DrawImage(image, destPoints);
			LastNode = AddImage(image, destPoints[0].X, destPoints[0].Y);
		}
		
		public void DrawImage(Image image, float x, float y, RectangleF srcRect, GraphicsUnit srcUnit) {
			if (UseDefault) gdiGraphics.DrawImage(image, x, y, srcRect, srcUnit);
			LastNode = AddImage(image, x, y, srcRect.Width, srcRect.Height);
		}
		
		public void DrawImage(Image image, int x, int y, Rectangle srcRect, GraphicsUnit srcUnit) {
			if (UseDefault) gdiGraphics.DrawImage(image, x, y, srcRect, srcUnit);
			LastNode = AddImage(image, x, y, srcRect.Width, srcRect.Height);
		}
		
		public void DrawImage(Image image, RectangleF destRect, RectangleF srcRect, GraphicsUnit srcUnit) {
			if (UseDefault) gdiGraphics.DrawImage(image, destRect, srcRect, srcUnit);
			// The destination rectangle gives the position and the size.
			LastNode = AddImage(image, destRect.X, destRect.Y, destRect.Width, destRect.Height);
		}
		
		public void DrawImage(Image image, Rectangle destRect, Rectangle srcRect, GraphicsUnit srcUnit) {
			if (UseDefault) gdiGraphics.DrawImage(image, destRect, srcRect, srcUnit);
			LastNode = AddImage(image, destRect.X, destRect.Y, destRect.Width, destRect.Height);
		}
		
		public void DrawImage(Image image, PointF[] destPoints, RectangleF srcRect, GraphicsUnit srcUnit) {
			if (UseDefault) gdiGraphics.DrawImage(image, destPoints, srcRect, srcUnit);
			LastNode = AddImage(image, destPoints[0].X, destPoints[0].Y);
		}
		
		public void DrawImage(Image image, PointF[] destPoints, RectangleF srcRect, GraphicsUnit srcUnit, ImageAttributes imageAttr) {
			if (UseDefault) gdiGraphics.DrawImage(image, destPoints, srcRect, srcUnit, imageAttr);
			LastNode = AddImage(image, destPoints[0].X, destPoints[0].Y);
		}
		
		public void DrawImage(Image image, PointF[] destPoints, RectangleF srcRect, GraphicsUnit srcUnit, ImageAttributes imageAttr, Graphics.DrawImageAbort callback) {
			if (UseDefault) gdiGraphics.DrawImage(image, destPoints, srcRect, srcUnit, imageAttr, callback);
			LastNode = AddImage(image, destPoints[0].X, destPoints[0].Y);
		}
		
		public void DrawImage(Image image, PointF[] destPoints, RectangleF srcRect, GraphicsUnit srcUnit, ImageAttributes imageAttr, Graphics.DrawImageAbort callback, int callbackData) {
			if (UseDefault) gdiGraphics.DrawImage(image, destPoints, srcRect, srcUnit, imageAttr, callback, callbackData);
			LastNode = AddImage(image, destPoints[0].X, destPoints[0].Y);
		}
		
		public void DrawImage(Image image, Point[] destPoints, Rectangle srcRect, GraphicsUnit srcUnit) {
			if (UseDefault) gdiGraphics.DrawImage(image, destPoints, srcRect, srcUnit);
			LastNode = AddImage(image, destPoints[0].X, destPoints[0].Y);
		}
		
		public void DrawImage(Image image, Point[] destPoints, Rectangle srcRect, GraphicsUnit srcUnit, ImageAttributes imageAttr) {
			if (UseDefault) gdiGraphics.DrawImage(image, destPoints, srcRect, srcUnit, imageAttr);
			LastNode = AddImage(image, destPoints[0].X, destPoints[0].Y);
		}
		
		public void DrawImage(Image image, Point[] destPoints, Rectangle srcRect, GraphicsUnit srcUnit, ImageAttributes imageAttr, Graphics.DrawImageAbort callback) {
			if (UseDefault) gdiGraphics.DrawImage(image, destPoints, srcRect, srcUnit, imageAttr, callback);
			LastNode = AddImage(image, destPoints[0].X, destPoints[0].Y);
		}
		
		public void DrawImage(Image image, Point[] destPoints, Rectangle srcRect, GraphicsUnit srcUnit, ImageAttributes imageAttr, Graphics.DrawImageAbort callback, int callbackData) {
			if (UseDefault) gdiGraphics.DrawImage(image, destPoints, srcRect, srcUnit, imageAttr, callback, callbackData);
			LastNode = AddImage(image, destPoints[0].X, destPoints[0].Y);
		}
		
		public void DrawImage(Image image, Rectangle destRect, float srcX, float srcY, float srcWidth, float srcHeight, GraphicsUnit srcUnit) {
			if (UseDefault) gdiGraphics.DrawImage(image, destRect, srcX, srcY, srcWidth, srcHeight, srcUnit);
			LastNode = AddImage(image, destRect.X, destRect.Y, destRect.Width, destRect.Height);
		}
		
		public void DrawImage(Image image, Rectangle destRect, float srcX, float srcY, float srcWidth, float srcHeight, GraphicsUnit srcUnit, ImageAttributes imageAttrs) {
			if (UseDefault) gdiGraphics.DrawImage(image, destRect, srcX, srcY, srcWidth, srcHeight, srcUnit, imageAttrs);
			LastNode = AddImage(image, destRect.X, destRect.Y, destRect.Width, destRect.Height);
		}
		
		public void DrawImage(Image image, Rectangle destRect, float srcX, float srcY, float srcWidth, float srcHeight, GraphicsUnit srcUnit, ImageAttributes imageAttrs, Graphics.DrawImageAbort callback) {
			if (UseDefault) gdiGraphics.DrawImage(image, destRect, srcX, srcY, srcWidth, srcHeight, srcUnit, imageAttrs, callback);
			LastNode = AddImage(image, destRect.X, destRect.Y, destRect.Width, destRect.Height);
		}
		
		public void DrawImage(Image image, Rectangle destRect, float srcX, float srcY, float srcWidth, float srcHeight, GraphicsUnit srcUnit, ImageAttributes imageAttrs, Graphics.DrawImageAbort callback, IntPtr callbackData) {
			if (UseDefault) gdiGraphics.DrawImage(image, destRect, srcX, srcY, srcWidth, srcHeight, srcUnit, imageAttrs, callback, callbackData);
			LastNode = AddImage(image, destRect.X, destRect.Y, destRect.Width, destRect.Height);
		}

		public void DrawImage(Image image, Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit srcUnit) {
			if (UseDefault) gdiGraphics.DrawImage(image, destRect, srcX, srcY, srcWidth, srcHeight, srcUnit);
			LastNode = AddImage(image, destRect.X, destRect.Y, destRect.Width, destRect.Height);
		}
		
		public void DrawImage(Image image, Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit srcUnit, ImageAttributes imageAttr) {
			if (UseDefault) gdiGraphics.DrawImage(image, destRect, srcX, srcY, srcWidth, srcHeight, srcUnit, imageAttr);
			LastNode = AddImage(image, destRect.X, destRect.Y, destRect.Width, destRect.Height);
		}

		public void SetClip(IGraphics g) {
			gdiGraphics.SetClip(g);
		}

		public void SetClip(IGraphics g, CombineMode combineMode) {
			gdiGraphics.SetClip(g, combineMode);
		}

		public void SetClip(Rectangle rect) {
			gdiGraphics.SetClip(rect);
		}

		public void SetClip(Rectangle rect, CombineMode combineMode) {
			gdiGraphics.SetClip(rect, combineMode);
		}

		public void SetClip(RectangleF rect) {
			gdiGraphics.SetClip(rect);
		}

		public void SetClip(RectangleF rect, CombineMode combineMode) {
			gdiGraphics.SetClip(rect, combineMode);
		}

		public void SetClip(GraphicsPath path) {
			gdiGraphics.SetClip(path);
		}

		public void SetClip(GraphicsPath path, CombineMode combineMode) {
			gdiGraphics.SetClip(path, combineMode);
		}

		public void SetClip(Region region, CombineMode combineMode) {
			gdiGraphics.SetClip(region, combineMode);
		}

		public void IntersectClip(Rectangle rect) {
			gdiGraphics.IntersectClip(rect);
		}

		public void IntersectClip(RectangleF rect) {
			gdiGraphics.IntersectClip(rect);
		}

		public void IntersectClip(Region region) {
			gdiGraphics.IntersectClip(region);
		}

		public void ExcludeClip(Rectangle rect) {
			gdiGraphics.ExcludeClip(rect);
		}

		public void ExcludeClip(Region region) {
			gdiGraphics.ExcludeClip(region);
		}

		public void ResetClip() {
			gdiGraphics.ResetClip();
		}

		public void TranslateClip(float dx, float dy) {
			gdiGraphics.TranslateClip(dx, dy);
		}

		public void TranslateClip(int dx, int dy) {
			gdiGraphics.TranslateClip(dx, dy);
		}

		public bool IsVisible(int x, int y) {
			return gdiGraphics.IsVisible(x, y);
		}

		public bool IsVisible(Point point) {
			return gdiGraphics.IsVisible(point);
		}

		public bool IsVisible(float x, float y) {
			return gdiGraphics.IsVisible(x, y);
		}

		public bool IsVisible(PointF point) {
			return gdiGraphics.IsVisible(point);
		}

		public bool IsVisible(int x, int y, int width, int height) {
			return gdiGraphics.IsVisible(x, y, width, height);
		}

		public bool IsVisible(Rectangle rect) {
			return gdiGraphics.IsVisible(rect);
		}

		public bool IsVisible(float x, float y, float width, float height) {
			return gdiGraphics.IsVisible(x, y, width, height);
		}

		public bool IsVisible(RectangleF rect) {
			return gdiGraphics.IsVisible(rect);
		}

		public void DrawImage(Image image, Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit srcUnit, ImageAttributes imageAttr, Graphics.DrawImageAbort callback) {
			if (UseDefault) gdiGraphics.DrawImage(image, destRect, srcX, srcY, srcWidth, srcHeight, srcUnit, imageAttr, callback);
			LastNode = AddImage(image, destRect.X, destRect.Y, destRect.Width, destRect.Height);
		}
		
		public void DrawImage(Image image, Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit srcUnit, ImageAttributes imageAttrs, Graphics.DrawImageAbort callback, IntPtr callbackData) {
			if (UseDefault) gdiGraphics.DrawImage(image, destRect, srcX, srcY, srcWidth, srcHeight, srcUnit, imageAttrs, callback, callbackData);
			LastNode = AddImage(image, destRect.X, destRect.Y, destRect.Width, destRect.Height);
		}

		public GraphicsState Save() {
			return gdiGraphics.Save();
		}
		
		public void Restore(GraphicsState gstate){
			gdiGraphics.Restore(gstate);
		}

		public GraphicsContainer BeginContainer(RectangleF dstrect, RectangleF srcrect, GraphicsUnit unit) {
			return gdiGraphics.BeginContainer(dstrect, srcrect, unit);
		}

		public GraphicsContainer BeginContainer() {
			return gdiGraphics.BeginContainer();
		}

		public void EndContainer(GraphicsContainer container) {
			gdiGraphics.EndContainer(container);
		}

		public GraphicsContainer BeginContainer(Rectangle dstrect, Rectangle srcrect, GraphicsUnit unit) {
			return gdiGraphics.BeginContainer(dstrect, srcrect, unit);
		}
		
		public void AddMetafileComment(byte[] data) {
			gdiGraphics.AddMetafileComment(data);
		}

		public CompositingMode CompositingMode {
			get { return gdiGraphics.CompositingMode; }
			set { gdiGraphics.CompositingMode = value; }
		}
		
		public Point RenderingOrigin {
			get { return gdiGraphics.RenderingOrigin; }
			set { gdiGraphics.RenderingOrigin = value; }
		}
		
		public CompositingQuality CompositingQuality {
			get { return gdiGraphics.CompositingQuality; }
			set { gdiGraphics.CompositingQuality = value; }
		}

		public TextRenderingHint TextRenderingHint {
			get { return gdiGraphics.TextRenderingHint; }
			set { gdiGraphics.TextRenderingHint = value; }
		}
		
		public int TextContrast {
			get { return gdiGraphics.TextContrast; }
			set { gdiGraphics.TextContrast = value; }
		}
		
		public SmoothingMode SmoothingMode {
			get { return gdiGraphics.SmoothingMode; }
			set { gdiGraphics.SmoothingMode = value; }
		}
		
		public PixelOffsetMode PixelOffsetMode {
			get { return gdiGraphics.PixelOffsetMode; }
			set { gdiGraphics.PixelOffsetMode = value; }
		}
		
		public InterpolationMode InterpolationMode {
			get { return gdiGraphics.InterpolationMode; }
			set { gdiGraphics.InterpolationMode = value; }
		}

		public Matrix Transform {
			get {
				return gdiGraphics.Transform;
			}
			set {
				gdiGraphics.Transform = value;
			}
		}

		#endregion

		#region Hyperlink support

		/// <summary>
		/// Begins hyperlink sequence
		/// </summary>
		/// <param name="hyperLink">Empty string for end of hyperlink sequence</param>
		public void BeginHyperLink(string hyperLink, string target)
		{
			m_Url = hyperLink;
			m_Target = target;
		}

		/// <summary>
		/// Ends hyperlink sequence
		/// </summary>
		public void EndHyperLink()
		{
			// An empty Url turns wrapping off for the following shapes.
			m_Url = m_Target = "";
		}

		/// <summary>
		/// Hyperlink address
		/// </summary>
		internal string Url
		{
			get
			{
				return m_Url;
			}
		}

		/// <summary>
		/// Hyperlink target
		/// </summary>
		internal string Target
		{
			get
			{
				return m_Target;
			}
		}

		/// <summary>
		/// Determines whether hyperlink sequence is restricted
		/// </summary>
		internal bool HasHyperlink
		{
			get
			{
				return (Url.Length > 0);
			}
		}

		#endregion

		#region IExtendedRender members

		/// <returns>False, because svg do not transform pen width</returns>
		public bool TransformsPenWidth()
		{
			// The SVG stroke-width is written as given, while coordinates are transformed, so
			// callers must not pre-scale pen widths.
			return false;
		}

		/// <returns>True, because svg has smooth pens</returns>
		public bool SupportsPenWidth0()
		{
			return true;
		}

		#endregion

		#region Internal helpers

		/// <summary>
		///  Hyperlinks support
		/// </summary>
		private XmlNode WrapByHyperlink(XmlNode rootNode, string NodeName)
		{
			XmlNode retNode = null;
			XmlNode node = null;

			// Each shape gets its own <a> element; consecutive linked shapes are not grouped.
			if (HasHyperlink)
			{
				node = rootNode.InsertAfter(m_InnerDoc.CreateNode(XmlNodeType.Element, "a", m_NsDefault), rootNode.LastChild);
				node.Attributes.Append(m_InnerDoc.CreateAttribute("href", "http://www.w3.org/1999/xlink"));
				node.Attributes["href"].Value = this.Url;

				node.Attributes.Append(m_InnerDoc.CreateAttribute("target"));
				node.Attributes["target"].Value = this.Target;

				retNode = node.InsertAfter(m_InnerDoc.CreateNode(XmlNodeType.Element, NodeName, m_NsDefault), node.LastChild);
			}
			else
			{
				retNode = rootNode.InsertAfter(m_InnerDoc.CreateNode(XmlNodeType.Element, NodeName, m_NsDefault), rootNode.LastChild);
			}

			return retNode;
		}

		private RectangleF GetTextRect(float x, float y, string s, Font font, StringFormat format) {
			return GetTextRect(new PointF(x, y), s, font, format);
		}

		private RectangleF GetTextRect(PointF layoutPt, string s, Font font, StringFormat format) {
			SizeF size = this.MeasureString(s, font);

			RectangleF layoutRect = new RectangleF(layoutPt, size);

			// The point marks the aligned corner, so the box is shifted left or up. For example,
			// with centered alignment and a width of 40, it moves left by 20.
			layoutRect.Offset(
				format.Alignment == StringAlignment.Center ? -size.Width*0.5f :
				format.Alignment == StringAlignment.Far ? -size.Width : 0,
				format.LineAlignment == StringAlignment.Center ? -size.Height*0.5f :
				format.LineAlignment == StringAlignment.Far ? -size.Height : 0
				);

			return layoutRect;
		}

		#endregion

		#region Convinient members

		/// <summary>
		/// Appends inline images or store them as files
		/// </summary>
		public bool InlineImages
		{
			get
			{
				return m_InlineImages;
			}
	
			set
			{
				m_InlineImages = value;
			}
		}

		/// <summary>
		/// Gzip svg output
		/// </summary>
		public bool GZipOutput
		{
			get
			{
				return m_GZipOutput;
			}
	
			set
			{
				m_GZipOutput = value;
			}
		}

		/// <summary>
		/// Name of the file being witten
		/// </summary>
		public string FileTitle
		{
			get
			{
				return m_FileTitle;
			}
	
			set
			{
				m_FileTitle = value;
			}
		}

		/// <summary>
		/// Set this to write hatch as single jpg instead of flat cluster of svg shapes
		/// </summary>
		public bool HatchAsImage
		{
			get
			{
				return m_HatchAsImage;
			}
	
			set
			{
				m_HatchAsImage = value;
			}
		}

		/// <summary>
		/// Sets size of image to store hatch
		/// </summary>
		public int HatchSize
		{
			get
			{
				return m_HatchSize;
			}
	
			set
			{
				m_HatchSize = value;
			}
		}

		/// <param name="img">Image to anchor</param>
		/// <param name="Node"> Target svg node in image tag</param>
		public void AttachImageToNode(System.Drawing.Image img, ref XmlNode Node)
		{
			AttachImageToNode(img, ref Node, ImageAlign.Tile, RectangleF.Empty);
		}

		/// <param name="img">Image to anchor</param>
		/// <param name="Node"> Target svg node in image tag</param>
		/// <param name="rect"> Anchor rectangle, if empty, will use image size</param>
		/// <param name="ia"> Anchor mode </param>
		public void AttachImageToNode(System.Drawing.Image img, ref XmlNode Node, ImageAlign ia, RectangleF rect)
		{
			string sLink = string.Empty;
			string href = string.Empty;

			float width = 0f;
			float height = 0f;
			float x = 0f;
			float y = 0f;

			if (img == null) throw new System.ArgumentNullException("Can't process null referenced image");
			if (Node == null) throw new System.ArgumentNullException("Can't add image to null referenced node");
			if (Node.Name != "image") throw new System.ArgumentException(String.Format("Wrong node type '{0}' passed", Node.Name));

			// remove child nodes
			Node.RemoveAll();

			if (!InlineImages)
			{
				if(this.ImageHash.ContainsKey(img))
				{
					sLink = (string) ImageHash[img];
				}
			}
			Node.Attributes.Append(m_InnerDoc.CreateAttribute("width"));
			Node.Attributes.Append(m_InnerDoc.CreateAttribute("height"));

			if (rect.IsEmpty) {
				// scale factor
				width = img.Width / UF.UnitScale;
				height = img.Height / UF.UnitScale;

				Node.Attributes["width"].Value = width.ToString(System.Globalization.CultureInfo.InvariantCulture);
				Node.Attributes["height"].Value = height.ToString(System.Globalization.CultureInfo.InvariantCulture); 
			} else {
				// transform image, if in control there are applied any of AlignImage
				if (UnitFormatter.GetImageDim(img, rect, ia, ref width, ref height, ref x, ref y))
				{
					if (ia == ImageAlign.Tile) 
					{
						width  = width  > rect.Width  ? rect.Width  : width;
						height = height > rect.Height ? rect.Height : height;
						// shrink size to fit rectangle size, NOT SUPPORTED
						Node.Attributes.Append(m_InnerDoc.CreateAttribute("preserveAspectRatio"));
						Node.Attributes["preserveAspectRatio"].Value = "none";
					}

					Node.Attributes["width"].Value = String.Format(UF, "{0:U}", width);
					Node.Attributes["height"].Value = String.Format(UF, "{0:U}", height);
				}
			}

			if (sLink.Length == 0)
			{
				if (!InlineImages)
				{
					href = String.Format("{1}-Image{0}.jpg", iImageCount, FileTitle);

					// IE6+ fix
					if (!rect.IsEmpty) {
						using (Image clipped = SvgHelper.ClipImage(img, new RectangleF(x, y, width, height), graphics, UF.UnitScale, auxilaryMatrix)) clipped.Save(href);
					} else {
						// With no anchor rectangle, the image is saved whole, without clipping.
						img.Save(href);
					}

					// Add throws if this Image object is already a key, but that case is already
					// covered by the cached link above.
					ImageHash.Add(img, href);
				}
				else
				{
					using (Image copy = img.Clone() as System.Drawing.Image)
					using (Image clipped = SvgHelper.ClipImage(copy, new RectangleF(x, y, width, height), graphics, UF.UnitScale, auxilaryMatrix))
						href = String.Format("data:image/jpg;base64,{0}", UnitFormatter.Image2String(clipped));
				}
			}
			else
			{
				href = String.Format("{0}", sLink);
			}

			Node.Attributes.Append(m_InnerDoc.CreateAttribute("href", "http://www.w3.org/1999/xlink"));
			Node.Attributes["href"].Value = href;
			Node.Attributes.Append(m_InnerDoc.CreateAttribute("id"));
			Node.Attributes["id"].Value = String.Format("Image{0}", iImageCount);

			// advance counter
			iImageCount++;
		}

		/// <summary>
		/// Converts texture to svg node, converts to archived image stream, appends href to specified pattern
		/// </summary>
		/// <param name="texture">System.Drawing.TextureBrush object</param>
		/// <param name="PatternNode">Node to append href to</param>
		/// <returns></returns>
		public XmlNode AddTextureAsImage(System.Drawing.TextureBrush texture, ref XmlNode PatternNode)
		{
			// note as single jpg

			float width;
			float height;
			string Name = string.Empty;
			System.Drawing.Image image = null;
			XmlNode Node = null;

			if (texture == null) throw new System.NullReferenceException("Couldn't process null referenced texture");
			if (PatternNode == null) throw new System.NullReferenceException("Couldn't process null pattern");

			Name = String.Format("{0}-texture{1}.jpg",FileTitle, iHatchCount);

			image = texture.Image;
			if(image == null) throw new System.ArgumentException("Can't extract image from texture");

			// Each texture advances the counter, so each gets a new file name even for the same
			// image.
			iHatchCount++;

			// with pattern, width and height are pattern width and height
			width = image.Width / UF.UnitScale;
			height = image.Height / UF.UnitScale;

			if (PatternNode.Attributes["width"] == null) PatternNode.Attributes.Append(m_InnerDoc.CreateAttribute("width"));
			PatternNode.Attributes["width"].Value = width.ToString(System.Globalization.CultureInfo.InvariantCulture);
			if (PatternNode.Attributes["height"] == null) PatternNode.Attributes.Append(m_InnerDoc.CreateAttribute("height"));
			PatternNode.Attributes["height"].Value = height.ToString(System.Globalization.CultureInfo.InvariantCulture);
			PatternNode.Attributes.Append(m_InnerDoc.CreateAttribute("viewBox"));
			PatternNode.Attributes["viewBox"].Value = String.Format(System.Globalization.CultureInfo.InvariantCulture, "0 0 {0} {1}", width, height);
			PatternNode.Attributes.Append(m_InnerDoc.CreateAttribute("preserveAspectRatio"));
			// The pattern's viewBox matches its size one-to-one, so xMaxYMax only matters when the
			// two differ.
			PatternNode.Attributes["preserveAspectRatio"].Value = "xMaxYMax";

			// find child image node
			foreach(XmlNode n in PatternNode.ChildNodes)
			{
				if (n.Name == "image")
				{
					Node = n; 
					break;
				}
			}

			// create a new child image node
			Node = (Node == null) ? PatternNode.InsertAfter(m_InnerDoc.CreateNode(XmlNodeType.Element, "image", m_NsDefault), PatternNode.LastChild) : Node;

			// append content
			AttachImageToNode(image, ref Node);

			// done
			return Node;
		}

		/// <summary>
		/// Converts hatch to svg node, converts to archived image stream, appends href to pattern
		/// </summary>
		/// <param name="hatch">HatchBrush object</param>
		/// <param name="PatternNode">Node to append href to</param>
		/// <param name="path">Path to fill</param>
		/// <returns></returns>
		public XmlNode AddHatchAsImage(System.Drawing.Drawing2D.HatchBrush hatch, ref XmlNode PatternNode, GraphicsPath path)
		{
			if (hatch == null) throw new System.NullReferenceException("Couldn't process null referenced hatch");
			if (PatternNode == null) throw new System.NullReferenceException("Couldn't process null pattern");

			float width;
			float height;
			string Name = SvgHelper.GetHatchName(hatch);
			string Tile = String.Format("{0}-{1}.jpg",FileTitle, Name);
			
			System.Drawing.Image image = null;
			XmlNode Node = null;

			RectangleF rectOut = RectangleF.Empty;
			RectangleF rectTex = RectangleF.Empty;

			// switch cached
			if (HatchHash.Contains(Name)) {
				image = HatchHash[Name] as Image;
			} else {
				image = SvgHelper.ImageFromHatch(hatch, path, UF.UnitScale, HatchSize);
				HatchHash.Add(Name, image);
			}

			// check image
			if(image == null) throw new System.ArgumentException("Can't extract image from hatch");

			// The path sets the tile size only when HatchSize is 0, which means one image spans
			// the whole fill.
			path = (HatchSize == 0) ? path : null;
			if (path != null) {
				rectOut = path.GetBounds();
				rectTex = rectOut;

				width = rectOut.Width;
				height = rectOut.Height;
			} else {
				// width & height are image pixel dims
				width = image.Width / UF.UnitScale;
				height = image.Height / UF.UnitScale;
			}

			if (PatternNode.Attributes["width"] == null) PatternNode.Attributes.Append(m_InnerDoc.CreateAttribute("width"));
			PatternNode.Attributes["width"].Value = width.ToString(System.Globalization.CultureInfo.InvariantCulture);
			if (PatternNode.Attributes["height"] == null) PatternNode.Attributes.Append(m_InnerDoc.CreateAttribute("height"));
			PatternNode.Attributes["height"].Value = height.ToString(System.Globalization.CultureInfo.InvariantCulture);
			PatternNode.Attributes.Append(m_InnerDoc.CreateAttribute("viewBox"));
			PatternNode.Attributes["viewBox"].Value = String.Format(System.Globalization.CultureInfo.InvariantCulture, "0 0 {0} {1}", width, height);
			PatternNode.Attributes.Append(m_InnerDoc.CreateAttribute("preserveAspectRatio"));
			PatternNode.Attributes["preserveAspectRatio"].Value = "xMaxYMax";

			// find child image node
			foreach(XmlNode n in PatternNode.ChildNodes)
			{
				if (n.Name == "image")
				{
					Node = n; 
					break;
				}
			}

			// create a new child image node
			Node = (Node == null) ? PatternNode.InsertAfter(m_InnerDoc.CreateNode(XmlNodeType.Element, "image", m_NsDefault), PatternNode.LastChild) : Node;

			// append content
			AttachImageToNode(image, ref Node);

			// done
			return Node;
		}

		/// <summary>
		/// Streams a path to svg path strings
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public string[] Path2Strings(GraphicsPath path)
		{
			return Path2Strings(path, true);
		}
		public string[] Path2Strings(GraphicsPath path, bool Split)
		{
			string sRet = "";

			// set path data
			System.Drawing.PointF[] pnts = path.PathPoints;

			int iStep = 0;
			bool isClosed = false;

			ArrayList lp = new ArrayList();
			ArrayList pol = new ArrayList();

			try
			{
				while(iStep < pnts.Length)
				{
					// A type of 0 marks a figure start; with Split, everything gathered so far is
					// stored as its own string before the new figure begins.
					if (path.PathTypes[iStep] == 0)
					{
						if (iStep != 0 && Split)
						{
							// flatten path to points
							if (FlattenPaths) {
								if (pol.Count > 0) {
									sRet = Polygon2String(pol.ToArray(typeof(System.Drawing.PointF)) as PointF[]);
								}
							}

							// close subpath
							if (isClosed) sRet += " z";

							// store current path and reset
							lp.Add(sRet);
							sRet = "";

							// clear array
							pol.Clear();
						}

						// move to new point
						sRet += String.Format(UF, "M{0:U},{1:U} ", pnts[iStep].X, pnts[iStep].Y);
					}

					// if line
					if (IsLinePt(path, iStep))
					{
						// draw line
						sRet += String.Format(UF, "L{0:U},{1:U} ", pnts[iStep].X, pnts[iStep].Y);
					}

					// if Bezier curve
					if (IsBezierPt(path, iStep))
					{
						// draw beziers
						sRet += String.Format(UF, "C{0:U},{1:U} {2:U},{3:U} {4:U},{5:U} ", 
						pnts[iStep+0].X, pnts[iStep+0].Y, pnts[iStep+1].X, pnts[iStep+1].Y, pnts[iStep+2].X, pnts[iStep+2].Y);
					}

					// Every visited point is kept for the flattened form. For Beziers only the
					// first of each three points is kept, because the step then skips the other
					// two.
					pol.Add(path.PathPoints[iStep]);

					// remember for further use
					isClosed = IsClosePt(path, iStep);

					// step over curve points
					iStep += PathStep(path, iStep);
				}

				// flatten path to points
				if (FlattenPaths) {
					if (pol.Count > 0) {
						sRet = Polygon2String(pol.ToArray(typeof(System.Drawing.PointF)) as PointF[]);
						pol.Clear();
					}
				}

				// close subpath
				if (isClosed) sRet += " z";

				// store current path and reset
				lp.Add(sRet);
			}
			catch(Exception ex)
			{
				LastException = ex;
			}

			// With Split off, all figures end up in a single string.
			return lp.ToArray(typeof(string)) as string[];
		}

		/// <summary>
		/// Checks whether path point is start
		/// </summary>
		/// <param name="path"></param>
		/// <param name="index"></param>
		/// <returns></returns>
		public bool IsStartPt(GraphicsPath path, int index)
		{
			return (path.PathTypes[index] == 0); 
		}

		/// <summary>
		/// Checks whether path point is Bezier control point
		/// </summary>
		/// <param name="path"></param>
		/// <param name="index"></param>
		/// <returns></returns>
		public bool IsBezierPt(GraphicsPath path, int index)
		{
			// 128 is the CloseSubpath flag (0x80); it is removed before comparing with the Bezier
			// type 3. Other flag bits, such as the marker bit, are not removed, so such points
			// match neither line nor Bezier.
			return (path.PathTypes[index] >= 128) ? ((path.PathTypes[index] - 128) == 3) : (path.PathTypes[index] == 3); 
		}

		/// <summary>
		/// Checks whether path point is point of line
		/// </summary>
		/// <param name="path"></param>
		/// <param name="index"></param>
		/// <returns></returns>
		public bool IsLinePt(GraphicsPath path, int index)
		{
			return (path.PathTypes[index] >= 128) ? ((path.PathTypes[index] - 128) == 1) : (path.PathTypes[index] == 1); 
		}

		/// <summary>
		/// Checks whether path point is finish point of path (closes curve)
		/// </summary>
		/// <param name="path"></param>
		/// <param name="index"></param>
		/// <returns></returns>
		public bool IsClosePt(GraphicsPath path, int index)
		{
			// The flag test works on the raw byte, so closing is detected whatever the point type
			// is.
			return ((path.PathTypes[index] & (int) System.Drawing.Drawing2D.PathPointType.CloseSubpath) > 0); 
		}

		/// <summary>
		/// Tells whether to move to next point or to next bezier's arc in sutch a path
		/// </summary>
		/// <param name="path"></param>
		/// <param name="index"></param>
		/// <returns></returns>
		public int PathStep(GraphicsPath path, int index)
		{
			// A Bezier segment takes three points (two controls and an end), so those points are
			// consumed together.
			return (IsBezierPt(path, index)) ? 3 : 1;
		}

		#endregion
	}
}
