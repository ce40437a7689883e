/*
 * Lists the four directions an element can face or connect on, numbered 0 to 3.
 */
using NorvaTix.HaPZMSrv.MassBalance.Element;
using System.Diagnostics.Contracts;
using System.Linq.Expressions;
using System.Runtime.InteropServices;

namespace NorvaTix.HaPZMSrv.MassBalance
{
    public enum ElementDirection
    {
        In,
        Out,
        Top,
        Bottom
    }
}
