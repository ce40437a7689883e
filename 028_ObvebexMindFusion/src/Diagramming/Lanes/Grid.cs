using System;
using System.Xml;
using System.IO;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

using Obvebex.MindFusion.Common;
using Obvebex.MindFusion.Json;
using Obvebex.MindFusion.Drawing;
using Brush = System.Drawing.Brush;
using Pen = System.Drawing.Pen;
using SolidBrush = System.Drawing.SolidBrush;

namespace Obvebex.MindFusion.Diagramming.Lanes
{
	/// <summary>
	/// Represents a grid subdivided into cells by row and column headers.
	/// </summary>
	/// <remarks>
	/// <para>
	/// <b>Grid</b> is one of the building blocks of the lanes functionality implemetned in the
	/// diagram component. Grid definition consists of two basic sets: headers and cells.
	/// Headers are objects that describe columns and rows in the grid. A collection of column
	/// headers defines the number of columns in the grid, their width, title and appearance.
	/// Similarly, a collection of row headers defines the number of rows, their height, title and
	/// appearance. Effectively, headers define how the grid is structured.
	/// After the headers are added to the collections, it is time to add the contents of the grid,
	/// i.e. its cells. A cell object contains the user data in the grid and sets its appearance.
	/// </para>
	/// <para>
	/// You can always access column headers via the <see cref="Grid.ColumnHeaders"/> property, and
	/// row headers - via the <see cref="Grid.RowHeaders"/> property. Each collection contains the
	/// immediate children of the top headers in the hierarchy. You can drill the collection as deep
	/// as you need in order to reach the leaves, but you cannot reach the root of the grid. There
	/// are two main reasons. The root is an implicit object and you can change its dimensions using
	/// the properties of the top-level column and row headers. Separating headers into levels makes
	/// them easier to handle, especially in UI designers where you can explore the entire
	/// hierarchy.
	/// </para>
	/// <para>
	/// Cells are most easily accessible by the <see cref="Grid.this"/> indexer. Additional
	/// information for each cell in the grid can be obtained via the GetCellBounds methods. A cell
	/// can be queried by location as well using the methods
	/// <see cref="Grid.GetColumnHeaderBounds"/> and <see cref="Grid.GetCellFromPoint"/>.
	/// <see cref="Grid.GetCellBounds"/>.
	/// </para>
	/// <para>
	/// The grid can be easily modified. Adding new columns is as easy as creating a new column
	/// header object, setting its properties and adding it to the collection. Adding a sub-header
	/// automatically extends its parent's width in case the two ranges na not aligned. The
	/// situation is symmetric for adding row headers.
	/// </para>
	/// </remarks>
	public class Grid : IPersists
	{
		/// <summary>
		/// Represents a method that handles grid header notifications.
		/// </summary>
		/// <param name="header">The header that contains the notified state change.</param>
		internal delegate void NotifyHeaderHandler(Header header);

		/// <summary>
		/// Represents a method that handles grid header size notifications.
		/// </summary>
		/// <param name="header">The header that contains the notified state change.</param>
		/// <param name="oldValue">Contains the old value of the width or height, depending
		/// whether a width change or a height change has occured.
		/// </param>
		internal delegate void NotifyHeaderDimentionHandler(Header header, float oldValue);

		/// <summary>
		/// Occurs when the appearance of a cell has been changed.
		/// </summary>
		/// <remarks>
		/// The diagram component repaints the grid in its current state but should there be a
		/// change in the fundamental arrangement of the cells within the grid (when this event
		/// occurs), it recalculates the positions and occupance maps and then repaints the diagram.
		/// </remarks>
		public event EventHandler<CellBoundsEventArgs> CellBoundsChanged;

		internal event EventHandler Invalidated;

		/// <summary>
		/// Occurs after a header has been added to the grid.
		/// </summary>
		public event EventHandler<HeaderEventArgs> HeaderAdded;

		/// <summary>
		/// Occurs when a resize operation by the user has started.
		/// </summary>
		/// <remarks>
		/// <para>
		/// Set the event data to <c>null</c> to cancel the operation.
		/// </para>
		/// </remarks>
		public event EventHandler<HeaderResizeEventArgs> HeaderStartResizing;

		/// <summary>
		/// Occurs after the size of a header has been changed by the user.
		/// </summary>
		public event EventHandler<HeaderResizeEventArgs> HeaderResized;

		internal event EventHandler AppearanceChanged;

		/// <summary>
		/// Carries the state of one hit test across header callbacks. Each header whose rectangle
		/// contains the point overwrites the result, so the last visited match wins.
		/// </summary>
		private sealed class HitTestCallbackData
		{
			private PointF testPoint;

			private Header hitHeader;

			private RectangleF headerBounds;

			public HitTestCallbackData(PointF testPoint)
			{
				this.testPoint = testPoint;
			}

			public PointF TestPoint
			{
				get { return testPoint; }
			}

			public Header HitHeader
			{
				get { return hitHeader; }
				set { hitHeader = value; }
			}

			public RectangleF HeaderBounds
			{
				get { return headerBounds; }
				set { headerBounds = value; }
			}
		}

		/// <summary>
		/// Carries the state of one bounds query across header callbacks. Bounds starts empty so
		/// the first matching rectangle becomes the union seed.
		/// </summary>
		private sealed class HeaderBoundsCallbackData
		{
			private Header header;

			private bool includeSubHeaders;

			private RectangleF bounds;

			public HeaderBoundsCallbackData(Header header, bool includeSubHeaders)
			{
				this.header = header;
				this.includeSubHeaders = includeSubHeaders;

				bounds = RectangleF.Empty;
			}

			public Header Header
			{
				get { return header; }
			}

			public bool IncludeSubHeaders
			{
				get { return includeSubHeaders; }
			}

			public RectangleF Bounds
			{
				get { return bounds; }
				set { bounds = value; }
			}
		}

		/// <summary>
		/// Carries the drawing target and the visible area into the per-header render callback.
		/// </summary>
		private sealed class RenderCallbackData
		{
			private IGraphics target;

			private RectangleF viewport;

			public RenderCallbackData(IGraphics target, RectangleF viewport)
			{
				this.target = target;
				this.viewport = viewport;
			}

			public IGraphics Target
			{
				get { return target; }
			}

			public RectangleF Viewport
			{
				get { return viewport; }
			}
		}

		/// <summary>
		/// Implicit root of the column or row hierarchy. User code reaches only its SubHeaders. The
		/// grid subscribes to its events to keep the cell matrix in step with header changes.
		/// </summary>
		internal sealed class MasterHeader : Header, IPersists
		{
			private Grid grid;

			private bool isRowHeader;

			public event NotifyHeaderHandler HeaderAdded;

			public event NotifyHeaderHandler HeaderRemoved;

			public event EventHandler HeaderSizeChanged;

			public event NotifyHeaderDimentionHandler HeaderWidthChanged;

			public event NotifyHeaderDimentionHandler HeaderHeightChanged;

			public MasterHeader() : base()
			{
			}

			/// <summary>
			/// isRowHeader fixes the axis for the whole tree below this root.
			/// </summary>
			public MasterHeader(Grid grid, bool isRowHeader) : base()
			{
				this.grid = grid;
				this.isRowHeader = isRowHeader;
			}

			internal void SetGrid(Grid grid)
			{
				this.grid = grid;
			}

			#region IPersists Members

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

			#endregion

			/// <summary>
			/// Binary class id for this type. It must stay stable, or saved files stop loading.
			/// </summary>
			internal override int GetClassId()
			{
				return 49;
			}

			protected internal override void SaveTo(BinaryWriter writer, PersistContext ctx)
			{
				base.SaveTo(writer, ctx);
				// Reference id 10 is resolved in SetReference below. The id written here and the
				// case there must match.
				ctx.SaveReference(this, grid, 10);
				ctx.Writer.Write(isRowHeader);
			}

			protected internal override void LoadFrom(BinaryReader reader, PersistContext ctx)
			{
				base.LoadFrom(reader, ctx);
				ctx.LoadReference(this);
				isRowHeader = ctx.Reader.ReadBoolean();
			}

			protected internal override void SetReference(int refId, object obj)
			{
				switch (refId)
				{
					case 10:
						grid = obj as Grid;
						break;
				}

				base.SetReference(refId, obj);
			}

			/// <summary>
			/// Base handling runs first, so the header is already part of the tree when the grid
			/// reacts.
			/// </summary>
			internal override void NotifyHeaderAdded(Header header)
			{
				base.NotifyHeaderAdded(header);

				if (HeaderAdded != null)
					HeaderAdded(header);
			}

			/// <summary>
			/// Base handling runs first, so grid handlers see the tree after the removal.
			/// </summary>
			internal override void NotifyHeaderRemoved(Header header)
			{
				base.NotifyHeaderRemoved(header);

				if (HeaderRemoved != null)
					HeaderRemoved(header);
			}

			internal override void NotifySizeChanged(Header header)
			{
				base.NotifySizeChanged(header);

				if (HeaderSizeChanged != null)
					HeaderSizeChanged(this, EventArgs.Empty);
			}

			internal override void NotifyWidthChanged(Header header, float oldWidth)
			{
				base.NotifyWidthChanged(header, oldWidth);

				if (HeaderWidthChanged != null)
					HeaderWidthChanged(header, oldWidth);
			}

			internal override void NotifyHeightChanged(Header header, float oldHeight)
			{
				base.NotifyHeightChanged(header, oldHeight);

				if (HeaderHeightChanged != null)
					HeaderHeightChanged(header, oldHeight);
			}

			public override bool IsColumnHeader
			{
				get { return !isRowHeader; }
			}

			public override bool IsRowHeader
			{
				get { return isRowHeader; }
			}

			/// <summary>
			/// Root headers take their limits, font and format from the owning grid. The grid must
			/// be set before these are read.
			/// </summary>
			internal override float MinSize
			{
				get { return grid.MinHeaderSize; }
			}

			internal override System.Drawing.Font DefaultTitleFont
			{
				get { return grid.DefaultFont; }
			}

			internal override System.Drawing.StringFormat DefaultTitleFormat
			{
				get { return grid.DefaultFormat; }
			}
		}

		/// <summary>
		/// Represents a method that handles callback from the grid hit-testing.
		/// </summary>
		/// <param name="header">The header that the point being tested is in.</param>
		/// <param name="bounds">The absolute position of the header.</param>
		/// <param name="customData">A custom object shared between callback invocations.</param>
		internal delegate void ProcessHeaderCallback(Header header, RectangleF bounds, object customData);

		private MasterHeader columnHeader;

		private MasterHeader rowHeader;

		private CellMatrix cells;

		private float leftMargin;

		private float topMargin;

		private float minHeaderSize;

		private Diagram parent;

		private Font defaultFont;

		private StringFormat defaultFormat;

		private Style topLeftAreaStyle;

		private string topLeftAreaText;

		private Font topLeftAreaTextFont;

		private StringFormat topLeftAreaTextFormat;

		private Color topLeftAreaTextColor;

		private bool hookHeaders;

		private bool headersOnTop;

		private bool alignCells;

		private bool allowResizeHeaders;

		private float[] rowWidths;

		private float[] columnHeights;

