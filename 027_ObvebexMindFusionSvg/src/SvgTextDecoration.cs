using System.Drawing.Drawing2D;

namespace Obvebex.MindFusion.Svg
{
	/// <summary>
	/// Summary description for SVGTextDecoration.
	/// </summary>
	public class SvgTextDecoration : SvgElement
	{
		public SvgTextDecoration()
		{
		}

		public SvgTextDecoration(Svg parent) : base(parent)
		{
		}

	}

}
