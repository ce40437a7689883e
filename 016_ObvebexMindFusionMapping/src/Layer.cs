using System;
using System.ComponentModel;

namespace Obvebex.MindFusion.Mapping {
	/// <summary>
	/// Common class for all map layers.
	/// </summary>
	public abstract class Layer<TColor, TPalette> : INotifyPropertyChanged where TPalette : IPalette<TColor>, new() {
		/// <summary>
		/// Implement to draw your layer.
		/// </summary>
		/// <param name="canvas">The canvas to draw on.</param>
		/// <param name="bounds">The map bounds.</param>
		public abstract void Draw(ICanvasWithPalette<TColor> canvas, Rect bounds);

		/// <summary>
		/// Implement to draw highlights for your layer.
		/// </summary>
		/// <param name="canvas">The canvas to draw on.</param>
		/// <param name="bounds">The map bounds.</param>
		public abstract void DrawHighlights(ICanvasWithPalette<TColor> canvas, Rect bounds);

		/// <summary>
		/// Implement to draw labels for your layer.
		/// </summary>
		/// <param name="canvas">The canvas to draw on.</param>
		/// <param name="bounds">The map bounds.</param>
		public abstract void DrawLabels(ICanvasWithPalette<TColor> canvas, Rect bounds);

		/// <summary>
		/// Implement to perform a hit test against your layer.
		/// </summary>
		/// <param name="mousePosition">The position to test in screen coordinates.</param>
		/// <param name="transform">The transform object to use.</param>
		/// <returns>
		/// Return the object that was hit or null if nothing was hit.
		/// </returns>
		public abstract MapElement HitTest(Point mousePosition, ITransform transform);

		/// <summary>
		/// Implement to highlight an object from your layer.
		/// </summary>
		/// <param name="mapElement">The object to highlight.</param>
		/// <returns>True if the highlight was changed and the map has to 
		/// be redrawn, false otherwise.</returns>
		public abstract bool Highlight(MapElement mapElement);

		/// <summary>
		/// Implement to select an object from your layer.
		/// </summary>
		/// <param name="mapElement">The object to select.</param>
		/// <returns>True if the selection was changed and the map has to
		/// be redrawn, false otherwise.</returns>
		public abstract bool Select(MapElement mapElement);

		/// <summary>
		/// Implement to select all objects from your layer within given bounds.
		/// </summary>
		/// <returns>True if the selection was changed and the map has to
		/// be redrawn, false otherwise.</returns>
		public abstract bool Select(Rect bounds);

		/// <summary>
		/// Implement to toggle the selection state of an object from your layer.
		/// </summary>
		public abstract bool Toggle(MapElement mapElement);

		/// <summary>
		/// Gets the bounding box of the layer.
		/// </summary>
		public abstract Rect BoundingBox { get; }

		/// <summary>
		/// Initializes a new instance of the Layer class.
		/// </summary>
		public Layer() {
			// The new() constraint gives each layer its own palette instance.
			Palette = new TPalette();
			// The field is already true, so this assignment raises no PropertyChanged event.
			Visible = true;
			this.EnableHighlight = true;
			this.EnableSelection = true;
		}

		/// <summary>
		/// Draws a map element.
		/// </summary>
		/// <param name="element">The map element to draw.</param>
		/// <param name="canvas">The target canvas.</param>
		public void Draw(MapElement element, ICanvas canvas) {
			element.Draw(canvas);
		}

		/// <summary>
		/// Clears any cached images or any other stuff held by the layer.
		/// </summary>
		public virtual void ClearCache() { }

		/// <summary>
		/// Gets or sets a value indicating whether the layer is visible.
		/// </summary>
		public bool Visible {
			get { return visible; }
			set {
				// The event is raised only when the value actually changes.
				if (visible != value) {
					visible = value;
					OnPropertyChanged("Visible");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the layer supports highlighting.
		/// </summary>
		public bool EnableHighlight { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the layer supports selection.
		/// </summary>
		public bool EnableSelection { get; set; }

		/// <summary>
		/// Gets or sets an array of colors for filling objects of this layer. 
		/// The exact meaning of the colors is layer-type specific.
		/// </summary>
		public TColor[] FillColors {
			get { return Palette.FillColors; }
			set {
				var palette = Palette;
				palette.FillColors = value;
			}
		}

		/// <summary>
		/// Gets or sets a color used for drawing outline of objects from this layer.
		/// </summary>
		public TColor LineColor {
			get { return Palette.LineColor; }
			set {
				var palette = Palette;
				palette.LineColor = value;
			}
		}

		/// <summary>
		/// Gets or sets a color used for drawing highlighted or selected objects.
		/// </summary>
		public TColor HighlightColor {
			get { return Palette.HighlightColor; }
			set
			{
				var palette = Palette;
				palette.HighlightColor = value;
			}
		}

		/// <summary>
		/// Gets the color mapping palette for this layer.
		/// </summary>
		public TPalette Palette { get; private set; }

		/// <summary>
		/// Occurs when an asynchronous load operation is complete.
		/// </summary>
		public event EventHandler AsyncLoadComplete;

		/// <summary>
		/// Occurs when an asynchronous load of layer database is complete.
		/// </summary>
		public event EventHandler AsyncDatabaseLoadComplete;

		/// <summary>
		/// Occurs whenever a layer property is changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Handler for OnPropertyChange event.
		/// </summary>
		/// <param name="propertyName">Property that was changed.</param>
		protected virtual void OnPropertyChanged(string propertyName) {
			// Copying the handler first means a subscriber leaving between the check and the call
			// cannot cause a null invocation.
			var h = PropertyChanged;
			if (h != null) {
				var e = new PropertyChangedEventArgs(propertyName);
				h(this, e);
			}
		}

		/// <summary>
		/// Occurs when RTree loading starts. 
		/// </summary>
		public event EventHandler BeginLoad;

		/// <summary>
		/// Handler for OnBeginLoad event.
		/// </summary>
		/// <param name="sender">Sender object.</param>
		/// <param name="e">Event data.</param>
		protected virtual void OnBeginLoad(object sender, EventArgs e) {
			// The event is always raised with this layer as sender; the sender parameter is
			// ignored.
			if (BeginLoad != null)
				BeginLoad(this, e);
		}

		/// <summary>
		/// Occurs when RTree loading completes. 
		/// </summary>
		public event EventHandler EndLoad;

		/// <summary>
		/// Handler for OnEndLoad event.
		/// </summary>
		/// <param name="sender">Sender object.</param>
		/// <param name="e">Event data.</param>
		protected virtual void OnEndLoad(object sender, EventArgs e) {
			if (EndLoad != null)
				EndLoad(this, e);
		}

		/// <summary>
		/// Handler for OnAsyncLoadComplete event.
		/// </summary>
		protected virtual void OnAsyncLoadComplete() {
			if (AsyncLoadComplete != null)
				AsyncLoadComplete(this, new EventArgs());
		}

		/// <summary>
		/// Handler for OnAsyncDatabaseLoadComplete event.
		/// </summary>
		protected virtual void OnAsyncDatabaseLoadComplete() {
			if (AsyncDatabaseLoadComplete != null)
				AsyncDatabaseLoadComplete(this, new EventArgs());
		}

		bool visible = true;
	}
}
