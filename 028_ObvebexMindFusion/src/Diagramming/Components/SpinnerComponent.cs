using System;
using System.IO;
using Obvebex.MindFusion.Drawing;
using Obvebex.MindFusion.Json;
using Obvebex.MindFusion.Diagramming;
using Obvebex.MindFusion.Diagramming.Layout;
using SysColor = System.Drawing.Color;
using SysFont = System.Drawing.Font;


namespace Obvebex.MindFusion.Diagramming.Components
{
	/// <summary>
	/// Represents a purely visual component that serves as 
	/// part of SpinnerEditComponent component.
	/// </summary>
	public class SpinnerComponent : ContentComponent
	{
		private BorderComponent root;
		private NumericEditComponent edit;
		private ButtonComponent increaseButton;
		private ButtonComponent decreaseButton;
		private ShapeComponent increaseButtonArrow;
		private ShapeComponent decreaseButtonArrow;

		private float minimum;
		private float maximum;
		private float smallStep;
		private float largeStep;

		/// <summary>
		/// Occurs after SpinnerComponent's value property has been 
		/// changed.
		/// </summary>
		public event EventHandler<ValueChangedEventArgs<float>> ValueChanged;

		/// <summary>
		/// Occurs after SpinnerComponent's value property has been 
		/// changed by the user.
		/// </summary>
		public event EventHandler<ValueChangedEventArgs<float>> BatchValueChanged;

		/// <summary>
		/// Initializes a new instance of the <see cref="SpinnerComponent">SpinnerComponent</see> class.
		/// </summary>
		public SpinnerComponent()
		{
			minimum = 0f;
			maximum = 100f;
			smallStep = 1;
			largeStep = 10;
			isSpinning = false;

			// The tree must be loaded before the Find calls and event subscriptions below, which
			// all depend on the named elements in it.
			this.Content = XmlLoader.Load(_Content, this);

			root = this.Find("Root") as BorderComponent;
			increaseButton = this.Find("IncreaseButton") as ButtonComponent;
			decreaseButton = this.Find("DecreaseButton") as ButtonComponent;
			increaseButtonArrow = this.Find("IncreaseButton_Arrow") as ShapeComponent;
			decreaseButtonArrow = this.Find("DecreaseButton_Arrow") as ShapeComponent;
			edit = this.Find("Edit") as NumericEditComponent;

			increaseButton.Clicked += OnIncreaseClick;
			increaseButton.RepeatEnded += OnIncreaseEnded;
			decreaseButton.Clicked += OnDecreaseClick;
			decreaseButton.RepeatEnded += OnDecreaseEnded;

			edit.Validated += this.OnEditValidated;
			edit.Validating += this.OnEditValidating;
			edit.KeyDown += this.OnEditKeyDown;
			edit.KeyUp += this.OnEditKeyUp;
			edit.ValidateValue += OnEditValidateValue;
			edit.ValueChanged += OnEditValueChanged;

			// The arrows get solid brushes here, which the ButtonContentColor getter relies on.
			decreaseButtonArrow.Brush = new SolidBrush(System.Drawing.Color.Black);
			increaseButtonArrow.Brush = new SolidBrush(System.Drawing.Color.Black);

			// These assignments go through properties that write into the Root border, so they
			// must come after root has been found.
			this.Background = new SolidBrush(SysColor.White);
			this.Border = new Pen(SysColor.FromArgb(3, 59, 105), 0f);
		}

		/// <summary>
		/// The subcomponent tree is rebuilt from _Content in the constructor. Only the properties
		/// written by the Save methods below are persisted.
		/// </summary>
		protected override bool SerializeSubcomponents()
		{
			return false;
		}

		#region Binary Save/Load

