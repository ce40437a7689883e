using System;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Xml;
using Obvebex.MindFusion.Drawing;
using Obvebex.MindFusion.Json;

namespace Obvebex.MindFusion.Diagramming.Components
{
    /// <summary>
	/// Represents an edit component, which only accepts numeric values.
	/// </summary>
	public class NumericEditComponent : EditComponent
	{
		/// <summary>
		/// Creates a new instance of the class.
		/// </summary>
		public NumericEditComponent()
		{
			Value = 0;
        }

        /// <summary>
        /// Saves the runtime state of the component.
        /// </summary>
        /// <param name="writer">The binary writer to write to.</param>
        /// <param name="context">Current persisting context.</param>
        protected internal override void SaveTo(BinaryWriter writer, PersistContext context)
        {
            base.SaveTo(writer, context);
            writer.Write(value);
        }

        /// <summary>
        /// Loads the runtime state of the component.
        /// </summary>
        /// <param name="reader">The binary reader to read from.</param>
        /// <param name="context">Current persisting context.</param>
        protected internal override void LoadFrom(BinaryReader reader, PersistContext context)
        {
            base.LoadFrom(reader, context);
            // Must mirror SaveTo: the base state comes first, then a single float.
            value = reader.ReadSingle();
        }

        /// <summary>
        /// Saves the runtime state of the component.
        /// </summary>
        /// <param name="xmlElement">The XML element to write to.</param>
        /// <param name="context">Current persisting context.</param>
        protected internal override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.SaveToXml(xmlElement, context);
            context.WriteFloat(value, "Value", xmlElement);
        }

        /// <summary>
        /// Loads the runtime state of the component.
        /// </summary>
        /// <param name="xmlElement">The XML element to read from.</param>
        /// <param name="context">Current persisting context.</param>
        protected internal override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);
            value = context.ReadFloat("Value", xmlElement);
        }

        /// <summary>
        /// Saves the runtime state of the component.
        /// </summary>
        /// <param name="obj">The JSON object to write into.</param>
        /// <param name="context">Current persisting context.</param>
        protected internal override void SaveToJson(JsonObject obj, JsonPersistContext context)
        {
            base.SaveToJson(obj, context);
            obj.Add("value", value);
        }

        /// <summary>
        /// Loads the runtime state of the component.
        /// </summary>
        /// <param name="obj">The JSON object to read from.</param>
        /// <param name="context">Current persisting context.</param>
        protected internal override void LoadFromJson(JsonObject obj, JsonPersistContext context)
        {
            base.LoadFromJson(obj, context);
            // A missing "value" key keeps the current value, so older JSON without it still loads.
            if (obj.GetValue("value") != null) value = (float)obj["value"];
        }

        /// <summary>
        /// Notifies this component that the user has pressed a key.
        /// </summary>
        /// <param name="keyCode">Key code.</param>
        /// <param name="modifiers">Modifier keys, which are down.</param>
        /// <returns>True, if the component has handled the event, otherwise false.</returns>
        public override bool OnKeyDown(Key keyCode, Key modifiers)
        {
            if (keyCode == Key.Enter)
            {
                // Enter commits through validation and is reported as handled so the base editor
                // does not process it.
                Validate();
                return true;
            }

            if (keyCode == Key.Escape)
            {
                // Escape discards the typed text and restores the last accepted value with the
                // caret at the end.
                Text = value.ToString();
                SelectionStart = Text.Length;
                return true;
            }

            return base.OnKeyDown(keyCode, modifiers);
        }

        /// <summary>
        /// Notifies this component that the user has typed a character.
        /// </summary>
        /// <param name="keyChar">The typed character.</param>
        public override void OnKeyPress(char keyChar)
        {
            // Only digits, '.', the culture's decimal separator, '-' and backspace (code 8) reach
            // the base editor, with '.' entered as the decimal separator; any other character is
            // swallowed without changing the text.
            string decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            if (!char.IsNumber(keyChar) && keyChar != '.' &&
                decimalSeparator.IndexOf(keyChar) < 0 &&
                keyChar != 8 && keyChar != '-')
                return;

            if (keyChar == '.' && decimalSeparator.Length == 1)
                keyChar = decimalSeparator[0];

            base.OnKeyPress(keyChar);
            inSync = false;
        }

        /// <summary>
        /// Notifies this component that the component has lost the input focus.
        /// </summary>
        protected internal override void OnLostFocus()
        {
            base.OnLostFocus();
            Validate();
        }

        /// <summary>
        /// Raises the TextChanged event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnTextChanged(TextEventArgs e)
        {
            inSync = false;
            base.OnTextChanged(e);
        }

        /// <summary>
        /// Validates the component value.
        /// </summary>
        private void Validate()
        {
            // Skips parsing and events when the text has not changed since the last validation;
            // every edit path clears this flag.
            if (inSync)
                return;

            // TryParse uses the current culture, so the accepted decimal separator depends on the
            // thread culture.
            float newValue = 0;
            // Unparseable text, such as a lone "-" or ".", is reverted to the last accepted value
            // and raises no events.
            if (!float.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out newValue))
            {
                Text = value.ToString();
                return;
            }

            // Handlers may replace NewValue to clamp or reject the typed number; the stored value
            // is whatever they leave there.
            ValueChangingEventArgs<float> e = new ValueChangingEventArgs<float>(value, newValue);
            OnValidateValue(e);
            float oldValue = value;
            value = e.NewValue;

            // The text is rewritten only when a handler altered the number, so the user's own
            // formatting (for example "1.50") survives otherwise.
            if (newValue != e.NewValue)
            {
                Text = e.NewValue.ToString();
                SelectionStart = Text.Length;
            }

            // ValueChanged is raised even when old and new values are equal, e.g. after typing "5"
            // over a value of 5.
            OnValueChanged(new ValueChangedEventArgs<float>(oldValue, value));
            inSync = true;
        }

        /// <summary>
        /// Selects the entire text in the component.
        /// </summary>
        public void SelectAll()
        {
            SelectionStart = 0;
            SelectionLength = Text.Length;
        }

        /// <summary>
        /// Gets/sets the numeric value of the component.
        /// </summary>
        public float Value
        {
            // Reading the value commits any pending typed text first, so a getter can raise
            // ValidateValue and ValueChanged.
            get { Validate(); return value; }
            set 
            { 
                // Pending typed text is validated before being overwritten, so its events fire
                // before the new value is assigned.
                Validate();
                this.value = value; 
                this.Text = value.ToString();
                // The assigned value bypasses ValidateValue, and marking the state in sync stops
                // the next validation from re-parsing the text just written.
                inSync = true;
            }
        }

        /// <summary>
        /// Raises the ValidateValue event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnValidateValue(ValueChangingEventArgs<float> e)
        {
            if (ValidateValue != null) 
                ValidateValue(this, e);
        }

        /// <summary>
        /// Raises the ValueChanged event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnValueChanged(ValueChangedEventArgs<float> e)
        {
            if (ValueChanged != null) 
                ValueChanged(this, e);
        }

        private float value;
        private bool inSync;

        /// <summary>
        /// Occurs, when a new value is being validated.
        /// </summary>
        public event EventHandler<ValueChangingEventArgs<float>> ValidateValue;

        /// <summary>
        /// Occurs, when the value has changed.
        /// </summary>
        public event EventHandler<ValueChangedEventArgs<float>> ValueChanged;
    }
}
