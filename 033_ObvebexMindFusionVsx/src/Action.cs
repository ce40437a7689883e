/*
 * Represents one shape action: an Id, a Name and two flags, Checked and Inivisble, each kept in
 * three layers. Each flag has a raw value or Formula from loaded data, a cached result of
 * evaluating it, and a local override set through the property. Getters prefer a non-null override
 * and otherwise evaluate the raw value once through the IFormulaEvaluator. Raw values load from
 * vdx XML and are saved and loaded in an internal XML form and a binary form, while overrides have
 * their own binary save and load.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Obvebex.MindFusion.Vsx
{
    /// <summary>
    /// Defines a user-interface action, associated with a Shape.
    /// </summary>
    public class Action
    {
        private IFormulaEvaluator evaluator;
        /// <summary>
        /// Caches the evaluated Checked value; InvalidateFormulas clears it along with the raw
        /// formula.
        /// </summary>
        private object @checked;
        /// <summary>
        /// Cached evaluation results, where null means not yet evaluated; InvalidateFormulas clears
        /// them so the next get evaluates again.
        /// </summary>
        private object invisible;
        /// <summary>
        /// Local overrides from the property setters; when non-null they beat the formula result,
        /// and assigning null falls back to the formula.
        /// </summary>
        private object checkedLocal;
        private object invisibleLocal;
        /// <summary>
        /// Raw loaded values, either plain values or Formula objects; these, not the cached
        /// results, are what the Save methods write.
        /// </summary>
        private object checkedRaw;
        private object invisibleRaw;

        internal Action(IFormulaEvaluator evaluator)
        {
            this.evaluator = evaluator;
        }
        /// <summary>
        /// Copies identity and raw values only, so the clone has no overrides or cached results and
        /// evaluates afresh against the given evaluator.
        /// </summary>
        internal Action Clone(IFormulaEvaluator evaluator)
        {
            Action a = new Action(evaluator);

            a.Id = Id;
            a.Name = Name;
            a.checkedRaw = Utilities.CloneValue(checkedRaw);
            a.invisibleRaw = Utilities.CloneValue(invisibleRaw);

            return a;
        }
        /// <summary>
        /// Reads the vdx form, whose attributes are NameU and ID; ns must map the vdx prefix used
        /// in the XPath queries.
        /// </summary>
        internal void LoadFromXml(XmlElement actionElement, XmlNamespaceManager ns)
        {
            XmlAttribute nameAttr = actionElement.Attributes["NameU"];
            if (nameAttr != null)
                this.Name = nameAttr.Value;

            XmlAttribute idAttr = actionElement.Attributes["ID"];
            if (idAttr != null)
            {
                int id;
                // NumberStyles.Any allows whitespace and thousands separators, so " 1,000 " yields
                // 1000; text that fails to parse leaves Id unchanged.
                if (int.TryParse(idAttr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out id))
                    this.Id = id;
            }

            XmlNode checkedXml = actionElement.SelectSingleNode("vdx:Checked", ns);
            this.checkedRaw = Utilities.ValueFromElement(checkedXml);
            // A string flag becomes a bool: exactly "0" gives false, and any other string, such as
            // "1", gives true.
            if (this.checkedRaw is string)
                this.checkedRaw = ((string)this.checkedRaw == "0") ? false : true;

            XmlNode invisibleXml = actionElement.SelectSingleNode("vdx:Invisible", ns);
            this.invisibleRaw = Utilities.ValueFromElement(invisibleXml);
            if (this.invisibleRaw is string)
                this.invisibleRaw = ((string)this.invisibleRaw == "0") ? false : true;
        }
        /// <summary>
        /// Writes Id and Name attributes rather than the ID and NameU that LoadFromXml reads, so
        /// LoadFrom(XmlElement) is the matching reader.
        /// </summary>
        internal void SaveTo(XmlElement element)
        {
            if (Id != null)
                element.SetAttribute("Id", Convert.ToString(Id.Value, CultureInfo.InvariantCulture));
            if (Name != null)
                element.SetAttribute("Name", Name);

            Utilities.WriteValue(element, "Checked", checkedRaw);
            Utilities.WriteValue(element, "Invisible", invisibleRaw);
        }
        internal void LoadFrom(XmlElement element)
        {
            string id = element.GetAttribute("Id");
            // GetAttribute returns an empty string for a missing attribute, so Id is only set when
            // present; non-numeric text makes Convert.ToInt32 throw FormatException.
            if (!string.IsNullOrEmpty(id))
                this.Id = Convert.ToInt32(id, CultureInfo.InvariantCulture);
            if (element.HasAttribute("Name"))
                this.Name = element.GetAttribute("Name");

            this.checkedRaw = Utilities.ReadValue(element, "Checked");
            this.invisibleRaw = Utilities.ReadValue(element, "Invisible");
        }
        /// <summary>
        /// Write order Id, Name, checked, invisible must match the read order in
        /// LoadFrom(BinaryReader).
        /// </summary>
        internal void SaveTo(BinaryWriter writer)
        {
            Utilities.WriteIntValue(writer, Id);
            Utilities.WriteStringValue(writer, Name);

            Utilities.WriteValue(writer, checkedRaw);
            Utilities.WriteValue(writer, invisibleRaw);
        }
        internal void LoadFrom(BinaryReader reader, int version)
        {
            Id = Utilities.ReadIntValue(reader);
            Name = Utilities.ReadStringValue(reader);

            this.checkedRaw = Utilities.ReadValue(reader);
            this.invisibleRaw = Utilities.ReadValue(reader);
        }
        internal void SaveLocalState(BinaryWriter writer)
        {
            Utilities.WriteValue(writer, checkedLocal);
            Utilities.WriteValue(writer, invisibleLocal);
        }
        internal void LoadLocalState(BinaryReader reader, int version)
        {
            checkedLocal = Utilities.ReadValue(reader);
            invisibleLocal = Utilities.ReadValue(reader);
        }
        internal void ResetLocalValues()
        {
            checkedLocal = null;
            invisibleLocal = null;
        }
        /// <summary>
        /// Local overrides are untouched, so a flag with an override keeps returning it after
        /// invalidation.
        /// </summary>
        internal void InvalidateFormulas()
        {
            if (checkedRaw is Formula)
                ((Formula)checkedRaw).Invalidate();
            if (invisibleRaw is Formula)
                ((Formula)invisibleRaw).Invalidate();
            @checked = null;
            invisible = null;
        }

        /// <summary>
        /// Gets the name of the action.
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// Gets the identifier of this Action.
        /// </summary>
        public int? Id { get; private set; }

        /// <summary>
        /// Gets or sets a value that specifies whether the action is checked.
        /// </summary>
        public object Checked
        {
            get
            {
                if (checkedLocal != null)
                    return checkedLocal;
                // Because null marks an empty cache, a null evaluation result is not kept and is
                // evaluated again on each read.
                if (@checked == null)
                    @checked = evaluator.EvaluateFormula(checkedRaw);
                return @checked;

            }
            set { checkedLocal = value; }
        }
        /// <summary>
        /// Gets or sets a  value that specifies whether the shape is visible.
        /// </summary>
        public object Inivisble
        {
            get
            {
                if (invisibleLocal != null)
                    return invisibleLocal;
                if (invisible == null)
                    invisible = evaluator.EvaluateFormula(invisibleRaw);
                return invisible;

            }
            set { invisibleLocal = value; }
        }
    }
}