		/// <summary>
		/// The write order here must match the read order in LoadFrom exactly, because the binary
		/// stream carries no field names.
		/// </summary>
		protected internal override void SaveTo(
			BinaryWriter writer, PersistContext context)
		{
			base.SaveTo(writer, context);

			SaveObject(this.Background, writer, context);
			SaveObject(this.Border, writer, context);

			SaveObject(this.ButtonBrush, writer, context);
			SaveObject(this.ButtonBrushHovered, writer, context);
			SaveObject(this.ButtonBrushPressed, writer, context);
			context.SaveColor(this.ButtonContentColor);
			SaveObject(this.ButtonPen, writer, context);
			SaveObject(this.ButtonPenHovered, writer, context);
			SaveObject(this.ButtonPenPressed, writer, context);

			context.SaveFont(this.Font);
			context.SaveColor(this.TextColor);

			// The limits and steps are written to the fields directly, so the Minimum/Maximum
			// adjustment is not applied on save.
			writer.Write(this.Value);
			writer.Write(this.isSpinning);
			writer.Write(this.smallStep);
			writer.Write(this.largeStep);
			writer.Write(this.minimum);
			writer.Write(this.maximum);
		}

		protected internal override void LoadFrom(
			BinaryReader reader, PersistContext context)
		{
			base.LoadFrom(reader, context);

			this.Background = LoadObject<Brush>(reader, context);
			this.Border = LoadObject<Pen>(reader, context);

			this.ButtonBrush = LoadObject<Brush>(reader, context);
			this.ButtonBrushHovered = LoadObject<Brush>(reader, context);
			this.ButtonBrushPressed = LoadObject<Brush>(reader, context);
			this.ButtonContentColor = context.LoadColor();
			this.ButtonPen = LoadObject<Pen>(reader, context);
			this.ButtonPenHovered = LoadObject<Pen>(reader, context);
			this.ButtonPenPressed = LoadObject<Pen>(reader, context);

			this.Font = context.LoadFont();
			this.TextColor = context.LoadColor();

			// Value is restored before the limits, and the limits are assigned to the fields
			// directly, bypassing the Minimum/Maximum setters.
			this.Value = reader.ReadSingle();
			this.isSpinning = reader.ReadBoolean();
			this.smallStep = reader.ReadSingle();
			this.largeStep = reader.ReadSingle();
			this.minimum = reader.ReadSingle();
			this.maximum = reader.ReadSingle();
		}

		#endregion

		#region Xml Save/Load

		protected internal override void SaveToXml(
			System.Xml.XmlElement xmlElement, XmlPersistContext context)
		{
			base.SaveToXml(xmlElement, context);

			context.WriteBrush(this.Background, "Background", xmlElement);
			context.WritePen(this.Border, "Border", xmlElement);

			context.WriteBrush(this.ButtonBrush, "ButtonBrush", xmlElement);
			context.WriteBrush(this.ButtonBrushHovered, "ButtonBrushHovered", xmlElement);
			context.WriteBrush(this.ButtonBrushPressed, "ButtonBrushPressed", xmlElement);
			context.WriteColor(this.ButtonContentColor, "ButtonContentColor", xmlElement);
			context.WritePen(this.ButtonPen, "ButtonPen", xmlElement);
			context.WritePen(this.ButtonPenHovered, "ButtonPenHovered", xmlElement);
			context.WritePen(this.ButtonPenPressed, "ButtonPenPressed", xmlElement);

			context.WriteFont(this.Font, "Font", xmlElement);
			context.WriteColor(this.TextColor, "TextColor", xmlElement);

			context.WriteFloat(this.Value, "Value", xmlElement);
			context.WriteBool(this.isSpinning, "IsSpinning", xmlElement);
			context.WriteFloat(this.smallStep, "SmallStep", xmlElement);
			context.WriteFloat(this.largeStep, "LargeStep", xmlElement);
			context.WriteFloat(this.minimum, "Minimum", xmlElement);
			context.WriteFloat(this.maximum, "Maximum", xmlElement);
		}

