using System;
using System.Drawing;
using System.IO;
using System.Xml;
using Obvebex.MindFusion.Json;

namespace Obvebex.MindFusion.Diagramming.Lanes
{
	/// <summary>
	/// Represents a single header in a Table Layout
	/// </summary>
	public class Header : IPersists
	{
		#region Members
		private Header parent;
		#region Serialization
		private HeaderCollection subHeaders;
		private float width;
		private float height;
		private ResizeType resizeType;
		private string title;
		private bool rotateTitle;
		private StringFormat titleFormat;
		private Font titleFont;
		private Color titleColor;
		private Style style;
		#endregion
		#endregion

		#region Constructor

		/// <summary>
		/// Creates a Header with no title.
		/// </summary>
		public Header()
		: this("")
		{
		}
		/// <summary>
		/// Creates a Header with title <paramref name="title"/>.
		/// </summary>
		/// <param name="title"></param>
		public Header(string title)
		{
			parent = null;

			subHeaders = new HeaderCollection(this);

			width = 0;
			height = 0;
			resizeType = ResizeType.Proportional;
			this.title = title;
			this.rotateTitle = false;
			this.titleFormat = null;
			this.titleColor = Color.Black;
			this.titleFont = null;
			this.style = new Style();
			this.style.Changed += new EventHandler(OnStyleChanged);
		}
		#endregion

		#region IPersists impl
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
		#region Virtual functions needed for implement IPersists
		internal virtual int GetClassId()
		{
			// returns a unique integer
			return 45;
		}

		/// <summary>
		/// Stores the header and all its subheaders to a binary stream.
		/// </summary>
		/// <param name="writer">The binary stream.</param>
		/// <param name="ctx">The persistence context.</param>
		protected internal virtual void SaveTo(BinaryWriter writer, PersistContext ctx)
		{
			// Reference ids 1, 2 and 3 must match the cases in SetReference, and the write order
			// here must match the read order in LoadFrom.
			ctx.SaveReference(this, this.parent, 1);
			ctx.SaveReference(this, this.subHeaders, 2);

			ctx.Writer.Write(this.width);
			ctx.Writer.Write(this.height);
			ctx.Writer.Write((int)this.resizeType);
			ctx.Writer.Write(this.title);
			ctx.Writer.Write(this.rotateTitle);
			ctx.SaveStringFormat(this.titleFormat);
			ctx.SaveColor(this.titleColor);
			ctx.SaveFont(this.titleFont);
			ctx.SaveReference(this, this.style, 3);
		}

		protected internal virtual void SaveToXml(XmlElement element, XmlPersistContext context)
		{
			context.WriteFloat(this.width, "Width", element);
			context.WriteFloat(this.height, "Height", element);
			context.WriteEnum(this.resizeType, "ResizeType", element);
			context.WriteString(this.title, "Title", element);
			context.WriteBool(this.rotateTitle, "RotateTitle", element);
			context.WriteStringFormat(this.titleFormat, "TitleFormat", element);
			context.WriteColor(this.titleColor, "TitleColor", element);
			context.WriteFont(this.titleFont, "TitleFont", element);

			XmlElement styleElement = context.AddChildElement("Style", element);
			this.style.SaveToXml(styleElement, context);
			XmlElement subHeadersElement = context.AddChildElement("SubHeaders", element);
			this.subHeaders.SaveToXml(subHeadersElement, context);
		}

		/// <summary>
		/// Reads the header and all its subheaders from a binary stream.
		/// </summary>
		/// <param name="reader">The binary stream.</param>
		/// <param name="ctx">The persistence context.</param>
		protected internal virtual void LoadFrom(BinaryReader reader, PersistContext ctx)
		{
			// Reads the parent and sub-header references in the order they were saved. The objects
			// themselves arrive later through SetReference with ids 1 and 2.
			ctx.LoadReference(this);
			ctx.LoadReference(this);

			// Field order must mirror SaveTo exactly, because the binary stream carries no field
			// names.
			this.width = ctx.Reader.ReadSingle();
			this.height = ctx.Reader.ReadSingle();
			this.resizeType = (ResizeType)ctx.Reader.ReadInt32();
			this.title = ctx.Reader.ReadString();
			this.rotateTitle = ctx.Reader.ReadBoolean();
			this.titleFormat = ctx.LoadStringFormat();
			this.titleColor = ctx.LoadColor();
			this.titleFont = ctx.LoadFont();

			// The style reference, id 3, is read last, matching SaveTo. SetReference then swaps in
			// the loaded style and moves the Changed handler to it.
			ctx.LoadReference(this);
		}

