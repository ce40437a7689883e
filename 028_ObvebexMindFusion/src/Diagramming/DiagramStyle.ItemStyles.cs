/*
 * Defines the style objects that carry font, fill, stroke, shadow and text settings for diagram
 * items, with a link variant, a node variant and several node subtypes, each holding one preset
 * Default. Every value lives in the inherited Style store under a key that each constructor
 * obtains from RegisterProperty, and the typed accessors only cast GetValue results or forward to
 * SetValue. SaveToJson writes an entry only for properties that report a value, under JSON keys
 * that LoadFromJson reads back. Subclass overrides call the base method first and then handle
 * their own keys. Node styles add a per-instance effects list, and the link style adds head stroke
 * settings.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using Obvebex.MindFusion.Json;
using Obvebex.MindFusion.Diagramming;
using SolidBrush = Obvebex.MindFusion.Drawing.SolidBrush;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Represents a style (fill and stroke colors, line width and dashstyle).
	/// </summary>
	public class DiagramItemStyle : Obvebex.MindFusion.Diagramming.Style
	{	
		/// <summary>
		/// Gets or sets the name of font used for text.
		/// </summary>
		public string FontFamily
		{
			// The key passed here is the object RegisterProperty returned in the constructor, so
			// the accessors work only after that constructor has run; every accessor below follows
			// the same pattern.
			get { return (string)GetValue( fontFamilyProperty ); }
			set { SetValue( fontFamilyProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the size of the font used for text.
		/// </summary>
		public float FontSize 
		{
			// The stored object is unboxed straight to float, so it must be a boxed float; values
			// set through this setter satisfy that.
			get { return (float)GetValue ( fontSizeProperty ); }
			set { SetValue ( fontSizeProperty, value ); }
		}
		
		/// <summary>
		/// Gets or sets the style of the font used for text.
		/// </summary>
		public FontStyle FontStyle
		{
			get { return (FontStyle)GetValue( fontStyleProperty ); }
			set { SetValue( fontStyleProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the unit used when rendering text.
		/// </summary>
		public GraphicsUnit FontUnit
		{
			get { return (GraphicsUnit)GetValue( fontUnitProperty ); }
			set { SetValue( fontUnitProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the brush used to fill diagram items.
		/// </summary>
		public Obvebex.MindFusion.Drawing.Brush Brush
		{
			get { return (Obvebex.MindFusion.Drawing.Brush)GetValue( brushProperty ); }
			set { SetValue( brushProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the brush used to stroke diagram items.
		/// </summary>
		public Obvebex.MindFusion.Drawing.Brush Stroke
		{
			get { return (Obvebex.MindFusion.Drawing.Brush)GetValue( strokeProperty ); }
			set { SetValue( strokeProperty, value ); }
		}

		/// <summary>
		/// Gets or sets line thickness for diagram items.
		/// </summary>
		public double StrokeThickness
		{
			// LoadFromJson casts the JSON value to double before assigning it here, which keeps
			// the stored type matching this unboxing cast.
			get { return (double)GetValue( strokeThicknessProperty ); }
			set { SetValue( strokeThicknessProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the dash style for stroking diagram items.
		/// </summary>
		public DashStyle StrokeDashStyle
		{
			get { return (DashStyle)GetValue( strokeDashStyleProperty ); }
			set { SetValue( strokeDashStyleProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the color used for rendering node shadows.
		/// </summary>
		public Obvebex.MindFusion.Drawing.Brush ShadowBrush
		{
			get { return (Obvebex.MindFusion.Drawing.Brush)GetValue( shadowBrushProperty ); }
			set { SetValue( shadowBrushProperty, value ); }
		}

		/// <summary>
		/// Gets or sets color for rendering diagram items' text.
		/// </summary>
		public Obvebex.MindFusion.Drawing.Brush TextBrush
		{
			get { return (Obvebex.MindFusion.Drawing.Brush)GetValue( textBrushProperty ); }
			set { SetValue( textBrushProperty, value ); }
		}

		/// <summary>
		/// Preset for plain item styles, filled once by the static constructor; each subclass
		/// declares its own Default of its own type, which hides this field rather than replacing
		/// it.
		/// </summary>
		static internal readonly DiagramItemStyle Default;

		/// <summary>
		/// Runs once before the type is first used and assigns all ten registered properties, so
		/// the preset has a value for every key.
		/// </summary>
		static DiagramItemStyle()
		{
			// The protected constructor is reachable here because this code is inside the class
			// itself.
			Default = new DiagramItemStyle();

			Default.FontFamily = "Microsoft Sans Serif";
			Default.FontSize = 9;
			Default.FontStyle = FontStyle.Regular;
            Default.FontUnit = GraphicsUnit.Point;

			// Three-argument FromArgb yields an opaque color with alpha 255.
			Default.Brush = new SolidBrush( Color.FromArgb(120, 220, 255) );
			Default.Stroke = new SolidBrush( Color.Black );
			Default.StrokeThickness = 0;
			Default.StrokeDashStyle = DashStyle.Solid;
			// Two-argument FromArgb keeps DarkGray's RGB channels and sets alpha to 150, so
			// shadows are drawn partly transparent.
			Default.ShadowBrush = new SolidBrush( Color.FromArgb(150, Color.DarkGray ) );
			Default.TextBrush = new SolidBrush( Color.Black );
		}

		/// <summary>
		/// Registers one key per property under the same names that SaveToJson and LoadFromJson
		/// pass to GetProperty, so a renamed string here would break those lookups. Derived
		/// constructors run after this one and add their own keys.
		/// </summary>
		protected DiagramItemStyle()
		{
			fontFamilyProperty = RegisterProperty( "FontFamily" );
			fontSizeProperty = RegisterProperty( "FontSize" );
			fontStyleProperty = RegisterProperty( "FontStyle" );
			fontUnitProperty = RegisterProperty( "FontUnit" );
			brushProperty = RegisterProperty( "Brush" );
			strokeProperty = RegisterProperty( "Stroke" );
			strokeThicknessProperty = RegisterProperty( "StrokeThickness" );
			strokeDashStyleProperty = RegisterProperty( "StrokeDashStyle" );
			shadowBrushProperty = RegisterProperty( "ShadowBrush" );
			textBrushProperty = RegisterProperty( "TextBrush" );
		}

		/// <summary>
		/// Instance fields with no initializer, so each holds the key its own instance registered
		/// and stays null until the constructor assigns it.
		/// </summary>
		private object fontFamilyProperty;
		private object fontSizeProperty;
		private object fontStyleProperty;
		private object fontUnitProperty;
		private object brushProperty;
		private object strokeProperty;
		private object strokeThicknessProperty;
		private object strokeDashStyleProperty;
		private object shadowBrushProperty;
		private object textBrushProperty;

		/// <summary>
		/// Properties without a value are left out, so loading the result later leaves them at
		/// whatever the target style already holds. Several JSON keys differ from the property
		/// names: TextBrush becomes textColor, ShadowBrush becomes shadowColor and FontFamily
		/// becomes fontName. FontUnit is neither written here nor read back.
		/// </summary>
		protected internal virtual void SaveToJson( JsonObject obj, JsonPersistContext context )
		{
			if ( GetProperty( "Brush" ).HasValue )
				obj.Add( "brush", context.WriteBrush( Brush ) );

			// Stroke, TextBrush and ShadowBrush go through WriteBrushColor, while only the fill
			// Brush uses WriteBrush. LoadFromJson pairs them with ReadBrushColor and ReadBrush in
			// the same way, and each pair must stay matched.
			if ( GetProperty( "Stroke" ).HasValue )
				obj.Add( "stroke", context.WriteBrushColor( Stroke ) );

			if ( GetProperty( "StrokeThickness" ).HasValue )
				obj.Add( "strokeThickness", (double)StrokeThickness );

			if ( GetProperty( "StrokeDashStyle" ).HasValue )
				obj.Add( "strokeDashStyle", context.WriteEnum( StrokeDashStyle ) );

			if ( GetProperty( "TextBrush" ).HasValue )
				obj.Add( "textColor", context.WriteBrushColor( TextBrush ) );

			if ( GetProperty( "ShadowBrush" ).HasValue )
				obj.Add( "shadowColor", context.WriteBrushColor( ShadowBrush ) );

			if ( GetProperty( "FontFamily" ).HasValue )
				obj.Add( "fontName", FontFamily );

			// ConvertFontSize receives the whole style rather than just the FontSize number, so
			// the conversion can draw on other values the style holds.
			if ( GetProperty( "FontSize" ).HasValue )
				obj.Add( "fontSize", context.ConvertFontSize( this ) );
					
			if ( GetProperty( "FontStyle" ).HasValue )
				obj.Add( "fontStyle", context.WriteEnum( FontStyle ) );
		}

		/// <summary>
		/// Each key is optional, and a missing key leaves the current value untouched, so loading a
		/// partial object only overwrites what it contains. The keys must mirror those SaveToJson
		/// writes.
		/// </summary>
		protected internal virtual void LoadFromJson( JsonObject obj, JsonPersistContext context )
		{
			if ( obj.GetValue( "brush" ) != null )
				Brush = context.ReadBrush( obj["brush"] );

			if ( obj.GetValue( "stroke" ) != null )
				Stroke = context.ReadBrushColor( obj["stroke"] );

			if ( obj.GetValue( "strokeThickness" ) != null )
				StrokeThickness = (double)obj["strokeThickness"];

			if ( obj.GetValue( "strokeDashStyle" ) != null )
				StrokeDashStyle = (DashStyle)context.ReadEnum( obj["strokeDashStyle"] );

			if ( obj.GetValue( "textColor" ) != null )
				TextBrush = context.ReadBrushColor( obj["textColor"] );

			if ( obj.GetValue( "shadowColor" ) != null )
				ShadowBrush = context.ReadBrushColor( obj["shadowColor"] );

			// FontFamily and FontSize are set through the entry looked up by name instead of the
			// typed setters, so these strings must match the names registered in the constructor.
			if ( obj.GetValue( "fontName" ) != null )
				GetProperty( "FontFamily" ).SetValue( (string)obj["fontName"] );

			// Uses the ConvertFontSize overload that takes the JSON value, the counterpart to the
			// call that passed the whole style when saving.
			if ( obj.GetValue( "fontSize" ) != null )
				GetProperty( "FontSize" ).SetValue( context.ConvertFontSize( obj["fontSize"] ) );

			if ( obj.GetValue( "fontStyle" ) != null )
				FontStyle = (FontStyle)context.ReadEnum( obj["fontStyle"] );
		}
	}

	/// <summary>
	/// Base for every node style; it adds an Effects list on top of the ten item properties.
	/// </summary>
	public class DiagramNodeStyle : DiagramItemStyle
	{
		/// <summary>
		/// Gets the effects applied to node's geometry when displaying it.
		/// </summary>
		public System.Collections.Generic.IList<NodeEffect> Effects 
		{
			// There is no setter: the list is created in the constructor, and callers change its
			// contents rather than replacing it.
			get { return (System.Collections.Generic.IList<NodeEffect>)GetValue( effectsProperty ); }
		}

		/// <summary>
		/// Holds the same values as the item preset but is a separate instance that also carries an
		/// empty Effects list.
		/// </summary>
		static internal readonly DiagramNodeStyle Default;

		static DiagramNodeStyle()
		{
			Default = new DiagramNodeStyle();

			Default.FontFamily = "Microsoft Sans Serif";
			Default.FontSize = 9;
			Default.FontStyle = FontStyle.Regular;
            Default.FontUnit = GraphicsUnit.Point;

			Default.Brush = new SolidBrush( Color.FromArgb(120, 220, 255) );
			Default.Stroke = new SolidBrush( Color.Black );
			Default.StrokeThickness = 0;
			Default.StrokeDashStyle = DashStyle.Solid;
			Default.ShadowBrush = new SolidBrush( Color.FromArgb(150, Color.DarkGray ) );
			Default.TextBrush = new SolidBrush( Color.Black );
		}

		/// <summary>
		/// Each instance gets its own new collection, so adding an effect to one style does not
		/// affect another style or any preset.
		/// </summary>
		protected DiagramNodeStyle()
		{
			effectsProperty = RegisterProperty( "Effects" );
			SetValue( effectsProperty, new ObservableCollection<NodeEffect>() );
		}

		private object effectsProperty;

		/// <summary>
		/// Base entries are written first. The effects array is always added, even when the list is
		/// empty, because no HasValue check guards it.
		/// </summary>
		protected internal override void SaveToJson( JsonObject obj, JsonPersistContext context )
		{
			base.SaveToJson( obj, context );

			ArrayList effects = new ArrayList();

			foreach ( NodeEffect effect in Effects )
			{
                effects.Add( context.WriteEffect( effect ) );
			}

			obj.Add( "effects", new JsonValue( effects ) );
		}

		/// <summary>
		/// When the effects key is present, the current list is cleared and refilled in JSON order.
		/// For example, loading two saved effects into a style that holds one leaves exactly those
		/// two. When the key is absent, the existing effects stay.
		/// </summary>
		protected internal override void LoadFromJson( JsonObject obj, JsonPersistContext context )
		{
			base.LoadFromJson( obj, context );

			if ( obj.GetValue( "effects" ) != null )
			{
				ArrayList jsonEffects = obj["effects"].ToArrayList();

				Effects.Clear();

				// The count is read once because the JSON array does not change while the loop
				// runs.
				for ( int i = 0, count = jsonEffects.Count; i < count; i++ )
				{
					// Each raw array element is wrapped in a JsonValue, because ReadEffect takes
					// that type, not the bare element.
					Effects.Add( context.ReadEffect( new JsonValue( jsonEffects[i] ) ) );
				}
			}
		}
	}

	/// <summary>
	/// Link style with a public constructor; it adds stroke brush, thickness and dash settings for
	/// link heads to the ten item properties.
	/// </summary>
	public class DiagramLinkStyle : DiagramItemStyle
	{
		/// <summary>
		/// Gets or sets the brush used to stroke link heads.
		/// </summary>
		public Obvebex.MindFusion.Drawing.Brush HeadStroke
		{
			get { return (Obvebex.MindFusion.Drawing.Brush)GetValue( headStrokeProperty ); }
			set { SetValue( headStrokeProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the width of the pen used to stroke link heads.
		/// </summary>
		public double HeadStrokeThickness
		{
			get { return (double)GetValue( headStrokeThicknessProperty ); }
			set { SetValue( headStrokeThicknessProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the dash style of the pen used to stroke link heads.
		/// </summary>
		public DashStyle HeadStrokeDashStyle
		{
			get { return (DashStyle)GetValue( headStrokeDashStyleProperty ); }
			set { SetValue( headStrokeDashStyleProperty, value ); }
		}

		static internal readonly DiagramLinkStyle Default;

		/// <summary>
		/// Assigns the head stroke values alongside the base ones, giving all thirteen keys a value
		/// in this preset.
		/// </summary>
		static DiagramLinkStyle()
		{
			Default = new DiagramLinkStyle();

			Default.FontFamily = "Microsoft Sans Serif";
			Default.FontSize = 9;
			Default.FontStyle = FontStyle.Regular;
            Default.FontUnit = GraphicsUnit.Point;

			Default.Brush = new SolidBrush( Color.FromArgb(120, 220, 255) );
			Default.Stroke = new SolidBrush( Color.Black );
			Default.StrokeThickness = 0;
			Default.StrokeDashStyle = DashStyle.Solid;
			Default.ShadowBrush = new SolidBrush( Color.FromArgb(150, Color.DarkGray ) );
			Default.HeadStroke = new SolidBrush( Color.Black );
			Default.HeadStrokeThickness = 0;
			Default.HeadStrokeDashStyle = DashStyle.Solid;
			Default.TextBrush = new SolidBrush( Color.Black );
		}

		/// <summary>
		/// The base constructor has already registered the ten item keys, so this adds three more,
		/// whose names must match the GetProperty strings in SaveToJson.
		/// </summary>
		public DiagramLinkStyle()
		{
			headStrokeProperty = RegisterProperty( "HeadStroke" );
			headStrokeThicknessProperty = RegisterProperty( "HeadStrokeThickness" );
			headStrokeDashStyleProperty = RegisterProperty( "HeadStrokeDashStyle" );
		}

		private object headStrokeProperty;
		private object headStrokeThicknessProperty;
		private object headStrokeDashStyleProperty;

		/// <summary>
		/// Head entries follow the base entries in the same object, and HeadStroke is written as a
		/// brush color like Stroke.
		/// </summary>
		protected internal override void SaveToJson( JsonObject obj, JsonPersistContext context )
		{
			base.SaveToJson( obj, context );

			if ( GetProperty( "HeadStroke" ).HasValue )
				obj.Add( "headStroke", context.WriteBrushColor( HeadStroke ) );

			if ( GetProperty( "HeadStrokeThickness" ).HasValue )
				obj.Add( "headStrokeThickness", (double)HeadStrokeThickness );

			if ( GetProperty( "HeadStrokeDashStyle" ).HasValue )
				obj.Add( "headStrokeDashStyle", context.WriteEnum( HeadStrokeDashStyle ) );
		}

		/// <summary>
		/// Like the base method, each head key is optional and leaves the current value when it is
		/// missing.
		/// </summary>
		protected internal override void LoadFromJson( JsonObject obj, JsonPersistContext context )
		{
			base.LoadFromJson( obj, context );

			if ( obj.GetValue( "headStroke" ) != null )
				HeadStroke = context.ReadBrushColor( obj["headStroke"] );

			if ( obj.GetValue( "headStrokeThickness" ) != null )
				HeadStrokeThickness = (double)obj["headStrokeThickness"];

			if ( obj.GetValue( "headStrokeDashStyle" ) != null )
				HeadStrokeDashStyle = (DashStyle)context.ReadEnum( obj["headStrokeDashStyle"] );
		}
	}

	/// <summary>
	/// Declares no constructor, so the implicit one chains to the node style constructor and the
	/// type gets the item keys plus Effects; only its preset fill color differs from the node
	/// preset.
	/// </summary>
	public class ShapeNodeStyle : DiagramNodeStyle
	{
		static internal readonly ShapeNodeStyle Default;

		static ShapeNodeStyle()
		{
			Default = new ShapeNodeStyle();

			Default.FontFamily = "Microsoft Sans Serif";
			Default.FontSize = 9;
			Default.FontStyle = FontStyle.Regular;
            Default.FontUnit = GraphicsUnit.Point;

			Default.Brush = new SolidBrush( Color.FromArgb(220, 220, 255) );
			Default.Stroke = new SolidBrush( Color.Black );
			Default.StrokeThickness = 0;
			Default.StrokeDashStyle = DashStyle.Solid;
			Default.ShadowBrush = new SolidBrush( Color.FromArgb(150, Color.DarkGray ) );
			Default.TextBrush = new SolidBrush( Color.Black );
		}
	}

	/// <summary>
	/// Same shape as ShapeNodeStyle: no extra properties, and a preset with the same fill color.
	/// </summary>
	public class FreeFormNodeStyle : DiagramNodeStyle
	{
		static internal readonly FreeFormNodeStyle Default;

		static FreeFormNodeStyle()
		{
			Default = new FreeFormNodeStyle();

			Default.FontFamily = "Microsoft Sans Serif";
			Default.FontSize = 9;
			Default.FontStyle = FontStyle.Regular;
            Default.FontUnit = GraphicsUnit.Point;

			Default.Brush = new SolidBrush( Color.FromArgb(220, 220, 255) );
			Default.Stroke = new SolidBrush( Color.Black );
			Default.StrokeThickness = 0;
			Default.StrokeDashStyle = DashStyle.Solid;
			Default.ShadowBrush = new SolidBrush( Color.FromArgb(150, Color.DarkGray ) );
			Default.TextBrush = new SolidBrush( Color.Black );
		}
	}

	/// <summary>
	/// Adds cell text and caption background brushes. It has no SaveToJson or LoadFromJson
	/// override, and the inherited ones do not name these two properties, so they are not written
	/// to or read from JSON.
	/// </summary>
	public class TableNodeStyle : DiagramNodeStyle
	{
		/// <summary>
		/// Gets or sets the color used for rendering text in node cells.
		/// </summary>
		public Obvebex.MindFusion.Drawing.Brush CellTextBrush
		{
			get { return (Obvebex.MindFusion.Drawing.Brush)GetValue( cellTextBrushProperty ); }
			set { SetValue( cellTextBrushProperty, value ); }
		}

		/// <summary>
		/// Gets or sets the background brush used for rendering table caption.
		/// </summary>
		public Obvebex.MindFusion.Drawing.Brush CaptionBackBrush
		{
			get { return (Obvebex.MindFusion.Drawing.Brush)GetValue( captionBackBrushProperty ); }
			set { SetValue( captionBackBrushProperty, value ); }
		}

		static internal readonly TableNodeStyle Default;

		static TableNodeStyle()
		{
			Default = new TableNodeStyle();

			Default.FontFamily = "Microsoft Sans Serif";
			Default.FontSize = 9;
			Default.FontStyle = FontStyle.Regular;
            Default.FontUnit = GraphicsUnit.Point;

			Default.Brush = new SolidBrush( Color.FromArgb(180, 160, 160) );
			Default.Stroke = new SolidBrush( Color.Black );
			Default.StrokeThickness = 0;
			Default.StrokeDashStyle = DashStyle.Solid;
			Default.ShadowBrush = new SolidBrush( Color.FromArgb(150, Color.DarkGray ) );
			Default.TextBrush = new SolidBrush( Color.Black );
			Default.CellTextBrush = new SolidBrush( Color.Black );
			// Unlike every other brush in these presets, this one is assigned null instead of a
			// SolidBrush.
			Default.CaptionBackBrush = null;
		}

		public TableNodeStyle()
		{
			cellTextBrushProperty = RegisterProperty( "CellTextBrush" );
			captionBackBrushProperty = RegisterProperty( "CaptionBackBrush" );
		}

		private object cellTextBrushProperty;
		private object captionBackBrushProperty;
	}

	/// <summary>
	/// Adds no properties; its preset differs from the node preset only by a white fill.
	/// </summary>
	public class ContainerNodeStyle : DiagramNodeStyle
	{
		static internal readonly ContainerNodeStyle Default;

		static ContainerNodeStyle()
		{
			Default = new ContainerNodeStyle();

			Default.FontFamily = "Microsoft Sans Serif";
			Default.FontSize = 9;
			Default.FontStyle = FontStyle.Regular;
            Default.FontUnit = GraphicsUnit.Point;

			Default.Brush = new SolidBrush( Color.White );
			Default.Stroke = new SolidBrush( Color.Black );
			Default.StrokeThickness = 0;
			Default.StrokeDashStyle = DashStyle.Solid;
			Default.ShadowBrush = new SolidBrush( Color.FromArgb(150, Color.DarkGray ) );
			Default.TextBrush = new SolidBrush( Color.Black );
		}
	}

	/// <summary>
	/// Same layout as ContainerNodeStyle, with a white fill in its preset.
	/// </summary>
	public class SvgNodeStyle : DiagramNodeStyle
	{
		static internal readonly SvgNodeStyle Default;

		static SvgNodeStyle()
		{
			Default = new SvgNodeStyle();

			Default.FontFamily = "Microsoft Sans Serif";
			Default.FontSize = 9;
			Default.FontStyle = FontStyle.Regular;
            Default.FontUnit = GraphicsUnit.Point;

			Default.Brush = new SolidBrush( Color.White );
			Default.Stroke = new SolidBrush( Color.Black );
			Default.StrokeThickness = 0;
			Default.StrokeDashStyle = DashStyle.Solid;
			Default.ShadowBrush = new SolidBrush( Color.FromArgb(150, Color.DarkGray ) );
			Default.TextBrush = new SolidBrush( Color.Black);
		}
	}

	/// <summary>
	/// Same layout as ContainerNodeStyle, with a white fill in its preset.
	/// </summary>
	public class VisioNodeStyle : DiagramNodeStyle
	{
		static internal readonly VisioNodeStyle Default;

		static VisioNodeStyle()
		{
			Default = new VisioNodeStyle();

			Default.FontFamily = "Microsoft Sans Serif";
			Default.FontSize = 9;
			Default.FontStyle = FontStyle.Regular;
            Default.FontUnit = GraphicsUnit.Point;

			Default.Brush = new SolidBrush( Color.White );
			Default.Stroke = new SolidBrush( Color.Black );
			Default.StrokeThickness = 0;
			Default.StrokeDashStyle = DashStyle.Solid;
			Default.ShadowBrush = new SolidBrush( Color.FromArgb(150, Color.DarkGray ) );
			Default.TextBrush = new SolidBrush( Color.Black );
		}
	}

	/// <summary>
	/// Same layout as ContainerNodeStyle, with a white fill in its preset.
	/// </summary>
	public class TreeViewNodeStyle : DiagramNodeStyle
	{
		static internal readonly TreeViewNodeStyle Default;

		static TreeViewNodeStyle()
		{
			Default = new TreeViewNodeStyle();

			Default.FontFamily = "Microsoft Sans Serif";
			Default.FontSize = 9;
			Default.FontStyle = FontStyle.Regular;
            Default.FontUnit = GraphicsUnit.Point;

			Default.Brush = new SolidBrush( Color.White );
			Default.Stroke = new SolidBrush( Color.Black );
			Default.StrokeThickness = 0;
			Default.StrokeDashStyle = DashStyle.Solid;
			Default.ShadowBrush = new SolidBrush( Color.FromArgb(150, Color.DarkGray ) );
			Default.TextBrush = new SolidBrush( Color.Black );
		}
	}

	/// <summary>
	/// Adds no properties; its preset assigns fonts, a white fill, stroke and shadow values.
	/// </summary>
	public class CompositeNodeStyle : DiagramNodeStyle
	{
		static internal readonly CompositeNodeStyle Default;

		static CompositeNodeStyle()
		{
			Default = new CompositeNodeStyle();

			Default.FontFamily = "Microsoft Sans Serif";
			Default.FontSize = 9;
			Default.FontStyle = FontStyle.Regular;
            Default.FontUnit = GraphicsUnit.Point;

			Default.Brush = new SolidBrush( Color.White );
			Default.Stroke = new SolidBrush( Color.Black );
			Default.StrokeThickness = 0;
			Default.StrokeDashStyle = DashStyle.Solid;
			Default.ShadowBrush = new SolidBrush( Color.FromArgb(150, Color.DarkGray ) );
		}
	}
}
