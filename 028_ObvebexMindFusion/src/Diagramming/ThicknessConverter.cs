using System;
using System.Globalization;
using System.ComponentModel;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Provides conversion methods to and from Table and Cell margins.
	/// </summary>
	public class ThicknessConverter : System.ComponentModel.TypeConverter
	{
		/// <summary>
		/// Returns whether this converter can convert an object of the given type to a Thickness.
		/// </summary>
		///<param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="sourceType">The type you want to convert from.</param>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
				return true;
			return base.CanConvertFrom(context, sourceType);
		}

		/// <summary>
		/// Converts the given value object to a Thickness, using the specified context and culture information.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="culture">The culture path to which to convert.</param>
		/// <param name="value">The value to convert.</param>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text != null)
			{
				float width = 0f;
				// The whole text is first tried as one number, giving equal sides: "5" gives 5 on
				// all four. Parsing always uses the invariant culture, so "1,5" is read as the
				// two-value form.
				if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out width))
					return new Thickness(width);

				// Empty entries are dropped, so "4,,2" counts as two values. Spaces around each
				// part are accepted.
				string[] values = text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				if (values.Length == 2)
				{
					float xi = 0f;
					float yi = 0f;
					if (float.TryParse(values[0], NumberStyles.Float, CultureInfo.InvariantCulture, out xi) &&
						float.TryParse(values[1], NumberStyles.Float, CultureInfo.InvariantCulture, out yi))
					{
						// The first value sets left and right, the second top and bottom: "2,6"
						// gives 2, 6, 2, 6.
						return new Thickness(xi, yi, xi, yi);
					}
				}
				else if (values.Length == 4)
				{
					float li = 0f;
					float ti = 0f;
					float ri = 0f;
					float bi = 0f;
					if (float.TryParse(values[0], NumberStyles.Float, CultureInfo.InvariantCulture, out li) &&
						float.TryParse(values[1], NumberStyles.Float, CultureInfo.InvariantCulture, out ti) &&
						float.TryParse(values[2], NumberStyles.Float, CultureInfo.InvariantCulture, out ri) &&
						float.TryParse(values[3], NumberStyles.Float, CultureInfo.InvariantCulture, out bi))
					{
						return new Thickness(li, ti, ri, bi);
					}
				}
			}
			// Three values, more than four, or any part that fails to parse reaches the base
			// converter, which throws.
			return base.ConvertFrom(context, culture, value);
		}

		/// <summary>
		/// Returns whether this converter can convert a Thickness to the given type.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="destinationType">The type you want to convert to.</param>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(string))
				return true;

			return base.CanConvertTo(context, destinationType);
		}

		/// <summary>
		/// Converts the given value object to the specified type, using the specified context and culture information.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="culture">The culture path to which to convert.</param>
		/// <param name="value">The value to convert.</param>
		/// <param name="destinationType">The type you want to convert to.</param>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// The cast runs before the destination type is checked, so value must be a Thickness
			// for any destination.
			Thickness thickness = (Thickness)value;

			if (destinationType == typeof(string))
			{
				// Equal sides give one number; otherwise all four are written, so (2,6,2,6)
				// becomes "2, 6, 2, 6", which ConvertFrom reads back.
				if (InternalUtils.AreClose(thickness.Left, thickness.Top) &&
					InternalUtils.AreClose(thickness.Top, thickness.Right) &&
					InternalUtils.AreClose(thickness.Right, thickness.Bottom))
				{
					return string.Format(CultureInfo.InvariantCulture, "{0}", thickness.Left);
				}
				else
					return string.Format(CultureInfo.InvariantCulture, "{0}, {1}, {2}, {3}", thickness.Left, thickness.Top, thickness.Right, thickness.Bottom);
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