		protected internal virtual void LoadFromXml(XmlElement element, XmlPersistContext context)
		{
			this.width = context.ReadFloat("Width", element);
			this.height = context.ReadFloat("Height", element);
			this.resizeType = (ResizeType)context.ReadEnum("ResizeType", element);
			this.title = context.ReadString("Title", element);
			this.rotateTitle = context.ReadBool("RotateTitle", element);
			this.titleFormat = context.ReadStringFormat("TitleFormat", element);
			this.titleColor = context.ReadColor("TitleColor", element);
			this.titleFont = context.ReadFont("TitleFont", element);

			XmlElement styleElement = element.SelectSingleNode("Style") as XmlElement;
			this.style.LoadFromXml(styleElement, context);
			XmlElement subHeadersElement = element.SelectSingleNode("SubHeaders") as XmlElement;
			this.subHeaders.LoadFromXml(subHeadersElement, context);
		}

		/// <summary>
		/// JSON stores neither title format nor title font, so both come back as null after a JSON
		/// round trip and fall back to the inherited defaults. "rowHeader" is always written as
		/// false here.
		/// </summary>
		protected internal virtual void SaveToJson(JsonObject obj, JsonPersistContext context)
		{
			obj.Add("width", this.Width);
			obj.Add("height", this.Height);
			obj.Add("resizeType", context.WriteEnum(this.ResizeType));
			obj.Add("title", this.Title);
			obj.Add("rotateTitle", this.RotateTitle);
			obj.Add("titleColor", context.WriteColor(this.TitleColor));
			JsonObject styleJson = new JsonObject();
			this.Style.SaveToJson(styleJson, context);
			obj.Add("style", styleJson);
			obj.Add("rowHeader", false);

			this.SubHeaders.SaveToJson(obj, context);
		}

		protected internal virtual void LoadFromJson(JsonObject obj, JsonPersistContext context)
		{
			// A missing key leaves the current value in place. Values go through the public
			// setters, so size clamping and change notifications happen during load.
			if(obj.GetValue("width") != null)
				this.Width = (float)obj["width"];
			if(obj.GetValue("height") != null)
				this.Height = (float)obj["height"];
			if(obj.GetValue("resizeType") != null)
				this.ResizeType = (ResizeType)context.ReadEnum(obj["resizeType"]);
			if(obj.GetValue("title") != null)
				this.Title = (string)obj["title"];
			if(obj.GetValue("rotateTitle") != null)
				this.RotateTitle = (bool)obj["rotateTitle"];
			if(obj.GetValue("titleColor") != null)
				this.TitleColor = context.ReadColor(obj["titleColor"]);
			if(obj.GetValue("style") != null)
				this.Style.LoadFromJson((JsonObject)obj["style"], context);
			if(obj.GetValue("subHeaders") != null)
			{
				// The whole object is passed, not the array, because HeaderCollection.LoadFromJson
				// looks up the "subHeaders" key itself.
				this.SubHeaders.LoadFromJson(obj, context);
			}
		}

		/// <summary>
		/// Sets a reference to an object to a data member.
		/// </summary>
		/// <param name="refId">The reference id.</param>
		/// <param name="obj">The obj.</param>
		protected internal virtual void SetReference(int refId, object obj)
		{
			switch(refId)
			{
				case 1: this.parent = obj as Header; break;
				case 2: this.subHeaders = obj as HeaderCollection; break;
				case 3:
					// The handler is detached from the old style before the swap. Without this,
					// the discarded style would keep raising header change notifications.
					this.style.Changed -= new EventHandler(OnStyleChanged);
					this.style = obj as Style;
					this.style.Changed += new EventHandler(OnStyleChanged);
					break;
			}
		}
		#endregion

		#region Internal implementation
		/// <summary>
		/// Returns true when the given header is any ancestor. A header with no parent also returns
		/// true for a null argument, since null equals its parent.
		/// </summary>
		internal bool IsDescendantOf(Header header)
		{
			if(header == this.parent)
				return true;
			if(this.parent == null)
				return false;
			return this.parent.IsDescendantOf(header);
		}

