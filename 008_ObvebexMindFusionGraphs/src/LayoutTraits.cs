/*
 * Declares two int-backed values, Width as 0 and Height as 1.
 */
namespace Obvebex.MindFusion.Graphs;

public enum LayoutTraits : int
{
    Width,
    Height
}
