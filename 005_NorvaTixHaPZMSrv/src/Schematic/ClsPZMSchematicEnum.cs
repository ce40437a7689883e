/*
 * Declares the schematic display choices for anchors, highlighting, labels, node orientation and
 * scaling.
 */
namespace NorvaTix.HaPZMSrv.Schematic
{
    public enum AnchorLocation
    {
        AnchorTop,
        AnchorRight,
        AnchorBottom,
        AnchorLeft
    }

    public enum HighlightOption
    {
        MapSelection,
        ColorCode
    }

    public enum LabelOptions
    {
        /// <summary>
        /// Each value is a separate bit, so values can be combined with bitwise OR. For example,
        /// LabelTanks | LabelPump gives 2 | 8 = 10, and LabelNone (0) adds nothing.
        /// </summary>
        LabelNone = 0,
        LabelZone = 1,
        LabelTanks = 2,
        LabelReservoir = 0x4,
        LabelPump = 0x8,
        LabelValve = 0x10,
        LabelPipe = 0x20
    }

    public enum NodeOrientation
    {
        /// <summary>
        /// Right and left are negatives of each other (-1 and 1), and None sits apart at -2.
        /// </summary>
        OrientationNone = -2,
        OrientationRight = -1,
        OrientationLeft = 1,
        OrientationTop = 2,
        OrientationBottom = 3
    }

    public enum ScaleOption
    {
        Automatic,
        Custom
    }
}
