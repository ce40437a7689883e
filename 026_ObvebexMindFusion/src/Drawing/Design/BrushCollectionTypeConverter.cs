using System;
using System.Globalization;
using System.ComponentModel;
using System.Reflection;
using System.ComponentModel.Design.Serialization;

namespace Obvebex.MindFusion.Drawing.Design
{
	/// <summary>
	/// Converts a BrushCollection between string and other value types.
	/// </summary>
	public partial class BrushCollectionTypeConverter : TypeConverter
	{
		/// <summary>
		/// Returns whether conversion is possible from the type specified as sourceType to the type
		/// specified as destinationType.
		/// </summary>
		/// <param name="context">Allows getting additional information about the context this object is used in.</param>
		/// <param name="sourceType">Source type of conversion.</param>
		/// <returns>True, if conversion is possible, false otherwise.</returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
				return true;
			return base.CanConvertFrom(context, sourceType);
		}

		/// <summary>
		/// Returns whether conversion is possible from the type specified as sourceType to the type
		/// specified as destinationType.
		/// </summary>
		/// <param name="context">Allows getting additional information about the context this object is used in.</param>
		/// <param name="destinationType">Destination type of conversion.</param>
		/// <returns>True, if conversion is possible, false otherwise.</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// InstanceDescriptor lets design-time code recreate the collection through its string
			// constructor.
			if (destinationType == typeof(InstanceDescriptor))
				return true;
			if (destinationType == typeof(string))
				return true;
			return base.CanConvertTo(context, destinationType);
		}

		/// <summary>
		/// Converts a value of type string to a value of type BrushCollection.
		/// </summary>
		/// <param name="context">Allows getting additional information about the context this object is used in.</param>
		/// <param name="culture">Represents information about the culture of the used language.</param>
		/// <param name="value">Value to convert.</param>
		/// <returns>A BrushCollectionconstructed using the given string.</returns>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Each comma-separated part becomes one entry, and parts that fail to deserialize are
			// kept as null.
			if (value is string)
				return new BrushCollection(value as string);
			return base.ConvertFrom(context, culture, value);
		}

		/// <summary>
		/// Converts a value of type BrushCollection to a value of type destinationType.
		/// </summary>
		/// <param name="context">Allows getting additional information about the context this object is used in.</param>
		/// <param name="culture">Represents information about the culture of the used language.</param>
		/// <param name="value">Value to convert.</param>
		/// <param name="destinationType">Type to convert to.</param>
		/// <returns>Value of type destinationType converted from BrushCollection.</returns>
		/// <remarks>
		/// An InstanceDescriptor is returned in case destinationType is type of
		/// InstanceDescriptor. the InstanceDescriptor describes a constructor of
		/// BrushCollection taking a string as a parameter. This string contains all the
		/// data from the object and it can be used to recreate the object.
		/// </remarks>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			BrushCollection coll = value as BrushCollection;

			// The brushes are written in their text form joined by commas, as the string
			// constructor reads them; null becomes the empty string.
			string[] reps = new string[coll != null ? coll.Count : 0];
			for (int i = 0; i < reps.Length; ++i)
				reps[i] = Brush.Serialize(coll[i]);

			if (destinationType == typeof(string))
				return string.Join(",", reps);

			// A null value skips this and falls to the base, which throws NotSupportedException.
			if (destinationType == typeof(InstanceDescriptor) && value != null)
			{
				ConstructorInfo ci = coll.GetType().GetConstructor(
					new Type[] { typeof(string) });

				if (ci != null)
				{
					// The argument is the text form of the brushes, so code built from this
					// descriptor recreates its contents.
					return new InstanceDescriptor(ci, new object[] { string.Join(",", reps) });
				}
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