		protected internal override void LoadFromXml(
			System.Xml.XmlElement xmlElement, XmlPersistContext context)
		{
			base.LoadFromXml(xmlElement, context);

			this.Background = context.ReadBrush("Background", xmlElement);
			this.Border = context.ReadPen("Border", xmlElement);

			this.ButtonBrush = context.ReadBrush("ButtonBrush", xmlElement);
			this.ButtonBrushHovered = context.ReadBrush("ButtonBrushHovered", xmlElement);
			this.ButtonBrushPressed = context.ReadBrush("ButtonBrushPressed", xmlElement);
			this.ButtonContentColor = context.ReadColor("ButtonContentColor", xmlElement);
			this.ButtonPen = context.ReadPen("ButtonPen", xmlElement);
			this.ButtonPenHovered = context.ReadPen("ButtonPenHovered", xmlElement);
			this.ButtonPenPressed = context.ReadPen("ButtonPenPressed", xmlElement);

			this.Font = context.ReadFont("Font", xmlElement);
			this.TextColor = context.ReadColor("TextColor", xmlElement);

			// As in the binary form, Value is read first and the limits go straight into the
			// fields.
			this.Value = context.ReadFloat("Value", xmlElement);
			this.isSpinning = context.ReadBool("IsSpinning", xmlElement);
			this.smallStep = context.ReadFloat("SmallStep", xmlElement);
			this.largeStep = context.ReadFloat("LargeStep", xmlElement);
			this.minimum = context.ReadFloat("Minimum", xmlElement);
			this.maximum = context.ReadFloat("Maximum", xmlElement);
		}

		#endregion

		#region Json Save/Load

		protected internal override void SaveToJson(JsonObject obj, JsonPersistContext context)
		{
			base.SaveToJson(obj, context);

			obj.Add("background", context.WriteBrush(this.Background));
			obj.Add("border", context.WritePen(this.Border));

			obj.Add("buttonBrush", context.WriteBrush(this.ButtonBrush));
			obj.Add("buttonBrushHovered", context.WriteBrush(this.ButtonBrushHovered));
			obj.Add("buttonBrushPressed", context.WriteBrush(this.ButtonBrushPressed));
			obj.Add("buttonContentColor", context.WriteColor(this.ButtonContentColor));
			obj.Add("buttonPen", context.WritePen(this.ButtonPen));
			obj.Add("buttonPenHovered", context.WritePen(this.ButtonPenHovered));
			obj.Add("buttonPenPressed", context.WritePen(this.ButtonPenPressed));

			obj.Add("font", (JsonValue)context.WriteFont(this.Font));
			obj.Add("textColor", context.WriteColor(this.TextColor));

			obj.Add("value", this.Value);
			obj.Add("isSpinning", this.isSpinning);
			obj.Add("smallStep", this.smallStep);
			obj.Add("largeStep", this.largeStep);
			obj.Add("minimum", this.Minimum);
			obj.Add("maximum", this.Maximum);
		}

		protected internal override void LoadFromJson(JsonObject obj, JsonPersistContext context)
		{
			base.LoadFromJson(obj, context);

			// Keys that are absent leave the current property values untouched, so partial JSON
			// keeps the defaults set by the constructor.
			if (obj.GetValue("background") != null)
				this.Background = context.ReadBrush(obj["background"]);
			if (obj.GetValue("border") != null)
				this.Border = context.ReadPen(obj["border"]);

			if (obj.GetValue("buttonBrush") != null)
				this.ButtonBrush = context.ReadBrush(obj["buttonBrush"]);
			if (obj.GetValue("buttonBrushHovered") != null)
				this.ButtonBrushHovered = context.ReadBrush(obj["buttonBrushHovered"]);
			if (obj.GetValue("buttonBrushPressed") != null)
				this.ButtonBrushPressed = context.ReadBrush(obj["buttonBrushPressed"]);
			if (obj.GetValue("buttonContentColor") != null)
				this.ButtonContentColor = context.ReadColor(obj["buttonContentColor"]);
			if (obj.GetValue("buttonPen") != null)
				this.ButtonPen = context.ReadPen(obj["buttonPen"]);
			if (obj.GetValue("buttonPenHovered") != null)
				this.ButtonPenHovered = context.ReadPen(obj["buttonPenHovered"]);
			if (obj.GetValue("buttonPenPressed") != null)
				this.ButtonPenPressed = context.ReadPen(obj["buttonPenPressed"]);

			if (obj.GetValue("font") != null)
				this.Font = context.ReadFont((JsonObject)obj["font"]);
			if (obj.GetValue("textColor") != null)
				this.TextColor = context.ReadColor(obj["textColor"]);

			if (obj.GetValue("value") != null)
				this.Value = (float)obj["value"];
			if (obj.GetValue("isSpinning") != null)
				this.isSpinning = (bool)obj["isSpinning"];
			if (obj.GetValue("smallStep") != null)
				this.smallStep = (float)obj["smallStep"];
			if (obj.GetValue("largeStep") != null)
				this.largeStep = (float)obj["largeStep"];
			// These go through the Minimum/Maximum setters, so each may move the other limit. For
			// example, loading minimum 150 while maximum is still 100 raises maximum to 150 until
			// the stored maximum is applied next.
			if (obj.GetValue("minimum") != null)
				this.Minimum = (float)obj["minimum"];
			if (obj.GetValue("maximum") != null)
				this.Maximum = (float)obj["maximum"];
		}

