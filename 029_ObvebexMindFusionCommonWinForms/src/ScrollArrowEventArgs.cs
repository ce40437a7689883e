using System;

namespace Obvebex.MindFusion.Common.WinForms;

/// <summary>
/// Arguments for the ScrollArrowClicked event.
/// </summary>
public class ScrollArrowEventArgs : EventArgs
{
    /// <summary>
    /// Holds the single value these arguments carry; the constructor and the Direction setter both
    /// write it, so handlers can see a changed direction.
    /// </summary>
    private ScrollDirection direction;

    /// <summary>
    /// Constructs a new instance of the ScrollArrowEventArgs class.
    /// </summary>
    /// <param name="p">
    /// The direction of the arrow clicked.
    /// </param>
    public ScrollArrowEventArgs(ScrollDirection p)
    {
        this.direction = p;
    }

    /// <summary>
    /// Gets or sets the direction of the arrow clicked.
    /// </summary>
    public ScrollDirection Direction
    {
        get
        {
            return this.direction;
        }
        // The setter lets a handler replace the direction after the event is raised.
        set
        {
            this.direction = value;
        }
    }
}
