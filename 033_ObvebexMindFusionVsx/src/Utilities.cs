/*
 * Shared helpers for the stencil types: reading a cell value from stencil XML, writing and reading
 * tagged values in the internal XML and binary layouts, nullable string and int encodings for
 * binary streams, and small geometry routines for angles, polar coordinates, orientation and
 * rotation. The binary tags 0 to 5 used by WriteValue and ReadValue must stay in step with each
 * other and with the color tag 6 that Stencil adds.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Globalization;


namespace Obvebex.MindFusion.Vsx
{
    internal static class Utilities
    {
        /// <summary>
        /// Tolerance below which a radius or coordinate difference counts as zero in the polar
        /// conversions.
        /// </summary>
        public const double Epsilon = 0.00000001;
        /// <summary>
        /// Units per inch: millimetres, pixels at 96 per inch, and typographic points.
        /// </summary>
        public const double MmsPerInch = 25.4;
        public const double PixelsPerInch = 96.0;
        public const double PointsPerInch = 72;

        public static double ToDegrees(double radians)
        {
            return radians * 180.0 / Math.PI;
        }

        public static double ToRadians(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }

        /// <summary>
        /// Turns a cell element into a value: null for no element, a Formula when the F attribute
        /// holds a real formula, otherwise a double or the raw text.
        /// </summary>
        public static object ValueFromElement(XmlNode element)
        {
            if (element == null)
                return null;

            XmlAttribute formula = element.Attributes["F"];
            // An F attribute of "No Formula" or "Inh" counts as no formula, so the cell's literal
            // content is used.
            if (formula != null && formula.Value != "No Formula" && formula.Value != "Inh")
            {
                return Formula.FromXml(element);
            }
            else
            {
                double value;
                // Numeric text always becomes a double, never an int: "0.5" gives 0.5 and "3"
                // gives 3.0. Other text is returned as InnerXml, which keeps markup and character
                // escapes as they appear in the XML.
                if (double.TryParse(element.InnerXml, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
                    return value;
                else
                    return element.InnerXml;
            }
        }

        public static XmlElement AddChildElement(XmlElement parent, string name)
        {
            // The element is created by the parent's owner document, which AppendChild requires,
            // and is placed after any existing children.
            XmlElement child = parent.OwnerDocument.CreateElement(name);
            parent.AppendChild(child);
            return child;
        }

        public static XmlElement AddChildElement(XmlElement parent, string name, string value)
        {
            XmlElement child = parent.OwnerDocument.CreateElement(name);
            child.InnerText = value;
            parent.AppendChild(child);
            return child;
        }

        public static void WriteValue(XmlElement element, string name, object value)
        {
            // One child element per call, so every property name yields an element even when its
            // value is null.
            XmlElement child = AddChildElement(element, name);

            // A formula is stored as its expression in F and its calculated value as text, with no
            // T tag; ReadValue recognizes it by the F attribute alone.
            if (value is Formula)
            {
                Formula formula = (Formula)value;
                child.SetAttribute("F", formula.Expression);
                child.InnerText = formula.CalculatedValue;
            }
            else
            {
                if (value is int)
                {
                    child.SetAttribute("T", "i");
                    child.InnerText = System.Convert.ToString((int)value, CultureInfo.InvariantCulture);
                }
                else if (value is bool)
                {
                    child.SetAttribute("T", "b");
                    child.InnerText = System.Convert.ToString((bool)value, CultureInfo.InvariantCulture);
                }
                else if (value is double)
                {
                    child.SetAttribute("T", "d");
                    child.InnerText = System.Convert.ToString((double)value, CultureInfo.InvariantCulture);
                }
                else if (value is string)
                {
                    child.SetAttribute("T", "s");
                    child.InnerText = (string)value;
                }
                else
                {
                    // Any other type, null included, is written untagged: Convert.ToString turns
                    // null into an empty string, which ReadValue reads back as null, while a long
                    // 2, for example, comes back as the string "2".
                    child.InnerText = System.Convert.ToString(value, CultureInfo.InvariantCulture);
                }
            }
        }

        public static object ReadValue(XmlElement element, string name)
        {
            // The named child must exist; the node is used without a null check.
            XmlNode node = element.SelectSingleNode(name);
            XmlAttribute attr = node.Attributes["F"];
            
            if (attr != null)
            {
                return Formula.FromXml(node);
            }
            else
            {
                string text = node.InnerText;

                XmlAttribute typeAttr = node.Attributes["T"];
                if (typeAttr != null)
                {
                    switch (typeAttr.Value)
                    {
                        case "i":
                            return System.Convert.ToInt32(text, CultureInfo.InvariantCulture);

                        case "b":
                            return System.Convert.ToBoolean(text, CultureInfo.InvariantCulture);

                        case "d":
                            return System.Convert.ToDouble(text, CultureInfo.InvariantCulture);

                        case "s":
                            return text;
                    }
                }

                // Untagged text, or text with an unknown tag, comes back as a string, and empty
                // text maps to null.
                return string.IsNullOrEmpty(text) ? null : text;
            }
        }

        /// <summary>
        /// Binary tags: 0 null, 1 formula as two nullable strings, 2 int, 3 bool, 4 double, 5
        /// string.
        /// </summary>
        public static void WriteValue(BinaryWriter writer, object value)
        {
            if (value == null)
            {
                writer.Write((byte)0);
            }
            else if (value is Formula)
            {
                Formula formula = (Formula)value;
                writer.Write((byte)1);
                WriteStringValue(writer, formula.Expression);
                WriteStringValue(writer, formula.CalculatedValue);
            }
            else
            {
                if (value is int)
                {
                    writer.Write((byte)2);
                    writer.Write((int)value);
                }
                else if (value is bool)
                {
                    writer.Write((byte)3);
                    writer.Write((bool)value);
                }
                else if (value is double)
                {
                    writer.Write((byte)4);
                    writer.Write((double)value);
                }
                else if (value is string)
                {
                    writer.Write((byte)5);
                    // BinaryWriter writes the string with a length prefix, which ReadString
                    // expects.
                    writer.Write((string)value);
                }
                else
                {
                    // Values of any other type are written as 0 and so read back as null.
                    writer.Write((byte)0);
                }
            }
        }

        public static object ReadValue(BinaryReader reader)
        {
            byte flag = reader.ReadByte();
            return ReadValue(reader, flag);
        }

        /// <summary>
        /// Callers that already read the flag byte, such as Stencil.ReadColorValue, continue here;
        /// an unknown flag returns null and reads nothing more.
        /// </summary>
        public static object ReadValue(BinaryReader reader, byte flag)
        {
            switch (flag)
            {
                case 0:
                    return null;

                case 1:
                    {
                        string expr = ReadStringValue(reader);
                        string calc = ReadStringValue(reader);
                        // The calculated value is restored alongside the expression, so a loaded
                        // formula keeps the result that was stored with it.
                        return new Formula(expr) { CalculatedValue = calc };
                    }

                case 2:
                    return reader.ReadInt32();

                case 3:
                    return reader.ReadBoolean();

                case 4:
                    return reader.ReadDouble();

                case 5:
                    return reader.ReadString();

                default:
                    return null;
            }
        }

        public static void WriteStringValue(BinaryWriter writer, string value)
        {
            // A leading marker byte lets null survive the round trip, which
            // BinaryWriter.Write(string) alone does not allow, since it throws on null.
            if (value == null)
            {
                writer.Write((byte)0);
            }
            else
            {
                writer.Write((byte)1);
                writer.Write(value);
            }
        }

        public static string ReadStringValue(BinaryReader reader)
        {
            // Only the marker 1 means a string follows; any other byte yields null.
            bool hasValue = reader.ReadByte() == 1;
            return hasValue ? reader.ReadString() : null;
        }

        public static void WriteIntValue(BinaryWriter writer, int? value)
        {
            // Same marker scheme for a nullable int: byte 0, or byte 1 followed by the four-byte
            // value.
            if (!value.HasValue)
            {
                writer.Write((byte)0);
            }
            else
            {
                writer.Write((byte)1);
                writer.Write(value.Value);
            }
        }

        public static int? ReadIntValue(BinaryReader reader)
        {
            bool hasValue = reader.ReadByte() == 1;
            return hasValue ? reader.ReadInt32() : (int?)null;
        }

        public static object CloneValue(object value)
        {
            // Formulas are cloned so the copy does not share the Formula object; other values are
            // returned as the same object.
            if (value is Formula)
                return ((Formula)value).Clone();
            else
                return value;
        }

        /// <summary>
        /// Angle a is in degrees and Y is subtracted, so positive angles turn toward smaller Y:
        /// center (10,10), a = 90, r = 5 gives about (10,5). A radius below Epsilon sets point to
        /// coordCenter.
        /// </summary>
        public static void PolarToCartesian(Point coordCenter, double a, double r, ref Point point)
        {
            if (Math.Abs(r) < Epsilon)
            {
                point = coordCenter;
            }
            else
            {
             	point.X = coordCenter.X + Math.Cos(a * Math.PI / 180.0) * r;
                point.Y = coordCenter.Y - Math.Sin(a * Math.PI / 180.0) * r;
            }
        }

        public static void CartesianToPolar(Point coordCenter, Point point, ref double a, ref double r)
        {
            // Points within Epsilon of the center on both axes give angle 0 and radius 0.
            if (Math.Abs(coordCenter.X - point.X) < Epsilon &&
                Math.Abs(coordCenter.Y - point.Y) < Epsilon)
            {
                a = 0;
                r = 0;
            }
            else
            {
                double dx = point.X - coordCenter.X;
                double dy = point.Y - coordCenter.Y;

                r = Math.Sqrt(Math.Pow(dx, 2) + Math.Pow(dy, 2));
                // Atan only spans -90 to 90 degrees, so 180 is added when dx is negative, and dy
                // is negated to match PolarToCartesian. Example: center (0,0), point (-3,-4) gives
                // r = 5 and Atan(4 / -3) of about -53.13, plus 180 gives 126.87. With dx = 0 the
                // quotient is infinite and Atan yields 90 or -90.
                a = (Math.Atan(-dy / dx)) * 180 / Math.PI;
                if (dx < 0) a += 180.0;
            }
        }

        /// <summary>
        /// Returns +1 when the cross product of p0→p1 and p0→p2 is positive and -1 otherwise, so
        /// collinear points also give -1. Example: p0 (0,0), p1 (1,0), p2 (0,1) gives 1 &gt; 0, so
        /// +1.
        /// </summary>
        public static int Ccw(Point p0, Point p1, Point p2)
        {
            double dx1 = p1.X - p0.X;
            double dx2 = p2.X - p0.X;
            double dy1 = p1.Y - p0.Y;
            double dy2 = p2.Y - p0.Y;

            return (dx1 * dy2 > dy1 * dx2) ? +1 : -1;
        }

        /// <summary>
        /// The angle is in radians, unlike the degree-based polar helpers; an angle of exactly 0
        /// returns without touching the points.
        /// </summary>
        public static void RotatePoints(IList<Point> points, Point center, double angle)
        {
            if (angle == 0)
                return;

            foreach (Point point in points)
            {
                // Each point object in the list is changed in place rather than replaced. Example:
                // (1,0) turned around (0,0) by π/2 becomes about (0,1).
                double newX = Math.Cos(angle) * (point.X - center.X) - Math.Sin(angle) * (point.Y - center.Y) + center.X;
                double newY = Math.Sin(angle) * (point.X - center.X) + Math.Cos(angle) * (point.Y - center.Y) + center.Y;
                point.X = newX;
                point.Y = newY;
            }
        }
    }
}
