using System.Drawing;
using Obvebex.MindFusion.Mapping;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Default colours for map drawing. The fill colour order determines the category each index
	/// paints, as the inline notes list.
	/// </summary>
	internal class MapPalette : IPalette<Color>
	{
		public Color[] FillColors
		{
			get { return fillColors; }
			set { fillColors = value; }
		}

		public Color LineColor
		{
			get { return lineColor; }
			set { lineColor = value; }
		}

		public Color HighlightColor
		{
			get { return highlightColor; }
			set { highlightColor = value; }
		}

		private Color[] fillColors = new Color[]
			{
				Color.LightGreen,			// forest, agricultural areas
				Color.LightSkyBlue,			// water
				Color.FromArgb(249,227,104),// large administrative entities, airports
				Color.LightPink,			// residential areas
				Color.Plum,					// big shopping centers, universities, hospitals
				Color.LightSalmon,			// industrial areas, factories
				Color.Gainsboro				// military areas
			};

		private Color lineColor = Color.Black;

		/// <summary>
		/// Semi-transparent white, with alpha 180.
		/// </summary>
		private Color highlightColor = Color.FromArgb(180, Color.White);
	}
}
