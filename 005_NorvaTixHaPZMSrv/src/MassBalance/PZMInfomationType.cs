/*
 * Distinguishes two kinds of information, diagram and schema, valued zero and one.
 */
namespace NorvaTix.HaPZMSrv.MassBalance
{
    public enum PZMInfomationType
    {
        Diagram,
        Schema
    }
}
