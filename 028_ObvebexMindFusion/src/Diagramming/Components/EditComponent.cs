using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using Obvebex.MindFusion.Drawing;
using Obvebex.MindFusion.Json;
using Brush = Obvebex.MindFusion.Drawing.Brush;
using Pen = Obvebex.MindFusion.Drawing.Pen;
using SolidBrush = Obvebex.MindFusion.Drawing.SolidBrush;

namespace Obvebex.MindFusion.Diagramming.Components
{
	/// <summary>
	/// A component that represents editable text area.
	/// </summary>
	public class EditComponent : ComponentBase
	{
		private String text;
		private TextLayout textLayout;
		private Color textColor;
		private Color selectionColor;
		private Color inactiveSelectionColor;
		private Font font;
		private float textPadding;
		private TextWrapping textWrapping;
		private bool acceptsReturn;
		private bool hideSelection;
		private StringAlignment textAlignment;
		private Brush brush;
		private Pen pen;

		private int selectionStart;
		private int selectionLength;
		private bool isSelecting;

		private int scrollFirstLine;

		private UndoManager undoManager;

		/// <summary>
		/// Instantiates a new instance of the EditComponent class.
		/// </summary>
		public EditComponent()
		{
			Focusable = true;
			IsInteractive = true;
			text = "";
			textColor = Color.Black;
			selectionColor = Color.LightSteelBlue;
			inactiveSelectionColor = Color.FromArgb(224, 224, 224);
			font = new Font("Arial", 10);
			textPadding = 1;
			textWrapping = TextWrapping.Character;
			acceptsReturn = true;
			hideSelection = false;
			textAlignment = StringAlignment.Near;
			brush = new SolidBrush(Color.White);
			pen = new Pen(Color.FromArgb(3, 59, 105), 0);
			selectionStart = 0;
			selectionLength = 0;
			isSelecting = false;
			undoManager = new UndoManager();
		}
		
		/// <summary>
		/// Gets or sets the text displayed by the component.
		/// </summary>
		public string Text
		{
			get { return text; }
			set
			{
				// Assigning Text from outside resets the selection to 0 and clears the undo
				// history. Edits made by the user go through SetText instead, which keeps both.
				if (value == null) throw new ArgumentNullException("value");
				if (text == value) return;

				this.text = value;
				selectionStart = 0;
				selectionLength = 0;

				UpdateTextLayout();
				undoManager.Clear();
			}
		}

		/// <summary>
		/// Gets or sets the start position of the selection.
		/// </summary>
		public int SelectionStart
		{
			get { return selectionStart; }
			set
			{
				// The equality check runs before the clamping. Setting 100 twice on a 10-character
				// text still clamps and invalidates both times, because the stored value is 10,
				// not 100.
				if (selectionStart == value) return;

				if (value < 0) value = 0;
				if (value > text.Length) value = text.Length;
				selectionStart = value;
				selectionLength = 0;
				InvalidateSelection();
			}
		}

		/// <summary>
		/// Gets or sets the length of the selection.
		/// </summary>
		public int SelectionLength
		{
			get { return selectionLength; }
			set
			{
				if (selectionLength == value) return;

				// The selection may be negative, meaning it extends left of SelectionStart. The
				// clamp keeps both ends inside 0..text.Length; for example, with start 3 and value
				// -5 the length becomes -3.
				if (selectionStart + value < 0) value = -selectionStart;
				if (selectionStart + value > text.Length) value = text.Length - selectionStart;
				selectionLength = value;
				InvalidateSelection();
			}
		}

