namespace Obvebex.MindFusion.Diagramming
{
    /// <summary>
    /// Saved node state; the rotation angle defaults to zero, meaning unrotated.
    /// </summary>
    public class DiagramNodeState : DiagramItemState
    {
        internal float RotationAngle = 0;

	    /// <summary>
	    /// Initializes a new instance of the DiagramNodeState class.
	    /// </summary>
	    public DiagramNodeState()
	    {
	    }
    }
}
