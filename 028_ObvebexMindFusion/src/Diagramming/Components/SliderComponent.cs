using Obvebex.MindFusion.Drawing;
using System;
using System.Drawing;
using System.IO;
using System.Xml;
using Obvebex.MindFusion.Json;
using Pen = Obvebex.MindFusion.Drawing.Pen;
using SolidBrush = Obvebex.MindFusion.Drawing.SolidBrush;

namespace Obvebex.MindFusion.Diagramming.Components
{
	/// <summary>
	/// The control that provides convenient and effective way for predefined gradual values adjustment.
	/// </summary>
	public class SliderComponent : ContentComponent
	{
		BorderComponent root;

		ButtonComponent decreaseButton;
		ButtonComponent increaseButton;
		ShapeComponent decreaseHLine;
		ShapeComponent increaseHLine;
		ShapeComponent increaseVLine;

		SliderRailComponent rail;
		RangeSliderRailComponent rangeRail;

		SliderType type;

		/// <summary>
		/// The grid has a 5-wide column on each side for the step buttons, with the rail in the
		/// middle column. The range rail shares that column and starts hidden, matching the
		/// SingleValue default.
		/// </summary>
		const string _Content =
			@"
			<Border Name='Root' Padding='1'>
				<GridPanel>

					<GridPanel.Columns>
						<GridColumn Width='5' />
						<GridColumn />
						<GridColumn Width='5' />
					</GridPanel.Columns>
					<GridPanel.Rows>
						<GridRow Height='Auto' />
					</GridPanel.Rows>

					<Button Name='DecreaseButton' GridColumn='0' Width='4' Height='4' Focusable='False' Type='Repeat' VerticalAlignment='Center'>
						<Border Padding='1' IsHitTestVisible='False'>
							<SimplePanel>
								<Shape Name='DecreaseButton_VerticalLine' Shape='M50,0 L50,100' Visible='False' />
								<Shape Name='DecreaseButton_HorizontalLine' Shape='M0,50 L100,50' />
							</SimplePanel>
						</Border>
					</Button>
					<SliderRailComponent Name='Rail' GridColumn='1' RailThickness='1' />
					<RangeSliderRailComponent Name='RangeRail' GridColumn='1' RailThickness='1' Visible='False' IsHitTestVisible='False' />
					<Button Name='IncreaseButton' GridColumn='2' Width='4' Height='4' Focusable='False' Type='Repeat' VerticalAlignment='Center'>
						<Border Padding='1' IsHitTestVisible='False'>
							<SimplePanel>
								<Shape Name='IncreaseButton_VerticalLine' Shape='M50,0 L50,100' />
								<Shape Name='IncreaseButton_HorizontalLine' Shape='M0,50 L100,50' />
							</SimplePanel>
						</Border>
					</Button>

				</GridPanel>
			</Border>";

		/// <summary>
		/// Constructs a <see cref="SliderComponent"/> object.
		/// </summary>
		public SliderComponent() : base()
		{
			// The control takes keyboard focus itself, while the step buttons are declared
			// non-focusable in the markup.
			Focusable = true;
			IsInteractive = true;

			type = SliderType.SingleValue;

			// The layout is built from the markup before any named part is looked up; every Find
			// below depends on these names in _Content.
			Content = XmlLoader.Load(_Content, this);

			root = Find("Root") as BorderComponent;
			decreaseButton = Find("DecreaseButton") as ButtonComponent;
			increaseButton = Find("IncreaseButton") as ButtonComponent;
			decreaseHLine = Find("DecreaseButton_HorizontalLine") as ShapeComponent;
			increaseHLine = Find("IncreaseButton_HorizontalLine") as ShapeComponent;
			increaseVLine = Find("IncreaseButton_VerticalLine") as ShapeComponent;
			rail = Find("Rail") as SliderRailComponent;
			rangeRail = Find("RangeRail") as RangeSliderRailComponent;

			// Both rails stay subscribed for the life of the control; only the one matching Type
			// is visible and hit-testable.
			decreaseButton.Clicked += OnDecreaseClick;
			decreaseButton.RepeatEnded += OnDecreaseEnded;
			increaseButton.Clicked += OnIncreaseClick;
			increaseButton.RepeatEnded += OnIncreaseEnded;
			rail.ValueChanged += OnValueChanged;
			rail.BatchValueChanged += OnBatchValueChanged;
			rangeRail.StartValueChanged += OnStartValueChanged;
			rangeRail.EndValueChanged += OnEndValueChanged;
			rangeRail.BatchValueChanged += OnBatchValueChanged;

			// Each sign line gets its own pen so ButtonContentColor can later replace them
			// independently.
			decreaseHLine.Pen = new Pen(Color.Black);
			increaseHLine.Pen = new Pen(Color.Black);
			increaseVLine.Pen = new Pen(Color.Black);

			Background = new SolidBrush(Color.White);
			Border = new Pen(Color.FromArgb(3, 59, 105), 0);
		}
		
