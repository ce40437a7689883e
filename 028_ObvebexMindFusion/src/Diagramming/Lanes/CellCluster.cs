using System;
using System.Drawing;
#if forwpf
using System.Windows.Media;
#endif

namespace Obvebex.MindFusion.Diagramming.Lanes
{	
	internal sealed class CellCluster : ICell
	{
		public CellCluster(Grid grid, int columnStart, int columnEnd, int rowStart, int rowEnd)
		{
			this.grid = grid;
			this.grid.Invalidated += new System.EventHandler(OnGridInvalidated);

			this.columnStart = columnStart;
			this.columnEnd = columnEnd;
			this.rowStart = rowStart;
			this.rowEnd = rowEnd;
			valid = true;
		}

		private void OnGridInvalidated(object sender, System.EventArgs e)
		{
			valid = false;
		}

		public Style Style
		{
			get
			{
				if (!valid)
				{
					throw new System.InvalidOperationException("Cannot query or modify the state of a cell cluster after its underlying grid's structure has changed.");
				}

				return new CellClusterStyle(grid, columnStart, columnEnd, rowStart, rowEnd);
			}
			set
			{
				if (!valid)
				{
					throw new System.InvalidOperationException("Cannot query or modify the state of a cell cluster after its underlying grid's structure has changed.");
				}

				for (int col = columnStart; col <= columnEnd; ++col)
				{
					for (int row = rowStart; row <= rowEnd; ++row)
					{
						grid[col, row].Style = value;
					}
				}
			}
		}

		public string Text
		{
			get
			{
				if (!valid)
				{
					throw new System.InvalidOperationException("Cannot query or modify the state of a cell cluster after its underlying grid's structure has changed.");
				}

				return grid[columnStart, rowStart].Text;
			}
			set
			{
				if (!valid)
				{
					throw new System.InvalidOperationException("Cannot query or modify the state of a cell cluster after its underlying grid's structure has changed.");
				}

				for (int col = columnStart; col <= columnEnd; ++col)
				{
					for (int row = rowStart; row <= rowEnd; ++row)
					{
						grid[col, row].Text = value;
					}
				}
			}
		}

		public System.Drawing.Font TextFont
		{
			get
			{
				if (!valid)
				{
					throw new System.InvalidOperationException("Cannot query or modify the state of a cell cluster after its underlying grid's structure has changed.");
				}

				return grid[columnStart, rowStart].TextFont;
			}
			set
			{
				if (!valid)
				{
					throw new System.InvalidOperationException("Cannot query or modify the state of a cell cluster after its underlying grid's structure has changed.");
				}

				for (int col = columnStart; col <= columnEnd; ++col)
				{
					for (int row = rowStart; row <= rowEnd; ++row)
					{
						grid[col, row].TextFont = value;
					}
				}
			}
		}

		public System.Drawing.StringFormat TextFormat
		{
			get
			{
				if (!valid)
				{
					throw new System.InvalidOperationException("Cannot query or modify the state of a cell cluster after its underlying grid's structure has changed.");
				}

				if (columnStart != columnEnd || rowStart != rowEnd)
				{
					throw new System.InvalidOperationException("Cannot query the text format of a cell cluster. Select a single cell if you want to get its text format.");
				}

				return grid[columnStart, rowStart].TextFormat;
			}
			set
			{
				if (!valid)
				{
					throw new System.InvalidOperationException("Cannot query or modify the state of a cell cluster after its underlying grid's structure has changed.");
				}

				for (int col = columnStart; col <= columnEnd; ++col)
				{
					for (int row = rowStart; row <= rowEnd; ++row)
					{
						grid[col, row].TextFormat = value;
					}
				}
			}
		}

		public System.Drawing.Color TextColor
		{
			get
			{
				if (!valid)
				{
					throw new System.InvalidOperationException("Cannot query or modify the state of a cell cluster after its underlying grid's structure has changed.");
				}

				return grid[columnStart, rowStart].TextColor;
			}
			set
			{
				if (!valid)
				{
					throw new System.InvalidOperationException("Cannot query or modify the state of a cell cluster after its underlying grid's structure has changed.");
				}

				for (int col = columnStart; col <= columnEnd; ++col)
				{
					for (int row = rowStart; row <= rowEnd; ++row)
					{
						grid[col, row].TextColor = value;
					}
				}
			}
		}

		public int ColumnStart
		{
			get{ return columnStart; }
		}

		public int ColumnEnd
		{
			get{ return columnEnd; }
		}

		public int RowStart
		{
			get{ return rowStart; }
		}

		public int RowEnd
		{
			get{ return rowEnd; }
		}

		private Grid grid;
		private int columnStart;
		private int columnEnd;
		private int rowStart;
		private int rowEnd;
		private bool valid;
	}
}
