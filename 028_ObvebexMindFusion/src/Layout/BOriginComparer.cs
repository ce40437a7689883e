/*
 * Orders links by where their origin node sits across the flow, using the left edge of the
 * origin's bounds when vertical and the top edge otherwise, so that sorting runs from one side to
 * the other.
 */
using System.Collections.Generic;

namespace Obvebex.MindFusion.Layout;

class BOriginComparer : IComparer<GraphLink>
{
    private Orientation orientation;

    public BOriginComparer(Orientation o)
    {
        orientation = o;
    }

    /// <summary>
    /// Both links and their origins must be non-null. Equal coordinates return 0, so List.Sort may
    /// leave such links in any order relative to each other.
    /// </summary>
    public int Compare(GraphLink? a, GraphLink? b)
    {
        float aOrigin = 0f;
        if (orientation == Orientation.Vertical)
            aOrigin = a!.Origin!.Bounds.X;
        else
            aOrigin = a!.Origin!.Bounds.Y;

        float bOrigin = 0f;
        if (orientation == Orientation.Vertical)
            bOrigin = b!.Origin!.Bounds.X;
        else
            bOrigin = b!.Origin!.Bounds.Y;

        if (aOrigin < bOrigin)
            return -1;
        else if (aOrigin > bOrigin)
            return 1;
        else
            return 0;
    }
}