		internal void SetParent(Header parent)
		{
			this.parent = parent;
		}

		internal void SetWidth(float width)
		{
			this.width = width;
		}

		internal void SetHeight(float height)
		{
			this.height = height;
		}

		/// <summary>
		/// Spreads a width change over the sub-headers. Proportional sub-headers share it by their
		/// current widths. Example: widths 30 and 70 growing from 100 to 150 get 30+50*30/100 = 45
		/// and 70+50*70/100 = 105.
		/// </summary>
		private void SetChildrenWidths(float oldWidth, float newWidth)
		{
			if(this.subHeaders.Count == 0)
				return;

			int propHeadersCount = 0;
			float accumSize = 0;
			foreach(Header subheader in this.subHeaders)
				if(subheader.ResizeType == ResizeType.Proportional)
				{
					++propHeadersCount;
					accumSize += subheader.Width;
				}

			// limit total width to minimum widths of subheaders:
			float minWidth = this.MinSize;
			if(oldWidth < newWidth) // grow
			{
				if(propHeadersCount > 0)
				{
					float grow = newWidth - oldWidth;
					foreach(Header subheader in this.subHeaders)
					{
						if(subheader.ResizeType == ResizeType.Proportional)
						{
							subheader.SetWidthNoNotify(subheader.Width + grow * subheader.Width / accumSize);
						}
					}
				}
				else
				{
					// With no proportional sub-headers, the last sub-header takes the whole
					// growth.
					Header stretchHeader = this.subHeaders[this.subHeaders.Count - 1];
					stretchHeader.SetWidthNoNotify(stretchHeader.Width + (newWidth - oldWidth));
				}
			}
			else // shrink, two phases:
			{
				// 1) shrink only proportional headers
				float remains = 0; // keep track if there was a shrink to the minimum size
				if(propHeadersCount > 0)
				{
					float shrink = oldWidth - newWidth;
					foreach(Header subheader in this.subHeaders)
					{
						if(subheader.ResizeType == ResizeType.Proportional)
						{
							// A share that would fall below MinSize is clamped to MinSize. The
							// amount not taken from it is then handled by the fixed headers in
							// phase 2.
							float width = subheader.Width - shrink * subheader.Width / accumSize;
							if(width < minWidth)
							{
								remains = minWidth - width;
								width = minWidth;
							}
							subheader.SetWidthNoNotify(width);
						}
					}
				}
				else
				{
					remains = oldWidth - newWidth;
				}

				// 2) stretch fixed headers
				if(remains > 0)
				{
					// Walks from the last sub-header backwards. Each fixed header is reduced by
					// the amount left over, but never below MinSize.
					for(int i = this.subHeaders.Count - 1; i >= 0; --i)
					{
						Header subheader = this.subHeaders[i];
						if(subheader.ResizeType == ResizeType.Fixed)
						{
							float width = subheader.Width - remains;
							if(width < minWidth)
								width = minWidth;
							remains -= subheader.Width - width;
							subheader.SetWidthNoNotify(width);
						}
					}
				}
			}
		}

