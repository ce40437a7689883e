/*
 * Presents a rectangular block of grid cells as one Style, so a single assignment restyles many
 * cells. Each overridden getter reads the cell at the block's starting column and row. Each setter
 * writes the value into every cell of the inclusive column and row range. The object listens to
 * the grid's Invalidated event. Once that event fires, every property access throws
 * InvalidOperationException, so a cluster is only usable until the grid's structure changes.
 */
using System;
using Obvebex.MindFusion.Drawing;

namespace Obvebex.MindFusion.Diagramming.Lanes
{
	internal class CellClusterStyle : Style
	{
		/// <summary>
		/// Both ends of each range are inclusive, so a start of 1 and an end of 2 cover two
		/// columns. When a start is greater than its end, the setter loops run zero times.
		/// </summary>
		private Grid grid;
		private int columnStart;
		private int columnEnd;
		private int rowStart;
		private int rowEnd;
		/// <summary>
		/// Starts true and is cleared by OnGridInvalidated. Nothing in this class sets it back, so
		/// invalidation is permanent for this object.
		/// </summary>
		private bool valid;

		public CellClusterStyle(Grid grid, int columnStart, int columnEnd, int rowStart, int rowEnd)
		{
			this.grid = grid;
			// Subscribing here ties the cluster's usability to the grid, because a structural
			// change reported through Invalidated can leave the stored indices pointing at other
			// cells.
			this.grid.Invalidated += new EventHandler(OnGridInvalidated);

			this.columnStart = columnStart;
			this.columnEnd = columnEnd;
			this.rowStart = rowStart;
			this.rowEnd = rowEnd;

			valid = true;
		}

		private void OnGridInvalidated(object sender, EventArgs e)
		{
			valid = false;
		}

		public override Brush BackgroundBrush
		{
			get
			{
				if(!valid)
				{
					throw new InvalidOperationException("Cannot query or modify the state of a cell cluster " +
						"after its underlying grid's structure has changed.");
				}

				// Reports only the starting cell's brush, even if other cells in the block hold
				// different brushes.
				return grid[columnStart, rowStart].Style.BackgroundBrush;
			}
			set
			{
				if(!valid)
				{
					throw new InvalidOperationException("Cannot query or modify the state of a cell cluster " +
						"after its underlying grid's structure has changed.");
				}

				// For columns 1 to 2 and rows 0 to 1, this writes the four cells (1,0), (1,1),
				// (2,0) and (2,1). The getter then reports the value from (1,0).
				for(int i = columnStart; i <= columnEnd; ++i)
				{
					for(int j = rowStart; j <= rowEnd; ++j)
						grid[i, j].Style.BackgroundBrush = value;
				}
			}
		}

		public override Pen LeftBorderPen
		{
			get
			{
				if(!valid)
				{
					throw new InvalidOperationException("Cannot query or modify the state of a cell cluster " +
						"after its underlying grid's structure has changed.");
				}

				return grid[columnStart, rowStart].Style.LeftBorderPen;
			}
			set
			{
				if(!valid)
				{
					throw new InvalidOperationException("Cannot query or modify the state of a cell cluster " +
						"after its underlying grid's structure has changed.");
				}

				for(int i = columnStart; i <= columnEnd; ++i)
				{
					for(int j = rowStart; j <= rowEnd; ++j)
						grid[i, j].Style.LeftBorderPen = value;
				}
			}
		}

		public override Pen TopBorderPen
		{
			get
			{
				if(!valid)
				{
					throw new InvalidOperationException("Cannot query or modify the state of a cell cluster " +
						"after its underlying grid's structure has changed.");
				}

				return grid[columnStart, rowStart].Style.TopBorderPen;
			}
			set
			{
				if(!valid)
				{
					throw new InvalidOperationException("Cannot query or modify the state of a cell cluster " +
						"after its underlying grid's structure has changed.");
				}

				for(int i = columnStart; i <= columnEnd; ++i)
				{
					for(int j = rowStart; j <= rowEnd; ++j)
						grid[i, j].Style.TopBorderPen = value;
				}
			}
		}

		public override Pen RightBorderPen
		{
			get
			{
				if(!valid)
				{
					throw new InvalidOperationException("Cannot query or modify the state of a cell cluster " +
						"after its underlying grid's structure has changed.");
				}

				return grid[columnStart, rowStart].Style.RightBorderPen;
			}
			set
			{
				if(!valid)
				{
					throw new InvalidOperationException("Cannot query or modify the state of a cell cluster " +
						"after its underlying grid's structure has changed.");
				}

				for(int i = columnStart; i <= columnEnd; ++i)
				{
					for(int j = rowStart; j <= rowEnd; ++j)
						grid[i, j].Style.RightBorderPen = value;
				}
			}
		}

		public override Pen BottomBorderPen
		{
			get
			{
				if(!valid)
				{
					throw new InvalidOperationException("Cannot query or modify the state of a cell cluster " +
						"after its underlying grid's structure has changed.");
				}

				return grid[columnStart, rowStart].Style.BottomBorderPen;
			}
			set
			{
				if(!valid)
				{
					throw new InvalidOperationException("Cannot query or modify the state of a cell cluster " +
						"after its underlying grid's structure has changed.");
				}

				for(int i = columnStart; i <= columnEnd; ++i)
				{
					for(int j = rowStart; j <= rowEnd; ++j)
						grid[i, j].Style.BottomBorderPen = value;
				}
			}
		}
	}
}