		/// <summary>
		/// Wires both root headers and the cell matrix to grid handlers before any header exists.
		/// This way every later add, remove or resize updates cells and raises events.
		/// </summary>
		internal Grid(Diagram parent)
		{
			columnHeader = new MasterHeader(this, false);
			columnHeader.HeaderAdded += OnColumnHeaderAdded;
			columnHeader.HeaderRemoved += OnColumnHeaderRemoved;
			columnHeader.HeaderSizeChanged += OnHeaderSizeChanged;
			columnHeader.HeaderWidthChanged += OnColumnHeaderWidthChanged;
			columnHeader.HeaderHeightChanged += OnColumnHeaderHeightChanged;

			rowHeader = new MasterHeader(this, true);
			rowHeader.HeaderAdded += OnRowHeaderAdded;
			rowHeader.HeaderRemoved += OnRowHeaderRemoved;
			rowHeader.HeaderSizeChanged += OnHeaderSizeChanged;
			rowHeader.HeaderWidthChanged += OnRowHeaderWidthChanged;
			rowHeader.HeaderHeightChanged += OnRowHeaderHeightChanged;

			leftMargin = 0f;
			topMargin = 0f;
			// Default lower bound, in document units, applied to newly added headers.
			minHeaderSize = 10f;

			this.parent = parent;
			defaultFont = parent.Font;
			defaultFormat = parent.TextFormat;

			// Cells inherit the diagram's font and format as their defaults.
			cells = new CellMatrix(defaultFont, defaultFormat);
			cells.CellChanged += OnCellChanged;

			topLeftAreaStyle = null;
			topLeftAreaText = string.Empty;
			topLeftAreaTextColor = Color.Black;
			topLeftAreaTextFormat = new StringFormat();
			topLeftAreaTextFormat.Alignment = StringAlignment.Center;
			topLeftAreaTextFormat.LineAlignment = StringAlignment.Center;

			hookHeaders = true;
			headersOnTop = true;
			alignCells = true;
			allowResizeHeaders = true;

			// Empty arrays mean that no level has a fixed size, so every level sizes to its
			// largest header.
			rowWidths = new float[0];
			columnHeights = new float[0];
		}

		#region IPersists Members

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

		#endregion

		/// <summary>
		/// Binary class id for the grid. It must stay stable across saved files.
		/// </summary>
		internal int GetClassId()
		{
			return 44;
		}

		/// <summary>
		/// The write order here is the read order in LoadFrom. Reference ids 1 to 4 are matched to
		/// fields in SetReference.
		/// </summary>
		internal void SaveTo(BinaryWriter writer, PersistContext ctx)
		{
			ctx.SaveReference(this, columnHeader, 1);
			ctx.SaveReference(this, rowHeader, 2);
			ctx.SaveReference(this, cells, 3);

			ctx.Writer.Write(leftMargin);
			ctx.Writer.Write(topMargin);
			ctx.Writer.Write(minHeaderSize);
			ctx.SaveFont(defaultFont);

			ctx.SaveReference(this, topLeftAreaStyle, 4);
			writer.Write(topLeftAreaText);
			ctx.SaveFont(topLeftAreaTextFont);
			ctx.SaveStringFormat(topLeftAreaTextFormat);
			ctx.SaveColor(topLeftAreaTextColor);

			ctx.Writer.Write(hookHeaders);
			ctx.Writer.Write(headersOnTop);
			ctx.Writer.Write(alignCells);
			ctx.SaveFloatArray(rowWidths);
			ctx.SaveFloatArray(columnHeights);
			ctx.Writer.Write(allowResizeHeaders);
		}

		/// <summary>
		/// XML stores the root headers and cells as child elements. The corner style is written
		/// only when one is set, so its absence on load means no style.
		/// </summary>
		internal void SaveToXml(XmlElement element, XmlPersistContext context)
		{
			context.WriteFloat(leftMargin, "LeftMargin", element);
			context.WriteFloat(topMargin, "TopMargin", element);
			context.WriteFloat(minHeaderSize, "MinHeaderSize", element);
			context.WriteFont(defaultFont, "DefaultFont", element);

			context.WriteBool(hookHeaders, "HookHeaders", element);
			context.WriteBool(headersOnTop, "HeadersOnTop", element);
			context.WriteBool(alignCells, "AlignCells", element);
			context.WriteFloatArray(rowWidths, "RowWidths", "Width", element);
			context.WriteFloatArray(columnHeights, "ColumnHeights", "Height", element);
			context.WriteBool(allowResizeHeaders, "AllowResizeHeaders", element);

			if (topLeftAreaStyle != null)
			{
				XmlElement e = context.AddChildElement("CornerStyle", element);
				topLeftAreaStyle.SaveToXml(e, context);
			}

			XmlElement a = context.AddChildElement("Columns", element);
			columnHeader.SaveToXml(a, context);

			XmlElement b = context.AddChildElement("Rows", element);
			rowHeader.SaveToXml(b, context);

			XmlElement c = context.AddChildElement("Cells", element);
			cells.SaveToXml(c, context);
		}

		/// <summary>
		/// Mirrors SaveTo field by field. The three references are resolved later through
		/// SetReference with ids 1, 2 and 3.
		/// </summary>
		internal void LoadFrom(BinaryReader reader, PersistContext ctx)
		{
			ctx.LoadReference(this);
			ctx.LoadReference(this);
			ctx.LoadReference(this);

			leftMargin = ctx.Reader.ReadSingle();
			topMargin = ctx.Reader.ReadSingle();
			minHeaderSize = ctx.Reader.ReadSingle();
			// The font record is read to keep the stream position aligned with what SaveTo wrote.
			ctx.LoadFont();

			ctx.LoadReference(this);
			// Corner text fields exist only from file version 40. Older files keep the constructor
			// defaults.
			if (ctx.FileVersion >= 40)
			{
				topLeftAreaText = reader.ReadString();
				topLeftAreaTextFont = ctx.LoadFont();
				topLeftAreaTextFormat = ctx.LoadStringFormat();
				topLeftAreaTextColor = ctx.LoadColor();
			}

			hookHeaders = ctx.Reader.ReadBoolean();
			headersOnTop = ctx.Reader.ReadBoolean();
			// Fixed level sizes and cell alignment exist from version 32. Resize permission exists
			// from version 33.
			if (ctx.FileVersion >= 32)
			{
				alignCells = ctx.Reader.ReadBoolean();
				rowWidths = ctx.LoadFloatArray();
				columnHeights = ctx.LoadFloatArray();

				if (ctx.FileVersion >= 33)
				{
					allowResizeHeaders = ctx.Reader.ReadBoolean();
				}
			}
		}

		internal void LoadFromXml(XmlElement element, XmlPersistContext context)
		{
			leftMargin = context.ReadFloat("LeftMargin", element);
			topMargin = context.ReadFloat("TopMargin", element);
			minHeaderSize = context.ReadFloat("MinHeaderSize", element);
			// Read to consume the stored default font entry.
			context.ReadFont("DefaultFont", element);

			hookHeaders = context.ReadBool("HookHeaders", element);
			headersOnTop = context.ReadBool("HeadersOnTop", element);
			alignCells = context.ReadBool("AlignCells", element);
			rowWidths = context.ReadFloatArray("RowWidths", "Width", element);
			columnHeights = context.ReadFloatArray("ColumnHeights", "Height", element);
			allowResizeHeaders = context.ReadBool("AllowResizeHeaders", element);

			XmlElement s = element.SelectSingleNode("CornerStyle") as XmlElement;
			// Reset first, so a missing CornerStyle element leaves no style from an earlier state.
			topLeftAreaStyle = null;
			if (s != null)
			{
				topLeftAreaStyle = new Style();
				topLeftAreaStyle.LoadFromXml(s, context);
			}

			XmlElement a = element.SelectSingleNode("Columns") as XmlElement;
			columnHeader.LoadFromXml(a, context);

			XmlElement b = element.SelectSingleNode("Rows") as XmlElement;
			rowHeader.LoadFromXml(b, context);

			XmlElement c = element.SelectSingleNode("Cells") as XmlElement;
			cells.LoadFromXml(c, context);
		}

		internal void SaveToJson(JsonObject obj, JsonPersistContext context)
		{
			obj.Add("leftMargin", LeftMargin);
			obj.Add("topMargin", TopMargin);
			obj.Add("minHeaderSize", MinHeaderSize);

			obj.Add("topLeftAreaText", TopLeftAreaText);
			obj.Add("hookHeaders", HookHeaders);
			obj.Add("headersOnTop", HeadersOnTop);

			obj.Add("rowWidths", new JsonValue((object)new ArrayList(RowHeadersWidths)));
			obj.Add("columnHeights", new JsonValue((object)new ArrayList(ColumnHeadersHeights)));
			obj.Add("allowResizeHeaders", AllowResizeHeaders);

			JsonObject jo = new JsonObject();
			columnHeader.SaveToJson(jo, context);
			obj.Add("columnHeader", jo);

			JsonObject jo2 = new JsonObject();
			rowHeader.SaveToJson(jo2, context);
			obj.Add("rowHeader", jo2);

			JsonObject jo3 = new JsonObject();
			cells.SaveToJson(jo3, context);
			obj.Add("cells", jo3);
		}

		/// <summary>
		/// Every key is optional. A missing key keeps the current value. Values go through the
		/// public setters, so appearance events fire for each change.
		/// </summary>
		internal void LoadFromJson(JsonObject obj, JsonPersistContext context)
		{
			if (obj.GetValue("leftMargin") != null) LeftMargin = (float)obj["leftMargin"];
			if (obj.GetValue("topMargin") != null) TopMargin = (float)obj["topMargin"];
			if (obj.GetValue("minHeaderSize") != null) MinHeaderSize = (float)obj["minHeaderSize"];

			if (obj.GetValue("topLeftAreaText") != null) TopLeftAreaText = obj["topLeftAreaText"].ToString();
			if (obj.GetValue("hookHeaders") != null) HookHeaders = Boolean.Parse(obj["hookHeaders"].ToString());
			if (obj.GetValue("headersOnTop") != null) HeadersOnTop = Boolean.Parse(obj["headersOnTop"].ToString());
			if (obj.GetValue("allowResizeHeaders") != null) AllowResizeHeaders = Boolean.Parse(obj["allowResizeHeaders"].ToString());

			// ReadFloatArray output goes through the array setters, which reject null.
			if (obj.GetValue("rowWidths") != null) RowHeadersWidths = context.ReadFloatArray(obj["rowWidths"]);
			if (obj.GetValue("columnHeights") != null) ColumnHeadersHeights = context.ReadFloatArray(obj["columnHeights"]);

			if (obj.GetValue("columnHeader") != null) columnHeader.LoadFromJson((JsonObject)obj["columnHeader"], context);
			if (obj.GetValue("rowHeader") != null) rowHeader.LoadFromJson((JsonObject)obj["rowHeader"], context);
			if (obj.GetValue("cells") != null) cells.LoadFromJson((JsonObject)obj["cells"], context);
		}

