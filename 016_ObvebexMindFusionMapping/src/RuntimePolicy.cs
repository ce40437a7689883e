using System.Text;

namespace Obvebex.MindFusion.Mapping
{
    /// <summary>
    /// Global settings for the maps runtime.
    /// </summary>
    public class RuntimePolicy
    {
        /// <summary>
        /// The default font size for maps
        /// </summary>
        public static double DefaultFontSize =8;

        /// <summary>
		/// Controls whether shapes and layers will use intermediate data structures
		/// to improve performnce when repeatedly drawing the same shape. Default is true.
		/// Consider disabling caching only when showing or hiding highlights in the map viewer.
		/// </summary>
		public static bool UseCaching = true;

        /// <summary>
        /// Controls whether shapes will draw highlights when MapViewer.Highlight() is invoked.  Default is true.
        /// </summary>
        public static bool DrawHighlights = true;

        public static bool RunningThreads = false;

        /// <summary>
        /// Each read registers the code-pages provider, because .NET 6 ships only a few encodings
        /// by default, and then returns code page 1252.
        /// </summary>
        public static Encoding CharEncoding { 
            get { 
                Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
                return Encoding.GetEncoding(1252);
            }            
        }
    }
}