		/// <summary>
		/// Gets or sets the color used to draw the text.
		/// </summary>
		public Color TextColor
		{
			get { return textColor; }
			set
			{
				if (textColor == value) return;

				textColor = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the color of the selection.
		/// </summary>
		public Color SelectionColor
		{
			get { return selectionColor; }
			set
			{
				if (selectionColor == value) return;

				selectionColor = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the color of the selection when component is not focused.
		/// </summary>
		public Color InactiveSelectionColor
		{
			get { return inactiveSelectionColor; }
			set
			{
				if (inactiveSelectionColor == value) return;

				inactiveSelectionColor = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the font used to draw the text.
		/// </summary>
		public Font Font
		{
			get { return font; }
			set
			{
				if (value == null) throw new ArgumentNullException("value");
				if (font == value) return;

				font = value;
				CreateTextLayout();
			}
		}

		/// <summary>
		/// Gets or sets the Brush object that determines the background of the control.
		/// </summary>
		public Brush Brush
		{
			get { return brush; }
			set
			{
				if (brush == value) return;

				brush = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the Pen object that determines the borders of the control.
		/// </summary>
		public Pen Pen
		{
			get { return pen; }
			set
			{
				if (pen == value) return;

				pen = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the padding area inside the component.
		/// </summary>
		public float TextPadding
		{
			get { return textPadding; }
			set
			{
				if (textPadding == value) return;

				textPadding = value;
				UpdateTextLayout();
			}
		}

		/// <summary>
		/// Gets or sets text wrapping behavior.
		/// </summary>
		public TextWrapping TextWrapping
		{
			get { return textWrapping; }
			set
			{
				if (textWrapping == value) return;

				textWrapping = value;
				UpdateTextLayout();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the line breaks are supported.
		/// </summary>
		public bool AcceptsReturn
		{
			get { return acceptsReturn; }
			set
			{
				if (acceptsReturn == value) return;

				acceptsReturn = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the selection is hidden, when the component is not focused.
		/// </summary>
		public bool HideSelection
		{
			get { return hideSelection; }
			set
			{
				if (hideSelection == value) return;

				hideSelection = value;
				Invalidate();
			}
		}

		internal StringAlignment TextAlignment
		{
			get { return textAlignment; }
			set
			{
				if (textAlignment == value) return;

				textAlignment = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the first line index when editing is active.
		/// </summary>
		public int ScrollFirstLine
		{
			get { return scrollFirstLine; }
			set
			{
				if (scrollFirstLine == value) return;

				scrollFirstLine = value;
				Invalidate();
			}
		}

		#region Persistence

		protected override void OnAddedToParent()
		{
			base.OnAddedToParent();

			// create text layout after new component
			// is added to diagram and has diagram context
			CreateTextLayout();
		}

		internal override void OnContextChanged()
		{
			base.OnContextChanged();

			// create text layout after new component
			// has new context
			CreateTextLayout();
		}

		#region Binary

		internal protected override void SaveTo(BinaryWriter writer, PersistContext context)
		{
			base.SaveTo(writer, context);

			writer.Write(text);
			context.SaveColor(textColor);
			context.SaveColor(selectionColor);
			context.SaveColor(inactiveSelectionColor);
			context.SaveFont(font);
			writer.Write(textPadding);
			writer.Write((Int32)textWrapping);
			writer.Write(acceptsReturn);
			writer.Write(hideSelection);
			SaveObject(brush, writer, context);
			SaveObject(pen, writer, context);
			writer.Write(selectionStart);
			writer.Write(selectionLength);
			writer.Write((Int32)textAlignment);
			writer.Write(scrollFirstLine);
		}

		internal protected override void LoadFrom(BinaryReader reader, PersistContext context)
		{
			base.LoadFrom(reader, context);

			// The read order must match SaveTo exactly. Fields appended in later file versions are
			// read only when the version allows, and otherwise keep their current values.
			text = reader.ReadString();
			textColor = context.LoadColor();
			selectionColor = context.LoadColor();
			inactiveSelectionColor = context.LoadColor();
			font = context.LoadFont();
			textPadding = reader.ReadSingle();
			textWrapping = (TextWrapping)reader.ReadInt32();
			acceptsReturn = reader.ReadBoolean();
			hideSelection = reader.ReadBoolean();
			brush = LoadObject<Brush>(reader, context);
			pen = LoadObject<Pen>(reader, context);
			selectionStart = reader.ReadInt32();
			selectionLength = reader.ReadInt32();

			// textAlignment is written before scrollFirstLine in SaveTo, so the version checks
			// must stay in this order.
			if (context.FileVersion > 48)
			{
				textAlignment = (StringAlignment)reader.ReadInt32();
			}

			if (context.FileVersion > 57)
			{
				scrollFirstLine = reader.ReadInt32();
			}
		}

		#endregion

		#region Xml

		internal protected override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
		{
			base.SaveToXml(xmlElement, context);

			context.WriteString(text, "Text", xmlElement);
			context.WriteColor(textColor, "TextColor", xmlElement);
			context.WriteColor(selectionColor, "SelectionColor", xmlElement);
			context.WriteColor(inactiveSelectionColor, "InactiveSelectionColor", xmlElement);
			context.WriteFont(font, "Font", xmlElement);
			context.WriteFloat(textPadding, "TextPadding", xmlElement);
			context.WriteInt((Int32)textWrapping, "TextWrapping", xmlElement);
			context.WriteBool(acceptsReturn, "AcceptsReturn", xmlElement);
			context.WriteBool(hideSelection, "HideSelection", xmlElement);
			context.WriteBrush(brush, "Brush", xmlElement);
			context.WritePen(pen, "Pen", xmlElement);
			context.WriteInt(selectionStart, "SelectionStart", xmlElement);
			context.WriteInt(selectionLength, "SelectionLength", xmlElement);
			context.WriteInt(scrollFirstLine, "ScrollFirstLine", xmlElement);
			// Saved after ScrollFirstLine. XML is read by name, so this order does not matter. A
			// missing element loads as Near.
			context.WriteEnum(textAlignment, "TextAlignment", xmlElement);
		}

		internal protected override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
		{
			base.LoadFromXml(xmlElement, context);

			text = context.ReadString("Text", xmlElement);
			textColor = context.ReadColor("TextColor", xmlElement);
			selectionColor = context.ReadColor("SelectionColor", xmlElement);
			inactiveSelectionColor = context.ReadColor("InactiveSelectionColor", xmlElement);
			font = context.ReadFont("Font", xmlElement);
			textPadding = context.ReadFloat("TextPadding", xmlElement);
			textWrapping = (TextWrapping)context.ReadInt("TextWrapping", xmlElement);
			acceptsReturn = context.ReadBool("AcceptsReturn", xmlElement);
			hideSelection = context.ReadBool("HideSelection", xmlElement);
			brush = context.ReadBrush("Brush", xmlElement);
			pen = context.ReadPen("Pen", xmlElement);
			selectionStart = context.ReadInt("SelectionStart", xmlElement);
			selectionLength = context.ReadInt("SelectionLength", xmlElement);
			scrollFirstLine = context.ReadInt("ScrollFirstLine", xmlElement);
			textAlignment = (StringAlignment)context.ReadEnum("TextAlignment", xmlElement, StringAlignment.Near);
		}

		#endregion

		#region Json

		internal protected override void SaveToJson(JsonObject obj, JsonPersistContext context)
		{
			base.SaveToJson(obj, context);

			obj.Add("text", text);
			obj.Add("textColor", context.WriteColor(textColor));
			obj.Add("selectionColor", context.WriteColor(selectionColor));
			obj.Add("inactiveSelectionColor", context.WriteColor(inactiveSelectionColor));
			obj.Add("font", context.WriteFont(font));
			obj.Add("textPadding", textPadding);
			obj.Add("textWrapping", context.WriteEnum(textWrapping));
			obj.Add("acceptsReturn", acceptsReturn);
			obj.Add("hideSelection", hideSelection);
			obj.Add("brush", context.WriteBrush(brush));
			obj.Add("pen", context.WritePen(pen));
			obj.Add("selectionStart", selectionStart);
			obj.Add("selectionLength", selectionLength);
			obj.Add("scrollFirstLine", scrollFirstLine);
			obj.Add("textAlignment", context.WriteEnum(textAlignment));
		}

		internal protected override void LoadFromJson(JsonObject obj, JsonPersistContext context)
		{
			base.LoadFromJson(obj, context);

			// Each key is optional. A missing key leaves the current value, which is the
			// constructor default on a new instance.
			if (obj.GetValue("text") != null) text = (string)obj["text"];
			if (obj.GetValue("textColor") != null) textColor = context.ReadColor(obj["textColor"]);
			if (obj.GetValue("selectionColor") != null) selectionColor = context.ReadColor(obj["selectionColor"]);
			if (obj.GetValue("inactiveSelectionColor") != null) inactiveSelectionColor = context.ReadColor(obj["inactiveSelectionColor"]);
			if (obj.GetValue("font") != null) font = context.ReadFont((JsonObject)obj["font"]);
			if (obj.GetValue("textPadding") != null) textPadding = (float)obj["textPadding"];
			if (obj.GetValue("textWrapping") != null) textWrapping = (TextWrapping)context.ReadEnum(obj["textWrapping"]);
			if (obj.GetValue("acceptsReturn") != null) acceptsReturn = (bool)obj["acceptsReturn"];
			if (obj.GetValue("hideSelection") != null) hideSelection = (bool)obj["hideSelection"];
			if (obj.GetValue("brush") != null) brush = context.ReadBrush(obj["brush"]);
			if (obj.GetValue("pen") != null) pen = context.ReadPen(obj["pen"]);
			if (obj.GetValue("selectionStart") != null) selectionStart = (int)obj["selectionStart"];
			if (obj.GetValue("selectionLength") != null) selectionLength = (int)obj["selectionLength"];
			if (obj.GetValue("scrollFirstLine") != null) scrollFirstLine = (int)obj["scrollFirstLine"];
			if (obj.GetValue("textAlignment") != null) textAlignment = (StringAlignment)context.ReadEnum(obj["textAlignment"]);
		}

		#endregion

		#endregion

		#region ComponentBase methods

		/// <summary>
		/// Draws the component on given graphics.
		/// </summary>
		/// <param name="graphics">A Graphics object to draw on.</param>
		/// <param name="options">Render options.</param>
		public override void Draw(IGraphics graphics, RenderOptions options)
		{
			if (!Visible) return;

			// draw background
			RectangleF bounds = Bounds;
			if (brush != null && bounds.Width > 0 && bounds.Height > 0)
			{
				using (System.Drawing.Brush gdiBrush = brush.CreateGdiBrush(bounds))
				{
					graphics.FillRectangle(gdiBrush, bounds);
				}
			}
			// Text is clipped to the component bounds, intersected with any clip the caller
			// already set. The caller's clip is put back after the text is drawn and before the
			// border, so the border is not clipped.
			Region oldClip = graphics.Clip;
			Region clip = new Region(bounds);
			if (oldClip != null) clip.Intersect(oldClip);
			graphics.Clip = clip;

			// draw text
			RectangleF textBounds = bounds;
			textBounds.Inflate(-textPadding, -textPadding);
			// Text is drawn only when there is room inside the padding and options.Scale is above
			// 1. At a scale of 1 or below only the background and border are drawn.
			if (textBounds.Width > 0 && textBounds.Height > 0 && options.Scale > 1)
			{
				// The selection is shown while focused, or when HideSelection is off. Without
				// focus it uses the inactive colour.
				textLayout.Draw(graphics, font, textColor,
					textBounds, IsFocused || !hideSelection,
					selectionStart, selectionLength, IsFocused ? selectionColor : inactiveSelectionColor, IsFocused, scrollFirstLine);
			}
			graphics.Clip.Dispose();
			graphics.Clip = oldClip;

			// draw border
			if (pen != null)
			{
				using (System.Drawing.Pen gdiPen = pen.CreateGdiPen(graphics))
				{
					graphics.DrawRectangle(gdiPen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
				}
			}
		}

		/// <summary>
		/// Handles mouse down event. Called when user presses a mouse button when hovering this component.
		/// </summary>
		/// <param name="mousePosition">The location of the Mouse.</param>
		public override void OnMouseDown(PointF mousePosition)
		{
			IsFocused = true;
			// Mouse down sets the anchor; mouse move then extends selectionLength from it until
			// mouse up.
			isSelecting = true;
			PointF point = ToLocal(mousePosition);
			int index = textLayout.GetCharacterIndexFromPoint(GetTextBounds(), point, scrollFirstLine);
			selectionStart = index;
			selectionLength = 0;
			Invalidate();

			OnClicked(EventArgs.Empty);
		}

		/// <summary>
		/// Handles mouse move event. Called when user moves the mouse when hovering this component.
		/// </summary>
		/// <param name="mousePosition">The location of the Mouse.</param>
		public override void OnMouseMove(PointF mousePosition)
		{
            if (isSelecting)
            {
				PointF point = ToLocal(mousePosition);
				int index = textLayout.GetCharacterIndexFromPoint(GetTextBounds(), point, scrollFirstLine);
				selectionLength = index - selectionStart;
				Invalidate();
			}

			base.OnMouseMove(mousePosition);
		}

		/// <summary>
		/// Handles mouse up event. Called when user releases a mouse button when hovering this component.
		/// </summary>
		/// <param name="mousePosition">The location of the Mouse.</param>
		public override void OnMouseUp(PointF mousePosition)
		{
            if (isSelecting) isSelecting = false;
        }

		public override CursorHint GetCursor(PointF point)
		{
			return CursorHint.EditText;
		}

		/// <summary>
		/// Handles KeyDown event.
		/// </summary>
		/// <param name="keyCode">The code of the key that was pressed.</param>
		/// <param name="modifiers">Specifies which modifiers were active (control/shift/alt) at pressing.</param>
		/// <returns>true if the event was handled; otherwise false.</returns>
		public override bool OnKeyDown(Key keyCode, Key modifiers)
		{
			base.OnKeyDown(keyCode, modifiers);
			RectangleF bounds = GetTextBounds();
			if (keyCode == Key.Escape)
			{
				IsFocused = false;
				InvalidateSelection();
			}
			else if (keyCode == Key.Z && (modifiers & Key.Control) == Key.Control) // undo
			{
				undoManager.Undo();
			}
			else if (keyCode == Key.Y && (modifiers & Key.Control) == Key.Control)	// redo
			{
				undoManager.Redo();
			}
			else if (keyCode == Key.X && (modifiers & Key.Control) == Key.Control)	// cut
			{
				// Normalises a possibly negative selection. With start 7 and length -3, the copied
				// range is 4..7.
				int min = Math.Min(selectionStart, selectionStart + selectionLength);
				int max = Math.Max(selectionStart, selectionStart + selectionLength);
				SetClipboard(text.Substring(min, max - min));
				DeleteSelection();
			}
			else if (keyCode == Key.C && (modifiers & Key.Control) == Key.Control)	// copy
			{
				int min = Math.Min(selectionStart, selectionStart + selectionLength);
				int max = Math.Max(selectionStart, selectionStart + selectionLength);
				SetClipboard(text.Substring(min, max - min));
			}
			else if (keyCode == Key.V && (modifiers & Key.Control) == Key.Control)	// paste
			{
				object data = GetClipboard(typeof(string));
				if (data != null)
					ReplaceSelection(data.ToString());
			}
			else if (keyCode == Key.Delete) // delete
			{
				if (selectionLength != 0)
				{
					DeleteSelection();
				}
				else
				{
					if (SelectionStart != text.Length)
					{
						// Delete with no selection removes the single character after the caret.
						// The guard above keeps Substring inside the text when the caret is at the
						// end.
						undoManager.ExecuteCommand(new ReplaceCommand(this, selectionStart, 1, ""));
					}
				}
			}
			else if (keyCode == Key.Left)	// arrow left
			{
				if ((modifiers & Key.Control) == Key.Control)
				{
					// The moving end of the selection is selectionStart + selectionLength;
					// selectionStart stays as the anchor. Shift variants change only the length,
					// so the selection can grow or shrink across the anchor.
					int previous = TextHelper.GetPreviousWord(text, selectionStart + selectionLength);
					if ((modifiers & Key.Shift) == Key.Shift)
					{
						selectionLength = previous - selectionStart;
					}
					else
					{
						selectionStart = previous;
						selectionLength = 0;
					}
				}
				else
				{
					if ((modifiers & Key.Shift) == Key.Shift)
					{
						selectionLength--;
						if (selectionStart + selectionLength < 0) selectionLength = -selectionStart;
					}
					else
					{
						// Without Shift, an existing selection collapses to its left end instead
						// of moving one character.
						if (selectionLength != 0)
						{
							selectionStart = Math.Min(selectionStart, selectionStart + selectionLength);
						}
						else
						{
							selectionStart--;
							if (selectionStart < 0) selectionStart = 0;
						}
						selectionLength = 0;
					}
				}
				InvalidateSelection();
			}
			else if (keyCode == Key.Right)	// arrow right
			{
				if ((modifiers & Key.Control) == Key.Control)
				{
					int next = TextHelper.GetNextWord(text, selectionStart + selectionLength);
					if ((modifiers & Key.Shift) == Key.Shift)
					{
						selectionLength = next - selectionStart;
					}
					else
					{
						selectionStart = next;
						selectionLength = 0;
					}
				}
				else
				{
					if ((modifiers & Key.Shift) == Key.Shift)
					{
						selectionLength++;
						if (selectionStart + selectionLength > text.Length) selectionLength = text.Length - selectionStart;
					}
					else
					{
						// Without Shift, an existing selection collapses to its right end instead
						// of moving one character.
						if (selectionLength != 0)
						{
							selectionStart = Math.Max(selectionStart, selectionStart + selectionLength);
						}
						else
						{
							selectionStart++;
							if (selectionStart > text.Length) selectionStart = text.Length;
						}
						selectionLength = 0;
					}
				}
				InvalidateSelection();
			}
			else if (keyCode == Key.Home)	// home
			{
				if ((modifiers & Key.Control) == Key.Control)
				{
					if ((modifiers & Key.Shift) == Key.Shift)
					{
						selectionLength = -selectionStart;
					}
					else
					{
						selectionStart = 0;
						selectionLength = 0;
					}
				}
				else
				{
					if ((modifiers & Key.Shift) == Key.Shift)
					{
						// Line lookups use bounds from GetTextBounds, which are local with the
						// origin at 0, the same frame used for mouse hit testing.
						int line = textLayout.GetLineFromCharacterIndex(bounds, selectionStart + selectionLength);
						int start = textLayout.GetStartOfLine(bounds, line);
						selectionLength = start - selectionStart;
					}
					else
					{
						int line = textLayout.GetLineFromCharacterIndex(bounds, selectionStart + selectionLength);
						selectionStart = textLayout.GetStartOfLine(bounds, line);
						selectionLength = 0;
					}
				}
				InvalidateSelection();
			}
			else if (keyCode == Key.End)	// end
			{
				if ((modifiers & Key.Control) == Key.Control)
				{
					if ((modifiers & Key.Shift) == Key.Shift)
					{
						selectionLength = text.Length - selectionStart;
					}
					else
					{
						selectionStart = text.Length;
						selectionLength = 0;
					}
				}
				else
				{
					if ((modifiers & Key.Shift) == Key.Shift)
					{
						int line = textLayout.GetLineFromCharacterIndex(bounds, selectionStart + selectionLength);
						int end = textLayout.GetEndOfLine(bounds, line);
						selectionLength = end - selectionStart;
					}
					else
					{
						int line = textLayout.GetLineFromCharacterIndex(bounds, selectionStart + selectionLength);
						selectionStart = textLayout.GetEndOfLine(bounds, line);
						selectionLength = 0;
					}
				}
				InvalidateSelection();
			}
			else if (keyCode == Key.Up)
			{
				// Moves from the caret end of the selection, not from selectionStart.
				int newPos = textLayout.GetRelativeCharacterIndex(bounds, selectionStart + selectionLength, true);

				if ((modifiers & Key.Shift) == Key.Shift)
				{
					selectionLength = newPos - selectionStart;
				}
				else
				{
					selectionStart = newPos;
					selectionLength = 0;
				}

				InvalidateSelection();
			}
			else if (keyCode == Key.Down)
			{
				int newPos = textLayout.GetRelativeCharacterIndex(bounds, selectionStart + selectionLength, false);

				if ((modifiers & Key.Shift) == Key.Shift)
				{
					selectionLength = newPos - selectionStart;
				}
				else
				{
					selectionStart = newPos;
					selectionLength = 0;
				}

				InvalidateSelection();
			}

			// Every key, including ones not handled above, ends by scrolling the caret into view.
			// The method always returns true, so the key is always reported as handled.
			ScrollToShowCaret(bounds);

			OnKeyDown(new KeyboardEventArgs(this, keyCode, modifiers));
			return true;
		}


		private void ScrollToShowCaret(RectangleF textBounds)
		{
			int caretLine = textLayout.GetLineFromCharacterIndex(textBounds, selectionStart + selectionLength);
			// The number of whole lines that fit is floor(height / fontHeight). For example, a
			// height of 50 with font height 12 gives 4 lines, so with scrollFirstLine 2 the last
			// visible line is 5. A caret on line 7 scrolls by 2.
			int lastVisibleLine = scrollFirstLine +
				(int)Math.Floor(textBounds.Height / textLayout.GetFontHeight()) - 1;
			if (caretLine < scrollFirstLine)
				scrollFirstLine = caretLine;
			else if (caretLine > lastVisibleLine)
				scrollFirstLine += caretLine - lastVisibleLine;

			// Guards the case where the box is shorter than one line: there the visible count is 0
			// and lastVisibleLine falls below scrollFirstLine.
			if (scrollFirstLine < 0)
				scrollFirstLine = 0;
		}

		/// <summary>
		/// Handles KeyUp event.
		/// </summary>
		/// <param name="keyCode">The code of the key that was released.</param>
		/// <param name="modifiers">Specifies which modifiers were active (control/shift/alt) at releasing.</param>
		public override void OnKeyUp(Key keyCode, Key modifiers)
		{
			base.OnKeyUp(keyCode, modifiers);

			OnKeyUp(new KeyboardEventArgs(this, keyCode, modifiers));
		}

		/// <summary>
		/// Handles KeyPress event.
		/// </summary>
		/// <param name="keyChar">The ASCII character of the key that was pressed.</param>
		public override void OnKeyPress(char keyChar)
		{
			base.OnKeyPress(keyChar);

			// Printable characters are handled here. Backspace and Enter arrive as control
			// characters, and other control characters are ignored apart from raising KeyPressed.
			if (!Char.IsControl(keyChar))
			{
				// Typing over a selection is a single replace command. Only plain insertion uses
				// TypeCommand, which is what lets typed runs merge.
				if (selectionLength != 0)
					ReplaceSelection(keyChar.ToString());
				else
					undoManager.ExecuteCommand(new TypeCommand(this, keyChar.ToString()));
			}
			else
			{
				if (keyChar == '\b')
				{
					if (selectionLength != 0)
					{
						DeleteSelection();
					}
					else if (selectionStart > 0)
					{
						// Backspace with no selection removes the character before the caret. The
						// selectionStart > 0 test keeps the start index from going negative.
						undoManager.ExecuteCommand(new ReplaceCommand(this, selectionStart - 1, 1, ""));
					}
				}

				// Both '\n' and '\r' insert a single "\n". When AcceptsReturn is false, Enter
				// changes nothing.
				if ((keyChar == '\n' || keyChar == '\r') && acceptsReturn)
				{
					ReplaceSelection("\n");
				}
			}
			ScrollToShowCaret(GetTextBounds());

			OnKeyPressed(new KeyboardEventArgs(this, keyChar));
			Invalidate();
		}

		/// <summary>
		/// Deletes the selected characters.
		/// </summary>
		private void DeleteSelection()
		{
			ReplaceSelection("");
		}

		/// <summary>
		/// Replaces the selected characters.
		/// </summary>
		private void ReplaceSelection(string newText)
		{
			int min = Math.Min(selectionStart, selectionStart + selectionLength);
			int max = Math.Max(selectionStart, selectionStart + selectionLength);
			undoManager.ExecuteCommand(new ReplaceCommand(this, min, max - min, newText));
		}

		/// <summary>
		/// Notifies the component it gets the focus.
		/// This method is used by the framework.
		/// </summary>
		internal protected override void OnGotFocus()
		{
			base.OnGotFocus();

			InvalidateSelection();
		}

		/// <summary>
		/// Notifies the component it loses the focus.
		/// This method is used by the framework.
		/// </summary>
		internal protected override void OnLostFocus()
		{
			base.OnLostFocus();

			InvalidateSelection();
		}

		internal protected override void OnZoomChanged()
		{
			base.OnZoomChanged();

			// reflow text
			CreateTextLayout();
		}

		internal protected override void OnUnitChanged()
		{
			base.OnUnitChanged();

			// relayout according to new dpi
			CreateTextLayout();
		}

		/// <summary>
		/// Measures the size the component needs to display its text.
		/// </summary>
		/// <param name="availableSize">The space available to the component.</param>
		/// <param name="graphics">A Graphics object used for measuring.</param>
		/// <returns>The desired size of the component.</returns>
		public override SizeF GetDesiredSize(SizeF availableSize, IGraphics graphics)
		{
			// A fixed Width or Height limits the measuring area, then overrides the measured size.
			// Only NaN dimensions are sized to the text.
			if (!float.IsNaN(Width)) availableSize.Width = Width;
			if (!float.IsNaN(Height)) availableSize.Height = Height;

			if (textLayout == null) CreateTextLayout();
			SizeF size = textLayout.GetDesiredSize(graphics, availableSize);
			size.Width += textPadding * 2;
			size.Height += textPadding * 2;

			// Half a device pixel is added on each axis, on top of padding on both sides. For
			// example, padding 1 adds 2 per axis before the half-pixel allowance.
			float pixel = Constants.GetPixel(MeasureUnit.FromGraphicsUnit(graphics.PageUnit));
			size.Width += pixel / 2;
			size.Height += pixel / 2;

			if (!float.IsNaN(Width)) size.Width = Width;
			if (!float.IsNaN(Height)) size.Height = Height;
			return size;
		}

		#endregion

		#region Internals

		/// <summary>
		/// Returns text rectangle.
		/// </summary>
		private RectangleF GetTextBounds()
		{
			RectangleF bounds = Bounds;
			bounds.X = 0;
			bounds.Y = 0;
			bounds.Inflate(-textPadding, -textPadding);
			return bounds;
		}

		/// <summary>
		/// Causes redraw of the selection.
		/// </summary>
		private void InvalidateSelection()
		{
			Invalidate();
		}

		/// <summary>
		/// Raises the TextChanging event.
		/// </summary>
		protected virtual void OnTextChanging(TextValidationEventArgs e)
		{
			if (TextChanging != null) TextChanging(this, e);
		}

		/// <summary>
		/// Raises the TextChanged event.
		/// </summary>
		protected virtual void OnTextChanged(TextEventArgs e)
		{
			if (TextChanged != null) TextChanged(this, e);
		}

		/// <summary>
		/// Raises the KeyDown event.
		/// </summary>
		protected virtual void OnKeyDown(KeyboardEventArgs e)
		{
			if (KeyDown != null) KeyDown(this, e);
		}

		/// <summary>
		/// Raises the KeyUp event.
		/// </summary>
		protected virtual void OnKeyUp(KeyboardEventArgs e)
		{
			if (KeyUp != null) KeyUp(this, e);
		}

		/// <summary>
		/// Raises the KeyPress event.
		/// </summary>
		protected virtual void OnKeyPressed(KeyboardEventArgs e)
		{
			if (KeyPressed != null) KeyPressed(this, e);
		}

		/// <summary>
		/// Raises the Clicked event.
		/// </summary>
		protected virtual void OnClicked(EventArgs e)
		{
			if (Clicked != null) Clicked(this, e);
		}

		/// <summary>
		/// Creates text layout, calling CreateTextLayout(graphics) with happropriate
		/// graphics object.
		/// </summary>
		private void CreateTextLayout()
		{
			IComponentHost host = ParentHost;
			// Without a host there is no measuring graphics, so textLayout stays null.
			// OnAddedToParent and OnContextChanged build it once a host exists.
			if (host == null) return;

			IGraphics graphics = host.CreateMeasureGraphics();
			CreateTextLayout(graphics);
		}

		/// <summary>
		/// Creates text layout.
		/// </summary>
		/// <param name="graphics">Graphics object used to measure the text.</param>
		private void CreateTextLayout(IGraphics graphics)
		{
			// Any previous layout is disposed before a new one is built. Font, zoom and unit
			// changes all rebuild through this method.
			if (textLayout != null) textLayout.Dispose();

			textLayout = new TextLayout(graphics, font);
			UpdateTextLayout();
		}

		/// <summary>
		/// Updates existing textLayout.
		/// </summary>
		private void UpdateTextLayout()
		{
			// Setting properties before a layout exists only stores the values. CreateTextLayout
			// pushes them to the layout later.
			if (textLayout == null) return;
			textLayout.Text = text;
			textLayout.TextWrapping = textWrapping;
			textLayout.Invalidate();
			Invalidate();
		}

		/// <summary>
		/// Raises TextChanged event.
		/// </summary>
		private void RaiseTextChanged(string oldText, string newText)
		{
			OnTextChanged(new TextEventArgs(this, oldText, newText));
		}

		/// <summary>
		/// Confirms the next text change.
		/// </summary>
		private bool ConfirmTextChange(string oldText, string newText)
		{
			TextValidationEventArgs e = new TextValidationEventArgs(this, oldText, newText);
			OnTextChanging(e);
			return !e.Cancel;
		}

		#endregion

		#region Undo

		/// <summary>
		/// Represents the capability to undo/redo actions performed by the user.
		/// </summary>
		private sealed class UndoManager
		{
			// history of issued commands
			private List<EditCommand> history = new List<EditCommand>();

			// index of the most recently executed command,
			// decreases after each undo operation
			private int undoIndex = -1;

			/// <summary>
			/// Gets a value that indicates whether there are commands to undo.
			/// </summary>
			public bool CanUndo
			{
				// undoIndex runs from -1 to history.Count - 1. At -1 nothing can be undone, and at
				// the last index nothing can be redone.
				get { return undoIndex >= 0; }
			}

			/// <summary>
			/// Gets a value that indicates whether there are commands to redo.
			/// </summary>
			public bool CanRedo
			{
				get { return undoIndex < history.Count - 1; }
			}

			/// <summary>
			/// Instantiates a new instance of the UndoManager class.
			/// </summary>
			public UndoManager()
			{
			}

			/// <summary>
			/// Performs the specified command and adds it to the undo stack.
			/// </summary>
			/// <param name="command">A command to perform.</param>
			public void ExecuteCommand(EditCommand command)
			{
				// The command runs before anything touches history. If it fails, for example
				// because a TextChanging handler cancelled it, the history and the redo tail stay
				// unchanged.
				if (!command.Execute()) return;

				// remove subsequent commands since
				// we're doing a new action from the current index
				if (undoIndex < history.Count - 1)
					history.RemoveRange(undoIndex + 1, history.Count - undoIndex - 1);

				// merge with the previous command
				if (undoIndex >= 0)
				{
					// The new command is only tested against the entry at undoIndex, which after
					// the truncation above is the newest one. When they merge, the new command is
					// thrown away and undoIndex does not change.
					if (command.CanMergeWith(history[undoIndex]))
					{
						command.Merge(history[undoIndex]);
						return;
					}
				}

				history.Add(command);
				undoIndex++;
			}

			/// <summary>
			/// Restores the last action performed on the text.
			/// </summary>
			public void Undo()
			{
				if (!CanUndo) return;

				EditCommand command = history[undoIndex];
				// undoIndex moves only when the command succeeds. If a TextChanging handler
				// cancels the undo, the same entry is tried again next time.
				if (command.Undo())
					undoIndex--;
			}

			/// <summary>
			/// Reissues commands that have been undone.
			/// </summary>
			public void Redo()
			{
				if (!CanRedo) return;

				EditCommand command = history[undoIndex + 1];
				if (command.Redo())
					undoIndex++;
			}

			/// <summary>
			/// Clears the undo list.
			/// </summary>
			public void Clear()
			{
				undoIndex = -1;
				history.Clear();
			}
		}

		private abstract class EditCommand
		{
			private EditComponent editComponent;

			public abstract bool Execute();

			public abstract bool Undo();

			protected EditCommand(EditComponent editComponent)
			{
				this.editComponent = editComponent;
			}

			public virtual bool Redo()
			{
				return Execute();
			}

			public virtual bool CanMergeWith(EditCommand command)
			{
				return false;
			}

			public virtual void Merge(EditCommand command)
			{
			}

			/// <summary>
			/// Writes the field directly instead of the Text property, so the selection and undo
			/// history survive. The property setter would reset the selection and clear the
			/// history.
			/// </summary>
			protected bool SetText(string text)
			{
				string oldText = editComponent.text;
				// Every edit made through the undo manager passes through here. Subscribers may
				// cancel it, and TextChanged is raised only after text and the layout have been
				// updated.
				if (!editComponent.ConfirmTextChange(oldText, text)) return false;
				editComponent.text = text;
				editComponent.UpdateTextLayout();
				editComponent.RaiseTextChanged(oldText, text);
				return true;
			}

			protected EditComponent EditComponent
			{
				get { return editComponent; }
			}
		}

		private class TypeCommand : EditCommand
		{
			private string sequence;
			private int where;

			public TypeCommand(EditComponent editComponent, string sequence)
				: base(editComponent)
			{
				this.sequence = sequence;
				// The insert position is taken from the caret at construction time, not at Execute
				// time. Redo therefore reinserts at the same place even if the caret has moved
				// since.
				this.where = EditComponent.selectionStart;
			}

			public override bool Execute()
			{
				if (!SetText(EditComponent.text.Insert(where, sequence))) return false;
				EditComponent.selectionStart += sequence.Length;
				EditComponent.UpdateTextLayout();
				return true;
			}

			public override bool Undo()
			{
				if (!SetText(EditComponent.text.Remove(where, sequence.Length))) return false;
				EditComponent.selectionStart = where;
				EditComponent.selectionLength = 0;
				EditComponent.UpdateTextLayout();
				return true;
			}

			public override bool CanMergeWith(EditCommand command)
			{
				TypeCommand previousCommand = command as TypeCommand;
				if (previousCommand != null)
				{
					// Typing merges only when it continues exactly where the previous run ended.
					// For example, "ab" inserted at 3 followed by a character inserted at 5
					// merges, but clicking elsewhere starts a new entry.
					if (previousCommand.where + previousCommand.sequence.Length == where)
						return true;
				}
				return false;
			}

			public override void Merge(EditCommand command)
			{
				// Merging grows the entry already in history instead of adding this one. Undo then
				// removes the whole typed run at the previous command's position.
				TypeCommand previousCommand = command as TypeCommand;
				if (previousCommand != null)
					previousCommand.sequence += sequence;
			}
		}

		private class ReplaceCommand : EditCommand
		{
			private int from;
			private int length;
			private string newText;
			private string oldText;
			private int selectionStart;
			private int selectionLength;

			public ReplaceCommand(EditComponent editComponent, int from, int length, string newText)
				: base(editComponent)
			{
				this.from = from;
				this.length = length;
				this.newText = newText;
				// The replaced text is captured here, at construction, before Execute runs.
				// Substring throws if from + length is past the end of the text, so callers must
				// pass a range that is already clamped.
				this.oldText = editComponent.text.Substring(from, length);
				this.selectionStart = editComponent.selectionStart;
				this.selectionLength = editComponent.selectionLength;
			}

			public override bool Execute()
			{
				// Execute and Undo both rebuild the text from the current string, so they rely on
				// the text being exactly as this command left it. Any edit that reaches text
				// without going through the undo manager would shift these offsets.
				if (!SetText(EditComponent.text.Remove(from, length).Insert(from, newText))) return false;
				EditComponent.selectionStart = from + newText.Length;
				EditComponent.selectionLength = 0;
				EditComponent.UpdateTextLayout();
				return true;
			}

			public override bool Undo()
			{
				// Undo removes newText.Length characters at from and puts back oldText. It then
				// restores the selection captured when the command was built, so undoing a delete
				// selects the deleted range again.
				if (!SetText(EditComponent.text.Remove(from, newText.Length).Insert(from, oldText))) return false;
				EditComponent.selectionStart = selectionStart;
				EditComponent.selectionLength = selectionLength;
				EditComponent.UpdateTextLayout();
				return true;
			}

			public override bool CanMergeWith(EditCommand command)
			{
				ReplaceCommand previousCommand = command as ReplaceCommand;
				if (previousCommand != null)
				{
					// Only pure deletions (empty newText on both commands) merge. A run of
					// Backspace or Delete presses then undoes in one step, while any replacement
					// keeps its own entry.
					if (string.IsNullOrEmpty(previousCommand.newText) &&
						string.IsNullOrEmpty(newText))
					{
						// The first test matches a Delete press that removes the character right
						// after the previous range. The second matches a Backspace press that
						// removes the character right before it.
						if (previousCommand.from == from ||
							from + length == previousCommand.from)
							return true;
					}
				}
				return false;
			}

			public override void Merge(EditCommand command)
			{
				ReplaceCommand previousCommand = command as ReplaceCommand;
				if (previousCommand != null)
				{
					if (string.IsNullOrEmpty(previousCommand.newText))
					{
						// Forward delete: previous {from 5, length 1, "a"} merged with {from 5,
						// length 1, "b"} becomes {from 5, length 2, "ab"}. After the first delete
						// the next character has slid into index 5, so both commands share the
						// same from.
						if (previousCommand.from == from)
						{
							previousCommand.length += length;
							previousCommand.oldText += oldText;
						}
						else if (from + length == previousCommand.from)
						{
							// Backspace: previous {from 5, "c"} merged with {from 4, "b"} becomes
							// {from 4, length 2, "bc"}. The range grows to the left and the older
							// text stays on the right.
							previousCommand.from = from;
							previousCommand.length += length;
							previousCommand.oldText = oldText + previousCommand.oldText;
						}
					}
				}
			}
		}

		#endregion

		#region Events

		/// <summary>
		/// Occurs when the text has changed. 
		/// </summary>
		public event EventHandler<TextEventArgs> TextChanged;

		/// <summary>
		/// Occurs before the text is about to change.
		/// Allows subscribers to cancel the change.
		/// </summary>
		public event EventHandler<TextValidationEventArgs> TextChanging;

		/// <summary>
		/// Occurs when component is in edit mode, selected and the user presses
		/// and releases a character key.
		/// </summary>
		public event EventHandler<KeyboardEventArgs> KeyPressed;

		/// <summary>
		/// Occurs when component is in edit mode, selected and the user presses a key.
		/// </summary>
		public event EventHandler<KeyboardEventArgs> KeyDown;

		/// <summary>
		/// Occurs when component is in edit mode, selected and the user releases a key.
		/// </summary>
		public event EventHandler<KeyboardEventArgs> KeyUp;

		/// <summary>
		/// Occurs when the edit component is clicked.
		/// </summary>
		public event EventHandler Clicked;

		#endregion
	}
}