		/// <summary>
		/// Resolves the deferred references written by SaveTo. Ids 1 and 2 re-subscribe the loaded
		/// root headers, because handlers are not persisted.
		/// </summary>
		internal void SetReference(int refId, object obj)
		{
#pragma warning disable CS0162
			// In corruption-tolerant mode, a missing header or cell matrix is skipped. This keeps
			// the constructor-created objects in place instead of leaving a null.
			if (PersistContext.HandleCorruption)
				if (refId < 4 && obj == null) return;
#pragma warning restore CS0162

			switch (refId)
			{
				case 1:
					columnHeader = obj as MasterHeader;
					columnHeader.HeaderAdded += OnColumnHeaderAdded;
					columnHeader.HeaderRemoved += OnColumnHeaderRemoved;
					columnHeader.HeaderSizeChanged += OnHeaderSizeChanged;
					columnHeader.HeaderWidthChanged += OnColumnHeaderWidthChanged;
					columnHeader.HeaderHeightChanged += OnColumnHeaderHeightChanged;
					break;
				case 2:
					rowHeader = obj as MasterHeader;
					rowHeader.HeaderAdded += OnRowHeaderAdded;
					rowHeader.HeaderRemoved += OnRowHeaderRemoved;
					rowHeader.HeaderSizeChanged += OnHeaderSizeChanged;
					rowHeader.HeaderWidthChanged += OnRowHeaderWidthChanged;
					rowHeader.HeaderHeightChanged += OnRowHeaderHeightChanged;
					break;
				case 3:
					cells = obj as CellMatrix;
					cells.CellChanged += OnCellChanged;
					break;
				case 4:
					topLeftAreaStyle = obj as Style;
					break;
			}
		}

		/// <summary>
		/// Walks column headers level by level and reports each header's absolute rectangle to the
		/// callback. A leaf that sits above the deepest level is carried down unchanged with its
		/// original top. It is reported only at the last level, so its rectangle stretches down
		/// through all lower levels. Example: depth 2, level heights 20 and 30, and a top-level
		/// leaf at y = 0. That leaf is reported at level 1 as y 0, height 50.
		/// </summary>
		private void ProcessColumnHeaders(ProcessHeaderCallback callback, float scrollX, float scrollY,
										  object customData)
		{
			float totalHeight = TotalColumnHeight;
			float totalWidth = TotalRowWidth;

			int d = ColumnDepth;

			float y = topMargin;

			ArrayList headers = new ArrayList();
			Hashtable yHolder = new Hashtable();
			foreach (Header h in columnHeader.SubHeaders)
			{
				headers.Add(h);
				yHolder.Add(h, y);
			}

			// One pass per level. Cells start to the right of the row headers, so x restarts there
			// on every level.
			for (int level = 0; headers.Count > 0; level++)
			{
				float x = leftMargin + totalWidth;
				float hh = GetColumnLevelHeight(level);
				ArrayList newHeaders = new ArrayList();
				Hashtable newYHolder = new Hashtable();
				foreach (Header h in headers)
				{
					// Defers a shallow leaf to the next level. Its width still advances x so that
					// its siblings keep their positions.
					if (h.SubHeaders.Count == 0
					 && level != d - 1)
					{
						newHeaders.Add(h);
						newYHolder.Add(h, (float)yHolder[h]);
						x += h.Width;
						continue;
					}

					float hx = x;
					float hy = (float)yHolder[h];
					// The height runs from the header's own top to the bottom of the current
					// level.
					RectangleF hr = new RectangleF(hx, hy, h.Width, y + hh - hy);

					hr.Y += scrollY;
					callback.Invoke(h, hr, customData);

					x += h.Width;
					foreach (Header ch in h.SubHeaders)
					{
						newHeaders.Add(ch);
						// Children start directly below the current level.
						newYHolder.Add(ch, y + hh);
					}
				}
				y += hh;
				headers = newHeaders;
				yHolder = newYHolder;
			}
		}

		/// <summary>
		/// The row counterpart of ProcessColumnHeaders. The axes are swapped: levels advance in x,
		/// and a shallow leaf is widened to the deepest level.
		/// </summary>
		private void ProcessRowHeaders(ProcessHeaderCallback callback, float scrollX, float scrollY,
									   object customData)
		{
			float totalHeight = TotalColumnHeight;
			float totalWidth = TotalRowWidth;

			int d = RowDepth;

			float x = leftMargin;

			ArrayList headers = new ArrayList();
			Hashtable xHolder = new Hashtable();
			foreach (Header h in rowHeader.SubHeaders)
			{
				headers.Add(h);
				xHolder.Add(h, x);
			}

			for (int level = 0; headers.Count > 0; level++)
			{
				float y = topMargin + totalHeight;
				float ww = GetRowLevelWidth(level);
				ArrayList newHeaders = new ArrayList();
				Hashtable newXHolder = new Hashtable();
				foreach (Header h in headers)
				{
					if (h.SubHeaders.Count == 0
					 && level != d - 1)
					{
						newHeaders.Add(h);
						newXHolder.Add(h, (float)xHolder[h]);
						y += h.Height;
						continue;
					}

					float hx = (float)xHolder[h];
					float hy = y;
					RectangleF hr = new RectangleF(hx, hy, x + ww - hx, h.Height);

					hr.X += scrollX;
					callback.Invoke(h, hr, customData);

					y += h.Height;
					foreach (Header ch in h.SubHeaders)
					{
						newHeaders.Add(ch);
						newXHolder.Add(ch, x + ww);
					}
				}
				x += ww;
				headers = newHeaders;
				xHolder = newXHolder;
			}
		}

		/// <summary>
		/// Cells are always drawn first. Headers go under the diagram items here only when they are
		/// not on top. Otherwise RenderLast draws them after the items.
		/// </summary>
		internal void RenderFirst(IGraphics target, RectangleF viewport)
		{
			RenderContents(target, viewport);

			if (!headersOnTop)
				RenderHeaders(target, viewport);
		}

		internal void RenderLast(IGraphics target, RectangleF viewport)
		{
			if (headersOnTop)
				RenderHeaders(target, viewport);
		}

		/// <summary>
		/// With hooked headers, the diagram scroll offset is added so the headers move with the
		/// content. Unhooked headers use zero offset.
		/// </summary>
		private void RenderHeaders(IGraphics target, RectangleF viewport)
		{
			RenderCallbackData cd = new RenderCallbackData(target, viewport);
			ProcessHeaderCallback cb = RenderHeader;

			float scrollX = 0f;
			float scrollY = 0f;
			if (hookHeaders)
			{
				scrollX = parent.RenderOptions.ScrollX;
				scrollY = parent.RenderOptions.ScrollY;
			}
			ProcessColumnHeaders(cb, scrollX, scrollY, cd);
			ProcessRowHeaders(cb, scrollX, scrollY, cd);

			// The corner is drawn last so it covers where the column and row header bands meet.
			RenderTopLeftArea(target, scrollX, scrollY);
		}

		private void RenderContents(IGraphics target, RectangleF viewport)
		{
			RenderCells(target, viewport);
		}

		private void RenderTopLeftArea(IGraphics target, float x, float y)
		{
			float totalHeight = TotalColumnHeight;
			float totalWidth = TotalRowWidth;

			// The corner spans the full row header width and the full column header height.
			RectangleF bounds = new RectangleF(leftMargin + x, topMargin + y, totalWidth, totalHeight);
			if (topLeftAreaStyle != null)
				RenderRectangle(target, bounds, topLeftAreaStyle);

			RenderText(target, TopLeftAreaText, TopLeftAreaTextFont, TopLeftAreaTextFormat,
				TopLeftAreaTextColor, bounds, false);
		}

		/// <summary>
		/// Snaps bounds to whole device pixels. The fill uses the snapped rectangle. With
		/// alignCells, the borders use a rectangle one device pixel smaller, so right and bottom
		/// lines stay inside the filled area instead of on the neighbour's first pixel.
		/// </summary>
		private void RenderRectangle(IGraphics target, RectangleF bounds, Style style)
		{
			RectangleF bb = bounds;
			Rectangle devBounds = Utilities.DocToDevice(target, bounds);
			bb = Utilities.DeviceToDoc(target, devBounds);
			
			if (alignCells)
			{
				devBounds.Width -= 1;
				devBounds.Height -= 1;
			}

			bounds = Utilities.DeviceToDoc(target, devBounds);

			if (style.BackgroundBrush != null)
			{
				// The brush is anchored to the cell's origin, so gradients and textures start at
				// each cell rather than at the page origin.
				Brush brush = style.BackgroundBrush.CreateGdiBrush(bounds, -bounds.X, -bounds.Y);
				target.FillRectangle(brush, bb);
				brush.Dispose();
			}

			if (style.LeftBorderPen != null)
			{
				Pen pen = style.LeftBorderPen.CreateGdiPen(target);
				target.DrawLine(pen, bounds.Left, bounds.Top, bounds.Left, bounds.Bottom);
				pen.Dispose();
			}

			if (style.TopBorderPen != null)
			{
				Pen pen = style.TopBorderPen.CreateGdiPen(target);
				target.DrawLine(pen, bounds.Left, bounds.Top, bounds.Right, bounds.Top);
				pen.Dispose();
			}

			if (style.RightBorderPen != null)
			{
				Pen pen = style.RightBorderPen.CreateGdiPen(target);
				target.DrawLine(pen, bounds.Right, bounds.Top, bounds.Right, bounds.Bottom);
				pen.Dispose();
			}

			if (style.BottomBorderPen != null)
			{
				Pen pen = style.BottomBorderPen.CreateGdiPen(target);
				target.DrawLine(pen, bounds.Left, bounds.Bottom, bounds.Right, bounds.Bottom);
				pen.Dispose();
			}
		}

		/// <summary>
		/// A null font draws nothing. A rotated title turns 270 degrees about a point r from the
		/// top-left corner. Width and height are swapped so the text box fits the turned area.
		/// </summary>
		private void RenderText(IGraphics target, string text, Font font,
								StringFormat format, Color color, RectangleF bounds, bool rotate)
		{
			if (font == null)
				return;

			Brush brush = new SolidBrush(color);

			if (rotate)
			{
				System.Drawing.Drawing2D.GraphicsState state = target.Save();

				// r is half the longer side when the box is taller than it is wide, and otherwise
				// half the shorter side. Example: a 20 by 100 box gives r = 50.
				float r = 0;
				if (bounds.Width < bounds.Height)
					r = (float)Math.Max(bounds.Width, bounds.Height)/2;
				else
					r = (float)Math.Min(bounds.Width, bounds.Height)/2;

				target.TranslateTransform(bounds.Left + r, bounds.Top + r);
				target.RotateTransform(270);
				target.TranslateTransform(-bounds.Left - r, -bounds.Top - r);

				RectangleF bounds2 = bounds;
				float tmp = bounds2.Height;
				bounds2.Height = bounds2.Width;
				bounds2.Width = tmp;

				target.DrawString(text, font, brush, bounds2, format);
				target.Restore(state);
			}
			else
			{
				target.DrawString(text, font, brush, bounds, format);
			}

			brush.Dispose();
		}

		/// <summary>
		/// Headers outside the viewport are skipped entirely.
		/// </summary>
		private void RenderHeader(Header header, RectangleF bounds, object customData)
		{
			RenderCallbackData cd = customData as RenderCallbackData;
			IGraphics target = cd.Target;

			if (!bounds.IntersectsWith(cd.Viewport))
				return;

			RenderRectangle(target, bounds, header.Style);
			RenderText(target, header.Title, header.TitleFont, header.TitleFormat, header.TitleColor,
				bounds, header.RotateTitle);
		}

