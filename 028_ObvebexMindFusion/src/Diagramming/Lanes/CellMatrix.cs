using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Xml;
using Obvebex.MindFusion.Json;
#if forwpf
#endif

namespace Obvebex.MindFusion.Diagramming.Lanes
{	
	internal class CellMatrix : IPersists
	{
		public CellMatrix(Font defaultFont, StringFormat defaultFormat)
		{
			data = new ICell[0, 0];

			this.defaultFont = defaultFont;
			this.defaultFormat = defaultFormat;
		}

        int IPersists.GetClassId()
        {
            return GetClassId();
        }

        void IPersists.SaveTo(BinaryWriter writer, PersistContext ctx)
        {
            SaveTo(writer, ctx);
        }

        void IPersists.LoadFrom(BinaryReader reader, PersistContext ctx)
        {
            LoadFrom(reader, ctx);
        }

        void IPersists.SetReference(int refId, object obj, PersistContext ctx)
        {
            SetReference(refId, obj);
        }

        public int GetClassId()
        {
            return 50;
        }

        public void SaveTo(BinaryWriter writer, PersistContext ctx)
        {
            ctx.Writer.Write(ColumnCount);
            ctx.Writer.Write(RowCount);

            for (int col = 0; col < ColumnCount; ++col)
            {
                for (int row = 0; row < RowCount; ++row)
                {
                    ctx.SaveReference(this, this[col, row] as IPersists, col * RowCount + row);
                }
            }
        }

        public void SaveToXml(XmlElement element, XmlPersistContext context)
        {
            element.SetAttribute("ColumnCount", Converter.FromInt32(ColumnCount));
            element.SetAttribute("RowCount", Converter.FromInt32(RowCount));

            for (int i = 0; i < ColumnCount; ++i)
            {
                for (int j = 0; j < RowCount; ++j)
                {
                    XmlElement childElement = context.AddChildElement("Cell", element);
                    childElement.SetAttribute("Row", Converter.FromInt32(j));
                    childElement.SetAttribute("Column", Converter.FromInt32(i));
                    (this[i, j] as Cell).SaveToXml(childElement, context);
                }
            }
        }

        public void LoadFrom(BinaryReader reader, PersistContext ctx)
        {
            int columnCount = ctx.Reader.ReadInt32();
            int rowCount = ctx.Reader.ReadInt32();

            Stream stream = ctx.Reader.BaseStream;
            CheckDimensions(columnCount, rowCount,
                stream.CanSeek ? stream.Length - stream.Position : long.MaxValue);

            foreach (Cell item in data)
            {
                item.Changed -= new System.EventHandler(OnCellChanged);
                item.QueryDefaultFont -= new System.EventHandler<Obvebex.MindFusion.Diagramming.Lanes.FontEventArgs>(OnQueryDefaultFont);
                item.QueryDefaultFormat -= new System.EventHandler<Obvebex.MindFusion.Diagramming.Lanes.StringFormatEventArgs>(OnQueryDefaultFormat);
            }
            data = new ICell[columnCount, rowCount];

            for (int i = 0; i < columnCount; ++i)
            {
                for (int j = 0; j < rowCount; ++j)
                {
                    ctx.LoadReference(this);
                }
            }
        }

        public void LoadFromXml(XmlElement element, XmlPersistContext context)
        {
            int columnCount = Converter.ToInt32(element.GetAttribute("ColumnCount"));
            int rowCount = Converter.ToInt32(element.GetAttribute("RowCount"));

            XmlNodeList cellNodes = element.SelectNodes("Cell");
            CheckDimensions(columnCount, rowCount, cellNodes.Count);

            foreach (Cell item in data)
            {
                item.Changed -= new System.EventHandler(OnCellChanged);
                item.QueryDefaultFont -= new System.EventHandler<Obvebex.MindFusion.Diagramming.Lanes.FontEventArgs>(OnQueryDefaultFont);
                item.QueryDefaultFormat -= new System.EventHandler<Obvebex.MindFusion.Diagramming.Lanes.StringFormatEventArgs>(OnQueryDefaultFormat);
            }
            data = new ICell[columnCount, rowCount];

            foreach (XmlElement cellElement in cellNodes)
            {
                Cell cell = new Cell();
                cell.LoadFromXml(cellElement, context);
                int row = Converter.ToInt32(cellElement.GetAttribute("Row"));
                int column = Converter.ToInt32(cellElement.GetAttribute("Column"));
                cell.Changed += new System.EventHandler(OnCellChanged);
                cell.QueryDefaultFont += new System.EventHandler<Obvebex.MindFusion.Diagramming.Lanes.FontEventArgs>(OnQueryDefaultFont);
                cell.QueryDefaultFormat += new System.EventHandler<Obvebex.MindFusion.Diagramming.Lanes.StringFormatEventArgs>(OnQueryDefaultFormat);
                this[column, row] = cell;
            }
        }

