/*
 * Turns the points attribute of an SVG polyline into an open chain of lines. Each vertex is also
 * recorded in PathDescriptor. The points text is normalised by PathParser, split on commas, and
 * read in x,y pairs. Clone reloads the stored XML, and Copy clones the path after a reflection
 * copy.
 */
using System;
using System.Xml;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Obvebex.MindFusion.Svg
{
	public class SvgPolyline : SvgElement
	{
      private XmlElement xml;

      public SvgPolyline() : base() {}

      public SvgPolyline(Svg parent) : base(parent) {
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

         string[] tokens = pathData.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
         // An odd token count leaves the last token unused. For example, five tokens make two
         // points and seven make three.
         int count = (int)Math.Floor((double)(tokens.Length / 2));

         PointF[] points = new PointF[count];

         int j = 0;
         for(int i = 0; i < count; i++) {
            tokens[j].Trim();
            // Coordinates go through SvgHelper.LengthToFloat here, whereas SvgPolygon converts
            // them with the invariant culture.
            float x = SvgHelper.LengthToFloat(tokens[j]);
            float y = SvgHelper.LengthToFloat(tokens[j + 1]);
            points[i] = new PointF(x, y);
            // Each vertex is stored with the value 1. Unlike SvgPolygon, no closing entry for the
            // first point is added, so the chain stays open.
            PathDescriptor.Add(new PathDecriptorData(points[i], 1));

            j += 2;
         }
         // Points are joined in order. An empty points list is not passed to AddLines, which throws on it.
         if (points.Length > 0)
            retValue.AddLines(points);
         return retValue;
      }

      public override SvgElement Clone(Hashtable attributes)
      {
         SvgPolyline polyline = new SvgPolyline(this.Parent);
         polyline.CloneAttributes = attributes;
         polyline.LoadFromXml(xml);
         return polyline;
      }

      public override SvgElement Copy()
      {
         SvgPolyline retValue = new SvgPolyline();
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
