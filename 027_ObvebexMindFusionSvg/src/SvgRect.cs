/*
 * Builds the path for an SVG rect. It reads position, size and corner radii, fills in a missing
 * radius from the other one, scales percentage sizes by the parent, and caps the radii. It then
 * produces either a plain rectangle or a rounded outline written as path commands for PathParser.
 * Clone reloads the stored XML, and Copy clones the path after a reflection copy.
 */
using System;
using System.Xml;
using System.Collections;
using System.Globalization;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Obvebex.MindFusion.Svg
{
	public class SvgRect : SvgElement
	{
      /// <summary>
      /// Kept so that Clone can parse the same element again.
      /// </summary>
      private XmlElement xml;

      private float x;
      private float y;
      private float width;
      private float height;
      private float rx;
      private float ry;

      public SvgRect() : base() {}

      public SvgRect(Svg parent) : base(parent) {
      }

      public override bool LoadFromXml(XmlElement xmlElement)
      {
         xml = xmlElement;
         X = SvgHelper.LengthToFloat(xmlElement.GetAttribute("x"));
         Y = SvgHelper.LengthToFloat(xmlElement.GetAttribute("y"));
         Width = SvgHelper.LengthToFloat(xmlElement.GetAttribute("width"));
         Height = SvgHelper.LengthToFloat(xmlElement.GetAttribute("height"));
    
         // Nullable values distinguish an absent radius from a given one. For example, rx="6"
         // alone sets ry to 6 as well, ry alone does the reverse, and neither gives 0 for both.
         // The fields are written directly, bypassing the RX and RY setters.
         float? Rx = null;
         float? Ry = null;
         if (xmlElement.HasAttribute("rx"))
         {
            Rx = SvgHelper.LengthToFloat(xmlElement.GetAttribute("rx"));
         }
         if (xmlElement.HasAttribute("ry"))
         {
            Ry = SvgHelper.LengthToFloat(xmlElement.GetAttribute("ry"));
         }
         if (null == Rx) Rx = Ry;
         if (null == Ry) Ry = Rx;
         if (null == Rx && null == Ry)
         {
            Rx = 0;
            Ry = 0;
         }
         rx = (float)Rx;
         ry = (float)Ry;

         // A zero on either axis turns off rounding on both axes.
         if (rx == 0) ry = 0;
         if (ry == 0) rx = 0;

         // IndexOf > 0 requires at least one character before the '%'. The parsed width is
         // multiplied by the parent's width only when the rect has no Container and the parent is
         // wider than 1; otherwise it stays as parsed. Height below follows the same rule.
         if (xmlElement.GetAttribute("width").IndexOf('%')>0)
         {
			 if (Container == null && Parent.Width > 1)
               this.Width = Parent.Width * this.Width;
         }

         if (xmlElement.GetAttribute("height").IndexOf('%') > 0)
         {
			 if (Container == null && Parent.Height > 1)
               this.Height = Parent.Height * this.Height;
         }

         // Each radius is capped at half the side as scaled above, so rx=30 on width 40 becomes 20.
         if (rx > Width / 2) rx = Width / 2;
         if (ry > Height / 2) ry = Height / 2;

         // The path is built only after the radii are capped, so the outline always uses the final
         // rx and ry.
         Path = ParsePathData();
         base.LoadFromXml(xmlElement);
         return true;
      }

      private GraphicsPath ParsePathData()
      {
          // When both radii are zero, a plain rectangle is added. Because a zero on either axis is
          // forced onto both above, that is the only case without rounded corners.
          if (rx == 0 && ry == 0)
          {
              GraphicsPath gp = new GraphicsPath();
              RectangleF rect = new RectangleF(X, Y, Width, Height);
              gp.AddRectangle(rect);
              return gp;
          }
          else
          {
              // The rounded outline is one command string per entry, the same form SvgPath passes
              // to PathParser. It runs clockwise: each arc has sweep flag 1 and large-arc flag 0.
              // For x=0, y=0, width 40, height 20 and rx=ry=5 it produces M 5 0, L 35 0, A to 40
              // 5, L 40 15, A to 35 20, L 5 20, A to 0 15, L 0 5, and A back to 5 0.
              System.Collections.Generic.List<string> path = new System.Collections.Generic.List<string>();
              path.Add(string.Format(CultureInfo.InvariantCulture,"M {0} {1}", x + rx, y));
              path.Add(string.Format(CultureInfo.InvariantCulture,"L {0} {1}", x + width - rx, y));
              path.Add(string.Format(CultureInfo.InvariantCulture,"A {0} {1} {2} {3} {4} {5} {6}", rx, ry, 0, 0, 1, x + width, y + ry));
              path.Add(string.Format(CultureInfo.InvariantCulture,"L {0} {1}", x + width, y + height - ry));
              path.Add(string.Format(CultureInfo.InvariantCulture,"A {0} {1} {2} {3} {4} {5} {6}", rx, ry, 0, 0, 1, x + width - rx, y+height));
              path.Add(string.Format(CultureInfo.InvariantCulture,"L {0} {1}", x + rx, y + height));
              path.Add(string.Format(CultureInfo.InvariantCulture,"A {0} {1} {2} {3} {4} {5} {6}", rx, ry, 0, 0, 1, x, y + height-ry));
              path.Add(string.Format(CultureInfo.InvariantCulture,"L {0} {1}", x, y + ry));
              path.Add(string.Format(CultureInfo.InvariantCulture,"A {0} {1} {2} {3} {4} {5} {6}", rx, ry, 0, 0, 1, x + rx, y));
              PathParser parser = new PathParser();
              return parser.Parse(path.ToArray(), this);
          }
      }

      public override SvgElement Clone(Hashtable attributes)
      {
        SvgRect rect = new SvgRect(this.Parent);
        rect.CloneAttributes = attributes;
        rect.LoadFromXml(xml);
        return rect;
      }

      public override SvgElement Copy()
      {
         SvgRect retValue = new SvgRect();
         System.Reflection.PropertyInfo[] properties=this.GetType().GetProperties();
         foreach(System.Reflection.PropertyInfo p in properties)
         {
            p.SetValue(retValue,p.GetValue(this,null),null);
         }
         retValue.Path = (GraphicsPath)this.Path.Clone();
         retValue.xml = this.xml;
         return retValue;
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

      /// <summary>
      /// A non-zero value is stored as given. Zero is replaced by the current ry. For example, with
      /// ry at 4, setting RX to 0 stores 4.
      /// </summary>
      public float RX
      {
          get { return rx; }
          set
          {
              if (value != 0)
                  rx = value;
              else
              {
                  if (ry != 0)
                      rx = ry;
                  else
                      rx = 0;
              }
          }
      }

      /// <summary>
      /// Mirrors RX: setting zero takes the current rx. With both already zero, the value stays 0.
      /// </summary>
      public float RY
      {
          get { return ry; }
          set
          {
              if (value != 0)
                  ry = value;
              else
              {
                  if (rx != 0)
                      ry = rx;
                  else
                      ry = 0;
              }
          }
      }
   }
}