        public void SaveToJson(JsonObject obj, JsonPersistContext context)
        {
            obj.Add("rowCount", RowCount);
            obj.Add("columnCount", ColumnCount);

            var list = new System.Collections.ArrayList();
            for (int col = 0; col < ColumnCount; ++col)
            {
                for (int row = 0; row < RowCount; ++row)
                {
                    list.Add(this[col, row]);
                }
            }

            var data = new System.Collections.ArrayList();
            foreach (Cell item in list)
            {
                var json = new JsonObject();
                item.SaveToJson(json, context);
                data.Add(json);
            }

            obj.Add("data", new JsonValue(data));
        }

        public void LoadFromJson(JsonObject obj, JsonPersistContext context)
        {
            var rowCount = (int)obj["rowCount"];
            var colCount = (int)obj["columnCount"];

            var cells = obj["data"].ToArrayList();
            CheckDimensions(colCount, rowCount, cells.Count);

            foreach (Cell item in data)
            {
                item.Changed -= new System.EventHandler(OnCellChanged);
                item.QueryDefaultFont -= new System.EventHandler<Obvebex.MindFusion.Diagramming.Lanes.FontEventArgs>(OnQueryDefaultFont);
                item.QueryDefaultFormat -= new System.EventHandler<Obvebex.MindFusion.Diagramming.Lanes.StringFormatEventArgs>(OnQueryDefaultFormat);
            }

            data = new ICell[colCount, rowCount];

            int k = 0;
            for (int col = 0; col < colCount; ++col)
            {
                for (int row = 0; row < rowCount; ++row, ++k)
                {
                    Cell cell = new Cell();
                    cell.LoadFromJson(cells[k] as JsonObject, context);
                    cell.Changed += new System.EventHandler(OnCellChanged);
                    cell.QueryDefaultFont += new System.EventHandler<FontEventArgs>(OnQueryDefaultFont);
                    cell.QueryDefaultFormat += new System.EventHandler<StringFormatEventArgs>(OnQueryDefaultFormat);
                    this[col, row] = cell;
                }
            }
        }

        private static void CheckDimensions(int columnCount, int rowCount, long available)
        {
            if (columnCount < 0 || rowCount < 0 || (long)columnCount * rowCount > available)
                throw new InvalidDataException("The cell matrix dimensions do not match the stored cell data.");
        }

        public void SetReference(int refId, object obj)
        {
            int column = refId / RowCount;
            int row = refId % RowCount;
            data[column, row] = obj as ICell;
            Cell cell = data[column, row] as Cell;
            cell.Changed += new System.EventHandler(OnCellChanged);
            cell.QueryDefaultFont += new System.EventHandler<Obvebex.MindFusion.Diagramming.Lanes.FontEventArgs>(OnQueryDefaultFont);
            cell.QueryDefaultFormat += new System.EventHandler<Obvebex.MindFusion.Diagramming.Lanes.StringFormatEventArgs>(OnQueryDefaultFormat);
        }

        public void InsertColumns(int index, int count)
		{
			if (count <= 0)
			{
				return;
			}

			int columnCount = ColumnCount + count;
			int rowCount = RowCount;

			ICell[,] newData = new ICell[columnCount, rowCount];
			for (int i = 0; i < RowCount; ++i)
			{
				for (int j = 0; j < index; ++j)
				{
					newData[j, i] = data[j, i];
				}

				for (int j = index; j < ColumnCount; ++j)
				{
					newData[j + count, i] = data[j, i];
				}
			}
			data = newData;

			for (int i = index; i < index + count; ++i)
			{
				for (int j = 0; j < RowCount; ++j)
				{
					Cell cell = new Cell();
					cell.Changed += new System.EventHandler(OnCellChanged);
					cell.QueryDefaultFont += new System.EventHandler<Obvebex.MindFusion.Diagramming.Lanes.FontEventArgs>(OnQueryDefaultFont);
					cell.QueryDefaultFormat += new System.EventHandler<Obvebex.MindFusion.Diagramming.Lanes.StringFormatEventArgs>(OnQueryDefaultFormat);
					data[i, j] = cell;
				}
			}
		}

