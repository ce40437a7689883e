/*
 * Stores one style sheet's line and fill cells as untyped values, such as null, a Formula, a
 * number or a string, or a TColor for the three color cells. LoadFromXml reads them from a stencil
 * StyleSheet element, while the SaveTo and LoadFrom pairs round-trip them through the internal XML
 * and binary layouts. Every color cell goes through the owning Stencil, so indexes are resolved
 * against its ColorTable and resolved colors are written with the stencil's own color tag. The
 * binary field order is fixed and must match exactly between SaveTo and LoadFrom.
 */
using System;
using System.Xml;
using System.IO;
using System.Xml.XPath;
using System.Globalization;


namespace Obvebex.MindFusion.Vsx
{
    internal class StyleSheet<TColor, TImage> where TColor : struct
    {
        /// <summary>
        /// Owning stencil; every color read and write goes through it, so it must not be null.
        /// </summary>
        private Stencil<TColor, TImage> stencil;


        public StyleSheet(Stencil<TColor, TImage> stencil)
        {
            this.stencil = stencil;
        }
         

        internal void LoadFromXml(XmlElement styleSheetElement, XmlNamespaceManager ns)
        {
            // Id stays 0 when the ID attribute is missing or not an integer, and Stencil then keys
            // the sheet under 0.
            XmlAttribute idAttr = styleSheetElement.Attributes["ID"];
            if (idAttr != null)
            {
                string text = idAttr.Value;
                int index;
                if (int.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out index))
                    Id = index;
            }

            XmlNode lineElem = styleSheetElement.SelectSingleNode("vdx:Line", ns);
            // A missing Line element skips this block, so the line properties keep their current
            // values, which are null on a new sheet.
            if (lineElem != null)
            {
                // Each lookup may return null, and ColorFromElement and ValueFromElement turn a
                // missing node into null, so absent cells stay null.
                XmlNode lineColor = lineElem.SelectSingleNode("vdx:LineColor", ns);
                // A LineColor cell with text 1 and no formula is resolved to ColorTable[1]; a cell
                // with a real formula stays a Formula.
                LineColorRaw = stencil.ColorFromElement(lineColor);

                XmlNode lineColorTrans = lineElem.SelectSingleNode("vdx:LineColorTrans", ns);
                LineColorTransparencyRaw = Utilities.ValueFromElement(lineColorTrans);

                XmlNode lineWeight = lineElem.SelectSingleNode("vdx:LineWeight", ns);
                LineWeightRaw = Utilities.ValueFromElement(lineWeight);

                XmlNode linePattern = lineElem.SelectSingleNode("vdx:LinePattern", ns);
                LinePatternRaw = Utilities.ValueFromElement(linePattern);

                XmlNode rounding = lineElem.SelectSingleNode("vdx:Rounding", ns);
                LineRoundingRaw = Utilities.ValueFromElement(rounding);

                XmlNode beginArrow = lineElem.SelectSingleNode("vdx:BeginArrow", ns);
                LineBeginArrowRaw = Utilities.ValueFromElement(beginArrow);

                XmlNode endArrow = lineElem.SelectSingleNode("vdx:EndArrow", ns);
                LineEndArrowRaw = Utilities.ValueFromElement(endArrow);
            }

            // The fill cells follow the same rules as the line cells, with two of them resolved as
            // colors.
            XmlNode fillElem = styleSheetElement.SelectSingleNode("vdx:Fill", ns);
            if (fillElem != null)
            {
                XmlNode fillBkgnd = fillElem.SelectSingleNode("vdx:FillBkgnd", ns);
                BackgroundColorRaw = stencil.ColorFromElement(fillBkgnd);

                XmlNode fillBkgndTrans = fillElem.SelectSingleNode("vdx:FillBkgndTrans", ns);
                BackgroundColorTransparencyRaw = Utilities.ValueFromElement(fillBkgndTrans);

                XmlNode fillForegnd = fillElem.SelectSingleNode("vdx:FillForegnd", ns);
                ForegroundColorRaw = stencil.ColorFromElement(fillForegnd);

                XmlNode fillForegndTrans = fillElem.SelectSingleNode("vdx:FillForegndTrans", ns);
                ForegroundColorTransparencyRaw = Utilities.ValueFromElement(fillForegndTrans);

                XmlNode fillPattern = fillElem.SelectSingleNode("vdx:FillPattern", ns);
                FillPatternRaw = Utilities.ValueFromElement(fillPattern);
            }
        }

        internal void SaveTo(XmlElement element)
        {
            // The internal layout uses the attribute name Id, which LoadFrom reads back; the
            // stencil XML uses ID instead.
            element.SetAttribute("Id", System.Convert.ToString(Id, CultureInfo.InvariantCulture));

            // Null values still produce an element: WriteValue writes an empty untagged child that
            // ReadValue turns back into null, so LoadFrom finds every node it asks for.
            stencil.WriteColorValue(element, "LineColor", LineColorRaw);
            Utilities.WriteValue(element, "LineColorTransparency", LineColorTransparencyRaw);
            Utilities.WriteValue(element, "LineWeight", LineWeightRaw);
            Utilities.WriteValue(element, "LinePattern", LinePatternRaw);
            Utilities.WriteValue(element, "LineRounding", LineRoundingRaw);
            Utilities.WriteValue(element, "LineBeginArrow", LineBeginArrowRaw);
            Utilities.WriteValue(element, "LineEndArrow", LineEndArrowRaw);

            stencil.WriteColorValue(element, "BackgroundColor", BackgroundColorRaw);
            Utilities.WriteValue(element, "BackgroundColorTransparency", BackgroundColorTransparencyRaw);
            stencil.WriteColorValue(element, "ForegroundColor", ForegroundColorRaw);
            Utilities.WriteValue(element, "ForegroundColorTransparency", ForegroundColorTransparencyRaw);

            Utilities.WriteValue(element, "FillPattern", FillPatternRaw);
        }

