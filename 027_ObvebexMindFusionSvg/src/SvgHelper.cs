using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Drawing;
using System.Diagnostics;
using System.Globalization;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Collections.Generic;

namespace Obvebex.MindFusion.Svg
{
	public class SvgHelper
	{
		/// <summary>
		/// Cached screen resolution; zero means not measured yet, so the first GetDpi call fills it
		/// in and later calls reuse it.
		/// </summary>
		private static float dpi = 0;


        /// <summary>
        /// When true, FlattenPath turns curves into line segments before drawing; FlattenQuality is
        /// the flatness passed to GraphicsPath.Flatten.
        /// </summary>
        public static bool FlattenPaths = false;
        public static float FlattenQuality = 0.25f;
       

		/// <summary>
		/// Measures the horizontal DPI once from a throwaway 1x1 bitmap and caches it in dpi. The
		/// bitmap and Graphics are disposed right away; only the number is kept.
		/// </summary>
		internal static float GetDpi()
		{
			if (dpi == 0)
			{
				using (Bitmap b = new Bitmap(1, 1)) {
                    using (Graphics g = Graphics.FromImage(b)) {
                        dpi = g.DpiX;
                    }
                }
            }
            return dpi;
		} // GetDpi

		/// <summary>
		/// Parses a length with an optional unit suffix into a float. Returns 0 for null or empty.
		/// Points, picas, millimetres, centimetres and inches are scaled by DPI/90; px, em and
		/// plain numbers are not, and "%" gives a fraction. For example, at 96 DPI mFactor is 96/90
		/// = 1.0667, so "12pt" becomes 12 * 1.25 * 1.0667 = 16, "50%" becomes 0.5 and "10px"
		/// becomes 10. The checks run in sequence, so when a value contains more than one suffix
		/// text, the last matching check sets the result.
		/// </summary>
		internal static float LengthToFloat(string value)
		{
			float Length = 0f;
			if (value == "" || value == null) return 0;
			
			string SLength = value;

			float _dpi = GetDpi();
			// default screen resolution
			if (_dpi == 0) _dpi = 90f;
			// magnification factor for use DPI different than 90
			float mFactor = _dpi / 90f;

			// Each branch cuts off the last one or two characters, so the unit must be at the very
			// end of the string. Convert.ToSingle parses with the invariant culture and throws
			// FormatException if the remaining text is not a number.
			if (value.Contains("%")) {
			    SLength = value.Substring(0, value.Length-1);
			    Length = (Convert.ToSingle(SLength, CultureInfo.InvariantCulture) / 100f);
            }
			if (value.Contains("px")) {
			    SLength = value.Substring(0, value.Length-2);
			    Length = Convert.ToSingle(SLength, CultureInfo.InvariantCulture);
            }
			if (value.Contains("pt")) {
			    SLength = value.Substring(0, value.Length-2);
			    Length = Convert.ToSingle(SLength, CultureInfo.InvariantCulture) * 1.25f * mFactor;
            }
			if (value.Contains("pc")) {
			    SLength = value.Substring(0, value.Length-2);
			    Length = Convert.ToSingle(SLength, CultureInfo.InvariantCulture) * 15f * mFactor;
            }
			if (value.Contains("mm")) {
			    SLength = value.Substring(0, value.Length-2);
			    Length = Convert.ToSingle(SLength, CultureInfo.InvariantCulture) * 3.543307f * mFactor;
            }
			if (value.Contains("cm")) {
			    SLength = value.Substring(0, value.Length-2);
			    Length = Convert.ToSingle(SLength, CultureInfo.InvariantCulture) * 35.43307f * mFactor;
            }
			if (value.Contains("in")) {
			    SLength = value.Substring(0, value.Length-2);
			    Length = Convert.ToSingle(SLength, CultureInfo.InvariantCulture) * 90f * mFactor;
            }
			if (value.Contains("em")) {
			    SLength = value.Substring(0, value.Length-2);
			    Length = Convert.ToSingle(SLength, CultureInfo.InvariantCulture);
            }

			// No unit branch changed SLength, so the whole string is parsed as a plain number.
			if (SLength == value) 
				Length = Convert.ToSingle(SLength, CultureInfo.InvariantCulture);
			return(Length);
		} // LengthToFloat
        /// <summary>
        /// Same conversion as LengthToFloat(string), except that a null or empty value returns
        /// defaultValue instead of 0. The two bodies are kept in step by hand, so a unit change
        /// must be made in both.
        /// </summary>
        internal static float LengthToFloat(string value, float defaultValue)

		{
			float Length = 0f;
			if (value == "" || value == null) return(defaultValue);
			
			string SLength = value;


			float _dpi = GetDpi();
			// default screen resolution
			if (_dpi == 0) _dpi = 90f;
			// magnification factor for use DPI different than 90
			float mFactor = _dpi / 90f;

			if (value.Contains("%")) {
			    SLength = value.Substring(0, value.Length - 1);
			    Length = (Convert.ToSingle(SLength, CultureInfo.InvariantCulture) / 100f);
            }
			if (value.Contains("px")) {
			    SLength = value.Substring(0, value.Length - 2);
			    Length = Convert.ToSingle(SLength, CultureInfo.InvariantCulture);
            }
			if (value.Contains("pt")) {
			    SLength = value.Substring(0, value.Length - 2);
			    Length = Convert.ToSingle(SLength, CultureInfo.InvariantCulture) * 1.25f * mFactor;
            }
			if (value.Contains("pc")) {
			    SLength = value.Substring(0, value.Length - 2);
			    Length = Convert.ToSingle(SLength, CultureInfo.InvariantCulture) * 15f * mFactor;
            }
			if (value.Contains("mm")) {
			    SLength = value.Substring(0, value.Length - 2);
			    Length = Convert.ToSingle(SLength, CultureInfo.InvariantCulture) * 3.543307f * mFactor;
            }
			if (value.Contains("cm")) {
			    SLength = value.Substring(0, value.Length - 2);
			    Length = Convert.ToSingle(SLength, CultureInfo.InvariantCulture) * 35.43307f * mFactor;
            }
			if (value.Contains("in")) {
			    SLength = value.Substring(0, value.Length - 2);
			    Length = Convert.ToSingle(SLength, CultureInfo.InvariantCulture) * 90f * mFactor;
            }
			if (value.Contains("em")) {
			    SLength = value.Substring(0, value.Length - 2);
			    Length = Convert.ToSingle(SLength, CultureInfo.InvariantCulture);
            }

			if (SLength == value) 
				Length = Convert.ToSingle(SLength, CultureInfo.InvariantCulture);
			return(Length);
		} // LengthToFloat

		/// <summary>
		/// Converts a list of lengths into an array, one LengthToFloat result per item. Returns
		/// null for null, empty or "none". The input goes through PathParser.Normalize first and is
		/// then split on commas, with empty items dropped.
		/// </summary>
		internal static float[] LengthToFloatArray(string value)
		{
			if (value == ""  || value == null || value == "none")
				return(null);

			string[] typeOfLengthArray;
			string typeOfLength;

			typeOfLength = PathParser.Normalize(value);
			typeOfLengthArray = typeOfLength.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);
			
