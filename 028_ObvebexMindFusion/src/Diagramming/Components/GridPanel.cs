using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using Obvebex.MindFusion.Drawing;
using Obvebex.MindFusion.Json;
using Obvebex.MindFusion.Diagramming;
using System.Xml;

namespace Obvebex.MindFusion.Diagramming.Components
{
	/// <summary>
	/// Represents container component that arranges its child components in rows and columns.
	/// </summary>
	public class GridPanel : ContainerComponent
	{
		private List<GridRow> rows;
		private List<GridColumn> columns;

		/// <summary>
		/// Initializes a new instance of GridPanel class.
		/// </summary>
		public GridPanel()
		{
			rows = new List<GridRow>();
			columns = new List<GridColumn>();
		}

		/// <summary>
		/// Saves this component's state to a stream.
		/// </summary>
		protected internal override void SaveTo(
			BinaryWriter writer, PersistContext context)
		{
			base.SaveTo(writer, context);

			// Rows are written as a count followed by type and value pairs, and columns follow in
			// the same form; LoadFrom reads in exactly this order.
			writer.Write(rows.Count);
			foreach (GridRow r in rows)
			{
				writer.Write((int)r.Height.Type);
				writer.Write(r.Height.Value);
			}
			
			writer.Write(columns.Count);
			foreach (GridColumn c in columns)
			{
				writer.Write((int)c.Width.Type);
				writer.Write(c.Width.Value);
			}
		}

		/// <summary>
		/// Loads this component's state from a stream.
		/// </summary>
		/// <param name="reader">BinaryReader that is connected to the stream.</param>
		/// <param name="context">PersistContext that provides conversion methods.</param>
		protected internal override void LoadFrom(BinaryReader reader, PersistContext context)
		{
			base.LoadFrom(reader, context);

			// Loaded tracks are appended to the current lists.
			int rowsCount = reader.ReadInt32();
			for (int i = 0; i < rowsCount; i++)
			{
				LengthType type = (LengthType)reader.ReadInt32();
				float value = reader.ReadSingle();
				GridRow r = new GridRow();
				r.Height = new Length(value, type);
				rows.Add(r);
			}

			int columnsCount = reader.ReadInt32();
			for (int i = 0; i < columnsCount; i++)
			{
				LengthType type =(LengthType)reader.ReadInt32();
				float value = reader.ReadSingle();
				GridColumn c = new GridColumn();
				c.Width = new Length(value, type);
				columns.Add(c);
			}
		}

		/// <summary>
		/// Saves this component's state into an XmlElement.
		/// </summary>
		/// <param name="xmlElement">XmlElement into which component's state is saved.</param>
		/// <param name="context">XmlPersistContext to use.</param>
		protected internal override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
		{
			base.SaveToXml (xmlElement, context);

			LengthConverter lc = new LengthConverter();
		
			XmlElement rowsElem = context.AddChildElement("Rows", xmlElement);
			rowsElem.SetAttribute("Count", Converter.FromInt32(rows.Count));
			foreach (GridRow r in rows)
			{
				XmlElement rowElem = context.AddChildElement("Row", rowsElem);
				rowElem.SetAttribute("Height", lc.ConvertToString(r.Height));
			}

			XmlElement columnsElem = context.AddChildElement("Columns", xmlElement);
			columnsElem.SetAttribute("Count", Converter.FromInt32(columns.Count));
			foreach (GridColumn c in columns)
			{
				XmlElement columnElem = context.AddChildElement("Column", columnsElem);
				columnElem.SetAttribute("Width", lc.ConvertToString(c.Width));
			}
		}

		/// <summary>
		/// Loads this component's state from an XmlElement.
		/// </summary>
		/// <param name="xmlElement">XmlElement from which component's state is loaded.</param>
		/// <param name="context">XmlPersistContext to use.</param>
		protected internal override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
		{
			base.LoadFromXml (xmlElement, context);

			LengthConverter lc = new LengthConverter();

			// The Count attribute written on save is not read back; the number of Row elements
			// decides how many rows are loaded.
			XmlNodeList rowNodes = xmlElement.SelectNodes("Rows/Row");		
			foreach (XmlElement elRow in rowNodes)
			{	
				string height = elRow.GetAttribute("Height");

				GridRow r = new GridRow();
				r.Height = (Length)lc.ConvertFromString(height);
				rows.Add(r);
			}
		
			XmlNodeList columnNodes = xmlElement.SelectNodes("Columns/Column");
			foreach (XmlElement el in columnNodes)
			{	
				string width = el.GetAttribute("Width");

				GridColumn c = new GridColumn();
				c.Width = (Length)lc.ConvertFromString(width);
				columns.Add(c);
			}
		}

