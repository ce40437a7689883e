/*
 * Declares four internal direction values, two along each axis, each pointing one way.
 */
namespace Obvebex.MindFusion.Graphs;

internal enum Dir
{
    LeftToRight,
    TopToBottom,
    RightToLeft,
    BottomToTop
}
