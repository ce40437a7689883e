using System.Collections.Generic;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	///	Defines the formatting properties of a shape diagram node.
	/// </summary>
	/// <remarks>
	///		This class is used internally in the Diagram framework.
	///		Do not create instances of it directly.
	/// </remarks>
	public class ShapeNodeProperties : DiagramNodeProperties
	{
		/// <summary>
		/// The node formatting fields are public or internal fields rather than properties, so
		/// setting them raises no change notification.
		/// </summary>
		internal CustomDraw CustomDraw;
		internal System.Drawing.Image Image;
		internal Drawing.ImageAlign ImageAlign;
		public float ShapeOrientation = 0;
		public Shape Shape;
		public bool Transparent = false;
		public bool UsePolyTextLt = false;
		internal bool UseStyledText = false;
		public bool RotateText = false;
		internal bool RotateImage;
		public bool AllowFlip = false;
		public bool FlipX = false;
		public bool FlipY = false;
		internal Thickness? ImagePadding = null;

		#region IFormatProperties Members

		/// <override></override>
		public override void FreeResources()
		{
			base.FreeResources();

			// The image reference is dropped and a collection is forced only when an image was
			// actually held.
			if (Image != null)
			{
				Image = null;
				Utilities.CollectGarbage();
			}
		}
		#endregion /*IFormatProperties Members*/
	}

	/// <summary>
	///		Describes the current state of a shape diagram node.
	/// </summary>
	/// <remarks>
	///		This class is used internally by the Diagram framework.
	///		Do not create instances of it directly. Change the state of a diagram
	///		node by invoking the methods of <see cref="DiagramNode"/>.
	/// </remarks>
	public class ShapeNodeState : DiagramNodeState
	{
        /// <summary>
        /// The shape formula parameters are held as part of the node state, keyed by parameter
        /// name.
        /// </summary>
        internal Dictionary<string, ShapeFormulaParam> ShapeParams;

        internal bool FlipX = false;
        internal bool FlipY = false;
	}
}
