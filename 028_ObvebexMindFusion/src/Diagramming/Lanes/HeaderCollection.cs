using System.Collections;
using System.IO;
using System.Xml;
using Obvebex.MindFusion.Json;

namespace Obvebex.MindFusion.Diagramming.Lanes
{
	/// <summary>
	/// Represents a collection of sub-headers.
	/// </summary>
	public class HeaderCollection : CollectionBase, IPersists
	{
		private Header parent;

		#region Init
		internal HeaderCollection()
		{
		}

		internal HeaderCollection(Header parent)
		{
			this.parent = parent;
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
		internal int GetClassId()
		{
			return 48;
		}

		/// <summary>
		/// Stores the collection to a binary stream.
		/// </summary>
		/// <param name="writer">The binary stream.</param>
		/// <param name="ctx">The persistence context.</param>
		internal void SaveTo(BinaryWriter writer, PersistContext ctx)
		{
			// The parent is saved with reference id -1, and each sub-header uses its list index as
			// its id. SetReference relies on both.
			ctx.SaveReference(this, parent, -1);
			writer.Write(this.InnerList.Count);
			for(int i = 0; i < this.InnerList.Count; ++i)
				ctx.SaveReference(this, this.InnerList[i] as Header, i);
		}

		internal void SaveToXml(XmlElement element, XmlPersistContext context)
		{
			foreach(Header header in this.InnerList)
			{
				context.SaveHeaderToXml(header, element, "Header");
			}
		}

		/// <summary>
		/// Loads the references from a binary stream.
		/// </summary>
		/// <param name="reader">The binary stream.</param>
		/// <param name="ctx">The persistence context.</param>
		internal void LoadFrom(BinaryReader reader, PersistContext ctx)
		{
			ctx.LoadReference(this);
			int count = reader.ReadInt32();
			// Null placeholders fill the list so that SetReference can assign each loaded header
			// at its saved index.
			this.InnerList.Capacity = count;
			for(int i = 0; i < count; ++i)
			{
				this.InnerList.Add(null);
				ctx.LoadReference(this);
			}
		}

		internal void LoadFromXml(XmlElement element, XmlPersistContext context)
		{
			// Existing entries are dropped without removal notifications or parent resets. Loaded
			// headers get their parent directly, skipping the checks in Add.
			this.InnerList.Clear();
			XmlNodeList nodeList = element.SelectNodes("Header");
			foreach(XmlElement headerElement in nodeList)
			{
				Header header = context.LoadHeaderFromXml(headerElement);
				header.SetParent(this.parent);
				this.InnerList.Add(header);
			}
		}

		internal void SaveToJson(JsonObject obj, JsonPersistContext context)
		{
			ArrayList list = new ArrayList();
			foreach (Header header in this.InnerList)
			{
				JsonObject subHeaderObj = new JsonObject();
				header.SaveToJson(subHeaderObj, context);
				list.Add(subHeaderObj);
			}

			obj.Add("subHeaders", new JsonValue(list));
		}

		internal void LoadFromJson(JsonObject obj, JsonPersistContext context)
		{
			this.InnerList.Clear();
			if(obj.GetValue("subHeaders") != null)
			{
				// Each entry is always built as a plain Header, whatever type was saved.
				ArrayList list = obj["subHeaders"].ToArrayList();
				foreach (JsonObject item in list)
				{
					Header subHeader = new Header();
					subHeader.LoadFromJson(item, context);
					subHeader.SetParent(this.parent);
					this.InnerList.Add(subHeader);
				}
			}
		}

		/// <summary>
		/// Sets a reference to an object to a data member.
		/// </summary>
		/// <param name="refId">The reference id.</param>
		/// <param name="obj">The obj.</param>
		internal void SetReference(int refId, object obj)
		{
			if(refId == -1)
				this.parent = obj as Header;
			else
				this.InnerList[refId] = obj;
		}
		#endregion

		private void OnHeaderAdded(Header header)
		{
			parent.NotifyHeaderAdded(header);
		}

		private void OnHeaderRemoved(Header header)
		{
			parent.NotifyHeaderRemoved(header);
		}

		/// <summary>
		/// Adds a Header to the box.
		/// </summary>
		/// <param name="header">The header.</param>
		/// <returns>the 0-based index of the added header</returns>
		public int Add(Header header)
		{
			// A header may belong to only one parent. It has to be removed from its current
			// collection first.
			if(header.Parent != null)
			{
				throw new System.InvalidOperationException("Cannot add a header to more than one parent header at a time.");
			}

			// Walks up from the owning header to the root. Adding the owner itself or any ancestor
			// would create a cycle, so it is rejected.
			Header test = this.parent;
			while(test != null)
			{
				if(header == test)
				{
					throw new System.InvalidOperationException("Cannot add a header to itself or as a direct or indirect child to any of its children.");
				}
				test = test.Parent;
			}

			header.SetParent(this.parent);
			int idx = this.InnerList.Add(header);
			// The notification is raised after the header is in the list and has its parent, so
			// receivers already see it as a child.
			this.OnHeaderAdded(header);
			return idx;
		}

		/// <summary>
		/// Adds a Header to the box at a specific index.
		/// </summary>
		/// <param name="index">The 0-based index</param>
		/// <param name="header">The header.</param>
		public void Insert(int index, Header header)
		{
			if(header.Parent != null)
			{
				throw new System.InvalidOperationException("Cannot add a header to more than one parent header at a time.");
			}

			Header test = this.parent;
			while(test != null)
			{
				if(header == test)
				{
					throw new System.InvalidOperationException("Cannot add a header to itself or as a direct or indirect child to any of its children.");
				}
				test = test.Parent;
			}

			header.SetParent(this.parent);
			this.InnerList.Insert(index, header);
			this.OnHeaderAdded(header);
		}

		/// <summary>
		/// Removes a Header from the collection. If the header is not contained
		/// in the collection, the method returns without any actions.
		/// </summary>
		/// <param name="header">The header.</param>
		public void Remove(Header header)
		{
			// A header whose parent is not this collection's owner is not a member, so nothing
			// happens.
			if(header.Parent != this.parent)
				return;
			// The notification is raised before the parent is cleared. While the header is still
			// attached, its ancestors can still be reached through it.
			this.OnHeaderRemoved(header);
			header.SetParent(null);
			this.InnerList.Remove(header);
		}

		/// <summary>
		/// Removes a Header from the collection.
		/// </summary>
		/// <param name="index">The 0-based index</param>
		public void RemoveAt(int index)
		{
			Header header = this.InnerList[index] as Header;
			this.OnHeaderRemoved(header);
			header.SetParent(null);
			this.InnerList.RemoveAt(index);
		}

		/// <summary>
		/// Removes all Headers in the collection.
		/// </summary>
		public new void Clear()
		{
			// Headers are removed one by one so that each removal raises a notification and has
			// its parent cleared, which the base Clear would not do.
			while(this.Count > 0)
				this.RemoveAt(0);
		}

		/// <summary>
		/// Gets the 0-based index of the specified Header.
		/// </summary>
		/// <param name="header">The header.</param>
		public int IndexOf(Header header)
		{
			// The parent check answers -1 early for headers owned elsewhere, without scanning the
			// list.
			if(header.Parent != this.parent)
				return -1;
			return this.InnerList.IndexOf(header);
		}

		/// <summary>
		/// Returns whether the collection contains the specified header.
		/// </summary>
		/// <param name="header">The header.</param>
		public bool Contains(Header header)
		{
			if(header.Parent != this.parent)
				return false;
			return this.InnerList.Contains(header);
		}

		/// <summary>
		/// Gets or sets the <see cref="Header"/> at the specified index.
		/// </summary>
		/// <value></value>
		public Header this[int index]
		{
			get
			{
				return this.InnerList[index] as Header;
			}
			set
			{
				// Validation happens before anything changes, so a rejected value leaves the old
				// header in place and still attached.
				if(value.Parent != null)
				{
					throw new System.InvalidOperationException("Cannot add a header to more than one parent header at a time.");
				}

				Header test = this.parent;
				while(test != null)
				{
					if(value == test)
					{
						throw new System.InvalidOperationException("Cannot add a header to itself or as a direct or indirect child to any of its children.");
					}
					test = test.Parent;
				}

				Header header = this.InnerList[index] as Header;
				// The old header is detached, with notification, before the new one is attached at
				// the same index.
				this.OnHeaderRemoved(header);
				header.SetParent(null);
				value.SetParent(this.parent);
				this.InnerList[index] = value;
				this.OnHeaderAdded(value);
			}
		}
	}
}