		/// <summary>
		/// Walks columns left to right and rows top to bottom. Once a column starts past the
		/// viewport's right edge, no later column can be visible, so drawing stops.
		/// </summary>
		private void RenderCells(IGraphics target, RectangleF viewport)
		{
			float totalHeight = TotalColumnHeight;
			float totalWidth = TotalRowWidth;

			float x = leftMargin + totalWidth;
			for (int c = 0; c < ColumnCount; c++)
			{
				Header col = GetColumn(c);
				float w = col.Width;

				float y = topMargin + totalHeight;
				if (x > viewport.Right)
					return;

				for (int r = 0; r < RowCount; r++)
				{
					Header row = GetRow(r);
					float h = row.Height;

					ICell c2 = cells[c, r];

					RectangleF bnd = new RectangleF(x, y, w, h);
					// Rows below the viewport end the current column only. The next column starts
					// again at the top.
					if (y > viewport.Bottom)
					{
						break;
					}
					y += row.Height;

					if (!bnd.IntersectsWith(viewport))
						continue;

					RenderRectangle(target, bnd, c2.Style);
					RenderText(target, c2.Text, c2.TextFont, c2.TextFormat, c2.TextColor, bnd, false);
				}
				x += col.Width;
			}
		}

		/// <summary>
		/// Inserts a new header after the specified one.
		/// </summary>
		/// <param name="header">The header after which the new one should be inserted.</param>
		/// <returns>A reference to the newly inserted header or null if no header was inserted.</returns>
		/// <remarks>
		/// <para>
		/// The new header is a sibling of the specified one, both being either column or row headers.
		/// It is inserted to the right of (if the parent header contains column subheaders) or below
		/// (if the parent contains row subheaders) the specified header.
		/// </para>
		/// </remarks>
		public Header InsertAfter(Header header)
		{
			// A detached header has no parent and nothing is inserted. Top-level headers have the
			// root as parent, so they can get siblings.
			Header parent = header.Parent;
			if (parent == null)
				return null;

			int index = parent.SubHeaders.IndexOf(header);
			if (index == -1)
				return null;

			Header newHeader = new Header();
			// Adding to the collection triggers the root's HeaderAdded chain, which inserts the
			// matching cells.
			parent.SubHeaders.Insert(index + 1, newHeader);

			return newHeader;
		}

		/// <summary>
		/// Inserts a new header before the specified one.
		/// </summary>
		/// <param name="header">The header before which the new one should be inserted.</param>
		/// <returns>A reference to the newly inserted header or null if no header was inserted.</returns>
		/// <remarks>
		/// <para>
		/// The new header is a sibling of the specified one, both being either column or row headers.
		/// It is inserted to the left of (if the parent header contains column subheaders) or above
		/// (if the parent contains row subheaders) the specified header.
		/// </para>
		/// </remarks>
		public Header InsertBefore(Header header)
		{
			Header parent = header.Parent;
			if (parent == null)
				return null;

			int index = parent.SubHeaders.IndexOf(header);
			if (index == -1)
				return null;

			Header newHeader = new Header();
			parent.SubHeaders.Insert(index, newHeader);

			return newHeader;
		}

		/// <summary>
		/// Raises the <see cref="Grid.HeaderAdded"/> event.
		/// </summary>
		/// <param name="header">Specifies the header that has been added to the grid.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void RaiseHeaderAdded(Header header)
		{
			OnHeaderAdded(new HeaderEventArgs(header));
		}

		/// <summary>
		/// Raises the <see cref="Grid.HeaderStartResizing"/> event.
		/// </summary>
		/// <param name="header">Specifies the header that is being resized.</param>
		/// <param name="horizontal">True if the header is being widened.</param>
		/// <param name="vertical">True if the header is being heightened.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void RaiseHeaderStartResizing(Header header, bool horizontal, bool vertical)
		{
			OnHeaderStartResizing(new HeaderResizeEventArgs(header, horizontal, vertical));
		}
		
		/// <summary>
		/// Raises the <see cref="Grid.HeaderResized"/> event.
		/// </summary>
		/// <param name="header">Specifies the header that has been resized.</param>
		/// <param name="horizontal">True if the header has been widened.</param>
		/// <param name="vertical">True if the header has been heightened.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void RaiseHeaderResized(Header header, bool horizontal, bool vertical)
		{
			OnHeaderResized(new HeaderResizeEventArgs(header, horizontal, vertical));
		}

		/// <summary>
		/// Looks up a column header by its title.
		/// </summary>
		/// <param name="title">The title of the header being searched.</param>
		/// <returns>The first header found with the specified title or null if no header
		/// matches.</returns>
		public Header FindColumn(string title)
		{
			return FindHeader(columnHeader.SubHeaders, title);
		}

		/// <summary>
		/// Looks up a row header by its title.
		/// </summary>
		/// <param name="title">The title of the header being searched.</param>
		/// <returns>The first header found with the specified title or null if no header matches.</returns>
		public Header FindRow(string title)
		{
			return FindHeader(rowHeader.SubHeaders, title);
		}

		/// <summary>
		/// Provides access to the parent of a column or a row header.
		/// </summary>
		/// <param name="header">The header whose parent must be retrieved.</param>
		/// <returns>A reference to the parent header or null if it is the top header for
		/// its type.</returns>
		public Header GetHeaderParent(Header header)
		{
			// Top-level headers report null, which keeps the implicit root out of reach of
			// callers.
			Header p = header.Parent;
			if (p == columnHeader
			 || p == rowHeader)
				return null;

			return p;
		}

