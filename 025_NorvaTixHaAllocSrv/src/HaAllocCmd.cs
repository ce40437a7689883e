/*
 * Assigns fixed numbers to command identifiers, grouped into three ranges starting at 1, 50 and
 * 100.
 */
namespace NorvaTix.HaAllocSrv
{
    /// <summary>
    /// No member is zero, so a default HaAllocCmd value matches no named command.
    /// </summary>
    public enum HaAllocCmd
    {
        HaAllocCmdGetCmbHwnd = 1,
        HaAllocCmdChangeActiveLayer = 2,
        HaAllocCmdRegPolyLyr = 3,
        HaAllocCmdAllocate = 4,
        HaAllocCmdOptions = 5,
        HaAllocCmdWDDeveloper = 6,
        HaAllocCmdEditPolyAttr = 7,
        HaAllocCmdImportMeterData = 8,
        HaAllocCmdCreateThiessen = 9,
        HaAllocCmdAutoJntAssign = 10,
        HaAllocCmdAssignPoly = 11,
        HaAllocCmdAdd2Domain = 12,
        HaAllocCmdMeterAssign = 13,
        HaAllocCmdActivePolyLayer = 14,

        /// <summary>
        /// Values 15 through 49 are unused; explicit numbers keep each command's value fixed if
        /// members are reordered.
        /// </summary>
        HaAllocCmdAddRect = 50,
        HaAllocCmdAddPoly = 51,
        HaAllocCmdAddVertex = 52,
        HaAllocCmdAddAppendPoly = 53,
        HaAllocCmdSplitPoly = 54,
        HaAllocCmdUnion = 55,
        HaAllocCmdSubstract = 56,
        HaAllocCmdIntersect = 57,
        HaAllocCmdDeltePoly = 58,
        HaAllocCmdMovePoly = 59,

        /// <summary>
        /// Third range begins after the unused gap from 60 to 99.
        /// </summary>
        HaAllocCmdJnctionIDField = 100,
        HaAllocCmdGetHelpFile = 101,
        HaAllocCmdCheckLicense = 102,
    }
}