		#endregion

		#region Events

		/// <summary>
		/// Raises the Validating event.
		/// </summary>
		private void OnEditValidating(object sender, ComponentValidationEventArgs e)
		{
			// A new argument object with this component as its source is raised, and its Cancel
			// result is copied back so handlers of this component can veto the edit's validation.
			var args = new ComponentValidationEventArgs(this);
			OnValidating(args);
			e.Cancel = args.Cancel;
		}

		/// <summary>
		/// Raises the Validated event.
		/// </summary>
		private void OnEditValidated(object sender, ComponentEventArgs e)
		{
			OnValidated(new ComponentEventArgs(this));
		}

		private void OnEditKeyDown(object sender, KeyboardEventArgs e)
		{
			switch (e.Key)
			{
				// Up and Down step by SmallStep. Prior and Next (page keys) step by LargeStep.
				case Key.Up:
				AdjustValue(this.smallStep);
					break;
				case Key.Prior:
					AdjustValue(this.largeStep);
					break;
				case Key.Down:
					AdjustValue(-this.smallStep);
					break;
				case Key.Next:
					AdjustValue(-this.largeStep);
					break;
			}
		}

		private void OnEditKeyUp(object sender, KeyboardEventArgs e)
		{
			// Releasing a stepping key ends a series of ValueChanged notifications.
			// BatchValueChanged then fires once, with old and new both equal to the current value.
			if ((e.Key == Key.Up) || (e.Key == Key.Prior) ||
				(e.Key == Key.Down) || (e.Key == Key.Next))
				OnBatchValueChanged(new ValueChangedEventArgs<float>(this.Value, this.Value));
		}

		/// <summary>
		/// Values typed into the edit field are clamped to [Minimum, Maximum]. Typed values never
		/// wrap, even when IsSpinning is set.
		/// </summary>
		private void OnEditValidateValue(object sender, ValueChangingEventArgs<float> e)
		{
			if (e.NewValue < this.minimum)
				e.NewValue = this.minimum;
			if (e.NewValue > this.maximum)
				e.NewValue = this.maximum;
		}

		/// <summary>
		/// A direct change in the edit field counts as both a single change and a completed batch,
		/// so both events fire.
		/// </summary>
		private void OnEditValueChanged(object sender, ValueChangedEventArgs<float> e)
		{
			OnValueChanged(new ValueChangedEventArgs<float>(e.OldValue, e.NewValue));
			OnBatchValueChanged(new ValueChangedEventArgs<float>(e.OldValue, e.NewValue));
		}