		/// <summary>
		/// Resizes all column headers at the specified hierarchy level by the specified amount.
		/// </summary>
		/// <param name="level">The level of heigthening, could be retrieved by
		/// <see cref="Header.Depth"/>.</param>
		/// <param name="increase">The amount of increase in height.</param>
		/// <remarks>
		/// <para>This method is intended to be used in conjunction with
		/// <see cref="Diagram.OnHeaderResizeStarted"/>.</para>
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResizeColumnHeaderHeights(int level, float increase)
		{
			// Level 0 means the direct children of the root.
			ResizeHeaders(columnHeader, 0, level, new SizeF(0f, increase));
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResizeRowHeaderWidths(int level, float increase)
		{
			ResizeHeaders(rowHeader, 0, level, new SizeF(increase, 0f));
		}

		/// <summary>
		/// Only headers at exactly the target level are changed. Deeper headers are left as they
		/// are.
		/// </summary>
		private void ResizeHeaders(Header current, int currentLevel, int level, SizeF extend)
		{
			foreach (Header ch in current.SubHeaders)
			{
				if (currentLevel == level)
				{
					ch.Width += extend.Width;
					ch.Height += extend.Height;
				}
				else
				{
					ResizeHeaders(ch, currentLevel + 1, level, extend);
				}
			}
		}

		/// <summary>
		/// Determines the hierarchy level of a header in the grid.
		/// </summary>
		/// <param name="header">The header to search for.</param>
		/// <returns>The index of the header's level of depth. The grid itself is considered
		/// at level 0 and all headers are found at positive levels.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int GetHeaderLevel(Header header)
		{
			// Returns 0 for top-level headers and -1 for a header of neither axis or one not found
			// in the tree.
			if (header.IsColumnHeader)
				return GetColumnHeaderLevel(header);
			else if (header.IsRowHeader)
				return GetRowHeaderLevel(header);
			else
				return -1;
		}

		private int GetColumnHeaderLevel(Header header) 
		{
			return GetHeaderLevel(columnHeader, header, 0);
		}

		private int GetRowHeaderLevel(Header header) 
		{
			return GetHeaderLevel(rowHeader, header, 0);
		}

		private int GetHeaderLevel(Header current, Header target, int level) 
		{
			foreach (Header h in current.SubHeaders) 
			{
				if (h == target)
					return level;

				int result = GetHeaderLevel(h, target, level + 1);
				if (result != -1)
					return result;
			}
			return -1;
		}

		/// <summary>
		/// Provides access to the column headers.
		/// </summary>
		/// <param name="index">The index of the column header to be retrieved.</param>
		/// <returns>The column header at the specified index.</returns>
		public Header GetColumn(int index)
		{
			return GetHeader(columnHeader.SubHeaders, index);	
		}

		/// <summary>
		/// Provides access to the row headers.
		/// </summary>
		/// <param name="index">The index of the row header to be retrieved.</param>
		/// <returns>The row header at the specified index.</returns>
		public Header GetRow(int index)
		{
			return GetHeader(rowHeader.SubHeaders, index);	
		}

		public int GetRowCount()
		{
			return cells.RowCount;
		}

		public int GetColumnCount()
		{
			return cells.ColumnCount;
		}

		/// <summary>
		/// Each containing header overwrites the last, so a child reported after its ancestor wins.
		/// </summary>
		private void HitTestHeader(Header header, RectangleF bounds, object customData)
		{
			HitTestCallbackData cd = customData as HitTestCallbackData;
			if (bounds.Contains(cd.TestPoint))
			{
				cd.HitHeader = header;
				cd.HeaderBounds = bounds;
			}
		}

		/// <summary>
		/// Retrieves a header by its position in the grid.
		/// </summary>
		/// <param name="point">The grid position in which to look for a header.</param>
		/// <param name="headerBounds">Returns the bounding rectangle of the header.</param>
		/// <returns>A header if the specified position is over a visible grid header. Otherwise <c>null</c>.</returns>
		public Header GetHeaderFromPoint(PointF point, ref RectangleF headerBounds)
		{
			// Uses no scroll offset.
			return GetHeaderFromPoint(point, ref headerBounds, PointF.Empty);
		}

		/// <summary>
		/// Retrieves a header by its position in the grid.
		/// </summary>
		/// <param name="point">The grid position in which to look for a header.</param>
		/// <param name="headerBounds">Returns the bounding rectangle of the header.</param>
		/// <param name="scrollPosition">The scroll position in the area to account into transformation.</param>
		/// <returns>A header if the specified position is over a visible grid header. Otherwise <c>null</c>.</returns>
		public Header GetHeaderFromPoint(PointF point, ref RectangleF headerBounds, PointF scrollPosition)
		{
			HitTestCallbackData cd = new HitTestCallbackData(point);
			ProcessHeaderCallback cb = HitTestHeader;

			float scrollX = 0f;
			float scrollY = 0f;
			// The scroll offset applies only to hooked headers, matching how RenderHeaders
			// positions them.
			if (hookHeaders)
			{
				scrollX = scrollPosition.X;
				scrollY = scrollPosition.Y;
			}
			ProcessColumnHeaders(cb, scrollX, scrollY, cd);
			ProcessRowHeaders(cb, scrollX, scrollY, cd);

			headerBounds = cd.HeaderBounds;
			return cd.HitHeader;
		}

		/// <summary>
		/// Subtracts column widths until the remainder turns negative. That remainder is then minus
		/// the distance from the point to the cell's right edge. Example: widths 40 and 60 with the
		/// point 70 past the cell origin. After the second column, x = -30, so left = point.X + 30
		/// - 60, which is 40 past the origin. Points left of or above the cell area, or beyond the
		/// last column or row, return null and leave cellBounds unchanged.
		/// </summary>
		public ICell GetCellFromPoint(PointF point, ref RectangleF cellBounds)
		{
			float x = point.X - TotalRowWidth - leftMargin;
			float y = point.Y - TotalColumnHeight - topMargin;

			float w = 0f;
			float h = 0f;

			if (x < 0 || y < 0)
				return null;

			int col = -1;
			for (int c = 0; c < cells.ColumnCount; c++)
			{
				w = GetColumn(c).Width;
				x -= w;
				if (x < 0) { col = c; break; }
			}

			int row = -1;
			for (int r = 0; r < cells.RowCount; r++)
			{
				h = GetRow(r).Height;
				y -= h;
				if (y < 0) { row = r; break; }
			}

			if ((col >= 0) && (row >= 0))
			{
				cellBounds = new RectangleF(point.X - x - w, point.Y - y - h, w, h);
				return cells[col, row];
			}

			return null;
		}

		/// <summary>
		/// A linear search of the whole matrix. It returns -1 for a cell that is not in it,
		/// including a CellCluster.
		/// </summary>
		public int GetCellColumn(ICell cell)
		{
			for (int c = 0; c < ColumnCount; c++)
			{
				for (int r = 0; r < RowCount; r++)
				{
					if (cells[c, r] == cell)
						return c;
				}
			}

			return -1;
		}

		public int GetCellRow(ICell cell)
		{
			for (int c = 0; c < ColumnCount; c++)
			{
				for (int r = 0; r < RowCount; r++)
				{
					if (cells[c, r] == cell)
						return r;
				}
			}

			return -1;
		}

		/// <summary>
		/// Only leaves map to a column index. A header with children spans several columns and
		/// gives -1.
		/// </summary>
		public int GetColumnIndex(Header column)
		{
			if (column.SubHeaders.Count > 0)
				return -1;

			return GetIndex(column);
		}

		public int GetRowIndex(Header row)
		{
			if (row.SubHeaders.Count > 0)
				return -1;

			return GetIndex(row);
		}

		/// <summary>
		/// Inserts matrix columns for the new header and then sizes it. Listeners get old and new
		/// bounds for every cell that can move.
		/// </summary>
		private void OnColumnHeaderAdded(Header header)
		{
			// calculate insertion index
			int index = GetIndex(header);

			// calculate number of columns to be inserted
			int chld = header.DeepChildCount;
			// A sole child under a non-root parent replaces a parent that was a leaf. That parent
			// already held one column, so one column fewer is inserted. Example: a leaf gains one
			// child with 3 leaves, which inserts 2 columns.
			if (header.Parent.SubHeaders.Count == 1)
			{
				if (header.Parent != columnHeader)
					chld--;
			}

			cells.InsertColumns(index, chld);

			// record cell bounds
			Hashtable cellBounds = new Hashtable();

			// last leaf of inserted header
			Header h1 = header;
			// Descends along last children to the rightmost leaf under the new header.
			for (; h1.SubHeaders.Count > 0; h1 = h1.SubHeaders[h1.SubHeaders.Count - 1])
				;

			// column header before which cells should be updated
			int indx1 = GetIndex(h1);
			// If the new header changed the depth, the total header height changes and every cell
			// shifts. Recording then starts at column 0.
			if (GetColumnDepth(null) != GetColumnDepth(header))
				indx1 = -1;

			// store cell bounds of all cells to the right
			for (int cc = indx1 + 1; cc < ColumnCount; cc++)
			{
				for (int rr = 0; rr < RowCount; rr++)
				{
					ICell cl = cells[cc, rr];
					RectangleF cb = GetCellBounds(cl);
					cellBounds[cl] = cb;
				}
			}

			// An only child takes the parent's width so the parent keeps its span. Other children
			// get at least the minimum size.
			if (header.Parent.SubHeaders.Count == 1)
				header.EnsureWidth(Math.Max(minHeaderSize, header.Parent.Width));
			else
				header.EnsureWidth(minHeaderSize);

			// A new header with no height gets a default of 20.
			if (header.Height == 0f)
				header.SetHeight(20f);

			if (ShouldRaiseCellBoundsChanged())
			{
				foreach (ICell cl in cellBounds.Keys)
				{
					RectangleF oldBounds = (RectangleF)cellBounds[cl];
					RectangleF newBounds = GetCellBounds(cl);
					OnCellBoundsChanged(new CellBoundsEventArgs(cl, oldBounds, newBounds));
				}
			}
			OnInvalidated(EventArgs.Empty);
		}

		/// <summary>
		/// Captures bounds while the header still has its size, then collapses it, reports the
		/// moves, and only then removes the matrix columns. This way the reported cells still exist
		/// during the events.
		/// </summary>
		private void OnColumnHeaderRemoved(Header header)
		{
			// calculate removal index
			int index = GetIndex(header);

			// record cell bounds
			Hashtable cellBounds = new Hashtable();
			
			// last leaf of removed header
			Header h1 = header;
			for (; h1.SubHeaders.Count > 0; h1 = h1.SubHeaders[h1.SubHeaders.Count - 1])
				;

			// column header before which cells should be updated
			int indx1 = GetIndex(h1);
			if (GetColumnDepth(null) != GetColumnDepth(header))
				indx1 = -1;

			// store cell bounds of all cells to the right
			for (int cc = indx1 + 1; cc < ColumnCount; cc++)
			{
				for (int rr = 0; rr < RowCount; rr++)
				{
					ICell cl = cells[cc, rr];
					RectangleF cb = GetCellBounds(cl);
					cellBounds[cl] = cb;
				}
			}

			// calculate number of columns to be removed
			int chld = header.DeepChildCount;
			if (header.Parent.SubHeaders.Count == 1)
			{
				if (header.Parent != columnHeader)
					chld--;
			}

			// The parent becomes a leaf again and keeps the width its removed child had.
			if (header.Parent.SubHeaders.Count == 1 && header.Parent != columnHeader)
				header.Parent.Width = header.Width;

			header.ZeroWidth();
			header.ZeroHeight();

			if (ShouldRaiseCellBoundsChanged())
			{
				foreach (ICell cl in cellBounds.Keys)
				{
					RectangleF oldBounds = (RectangleF)cellBounds[cl];
					RectangleF newBounds = GetCellBounds(cl);
					OnCellBoundsChanged(new CellBoundsEventArgs(cl, oldBounds, newBounds));
				}
			}

			cells.RemoveColumns(index, chld);
			OnInvalidated(EventArgs.Empty);
		}

		/// <summary>
		/// The row counterpart of OnColumnHeaderAdded. In the recording loop below, cc walks rows
		/// and rr walks columns.
		/// </summary>
		private void OnRowHeaderAdded(Header header)
		{
			// calculate insertion index
			int index = GetIndex(header);

			// calculate number of rows to be inserted
			int chld = header.DeepChildCount;
			if (header.Parent.SubHeaders.Count == 1)
			{
				if (header.Parent != rowHeader)
					chld--;
			}

			cells.InsertRows(index, chld);

			// record cell bounds
			Hashtable cellBounds = new Hashtable();

			// last leaf of inserted header
			Header h1 = header;
			for (; h1.SubHeaders.Count > 0; h1 = h1.SubHeaders[h1.SubHeaders.Count - 1])
				;

			// row header before which cells should be updated
			int indx1 = GetIndex(h1);
			// A change in row depth changes the total row header width, which moves every cell
			// horizontally.
			if (GetRowDepth(null) != GetRowDepth(header))
				indx1 = -1;

			// store cell bounds of all cells below
			for (int cc = indx1 + 1; cc < RowCount; cc++)
			{
				for (int rr = 0; rr < ColumnCount; rr++)
				{
					ICell cl = cells[rr, cc];
					RectangleF cb = GetCellBounds(cl);
					cellBounds[cl] = cb;
				}
			}

			// An only child takes the parent's height. Other rows get at least the minimum size.
			if (header.Parent.SubHeaders.Count == 1)
				header.EnsureHeight(Math.Max(minHeaderSize, header.Parent.Height));
			else
				header.EnsureHeight(minHeaderSize);

			if (header.Width == 0f)
				header.SetWidth(20f);

			if (ShouldRaiseCellBoundsChanged())
			{
				foreach (ICell cl in cellBounds.Keys)
				{
					RectangleF oldBounds = (RectangleF)cellBounds[cl];
					RectangleF newBounds = GetCellBounds(cl);
					OnCellBoundsChanged(new CellBoundsEventArgs(cl, oldBounds, newBounds));
				}
			}
			OnInvalidated(EventArgs.Empty);
		}

		/// <summary>
		/// The row counterpart of OnColumnHeaderRemoved. The matrix rows are removed after the
		/// bound events.
		/// </summary>
		private void OnRowHeaderRemoved(Header header)
		{
			// calculate removal index
			int index = GetIndex(header);

			// record cell bounds
			Hashtable cellBounds = new Hashtable();

			// last leaf of removed header
			Header h1 = header;
			for (; h1.SubHeaders.Count > 0; h1 = h1.SubHeaders[h1.SubHeaders.Count - 1])
				;

			// row header before which cells should be updated
			int indx1 = GetIndex(h1);
			if (GetRowDepth(null) != GetRowDepth(header))
				indx1 = -1;

			// store cell bounds of all cells below
			for (int cc = indx1 + 1; cc < RowCount; cc++)
			{
				for (int rr = 0; rr < ColumnCount; rr++)
				{
					ICell cl = cells[rr, cc];
					RectangleF cb = GetCellBounds(cl);
					cellBounds[cl] = cb;
				}
			}

			// calculate number of rows to be removed
			int chld = header.DeepChildCount;
			if (header.Parent.SubHeaders.Count == 1)
			{
				if (header.Parent != rowHeader)
					chld--;
			}

			// The parent becomes a leaf row again with the removed child's height.
			if (header.Parent.SubHeaders.Count == 1 && header.Parent != rowHeader)
				header.Parent.Height = header.Height;

			header.ZeroWidth();
			header.ZeroHeight();

			if (ShouldRaiseCellBoundsChanged())
			{
				foreach (ICell cl in cellBounds.Keys)
				{
					RectangleF oldBounds = (RectangleF)cellBounds[cl];
					RectangleF newBounds = GetCellBounds(cl);
					OnCellBoundsChanged(new CellBoundsEventArgs(cl, oldBounds, newBounds));
				}
			}

			cells.RemoveRows(index, chld);
			OnInvalidated(EventArgs.Empty);
		}

		private void OnHeaderSizeChanged(object sender, EventArgs e)
		{
			OnAppearanceChanged(EventArgs.Empty);
		}

		/// <summary>
		/// The resized column's cells change width only. Every later column moves by the width
		/// difference. Example: 50 becomes 80, so a later cell now at x 300 was at 270.
		/// </summary>
		private void OnColumnHeaderWidthChanged(Header header, float oldValue)
		{
			if (!ShouldRaiseCellBoundsChanged())
				return;

			int index = GetIndex(header);
			// A header that is not in the tree has no cells to report.
			if (index == -1)
				return;

			List<Header> rowLeaves = new List<Header>();
			CollectLeaves(rowHeader.SubHeaders, rowLeaves);
			List<Header> columnLeaves = new List<Header>();
			CollectLeaves(columnHeader.SubHeaders, columnLeaves);

			float totalWidth = TotalRowWidth;
			float totalHeight = TotalColumnHeight;
			int columns = ColumnCount;
			int rows = RowCount;

			float x = leftMargin + totalWidth;
			for (int c = 0; c < index; c++)
				x += columnLeaves[c].Width;

			float y = topMargin + totalHeight;
			for (int r = 0; r < rows; r++)
			{
				ICell cell = cells[index, r];
				RectangleF newBounds = new RectangleF(x, y, columnLeaves[index].Width, rowLeaves[r].Height);
				RectangleF oldBounds = newBounds;
				oldBounds.Width = oldValue;

				OnCellBoundsChanged(new CellBoundsEventArgs(cell, oldBounds, newBounds));
				y += rowLeaves[r].Height;
			}

			x += columnLeaves[index].Width;
			for (int c = index + 1; c < columns; c++)
			{
				y = topMargin + totalHeight;
				for (int r = 0; r < rows; r++)
				{
					ICell cell = cells[c, r];
					RectangleF newBounds = new RectangleF(x, y, columnLeaves[c].Width, rowLeaves[r].Height);
					RectangleF oldBounds = newBounds;
					oldBounds.X -= header.Width;
					oldBounds.X += oldValue;

					OnCellBoundsChanged(new CellBoundsEventArgs(cell, oldBounds, newBounds));
					y += rowLeaves[r].Height;
				}

				x += columnLeaves[c].Width;
			}
		}

		/// <summary>
		/// Changing a column header's height moves cells only if the total band height changes.
		/// This happens when the header sets its level's maximum and that level has no fixed
		/// height.
		/// </summary>
		private void OnColumnHeaderHeightChanged(Header header, float oldValue)
		{
			float totalHeight0 = TotalColumnHeight;
			// Recomputes the band height as if the header still had oldValue. The difference is
			// the vertical shift of every cell.
			float totalHeight1 = GetTotalColumnHeightIf(header, oldValue);

			List<Header> rowLeaves = new List<Header>();
			CollectLeaves(rowHeader.SubHeaders, rowLeaves);
			List<Header> columnLeaves = new List<Header>();
			CollectLeaves(columnHeader.SubHeaders, columnLeaves);

			if (totalHeight1 == totalHeight0)	// no size change
				return;

			// Easy - only move all cells up/down
			float delta = totalHeight0 - totalHeight1;

			int columns = ColumnCount;
			int rows = RowCount;

			float x = leftMargin + TotalRowWidth;
			for (int c = 0; c < columns; c++)
			{
				float y = topMargin + TotalColumnHeight;
				for (int r = 0; r < rows; r++)
				{
					ICell cell = cells[c, r];
					RectangleF newBounds = new RectangleF(x, y, columnLeaves[c].Width, rowLeaves[r].Height);
					RectangleF oldBounds = newBounds;
					oldBounds.Y -= delta;

					if (ShouldRaiseCellBoundsChanged())
						OnCellBoundsChanged(new CellBoundsEventArgs(cell, oldBounds, newBounds));
					y += rowLeaves[r].Height;
				}
				x += columnLeaves[c].Width;
			}
		}

		/// <summary>
		/// Changing a row header's width shifts all cells horizontally by the change in the total
		/// row band width.
		/// </summary>
		private void OnRowHeaderWidthChanged(Header header, float oldValue)
		{
			float totalWidth0 = TotalRowWidth;
			float totalWidth1 = GetTotalRowWidthIf(header, oldValue);

			List<Header> rowLeaves = new List<Header>();
			CollectLeaves(rowHeader.SubHeaders, rowLeaves);
			List<Header> columnLeaves = new List<Header>();
			CollectLeaves(columnHeader.SubHeaders, columnLeaves);

			if (totalWidth1 == totalWidth0)	// no size change
				return;

			// Easy - only move all cells left/right
			float delta = totalWidth0 - totalWidth1;

			int columns = ColumnCount;
			int rows = RowCount;

			float x = leftMargin + TotalRowWidth;
			for (int c = 0; c < columns; c++)
			{
				float y = topMargin + TotalColumnHeight;
				for (int r = 0; r < rows; r++)
				{
					ICell cell = cells[c, r];
					RectangleF newBounds = new RectangleF(x, y, columnLeaves[c].Width, rowLeaves[r].Height);
					RectangleF oldBounds = newBounds;
					oldBounds.X -= delta;

					if (ShouldRaiseCellBoundsChanged())
						OnCellBoundsChanged(new CellBoundsEventArgs(cell, oldBounds, newBounds));
					y += rowLeaves[r].Height;
				}
				x += columnLeaves[c].Width;
			}
		}

		/// <summary>
		/// The row counterpart of OnColumnHeaderWidthChanged. The resized row changes height, and
		/// every later row moves by the difference.
		/// </summary>
		private void OnRowHeaderHeightChanged(Header header, float oldValue)
		{
			if (!ShouldRaiseCellBoundsChanged())
				return;

			int index = GetIndex(header);
			if (index == -1)
				return;

			List<Header> rowLeaves = new List<Header>();
			CollectLeaves(rowHeader.SubHeaders, rowLeaves);
			List<Header> columnLeaves = new List<Header>();
			CollectLeaves(columnHeader.SubHeaders, columnLeaves);

			float totalWidth = TotalRowWidth;
			float totalHeight = TotalColumnHeight;
			int columns = ColumnCount;
			int rows = RowCount;

			float x = leftMargin + totalWidth;
			float y = topMargin + totalHeight;
			for (int r = 0; r < index; r++)
				y += rowLeaves[r].Height;

			for (int c = 0; c < columns; c++)
			{
				ICell cell = cells[c, index];
				RectangleF newBounds = new RectangleF(x, y, columnLeaves[c].Width, rowLeaves[index].Height);
				RectangleF oldBounds = newBounds;
				oldBounds.Height = oldValue;

				OnCellBoundsChanged(new CellBoundsEventArgs(cell, oldBounds, newBounds));
				x += columnLeaves[c].Width;
			}

			y += rowLeaves[index].Height;
			for (int r = index + 1; r < rows; r++)
			{
				x = leftMargin + totalWidth;
				for (int c = 0; c < columns; c++)
				{
					ICell cell = cells[c, r];
					RectangleF newBounds = new RectangleF(x, y, columnLeaves[c].Width, rowLeaves[r].Height);
					RectangleF oldBounds = newBounds;
					oldBounds.Y -= header.Height;
					oldBounds.Y += oldValue;

					OnCellBoundsChanged(new CellBoundsEventArgs(cell, oldBounds, newBounds));
					x += columnLeaves[c].Width;
				}

				y += rowLeaves[r].Height;
			}
		}

		/// <summary>
		/// Depth-first, pre-order search. A parent with a matching title wins over its descendants.
		/// Title comparison is ordinal string equality.
		/// </summary>
		private static Header FindHeader(HeaderCollection headers, string title)
		{
			foreach (Header h in headers)
			{
				if (h.Title == title)
					return h;

				Header res = FindHeader(h.SubHeaders, title);
				if (res != null)
					return res;
			}

			return null;
		}

		/// <summary>
		/// Maps a leaf index to the leaf header. Each header covers DeepChildCount consecutive
		/// indexes. The search recurses into the covering header with the index made local.
		/// Example: siblings covering 2 and 3 leaves, index 3, gives index 1 inside the second
		/// sibling. Out-of-range indexes give null.
		/// </summary>
		private static Header GetHeader(HeaderCollection headers, int index)
		{
			int prev = 0;
			for (int c = 0; c < headers.Count; c++)
			{
				Header h = headers[c];
				int idx = prev;
				int idx2 = idx + h.DeepChildCount - 1;

				if (h.SubHeaders.Count == 0)
				{
					if ((idx <= index) && (index <= idx2))
						return h;
				}

				if ((idx <= index) && (index <= idx2))
					return GetHeader(h.SubHeaders, index - prev);

				prev = idx2 + 1;
			}

			return null;
		}

		/// <summary>
		/// Leaves in left-to-right or top-to-bottom order. Position i matches matrix index i.
		/// </summary>
		private static void CollectLeaves(HeaderCollection headers, List<Header> leaves)
		{
			foreach (Header h in headers)
			{
				if (h.SubHeaders.Count == 0)
				{
					leaves.Add(h);
				}
				else
					CollectLeaves(h.SubHeaders, leaves);
			}
		}

		/// <summary>
		/// Absolute leaf index of a header's first leaf. It sums the leaf counts of all earlier
		/// siblings up to the root. A header without a parent is index 0.
		/// </summary>
		private int GetIndex(Header header)
		{
			if (header.Parent == null)
				return 0;

			return GetIndex(header.Parent) + GetLocalIndex(header);
		}

		private int GetLocalIndex(Header header)
		{
			int index = 0;

			foreach (Header h in header.Parent.SubHeaders)
			{
				if (h == header)
					break;

				index += h.DeepChildCount;
			}

			return index;
		}

		private int GetRowLevelCount(int level)
		{
			return GetLevelCount(rowHeader.SubHeaders, level, 0);
		}

		private int GetColumnLevelCount(int level)
		{
			return GetLevelCount(columnHeader.SubHeaders, level, 0);
		}

		private int GetLevelCount(HeaderCollection headers, int level, int currentLevel)
		{
			if (level == currentLevel)
				return headers.Count;

			if (level < currentLevel)
				return 0;

			int result = 0;
			foreach (Header h in headers)
				result += GetLevelCount(h.SubHeaders, level, currentLevel + 1);

			return result;
		}

		private int GetRowDepth(Header exclude)
		{
			return GetDepth(rowHeader.SubHeaders, exclude);
		}

		private int GetColumnDepth(Header exclude)
		{
			return GetDepth(columnHeader.SubHeaders, exclude);
		}

		/// <summary>
		/// Calculates the number of levels in a headers hierarchy given specific header to exclude.
		/// </summary>
		/// <param name="headers">The level of headers to be examined.</param>
		/// <param name="exclude">The header that minght be in the hierarchy but should be considered as removed.</param>
		/// <returns>Number of levels in the hierarchy.</returns>
		private int GetDepth(HeaderCollection headers, Header exclude)
		{
			if (headers.Count == 0)
				return 0;

			if (headers.Count == 1)
			{
				if (headers[0] == exclude)
					return 0;
			}

			int result = 0;
			foreach (Header h in headers)
			{
				if (h == exclude)
					continue;

				result = Math.Max(result, GetDepth(h.SubHeaders, exclude));
			}

			return result + 1;
		}

		/// <summary>
		/// Builds one height per column level. A positive fixed height in columnHeights wins.
		/// Otherwise the level takes the tallest header found at that depth across all branches. A
		/// value of 0 or less counts as automatic.
		/// </summary>
		private void CollectHeights(HeaderCollection headers, ArrayList heights, int level)
		{
			if (heights.Count <= level)
				heights.Add(0f);

			float height = 0f;
			bool heightSet = false;
			if (level < columnHeights.Length)
			{
				float h = columnHeights[level];
				if (h > 0)
				{
					heightSet = true;
					height = h;
				}
			}

			if (!heightSet)
			{
				height = (float)heights[level];
				foreach (Header h in headers)
				{
					if (height < h.Height)
						height = h.Height;
				}
			}

			// Recursion adds deeper levels as needed, so the list length ends as the tree depth.
			// An empty collection still adds one zero entry.
			foreach (Header h in headers)
				CollectHeights(h.SubHeaders, heights, level + 1);

			heights[level] = height;
		}

		private float GetTotalColumnHeightIf(Header header, float height)
		{
			ArrayList heights = new ArrayList();
			CollectHeightsIf(columnHeader.SubHeaders, header, height, heights, 0);

			Single res = 0f;
			foreach (Single s in heights)
				res += s;

			return res;
		}

		/// <summary>
		/// Same as CollectHeights, but desiredHeader is treated as having desiredHeight. This gives
		/// the band height before or after a pending change.
		/// </summary>
		private void CollectHeightsIf(HeaderCollection headers, Header desiredHeader, float desiredHeight, ArrayList heights, int level)
		{
			if (heights.Count <= level)
				heights.Add(0f);

			float height = 0f;
			bool heightSet = false;
			if (level < columnHeights.Length)
			{
				float h = columnHeights[level];
				if (h > 0)
				{
					heightSet = true;
					height = h;
				}
			}

			if (!heightSet)
			{
				height = (float)heights[level];
				foreach (Header h in headers)
				{
					float h1 = h.Height;
					if (h == desiredHeader)
						h1 = desiredHeight;

					if (height < h1)
						height = h1;
				}
			}

			foreach (Header h in headers)
			{
				CollectHeightsIf(h.SubHeaders, desiredHeader, desiredHeight, heights, level + 1);
			}

			heights[level] = height;
		}

		/// <summary>
		/// The width counterpart of CollectHeights for row header levels, driven by rowWidths.
		/// </summary>
		private void CollectWidths(HeaderCollection headers, ArrayList widths, int level)
		{
			if (widths.Count <= level)
				widths.Add(0f);

			float width = 0f;
			bool widthSet = false;
			if (level < rowWidths.Length)
			{
				float h = rowWidths[level];
				if (h > 0)
				{
					widthSet = true;
					width = h;
				}
			}

			if (!widthSet)
			{
				width = (float)widths[level];
				foreach (Header h in headers)
				{
					if (width < h.Width)
						width = h.Width;
				}
			}

			foreach (Header h in headers)
				CollectWidths(h.SubHeaders, widths, level + 1);

			widths[level] = width;
		}

		private float GetTotalRowWidthIf(Header header, float width)
		{
			ArrayList widths = new ArrayList();
			CollectWidthsIf(rowHeader.SubHeaders, header, width, widths, 0);

			Single res = 0f;
			foreach (Single s in widths)
				res += s;

			return res;
		}

		/// <summary>
		/// Same as CollectWidths, with desiredHeader treated as having desiredWidth.
		/// </summary>
		private void CollectWidthsIf(HeaderCollection headers, Header desiredHeader, float desiredWidth, ArrayList widths, int level)
		{
			if (widths.Count <= level)
				widths.Add(0f);

			float width = 0f;
			bool widthSet = false;
			if (level < rowWidths.Length)
			{
				float h = rowWidths[level];
				if (h > 0)
				{
					widthSet = true;
					width = h;
				}
			}

			if (!widthSet)
			{
				width = (float)widths[level];
				foreach (Header h in headers)
				{
					float h1 = h.Width;
					if (h == desiredHeader)
						h1 = desiredWidth;

					if (width < h1)
						width = h1;
				}
			}

			foreach (Header h in headers)
			{
				CollectWidthsIf(h.SubHeaders, desiredHeader, desiredWidth, widths, level + 1);
			}

			widths[level] = width;
		}

		private int GetDepth(HeaderCollection headers)
		{
			if (headers.Count == 0)
				return 0;

			int result = 0;
			foreach (Header h in headers)
				result = Math.Max(result, GetDepth(h.SubHeaders));

			return result + 1;
		}

		/// <summary>
		/// A positive fixed height for the level wins. Otherwise the level takes the tallest header
		/// at that depth. Levels deeper than the tree give 0.
		/// </summary>
		private float GetColumnLevelHeight(int level)
		{
			if (level < columnHeights.Length)
			{
				float h = columnHeights[level];
				if (h > 0)
					return h;
			}

			return GetColumnLevelHeight(level, columnHeader.SubHeaders, 0);
		}

		private float GetColumnLevelHeight(int level, HeaderCollection headers, int currentLevel)
		{
			float height = 0f;

			if (level == currentLevel)
			{
				foreach (Header h in headers)
				{
					if (height < h.Height)
						height = h.Height;
				}

				return height;
			}

			foreach (Header h in headers)
			{
				height = Math.Max(height, GetColumnLevelHeight(level, h.SubHeaders, currentLevel + 1));
			}

			return height;
		}

		/// <summary>
		/// The row counterpart of GetColumnLevelHeight, using widths and rowWidths.
		/// </summary>
		private float GetRowLevelWidth(int level)
		{
			if (level < rowWidths.Length)
			{
				float h = rowWidths[level];
				if (h > 0)
					return h;
			}

			return GetRowLevelWidth(level, rowHeader.SubHeaders, 0);
		}

		private float GetRowLevelWidth(int level, HeaderCollection headers, int currentLevel)
		{
			float height = 0f;

			if (level == currentLevel)
			{
				foreach (Header h in headers)
				{
					if (height < h.Width)
						height = h.Width;
				}

				return height;
			}

			foreach (Header h in headers)
			{
				height = Math.Max(height, GetRowLevelWidth(level, h.SubHeaders, currentLevel + 1));
			}

			return height;
		}

		/// <summary>
		/// Records the exact header's rectangle. With includeSubHeaders, it also adds descendant
		/// rectangles to the union. The root headers are never reported themselves, so their bounds
		/// come from descendants alone.
		/// </summary>
		private void CollectHeaderBounds(Header header, RectangleF bounds, object customData)
		{
			HeaderBoundsCallbackData cd = customData as HeaderBoundsCallbackData;
			if (header == cd.Header)
			{
				cd.Bounds = bounds;
			}
			else
			{
				if (cd.IncludeSubHeaders)
				{
					if (header.IsDescendantOf(cd.Header))
						cd.Bounds = InternalUtils.UnionNonEmptyRects(cd.Bounds, bounds);
				}
			}
		}

		/// <summary>
		/// Removes the last child of the specified header and all the empty children found in the
		/// hierarchy after the removal. 
		/// </summary>
		/// <param name="header">The parent header from which the last child should be removed.</param>
		private void RemoveLastChildDeep(Header header)
		{
			if (header.SubHeaders.Count == 0)
				return;

			Header ch = header.SubHeaders[header.SubHeaders.Count - 1];
			if (ch.SubHeaders.Count == 0)
			{
				header.SubHeaders.Remove(ch);
				EnsureNonEmpty(header);
			}
			else
				RemoveLastChildDeep(ch);
		}

		/// <summary>
		/// Stops at a header with no parent, which is always the root, so the roots are never
		/// removed.
		/// </summary>
		private void EnsureNonEmpty(Header header)
		{
			if (header.SubHeaders.Count > 0)
				return;

			Header parent = header.Parent;
			if (parent == null)
				return;

			parent.SubHeaders.Remove(header);
			EnsureNonEmpty(parent);
		}

		/// <summary>
		/// Retrieves the absolute position and size of a header.
		/// </summary>
		/// <param name="header">The header to return bounds for.</param>
		/// <param name="includeSubHeaders">Specifies whether sub-headers bounds should be taken into account.</param>
		/// <returns>The absolute position and size of the specified header.</returns>
		public RectangleF GetHeaderBounds(Header header, bool includeSubHeaders)
		{
			HeaderBoundsCallbackData cd = new HeaderBoundsCallbackData(header, includeSubHeaders);
			ProcessHeaderCallback cb = CollectHeaderBounds;

			// Uses the current diagram scroll when headers are hooked, which matches the rendered
			// position.
			float scrollX = 0f;
			float scrollY = 0f;
			if (hookHeaders)
			{
				scrollX = parent.RenderOptions.ScrollX;
				scrollY = parent.RenderOptions.ScrollY;
			}
			ProcessRowHeaders(cb, scrollX, scrollY, cd);
			ProcessColumnHeaders(cb, scrollX, scrollY, cd);

			return cd.Bounds;
		}

		/// <summary>
		/// Returns the absolute position and size of the column header of the grid.
		/// </summary>
		/// <returns>The absolute position and size of the column header of this grid.</returns>
		public RectangleF GetColumnHeaderBounds()
		{
			return GetHeaderBounds(columnHeader, true);
		}

		/// <summary>
		/// Returns the absolute position and size of the row header of the grid.
		/// </summary>
		/// <returns>The absolute position and size of the row header of this grid.</returns>
		public RectangleF GetRowHeaderBounds()
		{
			return GetHeaderBounds(rowHeader, true);
		}

		/// <summary>
		/// Retrieves the absolute location and size of a cell displaced at a specified position in the grid.
		/// </summary>
		/// <param name="c">The column index of the cell in the grid.</param>
		/// <param name="r">The row index of the cell in the grid.</param>
		/// <returns>The absolute position and size of the specified cell.</returns>
		public RectangleF GetCellBounds(int c, int r)
		{
			float x = leftMargin + TotalRowWidth;
			float y = topMargin + TotalColumnHeight;

			float cellWidth = 0f;
			float cellHeight = 0f;

			for (int i = 0; i < c; i++)
				x += GetColumn(i).Width;

			for (int i = 0; i < r; i++)
				y += GetRow(i).Height;

			cellWidth = GetColumn(c).Width;
			cellHeight = GetRow(r).Height;

			return new RectangleF(x, y, cellWidth, cellHeight);
		}

		/// <summary>
		/// Retrieves the absolute location and size of a specific cell.
		/// </summary>
		/// <param name="cell">The cell to return bounds for.</param>
		/// <returns>The absolute position and size of the specified cell or <c>RectangleF.Empty</c> if the
		/// cell is not contained in the grid.</returns>
		public RectangleF GetCellBounds(ICell cell)
		{
			int sC = -1;
			int eC = -1;
			int sR = -1;
			int eR = -1;

			// A cluster already knows its span. A plain cell is located by search.
			if (cell is CellCluster)
			{
				CellCluster cl = cell as CellCluster;
				sC = cl.ColumnStart;
				eC = cl.ColumnEnd;
				sR = cl.RowStart;
				eR = cl.RowEnd;
			}
			else 
			{
				for (int c = 0; c < cells.ColumnCount; c++)
				{
					for (int r = 0; r < cells.RowCount; r++)
					{
						if (cells[c, r] == cell)
						{
							sC = c;
							eC = c;
							sR = r;
							eR = r;
							break;
						}
					}
					if (sC != -1)
					{
						break;
					}
				}
			}

			if (sC != -1)
			{
				float x = leftMargin + TotalRowWidth;
				float y = topMargin + TotalColumnHeight;

				float w = 0f;
				float h = 0f;

				for (int c = 0; c < sC; c++)
					x += GetColumn(c).Width;

				for (int r = 0; r < sR; r++)
					y += GetRow(r).Height;

				for (int c = sC; c <= eC; c++)
					w += GetColumn(c).Width;

				for (int r = sR; r <= eR; r++)
					h += GetRow(r).Height;

				return new RectangleF(x, y, w, h);
			}
			else
				return RectangleF.Empty;
		}

		/// <summary>
		/// Callers skip the before and after bound snapshots entirely when no one listens.
		/// </summary>
		private bool ShouldRaiseCellBoundsChanged()
		{
			return (CellBoundsChanged != null);
		}

		private void OnCellBoundsChanged(CellBoundsEventArgs e)
		{
			if (CellBoundsChanged != null)
				CellBoundsChanged(this, e);
		}

		private void OnInvalidated(EventArgs e)
		{ 
			if (Invalidated != null)
				Invalidated(this, e);
		}

		private void OnHeaderAdded(HeaderEventArgs e)
		{
			if (HeaderAdded != null)
				HeaderAdded(this, e);
		}

		private void OnHeaderStartResizing(HeaderResizeEventArgs e)
		{
			if (HeaderStartResizing != null)
				HeaderStartResizing(this, e);
		}

		private void OnHeaderResized(HeaderResizeEventArgs e)
		{
			if (HeaderResized != null)
				HeaderResized(this, e);
		}

		private void OnAppearanceChanged(EventArgs e)
		{
			if (AppearanceChanged != null)
				AppearanceChanged(this, e);
		}

		private void OnCellChanged(object sender, EventArgs e)
		{
			OnAppearanceChanged(EventArgs.Empty);
		}
		
		private void OnTopLeftAreaStyleChanged(object sender, EventArgs e)
		{
			OnAppearanceChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Gets ths column header collection.
		/// </summary>
		public HeaderCollection ColumnHeaders
		{
			get { return columnHeader.SubHeaders; }
		}

		/// <summary>
		/// Gets the row header collection.
		/// </summary>
		public HeaderCollection RowHeaders
		{
			get { return rowHeader.SubHeaders; }
		}

		/// <summary>
		/// Gets or sets the number of columns in the grid.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The setter adds or removes column headers to reach the specifies number of columns.
		/// New columns are appended rightmost and columns are removed rightmost.
		/// </para>
		/// </remarks>
		public int ColumnCount
		{
			// Counts leaf columns. A top-level leaf counts as 1.
			get
			{
				int result = 0;
				
				foreach (Header h in columnHeader.SubHeaders) 
				{
					result += h.DeepChildCount;
				}

				return result; 
			}
			set 
			{ 
				// Negative counts are ignored.
				if (value < 0)
					return;
				
				int c = ColumnCount;
				if (value == c)
					return;

				if (value > c)
				{
					// Each added top-level header raises the add chain and gets one matrix column.
					for (int i = 0; i < value - c; i++)
						columnHeader.SubHeaders.Add(new Header());
				}
				
				if (value < c)
				{
					int i = c - value;
					while (i > 0)
					{
						RemoveLastChildDeep(columnHeader);
						i--;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the number of rows in the grid.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The setter adds or removes row headers to reach the specifies number of rows.
		/// New rows are appended downmost and rows are removed downmost.
		/// </para>
		/// </remarks>
		public int RowCount
		{
			get 
			{
				int result = 0;
				
				foreach (Header h in rowHeader.SubHeaders) 
				{
					result += h.DeepChildCount;
				}
				return result; 
			}
			// Same rules as ColumnCount, applied to rows.
			set 
			{
				if (value < 0)
					return;
				
				int r = RowCount;
				if (value == r)
					return;

				if (value > r)
				{
					for (int i = 0; i < value - r; i++)
						rowHeader.SubHeaders.Add(new Header());
				}

				if (value < r)
				{
					int i = r - value;
					while (i > 0)
					{
						RemoveLastChildDeep(rowHeader);
						i--;
					}
				}
			}
		}

		/// <summary>
		/// Gets a specific grid cell.
		/// </summary>
		/// <param name="column">Identifies the column of the desired header.</param>
		/// <param name="row">Identifies the row of the desired header</param>
		/// <returns>A <see cref="Cell"/> object or a <see cref="CellCluster"/> if either or both arguments are
		/// not leaf headers.</returns>
		public ICell this[Header column, Header row]
		{
			get 
			{
				// Two leaves give the single matrix cell. Otherwise a cluster covers every leaf
				// under each header. A null header stands for the whole axis.
				if (row != null && row.SubHeaders.Count == 0
					&& column != null && column.SubHeaders.Count == 0)
				{
					int c = GetIndex(column);
					int r = GetIndex(row);
					return cells[c, r];
				}
				else
				{
					if (column == null)
						column = columnHeader;

					if (row == null)
						row = rowHeader;

					int columnStart = GetIndex(column);
					int columnEnd = columnStart + column.DeepChildCount - 1;

					int rowStart = GetIndex(row);
					int rowEnd = rowStart + row.DeepChildCount - 1;

					return new CellCluster(this, columnStart, columnEnd, rowStart, rowEnd);
				}
			}
		}

		/// <summary>
		/// Gets a specific leaf grid cell.
		/// </summary>
		/// <param name="column">Identifies the column of the desired header.</param>
		/// <param name="row">Identifies the row of the desired header</param>
		/// <returns>A <see cref="Cell"/> object.</returns>
		public ICell this[int column, int row]
		{
			get
			{
				return cells[column, row];
			}
		}

		/// <summary>
		/// Gets or sets the left margin of the grid.
		/// </summary>
		/// <remarks>
		/// <para>The left margin is the distance between the left border
		/// of the diagram container and the left border of the grid. You can adjust evenly only
		/// the left edge of the grid. However, if you need to modify the width of the first column
		/// it is your first column that you have to adjust.
		/// </para>
		/// </remarks>
		public float LeftMargin
		{
			get { return leftMargin; }
			set 
			{
				if (leftMargin == value)
					return;

				leftMargin = value;
				OnAppearanceChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Gets or sets the top margin of the grid.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The top margin is the distance between the top border
		/// of the diagram container and the top border of the grid.
		/// </para>
		/// </remarks>
		public float TopMargin
		{
			get { return topMargin; }
			set 
			{
				if (topMargin == value)
					return;

				topMargin = value;
				OnAppearanceChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Gets or sets the minimum height of the column headers and the width of the row
		/// headers respectively.
		/// </summary>
		/// <remarks>
		/// <para>
		/// Specified values will be used when new headers are added.
		/// </para>
		/// </remarks>
		public float MinHeaderSize
		{
			get { return minHeaderSize; }
			set 
			{ 
				// Values of zero or less are ignored.
				if (value <= 0f)
					return;

				if (minHeaderSize == value)
					return;

				minHeaderSize = value;
				// Only top-level column headers are widened to the new minimum. Rows and deeper
				// headers keep their sizes.
				foreach (Header h in columnHeader.SubHeaders)
					h.EnsureWidth(minHeaderSize);
			}
		}

		/// <summary>
		/// The sum of all column level heights, and the vertical offset of the first cell row below
		/// topMargin.
		/// </summary>
		internal float TotalColumnHeight
		{
			get
			{
				ArrayList heights = new ArrayList();
				CollectHeights(columnHeader.SubHeaders, heights, 0);

				Single res = 0f;
				foreach (Single s in heights)
					res += s;

				return res;
			}
		}

		/// <summary>
		/// The sum of all row level widths, and the horizontal offset of the first cell column
		/// after leftMargin.
		/// </summary>
		internal float TotalRowWidth
		{
			get
			{
				ArrayList widths = new ArrayList();
				CollectWidths(rowHeader.SubHeaders, widths, 0);

				Single res = 0f;
				foreach (Single s in widths)
					res += s;

				return res;
			}
		}

		internal int ColumnDepth
		{
			get { return GetDepth(columnHeader.SubHeaders); }
		}

		internal int RowDepth
		{
			get { return GetDepth(rowHeader.SubHeaders); }
		}

		internal Font DefaultFont
		{
			get { return defaultFont; }
		}

		internal StringFormat DefaultFormat
		{
			get { return defaultFormat; }
		}

		/// <summary>
		/// Gets or sets the style of the topleft area in the grid.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The topleft area is the area on the top-left corner of the grid and is the height of the
		/// column header and width of the row header.
		/// </para>
		/// </remarks>
		public Style TopLeftAreaStyle
		{
			get { return topLeftAreaStyle; }
			// Moves the Changed subscription from the old style to the new one, so edits to the
			// current style repaint the corner.
			set 
			{
				if (topLeftAreaStyle == value)
					return;

				if (topLeftAreaStyle != null)
					topLeftAreaStyle.Changed -= OnTopLeftAreaStyleChanged;

				topLeftAreaStyle = value;

				if (topLeftAreaStyle != null)
					topLeftAreaStyle.Changed += OnTopLeftAreaStyleChanged;
				
				OnAppearanceChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Gets or sets the text that is displayed in the top left area of the grid or <c>null</c>
		/// if no text is to be rendered.
		/// </summary>
		/// <remarks>
		/// <para>
		/// Usually you do not want the text to be displayed if the column and row headers are
		/// visible. However, there can be cases where displaying text is desired, e.g. in
		/// printing.
		/// </para>
		/// </remarks>
		public string TopLeftAreaText
		{
			get { return topLeftAreaText; }
			set
			{
				if (topLeftAreaText == value)
					return;

				topLeftAreaText = value;
				OnAppearanceChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Gets or sets the font to be used while rendering the topleft area text.
		/// </summary>
		/// <remarks>
		/// <para>
		/// If the font is <c>null</c> the default font of the diagram is used.
		/// </para>
		/// </remarks>
		public Font TopLeftAreaTextFont
		{
			// Falls back to the diagram font captured at construction.
			get { return (topLeftAreaTextFont == null) ? defaultFont : topLeftAreaTextFont; }
			set 
			{
				if (topLeftAreaTextFont == value)
					return;

				topLeftAreaTextFont = value;
				OnAppearanceChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Gets or sets the format to be used while rendering the topleft area text.
		/// </summary>
		public StringFormat TopLeftAreaTextFormat
		{
			get { return topLeftAreaTextFormat; }
			set 
			{
				if (topLeftAreaTextFormat == value)
					return;
				
				topLeftAreaTextFormat = value;
				OnAppearanceChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Gets or sets the color to be used while rendering the topleft area text.
		/// </summary>
		public Color TopLeftAreaTextColor
		{
			get { return topLeftAreaTextColor; }
			set 
			{
				if (topLeftAreaTextColor == value)
					return;
				
				topLeftAreaTextColor = value;
				OnAppearanceChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Gets or sets whether the grid headers scroll with the rest of the diagram.
		/// </summary>
		public bool HookHeaders 
		{
			get { return hookHeaders; }
			set
			{
				if (hookHeaders == value)
					return;

				hookHeaders = value;
				OnAppearanceChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Gets or sets whether the grid headers are rendered above the diagram contents.
		/// </summary>
		/// <remarks>
		/// <para>
		/// If the grid headers are hooked (<see cref="HookHeaders"/>) and HeadersOnTop is <c>false</c>,
		/// diagram nodes will paint over the grid behavior and resizing operations may become
		/// impossible to perform. It is recommended to have as little overlapping between grid and
		/// objects in a diagram as possible.
		/// </para>
		/// </remarks>
		public bool HeadersOnTop
		{
			get { return headersOnTop; }
			set
			{
				if (headersOnTop == value)
					return;

				headersOnTop = value;
				OnAppearanceChanged(EventArgs.Empty);
			}
		}

		public bool AlignCells
		{
			get { return alignCells; }
			set
			{
				if (alignCells == value)
					return;

				alignCells = value;
				OnAppearanceChanged(EventArgs.Empty);
			}
		}

		public bool AllowResizeHeaders
		{
			get { return allowResizeHeaders; }
			set
			{
				if (allowResizeHeaders == value)
					return;

				// Raises no appearance event, because the value affects interaction only.
				allowResizeHeaders = value;
			}
		}

		/// <summary>
		/// Per-level fixed widths for row headers. An entry of 0 or less, or a level past the array
		/// end, sizes automatically. Null is rejected.
		/// </summary>
		public float[] RowHeadersWidths
		{
			get { return rowWidths; }
			set 
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "The row widths array cannot be null.");
				}

				rowWidths = value;
				OnAppearanceChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Per-level fixed heights for column headers, with the same rules as RowHeadersWidths.
		/// </summary>
		public float[] ColumnHeadersHeights
		{
			get { return columnHeights; }
			set 
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "The row widths array cannot be null.");
				}

				columnHeights = value;
				OnAppearanceChanged(EventArgs.Empty);
			}
		}
	}
}
