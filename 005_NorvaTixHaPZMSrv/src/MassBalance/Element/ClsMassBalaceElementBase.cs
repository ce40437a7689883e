/*
 * Declares the element kinds and flow-direction tags that the mass-balance model uses.
 */
using Obvebex.MindFusion.Diagramming;
using NorvaTix.HaPZMSrv.MassBalance.Element;

namespace NorvaTix.HaPZMSrv.MassBalance.Element
{
	public enum PZMElementType
	{
		Tank,
		Reservior,
		Pump,
		Valve,
		Pipe
	}
	public enum PZMInOut
	{
		None,
		In,
		Out
	}
}
