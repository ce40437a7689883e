using System;
using System.Reflection;
using System.ComponentModel;
using System.Globalization;
using System.Drawing;
using System.ComponentModel.Design.Serialization;

namespace Obvebex.MindFusion.Drawing
{
	/// <summary>
	/// Base class for all brush types.
	/// </summary>
	[TypeConverterAttribute(typeof(BrushConverter))]
	[EditorAttribute("Obvebex.MindFusion.Drawing.Design.BrushEditor, Obvebex.MindFusion.Common.Design, "
		+ "Version=1.3.5.600, Culture=neutral, PublicKeyToken=null", "System.Drawing.Design.UITypeEditor, System.Windows.Forms")]
	public abstract class Brush : GraphicObject
	{
		/// <summary>
		/// Returns new instance of a GDI+ brush, given a bounding rectangle.
		/// </summary>
		/// <param name="rc">Specifies the bounding rectangle for the new brush.</param>
		public abstract System.Drawing.Brush CreateGdiBrush(RectangleF rc);

		/// <summary>
		/// Serializes a brush object to a text string.
		/// </summary>
		/// <param name="brush">Brush object to serialize.</param>
		/// <returns>A string that can be later deserialized by calling Brush.Deserialize.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static new string Serialize(Brush brush)
		{
			// Delegates to the GraphicObject format; the result is the text that Deserialize and
			// BrushConverter read back.
			return GraphicObject.Serialize(brush);
		}

		/// <summary>
		/// Deserializes a brush object from a string.
		/// </summary>
		/// <param name="image">String representation of a brush object.</param>
		/// <returns>The brush object specified by the string passed as parameter.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static new Brush Deserialize(string image)
		{
			// Text that describes a GraphicObject that is not a Brush gives null here rather than
			// a cast exception.
			return GraphicObject.Deserialize(image) as Brush;
		}

		/// <summary>
		/// Returns new instance of a GDI+ brush, given a bounding rectangle, and visible area.
		/// </summary>
		/// <remarks>
		/// The dx and dy parameters describe the offset along the x and y axes of the bounding rectangle,
		/// rc, of the visible area by which the brush should be aligned. Some brush types benefit from this
		/// argument in that their representation will appear scrolling around along with the object to which
		/// they apply.
		/// </remarks>
		/// <param name="rc">Specifies the bounding rectangle for the new brush.</param>
		/// <param name="dx">Describes the offset along the x axis of the bounding rectangle, rc, of the visible area by which the brush should be aligned.</param>
		/// <param name="dy">Describes the offset along the y axis of the bounding rectangle, rc, of the visible area by which the brush should be aligned.</param>
		public virtual System.Drawing.Brush CreateGdiBrush(RectangleF rc, float dx, float dy)
		{
			// The base ignores dx and dy. Only types that override this align their pattern to the
			// visible area.
			return CreateGdiBrush(rc);
		}
	}

	/// <summary>
	/// Represents a strongly typed collection of brush objects.
	/// </summary>
	[TypeConverterAttribute(typeof(Obvebex.MindFusion.Drawing.Design.BrushCollectionTypeConverter))]
	public class BrushCollection : System.Collections.CollectionBase, ICloneable
	{
		private Brush _defaultBrush;

		/// <summary>
		/// Initializes a new instance of the BrushCollection class.
		/// </summary>
		public BrushCollection()
		{
			_defaultBrush = null;
		}

		/// <summary>
		/// Initializes a new instance of the BrushCollection class from a string value.
		/// </summary>
		/// <param name="representation">The string representation of the BrushCollection.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public BrushCollection(string representation)
			: this()
		{
			// Null or empty text gives an empty collection.
			if (string.IsNullOrEmpty(representation))
			{ InnerList.Clear(); return; }
			// Each comma-separated part becomes exactly one entry, so indexes follow the order of
			// the parts.
			string[] s = representation.Split(new char[] { ',' });
			foreach (string str in s)
			{
				Brush b = Brush.Deserialize(str);
				if (b != null)
				{ InnerList.Add(b); continue; }
				// _defaultBrush is still null here, set by the chained constructor, so a part that
				// fails to deserialize is stored as a null entry.
				if (_defaultBrush != null)
					InnerList.Add(_defaultBrush.Clone() as Brush);
				else
					InnerList.Add(null);
			}
		}

		/// <summary>
		/// Implements the method defined by the ICloneable interface.
		/// </summary>
		/// <returns>An object that represents a clone of this BrushCollection object.</returns>
		public object Clone()
		{
			BrushCollection coll = new BrushCollection();
			// Entries are copied by reference, so both collections share the same brush objects.
			// Only the default brush is cloned below.
			foreach (Brush brush in InnerList)
				coll.InnerList.Add(brush);

			if (_defaultBrush != null)
				coll._defaultBrush = _defaultBrush.Clone() as Brush;
			else
				coll._defaultBrush = null;

			return coll;
		}

		/// <summary>
		/// Adds a brush to the end of the BrushCollection.
		/// </summary>
		/// <param name="brush">The brush to be added to the end of the BrushCollection.</param>
		/// <returns>The position into which the new brush was inserted.</returns>
		public int Add(Brush brush)
		{
			BrushEventArgs e = new BrushEventArgs(brush);
			// The event runs before the brush is stored. Handlers see the list without it, and a
			// handler that throws leaves the list unchanged.
			OnBrushAdded(e);
			return InnerList.Add(brush);
		}

