/*
 * Turns an SVG circle element into a GDI+ ellipse path. LoadFromXml reads the centre and the
 * radius, builds Path from them, and then passes the element to the base loader. Clone reloads the
 * stored XML under a new attribute table. Copy transfers property values by reflection and gives
 * the copy its own path.
 */
using System.Xml;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Obvebex.MindFusion.Svg
{
	public class SvgCircle : SvgElement
	{
      /// <summary>
      /// The element from the last load. Clone parses it again, so LoadFromXml must have run before
      /// Clone is called.
      /// </summary>
      private XmlElement xml;
      private float cx;
      private float cy;
      private float r;

      public SvgCircle() : base() {}

      public SvgCircle(Svg parent) : base(parent) {
      }

      public override bool LoadFromXml(XmlElement xmlElement)
      {
         xml = xmlElement;
         CX = SvgHelper.LengthToFloat(xmlElement.GetAttribute("cx"));
         CY = SvgHelper.LengthToFloat(xmlElement.GetAttribute("cy"));
         R = SvgHelper.LengthToFloat(xmlElement.GetAttribute("r"));
         
         Path = ParsePathData();
         base.LoadFromXml(xmlElement);
         
         return true;
      }

      private GraphicsPath ParsePathData()
      {
         GraphicsPath retValue = new GraphicsPath();

         // The circle's bounding square. For example, cx=10, cy=10, r=5 gives a 10 by 10 square at
         // (5,5).
         RectangleF rect = new RectangleF(CX - R, CY - R, R * 2, R * 2);
         retValue.AddEllipse(rect);

         return retValue;
      }

      public override SvgElement Clone(Hashtable attributes)
      {
         SvgCircle circle = new SvgCircle(this.Parent);
         // This is set before LoadFromXml, so the new attribute table is already in place when the
         // base loader runs.
         circle.CloneAttributes = attributes;
         circle.LoadFromXml(xml);
         return circle;
      }

      public override SvgElement Copy()
      {
         SvgCircle retValue = new SvgCircle();
         System.Reflection.PropertyInfo[] properties=this.GetType().GetProperties();
         foreach(System.Reflection.PropertyInfo p in properties)
         {
            p.SetValue(retValue,p.GetValue(this,null),null);
         }
         // The path is cloned after the reflection loop, so the copy always ends up with its own
         // GraphicsPath.
         retValue.Path = (GraphicsPath)this.Path.Clone();
         retValue.xml = this.xml;
         return retValue;
      }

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
   }
}
