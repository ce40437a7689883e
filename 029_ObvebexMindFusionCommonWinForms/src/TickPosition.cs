namespace Obvebex.MindFusion.Common.WinForms;

/// <summary>
/// We have 4 options for drawing the ticks on the sliding bar.
/// </summary>
public enum TickPosition
{
    /// <summary>
    /// None comes last, so the default value is Left rather than no ticks.
    /// </summary>
    Left,
    Right,
    Both,
    None
}
