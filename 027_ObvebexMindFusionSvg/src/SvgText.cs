/*
 * Builds an in-memory tree for an SVG text, tspan, tref or textPath element. LoadFromXml reads the
 * positioning attributes, inherits missing ones and the rotate list from the enclosing element,
 * resolves style, and turns each child into a span entry. Plain text children become
 * PositionedText runs, or one copied SvgText per character through Multiply when per-character x,
 * y or rotate values apply; element children become nested SvgText spans. A reference in
 * xlink:href is resolved last, either to borrow a path for textPath or to append a restyled copy
 * of the referenced text.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using Obvebex.MindFusion.Drawing;

namespace Obvebex.MindFusion.Svg
{
	//<!ELEMENT text ANY>
	//<!ATTLIST text
	//%graphics.attlist;
	//%graphics-elements.attlist;
	//%testattrs;
	//%presentation.attlist;
	//x        %Coordinates;   #IMPLIED
	//y        %Coordinates;   #IMPLIED
	//dx       %Coordinates;   #IMPLIED
	//dy       %Coordinates;   #IMPLIED
	//rotate   %Numbers;       #IMPLIED
	//%text-anchor;
	//%textLength.attrib;
	//%lengthAdjust.attrib;
	//>
	/// <summary>
	/// Represents the SVG 'text' element
	/// </summary>
	public class SvgText : SvgElement
	{
		private XmlElement xml;
		/// <summary>
		/// Ordered children, each a PositionedText run or a nested SvgText; layout, drawing,
		/// GetText and GetBounds all follow this order.
		/// </summary>
		private ArrayList spanElements;
		/// <summary>
		/// Enclosing text, tspan or textPath element, the source of inherited coordinates,
		/// rotation, decoration and style; null at top level.
		/// </summary>
		private SvgText textContainer;
		private SvgTextDecoration decoration;
		private float x;
		private float y;
		private float dx;
		private float dy;
		private float rotate;
		private float textLength;
		private string lengthAdjust;
		/// <summary>
		/// Filled by SvgHelper.LengthToFloatOrArray together with the matching scalar field, one
		/// list per attribute.
		/// </summary>
		private float[] xs;
		private float[] ys;
		private float[] dxs;
		private float[] dys;
		private float[] rs;
		private string xlink;
		/// <summary>
		/// Set on each per-character copy after the first, which makes the layout pass restart
		/// positioning for that copy.
		/// </summary>
		private bool multiplied;
		/// <summary>
		/// True when characters are laid out one at a time; set by x, y or rotate lists, a non-zero
		/// rotate, or an enclosing element that splits.
		/// </summary>
		private bool splitChars;
		/// <summary>
		/// Running count of stripped characters from this element's own text nodes; a child span
		/// loaded later uses it as an offset into this element's rotate list.
		/// </summary>
		private int spanTextLength;
		private RectangleF bounds;

		/// <summary>
		/// Initializes a new instance of the SvgText class
		/// </summary>
		public SvgText()
		{
		}

		/// <summary>
		/// Initializes a new instance of the SvgText class
		/// </summary>
		public SvgText(Svg parent) : base(parent)
		{
			this.spanElements = new ArrayList();
		}

		/// <summary>
		/// Loads the properties from the XmlElement
		/// </summary>
		/// <param name="xmlElement"></param>
		/// <returns>Returns false if the element exist already</returns>
		public override bool LoadFromXml(XmlElement xmlElement)
		{
			// No field has been set yet, so an early false leaves this instance empty.
			SvgText t = (SvgText)Parent.GetElement(xmlElement);
			if (t != null)
				return false;
			this.xml = xmlElement;
			XLink = xmlElement.GetAttribute("xlink:href");
			SvgHelper.LengthToFloatOrArray(xmlElement.GetAttribute("x"), ref x, ref xs);
			SvgHelper.LengthToFloatOrArray(xmlElement.GetAttribute("y"), ref y, ref ys);
			SvgHelper.LengthToFloatOrArray(xmlElement.GetAttribute("dx"), ref dx, ref dxs);
			SvgHelper.LengthToFloatOrArray(xmlElement.GetAttribute("dy"), ref dy, ref dys);
			SvgHelper.LengthToFloatOrArray(xmlElement.GetAttribute("rotate"), ref rotate, ref rs);
			TextLength = SvgHelper.LengthToFloat(xmlElement.GetAttribute("textLength"));
			LengthAdjust = xmlElement.GetAttribute("lengthAdjust");
			if (LengthAdjust == String.Empty) LengthAdjust = "spacing";

			base.LoadFromXml(xmlElement);

			// Checked after the attribute lists are parsed: any x, y or rotate list, or a single
			// non-zero rotate, forces per-character layout.
			if (xs.Length != 0 || ys.Length != 0 || rs.Length != 0 || !Rotate.Equals(0))
				splitChars = true;

			// The container's fields are read here; for spans loaded from the container's own
			// child loop below, they are already parsed at this point.
			if (xmlElement.ParentNode.Name == "text" || xmlElement.ParentNode.Name == "tspan" || xmlElement.ParentNode.Name == "textPath")
			{
				TextContainer = (SvgText)Parent.GetElement((XmlElement)xmlElement.ParentNode);
				if (TextContainer != null)
				{
					this.TextContainer = TextContainer;
					if (xmlElement.GetAttribute("x") == String.Empty)
						x = TextContainer.x;
					if (xmlElement.GetAttribute("y") == String.Empty)
						y = TextContainer.y;
					if (xmlElement.GetAttribute("dx") == String.Empty)
						dx = TextContainer.dx;
					else
					{
						// A dx given in em or % is multiplied by the container's FontSize, so a
						// parsed value of 2 with FontSize 12 becomes 24.
						if (xmlElement.GetAttribute("dx").Contains("em") || xmlElement.GetAttribute("dx").Contains("%"))
						{
							dx = TextContainer.FontSize * dx;
						}
					}
					if (xmlElement.GetAttribute("dy") == String.Empty)
						dy = TextContainer.dy;
					else
					{
						if (xmlElement.GetAttribute("dy").Contains("em") || xmlElement.GetAttribute("dy").Contains("%"))
						{
							dy = TextContainer.FontSize * dy;
						}
					}
					if (xmlElement.GetAttribute("rotate") == String.Empty)
					{
						if (TextContainer.rs.Length == 0)
							Rotate = TextContainer.Rotate;
						else
						{
							// Without its own rotate, the span takes the container's values that
							// follow the text read so far: with 10 values and 4 characters already
							// counted, tmp = 10 - 4 - 1 = 5 and rs gets entries 5 to 9. If none
							// remain, the last value alone becomes the list.
							int tmp = TextContainer.rs.Length - TextContainer.spanTextLength -1;
							if (tmp > 0)
							{
								rs = new float[tmp];
								for (int i = 0; i < rs.Length; i++)
								{
									rs[i] = TextContainer.rs[i + TextContainer.spanTextLength + 1];
								}
							}
							else
							{
								rs = new float[1];
								rs[0] = TextContainer.rs[TextContainer.rs.Length - 1];
							}
						}
					}
					// Per-character layout and the container's decoration carry down to the span.
					if (TextContainer.splitChars)
						splitChars = true;
					if (TextContainer.Decoration != null)
						Decoration = TextContainer.Decoration;
				};
			}

			// Style is resolved against the container before CreateGdiObjects, and the decoration
			// below copies the resulting Pen and Brush, so these steps must stay in this order.
			StyleParser textContainerStyle = new StyleParser(this);
			textContainerStyle.ParseStyle(TextContainer, true);
			CreateGdiObjects();

			// A textPath takes the geometry of the element its xlink:href names, or an empty path
			// when there is no match.
			if (xmlElement.Name == "textPath")
				Path = CopyPathFromXlink();

			// An element's own decoration replaces one inherited from its container.
			if (TextDecoration != "none")
			{
				SvgTextDecoration svgTextDecoration = new SvgTextDecoration();
				svgTextDecoration.Pen = this.Pen;
				svgTextDecoration.Brush = this.Brush;
				svgTextDecoration.TextDecoration = TextDecoration;
				Decoration = svgTextDecoration;
			}

			foreach (XmlNode node in xmlElement.ChildNodes)
			{
				if (node.NodeType == XmlNodeType.Text)
				{
					// The length is added before splitting, so a span loaded after this node reads
					// the correct rotate offset.
					string txt = SvgHelper.Strip(node.InnerText);
					spanTextLength = spanTextLength + txt.Length;
					if (splitChars)
						Multiply(txt);
					else
					{
						SpanElements.Add(new PositionedText(txt));
					}
				}
				else if (node.NodeType == XmlNodeType.Element && (node.Name == "tspan" || node.Name == "tref"))
				{
					// Nested spans load recursively; a path already set on this element is handed
					// down so the span follows the same path.
					SvgText t1 = new SvgText(this.Parent);
					t1.LoadFromXml((XmlElement)node);
					if (Path != null)
						t1.Path = Path;
					SpanElements.Add(t1);
				}
				else if (node.NodeType == XmlNodeType.Element && node.Name == "textPath")
				{
					SvgText t1 = new SvgText(this.Parent);
					t1.LoadFromXml((XmlElement)node);
					SpanElements.Add(t1);
				}
			}
			// A textPath uses xlink:href for its path, so only other elements treat it as a text
			// reference.
			if (xmlElement.Name == "textPath")
				return true;
			else
				return CopyFromXLink();
		}

		/// <summary>
		/// Copies attributes and properties from the element
		/// which is referenced by xlink
		/// </summary>
		/// <returns></returns>
		public bool CopyFromXLink()
		{
			// The first character of XLink is dropped to get the id, so "#title" looks up "title";
			// a missing target makes the load return false.
			if (XLink != "")
			{
				string refId = XLink.Remove(0, 1);
				SvgElement el = Parent.GetElementById(refId);
				if (el == null)
					return false;
				else
				{
					// The copy starts with empty spans, then shares the referenced element's span
					// list rather than cloning it, is restyled against this element and appended
					// as a span.
					SvgText t = (SvgText)el.Copy();
					t.SpanElements = ((SvgText)el).SpanElements;
					StyleParser st = new StyleParser(t);
					st.ParseStyle(this, true);
					t.CreateGdiObjects();
					t.TextContainer = this; //as we don't want to change the current text element
					SpanElements.Add(t);
					return true;
				}
			}
			return true;
		}

		/// <summary>
		/// Copies the path from element which is referenced by xlink
		/// </summary>
		/// <returns></returns>
		public GraphicsPath CopyPathFromXlink()
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			if (XLink != "")
			{
				string refId = XLink.Remove(0, 1);
				SvgElement el = Parent.GetElementById(refId);
				if (el != null)
				{
					return el.Path;
				}
			}
			return graphicsPath;
		}

		/// <summary>
		/// If the text is treated as separate char, we need to do a multiplication for every char
		/// </summary>
		/// <param name="text"></param>
		private void Multiply(String text)
		{
			// Each character becomes a copy of this element holding one PositionedText. With text
			// "abc" and x="10 20", a gets X 10, b gets 20, and c reuses 20 but has its x attribute
			// cleared, so layout steps on from the previous character when y is cleared too.
			for (int i = 0; i < text.Length; i++)
			{
				SvgText textcopy = (SvgText)Copy();
				textcopy.SpanElements.Add(new PositionedText(text[i].ToString()));
				if (i < xs.Length)
					textcopy.X = xs[i];
				else
				{
					if (xs.Length != 0)
						textcopy.X = xs[xs.Length - 1];
					else
						textcopy.X = x;
					textcopy.Attributes["x"] = null;
				}
				if (i < ys.Length)
					textcopy.Y = ys[i];
				else
				{
					if (ys.Length != 0)
						textcopy.Y = ys[ys.Length - 1];
					else
						textcopy.Y = y;
					textcopy.Attributes["y"] = null;
				}
				// Characters beyond the dx or dy list keep the value copied from this element.
				if (i < dxs.Length)
					textcopy.DX = dxs[i];
				if (i < dys.Length)
					textcopy.DY = dys[i];
				if (i < rs.Length)
					textcopy.Rotate = rs[i];
				else
				{
					if (rs.Length != 0)
						textcopy.Rotate = rs[rs.Length - 1];
					else
						textcopy.Rotate = Rotate;
				}
				SpanElements.Add(textcopy);

				if (i > 0) textcopy.Multiplied = true;

				StyleParser st = new StyleParser(textcopy);
				st.ParseStyle(this, true);
				textcopy.CreateGdiObjects();
				textcopy.TextContainer = this;
			}
		}

		/// <summary>
		/// Creates a new instance of the SvgText and copies all properties
		/// </summary>
		/// <returns></returns>
		public override SvgElement Copy()
		{
			// Every public property is copied by reflection, so reference-typed values are shared
			// with the original; Attributes gets a shallow Hashtable clone and the span and
			// transform lists start empty.
			SvgText text = new SvgText();
			System.Reflection.PropertyInfo[] pis = this.GetType().GetProperties();
			foreach (System.Reflection.PropertyInfo pi in pis)
			{
				pi.SetValue(text, pi.GetValue(this, null), null);
			}
			text.Attributes = (Hashtable)Attributes.Clone();
			text.SpanElements = new ArrayList();
			text.TransformCommands = new ArrayList();
			return text;
		}

		/// <summary>
		/// Returns the bounds for this text element
		/// </summary>
		/// <returns></returns>
		public override RectangleF GetBounds()
		{
			// Unions each span's bounds, a run's Bounds from the layout pass or a nested span's
			// own result, into the bounds field, which keeps its value between calls; run bounds
			// exist only after layout has filled them.
			RectangleF tmp = RectangleF.Empty;
			foreach (object el in SpanElements)
			{
				if (el is PositionedText)
					tmp = ((PositionedText)el).Bounds;
				else
					tmp = ((SvgText)el).GetBounds();

				if (bounds.IsEmpty)
					bounds = tmp;
				else
					bounds = RectangleF.Union(this.bounds, tmp);
			}
			return bounds;
		}

		/// <summary>
		/// Returns the complete text as string no matter if 
		/// it is assigned to textspan elements or not
		/// </summary>
		/// <returns></returns>
		public String GetText()
		{
			// Joins spans depth-first with a space after each and trims the trailing ones, so a
			// run "a" followed by a span holding "b" gives "a b".
			String text = "";
			foreach (object el in SpanElements)
			{
				if (el is PositionedText)
					text = text + ((PositionedText)el).Text;
				else if (el is SvgText)
					text = text + ((SvgText)el).GetText();
				text = text + " ";
			}
			return text.TrimEnd();
		}

		public ArrayList SpanElements
		{
			get { return spanElements; }
			set { spanElements = value; }
		}

		public SvgText TextContainer
		{
			get { return textContainer; }
			set { textContainer = value; }
		}

		public SvgTextDecoration Decoration
		{
			get { return decoration; }
			set { decoration = value; }
		}

		public float X
		{
			get { return x; }
			set { x = value; }
		}

		public float Y
		{
			get { return y; }
			set { y = value; }
		}

		public float DX
		{
			get { return dx; }
			set { dx = value; }
		}

		public float DY
		{
			get { return dy; }
			set { dy = value; }
		}

		public float Rotate
		{
			get { return rotate; }
			set { rotate = value; }
		}

		public float TextLength
		{
			get { return textLength; }
			set { textLength = value; }
		}
		public string LengthAdjust
		{
			get { return lengthAdjust; }
			set { lengthAdjust = value; }
		}

		public string XLink
		{
			get { return xlink; }
			set { xlink = value; }
		}

		public bool Multiplied
		{
			get { return multiplied; }
			set { multiplied = value; }
		}
	}
}