		/// <summary>
		/// Saves this component's state into a JsonObject.
		/// </summary>
		/// <param name="obj">JsonObject into which component's state is saved.</param>
		/// <param name="context">JsonPersistContext to use.</param>
		protected internal override void SaveToJson(JsonObject obj, JsonPersistContext context)
		{
			base.SaveToJson (obj, context);

			LengthConverter lc = new LengthConverter();

			ArrayList rowsArr = new ArrayList();
			foreach (GridRow row in rows)
			{
				JsonObject rowObj = new JsonObject();
				rowObj.Add("height", lc.ConvertToString(row.Height));
				rowsArr.Add(rowObj);
			}
			obj.Add("rows", new JsonValue(rowsArr));

			ArrayList columnsArr = new ArrayList();
			foreach (GridColumn column in columns)
			{
				JsonObject columnObj = new JsonObject();
				columnObj.Add("width", lc.ConvertToString(column.Width));
				columnsArr.Add(columnObj);
			}
			obj.Add("columns", new JsonValue(columnsArr));
		}

		/// <summary>
		/// Loads this component's state from an JsonObject.
		/// </summary>
		/// <param name="obj">JsonObject from which component's state is loaded.</param>
		/// <param name="context">JsonPersistContext to use.</param>
		protected internal override void LoadFromJson(JsonObject obj, JsonPersistContext context)
		{
			base.LoadFromJson (obj, context);

			LengthConverter lc = new LengthConverter();

			if (obj.GetValue("rows") != null)
			{
				ArrayList rowsArr = obj["rows"].ToArrayList();
				for (int i = 0; i < rowsArr.Count; i++)
				{
					JsonObject rowObj = (JsonObject)rowsArr[i];
					GridRow row = new GridRow();

					// A row object without a height keeps the GridRow default, a relative length
					// with weight 1.
					if (rowObj.GetValue("height") != null)
					{ 
						string height = (string)rowObj["height"];
						row.Height = (Length)lc.ConvertFromString(height);
					}

					rows.Add(row);
				}
			}

			if (obj.GetValue("columns") != null)
			{
				ArrayList columnsArr = obj["columns"].ToArrayList();
				for (int i = 0; i < columnsArr.Count; i++)
				{
					JsonObject columnObj = (JsonObject)columnsArr[i];
					GridColumn column = new GridColumn();

					if (columnObj.GetValue("width") != null)
					{
						string width = (string)columnObj["width"];
						column.Width = (Length)lc.ConvertFromString(width);
					}

					columns.Add(column);
				}
			}
		}

		/// <summary>
		/// Arranges child components for the specified available space.
		/// </summary>
		/// <param name="availableSpace">RectangleF that specifies the space that is available to the component for arranging its children.</param>
		/// <param name="graphics">IGraphics object that specifies, among other, the measuring resolution.</param>
		public override void ArrangeComponents(RectangleF availableSpace, IGraphics graphics)
		{
			List<float> absoluteColumnLengths = new List<float>();
			List<float> absoluteRowLengths = new List<float>();

			// Infinite space from a measuring parent means there is nothing to divide, so relative
			// tracks are sized from their content instead.
			bool treatWidthAsAuto = float.IsPositiveInfinity(availableSpace.Width);
			bool treatHeightAsAuto = float.IsPositiveInfinity(availableSpace.Height);

			CalculateAbsoluteLengths(
				availableSpace.Size, graphics, 
				absoluteColumnLengths, absoluteRowLengths,
				treatWidthAsAuto, treatHeightAsAuto);

			List<float> columnOffsets = new List<float>();
			List<float> rowOffsets = new List<float>();

			// Running sums turn track lengths into start offsets: lengths 50, 100 and 30 give
			// offsets 0, 50 and 150.
			float offset = 0;
			for (int i = 0; i < absoluteColumnLengths.Count; i++)
			{
				columnOffsets.Add(offset);
				offset += absoluteColumnLengths[i];
			}

			offset = 0;
			for (int i = 0; i < absoluteRowLengths.Count; i++)
			{
				rowOffsets.Add(offset);
				offset += absoluteRowLengths[i];
			}

			// arrange child components
			if (columns.Count == 0 || rows.Count == 0) return;
			foreach (ComponentBase component in this.Components)
			{
				int column = Coerce(component.GridColumn, columns.Count);
				int row = Coerce(component.GridRow, rows.Count);
				RectangleF cellBounds = new RectangleF(
					columnOffsets[column], rowOffsets[row],
					absoluteColumnLengths[column], absoluteRowLengths[row]);

				// The child's bounds are set before it arranges its own children, because that
				// call uses those bounds as its available space.
				component.Bounds = component.CalcBounds(cellBounds, graphics);
				component.ArrangeComponents(component.Bounds, graphics);
			}
		}

