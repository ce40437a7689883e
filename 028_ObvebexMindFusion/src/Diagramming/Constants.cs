using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// This class provides a number of helper static methods that return constant values depending on
	/// the current measurement unit used by the diagram.
	/// </summary>
	public static class Constants
	{
		/// <summary>
		/// Floating-point values that are less than this value are considered equal to zero.
		/// </summary>
		public const float E = 0.01f;

		/// <summary>
		/// Identity matrix.
		/// </summary>
		public static Matrix IdentityMatrix = new Matrix();

		/// <summary>
		/// The step used when fitting text to contents.
		/// </summary>
		/// <param name="currUnit">The unit to measure with.</param>
		/// <returns>Equivalent measure value depending on <paramref name="currUnit"/>.</returns>
		public static float GetFitTextStep(MeasureUnit currUnit)
		{
			// For units without a GraphicsUnit value, 0.4 mm is converted through MeasureUnit; the
			// fixed cases below give the same 0.4 mm in each system unit.
			if (!currUnit.SystemUnit.HasValue)
			{
				return (float)MeasureUnit.Millimeter.Convert(0.4000000059604645f, currUnit, null);
			}
			else
			{
				switch (currUnit.SystemUnit)
				{
					case (GraphicsUnit.Millimeter):
						return 0.4f;
					case (GraphicsUnit.Inch):
						// 0.4 mm is about 1/15 inch, which gives 0.0667.
						return 0.06666667f;
					case (GraphicsUnit.Point):
						return 4.8f;
					case (GraphicsUnit.Pixel):
						// Counts 0.4 mm as 2 pixels, which is not the same ratio as GetPixel,
						// where 1 pixel is 0.2646 mm.
						return 2f;
					case (GraphicsUnit.Document):
						return 20f;
					case (GraphicsUnit.Display):
						return 6.6666665f;
					default:
						return 0.4f;
				}
			}
		}

		/// <summary>
		/// The rectangular area by which a container's bounds are increased, when point containment is tested.
		/// </summary>
		/// <param name="currUnit">The unit to measure with.</param>
		/// <returns>Equivalent measure value depending on <paramref name="currUnit"/>.</returns>
		public static float GetInflation(MeasureUnit currUnit)
		{
			if (!currUnit.SystemUnit.HasValue)
			{
				// The fallback path gives exactly 2 mm; the fixed cases below are rounded values,
				// for example 1/6 inch, which is about 4.2 mm.
				return (float)MeasureUnit.Millimeter.Convert(2.0, currUnit, null);
			}
			else
			{
				switch (currUnit.SystemUnit)
				{
					case (GraphicsUnit.Millimeter):
						return 2f;
					case (GraphicsUnit.Inch):
						return 0.16666667f;
					case (GraphicsUnit.Point):
						return 12f;
					case (GraphicsUnit.Pixel):
						return 8f;
					case (GraphicsUnit.Document):
						return 50f;
					case (GraphicsUnit.Display):
						return 16.666666f;
					default:
						return 2f;
				}
			}
		}

		/// <summary>
		/// Returns the offset of a table header.
		/// </summary>
		/// <param name="unit">Unit of measurement.</param>
		/// <returns>Equivalent measure value depending on <paramref name="unit"/>.</returns>
		public static float GetTableHeaderOffset(MeasureUnit unit)
		{
			// With millimeters as the unit, 3.2 * 1 gives 3.2 mm; with pixels, 3.2 * 3 gives 9.6.
			return 3.2f * GetMillimeter(unit);
		}

		/// <summary>
		/// The step for transversal links routing grid.
		/// </summary>
		/// <param name="currUnit">The unit to measure with.</param>
		/// <returns>Equivalent measure value depending on <paramref name="currUnit"/>.</returns>
		public static float GetRouteGridSize(MeasureUnit currUnit)
		{
			if (!currUnit.SystemUnit.HasValue)
			{
				return (float)MeasureUnit.Millimeter.Convert(4.0, currUnit, null);
			}
			else
			{
				switch (currUnit.SystemUnit)
				{
					case (GraphicsUnit.Millimeter):
						return 4f;
					case (GraphicsUnit.Inch):
						return 0.5f;
					case (GraphicsUnit.Point):
						return 12f;
					case (GraphicsUnit.Pixel):
						return 16f;
					case (GraphicsUnit.Document):
						return 75f;
					case (GraphicsUnit.Display):
						return 20f;
					default:
						// The default gives 2, while the millimeter case gives 4, so an unlisted
						// system unit gets a smaller grid.
						return 2f;
				}
			}
		}

		/// <summary>
		/// The width of the table row editing mode scroller.
		/// </summary>
		/// <param name="currUnit">The unit to measure with.</param>
		/// <returns>Equivalent measure value depending on <paramref name="currUnit"/>.</returns>
		public static float GetScrollerWdt(MeasureUnit currUnit)
		{
			// 15 device units; in millimeters 15 * 0.26458 is about 3.97.
			return 15f * GetPixel(currUnit);
		}

		/// <summary>
		/// The size of a vertical table row editing mode scroller's buttons.
		/// </summary>
		/// <param name="currUnit">The unit to measure with.</param>
		/// <returns>Equivalent measure value depending on <paramref name="currUnit"/>.</returns>
		public static SizeF GetVScrollButtonSize(MeasureUnit currUnit)
		{
			float pixel = GetPixel(currUnit);
			return new SizeF(
				15f * pixel,
				18f * pixel);
		}

		/// <summary>
		/// The size of a horizontal table row editing mode scroller's buttons.
		/// </summary>
		/// <param name="currUnit">The unit to measure with.</param>
		/// <returns>Equivalent measure value depending on <paramref name="currUnit"/>.</returns>
		public static SizeF GetHScrollButtonSize(MeasureUnit currUnit)
		{
			float pixel = GetPixel(currUnit);
			return new SizeF(
				18f * pixel,
				15f * pixel);
		}

		/// <summary>
		/// The minimal item size.
		/// </summary>
		/// <param name="currUnit">The unit to measure with.</param>
		/// <returns>Equivalent measure value depending on <paramref name="currUnit"/>.</returns>
		public static float GetMinItemSize(MeasureUnit currUnit)
		{
			if (!currUnit.SystemUnit.HasValue)
			{
				// The minimum is 2 mm when converted; GetMarkSize returns this same value, so
				// changing it also resizes selection marks.
				return (float)MeasureUnit.Millimeter.Convert(2.0, currUnit, null);
			}
			else
			{
				switch (currUnit.SystemUnit)
				{
					case (GraphicsUnit.Millimeter):
						return 2f;
					case (GraphicsUnit.Inch):
						return 0.16666667f;
					case (GraphicsUnit.Point):
						return 12f;
					case (GraphicsUnit.Pixel):
						return 6f;
					case (GraphicsUnit.Document):
						return 50f;
					case (GraphicsUnit.Display):
						return 16.666666f;
					default:
						return 2f;
				}
			}
		}

		/// <summary>
		/// The arc of the rounded corners of a round rect node.
		/// </summary>
		/// <param name="currUnit">The unit to measure with.</param>
		/// <param name="factor">Specifies size of the rounded corners.</param>
		/// <returns>Equivalent measure value depending on <paramref name="currUnit"/>.</returns>
		public static float GetRoundRectArc(MeasureUnit currUnit, float factor)
		{
			// A factor of 1 in millimeters gives a 3 mm arc; in points it gives 3 * 2.8346, about
			// 8.5.
			return factor * 3f * GetMillimeter(currUnit);
		}

		/// <summary>
		/// One millimeter.
		/// </summary>
		/// <param name="currUnit">The unit to measure with.</param>
		/// <returns>Equivalent measure value depending on <paramref name="currUnit"/>.</returns>
		public static float GetMillimeter(MeasureUnit currUnit)
		{
			if (!currUnit.SystemUnit.HasValue)
			{
				return (float)MeasureUnit.Millimeter.Convert(1.0, currUnit, null);
			}
			else
			{
				switch (currUnit.SystemUnit)
				{
					case (GraphicsUnit.Millimeter):
						return 1f;
					case (GraphicsUnit.Inch):
						// 1 / 25.4 inch per millimeter. Pixel and Display use rounded ratios of 3
						// and 3.937 rather than a DPI-based conversion.
						return 0.03937008f;
					case (GraphicsUnit.Point):
						return 2.8346457f;
					case (GraphicsUnit.Pixel):
						return 3f;
					case (GraphicsUnit.Document):
						// 300 document units per inch divided by 25.4 gives 11.811.
						return 11.811024f;
					case (GraphicsUnit.Display):
						return 3.937008f;
					default:
						return 1f;
				}
			}
		}

		/// <summary>
		/// The size of the shape drawn in the collapsed container's rectangle.
		/// </summary>
		/// <param name="currUnit">The unit to measure with.</param>
		/// <returns>Equivalent measure value depending on <paramref name="currUnit"/>.</returns>
		public static float GetExpandIconSize(MeasureUnit currUnit)
		{
			return 2.2f * GetMillimeter(currUnit);
		}

		/// <summary>
		/// The minimal size of an arrowhead.
		/// </summary>
		/// <param name="currUnit">The unit to measure with.</param>
		/// <returns>Equivalent measure value depending on <paramref name="currUnit"/>.</returns>
		public static float GetMinArrowheadSize(MeasureUnit currUnit)
		{
			if (!currUnit.SystemUnit.HasValue)
			{
				return (float)MeasureUnit.Millimeter.Convert(1.0, currUnit, null);
			}
			else
			{
				switch (currUnit.SystemUnit)
				{
					case (GraphicsUnit.Millimeter):
						return 1f;
					case (GraphicsUnit.Inch):
						return 0.04f;
					case (GraphicsUnit.Point):
						return 2.88f;
					case (GraphicsUnit.Pixel):
						return 4f;
					case (GraphicsUnit.Document):
						return 12f;
					case (GraphicsUnit.Display):
						return 4f;
					default:
						// Unlike the other methods, the default case converts from 1 mm and does
						// not return a fixed number.
						return (float)MeasureUnit.Millimeter.Convert(1.0, currUnit, null);
				}
			}
		}

		/// <summary>
		/// The padding around the expanded container's area.
		/// </summary>
		/// <param name="currUnit">The unit to measure with.</param>
		/// <returns>Equivalent measure value depending on <paramref name="currUnit"/>.</returns>
		public static float GetContainerFolderPadding(MeasureUnit currUnit)
		{
			if (!currUnit.SystemUnit.HasValue)
			{
				return (float)MeasureUnit.Millimeter.Convert(1.0, currUnit, null);
			}
			else
			{
				switch (currUnit.SystemUnit)
				{
					case (GraphicsUnit.Millimeter):
						return 1f;
					case (GraphicsUnit.Inch):
						return 0.083333336f;
					case (GraphicsUnit.Point):
						return 6f;
					case (GraphicsUnit.Pixel):
						return 4f;
					case (GraphicsUnit.Document):
						return 25f;
					case (GraphicsUnit.Display):
						return 8.333333f;
					default:
						return 1f;
				}
			}
		}

		/// <summary>
		/// The distance between the diagram's view area and the logical area, such that the diagram is scrolled.
		/// </summary>
		/// <param name="currUnit">The unit to measure with.</param>
		/// <returns>Equivalent measure value depending on <paramref name="currUnit"/>.</returns>
		public static float GetAutoScroll(MeasureUnit currUnit)
		{
			if (!currUnit.SystemUnit.HasValue)
			{
				return (float)MeasureUnit.Millimeter.Convert(4.0, currUnit, null);
			}
			else
			{
				switch (currUnit.SystemUnit)
				{
					case (GraphicsUnit.Millimeter):
						return 4f;
					case (GraphicsUnit.Inch):
						return 0.2f;
					case (GraphicsUnit.Point):
						return 14.4f;
					case (GraphicsUnit.Pixel):
						return 12f;
					case (GraphicsUnit.Document):
						return 60f;
					case (GraphicsUnit.Display):
						return 20f;
					default:
						return 4f;
				}
			}
		}

		/// <summary>
		/// Half an inch plus the minimal arrowhead size.
		/// </summary>
		/// <param name="currUnit">The unit to measure with.</param>
		/// <returns>Equivalent measure value depending on <paramref name="currUnit"/>.</returns>
		public static float GetReflWth2(MeasureUnit currUnit)
		{
			// With millimeters as the unit, 12 + 1 gives 13.
			return GetHalfInch(currUnit) + GetMinArrowheadSize(currUnit);
		}

		/// <summary>
		/// Half an inch plus three times the minimal arrowhead size.
		/// </summary>
		/// <param name="currUnit">The unit to measure with.</param>
		/// <returns>Equivalent measure value depending on <paramref name="currUnit"/>.</returns>
		public static float GetReflHth(MeasureUnit currUnit)
		{
			// With millimeters as the unit, 12 + 3 * 1 gives 15.
			return GetHalfInch(currUnit) + GetMinArrowheadSize(currUnit) * 3f;
		}

		/// <summary>
		/// Approximately one inch.
		/// </summary>
		/// <param name="currUnit">The unit to measure with.</param>
		/// <returns>Equivalent measure value depending on <paramref name="currUnit"/>.</returns>
		public static float GetInch(MeasureUnit currUnit)
		{
			// Twice the half inch; in millimeters this gives 24, not 25.4, which is why it is
			// approximate.
			return GetHalfInch(currUnit) * 2f;
		}

		/// <summary>
		/// Approximately half an inch.
		/// </summary>
		/// <param name="currUnit">The unit to measure with.</param>
		/// <returns>Equivalent measure value depending on <paramref name="currUnit"/>.</returns>
		public static float GetHalfInch(MeasureUnit currUnit)
		{
			if (!currUnit.SystemUnit.HasValue)
			{
				// The converted path treats half an inch as 12 mm, so GetInch gives 24 mm.
				return (float)MeasureUnit.Millimeter.Convert(12.0, currUnit, null);
			}
			else
			{
				switch (currUnit.SystemUnit)
				{
					case (GraphicsUnit.Millimeter):
						return 12f;
					case (GraphicsUnit.Inch):
						return 0.5f;
					case (GraphicsUnit.Point):
						return 36f;
					case (GraphicsUnit.Pixel):
						return 40f;
					case (GraphicsUnit.Document):
						return 150f;
					case (GraphicsUnit.Display):
						return 50f;
					default:
						// The default gives 4, not the 12 used on the millimeter path.
						return 4f;
				}
			}
		}

		/// <summary>
		/// The tolerance used when hit testing lines.
		/// </summary>
		/// <param name="currUnit">The unit to measure with.</param>
		/// <returns>Equivalent measure value depending on <paramref name="currUnit"/>.</returns>
		public static float GetLineHitTest(MeasureUnit currUnit)
		{
			// In pixels this gives 5 * 3 = 15.
			return 5f * GetMillimeter(currUnit);
		}

		/// <summary>
		/// The tolerance used when hit testing selection points.
		/// </summary>
		/// <param name="currUnit">The unit to measure with.</param>
		/// <returns>Equivalent measure value depending on <paramref name="currUnit"/>.</returns>
		public static float GetSelPtTest(MeasureUnit currUnit)
		{
			if (!currUnit.SystemUnit.HasValue)
			{
				return (float)MeasureUnit.Millimeter.Convert(0.20000000298023224, currUnit, null);
			}
			else
			{
				switch (currUnit.SystemUnit)
				{
					case (GraphicsUnit.Millimeter):
						return 0.2f;
					case (GraphicsUnit.Inch):
						return 0.033333335f;
					case (GraphicsUnit.Point):
						return 2.4f;
					case (GraphicsUnit.Pixel):
						return 1f;
					case (GraphicsUnit.Document):
						return 10f;
					case (GraphicsUnit.Display):
						return 3.3333333f;
					default:
						return 1f;
				}
			}
		}

		/// <summary>
		/// A device unit.
		/// </summary>
		/// <param name="currUnit">The unit to measure with.</param>
		/// <returns>Equivalent measure value depending on <paramref name="currUnit"/>.</returns>
		public static float GetPixel(MeasureUnit currUnit)
		{
			if (!currUnit.SystemUnit.HasValue)
			{
				// One pixel at 96 DPI is 25.4 / 96, about 0.26458 mm; the fixed cases below follow
				// from that same ratio.
				return (float)MeasureUnit.Millimeter.Convert(0.2645833194255829f, currUnit, null);
			}
			else
			{
				switch (currUnit.SystemUnit)
				{
					case (GraphicsUnit.Millimeter):
						return 0.26458332f;
					case (GraphicsUnit.Inch):
						return 0.010416667f;
					case (GraphicsUnit.Point):
						// One pixel at 96 DPI is 72 / 96 = 0.75 points.
						return 0.75f;
					case (GraphicsUnit.Pixel):
						return 1f;
					case (GraphicsUnit.Document):
						// One pixel at 96 DPI is 300 / 96 = 3.125 document units.
						return 3.125f;
					case (GraphicsUnit.Display):
						// One pixel at 96 DPI is 100 / 96, about 1.0417 display units.
						return 1.0416666f;
					default:
						return 1f;
				}
			}
		}

		/// <summary>
		/// The size of a selection mark.
		/// </summary>
		/// <param name="currUnit">Unit to measure the mark in.</param>
		/// <returns>Equivalent measure value depending on <paramref name="currUnit"/>.</returns>
		public static float GetMarkSize(MeasureUnit currUnit)
		{
			return GetMinItemSize(currUnit);
		}

		/// <summary>
		/// Identifies a node with no anchor pattern.
		/// </summary>
		public static int NoAnchorPattern = -12345;
	}
}
