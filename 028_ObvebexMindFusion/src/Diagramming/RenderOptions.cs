using System.Drawing;
using System.ComponentModel;

namespace Obvebex.MindFusion.Diagramming
{
    /// <summary>
    /// Specifies options for diagram printing and export.
    /// </summary>    
    public class RenderOptions
    {
        private bool enableShadows;
        private bool enableImages;
        private bool enableInterior;
        private bool enableAnchors;
        private bool enableBackground;
        private bool enableBackgroundImage;
        private bool enableText;
        private bool enableEffects;
        private bool enableGrid;
        private bool paintControls;

        private string hyperLinkTarget;
        private HyperLinkStyle hyperLinkStyle;

        private RectangleF visibleRect = RectangleF.Empty;

        private RenderTarget renderTarget;
        private object targetView;
        private float scale;
        private float scrollX;
        private float scrollY;
        private bool catchGdiPlusExceptions;

        /// <summary>
        /// Initializes the default printing options.
        /// </summary>        
        public RenderOptions()
        {
            renderTarget = RenderTarget.Display;
            enableShadows = true;
            enableImages = true;
            enableInterior = true;
            enableAnchors = false;
            enableBackground = true;
            enableBackgroundImage = true;
            enableText = true;
            enableEffects = false;
            enableGrid = true;
            paintControls = false;
            scale = 100.0f;
            scrollX = 0.0f;
            scrollY = 0.0f;
            targetView = null;

            hyperLinkTarget = "_self";
            hyperLinkStyle = HyperLinkStyle.Text;

            catchGdiPlusExceptions = false;
            MeasureUnit = MeasureUnit.Millimeter;
        }
		
		/// <summary>
		/// Initializes a new instance of the RenderOptions class with properties from another instance.
		/// </summary>
		/// <param name="prototype">The instance to copy properties from</param>
        public RenderOptions(RenderOptions prototype)
        {
            enableShadows = prototype.enableShadows;
            enableImages = prototype.enableImages;
            enableInterior = prototype.enableInterior;
            enableAnchors = prototype.enableAnchors;
            enableBackground = prototype.enableBackground;
            enableBackgroundImage = prototype.enableBackgroundImage;
            enableText = prototype.enableText;
            enableEffects = prototype.enableEffects;
            enableGrid = prototype.enableGrid;
            paintControls = prototype.paintControls;
            hyperLinkTarget = prototype.hyperLinkTarget;
            hyperLinkStyle = prototype.hyperLinkStyle;
            renderTarget = prototype.renderTarget;
            targetView = prototype.targetView;
            scale = prototype.scale;
            scrollX = prototype.scrollX;
            scrollY = prototype.scrollY;
            catchGdiPlusExceptions = prototype.catchGdiPlusExceptions;
            MeasureUnit = prototype.MeasureUnit;
        }
		
		/// <summary>
		/// Describes the target of the render operation.
		/// </summary>
		[Browsable(false)]
        [DefaultValue(typeof(RenderTarget), "Display")]
        public RenderTarget RenderTarget
		{
			get
			{
                return renderTarget;
			}
			set
			{
                renderTarget = value;
			}
		}
		
