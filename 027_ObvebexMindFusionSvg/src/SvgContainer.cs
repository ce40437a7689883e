using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Collections;

namespace Obvebex.MindFusion.Svg
{
    /// <summary>
    /// Represents the svg g element.
    /// </summary>
    public class SvgContainer : SvgElement
    {
        private XmlElement xml;

        /// <summary>
        /// Initializes a new instance of the SvgContainer class.
        /// </summary>
        public SvgContainer()
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the SvgContainer class.
        /// </summary>
        /// <param name="parent">The parent of the SvgContainer.</param>
        public SvgContainer(Svg parent) : base(parent)
        {
            Elements = new List<SvgElement>();
        }

        /// <summary>
        /// Loads the svgContainer part form XmlElement.
        /// </summary>
        /// <returns>True if the svgContainer is loaded.</returns>
        public virtual bool LoadFromXml(XmlElement xmlElement)
        {
            xml = xmlElement;
            base.LoadFromXml(xmlElement);
            return true;
        }

        /// <summary>
        /// The clone shares this container's child list by reference and reparses the stored XML
        /// with the given attribute overrides.
        /// </summary>
        public override SvgElement Clone(Hashtable attributes)
        {
            SvgContainer element = new SvgContainer(this.Parent);
            element.CloneAttributes = attributes;
            element.Elements = this.Elements;
            element.LoadFromXml(this.xml);
			return element;
        }
		
		
        /// <summary>
        /// Copy on a container returns a new container, and nested containers are offset recursively.
        /// </summary>
        internal void Offset(float x, float y)
        {
        	List<SvgElement> elements = new List<SvgElement>();
			foreach (SvgElement o in Elements)
			{
				SvgElement e = o.Copy();				
				elements.Add(e);					
			}
						
			foreach (SvgElement e in elements)
			{
				// Nested containers are offset recursively. Other children without a Path are kept
				// unmoved. For the others, the path is translated by x and y in place on whatever
				// object Copy returned.
				if (e is SvgContainer container)
					container.Offset(x, y);
				else if (e.Path != null)
						e.Path.Transform(new Matrix(1, 0, 0, 1, x,y));					
			}
			Elements = elements;        
        }

        public override SvgElement Copy()
        {
            SvgContainer element = (SvgContainer)this.MemberwiseClone();
            element.Elements = new List<SvgElement>(this.Elements);
            return element;
        }

        /// <summary>
        /// Gets the SvgContainer bounds.
        /// </summary>
        /// <returns>The bounds of the SVG element.</returns>
        public override RectangleF GetBounds()
        {
            RectangleF elementBounds = RectangleF.Empty;
            foreach (SvgElement element in Elements)
            {
                // Hidden children are left out of the bounds, but visible ones are measured even
                // inside nested containers.
                if (!element.Visible)
                    continue;
                RectangleF bounds = element.GetBounds();
                if (bounds.IsEmpty)
                {
                    continue;
                }
                if (elementBounds.IsEmpty)
                    elementBounds = bounds;
                else
                    elementBounds = RectangleF.Union(elementBounds, bounds);
            }
            return elementBounds;
        }

        internal List<SvgElement> GetVisibleElements()
        {
        	List<SvgElement> list = new List<SvgElement>();
			foreach (SvgElement element in Elements)
			{
				if (element.Visible)
				{
					// Nested containers are flattened, so the result holds only leaf elements. A
					// hidden container hides its whole subtree.
					if (element is SvgContainer container)
						list.AddRange(container.GetVisibleElements());
					else
						list.Add(element);
				}
			}
			return list;
        }
        
		private List<SvgElement> elements;
        /// <summary>
        /// Gets or sets the child elements of the container.
        /// </summary>
        public List<SvgElement> Elements
        {
            get { return elements; }
            set { elements = value; }
        }
    }
}
