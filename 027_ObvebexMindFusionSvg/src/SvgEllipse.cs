/*
 * Turns an SVG ellipse element into a GDI+ ellipse path. LoadFromXml reads the centre and both
 * radii, builds Path, and then lets the base loader handle the rest of the element. Clone reloads
 * the stored XML under a new attribute table. Copy transfers property values by reflection and
 * gives the copy its own path.
 */
using System.Xml;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Obvebex.MindFusion.Svg
{
	public class SvgEllipse : SvgElement
	{
      /// <summary>
      /// The element from the last load. Clone parses it again, so LoadFromXml must have run first.
      /// </summary>
      private XmlElement xml;
      private float cx;
      private float cy;
      private float rx;
      private float ry;

      public SvgEllipse() : base() {}

      public SvgEllipse(Svg parent) : base(parent) {
      }

      public override bool LoadFromXml(XmlElement xmlElement)
      {
         xml = xmlElement;
         CX = SvgHelper.LengthToFloat(xmlElement.GetAttribute("cx"));
         CY = SvgHelper.LengthToFloat(xmlElement.GetAttribute("cy"));
         RX = SvgHelper.LengthToFloat(xmlElement.GetAttribute("rx"));
         RY = SvgHelper.LengthToFloat(xmlElement.GetAttribute("ry"));

         Path = ParsePathData();
         base.LoadFromXml(xmlElement);
         return true;
      }

      private GraphicsPath ParsePathData()
      {
         GraphicsPath retValue = new GraphicsPath();

         // The box spans twice each radius around the centre. For example, cx=20, cy=10, rx=8,
         // ry=4 gives a 16 by 8 box at (12,6).
         RectangleF rect = new RectangleF(CX - RX, CY - RY, RX * 2, RY * 2);
         retValue.AddEllipse(rect);
         return retValue;
      }

      public override SvgElement Clone(Hashtable attributes)
      {
         SvgEllipse ellipse = new SvgEllipse(this.Parent);
         ellipse.CloneAttributes = attributes;
         ellipse.LoadFromXml(xml);
         return ellipse;
      }

      public override SvgElement Copy()
      {
         SvgEllipse retValue = new SvgEllipse();
         System.Reflection.PropertyInfo[] properties=this.GetType().GetProperties();
         foreach(System.Reflection.PropertyInfo p in properties)
         {
            // Copies every public property of the runtime type onto the new instance, including
            // properties declared on the base class.
            p.SetValue(retValue,p.GetValue(this,null),null);
         }
         // The path is cloned after the loop, so the copy draws from its own GraphicsPath.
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

      public float RX
      {
         get { return rx; }
         set { rx = value; }
      }

      public float RY
      {
         get { return ry; }
         set { ry = value; }
      }
   }
}