		/// <summary>
		/// Moves the value by a signed step, then either wraps it around the range (when
		/// IsSpinning) or clamps it to the nearest limit. A zero amount takes the decreasing branch
		/// and only changes the value if it is already below Minimum.
		/// </summary>
		private void AdjustValue(float amount)
		{
			float newValue = edit.Value;
			newValue += amount;
			if (amount > 0)
			{
				if (newValue > this.maximum)
				{
					// Wrapping requires Minimum < Maximum. With equal limits, minimum + (newValue
					// - maximum) equals newValue, so the loop below would never end.
					if (isSpinning && this.minimum < this.maximum)
					{
						// The overshoot past Maximum is carried over from Minimum. With limits
						// 0..100, 95 + 10 = 105 becomes 5. The loop handles steps larger than the
						// range: 95 + 250 = 345 becomes 245, then 145, then 45.
						while (newValue > this.maximum)
							newValue = this.minimum + (newValue - this.maximum);
					}
					else
					{
						newValue = this.maximum;
					}
				}
			}
			else
			{
				if (newValue < this.minimum)
				{
					if (isSpinning && this.minimum < this.maximum)
					{
						// This mirrors the increasing case. With limits 0..100, 3 - 10 = -7
						// becomes 93.
						while (newValue < this.minimum)
							newValue = this.maximum - (this.minimum - newValue);
					}
					else
					{
						newValue = this.minimum;
					}
				}
			}

			// The old value is read before assigning, so the event below reports the value before
			// this step.
			float oldValue = edit.Value;
			edit.Value = newValue;
			// Selecting the text and focusing the edit lets repeated key presses or button clicks
			// keep stepping from the edit field.
			edit.SelectAll();
			edit.IsFocused = true;
			OnValueChanged(new ValueChangedEventArgs<float>(oldValue, newValue));
		}

		private void OnDecreaseClick(object sender, EventArgs e)
		{
			AdjustValue(-this.smallStep);
		}


		/// <summary>
		/// When a held decrease button is released, BatchValueChanged fires once to close the
		/// series. The old and new values are the same.
		/// </summary>
		private void OnDecreaseEnded(object sender, EventArgs e)
		{
			OnBatchValueChanged(new ValueChangedEventArgs<float>(this.Value, this.Value));
		}

		private void OnIncreaseClick(object sender, EventArgs e)
		{
			AdjustValue(this.smallStep);
		}

		/// <summary>
		/// When a held increase button is released, BatchValueChanged fires once to close the
		/// series. The old and new values are the same.
		/// </summary>
		private void OnIncreaseEnded(object sender, EventArgs e)
		{
			OnBatchValueChanged(new ValueChangedEventArgs<float>(this.Value, this.Value));
		}

		/// <summary>
		/// Raises the ValueChanged event.
		/// </summary>
		/// <param name="e">An <see cref="ValueChangedEventArgs"/> that contains the event data.</param>
		protected virtual void OnValueChanged(ValueChangedEventArgs<float> e)
		{
			// With no subscribers the event is skipped, so raising it with no handlers attached
			// does nothing.
			if (ValueChanged != null)
				ValueChanged(this, e);
		}