		/// <summary>
		/// Determines whether to serializes the component's subcomponents.
		/// </summary>
		protected override bool SerializeSubcomponents() { return false; }

		/// <summary>
		/// Saves the component to the specified .NET binary stream.
		/// </summary>
		/// <param name="writer">The stream that is used for serialization.</param>
		/// <param name="context">The context of the current serialization process.</param>
		protected internal override void SaveTo(BinaryWriter writer, PersistContext context)
		{
			base.SaveTo(writer, context);

			// Styling objects are written before the numeric state and in the same order LoadFrom
			// reads them back.
			SaveObject(ActiveBrush, writer, context);
			SaveObject(Background, writer, context);
			SaveObject(Border, writer, context);

			SaveObject(ButtonBrush, writer, context);
			SaveObject(ButtonBrushHovered, writer, context);
			SaveObject(ButtonBrushPressed, writer, context);
			// The button content color goes through the context rather than SaveObject, because it
			// is a Color value and not a brush or pen object.
			context.SaveColor(ButtonContentColor);
			SaveObject(ButtonPen, writer, context);
			SaveObject(ButtonPenHovered, writer, context);
			SaveObject(ButtonPenPressed, writer, context);

			SaveObject(RailBrush, writer, context);
			SaveObject(RailPen, writer, context);

			// The numeric fields follow the styling objects in a fixed order that LoadFrom reads
			// back one for one. Adding, removing or reordering a write here needs the same change
			// in LoadFrom, or every later value is read from the wrong offset.
			writer.Write((int)type);
			writer.Write(Value);
			writer.Write(StartValue);
			writer.Write(EndValue);
			writer.Write(Minimum);
			writer.Write(Maximum);
		}

		/// <summary>
		/// Loads the component from the .NET binary stream.
		/// </summary>
		/// <param name="reader">The stream that is used for de-serialization.</param>
		/// <param name="context">The context of the current de-serialization process.</param>
		protected internal override void LoadFrom(BinaryReader reader, PersistContext context)
		{
			base.LoadFrom(reader, context);

			// These reads must stay in the exact order of the writes in SaveTo.
			ActiveBrush = LoadObject<Obvebex.MindFusion.Drawing.Brush>(reader, context);
			Background = LoadObject<Obvebex.MindFusion.Drawing.Brush>(reader, context);
			Border = LoadObject<Obvebex.MindFusion.Drawing.Pen>(reader, context);

			ButtonBrush = LoadObject<Obvebex.MindFusion.Drawing.Brush>(reader, context);
			ButtonBrushHovered = LoadObject<Obvebex.MindFusion.Drawing.Brush>(reader, context);
			ButtonBrushPressed = LoadObject<Obvebex.MindFusion.Drawing.Brush>(reader, context);
			ButtonContentColor = context.LoadColor();
			ButtonPen = LoadObject<Obvebex.MindFusion.Drawing.Pen>(reader, context);
			ButtonPenHovered = LoadObject<Obvebex.MindFusion.Drawing.Pen>(reader, context);
			ButtonPenPressed = LoadObject<Obvebex.MindFusion.Drawing.Pen>(reader, context);

			RailBrush = LoadObject<Obvebex.MindFusion.Drawing.Brush>(reader, context);
			RailPen = LoadObject<Obvebex.MindFusion.Drawing.Pen>(reader, context);

			// The type is assigned through the Type property, so the rails are switched to match;
			// the order of reads must match SaveTo exactly, since the binary stream carries
			// no field names.
			Type = (SliderType)reader.ReadInt32();
			Value = reader.ReadSingle();
			StartValue = reader.ReadSingle();
			EndValue = reader.ReadSingle();
			Minimum = reader.ReadSingle();
			Maximum = reader.ReadSingle();
		}

