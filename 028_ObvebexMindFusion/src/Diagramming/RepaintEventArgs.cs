using System;
using System.Drawing;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Provides data for the invalidation (repaint) events.
	/// </summary>
	public class RepaintEventArgs : EventArgs
	{
		/// <summary>
		/// invalidRect and redrawCacheImage are fixed at construction and exposed read-only.
		/// </summary>
		private RectangleF invalidRect;
		private bool redrawCacheImage;
		/// <summary>
		/// Left null by the first two constructors; only the source-view constructor sets it.
		/// </summary>
		private object sourceView;

		/// <summary>
		/// Initializes a new instance of the <see cref="RepaintEventArgs"/> class.
		/// </summary>
		/// <param name="invalidRect">Area to invalidate.</param>
		public RepaintEventArgs(RectangleF invalidRect)
			: this(invalidRect, false)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RepaintEventArgs"/> class.
		/// </summary>
		/// <param name="invalidRect">Area to invalidate.</param>
		/// <param name="redrawCacheImage">Indicates whether the cache image needs to be cleared.</param>
		public RepaintEventArgs(RectangleF invalidRect, bool redrawCacheImage)
		{
			this.invalidRect = invalidRect;
			this.redrawCacheImage = redrawCacheImage;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RepaintEventArgs"/> class.
		/// </summary>
		/// <param name="invalidRect">Area to invalidate.</param>
		/// <param name="sourceView">The view that raised the repaint.</param>
		public RepaintEventArgs(RectangleF invalidRect, object sourceView)
			: this(invalidRect, false)
		{
			this.sourceView = sourceView;
		}

		/// <summary>
		/// Gets the area to invalidate.
		/// </summary>
		/// <value>The area to invalidate.</value>
		public RectangleF InvalidRect
		{
			get { return invalidRect; }
		}

		/// <summary>
		/// Gets whether to clear the cache image.
		/// </summary>
		/// <value>
		/// <b>true</b> to clear the cache image; otherwise, <b>false</b>.
		/// </value>
		public bool RedrawCacheImage
		{
			get { return redrawCacheImage; }
		}

		/// <summary>
		/// Gets the source view (for internal use only).
		/// </summary>
		public object SourceView
		{
			get { return sourceView; }
		}
	}
}
