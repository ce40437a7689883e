/*
 * Declares two int-backed enums: a three-step label and three node kinds.
 */
namespace Obvebex.MindFusion.Graphs;

public enum NodeLabel : int
{
    Empty,
    Partial,
    Full
}

public enum NodeType : int
{
    PNode,
    QNode,
    DirectionIndicator
}