		/// <summary>
		/// Saves the state of this object to an XML element.
		/// </summary>
		/// <param name="xmlElement">Xml element that is used for serialization.</param>
		/// <param name="context">The context of the current serialization process.</param>
		protected internal override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
		{
			base.SaveToXml(xmlElement, context);

			context.WriteBrush(ActiveBrush, "ActiveBrush", xmlElement);
			context.WriteBrush(Background, "Background", xmlElement);
			context.WritePen(Border, "Border", xmlElement);

			context.WriteBrush(ButtonBrush, "ButtonBrush", xmlElement);
			context.WriteBrush(ButtonBrushHovered, "ButtonBrushHovered", xmlElement);
			context.WriteBrush(ButtonBrushPressed, "ButtonBrushPressed", xmlElement);
			context.WriteColor(ButtonContentColor, "ButtonContentColor", xmlElement);
			context.WritePen(ButtonPen, "ButtonPen", xmlElement);
			context.WritePen(ButtonPenHovered, "ButtonPenHovered", xmlElement);
			context.WritePen(ButtonPenPressed, "ButtonPenPressed", xmlElement);

			context.WriteBrush(RailBrush, "RailBrush", xmlElement);
			context.WritePen(RailPen, "RailPen", xmlElement);

			context.WriteInt((int)type, "Type", xmlElement);
			context.WriteFloat(Value, "Value", xmlElement);
			context.WriteFloat(StartValue, "StartValue", xmlElement);
			context.WriteFloat(EndValue, "EndValue", xmlElement);
			context.WriteFloat(Minimum, "Minimum", xmlElement);
			context.WriteFloat(Maximum, "Maximum", xmlElement);
		}

		/// <summary>
		/// Loads the state of this object from an XML element.
		/// </summary>
		/// <param name="xmlElement">Xml element that is used for de-serialization.</param>
		/// <param name="context">The context of the current de-serialization process.</param>
		protected internal override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
		{
			base.LoadFromXml(xmlElement, context);

			ActiveBrush = context.ReadBrush("ActiveBrush", xmlElement);
			Background = context.ReadBrush("Background", xmlElement);
			Border = context.ReadPen("Border", xmlElement);

			ButtonBrush = context.ReadBrush("ButtonBrush", xmlElement);
			ButtonBrushHovered = context.ReadBrush("ButtonBrushHovered", xmlElement);
			ButtonBrushPressed = context.ReadBrush("ButtonBrushPressed", xmlElement);
			ButtonContentColor = context.ReadColor("ButtonContentColor", xmlElement);
			ButtonPen = context.ReadPen("ButtonPen", xmlElement);
			ButtonPenHovered = context.ReadPen("ButtonPenHovered", xmlElement);
			ButtonPenPressed = context.ReadPen("ButtonPenPressed", xmlElement);

			RailBrush = context.ReadBrush("RailBrush", xmlElement);
			RailPen = context.ReadPen("RailPen", xmlElement);
			
			// The XML reader looks values up by name, so order does not affect decoding here. The
			// type is set through the Type property, so rail visibility is switched to match.
			Type = (SliderType)context.ReadInt("Type", xmlElement);
			Value = context.ReadFloat("Value", xmlElement);
			StartValue = context.ReadFloat("StartValue", xmlElement);
			EndValue = context.ReadFloat("EndValue", xmlElement);
			Minimum = context.ReadFloat("Minimum", xmlElement);
			Maximum = context.ReadFloat("Maximum", xmlElement);
		}