		/// <summary>
		/// Same algorithm as SetChildrenWidths, applied to heights. Example: heights 20 and 60
		/// shrinking from 80 to 40 become 10 and 30, unless MinSize clamps them.
		/// </summary>
		private void SetChildrenHeights(float oldHeight, float newHeight)
		{
			if(this.subHeaders.Count == 0)
				return;

			int propHeadersCount = 0;
			float accumSize = 0;
			foreach(Header subheader in this.subHeaders)
				if(subheader.ResizeType == ResizeType.Proportional)
				{
					++propHeadersCount;
					accumSize += subheader.Height;
				}

			// limit total height to minimum heights of subheaders:
			float minHeight = this.MinSize;
			if(oldHeight < newHeight) // grow
			{
				if(propHeadersCount > 0)
				{
					float grow = newHeight - oldHeight;
					foreach(Header subheader in this.subHeaders)
					{
						if(subheader.ResizeType == ResizeType.Proportional)
						{
							subheader.SetHeightNoNotify(subheader.Height + grow * subheader.Height / accumSize);
						}
					}
				}
				else
				{
					Header stretchHeader = this.subHeaders[this.subHeaders.Count - 1];
					stretchHeader.SetHeightNoNotify(stretchHeader.Height + (newHeight - oldHeight));
				}
			}
			else // shrink, two phases:
			{
				// 1) shrink only proportional headers
				float remains = 0; // keep track if there was a shrink to the minimum size
				if(propHeadersCount > 0)
				{
					float shrink = oldHeight - newHeight;
					foreach(Header subheader in this.subHeaders)
					{
						if(subheader.ResizeType == ResizeType.Proportional)
						{
							float height = subheader.Height - shrink * subheader.Height / accumSize;
							if(height < minHeight)
							{
								remains = minHeight - height;
								height = minHeight;
							}
							subheader.SetHeightNoNotify(height);
						}
					}
				}
				else
				{
					remains = oldHeight - newHeight;
				}

				// 2) stretch fixed headers
				if(remains > 0)
				{
					for(int i = this.subHeaders.Count - 1; i >= 0; --i)
					{
						Header subheader = this.subHeaders[i];
						if(subheader.ResizeType == ResizeType.Fixed)
						{
							float height = subheader.Height - remains;
							if(height < minHeight)
								height = minHeight;
							remains -= subheader.Height - height;
							subheader.SetHeightNoNotify(height);
						}
					}
				}
			}
		}

		/// <summary>
		/// Only leaves are widened, and only if they are narrower than the given width. No header
		/// is ever narrowed here.
		/// </summary>
		internal void EnsureWidth(float width)
		{
			if(this.subHeaders.Count == 0)
			{
				if(this.width < width)
					this.width = width;
			}
			else
			{
				foreach(Header subheader in this.subHeaders)
					subheader.EnsureWidth(width);
			}
		}

		internal void EnsureHeight(float height)
		{
			if(this.subHeaders.Count == 0)
			{
				if(this.height < height)
					this.height = height;
			}
			else
			{
				foreach(Header subheader in this.subHeaders)
					subheader.EnsureHeight(height);
			}
		}

		/// <summary>
		/// Sub-headers go through the public Width setter, so they are clamped and raise
		/// notifications. This header's own field is set directly, without either.
		/// </summary>
		internal void ZeroWidth()
		{
			this.width = 0;
			foreach(Header subheader in this.subHeaders)
				subheader.Width = 0;
		}

		internal void ZeroHeight()
		{
			this.height = 0;
			foreach(Header subheader in this.subHeaders)
				subheader.Height = 0;
		}

		/// <summary>
		/// Notify of headers being added to or removed from <paramref name="header"/>
		/// </summary>
		/// <param name="header">The header to which the sub-headers have been added/removed</param>
		internal virtual void NotifyHeaderAdded(Header header)
		{
			if(this.parent != null)
				this.parent.NotifyHeaderAdded(header);
		}

		/// <summary>
		/// Notify of headers being added to or removed from <paramref name="header"/>
		/// </summary>
		/// <param name="header">The header to which the sub-headers have been added/removed</param>
		internal virtual void NotifyHeaderRemoved(Header header)
		{
			if(this.parent != null)
				this.parent.NotifyHeaderRemoved(header);
		}

		/// <summary>
		/// Notify of the size of <paramref name="header"/> changed
		/// </summary>
		/// <param name="header">The header whose size changed</param>
		internal virtual void NotifySizeChanged(Header header)
		{
			if(this.parent != null)
				this.parent.NotifySizeChanged(header);
		}

		/// <summary>
		/// Notify of the width of <paramref name="header"/> changed
		/// </summary>
		/// <param name="header">The header whose width changed</param>
		internal virtual void NotifyWidthChanged(Header header, float oldWidth)
		{
			if(this.parent != null)
				this.parent.NotifyWidthChanged(header, oldWidth);
		}

		/// <summary>
		/// Notify of the height of <paramref name="header"/> changed
		/// </summary>
		/// <param name="header">The header whose height changed</param>
		internal virtual void NotifyHeightChanged(Header header, float oldHeight)
		{
			if(this.parent != null)
				this.parent.NotifyHeightChanged(header, oldHeight);
		}