        internal void LoadFrom(XmlElement element)
        {
            // Convert.ToInt32 throws FormatException if the attribute is absent, because
            // GetAttribute then returns an empty string.
            Id = System.Convert.ToInt32(element.GetAttribute("Id"), CultureInfo.InvariantCulture);

            LineColorRaw = stencil.ReadColorValue(element, "LineColor");
            LineColorTransparencyRaw = Utilities.ReadValue(element, "LineColorTransparency");
            LineWeightRaw = Utilities.ReadValue(element, "LineWeight");
            LinePatternRaw = Utilities.ReadValue(element, "LinePattern");
            LineRoundingRaw = Utilities.ReadValue(element, "LineRounding");
            // The arrows are guarded because ReadValue dereferences the node without a null check;
            // XML without these elements leaves both arrows null.
            if (element.SelectSingleNode("LineBeginArrow") != null)
            {
                LineBeginArrowRaw = Utilities.ReadValue(element, "LineBeginArrow");
                LineEndArrowRaw = Utilities.ReadValue(element, "LineEndArrow");
            }

            BackgroundColorRaw = stencil.ReadColorValue(element, "BackgroundColor");
            BackgroundColorTransparencyRaw = Utilities.ReadValue(element, "BackgroundColorTransparency");
            ForegroundColorRaw = stencil.ReadColorValue(element, "ForegroundColor");
            ForegroundColorTransparencyRaw = Utilities.ReadValue(element, "ForegroundColorTransparency");

            FillPatternRaw = Utilities.ReadValue(element, "FillPattern");
        }

        internal void SaveTo(BinaryWriter writer)
        {
            // Field order: Id, five line values, background and foreground colors with their
            // transparencies, fill pattern, then the two arrows.
            writer.Write(Id);

            stencil.WriteColorValue(writer, LineColorRaw);
            Utilities.WriteValue(writer, LineColorTransparencyRaw);
            Utilities.WriteValue(writer, LineWeightRaw);
            Utilities.WriteValue(writer, LinePatternRaw);
            Utilities.WriteValue(writer, LineRoundingRaw);

            stencil.WriteColorValue(writer, BackgroundColorRaw);
            Utilities.WriteValue(writer, BackgroundColorTransparencyRaw);
            stencil.WriteColorValue(writer, ForegroundColorRaw);
            Utilities.WriteValue(writer, ForegroundColorTransparencyRaw);

            Utilities.WriteValue(writer, FillPatternRaw);
            // LoadFrom reads the arrows only when the version is above 1, so they have to stay
            // after every other field.
            Utilities.WriteValue(writer, LineBeginArrowRaw);
            Utilities.WriteValue(writer, LineEndArrowRaw);
        }

        /// <summary>
        /// Reads in exactly the order SaveTo(BinaryWriter) writes; the version comes from the
        /// enclosing Stencil stream.
        /// </summary>
        internal void LoadFrom(BinaryReader reader, int version)
        {
            Id = reader.ReadInt32();

            LineColorRaw = stencil.ReadColorValue(reader);
            LineColorTransparencyRaw = Utilities.ReadValue(reader);
            LineWeightRaw = Utilities.ReadValue(reader);
            LinePatternRaw = Utilities.ReadValue(reader);
            LineRoundingRaw = Utilities.ReadValue(reader);

            BackgroundColorRaw = stencil.ReadColorValue(reader);
            BackgroundColorTransparencyRaw = Utilities.ReadValue(reader);
            ForegroundColorRaw = stencil.ReadColorValue(reader);
            ForegroundColorTransparencyRaw = Utilities.ReadValue(reader);

            FillPatternRaw = Utilities.ReadValue(reader);

            // For version 1 or lower the stream ends after FillPattern, and the arrows stay null.
            if (version > 1)
            {
                LineBeginArrowRaw = Utilities.ReadValue(reader);
                LineEndArrowRaw = Utilities.ReadValue(reader);
            }
        }


        /// <summary>
        /// Key under which Stencil stores this sheet.
        /// </summary>
        public int Id { get; private set; }
        
        /// <summary>
        /// Raw cell values are kept as read; formulas are not evaluated here.
        /// </summary>
        public object LineColorRaw { get; private set; }
        
        public object LineColorTransparencyRaw { get; private set; }
        
        public object LineWeightRaw { get; private set; }

        public object LinePatternRaw { get; private set; }

        public object LineRoundingRaw { get; private set; }

        public object LineBeginArrowRaw { get; private set; }

        public object LineEndArrowRaw { get; private set; }

        public object BackgroundColorRaw { get; private set; }
        
        public object BackgroundColorTransparencyRaw { get; private set; }
        
        public object ForegroundColorRaw { get; private set; }
        
        public object ForegroundColorTransparencyRaw { get; private set; }

        public object FillPatternRaw { get; private set; }
    }
}
