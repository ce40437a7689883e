namespace Obvebex.MindFusion.Diagramming
{
    /// <summary>
    /// Represents an adjustment handle which reshapes a link.
    /// </summary>
    public class LinkAdjustmentHandle : AdjustmentHandle
    {
        /// <summary>
        /// Initializes new instance of the LinkAdjustmentHandle class.
        /// </summary>
        /// <param name="pointIndex">Index of the link's intermidiate point which will
        /// be affected by the handle.</param>
        public LinkAdjustmentHandle(int pointIndex)
        {
            this.PointIndex = pointIndex;
        }

        public int PointIndex { get; set; }

        internal override AdjustmentHandle Next()
        {
            // The neighbouring handles only shift the index by one and do not check the link's
            // point count, so callers must keep the index in range.
            return new LinkAdjustmentHandle(this.PointIndex + 1);
        }

        internal override AdjustmentHandle Previous()
        {
            return new LinkAdjustmentHandle(this.PointIndex - 1);
        }

        internal override int Index()
        {
            return this.PointIndex;
        }
    }
}