		/// <summary>
		/// Returns the size that this component determines it needs during arrange.
		/// </summary>
		/// <param name="availableSize">SizeF that specifies the available space.</param>
		/// <param name="graphics">IGraphics object that specifies, among other, the measuring resolution.</param>
		/// <returns>A SizeF that contains the width and the height of the desired size.</returns>
		public override SizeF GetDesiredSize(SizeF availableSize, IGraphics graphics)
		{
			List<float> absoluteColumnLengths = new List<float>();
			List<float> absoluteRowLengths = new List<float>();

			bool treatWidthAsAuto = float.IsPositiveInfinity(availableSize.Width);
			bool treatHeightAsAuto = float.IsPositiveInfinity(availableSize.Height);

			CalculateAbsoluteLengths(
				availableSize, graphics, 
				absoluteColumnLengths, absoluteRowLengths, 
				treatWidthAsAuto, treatHeightAsAuto);

			// The desired size is the sum of all track lengths, so in unbounded space it equals
			// the content-driven size of the grid.
			float width = 0;
			float height = 0;

			foreach (float length in absoluteColumnLengths) width += length;
			foreach (float length in absoluteRowLengths) height += length;

			return new SizeF(width, height);
		}

		/// <summary>
		/// Fills both lists with one length per column and row in three passes: absolute values,
		/// content-measured auto tracks, then relative shares of what space remains. The list
		/// arguments are cleared first and serve only as output.
		/// </summary>
		private void CalculateAbsoluteLengths(
			SizeF availableSize, IGraphics graphics,
			List<float> absoluteColumnLengths, List<float> absoluteRowLengths,
			bool treatColumnRelativeAsAuto, bool treatRowRelativeAsAuto)
		{
			absoluteColumnLengths.Clear();
			for (int i = 0; i < columns.Count; i++) absoluteColumnLengths.Add(0);

			absoluteRowLengths.Clear();
			for (int i = 0; i < rows.Count; i++) absoluteRowLengths.Add(0);

			// calc absolute length of absolute rows and columns
			for (int i = 0; i < columns.Count; i++)
			{
				Length length = columns[i].Width;
				if (length.Type == LengthType.Absolute)
				{
					absoluteColumnLengths[i] = length.Value;
				}
			}

			for (int i = 0; i < rows.Count; i++)
			{
				Length length = rows[i].Height;
				if (length.Type == LengthType.Absolute)
				{
					absoluteRowLengths[i] = length.Value;
				}
			}

			// calc absolute length of auto rows and columns
			SizeF size = new SizeF(float.PositiveInfinity, float.PositiveInfinity);
			foreach (ComponentBase component in this.Components)
			{
				if (columns.Count == 0 || rows.Count == 0) break;

				int column = Coerce(component.GridColumn, columns.Count);
				int row = Coerce(component.GridRow, rows.Count);

				// A cell whose column is Relative and whose row is Absolute is not measured, so
				// its child never widens any track; the cell takes its size from the relative
				// share computed below.
				if (columns[column].Width.Type == LengthType.Relative && rows[row].Height.Type == LengthType.Absolute)
				{
					// do not measure components whose cell is Relative-Absolute (it should stretch after total width and height is calculated)
				}
				else
				{
					SizeF desiredSize = component.GetDesiredSize(size, graphics);

					// In unbounded width every column is sized from its content, whatever its
					// type, so a Relative column behaves like Auto. Several children in one column
					// keep the largest desired width.
					if (columns[column].Width.Type == LengthType.Auto || treatColumnRelativeAsAuto)
						absoluteColumnLengths[column] = Math.Max(absoluteColumnLengths[column], desiredSize.Width);

					// Same rule for rows: unbounded height makes every row size to its tallest
					// child.
					if (rows[row].Height.Type == LengthType.Auto || treatRowRelativeAsAuto)
						absoluteRowLengths[row] = Math.Max(absoluteRowLengths[row], desiredSize.Height);
				}
			}

			float totalWidth = 0;
			foreach (float length in absoluteColumnLengths) totalWidth += length;			
			float totalHeight = 0;
			foreach (float length in absoluteRowLengths) totalHeight += length;

			// calc lengths of relative rows and columns
			float availableWidthForRelative = Math.Max(0, availableSize.Width - totalWidth);
			float availableHeightForRelative = Math.Max(0, availableSize.Height - totalHeight);

			if (!treatColumnRelativeAsAuto)
			{
				float total = 0;
				foreach (GridColumn c in columns)
				{
					Length length = c.Width;
					if (length.Type == LengthType.Relative)
						total += length.Value;
				}

				// When no Relative column has a positive weight, this skips the division by zero
				// and those columns keep whatever width the content pass gave them.
				if (total != 0)
				{
					for (int i = 0; i < columns.Count; i++)
					{
						Length length = columns[i].Width;
						if (length.Type != LengthType.Relative) continue;
						// A zero-weight relative column keeps its measured width rather than being
						// set to zero.
						if (length.Value == 0) continue;
						// Each relative column gets its weight's share of the width left after
						// absolute and auto columns. With an absolute column of 50, relative
						// weights 1 and 3, and a width of 250, the remaining 200 splits into 50
						// and 150.
						absoluteColumnLengths[i] = (length.Value / total) * availableWidthForRelative;
					}
				}
			}

			if (!treatRowRelativeAsAuto)
			{
				float total = 0;
				foreach (GridRow r in rows)
				{
					Length length = r.Height;
					if (length.Type == LengthType.Relative)
						total += length.Value;
				}

				if (total != 0)
				{
					for (int i = 0; i < rows.Count; i++)
					{
						Length length = rows[i].Height;
						if (length.Type != LengthType.Relative) continue;
						if (length.Value == 0) continue;
						absoluteRowLengths[i] = (length.Value / total) * availableHeightForRelative;
					}
				}
			}
		}

