/*
 * Turns parsed SVG XML elements into GDI+ drawing state. An SvgElement copies its node's
 * attributes and lets a StyleParser and a TransformParser fill in style and transform. It then
 * builds a Pen and Brush, registers itself in the owning Svg's Elements and VisibleElements lists,
 * and resolves marker references by id. SvgGradient and its linear and radial subclasses gather
 * child stop elements through SvgGradientStop into parallel offset, colour and opacity arrays, and
 * can take stops from an href-linked gradient. The subclasses read their own geometry first, then
 * defer to the shared gradient loader.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;

namespace Obvebex.MindFusion.Svg
{
	/// <summary>
	/// Base element: holds parsed style values, the current GraphicsPath and the GDI+ pen and brush
	/// built from them. SvgText, SvgContainer, SvgPath and others are recognised by type tests in
	/// the methods below.
	/// </summary>
	public class SvgElement
	{
		#region Fields

		/// <summary>
		/// The node this element was loaded from; LoadFromXml stores it before reading anything
		/// else.
		/// </summary>
		internal XmlElement xmlElement;

		private string id;
		private Svg parent;
		private ArrayList transformCommands;
		private String transformString;
		private bool visible = true;
		private bool inPattern;
		private Hashtable attributes;
		private Hashtable cloneAttributes;
		/// <summary>
		/// The working geometry that transforms and Offset modify in place; GetBounds and Copy
		/// clone it rather than touch it.
		/// </summary>
		private GraphicsPath path;
		private ArrayList pathDescriptor;
		/// <summary>
		/// A snapshot of Path taken in LoadFromXml after style parsing and before the parsed
		/// transform is applied.
		/// </summary>
		private GraphicsPath initPath;
		private PointF[] points;
		private SvgElement container;

		private string display;
		private string visibility;
		private float opacity;
		private Pen pen;
		private Brush brush;
		/// <summary>
		/// Holds a Color, SvgLinearGradient, SvgRadialGradient or SvgPattern, as tested in GetBrush
		/// and CreateGdiObjects; any other value leaves a transparent brush.
		/// </summary>
		private Object fill;
		private string fillRule;
		private float fillOpacity;
		/// <summary>
		/// Holds a Color or a gradient; GetPen returns a transparent pen for anything else.
		/// </summary>
		private Object stroke;
		private float strokeWidth;
		private string strokeLineCap;
		private string strokeLineJoin;
		private float strokeMiterLimit;
		private string strokeDashArray;
		private float strokeDashOffset;
		private float strokeOpacity;
		private bool nonScalingStroke;
		private FontFamily fontFamily;
		private float fontSize;
		private string fontSizeUnit;
		private string fontWeight;
		private string fontStyleSvg;
		private Font font;
		private FontStyle fontStyleGDI;
		private string textDecoration;
		private SvgMarker markerStart;
		private SvgMarker markerMid;
		private SvgMarker markerEnd;
		private SvgMarker marker;
		/// <summary>
		/// Walked as GdiMarker instances by GetBounds; only the constructor taking an Svg creates
		/// the list.
		/// </summary>
		private ArrayList markers;

		#endregion

		/// <summary>
		/// Leaves Parent and Markers null, and GetBounds reads both when Path is set, so assign
		/// them before asking for bounds.
		/// </summary>
		public SvgElement()
		{
			attributes = new Hashtable();
			PathDescriptor = new ArrayList();
		}

		public SvgElement(Svg parent)
		{
			Parent = parent;
			attributes = new Hashtable();
			PathDescriptor = new ArrayList();
			markers = new ArrayList();
		}

		/// <summary>
		/// Returns an empty rectangle when there is no path. Otherwise it measures a flattened
		/// copy, widens it by half the stroke, and unions in every marker's bounds.
		/// </summary>
		public virtual RectangleF GetBounds()
		{
			if (path == null)
				return new RectangleF();

			var clone = (GraphicsPath)path.Clone();

			// Flattening replaces curves with line segments, so the bounds follow the drawn curve
			// rather than its Bézier control points.
			clone.Flatten();

			// Only an element inside a nested svg gets that svg's viewBox fit, transform and
			// position applied to its bounds.
			if (Parent.IsOutermost == false)
				clone = ApplyInlineSvgTransforms(clone);

			// Get bounds
			RectangleF bounds = clone.GetBounds();

			// If the bounds is empty, the width or the heigth is zero, and since
			// Inflating an empty rectle is not expanding it, we return the empty
			// set right away

			if (!bounds.IsEmpty)
			{

				// Make space for the stroke
				if (Pen != null)
					bounds.Inflate(strokeWidth / 2f, strokeWidth / 2f);
			}

			// Only the clone is disposed; the element's own Path is left as it was.
			clone.Dispose();

			if (Markers.Count > 0)
			{
				// Each entry must be a GdiMarker or the cast throws; the union grows the box to
				// take in markers that reach past the stroke.
				foreach (GdiMarker marker in Markers)
				{
					RectangleF markerBounds = marker.GetBounds();
					bounds = RectangleF.Union(bounds, markerBounds);
				}
			}

			return bounds;
		}

		/// <summary>
		/// Maps the path from the nested svg's user space into its parent's space, transforming the
		/// given path in place and returning it.
		/// </summary>
		private GraphicsPath ApplyInlineSvgTransforms(GraphicsPath path)
		{
			// Transformation sequence:
			// - Apply viewbox transforms
			// - Apply element transforms
			// - Translate (x,y)
			RectangleF vBox = Parent.ViewBox;
			if (!vBox.IsEmpty)
			{
				Matrix m = new Matrix();

				// translation
				var parentRect = new RectangleF(parent.X, parent.Y, parent.Width, parent.Height);

				// Example: parent 200x100 with viewBox 0 0 50 50 gives scaleX 4 and scaleY 2, so
				// min is 2 and the content renders 100x100.
				float scaleX = parentRect.Width / vBox.Width;
				float scaleY = parentRect.Height / vBox.Height;

				// Use min for meetOrSlice == "meet"
				float min = System.Math.Min(scaleX, scaleY);

				float renderedWidth = vBox.Width * min;
				float renderedHeight = vBox.Height * min;

				// With that example the centring offset is (50, 0). Matrix calls prepend by
				// default, so points are first shifted by minus the viewBox origin, then scaled,
				// then centred.
				m.Translate(parentRect.Width / 2f - renderedWidth / 2f, parentRect.Height / 2f - renderedHeight / 2f);
				m.Scale(min, min);
				m.Translate(-vBox.X, -vBox.Y);

				path.Transform(m);
			}


			// The translation is also prepended, so the (X, Y) shift acts on points before the
			// matrix that GetTransform returned.
			Matrix matrix = TransformParser.GetTransform(Parent, true, false);
			matrix.Translate(Parent.X, Parent.Y);

			path.Transform(matrix);
			return path;
		}

		/// <summary>
		/// Loads this element: attributes, container link, style, transform, GDI+ objects, list
		/// registration and marker references, in that order. It always returns true.
		/// </summary>
		public virtual bool LoadFromXml(XmlElement xmlElement)
		{
			this.xmlElement = xmlElement;
			XmlNode parentNode = xmlElement.ParentNode;
			// Anything directly under defs is only a definition, so it is loaded but kept out of
			// drawing.
			if (parentNode.Name == "defs")
				Visible = false;

			for (int i = 0; i < xmlElement.Attributes.Count; i++)
			{
				attributes.Add(xmlElement.Attributes[i].Name, xmlElement.Attributes[i].Value);
			}

			//parse container elements
			if (parentNode.Name == "g" || parentNode.Name == "symbol" || parentNode.Name == "pattern" || parentNode.Name == "switch")
			{
				// Looks up the already-loaded object for the XML parent and adds this element to
				// its child list when one is found.
				Container = (SvgContainer)Parent.GetElement((XmlElement)parentNode);

				if (Container != null)
					((SvgContainer)Container).Elements.Add(this);
			}
			//process visibility
			if (Container != null)
			{
				// Visibility is inherited from the direct container only, whose own flag was
				// settled when it was loaded.
				if (!Container.Visible)
					Visible = false;
			}

			// Parse style

			var svgStyleParser = new StyleParser(this);
			svgStyleParser.ParseStyle(null, false);

			// InitPath is taken here, after style parsing and before any transform, so it keeps
			// the untransformed geometry.
			if (Path != null) InitPath = (GraphicsPath)Path.Clone();

			//transform
			var svgTransformParser = new TransformParser(this);

			// A clone parses its clone-time transform first with the flag set, then its own
			// attribute with the flag cleared; children of a pattern also parse with the flag
			// cleared.
			if (CloneAttributes != null)
			{
				svgTransformParser.ParseTransform((string)CloneAttributes["transform"], true);
				svgTransformParser.ParseTransform((string)attributes["transform"], false);
			}
			else
			{
				if (parentNode.Name == "pattern")
					svgTransformParser.ParseTransform((string)attributes["transform"], false);
				else
					svgTransformParser.ParseTransform((string)attributes["transform"], true);
			}

			// Pen and brush are built before ApplyTransform, so gradient and pattern brushes are
			// sized from the path as it stands at this point.
			CreateGdiObjects();

			svgTransformParser.ApplyTransform();

			// Pattern elements are kept out of Parent.Elements; all other elements with a parent
			// are added.
			if (Parent != null && (xmlElement.Name != "pattern"))
				Parent.Elements.Add(this);

			//add visible elements to DrawList
			if (Parent != null)
			{
				// Only visible leaf shapes are queued for drawing: containers, use and tspan are
				// left out, as is anything with a pattern among its container ancestors.
				if (!(this is SvgContainer) && Visible == true && xmlElement.Name != "use" && xmlElement.Name != "tspan")
				{
					if (ParentIsPattern((SvgContainer)Container) == false)
					{
						Parent.VisibleElements.Add(this);
					}
				}
			}

			//parse marker attributes
			if (this is SvgPath || this is SvgLine || this is SvgPolyline || this is SvgPolygon)
			{
				if (Attributes["marker-start"] != null)
				{
					// The value is expected in the form url(#id); for example, "url(#arrow)" has
					// length 11, and Substring(5, 5) yields "arrow".
					string marker = Attributes["marker-start"].ToString();

					if (marker != "" && marker != "none")
					{
						//remove "url(" and ")" to extract marker id
						marker = marker.Substring(5, marker.Length - 6);
						var element = Parent.GetElementById(marker);

						if (element != null)
							MarkerStart = (SvgMarker)element;
					}
				}
				if (Attributes["marker-mid"] != null)
				{
					string marker = Attributes["marker-mid"].ToString();

					if (marker != "" && marker != "none")
					{
						marker = marker.Substring(5, marker.Length - 6);
						var element = Parent.GetElementById(marker);

						if (element != null)
							MarkerMid = (SvgMarker)element;
					}
				}
				if (Attributes["marker-end"] != null)
				{
					string marker = Attributes["marker-end"].ToString();

					if (marker != "" && marker != "none")
					{
						marker = marker.Substring(5, marker.Length - 6);
						var element = Parent.GetElementById(marker);

						if (element != null)
							MarkerEnd = (SvgMarker)element;
					}
				}
				// The general marker property resolves the same way as the three positional ones,
				// into its own field.
				if (Attributes["marker"] != null)
				{
					string marker = Attributes["marker"].ToString();

					if (marker != "" && marker != "none")
					{
						marker = marker.Substring(5, marker.Length - 6);
						var element = Parent.GetElementById(marker);

						if (element != null)
							Marker = (SvgMarker)element;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Rebuilds Pen and Brush from the current style values. For text it also builds the GDI+
		/// font; it can run again after style values change.
		/// </summary>
		internal void CreateGdiObjects()
		{
			Pen = GetPen();
			Brush = GetBrush();
			TransformParser.ApplyPenTransform(this, Pen);

			if (Path != null)
			{
				DrawManager processor = new DrawManager(parent);

				// Gradient and pattern brushes replace the solid brush only when a path exists;
				// without a path, the transparent brush from GetBrush remains.
				if (Fill is SvgLinearGradient)
					Brush = processor.GetLinearGradientBrush(this, (SvgLinearGradient)Fill);

				if (Fill is SvgRadialGradient)
					Brush = processor.GetRadialGradientBrush(this, (SvgRadialGradient)Fill);

				if (Fill is SvgPattern)
					Brush = processor.GetPatternBrush(this, (SvgPattern)Fill);
			}

			if (this is SvgText)
			{
				SvgText text = this as SvgText;
				FontStyle fontStyle = FontStyle.Regular;

				if (text.FontWeight == "bold")
					fontStyle |= FontStyle.Bold;
				if (text.FontStyleSvg == "italic")
					fontStyle |= FontStyle.Italic;

				// Pixel units make the GDI+ size match the SVG font size directly; for example,
				// bold plus italic gives FontStyle.Bold | FontStyle.Italic.
				text.Font = new Font(text.FontFamily, text.FontSize, fontStyle, GraphicsUnit.Pixel);
				text.FontStyleGDI = fontStyle;
			}
		}

		/// <summary>
		/// A copy whose CloneAttributes are set; LoadFromXml then parses the clone transform before
		/// the element's own.
		/// </summary>
		public virtual SvgElement Clone(Hashtable attributes)
		{
			SvgElement element = Copy();
			element.CloneAttributes = attributes;
			return element;
		}

		public virtual SvgElement Copy()
		{
			// MemberwiseClone is shallow, so the attributes table, pen, brush and marker list are
			// shared. Only Path is duplicated, so moving the copy leaves the source geometry
			// alone.
			SvgElement element = (SvgElement)MemberwiseClone();
			if (Path != null) element.Path = (GraphicsPath)Path.Clone();
			return element;
		}

		/// <summary>
		/// Builds the stroke pen from line join, cap, miter limit and dash offset, then colours it
		/// or hands it to GetGradientPen.
		/// </summary>
		private Pen GetPen()
		{
			SvgElement thisElement = this;

			Pen pen = new Pen(Color.Transparent);

			if (thisElement.StrokeLineJoin == "miter")
				pen.LineJoin = LineJoin.Miter;
			if (thisElement.StrokeLineJoin == "round")
				pen.LineJoin = LineJoin.Round;
			if (thisElement.StrokeLineJoin == "bevel")
				pen.LineJoin = LineJoin.Bevel;
			if (thisElement.StrokeLineCap == "butt")
			{
				pen.StartCap = LineCap.Flat;
				pen.EndCap = LineCap.Flat;
			}
			if (thisElement.StrokeLineCap == "round")
			{
				pen.StartCap = LineCap.Round;
				pen.EndCap = LineCap.Round;
			}
			if (thisElement.StrokeLineCap == "square")
			{
				pen.StartCap = LineCap.Square;
				pen.EndCap = LineCap.Square;
			}
			pen.MiterLimit = thisElement.StrokeMiterLimit;
			pen.DashOffset = thisElement.StrokeDashOffset;

			if (thisElement.StrokeLineCap == "round")
			{
				pen.StartCap = LineCap.Round;
				pen.EndCap = LineCap.Round;

			}

			if (thisElement.Stroke is Color)
			{
				float o = 0f;

				// Effective alpha is the smaller of stroke opacity and element opacity; stroke
				// opacity 0.5 with opacity 0.8 gives floor(0.5 × 255) = 127. A transparent stroke
				// keeps 0.
				if ((Color)thisElement.Stroke != Color.Transparent)
					o = thisElement.StrokeOpacity > thisElement.Opacity ? thisElement.Opacity : thisElement.StrokeOpacity;
				// FromArgb with a base colour takes that colour's RGB and uses only the computed
				// alpha.
				pen.Color = Color.FromArgb((int)Math.Floor(o * 255f), (Color)thisElement.Stroke);
				pen.Width = this.strokeWidth;

				return pen;
			}
			else if (thisElement.Stroke is SvgLinearGradient || thisElement.Stroke is SvgRadialGradient)
			{
				return this.GetGradientPen(thisElement, pen);
			}

			return pen;
		}

		/// <summary>
		/// Builds a solid fill brush for colour fills and returns a transparent brush otherwise.
		/// </summary>
		private Brush GetBrush()
		{
			SvgElement thisElement = this;
			Brush brush = new SolidBrush(Color.Transparent);


			if (thisElement.Fill is Color)
			{
				float o = 0f;

				if ((Color)thisElement.Fill != Color.Transparent)
					o = thisElement.FillOpacity > thisElement.Opacity ? thisElement.Opacity : thisElement.FillOpacity;

				// Unlike the pen, the fill colour's own alpha is multiplied in. Fill alpha 128
				// with both opacities at 1 gives o2 = 128/255, so the alpha is floor(128) = 128.
				float alpha = ((Color)thisElement.Fill).A / 255f;
				float o2 = o * alpha;
				Color brushColor = Color.FromArgb((int)Math.Floor(o2 * 255f), (Color)thisElement.Fill);
				brush = new SolidBrush(brushColor);

				return brush;
			}

			return brush;
		}

		/// <summary>
		/// Works on a clone of the given pen, so its caps and joins carry over, then paints the
		/// stroke with a gradient brush at the element's stroke width.
		/// </summary>
		private Pen GetGradientPen(SvgElement element, Pen pen)
		{
			#region Stroke
			Pen p = (Pen)pen.Clone();
			RectangleF pathBounds = element.GetBounds();
			if (pathBounds.Width == 0)
				pathBounds.Width = 1;
			if (pathBounds.Height == 0)
				pathBounds.Height = 1;

			DrawManager processor = new DrawManager(parent);

			if (element.Stroke is SvgLinearGradient)
			{
				LinearGradientBrush brush = processor.GetLinearGradientBrush(element, (SvgLinearGradient)element.Stroke);
				p.Brush = brush;
				p.Width = element.StrokeWidth;
			}
			if (element.Stroke is SvgRadialGradient)
			{
				PathGradientBrush brush = processor.GetRadialGradientBrush(element, (SvgRadialGradient)element.Stroke);
				p.Brush = brush;
				p.Width = element.StrokeWidth;
			}

			return p;
			#endregion Stroke
		}

		/// <summary>
		/// Shifts the path by (x, y) through a pure translation matrix; Path must not be null.
		/// </summary>
		internal void Offset(float x, float y)
		{
			path.Transform(new Matrix(1f, 0f, 0f, 1f, x, y));
		}


		/// <summary>
		/// True if any container up the chain is an SvgPattern; each step recurses into the next
		/// container, and reaching null ends with false.
		/// </summary>
		private bool ParentIsPattern(SvgContainer container)
		{
			while (container != null)
			{
				if (container is SvgPattern)
					return true;
				else
					return ParentIsPattern((SvgContainer)container.Container);
			}
			return false;
		}

		#region Properties

		public GraphicsPath Path
		{
			get { return this.path; }
			set { this.path = value; }
		}

		public ArrayList PathDescriptor
		{
			get { return this.pathDescriptor; }
			set { this.pathDescriptor = value; }
		}

		public GraphicsPath InitPath
		{
			get { return this.initPath; }
			set { this.initPath = value; }
		}

		public PointF[] Points
		{
			get { return points; }
			set { points = value; }
		}

		public SvgElement Container
		{
			get { return container; }
			set { container = value; }
		}

		public Hashtable Attributes
		{
			get { return attributes; }
			set
			{
				if (attributes == null)
					attributes = new Hashtable();
				attributes = value;
			}
		}

		/// <summary>
		/// When not null, the element was made by Clone, and LoadFromXml reads the transform stored
		/// in it.
		/// </summary>
		public Hashtable CloneAttributes
		{
			get { return cloneAttributes; }
			set
			{
				if (cloneAttributes == null)
					cloneAttributes = new Hashtable();
				cloneAttributes = value;
			}
		}

		public string Id
		{
			get { return id; }
			set { id = value; }
		}

		public Svg Parent
		{
			get { return parent; }
			set { parent = value; }
		}


		public ArrayList TransformCommands
		{
			get { return transformCommands; }
			set { transformCommands = value; }
		}

		public String TransformString
		{
			get { return transformString; }
			set { transformString = value; }
		}

		public bool InPattern
		{
			get { return inPattern; }
			set { inPattern = value; }
		}

		public Pen Pen
		{
			get { return pen; }
			set { pen = value; }
		}

		public Brush Brush
		{
			get { return brush; }
			set { brush = value; }
		}

		public Object Fill
		{
			get { return fill; }
			set { fill = value; }
		}

		public string FillRule
		{
			get { return fillRule; }
			set { fillRule = value; }
		}

		public float FillOpacity
		{
			get { return fillOpacity; }
			set { fillOpacity = value; }
		}

		public Object Stroke
		{
			get { return stroke; }
			set { stroke = value; }
		}

		public float StrokeWidth
		{
			get { return strokeWidth; }
			set { strokeWidth = value; }
		}

		public string StrokeLineCap
		{
			get { return strokeLineCap; }
			set { strokeLineCap = value; }
		}

		public string StrokeLineJoin
		{
			get { return strokeLineJoin; }
			set { strokeLineJoin = value; }
		}

		public float StrokeMiterLimit
		{
			get { return strokeMiterLimit; }
			set { strokeMiterLimit = value; }
		}

		public string StrokeDashArray
		{
			get { return strokeDashArray; }
			set { strokeDashArray = value; }
		}

		public float StrokeDashOffset
		{
			get { return strokeDashOffset; }
			set { strokeDashOffset = value; }
		}

		public float StrokeOpacity
		{
			get { return strokeOpacity; }
			set { strokeOpacity = value; }
		}

		public bool NonScalingStroke
		{
			get { return nonScalingStroke; }
			set { nonScalingStroke = value; }
		}

		public float Opacity
		{
			get { return opacity; }
			set { opacity = value; }
		}

		public string Display
		{
			get { return display; }
			set { display = value; }
		}

		public string Visibility
		{
			get { return visibility; }
			set { visibility = value; }
		}

		/// <summary>
		/// Starts true; LoadFromXml clears it under defs or an invisible container, and gradients
		/// always clear it.
		/// </summary>
		public bool Visible
		{
			get { return visible; }
			set { visible = value; }
		}

		public FontFamily FontFamily
		{
			get { return fontFamily; }
			set { fontFamily = value; }
		}

		public float FontSize
		{
			get { return fontSize; }
			set { fontSize = value; }
		}

		public string FontSizeUnit
		{
			get { return fontSizeUnit; }
			set { fontSizeUnit = value; }
		}

		public string FontWeight
		{
			get { return fontWeight; }
			set { fontWeight = value; }
		}

		public string FontStyleSvg
		{
			get { return fontStyleSvg; }
			set { fontStyleSvg = value; }
		}

		public Font Font
		{
			get { return font; }
			set { font = value; }
		}

		public FontStyle FontStyleGDI
		{
			get { return fontStyleGDI; }
			set { fontStyleGDI = value; }
		}

		public string TextDecoration
		{
			get { return textDecoration; }
			set { textDecoration = value; }
		}

		public SvgMarker MarkerStart
		{
			get { return markerStart; }
			set { markerStart = value; }
		}

		public SvgMarker MarkerMid
		{
			get { return markerMid; }
			set { markerMid = value; }
		}

		public SvgMarker MarkerEnd
		{
			get { return markerEnd; }
			set { markerEnd = value; }
		}

		public SvgMarker Marker
		{
			get { return marker; }
			set { marker = value; }
		}

		public ArrayList Markers
		{
			get { return markers; }
			set { markers = value; }
		}

		#endregion
	}


	/// <summary>
	/// Gradient definition: stop data held in three arrays that share one index, plus spread
	/// method, units and an optional href link.
	/// </summary>
	public class SvgGradient : SvgElement
	{
		float[] gradientOffsets;
		Color[] gradientColors;
		float[] stopOpacity;
		string spreadMethod;
		string xlink;
		string gradientUnits;

		public SvgGradient(Svg parent)
			: base(parent)
		{
		}

		/// <summary>
		/// Declared virtual rather than override, so it starts its own slot: a call through an
		/// SvgElement reference runs SvgElement.LoadFromXml, not this.
		/// </summary>
		public virtual bool LoadFromXml(XmlElement xmlElement)
		{
			Id = xmlElement.GetAttribute("id");

			XLink = xmlElement.GetAttribute("xlink:href");

			// GetAttribute returns an empty string for a missing attribute, which selects the
			// defaults pad and objectBoundingBox.
			SpreadMethod = xmlElement.GetAttribute("spreadMethod") != string.Empty ? xmlElement.GetAttribute("spreadMethod") : "pad";

			GradientUnits = xmlElement.GetAttribute("gradientUnits") != string.Empty ? xmlElement.GetAttribute("gradientUnits") : "objectBoundingBox";

			XmlElement[] stops = SvgHelper.GetChildrenByNodeName(xmlElement, "stop").ToArray();
			ArrayList offsets = new ArrayList();
			ArrayList colors = new ArrayList();
			ArrayList opacities = new ArrayList();

			for (int i = 0; i < stops.Length; i++)
			{
				SvgGradientStop stop = new SvgGradientStop();
				stop.LoadFromXml(stops[i]);

				// modify stops with same offset value
				if (i > 0)
				{
					// Equal offsets are pulled apart: stops at 0.5 and 0.5 become 0.49999 and 0.5,
					// so the positions rise strictly.
					if (stop.Offset == (float)offsets[offsets.Count - 1])
					{
						// subtract small diff to make valid gradient
						if (stop.Offset != 0)
						{
							if ((offsets.Count - 1) < offsets.Count)
								offsets[offsets.Count - 1] = ((float)offsets[offsets.Count - 1]) - 0.00001f;
						}
						else
						{
							// When both offsets are 0, the earlier stop is dropped from all three
							// lists, and the later one takes its place.
							if ((offsets.Count - 1) < opacities.Count)
							{
								opacities.RemoveAt(opacities.Count - 1);
								offsets.RemoveAt(offsets.Count - 1);
								colors.RemoveAt(colors.Count - 1);
							}
						}
					}
					opacities.Add(stop.StopOpacity);
					offsets.Add(stop.Offset);
					// The stop colour's alpha is replaced by floor(stopOpacity × 255); opacity 0.5
					// gives 127.
					colors.Add(Color.FromArgb((int)Math.Floor(stop.StopOpacity * 255f), stop.StopColor));
				}
				else
				{
					opacities.Add(stop.StopOpacity);
					offsets.Add(stop.Offset);
					colors.Add(Color.FromArgb((int)Math.Floor(stop.StopOpacity * 255f), stop.StopColor));
				}
			}

			GradientOffsets = new float[offsets.Count];
			GradientColors = new Color[colors.Count];
			StopOpacity = new float[opacities.Count];

			for (int i = 0; i < offsets.Count; i++)
			{
				GradientOffsets[i] = (float)offsets[i];
				GradientColors[i] = (Color)colors[i];
				StopOpacity[i] = (float)opacities[i];
			}

			// The end positions are forced to span 0 to 1, as GDI+ colour blends require; offsets
			// 0.2, 0.5, 0.8 become 0, 0.5, 1.
			if (GradientOffsets.Length > 0 && GradientOffsets[0] != 0)
				GradientOffsets[0] = 0;
			if (GradientOffsets.Length > 0 && GradientOffsets[GradientOffsets.Length - 1] != 1)
				GradientOffsets[GradientOffsets.Length - 1] = 1;

			// A gradient is only referenced by fills and strokes, never drawn itself.
			Visible = false;
			var transformParser = new TransformParser(this);
			transformParser.ParseTransform(xmlElement.GetAttribute("gradientTransform"));

			// The load reports false only when a linked gradient cannot be found.
			return CopyFromXLink();
		}

		/// <summary>
		/// If an href is set, takes the stops from the referenced gradient, replacing any parsed
		/// here. Transform commands are copied only when this gradient has none of its own.
		/// </summary>
		public bool CopyFromXLink()
		{
			if (XLink != "")
			{
				// Drops the leading character of a local reference; for example, "#grad1" becomes
				// "grad1".
				var name = XLink.Remove(0, 1);
				var linkedGradient = Parent.GetElementById(name);

				if (linkedGradient == null)
					return false;

				if (linkedGradient is SvgLinearGradient)
				{
					// The arrays are assigned by reference, so both gradients share the same stop
					// data afterwards.
					GradientOffsets = ((SvgLinearGradient)linkedGradient).GradientOffsets;
					GradientColors = ((SvgLinearGradient)linkedGradient).GradientColors;
					StopOpacity = ((SvgLinearGradient)linkedGradient).StopOpacity;
					if (TransformCommands.Count == 0)
						TransformCommands.AddRange(((SvgLinearGradient)linkedGradient).TransformCommands);
				}

				if (linkedGradient is SvgRadialGradient)
				{
					GradientOffsets = ((SvgRadialGradient)linkedGradient).GradientOffsets;
					GradientColors = ((SvgRadialGradient)linkedGradient).GradientColors;
					StopOpacity = ((SvgRadialGradient)linkedGradient).StopOpacity;
					if (TransformCommands.Count == 0)
						TransformCommands.AddRange(((SvgRadialGradient)linkedGradient).TransformCommands);
				}
			}
			return true;
		}

		#region Properties

		public float[] GradientOffsets
		{
			get { return gradientOffsets; }
			set { gradientOffsets = value; }
		}

		public Color[] GradientColors
		{
			get { return gradientColors; }
			set { gradientColors = value; }
		}

		public float[] StopOpacity
		{
			get { return stopOpacity; }
			set { stopOpacity = value; }
		}

		public string SpreadMethod
		{
			get { return spreadMethod; }
			set { spreadMethod = value; }
		}

		public string XLink
		{
			get { return xlink; }
			set { xlink = value; }
		}

		public string GradientUnits
		{
			get { return gradientUnits; }
			set { gradientUnits = value; }
		}

		#endregion
	}

	/// <summary>
	/// One stop element: offset, colour and opacity, read from attributes and then overridden by
	/// the style attribute.
	/// </summary>
	public class SvgGradientStop
	{
		float offset;
		Color stopColor;
		float stopOpacity;

		public SvgGradientStop()
		{
		}

		public void LoadFromXml(XmlElement xmlElement)
		{
			Offset = SvgHelper.LengthToFloat(xmlElement.GetAttribute("offset"));

			StopColor = (Color)SvgHelper.GetStrokeColor(xmlElement.GetAttribute("stop-color"));

			// A missing stop-opacity attribute reads as 1, fully opaque.
			StopOpacity = SvgHelper.LengthToFloat(xmlElement.GetAttribute("stop-opacity"), 1);

			string style = xmlElement.GetAttribute("style");
			if (style != string.Empty)
			{
				// A style such as "stop-color: red; stop-opacity: 0.5" splits into name and value
				// pairs; entries without a colon are skipped.
				string[] propStrings = style.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
				Hashtable styleValues = new Hashtable();

				foreach (String s in propStrings)
				{
					if (s.IndexOf(':') < 0)
						continue;
					// The indexer overwrites, so the last value wins when a property repeats.
					styleValues[s.Split(':')[0].Trim()] = s.Split(':')[1].Trim();
				}

				foreach (string key in styleValues.Keys)
				{
					switch (key)
					{
						//---- Stop color ---- //
						case "stop-color":
							// The style colour is applied only when GetStrokeColor returns a
							// value; otherwise the attribute colour stays.
							if (SvgHelper.GetStrokeColor((string)styleValues[key]) != null)
								StopColor = (Color)SvgHelper.GetStrokeColor((string)styleValues[key]);
							break;

						//---- Stop opacity ---- //
						case "stop-opacity":
							// Unlike the attribute path, no default is passed here.
							StopOpacity = SvgHelper.LengthToFloat((string)styleValues[key]);
							break;
					}
				}
			}
		}

		#region Properties

		public float Offset
		{
			get { return offset; }
			set { offset = value; }
		}

		public Color StopColor
		{
			get { return stopColor; }
			set { stopColor = value; }
		}

		public float StopOpacity
		{
			get { return stopOpacity; }
			set { stopOpacity = value; }
		}
		#endregion
	}

	/// <summary>
	/// Linear gradient whose vector runs from (X1, Y1) to (X2, Y2).
	/// </summary>
	public class SvgLinearGradient : SvgGradient
	{
		float x1;
		float y1;
		float x2;
		float y2;

		public SvgLinearGradient(Svg parent)
			: base(parent)
		{
		}

		public override bool LoadFromXml(XmlElement xmlElement)
		{
			// Missing coordinates default to (0, 0) to (1, 0), a left-to-right run across the box.
			X1 = SvgHelper.LengthToFloat(xmlElement.GetAttribute("x1"), 0);

			Y1 = SvgHelper.LengthToFloat(xmlElement.GetAttribute("y1"), 0);

			X2 = SvgHelper.LengthToFloat(xmlElement.GetAttribute("x2"), 1);

			Y2 = SvgHelper.LengthToFloat(xmlElement.GetAttribute("y2"), 0);

			// Geometry is read first, then the shared stop and link loading runs.
			return base.LoadFromXml(xmlElement);
		}

		#region Properties

		public float X1
		{
			get { return x1; }
			set { x1 = value; }
		}

		public float Y1
		{
			get { return y1; }
			set { y1 = value; }
		}

		public float X2
		{
			get { return x2; }
			set { x2 = value; }
		}

		public float Y2
		{
			get { return y2; }
			set { y2 = value; }
		}

		#endregion
	}

	/// <summary>
	/// Radial gradient defined by a centre, a radius and a focal point.
	/// </summary>
	public class SvgRadialGradient : SvgGradient
	{
		float cx;
		float cy;
		float r;
		float fx;
		float fy;
		PointF focalPoint;

		public SvgRadialGradient(Svg parent)
			: base(parent)
		{
		}

		public override bool LoadFromXml(XmlElement xmlElement)
		{
			// A missing centre coordinate reads as "50%", the middle of the box.
			float tempCx = SvgHelper.LengthToFloat(xmlElement.GetAttribute("cx") == string.Empty ? "50%" : xmlElement.GetAttribute("cx"));
			float tempCy = SvgHelper.LengthToFloat(xmlElement.GetAttribute("cy") == string.Empty ? "50%" : xmlElement.GetAttribute("cy"));

			CX = tempCx;

			CY = tempCy;

			// A missing radius also reads as "50%".
			R = SvgHelper.LengthToFloat(xmlElement.GetAttribute("r") == string.Empty ? "50%" : xmlElement.GetAttribute("r"));

			// A missing focal point falls back to the centre; the centre is written back as
			// invariant text, which LengthToFloat reads.
			FX = SvgHelper.LengthToFloat(xmlElement.GetAttribute("fx") == string.Empty ? tempCx.ToString(System.Globalization.CultureInfo.InvariantCulture) : xmlElement.GetAttribute("fx"));

			FY = SvgHelper.LengthToFloat(xmlElement.GetAttribute("fy") == string.Empty ? tempCy.ToString(System.Globalization.CultureInfo.InvariantCulture) : xmlElement.GetAttribute("fy"));

			GradientUnits = xmlElement.GetAttribute("gradientUnits");

			Path = new GraphicsPath();

			return base.LoadFromXml(xmlElement);
		}

		#region Properties

		public float CX
		{
			get { return cx; }
			set { cx = value; }
		}

		public float CY
		{
			get { return cy; }
			set { cy = value; }
		}

		public float R
		{
			get { return r; }
			set { r = value; }
		}

		public float FX
		{
			get { return fx; }
			set { fx = value; }
		}

		public float FY
		{
			get { return fy; }
			set { fy = value; }
		}

		public PointF FocalPoint
		{
			get { return focalPoint; }
			set { focalPoint = value; }
		}

		#endregion
	}
}
