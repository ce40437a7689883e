/*
 * Keeps an adjustable control point's Id, Name and X and Y coordinates, each as a raw value or
 * Formula, a cached result and an optional local override. A coordinate read returns a non-null
 * override, or else evaluates the raw value through the IFormulaEvaluator and caches it until
 * InvalidateFormulas clears the cache. Raw data is imported from vdx XML with Formula.FromXml and
 * saved and reloaded in an internal XML form and a binary form. Overrides have their own binary
 * save and load.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Obvebex.MindFusion.Vsx
{
    /// <summary>
    /// Defines a position of an adjustable endpoint relative to the shape location.
    /// </summary>
    public class Control
    {
        private IFormulaEvaluator evaluator;
        private object x;
        private object y;
        /// <summary>
        /// Values set through X and Y; they take priority over evaluation while non-null, so
        /// setting X to 5 makes X return 5 until null is assigned.
        /// </summary>
        private object xLocal;
        private object yLocal;
        /// <summary>
        /// Unevaluated coordinates, Formula or plain value, shared by the save paths and copied by
        /// Clone.
        /// </summary>
        private object xRaw;
        private object yRaw;

        internal Control(IFormulaEvaluator evaluator)
        {
            this.evaluator = evaluator;
        }
        /// <summary>
        /// Only Id, Name and raw values carry over; the copy starts with empty caches and overrides
        /// and evaluates with the evaluator passed in.
        /// </summary>
        internal Control Clone(IFormulaEvaluator evaluator)
        {
            Control a = new Control(evaluator);

            a.Id = Id;
            a.Name = Name;
            a.xRaw = Utilities.CloneValue(xRaw);
            a.yRaw = Utilities.CloneValue(yRaw);

            return a;
        }
        /// <summary>
        /// Imports the vdx form through the NameU and ID attributes; ns has to map vdx for the X
        /// and Y queries.
        /// </summary>
        internal void LoadFromXml(XmlElement controlElement, XmlNamespaceManager ns)
        {
            XmlAttribute nameAttr = controlElement.Attributes["NameU"];
            if (nameAttr != null)
                this.Name = nameAttr.Value;

            XmlAttribute idAttr = controlElement.Attributes["ID"];
            if (idAttr != null)
            {
                int id;
                // Text like " 3 " or "1,000" parses under NumberStyles.Any; anything unparsable
                // leaves Id as it was.
                if (int.TryParse(idAttr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out id))
                    this.Id = id;
            }

            XmlNode xXml = controlElement.SelectSingleNode("vdx:X", ns);
            this.xRaw = Formula.FromXml(xXml);

            XmlNode yXml = controlElement.SelectSingleNode("vdx:Y", ns);
            this.yRaw = Formula.FromXml(yXml);
        }
        /// <summary>
        /// Emits Id and Name attributes, which LoadFrom(XmlElement) reads, not the vdx attribute
        /// names.
        /// </summary>
        internal void SaveTo(XmlElement element)
        {
            if (Id != null)
                element.SetAttribute("Id", Convert.ToString(Id.Value, CultureInfo.InvariantCulture));
            if (Name != null)
                element.SetAttribute("Name", Name);
              
            Utilities.WriteValue(element, "X", xRaw);
            Utilities.WriteValue(element, "Y", yRaw);
        }
        internal void LoadFrom(XmlElement element)
        {
            string id = element.GetAttribute("Id");
            // A missing Id comes back as an empty string and is skipped, while non-integer text
            // throws from Convert.ToInt32.
            if (!string.IsNullOrEmpty(id))
                this.Id = Convert.ToInt32(id, CultureInfo.InvariantCulture);
            if (element.HasAttribute("Name"))
                this.Name = element.GetAttribute("Name");

            this.xRaw = Utilities.ReadValue(element, "X");
            this.yRaw = Utilities.ReadValue(element, "Y");
        }
        /// <summary>
        /// The binary layout is Id, Name, X, Y, mirrored by LoadFrom(BinaryReader).
        /// </summary>
        internal void SaveTo(BinaryWriter writer)
        {
            Utilities.WriteIntValue(writer, Id);
            Utilities.WriteStringValue(writer, Name);

            Utilities.WriteValue(writer, xRaw);
            Utilities.WriteValue(writer, yRaw);
        }
        internal void LoadFrom(BinaryReader reader, int version)
        {
            Id = Utilities.ReadIntValue(reader);
            Name = Utilities.ReadStringValue(reader);

            this.xRaw = Utilities.ReadValue(reader);
            this.yRaw = Utilities.ReadValue(reader);
        }
        /// <summary>
        /// Overrides are written separately from SaveTo and must be read back by LoadLocalState in
        /// the same order.
        /// </summary>
        internal void SaveLocalState(BinaryWriter writer)
        {
            Utilities.WriteValue(writer, xLocal);
            Utilities.WriteValue(writer, yLocal);
        }
        internal void LoadLocalState(BinaryReader reader, int version)
        {
            xLocal = Utilities.ReadValue(reader);
            yLocal = Utilities.ReadValue(reader);
        }
        internal void ResetLocalValues()
        {
            xLocal = null;
            yLocal = null;
        }
        /// <summary>
        /// Cached evaluated values are reset here along with the raw formulas.
        /// </summary>
        internal void InvalidateFormulas()
        {
            if (xRaw is Formula)
                ((Formula)xRaw).Invalidate();
            if (yRaw is Formula)
                ((Formula)yRaw).Invalidate();
            x = null;
            y = null;
        }

        /// <summary>
        /// Gets the name of the cell defining the Control.
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// Gets the identifier of this Control.
        /// </summary>
        public int? Id { get; private set; }

        /// <summary>
        /// Gets or sets the X coordinate.
        /// </summary>
        public object X
        {
            get
            {
                if (xLocal != null)
                    return xLocal;

                // Null marks an empty cache, so a null result from the evaluator is computed again
                // on every read.
                if (x == null)
                    x = evaluator.EvaluateFormula(xRaw);
                return x;
            }
            set { xLocal = value; }
        }
        /// <summary>
        /// Gets or sets the Y coordinate.
        /// </summary>
        public object Y
        {
            get
            {
                if (yLocal != null)
                    return yLocal;

                if (y == null)
                    y = evaluator.EvaluateFormula(yRaw);
                return y;

            }
            set { yLocal = value; }
        }
    }
}
