using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel.Design.Serialization;
using Obvebex.MindFusion.Json;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// DiagramStyle represents display characteristics of a <see cref="DiagramItem"/>.
	/// </summary>
	public class DiagramStyle : Style
	{
		internal static readonly DiagramStyle Default;
		static DiagramStyle( )
        {
			// Default sets every property except NodeEffects, which already holds the empty list
			// from the constructor.
			DiagramStyle.Default = new DiagramStyle( );
			Default.BackBrush = new Obvebex.MindFusion.Drawing.SolidBrush( Color.White );
			Default.FontFamily = "Microsoft Sans Serif";
			Default.FontSize = 9f;
			Default.FontStyle = FontStyle.Regular;
			Default.FontUnit = GraphicsUnit.Point;
			Default.Brush = new Obvebex.MindFusion.Drawing.SolidBrush( Color.White );
			Default.Stroke = new Obvebex.MindFusion.Drawing.SolidBrush( Color.Black );
			// A zero thickness is stored as a set value, so it counts as explicitly set on
			// Default.
			Default.StrokeThickness = 0;
			Default.StrokeDashStyle = DashStyle.Solid;
			Default.ShadowBrush = new Obvebex.MindFusion.Drawing.SolidBrush( Color.FromArgb( 150, Color.DarkGray ) );
			Default.TextBrush = new Obvebex.MindFusion.Drawing.SolidBrush( Color.Black );
		}

		public DiagramStyle( )
		{
			// The names must match the property names exactly: the type descriptor looks
			// properties up by their reflected names, and SaveToJson and LoadFromJson look them up
			// by string.
			this.backBrushProperty = RegisterProperty( "BackBrush" );
			this.nodeEffectsProperty = RegisterProperty( "NodeEffects" );
			this.fontFamilyProperty = RegisterProperty( "FontFamily" );
			this.fontSizeProperty = RegisterProperty( "FontSize" );
			this.fontStyleProperty = RegisterProperty( "FontStyle" );
			this.fontUnitProperty = RegisterProperty( "FontUnit" );
			this.brushProperty = RegisterProperty( "Brush" );
			this.strokeProperty = RegisterProperty( "Stroke" );
			this.strokeThicknessProperty = RegisterProperty( "StrokeThickness" );
			this.strokeDashStyleProperty = RegisterProperty( "StrokeDashStyle" );
			this.shadowBrushProperty = RegisterProperty( "ShadowBrush" );
			this.textBrushProperty = RegisterProperty( "TextBrush" );

			// NodeEffects has no setter, so the list is created once here and is always set; Reset
			// and the designer clear it instead of replacing it.
			SetValue( this.nodeEffectsProperty, new ObservableCollection<NodeEffect>( ) );
		}

		object backBrushProperty;
		/// <summary>
		/// Gets or sets the BackBrush property.
		/// </summary>
		public Obvebex.MindFusion.Drawing.Brush BackBrush
		{
			get
			{
				return (Obvebex.MindFusion.Drawing.Brush)GetValue( this.backBrushProperty );
			}
			set
			{
				SetValue( this.backBrushProperty, value );
			}
		}
		
		object nodeEffectsProperty;
		/// <summary>
		/// Gets the NodeEffects property.
		/// </summary>
		public IList<NodeEffect> NodeEffects
		{
			get
			{
				return (IList<NodeEffect>)GetValue( this.nodeEffectsProperty );
			}
		}
		
		object fontFamilyProperty;
		/// <summary>
		/// Gets or sets the FontFamily property.
		/// </summary>
		public string FontFamily
		{
			get
			{
				return (string)GetValue( this.fontFamilyProperty );
			}
			set
			{
				SetValue( this.fontFamilyProperty, value );
			}
		}
		
		object fontSizeProperty;
		/// <summary>
		/// Gets or sets the FontSize property.
		/// </summary>
		public float FontSize
		{
			get
			{
				// Unboxing throws when the property is unset, because GetValue then returns null;
				// the same holds for the other value-type getters on this class.
				return (float)GetValue( this.fontSizeProperty );
			}
			set
			{
				SetValue( this.fontSizeProperty, value );
			}
		}

		object fontStyleProperty;
		/// <summary>
		/// Gets or sets the FontStyle property.
		/// </summary>
		public FontStyle FontStyle
		{
			get
			{
				return (FontStyle)GetValue( this.fontStyleProperty );
			}
			set
			{
				SetValue( this.fontStyleProperty, value );
			}
		}

		object fontUnitProperty;
		/// <summary>
		/// Gets or sets the FontUnit property.
		/// </summary>
		public GraphicsUnit FontUnit
		{
			get
			{
				return (GraphicsUnit)GetValue( this.fontUnitProperty );
			}
			set
			{
				SetValue( this.fontUnitProperty, value );
			}
		}
		
		object brushProperty;
		/// <summary>
		/// Gets or sets the Brush property.
		/// </summary>
		public Obvebex.MindFusion.Drawing.Brush Brush
		{
			get
			{
				return (Obvebex.MindFusion.Drawing.Brush)GetValue( this.brushProperty );
			}
			set
			{
				SetValue( this.brushProperty, value );
			}
		}
		
		object strokeProperty;
		/// <summary>
		/// Gets or sets the Stroke property.
		/// </summary>
		public Obvebex.MindFusion.Drawing.Brush Stroke
		{
			get
			{
				return (Obvebex.MindFusion.Drawing.Brush)GetValue( this.strokeProperty );
			}
			set
			{
				SetValue( this.strokeProperty, value );
			}
		}
		
		object strokeThicknessProperty;
		/// <summary>
		/// Gets or sets the StrokeThickness property.
		/// </summary>
		public double StrokeThickness
		{
			get
			{
				return (double)GetValue( this.strokeThicknessProperty );
			}
			set
			{
				SetValue( this.strokeThicknessProperty, value );
			}
		}
		
		object strokeDashStyleProperty;
		/// <summary>
		/// Gets or sets the StrokeDashStyle property.
		/// </summary>
		public DashStyle StrokeDashStyle
		{
			get
			{
				return (DashStyle)GetValue( this.strokeDashStyleProperty );
			}
			set
			{
				SetValue( this.strokeDashStyleProperty, value );
			}
		}

		object shadowBrushProperty;
		/// <summary>
		/// Gets or sets the ShadowBrush property.
		/// </summary>
		public Obvebex.MindFusion.Drawing.Brush ShadowBrush
		{
			get
			{
				return (Obvebex.MindFusion.Drawing.Brush)GetValue( this.shadowBrushProperty );
			}
			set
			{
				SetValue( this.shadowBrushProperty, value );
			}
		}
		
		object textBrushProperty;
		/// <summary>
		/// Gets or sets the TextBrush property.
		/// </summary>
		public Obvebex.MindFusion.Drawing.Brush TextBrush
		{
			get
			{
				return (Obvebex.MindFusion.Drawing.Brush)GetValue( this.textBrushProperty );
			}
			set
			{
				SetValue( this.textBrushProperty, value );
			}
		}

		/// <summary>
		/// Saves this instance to a Json object.
		/// </summary>
		/// <param name="obj">The Json object in which to write.</param>
		/// <param name="context">The context used to save this instance.</param>
		/// <remarks>Descendants can override this method to provide custom persisting code.</remarks>
		protected internal virtual void SaveToJson( JsonObject obj, JsonPersistContext context )
		{
			// Only properties that have been set are written, so an unset property is left out and
			// stays unset when the data is loaded back.
			if( GetProperty( "Brush" ).HasValue )
				obj.Add( "brush", context.WriteBrush( Brush ) );
			if( GetProperty( "BackBrush" ).HasValue )
				obj.Add( "backBrush", context.WriteBrush( BackBrush ) );
			// Stroke, text and shadow are written only as a brush colour, so other kinds of brush
			// in these properties are not kept in full through JSON.
			if (GetProperty( "Stroke" ).HasValue)
				obj.Add( "stroke", context.WriteBrushColor( Stroke ) );
			if (GetProperty( "StrokeThickness" ).HasValue)
				obj.Add( "strokeThickness", StrokeThickness );
			if (GetProperty( "StrokeDashStyle" ).HasValue)
				obj.Add( "strokeDashStyle", context.WriteEnum( StrokeDashStyle ) );
			if (GetProperty( "TextBrush" ).HasValue)
				obj.Add( "textColor", context.WriteBrushColor( TextBrush ) );
			if (GetProperty( "ShadowBrush" ).HasValue)
				obj.Add( "shadowColor", context.WriteBrushColor( ShadowBrush ) );
			if (GetProperty( "FontFamily" ).HasValue)
				obj.Add( "fontName", FontFamily );
			// The size is converted through the context with the whole style passed in, rather
			// than written as the raw FontSize.
			if (GetProperty( "FontSize" ).HasValue)
				obj.Add( "fontSize", context.ConvertFontSize( this ) );
			if (GetProperty( "FontStyle" ).HasValue)
				obj.Add( "fontStyle", context.WriteEnum( FontStyle ) );

			// Effects are always written, even as an empty array, unlike the other properties,
			// because the list is always set.
			ArrayList effects = new ArrayList( );
			foreach( NodeEffect effect in NodeEffects )
				effects.Add( context.WriteEffect( effect ) );
			obj.Add( "effects", new JsonValue( effects ) );
		}

		/// <summary>
		/// Loads the state of an instance from a Json object.
		/// </summary>
		/// <param name="obj">The Json object to read.</param>
		/// <param name="context">A <see cref="JsonPersistContext"/> instance used to load the instance.</param>
		/// <remarks>Descendants can override this method to provide custom persisting code.</remarks>
		protected internal virtual void LoadFromJson( JsonObject obj, JsonPersistContext context )
		{
			if( obj.GetValue( "brush" ) != null )
				Brush = context.ReadBrush( obj[ "brush" ] );
			if( obj.GetValue( "backBrush" ) != null )
				BackBrush = context.ReadBrush( obj[ "backBrush" ] );
			if (obj.GetValue( "stroke" ) != null)
				Stroke = context.ReadBrushColor( obj[ "stroke" ] );
			if (obj.GetValue( "strokeThickness" ) != null)
				StrokeThickness = (double)obj[ "strokeThickness" ];
			if (obj.GetValue( "strokeDashStyle" ) != null)
				StrokeDashStyle = (DashStyle)context.ReadEnum( obj[ "strokeDashStyle" ] );
			if (obj.GetValue( "textColor" ) != null)
				TextBrush = context.ReadBrushColor( obj[ "textColor" ] );
			if (obj.GetValue( "shadowColor" ) != null)
				ShadowBrush = context.ReadBrushColor( obj[ "shadowColor" ] );
			// Font family and size are set through the IProperty instead of the typed setters; the
			// value and change notification still go through the same property.
			if (obj.GetValue( "fontName" ) != null)
				GetProperty( "FontFamily" ).SetValue( (string)obj[ "fontName" ] );
			if (obj.GetValue( "fontSize" ) != null)
				GetProperty( "FontSize" ).SetValue( context.ConvertFontSize( obj[ "fontSize" ] ) );
			if (obj.GetValue( "fontStyle" ) != null)
				FontStyle = (FontStyle)context.ReadEnum( obj[ "fontStyle" ] );

			if (obj.GetValue( "effects" ) != null)
			{
				ArrayList effects = obj[ "effects" ].ToArrayList( );
				// The existing list is cleared and refilled rather than replaced, because
				// NodeEffects has no setter and other code may hold the instance.
				NodeEffects.Clear( );
				for (int i = 0, count = effects.Count; i < count; ++i )
					NodeEffects.Add( context.ReadEffect( new JsonValue( effects[ i ] ) ) );
			}
		}
	}
}