		/// <summary>
		/// Saves the state of this object to a JSON object.
		/// </summary>
		/// <param name="obj">JSON object that is used for serialization.</param>
		/// <param name="context">The context of the current serialization process.</param>
		protected internal override void SaveToJson(JsonObject obj, JsonPersistContext context)
		{
			base.SaveToJson(obj, context);

			obj.Add("activeBrush", context.WriteBrush(ActiveBrush));
			obj.Add("background", context.WriteBrush(Background));
			obj.Add("border", context.WritePen(Border));

			obj.Add("buttonBrush", context.WriteBrush(ButtonBrush));
			obj.Add("buttonBrushHovered", context.WriteBrush(ButtonBrushHovered));
			obj.Add("buttonBrushPressed", context.WriteBrush(ButtonBrushPressed));
			obj.Add("buttonContentColor", context.WriteColor(ButtonContentColor));
			obj.Add("buttonPen", context.WritePen(ButtonPen));
			obj.Add("buttonPenHovered", context.WritePen(ButtonPenHovered));
			obj.Add("buttonPenPressed", context.WritePen(ButtonPenPressed));
			
			obj.Add("railBrush", context.WriteBrush(RailBrush));
			obj.Add("railPen", context.WritePen(RailPen));

			// The type is written through the Type property as an enum, unlike the binary and XML
			// formats, which write the raw int of the field.
			obj.Add("type", context.WriteEnum(this.Type));
			obj.Add("value", this.Value);
			obj.Add("startValue", this.StartValue);
			obj.Add("endValue", this.EndValue);
			obj.Add("minimum", this.Minimum);
			obj.Add("maximum", this.Maximum);
		}

		/// <summary>
		/// Loads the state of this object from a JSON object.
		/// </summary>
		/// <param name="obj">JSON object that is used for de-serialization.</param>
		/// <param name="context">The context of the current de-serialization process.</param>
		protected internal override void LoadFromJson(JsonObject obj, JsonPersistContext context)
		{
			base.LoadFromJson(obj, context);

			// Every key is optional, so a JSON object that omits a property leaves the current
			// value in place instead of resetting it.
			if (obj.GetValue("activeBrush") != null)
				ActiveBrush = context.ReadBrush(obj["activeBrush"]);
			if (obj.GetValue("background") != null)
				Background = context.ReadBrush(obj["background"]);
			if (obj.GetValue("border") != null)
				Border = context.ReadPen(obj["border"]);

			if (obj.GetValue("buttonBrush") != null)
				ButtonBrush = context.ReadBrush(obj["buttonBrush"]);
			if (obj.GetValue("buttonBrushHovered") != null)
				ButtonBrushHovered = context.ReadBrush(obj["buttonBrushHovered"]);
			if (obj.GetValue("buttonBrushPressed") != null)
				ButtonBrushPressed = context.ReadBrush(obj["buttonBrushPressed"]);
			if (obj.GetValue("buttonContentColor") != null)
				ButtonContentColor = context.ReadColor(obj["buttonContentColor"]);
			if (obj.GetValue("buttonPen") != null)
				ButtonPen = context.ReadPen(obj["buttonPen"]);
			if (obj.GetValue("buttonPenHovered") != null)
				ButtonPenHovered = context.ReadPen(obj["buttonPenHovered"]);
			if (obj.GetValue("buttonPenPressed") != null)
				ButtonPenPressed = context.ReadPen(obj["buttonPenPressed"]);
		
			if (obj.GetValue("railBrush") != null)
				RailBrush = context.ReadBrush(obj["railBrush"]);
			if (obj.GetValue("railPen") != null)
				RailPen = context.ReadPen(obj["railPen"]);
			
			if (obj.GetValue("type") != null)
				Type = (SliderType)context.ReadEnum(obj["type"]);
			if (obj.GetValue("value") != null)
				Value = (float)obj["value"];
			if (obj.GetValue("startValue") != null)
				StartValue = (float)obj["startValue"];
			if (obj.GetValue("endValue") != null)
				EndValue = (float)obj["endValue"];
			if (obj.GetValue("minimum") != null)
				Minimum = (float)obj["minimum"];
			if (obj.GetValue("maximum") != null)
				Maximum = (float)obj["maximum"];
		}

