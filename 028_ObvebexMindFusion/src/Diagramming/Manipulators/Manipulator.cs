using System.Drawing;

using Obvebex.MindFusion.Drawing;

namespace Obvebex.MindFusion.Diagramming.Manipulators
{
	/// <summary>
	/// Abstract control which is displayed inside a diagram.
	/// </summary>
	public abstract class Manipulator
	{
		#region Abstract members

		/// <summary>
		/// Called when the user clicks the manipulator.
		/// </summary>
		public abstract void OnClick( PointF point );

		/// <summary>
		/// Draws the manipulator.
		/// </summary>
		public abstract void Draw( IGraphics graphics );
		
		/// <summary>
		/// Expands a specified rectangle by the region repainted by this
		/// diagram item, so that it completely covers this region.
		/// </summary>
		public abstract void AddToRepaintRect( ref RectangleF rect );

		/// <summary>
		/// Checks if the given point is within managed region.
		/// </summary>
		/// <remarks>
		/// The point is assumed in diagram coordinates.
		/// </remarks>
		public abstract bool HitTest( PointF pt );
		
		/// <summary>
		/// Checks whether this manipulator respects clipping.
		/// </summary>
		/// <remarks>
		/// If this method returns <b>false</b>, the <see cref="Draw"/> method
		/// will be called even if the manipulator bounding box is outside
		/// the clipping region.
		/// </remarks>
		public abstract bool SupportClipping();
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="Manipulator"/> class.
		/// </summary>
		/// <param name="item">The diagram item the manipulator belongs to.</param>
		protected Manipulator( DiagramItem item )
		{
			this.item = item;
			this.isEnabled = true;
		}

		/// <summary>
		/// Executes an action associated with the manipulator.
		/// </summary>
		/// <param name="diagramCoord">Coordinate relative to the parent diagram's drawing surface.</param>
		public void Apply( PointF diagramCoord )
		{
			PointF p = diagramCoord;

			DiagramNode node = this.Item as DiagramNode;
			// Click points are converted to node-local coordinates only for manipulators that draw
			// in local coordinates, so OnClick gets the same space that Draw uses.
			if (DrawsInLocalCoordinates() && node != null)
				p = node.TranslatePointToLocal(p);

			this.OnClick(p);		
		}
	
		/// <summary>
		/// Checks if this manipulator wants messages for mouse operations.
		/// </summary>
		/// <remarks>
		/// An OnMouseDown message is generated only if the point satisfies <see cref="HitTest"/>.
		/// </remarks>
		public virtual bool NeedsMouseMessages(PointF point)
		{
			return false;
		}
		
		/// <summary>
		/// Returns the new mouse cursor the user is over the manipulator.
		/// </summary>
		public virtual CursorHint SetMouseCursor(
			PointF point)
		{
			return CursorHint.DontChange;
		}
		
		/// <summary>
		/// Checks whether this manipulator will be painted in node local coordinates.
		/// </summary>
		/// <remarks>
		/// This method should return <b>true</b> if the manipulator will be painted
		/// relative to node position and size. Otherwise the manipulator won't be translated according
		/// to node placement before it gets painted.
		/// </remarks>
		public virtual bool DrawsInLocalCoordinates()
		{
			return true;
		}

		/// <summary>
		/// Called when the user presses a mouse button.
		/// </summary>
		/// <param name="mousePosition">Mouse position in diagram coordinates.</param>
		public virtual void OnMouseDown( PointF mousePosition )
		{
		}
		
		/// <summary>
		/// Called when the user moves the mouse over the manipulator.
		/// </summary>
		/// <param name="mousePosition">Mouse position in diagram coordinates.</param>
		public virtual void OnMouseMove( PointF mousePosition )
		{
		}
		
		/// <summary>
		/// Called when the user releases a mouse button.
		/// </summary>
		/// <param name="mousePosition">Mouse position in diagram coordinates.</param>
		public virtual void OnMouseUp( PointF mousePosition )
		{
		}

		/// <summary>
		/// Called when the user presses a key.
		/// </summary>
		/// <returns><b>true</b> if the key has been handled; otherwise, <b>false</b>.</returns>
		public virtual bool OnKeyDown( Key keyCode, Key modifiers )
		{
			return false;
		}

		/// <summary>
		/// Called when the user types a character.
		/// </summary>
		public virtual void OnKeyPress( char keyChar )
		{
		}

		/// <summary>
		/// Called when the manipulator gets the input focus.
		/// </summary>
		public virtual void OnGotFocus()
		{
		}

		/// <summary>
		/// Called when the manipulator loses the input focus.
		/// </summary>
		public virtual void OnLostFocus()
		{
		}

		/// <summary>
		/// Gets called whenever the drawing surface of parent <see cref="DiagramView"/> is zoomed.
		/// </summary>
		public virtual void OnZoomChanged()
		{
		}

		/// <summary>
		/// Cancel current manipulator operation.
		/// </summary>
		public virtual void Cancel()
		{
		}

		/// <summary>
		/// Called when the manipulator enabled state changes.
		/// </summary>
		protected virtual void OnIsEnabledChanged()
		{
			// Disabling takes focus away, so a disabled manipulator cannot keep getting keyboard
			// input.
			if (IsFocused) IsFocused = false;
		}
		
		#region Fields

		private DiagramItem item;
		private bool focusable;
		private bool isEnabled;

		#endregion

		#region Properties

		/// <summary>
		/// Gets the manipulator parent diagram item.
		/// </summary>
		protected DiagramItem Item
		{
			get { return this.item; }
		}
		
		/// <summary>
		/// Gets/sets a value indicating whether the manipulator has the input focus.
		/// </summary>
		protected internal bool IsFocused
		{
			get
			{
				// A manipulator without an item can never be focused, and setting focus on it does
				// nothing.
				if (this.item == null) return false;
				// Focus is stored on the diagram, so at most one manipulator in the diagram has it
				// at a time.
				return (this.Item.Parent.FocusedManipulator == this);
			}
			set
			{
				if (this.item == null) return;
				if (this.IsFocused == value) return;
				// Focus cannot be given to disabled or non-focusable manipulators, but it can
				// always be removed.
				if (value && !this.isEnabled) return;
				if (value && !this.focusable) return;

				if (value) this.item.Parent.FocusedManipulator = this;
				else this.item.Parent.FocusedManipulator = null;
			}
		}
		
		/// <summary>
		/// Gets/sets a value indicating whether the manipulator
		/// can be focused.
		/// </summary>
		public bool Focusable
		{
			get { return this.focusable; }
			set 
			{
				if (this.focusable == value) return;
				this.focusable = value;
				// Turning off Focusable clears existing focus.
				if (!this.focusable && this.IsFocused)
					this.IsFocused = false;
			}
		}
		
		/// <summary>
		/// Gets/sets a value indicating whether the manipulator is enabled.
		/// </summary>
		public bool IsEnabled
		{
			get { return this.isEnabled; }
			set 
			{
				// OnIsEnabledChanged runs only on an actual change, after the new value is stored.
				if (this.isEnabled != value)
				{
					this.isEnabled = value;
					OnIsEnabledChanged();
				}
			}
		}
		#endregion
	}
}
