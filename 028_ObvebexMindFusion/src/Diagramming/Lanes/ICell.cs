/*
 * Cell contract for style, text, font, format and color, with a Fixed or Proportional resize
 * choice.
 */
using System.Drawing;

namespace Obvebex.MindFusion.Diagramming.Lanes
{
	public interface ICell
	{
		Style Style { get; set; }
		string Text { get; set; }
		Font TextFont { get; set; }
		StringFormat TextFormat { get; set; }
		Color TextColor { get; set; }
	}

	public enum ResizeType
	{
		Fixed,
		Proportional
	}
}