		/// <summary>
		/// Retrieves a hint, that suggests which cursor to use when the mouse pointer is at a specific point.
		/// </summary>
		/// <param name="point">Point in the coordinate system of the common ancestor.</param>
		/// <returns>A hint about which cursor to use.</returns>
		public override CursorHint GetCursor(PointF point) { return CursorHint.Pointer; }

		/// <summary>
		/// The step buttons change the single value or the whole range, depending on the current
		/// slider type.
		/// </summary>
		void OnDecreaseClick(object sender, EventArgs e)
		{
			if (type == SliderType.SingleValue)
			{
				float oldValue = Value;
				// The step is a fixed 1 per click; a repeat button raises Clicked again for each
				// repetition while held. For example, a value of 10 becomes 9 after one click.
				Value -= 1;
				OnValueChanged(new ValueChangedEventArgs<float>(oldValue, Value));
			}
			else
			{
				// Both ends move by the same step, so the width of the selected range stays the
				// same.
				float oldStart = StartValue, oldEnd = EndValue;
				// When decreasing, the start moves first, so the start stays at or below the end
				// at every step of the shift.
				StartValue -= 1;
				EndValue -= 1;

				// The change events are raised after both values are updated, so handlers of
				// either event see the final pair. Each event carries its own old and new values.
				OnStartValueChanged(new ValueChangedEventArgs<float>(oldStart, StartValue));
				OnEndValueChanged(new ValueChangedEventArgs<float>(oldEnd, EndValue));
			}
		}

		/// <summary>
		/// This runs once when a held repeat button is released, so BatchValueChanged reports the
		/// whole run of clicks as one change. The old and new arguments are both the current Value.
		/// </summary>
		void OnDecreaseEnded(object sender, EventArgs e)
		{
			OnBatchValueChanged(new ValueChangedEventArgs<float>(Value, Value));
		}

		void OnIncreaseClick(object sender, EventArgs e)
		{
			if (type == SliderType.SingleValue)
			{
				float oldValue = Value;
				Value += 1;
				OnValueChanged(new ValueChangedEventArgs<float>(oldValue, Value));
			}
			else
			{
				// When increasing, the end moves first, so the end stays ahead of the start at
				// every step of the shift.
				float oldStart = StartValue, oldEnd = EndValue;
				EndValue += 1;
				StartValue += 1;

				OnStartValueChanged(new ValueChangedEventArgs<float>(oldStart, StartValue));
				OnEndValueChanged(new ValueChangedEventArgs<float>(oldEnd, EndValue));
			}
		}

		/// <summary>
		/// This mirrors OnDecreaseEnded: one batch notification is raised when the repeat ends, not
		/// one per click.
		/// </summary>
		void OnIncreaseEnded(object sender, EventArgs e)
		{
			OnBatchValueChanged(new ValueChangedEventArgs<float>(Value, Value));
		}

		/// <summary>
		/// These handlers forward events from the rails to this control's own events, so
		/// subscribers get this component as the sender rather than the inner rail.
		/// </summary>
		void OnValueChanged(object sender, ValueChangedEventArgs<float> e)
		{
			OnValueChanged(e);
		}

		void OnBatchValueChanged(object sender, ValueChangedEventArgs<float> e)
		{
			OnBatchValueChanged(e);
		}

		void OnStartValueChanged(object sender, ValueChangedEventArgs<float> e)
		{
			OnStartValueChanged(e);
		}

		void OnEndValueChanged(object sender, ValueChangedEventArgs<float> e)
		{
			OnEndValueChanged(e);
		}

		/// <summary>
		/// Fired when <see cref="SliderComponent.Value">Value</see> is changed by user interaction.
		/// </summary>
		public event EventHandler<ValueChangedEventArgs<float>> ValueChanged;

