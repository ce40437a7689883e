namespace Obvebex.MindFusion.Diagramming
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Globalization;
	using System.Reflection;
	using System.Text.RegularExpressions;

	/// <summary>
	/// Implements a type converter for shape objects.
	/// </summary>
	public class ShapeConverter : TypeConverter
	{
		/// <summary>
		/// The text is split at every operator letter. Commands other than C, M, L, A and Z are not
		/// split out and end up inside the neighbouring segment's data.
		/// </summary>
		static readonly Regex OpRegex = new Regex("C|M|L|A|Z", RegexOptions.Compiled);
		/// <summary>
		/// Numbers are unsigned decimals with an optional fraction and no exponent, so a negative
		/// coordinate is read without its minus sign.
		/// </summary>
		static readonly Regex PointRegex = new Regex(@"(\s)*(\b[0-9]+(\.[0-9]+\b)?|\.[0-9]+\b)(\s)*\,(\s)*(\b[0-9]+(\.[0-9]+\b)?|\.[0-9]+\b)(\s)*");
		/// <summary>
		/// An arc argument is either an x,y pair or a single number. The pair alternative is tried
		/// first so that "rx,ry" is not matched as two separate numbers.
		/// </summary>
		static readonly Regex ArcRegex = new Regex(@"(\s)*((\b[0-9]+(\.[0-9]+\b)?|\.[0-9]+\b)(\s)*\,(\s)*(\b[0-9]+(\.[0-9]+\b)?|\.[0-9]+\b))|((\b[0-9]+(\.[0-9]+\b)?|\.[0-9]+\b))(\s)*");
        
		/// <summary>
		/// Returns whether this converter can convert an object of the given type to the type of this converter.
		/// </summary>
		/// <seealso cref="TypeConverter"/>
		/// <seealso cref="ConvertFrom(ITypeDescriptorContext,CultureInfo,object)"/>
		/// <seealso cref="CanConvertTo(ITypeDescriptorContext,Type)"/>
		/// <param name="context">The context.</param>
		/// <param name="sourceType">Type of the source.</param>
		/// <returns>
		/// true if this converter can perform the conversion; otherwise, false.
		/// </returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string)) 
				return true;
			return base.CanConvertFrom(context, sourceType);
		}

		/// <summary>
		/// Returns whether this converter can convert the object to the specified destination type.
		/// </summary>
		/// <seealso cref="TypeConverter"/>
		/// <seealso cref="CanConvertFrom(ITypeDescriptorContext,Type)"/>
		/// <seealso cref="ConvertTo(ITypeDescriptorContext,CultureInfo,object,Type)"/>
		/// <param name="context">The context.</param>
		/// <param name="destinationType">Type of the destination.</param>
		/// <returns>
		/// true if this converter can perform the conversion; otherwise, false.
		/// </returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(string))
				return true;
			if (destinationType == typeof(InstanceDescriptor))
				return true;
			return base.CanConvertTo(context, destinationType);
		}

		/// <summary>
		/// Converts given value to the type of this converter. 
		/// </summary>
		/// <seealso cref="TypeConverter"/>
		/// <seealso cref="ConvertTo(ITypeDescriptorContext,CultureInfo,object,Type)"/>
		/// <seealso cref="CanConvertFrom(ITypeDescriptorContext,Type)"/>
		/// <param name="context">The context.</param>
		/// <param name="culture">The culture.</param>
		/// <param name="value">The value.</param>
		/// <returns>
		/// The converted value.
		/// </returns>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string idValue = value as string;
			
			if (idValue == null)
                return base.ConvertFrom (context, culture, value);

			// Text that matches a registered shape id returns that shape. Only other text is
			// treated as path data.
			Shape shape = Shape.FromId(idValue);
			if (shape != null)
				return shape;

			// An empty string yields null. Text with no operators yields an empty shape rather
			// than null.
			ElementTemplate[] elements = ParsePathData(idValue);

			if (elements == null)
                return null;

            return new Shape(elements, FillMode.Winding);
        }

        /// <summary>
		/// Converts the given value object to the specified type, using the arguments.
		/// </summary>
		/// <seealso cref="TypeConverter"/>
		/// <seealso cref="ConvertFrom(ITypeDescriptorContext,CultureInfo,object)"/>
		/// <seealso cref="CanConvertTo(ITypeDescriptorContext,Type)"/>
		/// <seealso cref="CreateInstance(ITypeDescriptorContext,IDictionary)"/>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="culture">A CultureInfo. If null is passed, the current culture is assumed.</param>
		/// <param name="value">The Object to convert.</param>
		/// <param name="destinationType">The Type to convert the value parameter to.</param>
		/// <returns>An Object that represents the converted value.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			Shape shape = value as Shape;
			if ((destinationType == typeof(string)) && (shape != null))
				return shape.Id;
            
			else if (destinationType == typeof(InstanceDescriptor) && shape != null)
			{
				// The designer serializes a shape as a call to Shape.FromId with its id, so it can
				// only round-trip shapes that FromId can resolve.
				MethodInfo mi = typeof(Shape).GetMethod("FromId");
				string[] args = new string[] { shape.Id };

				return new InstanceDescriptor(mi, args, true);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <summary>
		/// Returnes whether this object supports a standard set of values that can be picked from a list.
		/// </summary>
		/// <seealso cref="TypeConverter"/>
		/// <seealso cref="GetStandardValues(ITypeDescriptorContext)"/>
		/// <seealso cref="GetStandardValuesExclusive(ITypeDescriptorContext)"/>
		/// <seealso cref="IsValid(ITypeDescriptorContext,object)"/>
		/// <param name="context">The context.</param>
		/// <returns>
		///   <b>true</b> if this object supports a standard set of values that can be picked; otherwise, false.
		/// </returns>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Returns a collection of standard values for the data type this validator is designed for. 
		/// </summary>
		/// <seealso cref="TypeConverter"/>
		/// <seealso cref="GetStandardValuesSupported(ITypeDescriptorContext)"/>
		/// <param name="context">The context.</param>
		/// <returns>
		/// A TypeConverter.StandardValuesCollection containing a standard set of valid values.
		/// </returns>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			ArrayList coll = new ArrayList();
			// The null entry lets the standard values list offer "no shape". Because the list is
			// exclusive, custom path text cannot be picked from it.
			coll.Add(null);
			coll.AddRange(Shape.Shapes);
			
			return new StandardValuesCollection(coll);
		}

		/// <summary>
		/// Returns whether the collection of standard values returned from GetStandardValues()
		/// is an exclusive list.
		/// </summary>
		/// <seealso cref="TypeConverter"/>
		/// <seealso cref="GetStandardValues(ITypeDescriptorContext)"/>
		/// <seealso cref="GetStandardValuesSupported(ITypeDescriptorContext)"/>
		/// <seealso cref="IsValid(ITypeDescriptorContext,object)"/>
		/// <param name="context">The context.</param>
		/// <returns>
		///   <b>true</b> if the StandardValuesCollection returned from GetStandardValues() is an exclusive list of possible values; otherwise, <c>false</c>.
		/// </returns>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}

		private ElementTemplate[] ParsePathData(string data)
		{
            System.Collections.Generic.List<ElementTemplate> elements = new System.Collections.Generic.List<ElementTemplate>();

            PointF initialPoint  = PointF.Empty;
            PointF previousPoint = PointF.Empty;

            if (String.IsNullOrEmpty(data))
                return null;

            // Convert to uppercase, because path data operators 
            // are case independent.
            data = data.ToUpper();
            
            MatchCollection mc = OpRegex.Matches(data);
            
            int offset = 0;
            
            string currId = "";
            string tmpData;
            foreach (Match m in mc)
            {
                // The text between two operators is the data of the previous operator. The text
                // before the first operator goes to an empty id, which the switch ignores.
                tmpData = data.Substring(offset, m.Index - offset);

                ProcessSegment(
                    currId, 
                    tmpData, 
                    elements, 
                    ref initialPoint, 
                    ref previousPoint);

                currId = m.Value;
                offset = m.Index + m.Length;
            }

            // The data after the last operator is not followed by a match, so it is processed
            // here.
            tmpData = data.Substring(offset, data.Length - offset);
            ProcessSegment(
                currId, 
                tmpData, 
                elements, 
                ref initialPoint, 
                ref previousPoint);

            return elements.ToArray();
		}

        private void ProcessSegment(
            string id, 
            string data, 
            System.Collections.Generic.List<ElementTemplate> elements,
            ref PointF initialPoint,
            ref PointF previousPoint)
        {
            switch (id)
            {
                case "M" :
                    PointF[] mPoints = ParsePointData(data);
                    // Only the first point of M is used, and it becomes the target for a later Z.
                    // A move with no point throws IndexOutOfRangeException.
                    initialPoint = mPoints[0];
                    previousPoint = mPoints[0];
                    break;
                case "L" :
                    PointF[] lPoints = ParsePointData(data);
                    // Each segment starts where the previous one ended. Before any M, that start
                    // is PointF.Empty, which is (0,0). Extra points after L's first one are
                    // ignored.
                    LineTemplate line = new LineTemplate(previousPoint.X, previousPoint.Y, lPoints[0].X, lPoints[0].Y);
                    elements.Add(line);
                    previousPoint = lPoints[0];

                    break;

                case "C" :
                    // Cubic Bezier
                    PointF[] cPoints = ParsePointData(data);
                    // C needs three points: two control points and the end point. Fewer throws
                    // IndexOutOfRangeException.
                    BezierTemplate bezier = new BezierTemplate(
                        previousPoint.X, 
                        previousPoint.Y, 
                        cPoints[0].X, 
                        cPoints[0].Y, 
                        cPoints[1].X, 
                        cPoints[1].Y, 
                        cPoints[2].X, 
                        cPoints[2].Y);

                    elements.Add(bezier);

                    previousPoint = cPoints[2];
                    break;

                case "A" :
                    object[] args = ParseArcData(data);
                    if (args.Length != 5)
                        throw new ArgumentException("Arc segments need to supply five arguments.", "data");
                    
                    if (!(args[0] is PointF && args[1] is float && args[2] is float && args[3] is float && args[4] is PointF))
                        throw new ArgumentException("Invalid arc data.", "data");

                    float rx = ((PointF) args[0]).X;
                    float ry = ((PointF) args[0]).Y;
                    float xAxisRotation = (float)args[1];
                    // The large-arc flag is true for any value above 0. The sweep flag is
                    // inverted, true only when the value is 0, because of the angle direction the
                    // arc helper expects.
                    bool largeArcFlag = (float)args[2] > 0;
                    bool sweepFlag = (float)args[3] == 0;
                    PointF currentPoint = (PointF) args[4];

                    PointF center = PointF.Empty;
                    float startAngle = 0.0f;
                    float sweepAngle = 0.0f;
                    InternalUtils.GetArcParams(
                        previousPoint, 
                        currentPoint, 
                        largeArcFlag, 
                        sweepFlag, 
                        rx, 
                        ry, 
                        0.0f,
                        out center, 
                        out startAngle, 
                        out sweepAngle);

                    // The arc template takes the ellipse's bounding box. The center (50,40) with
                    // rx=10 and ry=5 gives a box at (40,35) of size 20 by 10.
                    ArcTemplate arc = new ArcTemplate(center.X - rx, center.Y - ry, rx * 2, ry * 2, startAngle, sweepAngle);
                    elements.Add(arc);
                    previousPoint = currentPoint;
                    break;

                case "Z" :
                    // Close path

                    if (previousPoint != initialPoint)
                    {
                        // Append line segment to initial point
                        LineTemplate lastLine = new LineTemplate(previousPoint.X, previousPoint.Y, initialPoint.X, initialPoint.Y);
                        elements.Add(lastLine);
                        previousPoint = initialPoint;
                    }

                    break;
            }
        }

		private static PointF[] ParsePointData(string data)
		{
            System.Collections.Generic.List<PointF> points = new System.Collections.Generic.List<PointF>();

			MatchCollection mc = PointRegex.Matches(data);

			foreach(Match m in mc)
			{
				// A matched pair contains exactly one comma, so this split yields two parts.
				// Parsing uses the invariant culture, so the decimal separator is always '.'.
				string[] coords = m.Value.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
				float x, y;

				if (coords.Length != 2 || 
                    !float.TryParse(coords[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) ||
                    !float.TryParse(coords[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
					throw new ArgumentException("Failed to parse point.", "data");

                points.Add(new PointF(x, y));
            }

            return points.ToArray();
		}

        private static object[] ParseArcData(string data)
        {
            System.Collections.Generic.List<object> args = new System.Collections.Generic.List<object>();

            MatchCollection mc = ArcRegex.Matches(data);

            foreach (Match m in mc)
            {
                if (m.Value.Contains(","))
                {
                    string[] coords = m.Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    float x, y;

                    if (coords.Length != 2 ||
                        !float.TryParse(
                            coords[0],
                            NumberStyles.Float,
                            CultureInfo.InvariantCulture,
                            out x) ||
                        !float.TryParse(
                            coords[1],
                            NumberStyles.Float, 
                            CultureInfo.InvariantCulture, 
                            out y))
                        throw new ArgumentException("Failed to parse point.", "data");

                    args.Add(new PointF(x, y));
                }
                else
                {
                    // Numeric data
                    float n;
                    if (!float.TryParse(m.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out n))
                        throw new ArgumentException("Failed to parse number.", "data");

                    args.Add(n);
                }
            }

            return args.ToArray();
        }
	}
}
