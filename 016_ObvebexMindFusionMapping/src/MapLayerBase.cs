using System;
using System.ComponentModel;
using System.Collections.Generic;

namespace Obvebex.MindFusion.Mapping
{
    /// <summary>
    /// Represents the base class for map layers.
    /// </summary>
    /// <typeparam name="TColor">Color type.</typeparam>
    /// <typeparam name="TPalette">Palette type.</typeparam>
    public class MapLayerBase<TColor, TPalette> : Layer<TColor, TPalette>
        where TPalette : IPalette<TColor>, new()
    {
        private Map map;
        private Shape highlightedShape;

        /// <summary>
        /// Initializes a new instance of the MapLayerBase class.
        /// </summary>
        public MapLayerBase()
        {
            Selection = new List<Shape>();
        }

        /// <summary>
        /// Draws the map data.
        /// </summary>
        /// <param name="canvas">Destination canvas.</param>
        /// <param name="bounds">Bounding box to draw.</param>
        /// <remarks>
        /// This method does not take into account label visibility settings.
        /// Use DrawLabels to draw label-only map overlays.
        /// </remarks>
        public override void Draw(ICanvasWithPalette<TColor> canvas, Rect bounds)
        {
            if (Map == null) return;
            canvas.Palette = Palette;

            Map.Draw(canvas, bounds);
            if (RuntimePolicy.DrawHighlights)
                DrawHighlights(canvas, bounds);
        }

        /// <summary>
        /// Draws the map data as a street map.
        /// </summary>
        /// <param name="canvas">Destination canvas.</param>
        /// <param name="bounds">Bounding box to draw.</param>
        public void DrawStreetMap(ICanvas canvas, Rect bounds)
        {
            if (Map == null) return;
            Map.DrawStreetMap(canvas, bounds);
        }

        /// <summary>
        /// Draws highlighted map elements on the specified canvas.
        /// </summary>
        /// <param name="canvas">Canvas on which to draw.</param>
        /// <param name="bounds">Bounding box to draw.</param>
        public override void DrawHighlights(ICanvasWithPalette<TColor> canvas, Rect bounds)
        {
            foreach (Shape shape in Selection)
                shape.Highlight(canvas);

            if (highlightedShape != null)
                highlightedShape.Highlight(canvas);
        }

        /// <summary>
        /// Draws the texts on the map.
        /// </summary>
        /// <param name="canvas">Destination canvas.</param>
        /// <param name="bounds">Bounding box to draw.</param>
        public override void DrawLabels(ICanvasWithPalette<TColor> canvas, Rect bounds)
        {
            if (Map == null)
                return;

            canvas.Palette = Palette;
            foreach (Shape shape in Map.shapes)
                if (shape.Label != null)
                    if (bounds.Intersects(shape.GetBoundingBox()))
                        shape.DrawLabel(canvas);
        }

        /// <summary>
        /// Clears any temporarily computed data, such as lazily evaluated properties.
        /// </summary>
        public override void ClearCache()
        {
            base.ClearCache();
            if (Map != null)
                Map.ClearCache();
        }

        #region Map handling

        /// <summary>
        /// Gets or sets the map to display.
        /// </summary>
        public Map Map
        {
            get { return map; }
            set
            {
                if (map != value)
                {
                    Selection.Clear();
                    highlightedShape = null;
                }

                if (map != null)
                {
                    map.PropertyChanged -= OnMapPropertyChanged;
                    map.BeginLoad -= OnBeginLoad;
                    map.EndLoad -= OnEndLoad;
                }

                map = value;
                if (map != null)
                {
                    map.PropertyChanged += OnMapPropertyChanged;
                    map.BeginLoad += OnBeginLoad;
                    map.EndLoad += OnEndLoad;
                }

                OnPropertyChanged("Map");
            }
        }

        private void OnMapPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "BoundingBox")
                OnPropertyChanged("Map");
        }

        #endregion

        /// <summary>
        /// Gets a rectangle that contains all drawn data.
        /// </summary>
        public override Rect BoundingBox
        {
            get {
                return Map != null ? Map.boundingBox : new Rect(-180, -90, 180, 90);
            }
        }

        /// <summary>
        /// Tests whether the specified point hits any map element.
        /// </summary>
        /// <param name="mousePosition">Test point in screen coordinates.</param>
        /// <param name="transform">Current transform.</param>
        /// <returns>
        /// The map element that is hit by the specified point or null.
        /// </returns>
        public override MapElement HitTest(Point mousePosition, ITransform transform)
        {
            if (Map == null)
                return null;

            return Map.HitTest(mousePosition, transform);
        }

        /// <summary>
        /// Highlights the specified map element.
        /// </summary>
        /// <param name="mapElement">Map element to highlight.</param>
        /// <returns>True if the method caused changes to the view.</returns>
        public override bool Highlight(MapElement mapElement)
        {
            Shape shape = mapElement as Shape;

            if (shape != highlightedShape)
            {
                highlightedShape = shape;
                OnPropertyChanged("Highlights");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Selects the specified map element.
        /// </summary>
        /// <param name="mapElement">Map element to select.</param>
        /// <returns>True if map element selection state was modified.</returns>
        public override bool Select(MapElement mapElement)
        {
            if (Map == null)
                return false;

            Shape shape = mapElement as Shape;
            bool changed = shape != null ?
                Selection.Count != 1 || Selection[0] != shape : Selection.Count > 0;

            Selection.Clear();
            if (shape != null)
                Selection.Add(shape);

            OnPropertyChanged("Highlights");
            return changed;
        }

        /// <summary>
        /// Selects all map elements in the specified bounding box.
        /// </summary>
        /// <param name="bounds">Bounding box with elements to select</param>
        /// <returns>True if map element selection state was modified.</returns>
        public override bool Select(Rect bounds)
        {
            if (Map == null)
                return false;

            Selection.Clear();
            foreach (Shape shape in Map.Shapes)
                if (shape.GetBoundingBox().Intersects(bounds))
                    Selection.Add(shape);

            OnPropertyChanged("Highlights");
            return true;
        }

        /// <summary>
        /// Adds the specified map element to current selection.
        /// </summary>
        /// <param name="mapElement">Map element to add to the selection.</param>
        /// <returns>True if selection was modified.</returns>
        public override bool Toggle(MapElement mapElement)
        {
            if (Map == null)
                return false;

            Shape shape = mapElement as Shape;
            if (shape == null)
                return false;

            int index = Selection.IndexOf(shape);
            if (index > -1)
                Selection.RemoveAt(index);
            else
                Selection.Add(shape);

            OnPropertyChanged("Highlights");
            return true;
        }

        /// <summary>
        /// Gets the map elements currently selected.
        /// </summary>
        public List<Shape> Selection { get; internal set; }

        /// <summary>
        /// Occurs when starting loading the layer data.
        /// </summary>
        /// <param name="sender">Object that caused the event.</param>
        /// <param name="e">Information about the event.</param>
        protected override void OnBeginLoad(object sender, EventArgs e)
        {
            ClearCache();
            base.OnBeginLoad(sender, e);
        }
    }
}
