/*
 * Resolves the presentation properties of one SVG element (opacity, fill, stroke, font,
 * visibility) and writes them into that element's typed properties. ParseStyle is the entry point.
 * For each property it takes the element's own attribute if present, else the parent's
 * already-resolved property, else a fixed default. It then applies display and visibility rules.
 * Last, it lets declarations from the inline style attribute and then from the element's class
 * rule overwrite the result. ParseFill and ParseStroke turn a value into either a referenced
 * element or a color, and ParseCloneAttributes layers a CloneAttributes table over an element that
 * has already been resolved.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Obvebex.MindFusion.Svg
{
	/// <summary>
	/// Gets style attribute from SVG element.
	/// </summary>
	internal class StyleParser	
	{
		// The SVG element for which the style is parsed.
		private SvgElement svgElement;

		// The string in the SVG xml that describes the element style.
		private string style;

		/// <summary>
		/// Initializes a new instance of the StyleParser class.
		/// </summary>
		/// <param name="element">The SVG element for which the style should be parsed.</param>
		public StyleParser(SvgElement element)
		{
			// Every method except ParseCloneAttributes reads and writes this element, and
			// ParseFill and ParseStroke also resolve url references through its Parent.
			svgElement = element;
		}

        /// <summary>
        /// Parses the style of the element
        /// </summary>
        /// <param name="styleParent">The parent of the element.</param>
        /// <param name="setAttributes">Determines if the parent style attribute should be set to this element or not.</param>
		public void ParseStyle(SvgElement styleParent, bool setAttributes)
		{
			// Only an SvgText caller can turn off attribute copying; for every other element,
			// inherited attribute strings are copied into its own Attributes. Its children's
			// ParseStyle tests parent.Attributes rather than the typed properties, so this copy is
			// what carries inherited values further down.
			if (!(svgElement is SvgText)) 
				setAttributes = true;
			SvgElement parent = styleParent;
			// The parent used below falls back to Container, then Parent, then an empty
			// placeholder container, so parent is not null in the checks that follow.
			if (svgElement.Container == null) 
				svgElement.Container = svgElement.Parent;
			if (svgElement.Container == null) 
				svgElement.Container = new SvgContainer(null);
			if (parent == null) 
				parent = svgElement.Container;
			// Id is re-read on every call, so it tracks the current id attribute.
			svgElement.Id = (string)svgElement.Attributes["id"];
			// Each property below follows the same three-way rule: own attribute, else the
			// parent's resolved typed value (not a re-parse of its string), else a default; for
			// example, with no own opacity and a parent whose Opacity resolved to 0.5, this
			// element gets 0.5.
			if (svgElement.Attributes["opacity"] != null) 
				svgElement.Opacity = SvgHelper.LengthToFloat((string)svgElement.Attributes["opacity"], 1f);
			else if (parent.Attributes["opacity"] != null)
			{
				svgElement.Opacity = parent.Opacity;
				if (setAttributes)
					svgElement.Attributes["opacity"] = parent.Attributes["opacity"];
			}
			else 
				svgElement.Opacity = 1f;
			// With no fill anywhere, the default is whatever SvgHelper.GetFillColor returns for
			// null, since ParseFill passes null straight through.
			if (svgElement.Attributes["fill"] != null) 
				svgElement.Fill = ParseFill((string)svgElement.Attributes["fill"]);
			else if (parent.Attributes["fill"] != null)
			{
				svgElement.Fill = parent.Fill;
				if (setAttributes)
					svgElement.Attributes["fill"] = parent.Attributes["fill"];
			}
			else 
				svgElement.Fill = ParseFill(null);
			if (svgElement.Attributes["fill-rule"] != null) 
				svgElement.FillRule = (string)svgElement.Attributes["fill-rule"];
			else if (parent.Attributes["fill-rule"] != null)
			{
				svgElement.FillRule = parent.FillRule;
				if (setAttributes)
					svgElement.Attributes["fill-rule"] = parent.Attributes["fill-rule"];
			}
			else 
				svgElement.FillRule = "";
			if (svgElement.Attributes["fill-opacity"] != null) 
				svgElement.FillOpacity = SvgHelper.LengthToFloat((string)svgElement.Attributes["fill-opacity"], 1f);
			else if (parent.Attributes["fill-opacity"] != null)
			{
				svgElement.FillOpacity = parent.FillOpacity;
				if (setAttributes)
					svgElement.Attributes["fill-opacity"] = parent.Attributes["fill-opacity"];
			}
			else 
				svgElement.FillOpacity = 1f;
			if (svgElement.Attributes["stroke"] != null) 
				svgElement.Stroke = ParseStroke((string)svgElement.Attributes["stroke"]);
			else if (parent.Attributes["stroke"] != null)
			{
				svgElement.Stroke = parent.Stroke;
				if (setAttributes)
					svgElement.Attributes["stroke"] = parent.Attributes["stroke"];
			}
			else 
				svgElement.Stroke = ParseStroke(null);
			if (svgElement.Attributes["stroke-width"] != null) 
				svgElement.StrokeWidth = SvgHelper.LengthToFloat((string)svgElement.Attributes["stroke-width"]);
			else if (parent.Attributes["stroke-width"] != null)
			{
				svgElement.StrokeWidth = parent.StrokeWidth;
				if (setAttributes)
					svgElement.Attributes["stroke-width"] = parent.Attributes["stroke-width"];
			}
			else 
				svgElement.StrokeWidth = 1f;
			if (svgElement.Attributes["stroke-linecap"] != null) 
				svgElement.StrokeLineCap = (string)svgElement.Attributes["stroke-linecap"];
			else if (parent.Attributes["stroke-linecap"] != null)
			{
				svgElement.StrokeLineCap = parent.StrokeLineCap;
				if (setAttributes)
					svgElement.Attributes["stroke-linecap"] = parent.Attributes["stroke-linecap"];
			}
			else 
				svgElement.StrokeLineCap = "butt";
			if (svgElement.Attributes["stroke-linejoin"] != null) 
				svgElement.StrokeLineJoin = (string)svgElement.Attributes["stroke-linejoin"];
			else if (parent.Attributes["stroke-linejoin"] != null)
			{
				svgElement.StrokeLineJoin = parent.StrokeLineJoin;
				if (setAttributes)
					svgElement.Attributes["stroke-linejoin"] = parent.Attributes["stroke-linejoin"];
			}
			else 
				svgElement.StrokeLineJoin = "miter";
			// An own attribute that LengthToFloat cannot read falls back to 10, while an absent
			// attribute on both element and parent gives 4.
			if (svgElement.Attributes["stroke-miterlimit"] != null) 
				svgElement.StrokeMiterLimit = SvgHelper.LengthToFloat((string)svgElement.Attributes["stroke-miterlimit"], 10f);
			else if (parent.Attributes["stroke-miterlimit"] != null)
			{
				svgElement.StrokeMiterLimit = parent.StrokeMiterLimit;
				if (setAttributes)
					svgElement.Attributes["stroke-miterlimit"] = parent.Attributes["stroke-miterlimit"];
			}
			else 
				svgElement.StrokeMiterLimit = 4f;
			if (svgElement.Attributes["stroke-dasharray"] != null) 
				svgElement.StrokeDashArray = (string)svgElement.Attributes["stroke-dasharray"];
			else if (parent.Attributes["stroke-dasharray"] != null)
			{
				svgElement.StrokeDashArray = parent.StrokeDashArray;
				if (setAttributes)
					svgElement.Attributes["stroke-dasharray"] = parent.Attributes["stroke-dasharray"];
			}
			else 
				svgElement.StrokeDashArray = "none";
			if (svgElement.Attributes["stroke-dashoffset"] != null) 
				svgElement.StrokeDashOffset = SvgHelper.LengthToFloat((string)svgElement.Attributes["stroke-dashoffset"]);
			else if (parent.Attributes["stroke-dashoffset"] != null)
			{
				svgElement.StrokeDashOffset = parent.StrokeDashOffset;
				if (setAttributes)
					svgElement.Attributes["stroke-dashoffset"] = parent.Attributes["stroke-dashoffset"];
			}
			else 
				svgElement.StrokeDashOffset = 0;
			if (svgElement.Attributes["stroke-opacity"] != null) 
				svgElement.StrokeOpacity = SvgHelper.LengthToFloat((string)svgElement.Attributes["stroke-opacity"], 1f);
			else if (parent.Attributes["stroke-opacity"] != null)
			{
				svgElement.StrokeOpacity = parent.StrokeOpacity;
				if (setAttributes)
					svgElement.Attributes["stroke-opacity"] = parent.Attributes["stroke-opacity"];
			}
			else 
				svgElement.StrokeOpacity = 1f;
			// Any value other than the exact string "none" turns the non-scaling stroke on; for
			// example, "non-scaling-stroke" gives true.
			if (svgElement.Attributes["vector-effect"] != null) 
				svgElement.NonScalingStroke = ((string)svgElement.Attributes["vector-effect"] == "none" ? false : true);
			else if (parent.Attributes["vector-effect"] != null)
			{
				svgElement.NonScalingStroke = parent.NonScalingStroke;
				if (setAttributes)
					svgElement.Attributes["vector-effect"] = parent.Attributes["vector-effect"];
			}
			else 
				svgElement.NonScalingStroke = false;
			if (svgElement.Attributes["font-family"] != null)
				svgElement.FontFamily = SvgHelper.GetFontFamily((string)svgElement.Attributes["font-family"]);
			else if (parent.Attributes["font-family"] != null)
			{
				svgElement.FontFamily = parent.FontFamily;
				if (setAttributes)
					svgElement.Attributes["font-family"] = parent.Attributes["font-family"];
			}
			else 
				svgElement.FontFamily = new FontFamily("Times New Roman");
			
			// Font size also records its unit, because relative units are resolved against the
			// parent here.
			if (svgElement.Attributes["font-size"] != null)
			{
				svgElement.FontSize = SvgHelper.LengthToFloat((string)svgElement.Attributes["font-size"], 15f);
				svgElement.FontSizeUnit = SvgHelper.GetFontSizeUnit((string)svgElement.Attributes["font-size"]);
				// Relative sizes become absolute by multiplying by the parent's FontSize and
				// adopting its unit; for example, if LengthToFloat yields 1.5 for "1.5em" and the
				// parent's FontSize is 20, the result is 30.
				if (((svgElement.FontSizeUnit == "em") || (svgElement.FontSizeUnit == "%")))
				{
					svgElement.FontSize = parent.FontSize * svgElement.FontSize;
					svgElement.FontSizeUnit = parent.FontSizeUnit;
				}
			}
			else
			{
				if (parent.Attributes["font-size"] != null)
				{
					svgElement.FontSize = parent.FontSize;
					svgElement.FontSizeUnit = parent.FontSizeUnit;
					if (setAttributes)
						svgElement.Attributes["font-size"] = parent.Attributes["font-size"];
				}
				else
				{
					// With no size on element or parent, 15 with an empty unit is used.
					svgElement.FontSize = 15f;
					svgElement.FontSizeUnit = "";
				}
			}
			if (svgElement.Attributes["font-weight"] != null)
				svgElement.FontWeight = (string)svgElement.Attributes["font-weight"];
			else if (parent.Attributes["font-weight"] != null)
			{
				svgElement.FontWeight = parent.FontWeight;
				if (setAttributes)
					svgElement.Attributes["font-weight"] = parent.Attributes["font-weight"];
			}
			else 
				svgElement.FontWeight = "";
			if (svgElement.Attributes["font-style"] != null)
				svgElement.FontStyleSvg = (string)svgElement.Attributes["font-style"];
			else if (parent.Attributes["font-style"] != null)
			{
				svgElement.FontStyleSvg = parent.FontStyleSvg;
				if (setAttributes)
					svgElement.Attributes["font-style"] = parent.Attributes["font-style"];
			}
			else 
				svgElement.FontStyleSvg = "";
			// Unlike the properties above, text-decoration is not taken from the parent; without
			// its own attribute it is "none".
			if (svgElement.Attributes["text-decoration"] != null) 
				svgElement.TextDecoration = (string)svgElement.Attributes["text-decoration"];
			else 
				svgElement.TextDecoration = "none";
			// Visible is changed only by the rules below; if none of them fires it keeps its
			// current value.
			svgElement.Visibility = (string)svgElement.Attributes["visibility"];
			svgElement.Display = (string)svgElement.Attributes["display"];
			if (svgElement.Display == "none") 
				svgElement.Visible = false;
			if (svgElement.Visibility == "visible") 
				svgElement.Visible = true;
			// A parent that is display none and not explicitly visible hides this element,
			// whatever its own visibility said above.
			if (((parent.Display == "none") && (parent.Visibility != "visible")))
			{
				svgElement.Display = "none";
				svgElement.Visible = false;
			}
			// This second test reads the parent's raw attributes, so it still hides the element
			// when the parent's typed Display and Visibility were never set from them.
			if ((string)parent.Attributes["display"] == "none")
			{
				if (((!parent.Attributes.ContainsKey("visibility")) || ((string)parent.Attributes["visibility"] == "visible")))
				{
					svgElement.Display = "none";
					svgElement.Visible = false;
				}
			}
			// style string parsing
			style = (string)svgElement.Attributes["style"];
			// The element's own display and visibility are applied again after the parent rules,
			// so an own visibility of "visible" shows the element even inside a hidden parent.
			if ((string)svgElement.Attributes["display"] == "none")
				svgElement.Visible = false;
			if ((string)svgElement.Attributes["visibility"] == "visible")
				svgElement.Visible = true;

			// Inline style runs before the class rule, so for the same key a class declaration
			// overwrites the inline one.
			ParseStyleAttribute(style);
			ParseClass();
		
			// A container whose Parent is null, such as the placeholder from the fallback above,
			// is dropped once parsing ends.
			if (svgElement.Container.Parent == null)
				svgElement.Container = null;
		}

        /// <summary>
        /// Parses the style attribute string
        /// </summary>
        /// <param name="style">A sting which describes the element style.</param>
		private void ParseStyleAttribute(string style)
		{
			// An element without a style attribute, or with a class that has no rule, leaves every
			// property as it is.
			if (style == null)
				return;
			// A declaration without ':' is skipped, and a key repeated in one style string keeps
			// its last value.
			string[] styleparameters = style.Trim().Split(new char[]{';'}, StringSplitOptions.RemoveEmptyEntries);
			System.Collections.Hashtable styleattributes = new System.Collections.Hashtable();
			foreach (string styleparameter in styleparameters)
			{
				if (styleparameter.IndexOf(':') < 0)
					continue;
				// Only the text before the first colon and the text between the first and second
				// colon are kept; for example, "a:b:c" stores key "a" with value "b".
				styleattributes[styleparameter.Split(new char[]{':'})[0].Trim()] = styleparameter.Split(new char[]{':'})[1].Trim();
			}
			foreach (string stylekey in styleattributes.Keys)
			{
				// Every declared key, known or not, is stored in Attributes as well. This lets
				// children inherit style-sourced values through the parent.Attributes checks in
				// ParseStyle.
				svgElement.Attributes[stylekey] = styleattributes[stylekey];
				if (stylekey == "opacity")
				{
					svgElement.Opacity = SvgHelper.LengthToFloat((string)styleattributes[stylekey], 1f);
				}
				if (stylekey == "fill")
				{									
					// The value "inherit" keeps the Fill resolved earlier from the attribute or
					// the parent, though the string "inherit" is still stored in Attributes.
					if ((string)styleattributes[stylekey] != "inherit")
						svgElement.Fill = ParseFill((string)styleattributes[stylekey]);
				}
				if (stylekey == "fill-rule")
				{
					svgElement.FillRule = (string)styleattributes[stylekey];
				}
				if (stylekey == "fill-opacity")
				{
					svgElement.FillOpacity = SvgHelper.LengthToFloat((string)styleattributes[stylekey], 1f);
				}
				if (stylekey == "stroke")
				{
					svgElement.Stroke = ParseStroke((string)styleattributes[stylekey]);
				}
				if (stylekey == "stroke-width")
				{
					svgElement.StrokeWidth = SvgHelper.LengthToFloat((string)styleattributes[stylekey]);
				}
				if (stylekey == "stroke-linecap")
				{
					svgElement.StrokeLineCap = (string)styleattributes[stylekey];
				}
				if (stylekey == "stroke-linejoin")
				{
					svgElement.StrokeLineJoin = (string)styleattributes[stylekey];
				}
				if (stylekey == "stroke-miterlimit")
				{
					// No fallback value is passed here, unlike the miter limit taken from the
					// attribute in ParseStyle.
					svgElement.StrokeMiterLimit = SvgHelper.LengthToFloat((string)styleattributes[stylekey]);
				}
				if (stylekey == "stroke-dasharray")
				{
					svgElement.StrokeDashArray = (string)styleattributes[stylekey];
				}
				if (stylekey == "stroke-dashoffset")
				{
					svgElement.StrokeDashOffset = SvgHelper.LengthToFloat((string)styleattributes[stylekey]);
				}
				if (stylekey == "stroke-opacity")
				{
					svgElement.StrokeOpacity = SvgHelper.LengthToFloat((string)styleattributes[stylekey], 1f);
				}
				if (stylekey == "vector-effect")
				{
					svgElement.NonScalingStroke = (((string)styleattributes[stylekey] == "none") ? false : true);
				}
				if (stylekey == "font-size")
				{
					// For SvgText the font-size declaration changes only Attributes, not FontSize
					// or FontSizeUnit.
					if (!(svgElement is SvgText))
					{
						svgElement.FontSize = SvgHelper.LengthToFloat((string)styleattributes["font-size"], 15f);
						svgElement.FontSizeUnit = SvgHelper.GetFontSizeUnit((string)styleattributes["font-size"]);
						// Here relative units scale against the Container's font size rather than
						// the parent passed to ParseStyle.
						if ((((svgElement.FontSizeUnit == "em") || (svgElement.FontSizeUnit == "%")) && (svgElement.Container != null)))
						{
							svgElement.FontSize = svgElement.Container.FontSize * svgElement.FontSize;
							svgElement.FontSizeUnit = svgElement.Container.FontSizeUnit;
						}
					}
				}
				if (stylekey == "marker-start")
				{
					svgElement.Attributes["marker-start"] = (string)styleattributes[stylekey];					
				}
				if (stylekey == "marker-mid")
				{
					svgElement.Attributes["marker-mid"] = (string)styleattributes[stylekey];
				}
				if (stylekey == "marker-end")
				{
					svgElement.Attributes["marker-end"] = (string)styleattributes[stylekey];
				}
				if (stylekey == "marker")
				{
					svgElement.Attributes["marker"] = (string)styleattributes[stylekey];
				}
			}
		}

        /// <summary>
        /// Retrieves the style attribute of the element
        /// </summary>
		private void ParseClass()
		{
			// The whole class attribute is used as one key, so "a b" looks up a rule literally
			// named "a b".
			string className = (string)svgElement.Attributes["class"];
			if (className != null)
			{
				string style;
				// The root Svg looks the class up in its own Styles table, and any other element
				// uses its Parent's table.
				if (svgElement is Svg)
				{
					style = (string)((Svg)svgElement).Styles[className];					
					ParseStyleAttribute(style);					
				}
				else
				{
					style = (string)svgElement.Parent.Styles[className];
					ParseStyleAttribute(style);					
				}
			}
		}

        /// <summary>
        /// Clone the attributes of the element.
        /// </summary>
        /// <param name="element">The element whose clone attributes are applied.</param>
		public void ParseCloneAttributes(SvgElement element)
		{
			// Only properties named in CloneAttributes are overwritten; fonts, visibility and
			// inheritance are not touched, so the element must already have been resolved.
			if (element.CloneAttributes["opacity"] != null) 
				element.Opacity = SvgHelper.LengthToFloat((string)element.CloneAttributes["opacity"], 1f);
			if (element.CloneAttributes["fill"] != null) 
				element.Fill = ParseFill((string)element.CloneAttributes["fill"]);
			if (element.CloneAttributes["fill-rule"] != null) 
				element.FillRule = (string)element.CloneAttributes["fill-rule"];
			if (element.CloneAttributes["fill-opacity"] != null) 
				element.FillOpacity = SvgHelper.LengthToFloat((string)element.CloneAttributes["fill-opacity"], 1f);
			if (element.CloneAttributes["stroke"] != null) 
				element.Stroke = ParseStroke((string)element.CloneAttributes["stroke"]);
			if (element.CloneAttributes["stroke-width"] != null) 
				element.StrokeWidth = SvgHelper.LengthToFloat((string)element.CloneAttributes["stroke-width"]);
			if (element.CloneAttributes["stroke-linecap"] != null) 
				element.StrokeLineCap = (string)element.CloneAttributes["stroke-linecap"];
			if (element.CloneAttributes["stroke-linejoin"] != null) 
				element.StrokeLineJoin = (string)element.CloneAttributes["stroke-linejoin"];
			if (element.CloneAttributes["stroke-miterlimit"] != null) 
				element.StrokeMiterLimit = SvgHelper.LengthToFloat((string)element.CloneAttributes["stroke-miterlimit"], 10f);
			if (element.CloneAttributes["stroke-dasharray"] != null) 
				element.StrokeDashArray = (string)element.CloneAttributes["stroke-dasharray"];
			if (element.CloneAttributes["stroke-dashoffset"] != null) 
				element.StrokeDashOffset = SvgHelper.LengthToFloat((string)element.CloneAttributes["stroke-dashoffset"]);
			if (element.CloneAttributes["stroke-opacity"] != null) 
				element.StrokeOpacity = SvgHelper.LengthToFloat((string)element.CloneAttributes["stroke-opacity"], 1f);
			if (element.CloneAttributes["vector-effect"] != null) 
				element.NonScalingStroke = (((string)element.CloneAttributes["vector-effect"] == "none") ? false : true);
		}

        /// <summary>
        /// A url value yields the referenced element and any other value yields SvgHelper's fill
        /// color, so callers get an object of either kind.
        /// </summary>
        private object ParseFill(string value)
		{
			if (value != null)
			{
				if (value.StartsWith("url"))
				{
					// Removing five characters strips the leading "url(#", and the next step drops
					// the closing parenthesis; for example, "url(#grad1)" gives "grad1".
					string id = value.Remove(0, 5);
					id = id.Remove(id.Length - 1, 1);
					// The lookup goes through Svg.GetElementById, which searches Elements and then
					// VisibleElements and returns null for an unknown id.
					return svgElement.Parent.GetElementById(id);
				}
			}
			return SvgHelper.GetFillColor(value);
		}

        /// <summary>
        /// This mirrors ParseFill, but plain colors go through SvgHelper.GetStrokeColor.
        /// </summary>
        private object ParseStroke(string value)
		{
			if (value != null)
			{
				if (value.StartsWith("url"))
				{
					string id = value.Remove(0, 5);
					id = id.Remove(id.Length - 1, 1);
					return svgElement.Parent.GetElementById(id);
				}
			}
			return SvgHelper.GetStrokeColor(value);
		}
	}
}