		/// <summary>
		/// Raises the BatchValueChanged event.
		/// </summary>
		/// <param name="e">An <see cref="ValueChangedEventArgs"/> that contains the event data.</param>
		protected virtual void OnBatchValueChanged(ValueChangedEventArgs<float> e)
		{
			if (BatchValueChanged != null)
				BatchValueChanged(this, e);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the background brush of the control.
		/// <para>
		/// Default value is SolidBrush(White).
		/// </para>
		/// </summary>
		public Brush Background
		{
			get { return this.root.Background; }
			set { this.root.Background = value; }
		}
		/// <summary>
		/// Gets or sets the border pen of the control.
		/// <para>
		/// Default value is Pen(3, 59, 105, 0f).
		/// </para>
		/// </summary>
		public Pen Border
		{
			get { return this.root.Pen; }
			set { this.root.Pen = value; }
		}
		/// <summary>
		/// Gets or sets the value that is used as numeric value in the control.
		/// <seealso cref="Minimum"/>
		/// <seealso cref="Maximum"/>
		/// </summary>
		public float Value
		{
			get { return this.edit.Value; }
			set { this.edit.Value = value; }
		}
		/// <summary>
		/// Gets or sets the minimum value of spinner component.
		/// <para>
		/// Default value is 0.
		/// </para>
		/// </summary>
		public float Minimum
		{
			get { return this.minimum; }
			// Keeps Minimum <= Maximum by raising Maximum when needed. For example, with a range
			// of 0..100, setting Minimum to 120 gives 120..120.
			set 
			{
				this.minimum = value;
				if (this.maximum < this.minimum)
					this.maximum = this.minimum;
            }
		}
		/// <summary>
		/// Gets or sets the maximum value of spinner component.
		/// <para>
		/// Default value is 100.
		/// </para>
		/// </summary>
		public float Maximum
		{
			get { return this.maximum; }
			// Keeps Minimum <= Maximum by lowering Minimum when needed. For example, with a range
			// of 0..100, setting Maximum to -5 gives -5..-5.
			set 
			{
				this.maximum = value;
				if (this.minimum > this.maximum)
					this.minimum = this.maximum;
			}
		}
		/// <summary>
		/// Gets or sets the small step of spinner component.
		/// <para>
		/// Default value is 1.
		/// </para>
		/// </summary>
		public float SmallStep
		{
			get { return this.smallStep; }
			set { this.smallStep = value; }
		}
		/// <summary>
		/// Gets or sets the large step of spinner component.
		/// <para>
		/// Default value is 10.
		/// </para>
		/// </summary>
		public float LargeStep
		{
			get { return this.largeStep; }
			set { this.largeStep = value; }
		}
		/// <summary>
		/// Gets or sets whether value will spin or not.
		/// <para>
		/// Default value is false.
		/// </para>
		/// </summary>
		public bool IsSpinning
		{
			get { return this.isSpinning; }
			set { this.isSpinning = value; }
		}
		/// <summary>
		/// Gets or sets the font for text.
		/// </summary>
		public SysFont Font
		{
			get 
			{
				return this.edit.Font;
			}
			set 
			{
				this.edit.Font = value;
			}
		}
		/// <summary>
		/// Gets or sets the color of the text in the component.
		/// </summary>
		public System.Drawing.Color TextColor
		{
			get { return this.edit.TextColor; }
			set { this.edit.TextColor = value; }
		}
		/// <summary>
		/// Gets or sets the default brush for both buttons.
		/// </summary>
		/// <remarks>
		/// Use DecreaseButton.Brush or IncreaseButton.Brush if you want
		/// to use different settings for each button.
		/// </remarks>
		public Brush ButtonBrush 
		{
			// Both buttons are set together, but only the decrease button is read. After a button
			// is changed individually, the getter reflects only that one.
			get { return this.decreaseButton.Brush; }
			set 
			{
				this.decreaseButton.Brush = value;
				this.increaseButton.Brush = value;
			}
		}
		/// <summary>
		/// Gets or sets the brush for both buttons used when they are hovered.
		/// </summary>
		/// <remarks>
		/// Use DecreaseButton.BrushHovered or IncreaseButton.BrushHovered if you want
		/// to use different settings for each button.
		/// </remarks>
		public Brush ButtonBrushHovered 
		{
			get { return this.decreaseButton.BrushHovered; }
			set 
			{
				this.decreaseButton.BrushHovered = value;
				this.increaseButton.BrushHovered = value;
			}
		}
		/// <summary>
		/// Gets or sets the brush for both buttons used when they are pressed.
		/// </summary>
		/// <remarks>
		/// Use DecreaseButton.BrushPressed or IncreaseButton.BrushPressed if you want
		/// to use different settings for each button.
		/// </remarks>
		public Brush ButtonBrushPressed 
		{
			get { return this.decreaseButton.BrushPressed; }
			set 
			{
				this.decreaseButton.BrushPressed = value;
				this.increaseButton.BrushPressed = value;
			}
		}

		/// <summary>
		/// Gets or sets the default pen for both buttons.
		/// </summary>
		/// <remarks>
		/// Use DecreaseButton.Pen or IncreaseButton.Pen if you want
		/// to use different settings for each button.
		/// </remarks>
		public Pen ButtonPen
		{
			get { return this.decreaseButton.Pen; }
			set 
			{
				this.decreaseButton.Pen = value;
				this.increaseButton.Pen = value;
			}
		}

		/// <summary>
		/// Gets or sets the pen for both buttons used when they are hovered.
		/// </summary>
		/// <remarks>
		/// Use DecreaseButton.PenHovered or IncreaseButton.PenHovered if you want
		/// to use different settings for each button.
		/// </remarks>
		public Pen ButtonPenHovered 
		{
			get { return this.decreaseButton.PenHovered; }
			set
			{
				this.decreaseButton.PenHovered = value;
				this.increaseButton.PenHovered = value;
			}
		}

		/// <summary>
		/// Gets or sets the pen for both buttons used when they are pressed.
		/// </summary>
		/// <remarks>
		/// Use DecreaseButton.PenPressed or IncreaseButton.PenPressed if you want
		/// to use different settings for each button.
		/// </remarks>
		public Pen ButtonPenPressed 
		{
			get { return this.decreaseButton.PenPressed; }
			set
			{
				this.decreaseButton.PenPressed = value;
				this.increaseButton.PenPressed = value;
			}
		}

		/// <summary>
		/// Color of the arrow shapes on both buttons. The getter assumes the arrow brush is a
		/// SolidBrush, which the constructor and this setter always assign. Each arrow gets its own
		/// brush instance.
		/// </summary>
		public System.Drawing.Color ButtonContentColor
		{
			get { return (decreaseButtonArrow.Brush as SolidBrush).Color; }
			set 
			{
				decreaseButtonArrow.Brush = new SolidBrush(value);
				increaseButtonArrow.Brush = new SolidBrush(value);
			}
		}
		#endregion

		private bool isSpinning;

		/// <summary>
		/// Markup for the inner tree built by the constructor. The Name attributes are looked up
		/// with Find, so renaming one here without changing the matching Find call leaves that
		/// field null and the constructor fails when it subscribes to events. The buttons are
		/// Focusable='False' so clicking them keeps keyboard focus in the edit field, and
		/// Type='Repeat' keeps firing Clicked while a button is held.
		/// </summary>
		private const string _Content =
			@"
			<Border Name='Root'>
				<GridPanel>

					<GridPanel.Columns>
						<GridColumn />
						<GridColumn Width='5' />
					</GridPanel.Columns>
					<GridPanel.Rows>
						<GridRow Height='Auto' />
					</GridPanel.Rows>

					<NumericEditComponent Name='Edit' Text='0' Pen='Transparent' Brush='Transparent' TextWrapping='None'  />

					<Border Padding='0.25' GridColumn='1'>
						<GridPanel>
							<GridPanel.Columns>
								<GridColumn />
							</GridPanel.Columns>
							<GridPanel.Rows>
								<GridRow />
								<GridRow />
							</GridPanel.Rows>

							<Button Name='IncreaseButton' GridRow='0' Focusable='False' Type='Repeat' VerticalAlignment='Stretch'>
								<Border Padding='0.75' IsHitTestVisible='False' Width='4' Height='2.5'>
									<SimplePanel>
										<Shape Name='DecreaseButton_Arrow' Shape='M0,100 L100,100 L50,0 L0,100' Pen='Transparent' />
									</SimplePanel>
								</Border>
							</Button>
							<Button Name='DecreaseButton' GridRow='1' Focusable='False' Type='Repeat' VerticalAlignment='Stretch'>
								<Border Padding='0.75' IsHitTestVisible='False' Width='4' Height='2.5'>
									<SimplePanel>
										<Shape Name='IncreaseButton_Arrow' Shape='M0,0 L100,0 L50,100 L0,0' Pen='Transparent' />
									</SimplePanel>
								</Border>
							</Button>

						</GridPanel>
					</Border>

				</GridPanel>
			</Border>";
	}
}
