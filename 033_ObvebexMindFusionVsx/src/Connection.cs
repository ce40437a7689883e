/*
 * Holds a connection point's Id, Name and X and Y coordinates, each coordinate layered as a raw
 * value or Formula, a cached evaluation result and a local override. Reading X or Y returns a
 * non-null override, or else evaluates the raw value once through the IFormulaEvaluator and caches
 * it until InvalidateFormulas runs. Raw values come from vdx XML through Formula.FromXml and
 * round-trip through an internal XML form and a binary form. Overrides are saved and restored
 * separately by SaveLocalState and LoadLocalState.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Obvebex.MindFusion.Vsx
{
    /// <summary>
    /// Defines a position of a connection point relative to the shape location.
    /// </summary>
    public class Connection
    {
        private IFormulaEvaluator evaluator;
        private object x;
        private object y;
        /// <summary>
        /// Overrides from the X and Y setters; a non-null value hides the formula result, and null
        /// restores it.
        /// </summary>
        private object xLocal;
        private object yLocal;
        /// <summary>
        /// Raw coordinate values, as Formula objects or plain values, which all Save methods write
        /// and Clone copies.
        /// </summary>
        private object xRaw;
        private object yRaw;

        internal Connection(IFormulaEvaluator evaluator)
        {
            this.evaluator = evaluator;
        }
        /// <summary>
        /// The clone gets the given evaluator and the raw values but no overrides or cached
        /// coordinates, so its first read evaluates anew.
        /// </summary>
        internal Connection Clone(IFormulaEvaluator evaluator)
        {
            Connection a = new Connection(evaluator);

            a.Id = Id;
            a.Name = Name;
            a.xRaw = Utilities.CloneValue(xRaw);
            a.yRaw = Utilities.CloneValue(yRaw);

            return a;
        }
        /// <summary>
        /// Unlike the Action flags, coordinates go through Formula.FromXml with no string
        /// conversion; ns must define the vdx prefix.
        /// </summary>
        internal void LoadFromXml(XmlElement connectionElement, XmlNamespaceManager ns)
        {
            XmlAttribute nameAttr = connectionElement.Attributes["NameU"];
            if (nameAttr != null)
                this.Name = nameAttr.Value;

            XmlAttribute idAttr = connectionElement.Attributes["ID"];
            if (idAttr != null)
            {
                int id;
                // NumberStyles.Any accepts padded or grouped text such as " 2,048 " as 2048, and a
                // failed parse keeps the previous Id.
                if (int.TryParse(idAttr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out id))
                    this.Id = id;
            }

            XmlNode xXml = connectionElement.SelectSingleNode("vdx:X", ns);
            this.xRaw = Formula.FromXml(xXml);

            XmlNode yXml = connectionElement.SelectSingleNode("vdx:Y", ns);
            this.yRaw = Formula.FromXml(yXml);
        }
        /// <summary>
        /// Attribute names here are Id and Name, not the ID and NameU of the vdx import, so this
        /// output is read back by LoadFrom(XmlElement).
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
            // An absent Id attribute reads as an empty string and leaves Id unchanged; text that
            // is not an integer throws FormatException.
            if (!string.IsNullOrEmpty(id))
                this.Id = Convert.ToInt32(id, CultureInfo.InvariantCulture);
            if (element.HasAttribute("Name"))
                this.Name = element.GetAttribute("Name");

            this.xRaw = Utilities.ReadValue(element, "X");
            this.yRaw = Utilities.ReadValue(element, "Y");
        }
        /// <summary>
        /// Id, Name, X, Y is the sequence LoadFrom(BinaryReader) reads, so the two must change
        /// together.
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
        /// Overrides are stored apart from the raw data, in the X-then-Y order LoadLocalState
        /// expects.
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
        /// <summary>
        /// Clearing both overrides makes X and Y report their formula results again.
        /// </summary>
        internal void ResetLocalValues()
        {
            xLocal = null;
            yLocal = null;
        }
        /// <summary>
        /// Clears the cached x and y fields along with the raw formulas.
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
        /// Gets the name of the cell defining the Connection.
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// Gets the identifier of this Connection.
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
                
                // A null evaluation result is not cached, so each read repeats the evaluation
                // until it yields a value.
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
