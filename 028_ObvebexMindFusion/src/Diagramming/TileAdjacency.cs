/*
 * Groups Tile objects into four side lists (left, top, right, bottom) that can be merged into one
 * list or printed as labeled lines.
 */
using System.Collections.Generic;

namespace Obvebex.MindFusion.Diagramming
{
	internal class TileAdjacency
	{
		internal List<Tile> left;
		internal List<Tile> top;
		internal List<Tile> right;
		internal List<Tile> bottom;

		internal TileAdjacency()
		{
			left = new List<Tile>();
			top = new List<Tile>();
			right = new List<Tile>();
			bottom = new List<Tile>();
		}

		/// <summary>
		/// Puts the same tile on every side, so GetAll then returns it four times.
		/// </summary>
		internal TileAdjacency(Tile tile)
		: this()
		{
			left.Add(tile);
			top.Add(tile);
			right.Add(tile);
			bottom.Add(tile);
		}

		/// <summary>
		/// Keeps left, top, right, bottom order and keeps duplicates.
		/// </summary>
		public List<Tile> GetAll()
		{
			List<Tile> list = new List<Tile>();
			list.AddRange(left);
			list.AddRange(top);
			list.AddRange(right);
			list.AddRange(bottom);

			return list;
		}

		public override string ToString()
		{
			return "l:" + GetAsString(left) + "\r\n" +
			"t:" + GetAsString(top) + "\r\n" +
			"r:" + GetAsString(right) + "\r\n" +
			"b:" + GetAsString(bottom) + "\r\n";
		}

		/// <summary>
		/// An empty side prints as just its label.
		/// </summary>
		private string GetAsString(List<Tile> list)
		{
			string text = "";
			foreach (Tile tile in list)
				text += tile.ToString() + " ";
			return text;
		}
	}
}