		/// <summary>
		/// Notify of the title of <paramref name="header"/> changed, or any other style changes
		/// </summary>
		/// <param name="header">The header whose title changed</param>
		internal virtual void NotifyHeaderChanged(Header header)
		{
			if(this.parent != null)
				Parent.NotifyHeaderChanged(header);
		}

		private void OnStyleChanged(object sender, EventArgs e)
		{
			this.NotifyHeaderChanged(this);
		}

		/// <summary>
		/// Column headers never go below MinSize, other headers never below 0. A leaf always
		/// reports its change. A parent column header instead passes the change down to its
		/// children, and they report their own changes.
		/// </summary>
		private void SetWidthNoNotify(float value)
		{
			if(IsColumnHeader)
			{
				if(value < MinSize)
					value = MinSize;
			}
			else
			{
				if(value < 0)
					value = 0;
			}

			if(this.width == value)
				return;
			float oldWidth = this.width;
			if(this.subHeaders.Count == 0)
			{
				this.width = value;
				NotifyWidthChanged(this, oldWidth);
			}
			else
			{
				// Width is read before the field is overwritten. For a column parent the getter
				// returns the sum of its children, so that sum becomes the old width used for
				// redistribution.
				float w = Width;
				this.width = value;
				if(IsColumnHeader)
				{
					SetChildrenWidths(w, this.width);
				}

				// A row header's width is not spread over its children, so the parent reports its
				// own change.
				if(IsRowHeader)
					NotifyWidthChanged(this, oldWidth);
			}
		}

