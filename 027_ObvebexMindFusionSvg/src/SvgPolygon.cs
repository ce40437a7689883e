/*
 * Turns the points attribute of an SVG polygon into a closed GDI+ polygon. Every vertex, plus the
 * first vertex again, goes into PathDescriptor. The points text is normalised by PathParser, split
 * on commas, and paired into coordinates. Clone reloads the stored XML, and Copy clones the path
 * after a reflection copy.
 */
using System;
using System.Xml;
using System.Globalization;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Obvebex.MindFusion.Svg
{
	public class SvgPolygon : SvgElement
	{
      private XmlElement xml;

      public SvgPolygon() : base() {}
      
      public SvgPolygon(Svg parent) : base(parent) {
      }

      public override bool LoadFromXml(XmlElement xmlElement)
      {
         xml = xmlElement;
         Path = ParsePathData(xmlElement.GetAttribute("points"));
         base.LoadFromXml(xmlElement);
         return true;
      }

      private GraphicsPath ParsePathData(string pathData)
      {
         GraphicsPath retValue = new GraphicsPath();

         pathData = PathParser.Normalize(pathData);

         // Tokens are read in pairs as x and y using the invariant culture. An odd token left over
         // at the end is ignored. For example, five tokens give two points.
         string[] tokens = pathData.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);

         string[] arrayXY = new string[2];
         PointF[] points = new PointF[tokens.Length / 2];
         for(int i = 0; i < tokens.Length / 2; i++)
         {
            int j = i * 2;
            arrayXY[0] = tokens[j];
            arrayXY[1] = tokens[j + 1];

            PointF point = new PointF(Convert.ToSingle(arrayXY[0], CultureInfo.InvariantCulture), Convert.ToSingle(arrayXY[1], CultureInfo.InvariantCulture));
            points[i] = point;
            PathDescriptor.Add(new PathDecriptorData(point, 1));
         }
         // Appending the first point again closes the outline in PathDescriptor. For example, the
         // tokens 0,0,10,0,10,10 give three vertices and four entries.
         if (tokens.Length >= 2)
            PathDescriptor.Add(new PathDecriptorData(points[0], 1));
         // GDI+ only gets a figure when there are at least three points. With fewer, Path stays
         // empty, but PathDescriptor still holds the points.
         if(points.Length > 2)
            retValue.AddPolygon(points);
         return retValue;
      }

      public override SvgElement Clone(Hashtable attributes)
      {
         SvgPolygon polygon = new SvgPolygon(this.Parent);
         polygon.CloneAttributes = attributes;
         polygon.LoadFromXml(xml);
         return polygon;
      }
      
      public override SvgElement Copy()
      {
         SvgPolygon retValue = new SvgPolygon();
         System.Reflection.PropertyInfo[] properties=this.GetType().GetProperties();
         foreach(System.Reflection.PropertyInfo p in properties)
         {
            p.SetValue(retValue,p.GetValue(this,null),null);
         }
         retValue.Path = (GraphicsPath)this.Path.Clone();
         retValue.xml = this.xml;
         return retValue;
      }
   }
}
