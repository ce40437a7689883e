/*
 * Holds the pens and brushes used to draw selection handles, dashed and hatched selection frames,
 * shape control points and the rotation handle. The static constructor builds the shared defaults
 * for the handle pen, hatch, pattern and control-point brushes. Each instance builds its own
 * default handle brush and dash pen, which MarkDefault can replace. Every instance starts from
 * Clone() results of these defaults, and each ShouldSerializeX/ResetX pair compares against or
 * restores them. The style is persisted three ways: binary through IPersists, where brushes travel
 * as numbered references, and also XML and JSON.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using Obvebex.MindFusion.Drawing;
using Obvebex.MindFusion.Json;
using Pen = Obvebex.MindFusion.Drawing.Pen;
using Brush = Obvebex.MindFusion.Drawing.Brush;
using SolidBrush = Obvebex.MindFusion.Drawing.SolidBrush;
using HatchBrush = Obvebex.MindFusion.Drawing.HatchBrush;

namespace Obvebex.MindFusion.Diagramming
{
    /// <summary>
    /// Specifies how handles of selected objects are rendered.
    /// </summary>
	public class HandlesVisualStyle : IPersists
	{
		/// <summary>
		/// Class id.
		/// </summary>
		internal const int ClassId = 56;

        /// <summary>
        /// Runs once per type, so these four defaults are shared by every instance. Instances
        /// receive Clone() results, not these objects.
        /// </summary>
        static HandlesVisualStyle()
        {
			defHandlePen = new Pen(Color.Black, 0);
			defHatchBrush = new HatchBrush(HatchStyle.BackwardDiagonal, Color.Black, Color.White);
			// The second color is black at alpha 50 of 255, giving the 50% pattern a translucent
			// background.
			defPatternBrush = new HatchBrush(HatchStyle.Percent50, Color.Black, Color.FromArgb(50, Color.Black));
            defControlPointBrush = new SolidBrush(Color.Yellow);
        }

        /// <summary>
        /// Creates a new instance of the HandlesVisualStyle class.
        /// </summary>
        public HandlesVisualStyle()
		{
			// These two defaults are per-instance, unlike the static ones, because MarkDefault
			// overwrites them for this instance only.
			defHandleBrush = new SolidBrush(Color.White);
			defDashPen = new Pen(new HatchBrush(HatchStyle.DarkDownwardDiagonal, Color.White, Color.Black), 0);

			// Every field except rotationHandleBrush starts as a clone of its default.
			// rotationHandleBrush stays null until set.
			handlePen = defHandlePen.Clone() as Pen;
			dashPen = defDashPen.Clone() as Pen;
			handleBrush = defHandleBrush.Clone() as Brush;
            controlPointBrush = defControlPointBrush.Clone() as Brush;
			hatchBrush = defHatchBrush.Clone() as Brush;
			patternBrush = defPatternBrush.Clone() as Brush;
		}

		private Pen handlePen;
		private Pen dashPen;
		private Brush handleBrush;
        private Brush rotationHandleBrush;
		private Brush controlPointBrush;
		private Brush hatchBrush;
		private Brush patternBrush;

		private static readonly Pen defHandlePen;
        private static readonly Brush defControlPointBrush;
        private static readonly Brush defHatchBrush;
        private static readonly Brush defPatternBrush;

		private Brush defHandleBrush;
		private Pen defDashPen;

		#region IPersists Members

		/// <summary>
		/// Write order is handle pen, handle brush (ref 1), dash pen, hatch brush (ref 2), pattern
		/// brush (ref 3), control-point brush (ref 4). LoadFrom reads in the same sequence, so any
		/// change here must be mirrored there. rotationHandleBrush is not part of the binary form.
		/// </summary>
		void IPersists.SaveTo(BinaryWriter writer, PersistContext ctx)
		{
			ctx.SaveObject(new GfxSerializer(handlePen));
			ctx.SaveReference(this, new GfxSerializer(handleBrush), 1);
			ctx.SaveObject(new GfxSerializer(dashPen));
			ctx.SaveReference(this, new GfxSerializer(hatchBrush), 2);
			ctx.SaveReference(this, new GfxSerializer(patternBrush), 3);
            ctx.SaveReference(this, new GfxSerializer(controlPointBrush), 4);
		}

		/// <summary>
		/// Pens are read inline, but each LoadReference only registers this object. The brush is
		/// assigned later through SetReference using the id written by SaveTo.
		/// </summary>
		void IPersists.LoadFrom(BinaryReader reader, PersistContext ctx)
		{
			handlePen = ctx.LoadObject() as Pen;
            ctx.LoadReference(this);			
			dashPen = ctx.LoadObject() as Pen;
			ctx.LoadReference(this);
            ctx.LoadReference(this);
			// Files with FileVersion 53 or lower hold only three references. For them,
			// controlPointBrush keeps the clone made by the constructor.
			if (ctx.FileVersion > 53)
				ctx.LoadReference(this);
		}

		/// <summary>
		/// Ids match those passed to SaveReference in SaveTo. An unknown id is ignored, and a
		/// non-Brush object is stored as null because of the as cast.
		/// </summary>
		void IPersists.SetReference(int refId, object obj, PersistContext ctx)
		{
			switch (refId)
			{
				case 1: handleBrush = obj as Brush; break;
				case 2: hatchBrush = obj as Brush; break;
				case 3: patternBrush = obj as Brush; break;
                case 4: controlPointBrush = obj as Brush; break;
			}
		}

		/// <summary>
		/// Returns 56, the ClassId constant, for the persistence context.
		/// </summary>
		int IPersists.GetClassId()
		{
			return ClassId;
		}
        #endregion

        /// <summary>
        /// Saves the handle style inside a child XML element of the document.
        /// </summary>
        /// <param name="elementName">Root element's name.</param>
        /// <param name="parentElement">Parent XML element.</param>
        /// <param name="context">XML serialization context.</param>
        public void SaveToXml(string elementName, XmlElement parentElement, XmlPersistContext context)
        {
            // Writes six child entries under a new element. rotationHandleBrush is not written to
            // XML.
            var element = context.AddChildElement(elementName, parentElement);

            context.WritePen(handlePen, "HandlePen", element);
            context.WriteBrush(handleBrush, "HandleBrush", element);

            context.WritePen(dashPen, "DashPen", element);

            context.WriteBrush(hatchBrush, "HatchBrush", element);
            context.WriteBrush(patternBrush, "PatternBrush", element);
            context.WriteBrush(controlPointBrush, "ControlPointBrush", element);
        }

        /// <summary>
        /// Loads the handle style from an XML element of the document.
        /// </summary>
        /// <param name="elementName">Name of the root element to load from.</param>
        /// <param name="colorElementName">Name of the color element to use.</param>
        /// <param name="parentElement">Parent XML element.</param>
        /// <param name="context">XML serialization context.</param>
        public void LoadFromXml(string elementName, string colorElementName, XmlElement parentElement, XmlPersistContext context)
        {
            // elementName is evaluated as an XPath relative to parentElement. The first match is
            // used.
            XmlElement node = parentElement.SelectSingleNode(elementName) as XmlElement;
            if(node != null)
            {
                handlePen = context.ReadPen("HandlePen", node);
                handleBrush = context.ReadBrush("HandleBrush", node);

                dashPen = context.ReadPen("DashPen", node);
                hatchBrush = context.ReadBrush("HatchBrush", node);
                patternBrush = context.ReadBrush("PatternBrush", node);

                controlPointBrush = context.ReadBrush("ControlPointBrush", node);
            }
            else
            {
                // Backward compatibility - load from a single color parameter
                Color c = context.ReadColor(colorElementName, parentElement);
                // Older documents store a single color. It becomes a new solid handle brush and is
                // written into the existing dash pen, so dashPen must already be non-null. The
                // other pens and brushes keep their current values.
                handleBrush = new SolidBrush(c);
                dashPen.Color = c;
            }
        }

        protected internal void SaveToJson(JsonObject obj, JsonPersistContext context)
        {
            // The five brushes are written under fixed keys whatever their value. The getters are
            // used here, not the fields.
            obj.Add("handleBrush", context.WriteBrush(HandleBrush));
            obj.Add("hatchBrush", context.WriteBrush(HatchBrush));
            obj.Add("patternBrush", context.WriteBrush(PatternBrush));
            obj.Add("controlPointBrush", context.WriteBrush(ControlPointBrush));
            obj.Add("rotationHandleBrush", context.WriteBrush(RotationHandleBrush));

            // Each pen is written only when non-null. Its width and dash style go under separate
            // keys so LoadFromJson can apply them after the pen itself.
            if (HandlePen != null)
            {
                obj.Add("handleStroke", context.WritePen(HandlePen));
                obj.Add("handleStrokeThickness", (JsonValue)HandlePen.Width);
                obj.Add("handleStrokeDashStyle", context.WriteEnum(HandlePen.DashStyle));
            }

            if (DashPen != null)
            {
                obj.Add("dashStroke", context.WritePen(DashPen));
                obj.Add("dashStrokeThickness", (JsonValue)DashPen.Width);
                obj.Add("dashStrokeDashStyle", context.WriteEnum(DashPen.DashStyle));
            }
        }

        protected internal virtual void LoadFromJson(JsonObject obj, JsonPersistContext context)
        {
            // Each brush key is read only if present. When ReadBrush yields null, the ?? keeps the
            // current brush, so a bad value never clears one.
            if (obj.ContainsKey("handleBrush"))
                HandleBrush = context.ReadBrush(obj["handleBrush"]) ?? HandleBrush;

            if (obj.ContainsKey("hatchBrush"))
                HatchBrush = context.ReadBrush(obj["hatchBrush"]) ?? HatchBrush;
            
            if (obj.ContainsKey("patternBrush"))
                PatternBrush = context.ReadBrush(obj["patternBrush"]) ?? PatternBrush;
            
            if (obj.ContainsKey("controlPointBrush"))
                ControlPointBrush = context.ReadBrush(obj["controlPointBrush"]) ?? ControlPointBrush;
            
            if (obj.ContainsKey("rotationHandleBrush"))
                RotationHandleBrush = context.ReadBrush(obj["rotationHandleBrush"]) ?? RotationHandleBrush;

            // Unlike the brushes, the pen is replaced without a fallback.
            if (obj.ContainsKey("handleStroke"))
                HandlePen = context.ReadPen(obj["handleStroke"]);

            // This applies to whichever pen is current, so it must follow the handleStroke step.
            // Example: {"handleStroke": …, "handleStrokeThickness": 2} creates the new pen and
            // then sets its width to 2. With only "handleStrokeThickness": 2, the existing pen is
            // changed in place.
            if (obj.ContainsKey("handleStrokeThickness"))
                HandlePen.Width = (float)obj["handleStrokeThickness"];

            if (obj.ContainsKey("handleStrokeDashStyle"))
                HandlePen.DashStyle = (DashStyle)context.ReadEnum(obj["handleStrokeDashStyle"]);
            
            if (obj.ContainsKey("dashStroke"))
                DashPen = context.ReadPen(obj["dashStroke"]);

            // Same ordering rule as the handle pen: thickness and dash style land on the pen set
            // just above, or on the current one.
            if (obj.ContainsKey("dashStrokeThickness"))
                DashPen.Width = (float)obj["dashStrokeThickness"];

            if (obj.ContainsKey("dashStrokeDashStyle"))
                DashPen.DashStyle = (DashStyle)context.ReadEnum(obj["dashStrokeDashStyle"]);
        }

        #region Properties

        /// <summary>
        /// Gets or sets a Pen used to draw the border of selection handles.
        /// </summary>
        [Description("Specifies a Pen used to draw the border of selection handles.")]
        public Pen HandlePen
		{
			get { return handlePen; }
			set { handlePen = value; }
		}

		/// <summary>
		/// These methods follow the ShouldSerializeX/ResetX naming that System.ComponentModel
		/// discovers by reflection. They stay private.
		/// </summary>
		private bool ShouldSerializeHandlePen()
		{
			// True when the pen differs from the static default, by whatever Equals the Pen type
			// defines.
			return !defHandlePen.Equals(handlePen);
		}

		private void ResetHandlePen()
		{
			handlePen = defHandlePen.Clone() as Pen;
		}

        /// <summary>
        /// Gets or sets a Pen used to draw handle frames.
        /// </summary>
        [Description("Specifies a Pen used to draw dashed selection frames.")]
        public Pen DashPen
		{
			get { return dashPen; }
			set { dashPen = value; }
		}

		private bool ShouldSerializeDashPen()
		{
			// Compares with the per-instance defDashPen. After MarkDefault, the pen captured there
			// counts as the default.
			return !defDashPen.Equals(dashPen);
		}

		private void ResetDashPen()
		{
			dashPen = defDashPen.Clone() as Pen;
		}

        /// <summary>
        /// Gets or sets a Brush used to fill the interior of selection handles.
        /// </summary>
        [Description("Specifies a Brush used to fill the interior of selection handles.")]
        public Brush HandleBrush
		{
			get { return handleBrush; }
			set { handleBrush = value; }
		}

        private bool ShouldSerializeHandleBrush()
        {
            // Like the dash pen, this checks against the per-instance default, which MarkDefault
            // can move.
            return !defHandleBrush.Equals(handleBrush);
        }

		private void ResetHandleBrush()
		{
			handleBrush = defHandleBrush.Clone() as Brush;
		}

        /// <summary>
        /// Gets or sets a Brush used to fill the interior of the rotation handle.
        /// </summary>
        [Description("Specifies a Brush used to fill the interior of the rotation handle.")]
        public Brush RotationHandleBrush
        {
            get { return rotationHandleBrush; }
            set { rotationHandleBrush = value; }
        }

        private bool ShouldSerializeRotationHandleBrush()
        {
            // The rotation brush has no default object. null means unset, so only a non-null value
            // is worth saving.
            return rotationHandleBrush != null;
        }

        private void ResetRotationHandleBrush()
        {
            // Reset returns to the unset state rather than to a cloned default.
            rotationHandleBrush = null;
        }

		/// <summary>
		/// Specifies a Brush used to fill the interior of shape control points.
		/// </summary>
        [Description("Specifies a Brush used to fill the interior of shape control points.")]
        public Brush ControlPointBrush
		{
			get { return controlPointBrush; }
			set { controlPointBrush = value; }
		}

		private bool ShouldSerializeControlPointBrush()
		{
			// Compared with the shared static default, which MarkDefault does not affect.
			return !defControlPointBrush.Equals(controlPointBrush);
		}

		private void ResetControlPointBrush()
		{
			controlPointBrush = defControlPointBrush.Clone() as Brush;
		}

		/// <summary>
		/// Specifies a Brush used to fill the interior of hatch frames.
		/// </summary>
        [Description("Specifies a Brush used to draw hatch frames.")]
        public Brush HatchBrush
		{
			get { return hatchBrush; }
			set { hatchBrush = value; }
		}

        private bool ShouldSerializeHatchBrush()
        {
            return !defHatchBrush.Equals(hatchBrush);
        }

		private void ResetHatchBrush()
		{
			// Restores a clone, so the field is never the shared static default object itself.
			hatchBrush = defHatchBrush.Clone() as Brush;
		}

		/// <summary>
		/// Specifies a Brush used to draw selection frames for the MoveOnly style.
		/// </summary>
        [Description("Specifies a Brush used to draw selection frames for the MoveOnly style.")]
        public Brush PatternBrush
		{
			get { return patternBrush; }
			set { patternBrush = value; }
		}

		private bool ShouldSerializePatternBrush()
		{
			// True when the pattern brush differs from the shared 50% pattern default.
			return !defPatternBrush.Equals(patternBrush);
		}

		private void ResetPatternBrush()
		{
			patternBrush = defPatternBrush.Clone() as Brush;
		}

        #endregion

        /// <summary>
        /// Takes a snapshot of the current handle brush and dash pen as this instance's defaults.
        /// Afterwards ShouldSerializeHandleBrush and ShouldSerializeDashPen return false until
        /// these change, and both Reset methods restore the snapshot. Both fields must be non-null
        /// when this is called. The other properties keep the static defaults.
        /// </summary>
        internal void MarkDefault()
		{
			defHandleBrush = handleBrush.Clone() as Brush;
			defDashPen = dashPen.Clone() as Pen;
		}
	}
}