			float[] lengthArray = new float[typeOfLengthArray.Length];

			for (int i=0;i<typeOfLengthArray.Length;i++)
			{
				float res = LengthToFloat(typeOfLengthArray[i]);
				lengthArray[i] = res;
			}			
			return(lengthArray);
		} //LengthToFloatArray
		
		/// <summary>
		/// Fills exactly one of the two outputs. pArray starts as an empty array and pFloat as 0. A
		/// value containing a space or comma is read as a list into pArray (which can become null
		/// for "none"); otherwise it is read as a single length into pFloat. value must not be
		/// null.
		/// </summary>
		internal static void LengthToFloatOrArray(string value, ref float pFloat, ref float[] pArray)
		{
			// init
			pArray = new float[0]; pFloat = 0;
			// list of values
			if (value.Contains(" ") || value.Contains(","))
				pArray = LengthToFloatArray(value);
			else
			// maybe single value
				pFloat = LengthToFloat(value);
		}

		/// <summary>
		/// Capitalises the first letter after each whitespace run and lowercases every other
		/// non-whitespace character, e.g. "dark RED" becomes "Dark Red". GetColor relies on this to
		/// match Color.FromName names.
		/// </summary>
		internal static string ProperCase(string stringInput)
		{
			// converts stringInput to Proper casing.
			StringBuilder sb = new StringBuilder();

			// Starts as true so that the very first letter is capitalised.
			bool bSeenWhiteSpace = true;

			foreach (char c in stringInput)
			{
				char charToAdd = c;

				if (Char.IsWhiteSpace(c))
				{
					bSeenWhiteSpace = true;
				}
				else
				{
					if (Char.IsLetter(charToAdd) && bSeenWhiteSpace)
					{
						// seen whitespace and current char is a letter, make it uppercase...
						charToAdd = Char.ToUpper(charToAdd);
					}
					else
					{
						// just make it lower case...
						charToAdd = Char.ToLower(charToAdd);                       
					}

					// next lower case letter can't be the first character of a word
					bSeenWhiteSpace = false;                    
				}

				sb.Append(charToAdd);
			}

			return sb.ToString();
		}

		/// <summary>
		/// Removes tabs, newlines and several control characters, collapses runs of spaces to one
		/// and trims the ends. For example, "a\t  b " becomes "a b".
		/// </summary>
		internal static string Strip(string value)
		{			
			string res = value;

			res = res.Replace("\t", string.Empty);
			res = res.Replace("\n", string.Empty);
			res = res.Replace("\r", string.Empty);
			res = res.Replace("\x07", string.Empty);
			res = res.Replace("\x08", string.Empty);
			res = res.Replace("\x0B", string.Empty);
			res = res.Replace("\x0C", string.Empty);

			// A single Replace pass turns four spaces into two, so it repeats until no double
			// space is left.
			while (res.IndexOf("  ") > -1)
				res = res.Replace("  " , " ");

			res = res.Trim();

			return(res);
		} // Strip

		/// <summary>
		/// Keeps only the first entry of a comma list and removes single quotes, e.g. "'Arial',
		/// sans-serif" becomes "Arial". Double quotes are left in place.
		/// </summary>
		internal static string StringStrip(string value)
		{			
			string res = Strip(value);

			if (res.Contains(","))
				res = res.Substring(0, res.IndexOf(","));

            if (res.Contains("'")) 
				res = res.Replace("'", "");

			return(res);
		}

		/// <summary>
		/// An absent or empty fill falls back to black, and "none" gives transparent. The result is
		/// a boxed object, so callers must cast it.
		/// </summary>
		internal static object GetFillColor(string value)
		{			
			if(value == null)
				return(Color.Black);
			else if(value == "")
				return(Color.Black);
			else if(value == "none")
				return(Color.Transparent);
			else
				return(GetColor(value));
		} //GetFillColor		
		/// <summary>
		/// Unlike fill, an absent or empty stroke is transparent, so by default nothing is stroked.
		/// </summary>
		internal static object GetStrokeColor(string value)
		{			
			if(value == null)
				return(Color.Transparent);
			else if(value == "")
				return(Color.Transparent);
			else if(value == "none")
				return(Color.Transparent);
			else
				return(GetColor(value));
		} //GetStrokeColor