		/// <summary>
		/// Inserts a brush into the BrushCollection at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index where brush should be inserted.</param>
		/// <param name="brush">The brush to insert.</param>
		public void Insert(int index, Brush brush)
		{
			BrushEventArgs e = new BrushEventArgs(brush);
			OnBrushAdded(e);
			// The index is checked only after handlers ran, so an out-of-range index still raises
			// BrushAdded before InnerList.Insert throws.
			InnerList.Insert(index, brush);
		}

		/// <summary>
		/// Removes a specific brush from the BrushCollection.
		/// </summary>
		/// <param name="brush">The brush to remove from the BrushCollection.</param>
		public void Remove(Brush brush)
		{
			BrushEventArgs e = new BrushEventArgs(brush);
			// This is raised before removal, even when the brush is not in the list, since
			// ArrayList.Remove ignores missing items.
			OnBrushRemoved(e);
			InnerList.Remove(brush);
		}

		/// <summary>
		/// Removes the brush at the specified index of the BrushCollection.
		/// </summary>
		/// <param name="index">The zero-based index where brush should be removed.</param>
		public new void RemoveAt(int index)
		{
			// The event is raised only for a valid index; otherwise InnerList.RemoveAt throws
			// ArgumentOutOfRangeException without notifying. This hides CollectionBase.RemoveAt,
			// so calls through a CollectionBase reference raise nothing.
			if (index < InnerList.Count && index >= 0)
			{
				Brush val = InnerList[index] as Brush;
				BrushEventArgs e = new BrushEventArgs(val);
				OnBrushRemoved(e);
			}
			InnerList.RemoveAt(index);
		}

		/// <summary>
		/// Determines whether the BrushCollection contains a specific brush.
		/// </summary>
		/// <param name="brush">The Brush to locate in the BrushCollections.</param>
		public bool Contains(Brush brush)
		{
			return InnerList.Contains(brush);
		}

		/// <summary>
		/// Searches for the brush in the BrushCollection and returns the 0-based index of the first occurrence.
		/// </summary>
		/// <param name="brush">The Brush to locate in the BrushCollection.</param>
		public int IndexOf(Brush brush)
		{
			return InnerList.IndexOf(brush);
		}

		/// <summary>
		/// Gets or sets the Brush at the specified index.
		/// </summary>
		public new Brush this[int index]
		{
			get { return InnerList[index] as Brush; }
			set
			{
				Brush val = (InnerList[index] as Brush);
				// A value that compares equal to the stored brush raises nothing. The event
				// carries the brush being replaced, not the new one, and fires before the slot
				// changes.
				if (val != value)
				{
					BrushEventArgs e = new BrushEventArgs(val);
					OnBrushChanged(e);

					InnerList[index] = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets default Brush object for the current Brush Array.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Brush DefaultBrush
		{
			get { return _defaultBrush; }
			set { _defaultBrush = value; }
		}

		/// <summary>
		/// Occurs after a brush is added to the BrushCollection.
		/// </summary>
		public event BrushAddedEventHandler BrushAdded;
		/// <summary>
		/// Occurs after a brush is deleted from the BrushCollection.
		/// </summary>
		public event BrushRemovedEventHandler BrushRemoved;
		/// <summary>
		/// Occurs after a brush is changed in the BrushCollection.
		/// </summary>
		public event BrushChangedEventHandler BrushChanged;

		/// <summary>
		/// Raises the BrushAdded event.
		/// </summary>
		/// <param name="e">A BrushEventArgs containing information about the event.</param>
		protected virtual void OnBrushAdded(BrushEventArgs e)
		{
			if (BrushAdded != null)
			{
				BrushAdded(this, e);
			}
		}

		/// <summary>
		/// Raises the BrushChanged event.
		/// </summary>
		/// <param name="e">A BrushEventArgs containing information about the event.</param>
		protected virtual void OnBrushChanged(BrushEventArgs e)
		{
			if (BrushChanged != null)
			{
				BrushChanged(this, e);
			}
		}

		/// <summary>
		/// Raises the BrushRemoved event.
		/// </summary>
		/// <param name="e">A BrushEventArgs containing information about the event.</param>
		protected virtual void OnBrushRemoved(BrushEventArgs e)
		{
			if (BrushRemoved != null)
			{
				BrushRemoved(this, e);
			}
		}
	}

	/// <summary>
	/// Provides data for the brush added, brush removed and brush changed events.
	/// </summary>
	public class BrushEventArgs : EventArgs
	{
		private readonly Brush brush;

		/// <summary>
		/// Initializes a new instance of the BrushEventArgs class.
		/// </summary>
		/// <param name="brush">The brush where the event originated</param>
		public BrushEventArgs(Brush brush)
		{
			this.brush = brush;
		}

		/// <summary>
		/// Gets the brush associated with this event.
		/// </summary>
		public Brush Brush { get { return brush; } }
	}

	class BrushConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// InstanceDescriptor lets design-time code generation recreate the brush through a
			// constructor that takes a string.
			if (destinationType == typeof(InstanceDescriptor))
				return true;

			if (destinationType == typeof(string))
				return true;

			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			Brush brush = value as Brush;

			if (destinationType == typeof(string))
				return Brush.Serialize(brush);

			if (destinationType == typeof(InstanceDescriptor) && value != null)
			{
				// This looks up a public constructor taking one string on the concrete brush type;
				// the text from Store() is passed to it.
				ConstructorInfo ci = brush.GetType().GetConstructor(
					new Type[] { typeof(string) });

				if (ci != null)
				{
					return new InstanceDescriptor(ci, new object[] { brush.Store() });
				}
			}

			// Without such a constructor this falls to the base, which handles only string and
			// throws NotSupportedException for InstanceDescriptor.
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
				return true;

			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
				return GraphicObject.Deserialize(value as string);

			return base.ConvertFrom(context, culture, value);
		}
	}
}
