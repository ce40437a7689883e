using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Obvebex.MindFusion.Mapping;

namespace Obvebex.MindFusion.Mapping {
	/// <summary>
	/// Common base class for all decoration layers.
	/// </summary>
	/// <typeparam name="TColor">The type of colors in a target application.</typeparam>
	/// <typeparam name="TPalette">Definition of a color mapping palette.</typeparam>
	public class DecorationLayerBase<TColor, TPalette> : Layer<TColor, TPalette>
		where TPalette : IPalette<TColor>, new() {
		/// <param name="boundingBox">Lat/lon rect for the history trail, pushpin layer or geo-fence</param>
		/// <remarks>
		/// This version of the constructor doesn't load any data from a file - you
		/// are responsible for filling the Decorations and Selection collections.
		/// </remarks>
		public DecorationLayerBase(Rect boundingBox) {
			// Both collections start empty. The caller fills them, because this constructor loads
			// nothing.
			this.Decorations = new ObservableCollection<Decoration>();
			this.Selection = new List<Decoration>();

			this.boundingBox = boundingBox;
		}

		/// <summary>
		/// Gets the layer bounding box.
		/// </summary>
		public override Rect BoundingBox {
			get { return boundingBox; }
		}

		/// <summary>
		/// Draws this layer on specified canvas.
		/// </summary>
		/// <param name="canvas">Target canvas.</param>
		public override void Draw(ICanvasWithPalette<TColor> canvas, Rect bounds) {
			// The palette is assigned before any decoration draws, so every decoration uses this
			// layer's colors.
			canvas.Palette = this.Palette;

			foreach (Decoration decoration in this.Decorations) {
				decoration.Draw(canvas);
			}

			// Highlights are drawn after all decorations so they appear on top of them.
			if (RuntimePolicy.DrawHighlights) {
				DrawHighlights(canvas, bounds);
			}
		}

		/// <summary>
		/// Draws the currently selected decosrartion and the decoration under the mouse.
		/// </summary>
		/// <param name="canvas">Target canvas.</param>
		public override void DrawHighlights(ICanvasWithPalette<TColor> canvas, Rect bounds) {
			// Selected decorations are highlighted first, then the hovered one. A decoration that
			// is both selected and hovered is highlighted twice.
			foreach (Decoration d in this.Selection)
				d.Highlight(canvas);

			if (highlightedDecoration != null)
				highlightedDecoration.Highlight(canvas);
		}

		public override void DrawLabels(ICanvasWithPalette<TColor> canvas, Rect bounds) {
			canvas.Palette = this.Palette;

			foreach (Decoration decoration in this.Decorations) {
				// Only labels whose point lies inside the bounds are drawn. Draw itself draws
				// every decoration whatever the bounds.
				if (bounds.ContainsPoint(new Point(decoration.Longitude, decoration.Latitude)))
					decoration.DrawLabel(canvas);
			}
		}

		/// <summary>
		/// Performs a hit test for the layer.
		/// </summary>
		/// <param name="mousePosition">The position to test in screen coordinates.</param>
		/// <param name="transform">Coordinate mapping transform.</param>
		/// <returns>One of the decorations in the layer, or null if nothing was hit.</returns>
		public override MapElement HitTest(Point mousePosition, ITransform transform) {
			// Returns the first hit in collection order, so the earliest decoration wins where
			// several overlap.
			foreach (Decoration decoration in this.Decorations) {
				if (decoration.HitTest(mousePosition, transform))
					return decoration;
			}

			return null;
		}

		/// <summary>
		/// Highlights the specified decoration.
		/// </summary>
		/// <param name="mapElement">The Decoration object to highlight.</param>
		/// <returns>True if highlight changed, false otherwise.</returns>
		public override bool Highlight(MapElement mapElement) {
			// A non-decoration element becomes null. That clears the highlight and counts as a
			// change only if something was highlighted.
			Decoration newHigh = mapElement as Decoration;
			if (newHigh != highlightedDecoration) {
				highlightedDecoration = newHigh;
				// Change some (or all) properties, so the user interface knows to update in onl one operation
				OnPropertyChanged("Highlights");
				return true;
			}
			return false;
		}

		/// <summary>
		/// Selects the specified decoration.
		/// </summary>
		/// <param name="decoration">The Decoration object to select.</param>
		/// <returns>True if selection map changed, false otherwise.</returns>
		public override bool Select(MapElement mapElement) {
			Decoration decoration = mapElement as Decoration;

			// The change is computed before clearing. Selecting the one already-selected
			// decoration again returns false. Null or a non-decoration returns true only if
			// something was selected.
			bool changed = (decoration != null ? Selection.Count != 1 || Selection[0] != decoration : Selection.Count > 0);
			this.Selection.Clear();

			// The notification below is raised even when nothing changed.
			if (decoration != null)
				this.Selection.Add(decoration);

			// Change some (or all) properties, so the user interface knows to update in onl one operation
			OnPropertyChanged("Highlights");

			return changed;
		}

		/// <summary>
		/// Selects all decorations which are within specified lat/lon bounds
		/// </summary>
		/// <param name="bounds">The rect to test against.</param>
		/// <returns>True if selection changed, false otherwise.</returns>
		public override bool Select(Rect bounds) {
			this.Selection.Clear();

			foreach (Decoration decoration in Decorations) {
				if (bounds.ContainsPoint(decoration.GetLocation()))
					Selection.Add(decoration);
			}

			// Change some (or all) properties, so the user interface knows to update in onl one operation
			OnPropertyChanged("Highlights");

			// Always reports a change, even when the same set is selected again or both sets are
			// empty.
			return true;
		}

		public override bool Toggle(MapElement mapElement) {
			Decoration decoration = mapElement as Decoration;
			// A non-decoration leaves the selection unchanged and raises no notification.
			if (decoration == null)
				return false;

			// Adding only when the decoration is absent keeps at most one copy from this method,
			// so a single removal deselects it.
			int index = Selection.IndexOf(decoration);

			if (index > -1)
				Selection.RemoveAt(index);
			else
				Selection.Add(decoration);

			// Change some (or all) properties, so the user interface knows to update in onl one operation
			OnPropertyChanged("Highlights");

			return true;
		}

		/// <summary>
		/// Gets the collection of decorations for this layer.
		/// </summary>
		public ObservableCollection<Decoration> Decorations { get; internal set; }

		/// <summary>
		/// Gets the collection of selected decorations for this layer.
		/// </summary>
		public List<Decoration> Selection { get; internal set; }

		Decoration highlightedDecoration;
		Rect boundingBox;
	}
}