		/// <summary>
		/// Fired when <see cref="SliderComponent.StartValue">StartValue</see> is changed by user interaction.
		/// </summary>
		public event EventHandler<ValueChangedEventArgs<float>> StartValueChanged;

		/// <summary>
		/// Fired when <see cref="SliderComponent.EndValue">EndValue</see> is changed by user interaction.
		/// </summary>
		public event EventHandler<ValueChangedEventArgs<float>> EndValueChanged;

		/// <summary>
		/// Fired when value or <see cref="SliderComponent.StartValue">StartValue</see>/<see cref="SliderComponent.EndValue">EndValue</see>
		/// is changed by user interaction, including decrease and increase button clicks.
		/// </summary>
		public event EventHandler<ValueChangedEventArgs<float>> BatchValueChanged;

		/// <summary>
		/// Called when <see cref="SliderComponent.Value">Value</see> changes.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected virtual void OnValueChanged(ValueChangedEventArgs<float> e)
		{
			// Nothing is raised when there are no subscribers.
			if (ValueChanged != null)
				ValueChanged(this, e);
		}

		/// <summary>
		/// Called when <see cref="SliderComponent.StartValue">StartValue</see> changes.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected virtual void OnStartValueChanged(ValueChangedEventArgs<float> e)
		{
			if (StartValueChanged != null)
				StartValueChanged(this, e);
		}

		/// <summary>
		/// Called when <see cref="SliderComponent.EndValue">EndValue</see> changes.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected virtual void OnEndValueChanged(ValueChangedEventArgs<float> e)
		{
			if (EndValueChanged != null)
				EndValueChanged(this, e);
		}

		/// <summary>
		/// Called when value or <see cref="SliderComponent.StartValue">StartValue</see>/<see cref="SliderComponent.EndValue">EndValue</see> changes.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected virtual void OnBatchValueChanged(ValueChangedEventArgs<float> e)
		{
			if (BatchValueChanged != null)
				BatchValueChanged(this, e);
		}
		
