namespace Obvebex.MindFusion.Common.WinForms;

/// <summary>
/// Specifies one of the 4 scroll directions: left, top, right, bottom.
/// </summary>
public enum ScrollDirection
{
    /// <summary>
    /// The declared order fixes the underlying values, starting at zero with Left.
    /// </summary>
    Left,
    Top,
    Right,
    Bottom,
}
