/*
 * Holds the background brush and the four border pens used to draw lane structures. Its setters
 * raise an internal Changed event when they store a different value. The five values are persisted
 * in three formats: binary through reference IDs, XML keyed by element names, and JSON, which
 * stores each pen as a color plus a thickness. Binary loading is split in two steps: LoadFrom
 * requests as many references as SaveTo registered, and the context later calls SetReference with
 * each ID to restore the matching field. The virtual properties let a subclass redirect reads and
 * writes.
 */
using System;
using System.IO;
using System.Xml;
using Obvebex.MindFusion.Drawing;
using Obvebex.MindFusion.Json;
using Color = System.Drawing.Color;

namespace Obvebex.MindFusion.Diagramming.Lanes
{
	/// <summary>
	/// Represents the style of lane structures.
	/// </summary>
	public class Style : IPersists
	{
		/// <summary>
		/// Binary and XML loading assign the fields directly and raise nothing. JSON loading raises
		/// this event only through the BackgroundBrush setter, because it edits the pens in place.
		/// </summary>
		internal event EventHandler Changed;

		/// <summary>
		/// These IDs tag each saved reference. The constant passed in SaveTo and the case in
		/// SetReference that restores the same field must match.
		/// </summary>
		private const int BackgroundBrushRef = 1;
		private const int LeftBorderPenRef = 2;
		private const int TopBorderPenRef = 3;
		private const int RightBorderPenRef = 4;
		private const int BottomBorderPenRef = 5;

		/// <summary>
		/// A new style starts with a white solid background and four black pens of width 0, so no
		/// property is null until null is assigned.
		/// </summary>
		public Style()
		{
			backgroundBrush = new SolidBrush(Color.White);
			leftBorderPen = new Pen(Color.Black, 0);
			topBorderPen = new Pen(Color.Black, 0);
			rightBorderPen = new Pen(Color.Black, 0);
			bottomBorderPen = new Pen(Color.Black, 0);
		}

		int IPersists.GetClassId()
		{
			return GetClassId();
		}

		void IPersists.SaveTo(BinaryWriter writer, PersistContext ctx)
		{
			SaveTo(writer, ctx);
		}

		void IPersists.LoadFrom(BinaryReader reader, PersistContext ctx)
		{
			LoadFrom(reader, ctx);
		}

		void IPersists.SetReference(int refId, object obj, PersistContext ctx)
		{
			SetReference(refId, obj);
		}

		internal int GetClassId()
		{
			return 46;
		}

		internal void SaveTo(BinaryWriter writer, PersistContext ctx)
		{
			// Each value is wrapped in a GfxSerializer and registered with the context under its
			// ID. The writer itself is not used.
			ctx.SaveReference(this, new GfxSerializer(backgroundBrush), BackgroundBrushRef);
			ctx.SaveReference(this, new GfxSerializer(leftBorderPen), LeftBorderPenRef);
			ctx.SaveReference(this, new GfxSerializer(topBorderPen), TopBorderPenRef);
			ctx.SaveReference(this, new GfxSerializer(rightBorderPen), RightBorderPenRef);
			ctx.SaveReference(this, new GfxSerializer(bottomBorderPen), BottomBorderPenRef);
		}

		internal void SaveToXml(XmlElement element, XmlPersistContext context)
		{
			context.WriteBrush(backgroundBrush, "BackgroundBrush", element);
			context.WritePen(leftBorderPen, "LeftBorderPen", element);
			context.WritePen(topBorderPen, "TopBorderPen", element);
			context.WritePen(rightBorderPen, "RightBorderPen", element);
			context.WritePen(bottomBorderPen, "BottomBorderPen", element);
		}

		internal void LoadFrom(BinaryReader reader, PersistContext ctx)
		{
			// These five calls match the five SaveReference calls in SaveTo. The fields are filled
			// later through SetReference, not from these calls' results.
			ctx.LoadReference(this);
			ctx.LoadReference(this);
			ctx.LoadReference(this);
			ctx.LoadReference(this);
			ctx.LoadReference(this);
		}

		internal void LoadFromXml(XmlElement element, XmlPersistContext context)
		{
			// The fields are assigned directly, bypassing the setters, so loading XML raises no
			// Changed event.
			backgroundBrush = context.ReadBrush("BackgroundBrush", element);
			leftBorderPen = context.ReadPen("LeftBorderPen", element);
			topBorderPen = context.ReadPen("TopBorderPen", element);
			rightBorderPen = context.ReadPen("RightBorderPen", element);
			bottomBorderPen = context.ReadPen("BottomBorderPen", element);
		}