		/// <summary>
		/// Gets or sets a value determining the type of the slider. 
		/// User can select between single value mode and value range selection.
		/// </summary>
		public SliderType Type
		{
			get { return type; }

			set
			{
				// Returning early on an unchanged value avoids touching the rails' visibility
				// again.
				if (type == value)
					return;

				type = value;
				// Only one rail is shown and hit-testable at a time, so mouse input reaches the
				// rail that matches the mode.
				if (type == SliderType.SingleValue)
				{
					rail.Visible = true;
					rail.IsHitTestVisible = true;

					rangeRail.Visible = false;
					rangeRail.IsHitTestVisible = false;
				}
				else
				{
					rail.Visible = false;
					rail.IsHitTestVisible = false;

					rangeRail.Visible = true;
					rangeRail.IsHitTestVisible = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets the slider's background brush.
		/// </summary>
		public Obvebex.MindFusion.Drawing.Brush Background
		{
			get { return root.Background; }
			set { root.Background = value; }
		}

		/// <summary>
		/// Gets or sets the pen used to draw the slider's border.
		/// </summary>
		public Obvebex.MindFusion.Drawing.Pen Border
		{
			get { return root.Pen; }
			set { root.Pen = value; }
		}

		/// <summary>
		/// Gets or sets the minimal value which the slider can be assigned with.
		/// </summary>
		public float Minimum
		{
			// Minimum and Maximum read the single-value rail and write both rails.
			get { return rail.Minimum; }
			set { rail.Minimum = value; rangeRail.Minimum = value; }
		}

		/// <summary>
		/// Gets or sets the maximal value which the slider can be assigned with.
		/// </summary>
		public float Maximum
		{
			get { return rail.Maximum; }
			set { rail.Maximum = value; rangeRail.Maximum = value; }
		}

		/// <summary>
		/// Gets or sets the current slider's value.
		/// </summary>
		public float Value
		{
			get { return rail.Value; }
			set { rail.Value = value; }
		}
		
		/// <summary>
		/// Gets or sets the current slider's start value, when working in range mode.
		/// </summary>
		public float StartValue
		{
			get { return rangeRail.StartValue; }
			set { rangeRail.StartValue = value; }
		}
		
		/// <summary>
		/// Gets or sets the current slider's end value, when working in range mode.
		/// </summary>
		public float EndValue
		{
			get { return rangeRail.EndValue; }
			set { rangeRail.EndValue = value; }
		}
		
		/// <summary>
		/// Gets or sets the brush used to paint the decrease and increase buttons
		/// and the thumbs of the rail.
		/// </summary>
		public Obvebex.MindFusion.Drawing.Brush ButtonBrush
		{
			// The getter reads the decrease button only; the setter keeps both buttons and both
			// rails' thumbs in step, so all of them report the same brush.
			get { return decreaseButton.Brush; }
			set
			{
				decreaseButton.Brush = value;
				increaseButton.Brush = value;
				rail.ThumbBrush = value;
				rangeRail.ThumbBrush = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the brush used to paint the decrease and increase buttons when hovered.
		/// </summary>
		public Obvebex.MindFusion.Drawing.Brush ButtonBrushHovered
		{
			get { return decreaseButton.BrushHovered; }
			set
			{
				decreaseButton.BrushHovered = value;
				increaseButton.BrushHovered = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the brush used to paint the decrease and increase buttons when pressed.
		/// </summary>
		public Obvebex.MindFusion.Drawing.Brush ButtonBrushPressed
		{
			get { return decreaseButton.BrushPressed; }
			set
			{
				decreaseButton.BrushPressed = value;
				increaseButton.BrushPressed = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the pen used to draw the borders of decrease and increase buttons
		/// and the thumbs of the rail.
		/// </summary>
		public Obvebex.MindFusion.Drawing.Pen ButtonPen
		{
			// As with ButtonBrush, one pen is shared by both buttons and both rails' thumbs.
			get { return decreaseButton.Pen; }
			set
			{
				decreaseButton.Pen = value;
				increaseButton.Pen = value;
				rail.ThumbPen = value;
				rangeRail.ThumbPen = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the pen used to draw the borders of decrease and increase buttons when hovered.
		/// </summary>
		public Obvebex.MindFusion.Drawing.Pen ButtonPenHovered
		{
			get { return decreaseButton.PenHovered; }
			set
			{
				decreaseButton.PenHovered = value;
				increaseButton.PenHovered = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the pen used to draw the borders decrease and increase buttons when pressed.
		/// </summary>
		public Obvebex.MindFusion.Drawing.Pen ButtonPenPressed
		{
			get { return decreaseButton.PenPressed; }
			set
			{
				decreaseButton.PenPressed = value;
				increaseButton.PenPressed = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the color of the decrease and increase signs in the decrease and increase buttons.
		/// </summary>
		public Color ButtonContentColor
		{
			// The color is read from the decrease sign's pen alone; the setter gives all three
			// sign lines new pens of the same color.
			get { return decreaseHLine.Pen.Color; }
			set
			{
				decreaseHLine.Pen = new Pen(value);
				increaseHLine.Pen = new Pen(value);
				increaseVLine.Pen = new Pen(value);
			}
		}

		/// <summary>
		/// Gets or sets the brush used to paint the rail.
		/// </summary>
		public Obvebex.MindFusion.Drawing.Brush RailBrush
		{
			// The single-value rail is the source for the getter, while the setter updates both
			// rails.
			get { return rail.RailBrush; }
			set
			{
				rail.RailBrush = value;
				rangeRail.RailBrush = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the pen used to draw the slider's rail.
		/// </summary>
		public Obvebex.MindFusion.Drawing.Pen RailPen
		{
			get { return rail.RailPen; }
			set
			{
				rail.RailPen = value;
				rangeRail.RailPen = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the brush used to render the selected area of the rail, when working in range mode.
		/// </summary>
		public Obvebex.MindFusion.Drawing.Brush ActiveBrush
		{
			// This brush belongs only to the range rail, so it has no visible effect in
			// single-value mode.
			get { return rangeRail.ValueBrush; }
			set { rangeRail.ValueBrush = value; }
		}
	}
}