		/// <summary>
        /// Gets or sets the scale of the printed diagram as percent of its on-screen representation.
		/// </summary>
        /// <value>A float value. Default value is 100. Values lower than 100 print the diagram in smaller scale and values higher than 100 print it in bigger scale.</value>
		[DefaultValue(typeof(float), "100")]
        [Description("Specifies the scale of the printed diagram as percent of its on-screen representation.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public float Scale
		{
			get
			{
                return scale;
			}
			set
			{
                scale = value;
			}
		}
		
		/// <summary>
		/// Gets or sets a value that indicates whether the shadows of diagram items will be printed.
		/// </summary>
		/// <value>A boolean value. Default value is true.</value>
		[DefaultValue(true)]
		[Description("Enables or disables printing the shadows of diagram items.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public bool EnableShadows
		{
			get
			{
				return enableShadows;
			}
			set
			{
				enableShadows = value;
			}
		}
		
		/// <summary>
		/// Gets or sets a value that indicates whether the images assigned 
		/// to diagram nodes will be printed.
		/// </summary>
		/// <value>A boolean value. Default value is true.</value>
		[DefaultValue(true)]
		[Description("Enables or disables printing the images assigned to diagram nodes.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public bool EnableImages
		{
			get
			{
				return enableImages;
			}
			set
			{
				enableImages = value;
			}
		}
		
		/// <summary>
		/// Gets or sets a value that indicates whether the interior of nodes 
		/// will be printed.
		/// </summary>
		/// <value>A boolean value. Default value is true.</value>
		[DefaultValue(true)]
		[Description("Enables or disables filling the interior of nodes when printing.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public bool EnableInterior
		{
			get
			{
				return enableInterior;
			}
			set
			{
				enableInterior = value;
			}
		}
		
		/// <summary>
		/// Gets or sets a value that indicates whether the anchor points of 
		/// nodes will be displayed.
		/// </summary>
		/// <value>A boolean value. Default value is false.</value>
		[DefaultValue(false)]
		[Description("Enables or disables printing the anchor points of nodes.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public bool EnableAnchors
		{
			get
			{
				return enableAnchors;
			}
			set
			{
				enableAnchors = value;
			}
		}
		
		/// <summary>
		/// Gets or sets a value that indicates whether the pages will be filled 
		/// with the diagram's BackColor.
		/// </summary>
		/// <value>A boolean value. Default value is true.</value>
		[DefaultValue(true)]
		[Description("Enables or disables filling the printed pages with the diagram's BackColor.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public bool EnableBackground
		{
			get
			{
				return enableBackground;
			}
			set
			{
				enableBackground = value;
			}
		}
		
		/// <summary>
		/// Gets or sets a value that indicates whether the background image 
		/// of the diagram will be printed.
		/// </summary>
		/// <value>A boolean value. Default value is true.</value>
		[DefaultValue(true)]
		[Description("Enables or disables printing the diagram background image.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public bool EnableBackgroundImage
		{
			get
			{
				return enableBackgroundImage;
			}
			set
			{
				enableBackgroundImage = value;
			}
		}
		
		/// <summary>
		/// Gets or sets a value that indicates whether the text assigned to 
		/// nodes will be printed.
		/// </summary>
		/// <value>A boolean value. Default value is true.</value>
		[DefaultValue(true)]
		[Description("Enables or disables printing the text assigned to diagram items.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public bool EnableText
		{
			get
			{
				return enableText;
			}
			set
			{
				enableText = value;
			}
		}
		
		/// <summary>
		/// Gets or sets a value that indicates whether special effects will be printed.
		/// </summary>
		/// <value>A boolean value. Default value is false.</value>
		[DefaultValue(false)]
		[Description("Enables or disables special effects, such as emboss.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public bool EnableEffects
		{
			get
			{
				return enableEffects;
			}
			set
			{
				enableEffects = value;
			}
		}
		
		/// <summary>
        /// Gets or sets a value that indicates whether alignment grid will be printed.
		/// </summary>
		/// <value>A boolean value. Default value is true.</value>
		[DefaultValue(true)]
		[Description("Enables or disables the alignment grid.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public bool EnableGrid
		{
			get
			{
				return enableGrid;
			}
			set
			{
				enableGrid = value;
			}
		}

		/// <summary>
		/// Gets or sets a value that indicates whether Control Hosts will be printed.
		/// </summary>
		/// <value>A boolean value. Default value is false.</value>
		[DefaultValue(false)]
		[Description("Enables or disables the execution of custom painting code for ControlHost nodes when printing.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public bool PaintControls
		{
			get
			{
				return paintControls;
			}
			set
			{
				paintControls = value;
			}
		}

		/// <summary>
		/// Gets or sets the amount of horizontal scroll from the start of the diagram.
		/// </summary>
		/// <value>A float value. Default value is 0.</value>
		[Category("Layout")]
		[DefaultValue(typeof(float), "0")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public float ScrollX
		{
			get
			{
                return scrollX;
			}
			set
			{
                scrollX = value;
			}
		}

		/// <summary>
		/// Gets or sets the amount of vertical scroll from the start of the diagram.
		/// </summary>
		/// <value>A float value. Default value is 0.</value>
		[Category("Layout")]
		[DefaultValue(typeof(float), "0")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public float ScrollY
		{
			get
			{
                return scrollY;
			}
			set
			{
                scrollY = value;
			}
		}

		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object TargetView
		{
			get
			{
                return targetView;
			}
			set
			{
                targetView = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the browsing context under which HyperLinks from the target diagram will be followed when saved as SVG document.
		/// </summary>
		/// <value>A string value. Default value is _self.</value>
        [DefaultValue("_self")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public string HyperLinkTarget
		{
			get
			{
				return hyperLinkTarget;
			}
			set
			{
				hyperLinkTarget = value;
			}
		}

        /// <summary>
        /// Gets or sets the style in which HyperLinks from the target diagram will be represented when saved as SVG document.
        /// </summary>
        /// <value>A HyperLinkStyle value. Default value is Text.</value>
		[DefaultValue(typeof(HyperLinkStyle), "Text")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public HyperLinkStyle HyperLinkStyle
		{
			get
			{
				return hyperLinkStyle;
			}
			set
			{
                hyperLinkStyle = value;
			}
		}

		/// <summary>
		/// Manages the extent in which the children of the Diagram are visible.
		/// </summary>
		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RectangleF VisibleRect
		{
			get
			{
                return visibleRect;
			}
			set
			{
                visibleRect = value;
			}
		}

		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool CatchGdiPlusExceptions
		{
			get
			{
                return catchGdiPlusExceptions;
			}
			set
			{
                catchGdiPlusExceptions = value;
			}
		}

        public MeasureUnit MeasureUnit { get; set; }

        public static string InternalMsg { get; set; }
    }
}
