/*
 * Declares the schematic element kinds with explicit codes, plus an in/out tag.
 */
using Obvebex.HaTools;
using Obvebex.MindFusion.Diagramming;
using NorvaTix.HaPZMSrv.Schematic.Element;

namespace NorvaTix.HaPZMSrv.Schematic.Element
{
    public enum PZMElementType
    {
        /// <summary>
        /// These codes differ from the mass-balance enum of the same name, where Tank is zero.
        /// </summary>
        None = -1,
        Tank = 1,
        Reservior = 2,
        Pump = 3,
        Valve = 4,
        Pipe = 5, 
        Zone = 6,
        Junction = 7
    }

    public enum PZMInOut
    {
        None,
        In,
        Out
    }

}
