/*
 * Turns an SVG line element into a path with one segment. It also records both endpoints in
 * PathDescriptor. LoadFromXml reads x1, y1, x2 and y2, builds Path, and then calls the base
 * loader. Clone reloads the stored XML under new attributes. Copy transfers property values by
 * reflection and clones the path.
 */
using System.Xml;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Obvebex.MindFusion.Svg
{
	public class SvgLine : SvgElement
	{
      /// <summary>
      /// Kept so that Clone can parse the same element again.
      /// </summary>
      private XmlElement xml;

      private float x1;
      private float y1;
      private float x2;
      private float y2;

      public SvgLine() : base() {}

      public SvgLine(Svg parent) : base(parent) {
      }

      public override bool LoadFromXml(XmlElement xmlElement)
      {
         xml = xmlElement;
         X1 = SvgHelper.LengthToFloat(xmlElement.GetAttribute("x1"));
         Y1 = SvgHelper.LengthToFloat(xmlElement.GetAttribute("y1"));
         X2 = SvgHelper.LengthToFloat(xmlElement.GetAttribute("x2"));
         Y2 = SvgHelper.LengthToFloat(xmlElement.GetAttribute("y2"));

         Path = ParsePathData();
         base.LoadFromXml(xmlElement);

         return true;
      }

      private GraphicsPath ParsePathData()
      {
         GraphicsPath retValue = new GraphicsPath();

         // The segment runs from (x1,y1) to (x2,y2). For example, x1=0, y1=0, x2=10, y2=5 gives
         // one segment from (0,0) to (10,5).
         retValue.AddLine(new PointF(X1, Y1), new PointF(X2, Y2));

         // Both endpoints are stored with the value 1, the same value that SvgPolygon and
         // SvgPolyline give every vertex.
         PathDescriptor.Add(new PathDecriptorData(new PointF(X1, Y1), 1));
         PathDescriptor.Add(new PathDecriptorData(new PointF(X2, Y2), 1));

         return retValue;
      }

      public override SvgElement Clone(Hashtable attributes)
      {
         SvgLine line = new SvgLine(this.Parent);
         line.CloneAttributes = attributes;
         // Reloading rebuilds the geometry from the XML rather than copying the fields, so the
         // clone reflects the stored element.
         line.LoadFromXml(xml);
         return line;
      }

      public override SvgElement Copy()
      {
         SvgLine retValue = new SvgLine();
         System.Reflection.PropertyInfo[] properties=this.GetType().GetProperties();
         foreach(System.Reflection.PropertyInfo p in properties)
         {
            p.SetValue(retValue,p.GetValue(this,null),null);
         }
         // Cloning after the reflection loop gives the copy its own GraphicsPath.
         retValue.Path = (GraphicsPath)this.Path.Clone();
         retValue.xml = this.xml;
         return retValue;
      }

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
   }
}