		public void InsertRows(int index, int count)
		{
			if (count <= 0)
			{
				return;
			}

			int columnCount = ColumnCount;
			int rowCount = RowCount + count;

			ICell[,] newData = new ICell[columnCount, rowCount];
			for (int i = 0; i < ColumnCount; ++i)
			{
				for (int j = 0; j < index; ++j)
				{
					newData[i, j] = data[i, j];
				}

				for (int j = index; j < RowCount; ++j)
				{
					newData[i, j + count] = data[i, j];
				}
			}
			data = newData;

			for (int i = index; i < index + count; ++i)
			{
				for (int j = 0; j < ColumnCount; ++j)
				{
					Cell cell = new Cell();
					cell.Changed += new System.EventHandler(OnCellChanged);
					cell.QueryDefaultFont += new System.EventHandler<Obvebex.MindFusion.Diagramming.Lanes.FontEventArgs>(OnQueryDefaultFont);
					cell.QueryDefaultFormat += new System.EventHandler<Obvebex.MindFusion.Diagramming.Lanes.StringFormatEventArgs>(OnQueryDefaultFormat);
					data[j, i] = cell;
				}
			}
		}

		public void RemoveColumns(int index, int count)
		{
			if (count <= 0)
			{
				return;
			}

			if (index + count >= ColumnCount)
			{
				count = ColumnCount - index;
			}

			int columnCount = ColumnCount - count;
			int rowCount = RowCount;

			ICell[,] newData = new ICell[columnCount, rowCount];
			for (int i = 0; i < RowCount; ++i)
			{
				for (int j = 0; j < index; ++j)
				{
					newData[j, i] = data[j, i];
				}

				for (int j = index + count; j < ColumnCount; ++j)
				{
					newData[j - count, i] = data[j, i];
				}

				for (int j = index; j < index + count; ++j)
				{
					Cell cell = data[j, i] as Cell;
					cell.Changed -= new System.EventHandler(OnCellChanged);
					cell.QueryDefaultFont -= new System.EventHandler<Obvebex.MindFusion.Diagramming.Lanes.FontEventArgs>(OnQueryDefaultFont);
					cell.QueryDefaultFormat -= new System.EventHandler<Obvebex.MindFusion.Diagramming.Lanes.StringFormatEventArgs>(OnQueryDefaultFormat);
				}
			}
			data = newData;
		}

		public void RemoveRows(int index, int count)
		{
			if (count <= 0)
			{
				return;
			}

			if (index + count >= RowCount)
			{
				count = RowCount - index;
			}

			int columnCount = ColumnCount;
			int rowCount = RowCount - count;

			ICell[,] newData = new ICell[columnCount, rowCount];
			for (int i = 0; i < ColumnCount; ++i)
			{
				for (int j = 0; j < index; ++j)
				{
					newData[i, j] = data[i, j];
				}

				for (int j = index + count; j < RowCount; ++j)
				{
					newData[i, j - count] = data[i, j];
				}

				for (int j = index; j < index + count; ++j)
				{
					Cell cell = data[i, j] as Cell;
					cell.Changed -= new System.EventHandler(OnCellChanged);
					cell.QueryDefaultFont -= new System.EventHandler<Obvebex.MindFusion.Diagramming.Lanes.FontEventArgs>(OnQueryDefaultFont);
					cell.QueryDefaultFormat -= new System.EventHandler<Obvebex.MindFusion.Diagramming.Lanes.StringFormatEventArgs>(OnQueryDefaultFormat);
				}
			}
			data = newData;
		}

		private void OnCellChanged(System.EventArgs e)
		{
			if (CellChanged != null)
			{
				CellChanged(this, e);
			}
		}

		private void OnCellChanged(object sender, System.EventArgs e)
		{
			OnCellChanged(System.EventArgs.Empty);
		}

		private void OnQueryDefaultFont(object sender, Obvebex.MindFusion.Diagramming.Lanes.FontEventArgs e)
		{
			e.Font = defaultFont;
		}

		private void OnQueryDefaultFormat(object sender, Obvebex.MindFusion.Diagramming.Lanes.StringFormatEventArgs e)
		{
			e.Format = defaultFormat;
		}

		public ICell this[int column, int row]
		{
			get{ return data[column, row]; }
			set{ data[column, row] = value; }
		}

		public int ColumnCount
		{
			get{ return data.GetLength(0); }
		}

		public int RowCount
		{
			get{ return data.GetLength(1); }
		}

		public event System.EventHandler CellChanged;

		private ICell[,] data;

		private Font defaultFont;
		private StringFormat defaultFormat;
	}
}
