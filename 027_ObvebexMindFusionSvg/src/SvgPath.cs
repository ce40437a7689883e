/*
 * Parses the d attribute of an SVG path element. The text is cleaned, split into one string per
 * command, and handed to PathParser together with this element, which builds the GraphicsPath.
 * Clone reloads the stored XML under new attributes. Copy starts from InitPath and an empty
 * TransformCommands list.
 */
using System;
using System.Collections;
using System.Xml;
using System.Drawing.Drawing2D;
using System.Text;

namespace Obvebex.MindFusion.Svg
{
	public class SvgPath : SvgElement
	{
      private XmlElement xml;

      public SvgPath() : base() {}
      
      /// <summary>
      /// Only the prototype's Attributes are used, assigned as CloneAttributes. The base is
      /// initialised without a parent.
      /// </summary>
      public SvgPath(Svg parent, SvgElement prototype) : base() {
        CloneAttributes = prototype.Attributes;   
      }

      public SvgPath(Svg parent) : base(parent) {
      }

      public override bool LoadFromXml(XmlElement xmlElement)
      {
         xml = xmlElement;
         Path = ParsePathData(xmlElement.GetAttribute("d"));
         base.LoadFromXml(xmlElement);
         return true;
      }

      public override SvgElement Clone(Hashtable attributes)
      {
         SvgPath path = new SvgPath(this.Parent);
         path.Path = this.Path;
         path.CloneAttributes = attributes;
         path.LoadFromXml(xml);
         return path;
      }

      public override SvgElement Copy()
      {
         SvgPath retValue = new SvgPath();
         System.Reflection.PropertyInfo[] properties=this.GetType().GetProperties();
         foreach(System.Reflection.PropertyInfo p in properties)
         {
            p.SetValue(retValue,p.GetValue(this,null),null);
         }
         // The copy starts from a clone of InitPath, not Path. It gets a new, empty
         // TransformCommands list, so transforms added to either element afterwards are not
         // shared.
         retValue.Path = (GraphicsPath)InitPath.Clone();
         retValue.TransformCommands = new ArrayList();
         retValue.xml = this.xml;
         return retValue;
      }

      /// <summary>
      /// Line breaks are removed and tabs become spaces. A ':' is then put before every command
      /// letter and the text is split on ':'. For example, "M10 10L20 20z" becomes "M10 10", "L20
      /// 20" and "z". Because ':' is not in the command list, separators that were already inserted
      /// are left alone by later replacements.
      /// </summary>
      private GraphicsPath ParsePathData(string pathData)
      {
         StringBuilder sb = new StringBuilder(pathData);
         sb.Replace("\n", "");
         sb.Replace("\r", "");
         sb.Replace("\t", " ");

         string[] commands = new string[]{"M", "m", "L", "l", 
                                            "Z", "z",
                                            "H", "h",
                                            "V", "v",
                                            "C", "c",
                                            "S", "s",
                                            "Q", "q",
                                            "T", "t",
                                            "A", "a"
                                         };

         foreach(string command in commands)
            sb.Replace(command, ":" + command);

         string[] elements = sb.ToString().Split(new char[]{':'}, StringSplitOptions.RemoveEmptyEntries);

         PathParser parser = new PathParser();
         return parser.Parse(elements, this);
      }
	}
}