		/// <summary>
		/// Accepts hsla(), hsl(), rgba(), rgb(), #hex or a colour name. The function forms strip
		/// the prefix and "(" along with the final ")", then split on commas. The "hsla" and "rgba"
		/// checks come before "hsl" and "rgb" because the shorter prefixes would also match. Fewer
		/// components than expected throw IndexOutOfRangeException. A name not known to
		/// Color.FromName gives a colour whose ARGB is all zero.
		/// </summary>
		internal static object GetColor(string value)
		{			
			// The hue goes through LengthToFloat. Saturation and lightness use the 0-240 scale of
			// GetChannel, and alpha is applied after converting HSL to RGB.
			if (value.StartsWith("hsla")) //there is no .NET color that has alfa channel, so use HSLAColor
			{
				string colorString = value.Remove(0, 5);
				colorString = colorString.Remove((colorString.Length-1), 1);
				string[] colorValue = colorString.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);
				HSLColor colorHSL = new HSLColor(LengthToFloat(colorValue[0]), GetChannel(colorValue[1]), GetChannel(colorValue[2]));
				Color color = (Color)colorHSL;
				return(Color.FromArgb(GetAlpha(colorValue[3]), color.R, color.G, color.B));				
			} //end if hsla
			else if (value.StartsWith("hsl"))
			{
				string colorString = value.Remove(0, 4);
				colorString = colorString.Remove((colorString.Length-1), 1);
				string[] colorValue = colorString.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);
				HSLColor colorHSL = new HSLColor(LengthToFloat(colorValue[0]), GetChannel(colorValue[1]), GetChannel(colorValue[2]));
				return((Color)colorHSL);
			} //end if hsl
			else if (value.StartsWith("rgba"))
			{
				string colorString = value.Remove(0, 5);
				colorString = colorString.Remove((colorString.Length-1), 1);
				string[] colorValue = colorString.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);
				return(Color.FromArgb(GetAlpha(colorValue[3]), GetColorChannel(colorValue[0]),GetColorChannel(colorValue[1]), GetColorChannel(colorValue[2])));
			} //end if rgba
			else if (value.StartsWith("rgb"))
			{
				string colorString = value.Remove(0, 4);
				colorString = colorString.Remove((colorString.Length-1), 1);
				string[] colorValue = colorString.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);
				return(Color.FromArgb(GetColorChannel(colorValue[0]),GetColorChannel(colorValue[1]), GetColorChannel(colorValue[2])));
			} //end if rgb
			else if (value.StartsWith("#"))
				return(ColorTranslator.FromHtml(value));
			else
				return(Color.FromName(SvgHelper.ProperCase(value)));
		} //GetColor

		/// <summary>
		/// Maps an opacity from 0..1 to 0..255 and truncates, e.g. "0.5" gives 127. A value outside
		/// 0..1 leads Color.FromArgb to throw.
		/// </summary>
		internal static int GetAlpha(string value)
		{
			return((int)(255*Convert.ToDouble(value)));
		}

		/// <summary>
		/// An RGB channel is either an integer 0-255 or a percentage of 255, e.g. "50%" gives 127.
		/// An integer with a decimal point throws FormatException.
		/// </summary>
		internal static int GetColorChannel(string value)
		{
			if (value.EndsWith("%"))
				return((int)(255 * Convert.ToDouble(value.Substring(0, value.Length-1)) / 100));
			else
				return(Convert.ToInt32(value));
		} //GetColorChannel

		/// <summary>
		/// Like GetColorChannel, but percentages are mapped onto 0-240, the range HSLColor takes,
		/// e.g. "50%" gives 120.
		/// </summary>
		internal static int GetChannel(string value)
		{
			if (value.EndsWith("%"))
				return((int)(240 * Convert.ToDouble(value.Substring(0, value.Length-1)) / 100));
			else
				return(Convert.ToInt32(value));
		}		

		/// <summary>
		/// Returns only direct element children with an exact name match. Text, comments and deeper
		/// descendants are skipped. The list is empty when nothing matches.
		/// </summary>
		internal static List<XmlElement> GetChildrenByNodeName(XmlElement element, string nodeName)
		{
            List<XmlElement> retList = new List<XmlElement>();
			
            for(int i = 0; i < element.ChildNodes.Count; i++)
			{
				if (element.ChildNodes[i] is XmlElement)
				{
                    if (((XmlElement)element.ChildNodes[i]).Name == nodeName)
                        retList.Add((XmlElement)element.ChildNodes[i]);			
				}
			}
			return(retList);
		} //GetChildrenByNodeName

		/// <summary>
		/// Walks up the ancestors until one's Name equals nodeName. The walk stops at the first
		/// ancestor that is not an XmlElement, such as the owning XmlDocument. element must be
		/// attached to a tree, since a null ParentNode throws.
		/// </summary>
		internal static bool IsChildOf(XmlElement element, string nodeName)
        {
			if(element.ParentNode.Name == nodeName)
				return(true);
			else if (element.ParentNode is XmlElement)
				return(IsChildOf((XmlElement)element.ParentNode, nodeName));
			return(false);
		}

		/// <summary>
		/// Finds the first "g" descendant of parent whose serialised markup equals child's.
		/// Matching is by text, not by reference, so an identical copy elsewhere in the tree also
		/// matches. Returns null when there is none.
		/// </summary>
		internal static XmlElement GetChildContainer(XmlElement parent, XmlElement child)
		{
			// cast to superset of XmlNode
			XmlNodeList list = parent.GetElementsByTagName("g");

			for(int i = 0; i < list.Count; i++)
			{
				if (list[i] is XmlElement)
				{
					if (((XmlElement)list[i]).OuterXml == child.OuterXml)
						return((XmlElement)list[i]);
				}
			}

			return(null);

		} //GetChildContainer

		/// <summary>
		/// Removes every direct "g" child except those whose markup equals skipChild. Passing null
		/// removes them all.
		/// </summary>
		internal static void RemoveContainers(XmlElement parent, XmlElement skipChild)
		{
			// The loop runs backwards so that RemoveChild does not shift the indices of children
			// not yet visited.
			for (int i = parent.ChildNodes.Count - 1; i >= 0; i--)
			{
				if(parent.ChildNodes[i].Name == "g")
				{
					if (skipChild != null)
					{
						if(parent.ChildNodes[i].OuterXml != skipChild.OuterXml)
							parent.RemoveChild(parent.ChildNodes[i]);
					} //end if skipChild != null
					else
						parent.RemoveChild(parent.ChildNodes[i]);
				} //end if parent.ChildNodes[i].Name == "g"
			}
		} //RemoveContainers

		/// <summary>
		/// The inverse test of IsChildOf: true only when no ancestor up to the document is named
		/// nodeName. It has the same precondition that the element is attached.
		/// </summary>
		internal static bool IsTopLevel(XmlElement element, string nodeName)
		{
			if (element.ParentNode.Name == nodeName)
				return false;
			else
			{
				if (element.ParentNode is XmlElement)
					return(IsTopLevel((XmlElement)element.ParentNode, nodeName));
				else
					return(true);
			}
		} //IsTopLevel

		/// <summary>
		/// Takes the first listed family name. If the system does not have it, FontFamily throws
		/// ArgumentException and "Times New Roman" is used instead. The caller owns the returned
		/// FontFamily and should dispose it.
		/// </summary>
		internal static System.Drawing.FontFamily GetFontFamily(string value)
		{			
			string res = StringStrip(value);
			System.Drawing.FontFamily resFont = null;
			try
			{
				resFont = new System.Drawing.FontFamily(res);
			}
			catch (System.ArgumentException)
			{
				resFont = new System.Drawing.FontFamily("Times New Roman");
			}
			return(resFont);
		}

		/// <summary>
		/// Returns the unit suffix the same way LengthToFloat detects it, with later checks
		/// winning. Returns "" when no unit is present.
		/// </summary>
		internal static string GetFontSizeUnit(string value)
		{
			if (value == "" || value == null)
				return("");

			string FontSizeUnit = "";

			if (value.Contains("%"))
				FontSizeUnit = "%";
			if(value.Contains("px"))
				FontSizeUnit = "px";
			if(value.Contains("pt"))
				FontSizeUnit = "pt";
			if(value.Contains("pc"))
				FontSizeUnit = "pc";
			if(value.Contains("mm"))
				FontSizeUnit = "mm";
			if(value.Contains("cm"))
				FontSizeUnit = "cm";
			if(value.Contains("in"))
				FontSizeUnit = "in";
			if(value.Contains("em"))
				FontSizeUnit = "em";

			return(FontSizeUnit);
		}

		/// <summary>
		/// Follows TextContainer links up to the outermost SvgText and returns element itself when
		/// it has no container.
		/// </summary>
		internal static SvgText GetTopTextContainer(SvgText element)
		{
			if (element.TextContainer != null) 
			{
				element = GetTopTextContainer(element.TextContainer);
			}
			
			return(element);
		}

        /// <summary>
        /// Draws s along graphicsPath and returns the point where the text ended, so the next run
        /// can continue from it. A path ending in a closed subpath first gets an explicit line back
        /// to its first point, so the text can also follow the closing edge. Note that this changes
        /// the caller's path.
        /// </summary>
        internal static PointF DrawTextOnPath
	    (
		    Obvebex.MindFusion.Drawing.IGraphics graphics,
            string                          s, 
            PositionedText                  element,
            Font                            font, 
            Pen                             pen,
            Brush                           brush, 
            float                           rotateDegree,
            GraphicsPath                    graphicsPath, 
            PointF                          startPoint,
            float                           dx,
            float                           dy)
        {
            // Close path
            if (graphicsPath.PathTypes[graphicsPath.PathTypes.Length - 1] == 129)
            {
                // 129 is PathPointType.Line combined with CloseSubpath (0x80), so the last point
                // ends a closed figure.
                PointF p = graphicsPath.PathPoints[0];
                PointF pf = graphicsPath.PathPoints[graphicsPath.PathPoints.Length - 1];
                graphicsPath.AddLine(pf, p);
            }

		    TextOnPath textOnPath = new TextOnPath();
			textOnPath.DrawTextOnPath
				(graphics, 
				s, 
				element,
				font,
				pen,
				brush, 
				rotateDegree,
				graphicsPath,
				startPoint,
				dx, 
				dy);
            // return the last point where the string ended
            return textOnPath.LastPoint;
        } //end DrawTextOnPath


        #region helper primitive methods from .NET GraphicsPath class


        /// <summary>
        /// Adds a spline curve to the current figure.
        /// </summary>
        /// <param name="points">An array of PointF structures that define the spline.</param>
        /// <returns></returns>
        /// <remarks>
        /// The cardinal spline passes through each point in the array. 
        /// A subpath is started at points[0], 
        /// ends at points[count – 1], 
        /// and passes through all of the points in the array. 
        /// Before, after, and between the endpoints of the curve, the methods draws cardinal splines using phantom points 
        /// that are extrapolated from the points you pass to this method. 
        /// If the first point equals the last point, the spline is closed. When another figure is in the path, 
        /// the endpoint of the last figure is connected to the startpoint of the curve by a straight line.
        /// </remarks>
        public static GraphicsPath Curve2Path(PointF[] points)
        {
	        // The caller owns the returned path and must dispose it; the same holds for every
	        // *2Path helper below.
	        GraphicsPath p = new GraphicsPath();
			p.AddCurve(points);
			return p;
        }


        /// <summary>
        /// Adds a spline curve to the current figure.
        /// </summary>
        /// <param name="points">An array of PointF structures that define the spline.</param>
        /// <returns></returns>
        /// <remarks>
        /// The cardinal spline passes through each point in the array.
        /// A subpath is started at points[0],
        /// ends at points[count – 1],
        /// and passes through all of the points in the array. 
        /// Before, after, and between the endpoints of the curve,
        /// the methods draws cardinal splines using phantom points that are extrapolated from the points you pass to this method. 
        /// If the first point equals the last point, the spline is closed. When another figure is in the path,
        /// the endpoint of the last figure is connected to the startpoint of the curve by a straight line.
        /// </remarks>
        public static GraphicsPath Curve2Path(Point[] points)
        {
	        GraphicsPath p = new GraphicsPath();
			p.AddCurve(points);
			return p;
        }

        /// <summary>
        /// Adds a closed curve to this path. A cardinal spline curve is used because the curve is constrained to pass through each of the points.
        /// </summary>
        /// <param name="points">An array of Point structures that represents the points that define the curve. </param>
        /// <returns></returns>
        public static GraphicsPath ClosedCurve2Path(Point[] points)
        {
	        GraphicsPath p = new GraphicsPath();
			p.AddClosedCurve(points);
			return p;
        }

        /// <summary>
        /// Adds a closed curve to this path. A cardinal spline curve is used because the curve is constrained to pass through each of the points.
        /// </summary>
        /// <param name="points">An array of Point structures that represents the points that define the curve. </param>
        /// <returns></returns>
        public static GraphicsPath ClosedCurve2Path(PointF[] points)
        {
	        GraphicsPath p = new GraphicsPath();
			p.AddClosedCurve(points);
			return p;
        }

        /// <summary>
        /// Adds a sequence of connected Bézier curves to the current figure.
        /// </summary>
        /// <param name="points">An array of Point structures that define the Bézier curves.</param>
        /// <returns></returns>
        /// <remarks>
        /// The array must consist of endpoints and control points that populate the curve: points[0] contains the starting point of the first curve, 
        /// points[1] and points[2] contain the control points of the first curve, points[3] contains the ending point of the first curve and the starting point of the second, 
        /// points[4] and points[5] contain the control points of the second curve, points[6] contains the ending point of the second curve and the starting point of the third, 
        /// and so on.
        ///The length of the points array must be 3n + 1, where n is the number of Bézier curves.
        /// </remarks>
        public static GraphicsPath Beziers2Path(Point[] points)
        {
            GraphicsPath p = new GraphicsPath();
			p.AddBeziers(points);
			return p;
        }

        /// <summary>
        /// Adds a sequence of connected Bézier curves to the current figure.
        /// </summary>
        /// <param name="points">An array of Point structures that define the Bézier curves.</param>
        /// <returns></returns>
        /// <remarks>
        /// The array must consist of endpoints and control points that populate the curve: points[0] contains the starting point of the first curve, 
        /// points[1] and points[2] contain the control points of the first curve, points[3] contains the ending point of the first curve and the starting point of the second, 
        /// points[4] and points[5] contain the control points of the second curve, points[6] contains the ending point of the second curve and the starting point of the third, 
        /// and so on.
        ///The length of the points array must be 3n + 1, where n is the number of Bézier curves.
        /// </remarks>
        public static GraphicsPath Beziers2Path(PointF[] points)
        {
            GraphicsPath p = new GraphicsPath();
			p.AddBeziers(points);
			return p;
        }

        /// <summary>
        /// Adds a cubic Bézier curve to the current figure.
        /// </summary>
        /// <param name="x1">The x-coordinate of the starting point of the curve.</param>
        /// <param name="y1">The y-coordinate of the starting point of the curve.</param>
        /// <param name="x2">The x-coordinate of the first control point of the curve.</param>
        /// <param name="y2">The y-coordinate of the first control point of the curve.</param>
        /// <param name="x3">The x-coordinate of the second control point of the curve.</param>
        /// <param name="y3">The y-coordinate of the second control point of the curve.</param>
        /// <param name="x4">The x-coordinate of the ending point of the curve.</param>
        /// <param name="y4">The y-coordinate of the ending point of the curve.</param>
        /// <returns></returns>
        public static GraphicsPath Bezier2Path(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4)
        {
	        GraphicsPath p = new GraphicsPath();
			p.AddBezier(x1, y1, x2, y2, x3, y3, x4, y4);
			return p;
        }

        /// <summary>
        /// Adds a cubic Bézier curve to the current figure.
        /// </summary>
        /// <param name="pt1">A Point structure that represents the starting point of the curve.</param>
        /// <param name="pt2">A Point structure that represents the first control point for the curve.</param>
        /// <param name="pt3">A PointF structure that represents the second control point for the curve.</param>
        /// <param name="pt4">A Point structure that represents the ending point of the curve.</param>
        /// <returns></returns>
        public static GraphicsPath Bezier2Path(Point pt1, Point pt2, Point pt3, Point pt4)
        {
	        GraphicsPath p = new GraphicsPath();
			p.AddBezier(pt1, pt2, pt3, pt4);
			return p;
        }

        /// <summary>
        /// Adds a cubic Bézier curve to the current figure.
        /// </summary>
        /// <param name="pt1">A PointF structure that represents the starting point of the curve.</param>
        /// <param name="pt2">A PointF structure that represents the first control point for the curve.</param>
        /// <param name="pt3">A PointF structure that represents the second control point for the curve.</param>
        /// <param name="pt4">A PointF structure that represents the ending point of the curve.</param>
        /// <returns></returns>
        public static GraphicsPath Bezier2Path(PointF pt1, PointF pt2, PointF pt3, PointF pt4)
        {
	        GraphicsPath p = new GraphicsPath();
			p.AddBezier(pt1, pt2, pt3, pt4);
			return p;
        }

        /// <summary>
        /// Arc2Paths an arc of an ellipse to the current figure. 
        /// </summary>
        /// <param name="x">The x-coordinate of the upper-left corner of the bounding rectangle that defines the ellipse from which the arc is drawn.</param>
        /// <param name="y">The y-coordinate of the upper-left corner of the bounding rectangle that defines the ellipse from which the arc is drawn.</param>
        /// <param name="width">Width of the bounding rectangle that defines the ellipse from which the arc is drawn.</param>
        /// <param name="heigth">Height of the bounding rectangle that defines the ellipse from which the arc is drawn.</param>
        /// <param name="startAngle">Angle in degrees measured clockwise from the x-axis to the starting point of the arc.</param>
        /// <param name="sweepAngle">Angle in degrees measured clockwise from the startAngle parameter to ending point of the arc.</param>
        public static GraphicsPath Arc2Path(int x, int y, int width, int heigth, float startAngle, float sweepAngle)
        {
	        GraphicsPath p = new GraphicsPath();
			p.AddArc(x, y, width, heigth, startAngle, sweepAngle);
			return p;
        }

        /// <summary>
        /// Arc2Paths an arc of an ellipse to the current figure. 
        /// </summary>
        /// <param name="x">The x-coordinate of the upper-left corner of the bounding rectangle that defines the ellipse from which the arc is drawn.</param>
        /// <param name="y">The y-coordinate of the upper-left corner of the bounding rectangle that defines the ellipse from which the arc is drawn.</param>
        /// <param name="width">Width of the bounding rectangle that defines the ellipse from which the arc is drawn.</param>
        /// <param name="heigth">Height of the bounding rectangle that defines the ellipse from which the arc is drawn.</param>
        /// <param name="startAngle">Angle in degrees measured clockwise from the x-axis to the starting point of the arc.</param>
        /// <param name="sweepAngle">Angle in degrees measured clockwise from the startAngle parameter to ending point of the arc.</param>
        public static GraphicsPath Arc2Path(float x, float y, float width, float heigth, float startAngle, float sweepAngle)
        {
	        GraphicsPath p = new GraphicsPath();
			p.AddArc(x, y, width, heigth, startAngle, sweepAngle);
			return p;
        }

        /// <summary>
        /// Arc2Paths an arc of an ellipse to the current figure. 
        /// </summary>
        /// <param name="rect">A Rectangle structure that represents the bounding rectangle that defines the ellipse from which the arc is drawn.</param>
        /// <param name="startAngle">Angle in degrees measured clockwise from the x-axis to the starting point of the arc.</param>
        /// <param name="sweepAngle">Angle in degrees measured clockwise from the startAngle parameter to ending point of the arc.</param>
        /// <returns></returns>
        public static GraphicsPath Arc2Path(Rectangle rect, float startAngle, float sweepAngle)
        {
	        GraphicsPath p = new GraphicsPath();
			p.AddArc(rect, startAngle, sweepAngle);
			return p;
        }

        /// <summary>
        /// Arc2Paths an arc of an ellipse to the current figure.
        /// </summary>
        /// <param name="rect">A RectangleF structure that represents the bounding rectangle that defines the ellipse from which the arc is drawn.</param>
        /// <param name="startAngle">Angle in degrees measured clockwise from the x-axis to the starting point of the arc.</param>
        /// <param name="sweepAngle">Angle in degrees measured clockwise from the startAngle parameter to ending point of the arc.</param>
        /// <returns></returns>
        public static GraphicsPath Arc2Path(RectangleF rect, float startAngle, float sweepAngle)
        {
	        GraphicsPath p = new GraphicsPath();
			p.AddArc(rect, startAngle, sweepAngle);
			return p;
        }

        /// <summary>
        /// Adds the outline of a pie shape to the current figure. A pie shape is an elliptical arc intersected by radii to the center of the ellispe. 
        /// </summary>
        /// <param name="rect">A RectangleF structure that represents the bounding rectangle that defines the ellipse from which the pie shape is drawn.</param>
        /// <param name="startAngle">Angle in degrees measured clockwise from the x-axis to the starting point of the pie shape outline.</param>
        /// <param name="sweepAngle">Angle in degrees measured clockwise from the startAngle parameter to ending point of the pie shape outline.</param>
        /// <returns></returns>
        public static GraphicsPath Pie2Path(RectangleF rect, float startAngle, float sweepAngle)
        {
	        GraphicsPath p = new GraphicsPath();
			// The rectangle is truncated to integers before the pie is added, so fractional
			// positions and sizes are lost. For example, (0.9, 0, 10.7, 5) becomes (0, 0, 10, 5).
			p.AddPie((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height, startAngle, sweepAngle);
			return p;
        }

        /// <summary>
        /// Adds the outline of a pie shape to the current figure. A pie shape is an elliptical arc intersected by radii to the center of the ellispe. 
        /// </summary>
        /// <param name="rect">A RectangleF structure that represents the bounding rectangle that defines the ellipse from which the pie shape is drawn.</param>
        /// <param name="startAngle">Angle in degrees measured clockwise from the x-axis to the starting point of the pie shape outline.</param>
        /// <param name="sweepAngle">Angle in degrees measured clockwise from the startAngle parameter to ending point of the pie shape outline.</param>
        /// <returns></returns>
        public static GraphicsPath Pie2Path(Rectangle rect, float startAngle, float sweepAngle)
        {
	        GraphicsPath p = new GraphicsPath();
			p.AddPie(rect, startAngle, sweepAngle);
			return p;
        }

        /// <summary>
        /// Adds the outline of a pie shape to the current figure. A pie shape is an elliptical arc intersected by radii to the center of the ellispe. 
        /// </summary>
        /// <param name="x">The x-coordinate of the upper-left corner of the bounding rectangle that defines the ellipse from which the pie shape is drawn.</param>
        /// <param name="y">The y-coordinate of the upper-left corner of the bounding rectangle that defines the ellipse from which the pie shape is drawn.</param>
        /// <param name="width">Width of the bounding rectangle that defines the ellipse from which the pie shape is drawn.</param>
        /// <param name="heigth">Height of the bounding rectangle that defines the ellipse from which the pie shape is drawn.</param>
        /// <param name="startAngle">Angle in degrees measured clockwise from the x-axis to the starting point of the pie shape outline.</param>
        /// <param name="sweepAngle">Angle in degrees measured clockwise from the startAngle parameter to ending point of the pie shape outline.</param>
        /// <returns></returns>
        public static GraphicsPath Pie2Path(float x, float y, float width, float heigth, float startAngle, float sweepAngle)
        {
	        GraphicsPath p = new GraphicsPath();
			p.AddPie(x, y, width, heigth, startAngle, sweepAngle);
			return p;
        }

        /// <summary>
        /// Adds the outline of a pie shape to the current figure. A pie shape is an elliptical arc intersected by radii to the center of the ellispe. 
        /// </summary>
        /// <param name="x">The x-coordinate of the upper-left corner of the bounding rectangle that defines the ellipse from which the pie shape is drawn.</param>
        /// <param name="y">The y-coordinate of the upper-left corner of the bounding rectangle that defines the ellipse from which the pie shape is drawn.</param>
        /// <param name="width">Width of the bounding rectangle that defines the ellipse from which the pie shape is drawn.</param>
        /// <param name="heigth">Height of the bounding rectangle that defines the ellipse from which the pie shape is drawn.</param>
        /// <param name="startAngle">Angle in degrees measured clockwise from the x-axis to the starting point of the pie shape outline.</param>
        /// <param name="sweepAngle">Angle in degrees measured clockwise from the startAngle parameter to ending point of the pie shape outline.</param>
        /// <returns></returns>
        public static GraphicsPath Pie2Path(int x, int y, int width, int heigth, float startAngle, float sweepAngle)
        {
	        GraphicsPath p = new GraphicsPath();
			p.AddPie(x, y, width, heigth, startAngle, sweepAngle);
			return p;
        }

        /// <summary>
        /// Adds an ellipse to the current path. The ellipse is centered on the specified point, and has the specified width and height.
        /// </summary>
        /// <param name="x">The x-coordinate of the upper-left corner of the bounding rectangle that defines the ellipse.</param>
        /// <param name="y">The y-coordinate of the upper-left corner of the bounding rectangle that defines the ellipse.</param>
        /// <param name="width">Width of the bounding rectangle that defines the ellipse.</param>
        /// <param name="heigth">Height of the bounding rectangle that defines the ellipse.</param>
        /// <returns></returns>
        public static GraphicsPath Ellipse2Path(int x, int y, int width, int heigth)
        {
			return SvgHelper.Ellipse2Path((float)x, (float)y, (float)width, (float)heigth);
        }

        /// <summary>
        /// Adds an ellipse to the current path. The ellipse is centered on the specified point, and has the specified width and height.
        /// </summary>
        /// <param name="x">The x-coordinate of the upper-left corner of the bounding rectangle that defines the ellipse.</param>
        /// <param name="y">The y-coordinate of the upper-left corner of the bounding rectangle that defines the ellipse.</param>
        /// <param name="width">Width of the bounding rectangle that defines the ellipse.</param>
        /// <param name="heigth">Height of the bounding rectangle that defines the ellipse.</param>
        /// <returns></returns>
        public static GraphicsPath Ellipse2Path(float x, float y, float width, float heigth)
        {
	        GraphicsPath p = new GraphicsPath();
			p.AddEllipse(x, y, width, heigth);
			return p;
        }

        /// <summary>
        /// Adds an ellipse to the current path. The ellipse is centered on the specified point, and has the specified width and height.
        /// </summary>
        /// <param name="rect">A Rectangle structure that represents the bounding rectangle that defines the ellipse.</param>
        /// <returns></returns>
        public static GraphicsPath Ellipse2Path(Rectangle rect)
        {
			GraphicsPath p = new GraphicsPath();
			p.AddEllipse(rect);
			return p;
        }

        /// <summary>
        /// Adds an ellipse to the current path. The ellipse is centered on the specified point, and has the specified width and height.
        /// </summary>
        /// <param name="rect">A RectangleF structure that represents the bounding rectangle that defines the ellipse.</param>
        /// <returns></returns>
        public static GraphicsPath Ellipse2Path(RectangleF rect)
        {
	        GraphicsPath p = new GraphicsPath();
			p.AddEllipse(rect);
			return p;
        }

        /// <summary>
        /// Adds a sequence of connected lines to the current path.
        /// </summary>
        /// <param name="points">An array of PointF structures that represent the points of line.</param>
        /// <returns></returns>
        public static GraphicsPath Lines2Path(PointF[] points)
        {
            GraphicsPath p = new GraphicsPath();
            p.AddLines(points);
            return p;
        }


        /// <summary>
        /// Adds a sequence of connected lines to the current path.
        /// </summary>
        /// <param name="points">An array of Point structures that represent the points of line.</param>
        /// <returns></returns>
        public static GraphicsPath Lines2Path(Point[] points)
        {
            GraphicsPath p = new GraphicsPath();
            p.AddLines(points);
            return p;
        }

        /// <summary>
        /// Adds a line segment to this path from the last point in the path to the point specified by the coordinate pair (x2,y2).
        /// </summary>
        /// <param name="x1">The x-coordinate of the starting point.</param>
        /// <param name="y1">The y-coordinate of the starting point.</param>
        /// <param name="x2">The x-coordinate of the ending point.</param>
        /// <param name="y2">The y-coordinate of the ending point.</param>
        /// <returns></returns>
        public static GraphicsPath Line2Path(float x1, float y1, float x2, float y2)
        {
            GraphicsPath p = new GraphicsPath();
            p.AddLine(x1, y1, x2, y2);
            return p;
        }

        /// <summary>
        /// Adds a line segment to this path from the last point in the path to the point specified by the coordinate pair (x2,y2).
        /// </summary>
        /// <param name="x1">The x-coordinate of the starting point.</param>
        /// <param name="y1">The y-coordinate of the starting point.</param>
        /// <param name="x2">The x-coordinate of the ending point.</param>
        /// <param name="y2">The y-coordinate of the ending point.</param>
        /// <returns></returns>
        public static GraphicsPath Line2Path(int x1, int y1, int x2, int y2)
        {
			return SvgHelper.Line2Path((float)x1, (float)y1, (float)x2, (float)y2);
        }
        /// <summary>
        /// Adds a line segment to this path from the last point in the path to the point specified by the coordinate pair (x2,y2).
        /// </summary>
        /// <param name="pt1">A PointF structure that represents the starting point.</param>
        /// <param name="pt2">A PointF structure that represents the ending point.</param>
        /// <returns></returns>
        public static GraphicsPath Line2Path(PointF pt1, PointF pt2)
        {
            GraphicsPath p = new GraphicsPath();
            p.AddLine(pt1, pt2);
            return p;
        }
        /// <summary>
        /// Adds a line segment to this path from the last point in the path to the point specified by the coordinate pair (x2,y2).
        /// </summary>
        /// <param name="pt1">A Point structure that represents the starting point.</param>
        /// <param name="pt2">A Point structure that represents the ending point.</param>
        /// <returns></returns>
        public static GraphicsPath Line2Path(Point pt1, Point pt2)
        {
			return SvgHelper.Line2Path((float)pt1.X, (float)pt1.Y, (float)pt2.X,(float)pt2.Y);
        }

        /// <summary>
        /// Adds a rectangle to this path.
        /// </summary>
        /// <param name="x">The x-coordinate of the upper-left corner of the rectangle to add.</param>
        /// <param name="y">The y-coordinate of the upper-left corner of the rectangle to add.</param>
        /// <param name="width">Width of the rectangle to add.</param>
        /// <param name="height">Height of the rectangle to add.</param>
        /// <returns></returns>
        public static GraphicsPath Rect2Path(int x, int y, int width, int height)
        {
            // Width and height are turned into right and bottom edges, e.g. (2, 3, 10, 4) becomes
            // LTRB (2, 3, 12, 7).
            return SvgHelper.Rect2Path(Rectangle.FromLTRB(x, y, x + width, y + height));
        }

        /// <summary>
        /// Adds a rectangle to this path.
        /// </summary>
        /// <param name="x">The x-coordinate of the upper-left corner of the rectangle to add.</param>
        /// <param name="y">The y-coordinate of the upper-left corner of the rectangle to add.</param>
        /// <param name="width">Width of the rectangle to add.</param>
        /// <param name="height">Height of the rectangle to add.</param>
        public static GraphicsPath Rect2Path(float x, float y, float width, float height)
        {
            return SvgHelper.Rect2Path(RectangleF.FromLTRB(x, y, x + width, y + height));
        }

        /// <summary>
        /// Adds a rectangle to this path.
        /// </summary>
        /// <param name="rect">A Rectangle structure that represents the rectangle to add.</param>
        /// <returns></returns>
        public static GraphicsPath Rect2Path(Rectangle rect)
        {
	        // CloseFigure ends the rectangle's figure so that later additions to the returned path
	        // start a new one.
	        GraphicsPath p = new GraphicsPath();
			p.AddRectangle(rect);
			p.CloseFigure();
			return p;
        }

        /// <summary>
        /// Adds a rectangle to this path.
        /// </summary>
        /// <param name="rect">A RectangleFstructure that represents the rectangle to add.</param>
        /// <returns></returns>
        public static GraphicsPath Rect2Path(RectangleF rect)
        {
            GraphicsPath p = new GraphicsPath();
			p.AddRectangle(rect);
			p.CloseFigure();
			return p;
        }

        #endregion




        #region helper static utility methods
        /// <summary>
        /// Changes path in place and only when FlattenPaths is set; otherwise it does nothing.
        /// </summary>
        public static void FlattenPath(GraphicsPath path)
        {
            if (FlattenPaths)
            {
                using (Matrix mtx = new Matrix())
                {
                    path.Flatten(mtx, SvgHelper.FlattenQuality);    //the default value is 0.25f
                }
            }
         }

         /// <summary>
         /// Prepares the specified path for filling or drawing.
         /// Pathes are flattened and transformed here!!
         /// Clones the original path
         /// </summary>
         /// <param name="path">The path.</param>
         /// <param name="mtx">The mtx.</param>
         /// <returns></returns>
        public static GraphicsPath PreparePath(GraphicsPath path, Matrix mtx)
             {
            // Returns a transformed clone, so the caller's path is left untouched and the caller
            // owns and disposes the result. A null path returns null.
            GraphicsPath p = null;

            try 
            {
                if (path == null)                
                    return p;                

                // Flattening happens before the transform, so FlattenQuality is measured in the
                // path's own units, not in device units.
                p = path.Clone() as GraphicsPath;
                FlattenPath(p);

                //This transformation changes the coordinate system where we are drawing the path, storing up-down angles of element too.
                if (mtx != null)
                    p.Transform(mtx);                
            }
            catch (System.Exception)
            {
                // On any failure the original, untransformed path is returned instead of a copy.
                // The caller cannot tell the two cases apart, so disposing the result would also
                // dispose the caller's path.
                p = path;
                Trace.WriteLine("Error occured during path preparation");
            }

            return p;
        }

        /// <summary>
         /// Get Rotation (in degrees) from matrix
         /// </summary>
         /// <param name="mtx"></param>
        public static float GetRotation(Matrix mtx)
        {
            // Returns the matrix's rotation in degrees within [0, 360), or 0 for a null matrix or
            // on error.
            float degree = 0;
            float length = 0;
            RectangleF rect = RectangleF.FromLTRB(0, 0, 100, 100);
            PointF[] pts = null;
            PointF start = PointF.Empty;
            PointF stop = PointF.Empty;

            try
            {
                if (mtx != null)
                {
                    // A horizontal unit-direction vector from (50,50) to (100,50).
                    // TransformVectors ignores translation, so only rotation, scale and shear
                    // affect the angle.
                    start = new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
                    stop = new PointF(rect.X + rect.Width, rect.Y + rect.Height / 2);
                    pts = new PointF[2] { start, stop };

                    mtx.TransformVectors(pts);

                    Geometry.Geometry2D.Convert.CartesianToPolar(pts[0], pts[1], ref degree, ref length);

                    // Folds negative angles into the positive range, e.g. -90 becomes 270 and 450
                    // becomes 90.
                    degree = (degree < 0 ? 360 - Math.Abs(degree % 360) : degree % 360);

                    
                }
            }
            catch (Exception)
            {
                degree = 0f;
            }

            // Angles below 0.0001 are reported as exactly 0 so that tiny numeric noise does not
            // look like a rotation.
            return (degree < 0.0001 ? 0 : degree);
        }

        /// <summary>
        /// Represent Matrix in a read able way
        /// </summary>
        /// <param name="mtx"></param>
        /// <returns></returns>
        public static string Mtx2String(Matrix mtx)
        {
            // Produces "[e0\te1\t...]" with two decimals and invariant culture. A null matrix, an
            // identity matrix or a failure gives "[]".
            string mtxStr = "";

            try
            {
                if (mtx != null)
                {
                    if (!mtx.IsIdentity) //ignore identity
                    {
			            for(int i = 0; i < mtx.Elements.Length; i++)
                            mtxStr += String.Format(CultureInfo.InvariantCulture,"{0:F}", mtx.Elements[i]) + "\t";
                    }
                }
            }
            catch (Exception)
            {
                ;
            }
            finally {
                mtxStr = String.Format("[{0}]", mtxStr);
            }

            return mtxStr;

        }

        /// <summary>
        /// Scales both corners by UnitScale about the origin. For example, scale 2 turns
        /// (1,2)-(3,4) into (2,4)-(6,8), so position and size both scale.
        /// </summary>
        public static RectangleF ConvertRect(float UnitScale, RectangleF rect)
        {
            PointF[] pts = null;

            using (Matrix ConvertMtx = new Matrix()) {
                ConvertMtx.Scale(UnitScale, UnitScale);
                pts = new PointF[2] { new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Bottom) };
                ConvertMtx.TransformPoints(pts);
            }
            return RectangleF.FromLTRB(pts[0].X, pts[0].Y, pts[1].X, pts[1].Y);
        }

	    /// <summary>
	    /// Clip Image
	    /// </summary>
	    /// <param name="srcImage"></param>
        public static Image ClipImage(Image srcImage, RectangleF ImageRect, System.Drawing.Graphics g,  float scale, Matrix auxilaryMatrix)
        {
            // Returns a copy of srcImage with the current clip of g applied, sized to ImageRect
            // times scale. With no clip, an infinite clip or an empty ImageRect, a plain clone is
            // returned. The caller owns the returned image either way.
            Bitmap bmp = null;
            
            // Graphics.Clip returns a new Region, so the transforms below change only this copy
            // and never the clip of g.
            Region clp = g.Clip;
            Color transparenColor = Color.Empty;

            if (clp == null)
                return srcImage.Clone() as Image;
            else if (clp.IsInfinite(g))
                return srcImage.Clone() as Image;
            else if (ImageRect.IsEmpty)
                return srcImage.Clone() as Image;

            RectangleF scaledRect = SvgHelper.ConvertRect(scale, ImageRect);
            // The size is truncated to whole pixels; a scaled rect narrower than 1 pixel makes the
            // Bitmap constructor throw.
            bmp = new Bitmap((int)scaledRect.Width, (int)scaledRect.Height, PixelFormat.Format32bppArgb);
            
            bmp.SetResolution(srcImage.HorizontalResolution, srcImage.VerticalResolution);
            
            // The order matters. The clip is first moved so the image's top-left corner is at the
            // origin, then taken through auxilaryMatrix, then scaled to the bitmap's pixel size.
            using (Graphics gClipped = Graphics.FromImage(bmp))
            {
                //prepares cliping shape adding inverted auxilary matrixes
                clp.Translate(-ImageRect.X, -ImageRect.Y);
                //Only so!
                if (auxilaryMatrix != null)
                    clp.Transform(auxilaryMatrix);
                //Maybe scale the clipshape
                Matrix ss = new Matrix();
                ss.Scale(scale, scale);
                clp.Transform(ss);

                //set clip
                gClipped.SetClip(clp, CombineMode.Intersect);

                // set the src image
                gClipped.DrawImage(srcImage, 0, 0, scaledRect.Width, scaledRect.Height);
                
            }
            
            // Pixels outside the clip stay transparent black.
            
            return bmp;
        }		

        /// <summary>
        /// GZips the input file into the output file
        /// </summary>
        /// <param name="InputFile"></param>
        /// <param name="OutputFile"></param>
        public static void GZipFile(string InputFile, string OutputFile)
        {
            // Overwrites OutputFile with a gzip copy of InputFile. The whole input is read into
            // memory in one call, and the int casts limit it to files under 2 GB. Any failure
            // surfaces as a plain Exception with a fixed message and without the original as its
            // inner exception.
            try
            {
                if (File.Exists(OutputFile))
                    File.Delete(OutputFile);

                using (Stream outStream = File.Create(OutputFile))
                {
                    using (Stream GZipStream = new System.IO.Compression.GZipStream(outStream, System.IO.Compression.CompressionMode.Compress, false))
                    {
                        using (FileStream fs = File.OpenRead(InputFile))
                        {
                            using (BinaryReader reader = new BinaryReader(fs))
                            {
                                GZipStream.Write(reader.ReadBytes((int)fs.Length), 0, (int)fs.Length);
                                GZipStream.Flush();
                            }
                        }
                    }
                }

            }

            catch (Exception)
            {
                throw new Exception("Error creating GZipped Svg");
            }
        }


    #endregion
        #region System.Drawing - Specific
        /// <summary>
        /// Same as the four-argument overload with PatternDim 0, i.e. the image is sized to the
        /// path's scaled bounds.
        /// </summary>
        public static System.Drawing.Image ImageFromHatch(System.Drawing.Brush brush, System.Drawing.Drawing2D.GraphicsPath p, float scale)
        {
            return SvgHelper.ImageFromHatch(brush, p, scale, 0);
        }

        /// <summary>
        /// Renders a HatchBrush fill into a bitmap, transparent outside the path; any other
        /// brush returns null. With PatternDim 0 the bitmap matches the scaled bounds of p.
        /// Otherwise p is replaced by a square of PatternDim/scale, which comes out PatternDim
        /// pixels wide after scaling. For example, PatternDim 8 with scale 2 gives a 4x4 path and
        /// an 8x8 bitmap. The caller owns the image.
        /// </summary>
        public static System.Drawing.Image ImageFromHatch(System.Drawing.Brush brush, System.Drawing.Drawing2D.GraphicsPath p, float scale, int PatternDim)
        {
            Image image = null;
            RectangleF scaledRect = RectangleF.Empty;
            RectangleF origRect = RectangleF.Empty;
            Region region = null;

            if (!(brush is System.Drawing.Drawing2D.HatchBrush))                
                return image;

            //use p without Transformations
            if (PatternDim != 0)
            {
                origRect = new RectangleF(0, 0, PatternDim, PatternDim);
                scaledRect = SvgHelper.ConvertRect(1 / scale, origRect);
                p = new GraphicsPath();
                p.AddRectangle(scaledRect);
            }

            using (GraphicsPath np = p.Clone() as GraphicsPath)
            {

                using (Matrix mtx = new Matrix())
                {
                    origRect = np.GetBounds();
                    scaledRect = SvgHelper.ConvertRect(scale, origRect);

                    region = new Region(np);

                    //Scale here too

                    image = new Bitmap((PatternDim == 0 ? (int)scaledRect.Width : PatternDim) ,
                       (PatternDim == 0 ? (int)scaledRect.Height : PatternDim));

                    //prepares clipping shape adding auxilary matrixes
                    //we need to torn back the point where we started!

                    using (Graphics gClipped = System.Drawing.Graphics.FromImage(image))
                    {
                        // Matrix.Translate prepends by default, so points are first moved so the
                        // bounds start at the origin and are then scaled. For example, with bounds
                        // starting at (10,20) and scale 2, the point (11,21) maps to (2,2).
                        mtx.Scale(scale, scale);                        
                        mtx.Translate(-origRect.Left, -origRect.Top);   
                        region.Transform(mtx);
                        np.Transform(mtx);
              
                        gClipped.FillPath(brush, np);
                    }
                }
            }

            return image;
        }

        /// <summary>
        /// Returns hatchstyle meaningfull name
        /// </summary>
        /// <param name="brush"></param>
        /// <returns></returns>
        public static string GetHatchName(Brush brush)
        {
            // Builds a key from both colours and the style, e.g. "FF000000FFFFFFFFCROSS". ToArgb
            // is a signed int, so colours with high alpha print as eight hex digits; X3 only sets
            // a minimum width. A null or non-hatch brush gives "".
            string res = "";
            HatchBrush hb = null;

            if (brush == null)
                return res;

            if (!(brush is HatchBrush))
                return res;

            hb = brush as HatchBrush;

            res = string.Format("{0:X3}{1:X3}{2}",
            hb.ForegroundColor.ToArgb(),
             hb.BackgroundColor.ToArgb(),
             hb.HatchStyle.ToString().ToUpper());

            return res;

        }
        #endregion

    }
}