		/// <summary>
		/// Mirror of SetWidthNoNotify with the roles swapped: row headers clamp to MinSize and
		/// redistribute to their children.
		/// </summary>
		private void SetHeightNoNotify(float value)
		{
			if(IsRowHeader)
			{
				if(value < MinSize)
					value = MinSize;
			}
			else
			{
				if(value < 0)
					value = 0;
			}

			if(this.height == value)
				return;
			float oldHeight = this.height;
			if(this.subHeaders.Count == 0)
			{
				this.height = value;
				NotifyHeightChanged(this, oldHeight);
			}
			else
			{
				float h = Height;
				this.height = value;
				if(IsRowHeader)
				{
					SetChildrenHeights(h, this.height);
				}

				if(IsColumnHeader)
					NotifyHeightChanged(this, oldHeight);
			}
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets the parent.
		/// </summary>
		/// <value>The parent.</value>
		internal Header Parent
		{
			get
			{
				return this.parent;
			}
		}

		/// <summary>
		/// Gets the subheaders.
		/// </summary>
		/// <value>The subheaders.</value>
		public HeaderCollection SubHeaders
		{
			get
			{
				return this.subHeaders;
			}
		}

		/// <summary>
		/// Gets the number of children in the whole hierarchy tree with 
		/// this header as a root.
		/// </summary>
		/// <value>The number of WC children below or including this</value>
		internal int DeepChildCount
		{
			get
			{
				// Counts leaves: a header with no sub-headers counts as 1, so the result is never
				// 0.
				if(this.subHeaders.Count == 0)
					return 1;

				int count = 0;
				foreach(Header header in this.subHeaders)
					count += header.DeepChildCount;
				return count;
			}
		}

		/// <summary>
		/// Gets or sets the width.
		/// </summary>
		/// <value>The width.</value>
		public float Width
		{
			get
			{
				if(this.subHeaders.Count == 0)
					return this.width;

				// A row header stores its own width. A column header's width is derived from its
				// children.
				if(IsRowHeader)
					return width;

				float w = 0;
				foreach(Header header in subHeaders)
					w += header.Width;

				// If every child has zero width, the stored width is returned instead of 0.
				if(w == 0)
					return this.width;

				return w;
			}
			set
			{
				// Sets the value without notifying first, then raises one size-changed
				// notification for the whole operation.
				SetWidthNoNotify(value);
				NotifySizeChanged(this);
			}
		}

		/// <summary>
		/// Gets or sets the height.
		/// </summary>
		/// <value>The height.</value>
		public float Height
		{
			get
			{
				if(this.subHeaders.Count == 0)
					return this.height;

				if(IsColumnHeader)
					return height;

				float h = 0;
				foreach(Header header in subHeaders)
					h += header.Height;

				if(h == 0)
					return this.height;

				return h;
			}
			set
			{
				SetHeightNoNotify(value);
				NotifySizeChanged(this);
			}
		}

		/// <summary>
		/// Gets or sets the resize type.
		/// </summary>
		/// <value>The type of the resize.</value>
		public ResizeType ResizeType
		{
			get
			{
				return this.resizeType;
			}
			set
			{
				// Changing the resize type raises no notification. It only affects later
				// redistribution.
				if(this.resizeType == value)
					return;
				this.resizeType = value;
			}
		}

		/// <summary>
		/// Gets or sets the title.
		/// </summary>
		/// <value>The title.</value>
		public string Title
		{
			get
			{
				return title;
			}
			set
			{
				if(this.title == value)
					return;
				this.title = value;
				this.NotifyHeaderChanged(this);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the title is rotated.
		/// </summary>
		/// <value><c>true</c> if it should rotate the title; otherwise, <c>false</c>.</value>
		public bool RotateTitle
		{
			get
			{
				return this.rotateTitle;
			}
			set
			{
				if(this.rotateTitle == value)
					return;
				this.rotateTitle = value;
				this.NotifyHeaderChanged(this);
			}
		}

		/// <summary>
		/// Gets or sets the title format.
		/// </summary>
		/// <value>The title format.</value>
		public StringFormat TitleFormat
		{
			get
			{
				// With no format of its own, the header inherits one from its ancestors. At the
				// root this gives null unless a subclass overrides it.
				if(this.titleFormat == null)
					return this.DefaultTitleFormat;
				return this.titleFormat;
			}
			set
			{
				if(this.titleFormat == value)
					return;
				this.titleFormat = value;
				this.NotifyHeaderChanged(this);
			}
		}

		/// <summary>
		/// Gets or sets the title font.
		/// </summary>
		/// <value>The title font.</value>
		public Font TitleFont
		{
			get
			{
				if(this.titleFont == null)
					return this.DefaultTitleFont;
				return this.titleFont;
			}
			set
			{
				if(this.titleFont == value)
					return;
				this.titleFont = value;
				this.NotifyHeaderChanged(this);
			}
		}

		internal virtual Font DefaultTitleFont
		{
			get
			{
				// Walks up to the root. A parentless base Header yields null.
				return (this.parent != null) ? this.parent.DefaultTitleFont : null;
			}
		}

		internal virtual StringFormat DefaultTitleFormat
		{
			get
			{
				return (this.parent != null) ? this.parent.DefaultTitleFormat : null;
			}
		}

		/// <summary>
		/// Gets or sets the color of the title.
		/// </summary>
		/// <value>The color of the title.</value>
		public Color TitleColor
		{
			get
			{
				return this.titleColor;
			}
			set
			{
				if(this.titleColor == value)
					return;
				this.titleColor = value;
				this.NotifyHeaderChanged(this);
			}
		}

		/// <summary>
		/// Gets or sets the style.
		/// </summary>
		/// <value>The style.</value>
		public Style Style
		{
			get
			{
				return this.style;
			}
			set
			{
				// The style may never be null, because OnStyleChanged must stay attached to a live
				// style.
				if(value == null)
				{
					throw new ArgumentNullException("value", "The style of a cell cannot be null.");
				}
				if(this.style == value)
					return;
				this.style.Changed -= new EventHandler(OnStyleChanged);
				this.style = value;
				this.style.Changed += new EventHandler(OnStyleChanged);
				this.NotifyHeaderChanged(this);
			}
		}

		/// <summary>
		/// Gets a value indicating whether this is a column header.
		/// </summary>
		/// <value><c>true</c> if this instance is a column header; otherwise, <c>false</c>.</value>
		public virtual bool IsColumnHeader
		{
			get
			{
				// Orientation comes only from the root. A parentless base Header is neither a
				// column nor a row header, so its sizes clamp only at 0.
				return (this.parent != null) ? this.parent.IsColumnHeader : false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is a row header.
		/// </summary>
		/// <value><c>true</c> if this instance is a row header; otherwise, <c>false</c>.</value>
		public virtual bool IsRowHeader
		{
			get
			{
				return (this.parent != null) ? this.parent.IsRowHeader : false;
			}
		}

		internal virtual float MinSize
		{
			get
			{
				// A parentless base Header has a minimum size of 0.
				return (this.parent != null) ? this.parent.MinSize : 0;
			}
		}
		#endregion
	}
}