		/// <summary>
		/// Clamps a child's requested row or column index into the valid range, so an out-of-range
		/// index places the child in the first or last track.
		/// </summary>
		private int Coerce(int value, int max)
		{
			if (value < 0) return 0;
			else if (value > max-1) return max-1;
			return value;
		}

		/// <summary>
		/// Gets collection of grid row properties.
		/// </summary>
		public List<GridRow> Rows
		{
			get { return rows; }
		}

		/// <summary>
		/// Gets collection of grid column properties.
		/// </summary>
		public List<GridColumn> Columns
		{
			get { return columns; }
		}
	}

	/// <summary>
	/// Represents a length that can be absolute, Relative or Auto.
	/// </summary>
	[TypeConverter(typeof(LengthConverter))]
	public class Length
	{
		private float value;
		private LengthType type;

		/// <summary>
		/// Initializes a new instance of the Length class.
		/// </summary>
		public Length()
		{
			// The default is a relative weight of 1, so new rows and columns share space evenly.
			this.value = 1f;
			this.type = LengthType.Relative;
		}

		/// <summary>
		/// Initializes a new instance of the Length class with abslute length.
		/// </summary>
		public Length(float absoluteValue)
		{
			this.value = absoluteValue;
			this.type = LengthType.Absolute;
		}

		/// <summary>
		/// Initializes a new instance of the Length class.
		/// </summary>
		public Length(float value, LengthType type)
		{
			this.value = value;
			this.type = type;
		}

		/// <summary>
		/// Gets string representation of this object.
		/// </summary>
		/// <returns>A string that represents the value and the type of this length.</returns>
		public override string ToString()
		{
			LengthConverter lc = new LengthConverter();
			return lc.ConvertTo(this, typeof(string)) as string;
		}

		/// <summary>
		/// Gets or sets length value.
		/// </summary>
		public float Value
		{
			get { return value; }
			set
			{
				// Only the setter rejects negative values; the constructors store any value as
				// given.
				if (value < 0) throw new ArgumentException("Value cannot be negative.", "value");
				this.value = value;
			}
		}

		/// <summary>
		/// Gets or sets length type.
		/// </summary>
		public LengthType Type
		{
			get { return type; }
			set { type = value; }
		}
	}

	/// <summary>
	/// Represents a row in GridPanel's layout.
	/// </summary>
	public class GridRow
	{
		private Length height;

		/// <summary>
		/// Initializes a new instance of GridRow class.
		/// </summary>
		public GridRow()
		{
			height = new Length();
		}

		/// <summary>
		/// Gets or sets the height of this row.
		/// </summary>
		public Length Height
		{
			get { return height; }
			set { height = value; }
		}
	}

	/// <summary>
	/// Represents a column in GridPanel's layout.
	/// </summary>
	public class GridColumn
	{
		private Length width;

		/// <summary>
		/// Initializes a new instance of GridColumn class.
		/// </summary>
		public GridColumn()
		{
			width = new Length();
		}

		/// <summary>
		/// Gets or sets the width of this column.
		/// </summary>
		public Length Width
		{
			get { return width; }
			set { width = value; }
		}
	}
}
