/*
 * Loads an SVG pattern definition: its units, tile rectangle, viewBox and patternTransform; it
 * also marks the pattern as not visible. A pattern can refer to another pattern through
 * xlink:href. CopyFromXLink takes over the linked pattern's units and rectangle, and its transform
 * commands when this pattern has none. CopyElementsFromXLink appends the content of every pattern
 * along the link chain. Links are resolved through Parent.GetElementById, so linked patterns must
 * already be findable there when these methods run.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Obvebex.MindFusion.Svg
{
    public class SvgPattern : SvgContainer
    {
        private string patternUnits;
        private string patternContentUnits;
        private float x;
        private float y;
        private float width;
        private float height;
        private string xlink;
        private RectangleF viewBox;

        public SvgPattern(Svg parent) : base(parent)
        {
        }

        public virtual bool LoadFromXml(XmlElement xmlElement)
        {
            Id = xmlElement.GetAttribute("id");
            // Absent units fall back to the SVG defaults: objectBoundingBox for the tile and
            // userSpaceOnUse for its content.
            PatternUnits = xmlElement.GetAttribute("patternUnits") != "" ?
                xmlElement.GetAttribute("patternUnits") : "objectBoundingBox";
            PatternContentUnits = xmlElement.GetAttribute("patternContentUnits") != "" ?
                xmlElement.GetAttribute("patternContentUnits") : "userSpaceOnUse";
            X = SvgHelper.LengthToFloat(xmlElement.GetAttribute("x"), 0);
            Y = SvgHelper.LengthToFloat(xmlElement.GetAttribute("y"), 0);
            Width = SvgHelper.LengthToFloat(xmlElement.GetAttribute("width"), 0);
            Height = SvgHelper.LengthToFloat(xmlElement.GetAttribute("height"), 0);
            XLink = xmlElement.GetAttribute("xlink:href");
            
			string viewBoxString = xmlElement.GetAttribute("viewBox");
			if (viewBoxString != "")
			{
				// Spaces and commas both work as separators. For example, "0 0 8 8" gives a
				// rectangle at (0,0) that is 8 by 8. Four values are needed.
				viewBoxString = viewBoxString.Replace(" ", ",");
				string[] bounds = viewBoxString.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
				ViewBox = new RectangleF(
					Convert.ToSingle(bounds[0]),
					Convert.ToSingle(bounds[1]),
					Convert.ToSingle(bounds[2]),
					Convert.ToSingle(bounds[3]));
            }

            Visible = false;
            base.LoadFromXml(xmlElement);

            // The patternTransform is parsed after the base load. CopyFromXLink then adds the
            // linked pattern's transform commands only if TransformCommands is still empty at that
            // point.
            TransformParser parser = new TransformParser(this);
            parser.ParseTransform(xmlElement.GetAttribute("patternTransform"));

            return this.CopyFromXLink();
        }

        /// <summary>
        /// With no link, this returns true. Otherwise the first character (the '#' of "#id") is
        /// dropped and the id is looked up; an unknown id returns false. The found element is cast
        /// to SvgPattern. Its units, x, y, width and height replace this pattern's own values, even
        /// ones set from attributes.
        /// </summary>
        public bool CopyFromXLink()
        {
            if (XLink != "")
            {
                string id = XLink.Remove(0, 1);
                SvgElement element = Parent.GetElementById(id);
                if (element == null)
                {
                    return false;
                }
                this.PatternUnits = ((SvgPattern)element).PatternUnits;
                this.PatternContentUnits = ((SvgPattern)element).PatternContentUnits;
                this.X = ((SvgPattern)element).X;
                this.Y = ((SvgPattern)element).Y;
                this.Width = ((SvgPattern)element).Width;
                this.Height = ((SvgPattern)element).Height;
                if(TransformCommands.Count == 0)
                    this.TransformCommands.AddRange(((SvgPattern)element).TransformCommands);
                return true;
            }
            else
                return true;
        }

		/// <summary>
		/// This pattern's own elements stay first, and content from the link chain is appended
		/// after them.
		/// </summary>
		public void CopyElementsFromXLink()
		{
			List<SvgElement> list = new List<SvgElement>();
			this.Elements.AddRange(GetElementsFromXLink(this, list));
		}

		/// <summary>
		/// Follows XLink from this pattern one link at a time and adds each linked pattern's
		/// Elements to the list in chain order. For A→B→C it adds B's elements, then C's. The
		/// visited set ends the walk on a cycle: for A→B→A, A is already in the set, so the walk
		/// stops after B. The walk also stops at an id that is missing or is not a pattern. The
		/// given list is returned with the additions.
		/// </summary>
		public List<SvgElement> GetElementsFromXLink(SvgPattern pattern, List<SvgElement> elements)
		{
			HashSet<SvgPattern> visited = new HashSet<SvgPattern>();
			visited.Add(this);
			SvgPattern current = this;
			while (current.XLink != "")
			{
				string id = current.XLink.Remove(0, 1);
				SvgPattern linked = current.Parent.GetElementById(id) as SvgPattern;
				if (linked == null || !visited.Add(linked))
					break;
	            
				elements.AddRange(linked.Elements);
				current = linked;
			}
                return elements;
		}

        public string PatternUnits
        {
            get { return patternUnits; }
            set { patternUnits = value; }
        }

        public string PatternContentUnits
        {
            get { return patternContentUnits; }
            set { patternContentUnits = value; }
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

        public float Width
        {
            get { return width; }
            set { width = value; }
        }

        public float Height
        {
            get { return height; }
            set { height = value; }
        }

        public string XLink
        {
            get { return xlink; }
            set { xlink = value; }
        }

        public RectangleF ViewBox
        {
            get { return viewBox; }
            set { viewBox = value; }
        }
    }
}