		internal void SaveToJson(JsonObject obj, JsonPersistContext context)
		{
			// The brush is always written. Each pen is written only when it is non-null, as two
			// keys: its color, and its width under a thickness key.
			obj.Add("backgroundBrush", context.WriteBrush(BackgroundBrush));
			if (LeftBorderPen != null)
			{
				obj.Add("leftBorderPen", context.WriteColor(LeftBorderPen.Color));
				obj.Add("leftBorderThickness", LeftBorderPen.Width);
			}
			if (TopBorderPen != null)
			{
				obj.Add("topBorderPen", context.WriteColor(TopBorderPen.Color));
				obj.Add("topBorderThickness", TopBorderPen.Width);
			}
			if (RightBorderPen != null)
			{
				obj.Add("rightBorderPen", context.WriteColor(RightBorderPen.Color));
				obj.Add("rightBorderThickness", RightBorderPen.Width);
			}
			if (BottomBorderPen != null)
			{
				obj.Add("bottomBorderPen", context.WriteColor(BottomBorderPen.Color));
				obj.Add("bottomBorderThickness", BottomBorderPen.Width);
			}
		}

		internal void LoadFromJson(JsonObject obj, JsonPersistContext context)
		{
			// A missing key leaves the current value alone. Pens are changed in place, so each pen
			// must be non-null here, as the constructor ensures. For an object holding only
			// leftBorderThickness 2, the left pen keeps its color and its width becomes 2.
			if (obj.GetValue("backgroundBrush") != null)
				BackgroundBrush = context.ReadBrush(obj["backgroundBrush"]);
			if (obj.GetValue("leftBorderPen") != null)
				LeftBorderPen.Color = context.ReadColor(obj["leftBorderPen"]);
			if (obj.GetValue("leftBorderThickness") != null)
				LeftBorderPen.Width = (float)obj["leftBorderThickness"];
			if (obj.GetValue("topBorderPen") != null)
				TopBorderPen.Color = context.ReadColor(obj["topBorderPen"]);
			if (obj.GetValue("topBorderThickness") != null)
				TopBorderPen.Width = (float)obj["topBorderThickness"];
			if (obj.GetValue("rightBorderPen") != null)
				RightBorderPen.Color = context.ReadColor(obj["rightBorderPen"]);
			if (obj.GetValue("rightBorderThickness") != null)
				RightBorderPen.Width = (float)obj["rightBorderThickness"];
			if (obj.GetValue("bottomBorderPen") != null)
				BottomBorderPen.Color = context.ReadColor(obj["bottomBorderPen"]);
			if (obj.GetValue("bottomBorderThickness") != null)
				BottomBorderPen.Width = (float)obj["bottomBorderThickness"];
		}

		internal void SetReference(int refId, object obj)
		{
			// An ID outside 1 to 5 matches no case and is ignored. The as casts leave a field null
			// when the object has the wrong type.
			switch (refId)
			{
				case BackgroundBrushRef:
					backgroundBrush = obj as Brush;
					break;
				case LeftBorderPenRef:
					leftBorderPen = obj as Pen;
					break;
				case TopBorderPenRef:
					topBorderPen = obj as Pen;
					break;
				case RightBorderPenRef:
					rightBorderPen = obj as Pen;
					break;
				case BottomBorderPenRef:
					bottomBorderPen = obj as Pen;
					break;
			}
		}

		private void OnChanged(EventArgs e)
		{
			if(Changed != null)
				Changed(this, e);
		}

		private Brush backgroundBrush;
		private Pen leftBorderPen;
		private Pen topBorderPen;
		private Pen rightBorderPen;
		private Pen bottomBorderPen;

		/// <summary>
		/// Gets or sets the background brush of a lane structure.
		/// </summary>
		public virtual Brush BackgroundBrush
		{
			get { return backgroundBrush; }
			set
			{
				// Assigning a value that is == to the current one returns early, so no Changed
				// event is raised.
				if(backgroundBrush == value)
					return;
				backgroundBrush = value;
				OnChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Gets or sets the pen of the left border of a lane structure.
		/// </summary>
		public virtual Pen LeftBorderPen
		{
			get { return leftBorderPen; }
			set
			{
				if(leftBorderPen == value)
					return;
				leftBorderPen = value;
				OnChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Gets or sets the pen of the top border of a lane structure.
		/// </summary>
		public virtual Pen TopBorderPen
		{
			get { return topBorderPen; }
			set
			{
				if(topBorderPen == value)
					return;
				topBorderPen = value;
				OnChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Gets or sets the pen of the right border of a lane structure.
		/// </summary>
		public virtual Pen RightBorderPen
		{
			get { return rightBorderPen; }
			set
			{
				if(rightBorderPen == value)
					return;
				rightBorderPen = value;
				OnChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Gets or sets the pen of the bottom border of a lane structure.
		/// </summary>
		public virtual Pen BottomBorderPen
		{
			get { return bottomBorderPen; }
			set
			{
				if(bottomBorderPen == value)
					return;
				bottomBorderPen = value;
				OnChanged(EventArgs.Empty);
			}
		}
	}
}
