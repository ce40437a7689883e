/*
 * Geometry operator that draws a polyline from a formula of the form polyline(xType, yType, x1,
 * y1, ...), parsing and scaling its points once, caching them, and handing them to the visitor
 * with X and Y until Invalidate clears the cache.
 */
using System;
using System.Globalization;
using System.IO;

namespace Obvebex.MindFusion.Vsx
{
	class PolylineToOperator : GeometryOperator
	{
		/// <summary>
		/// Cached point values, null until the first parse of the formula or after Invalidate.
		/// </summary>
		private double[] coordinates = null;

		internal PolylineToOperator(IFormulaEvaluator evaluator) : base(evaluator) { }

		internal override GeometryStorage Clone(IFormulaEvaluator evaluator)
		{
			var clone = new PolylineToOperator(evaluator);
			clone.CopyFrom(this);
			return clone;
		}

		internal override string GetGeometryType()
		{
			return "PolylineTo";
		}

		internal override void SaveType(BinaryWriter writer)
		{
			writer.Write((byte)0x06);
		}
		
		internal override void Accept(GeometryVisitor geometryVisitor)
		{
			if (this.coordinates == null)
			{
				object raw = this.ARaw;

				string expression = string.Empty;

				if (raw is Formula)
					expression = ((Formula)raw).Expression;

				if (string.IsNullOrEmpty(expression))
					return;

				if (!expression.StartsWith("polyline(", StringComparison.InvariantCultureIgnoreCase))
					return;

				// Strips the nine-character prefix and the final character, then splits on commas;
				// for example polyline(0,1,0.5,0.2,1,1) yields six entries, the first two being
				// the axis types and the rest the points 0.5, 0.2, 1, 1.
				string[] arr = expression.Substring(9, expression.Length - 10).Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);

				var invariantCulture = CultureInfo.InvariantCulture;

				this.coordinates = new double[arr.Length - 2];

				for (int i = 0; i < arr.Length - 2; ++i)
				{
					double val;
					if (!double.TryParse(arr[i + 2], NumberStyles.Any, invariantCulture, out val))
						return;

					this.coordinates[i] = val;
				}

				if (this.coordinates.Length <= 2)
					goto visit;

				int xType, yType;
				if (!int.TryParse(arr[0], NumberStyles.Any, invariantCulture, out xType) ||
					!int.TryParse(arr[1], NumberStyles.Any, invariantCulture, out yType))
					goto visit;

				// A type of 0 scales that axis by the evaluated Width or Height, while a type of 1
				// keeps factor 1; with Width 2 the example becomes 1, 0.2, 2, 1, as even indexes
				// are X values and odd ones Y values.
				if (xType == 0 || yType == 0)
				{
					double pinX = Convert.ToDouble(this.Evaluator.Context.EvaluateIdentifier("Width"), CultureInfo.InvariantCulture);
					double pinY = Convert.ToDouble(this.Evaluator.Context.EvaluateIdentifier("Height"), CultureInfo.InvariantCulture);

					if (xType == 1)
						pinX = 1d;
					if (yType == 1)
						pinY = 1d;

					for (int i = 0; i < this.coordinates.Length; ++i)
					{
						if (i % 2 == 0)
							this.coordinates[i] *= pinX;
						else
							this.coordinates[i] *= pinY;
					}
				}

			}

			visit:
			geometryVisitor.PolylineTo(X, Y, this.coordinates);
		}
		
		internal override void Invalidate()
		{
			base.Invalidate();
			this.coordinates = null;
		}
	}
}
