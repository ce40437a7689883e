/*
 * A tree node with a parent link, a child list, a value and an optional debug label.
 */
namespace Obvebex.MindFusion.Graphs;

public class TreeNode<T>
{
    public TreeNode<T> Parent;
    /// <summary>
    /// Children hold Vertex nodes whatever T is.
    /// </summary>
    public List<TreeNode<Vertex>> Children;
    public T Data;

    public string debugId;

    public TreeNode(TreeNode<T> parent)
    {
        Parent = parent;
        Children = new List<TreeNode<Vertex>>();
    }

    public TreeNode(TreeNode<T> parent, string debugId)
    {
        Parent = parent;
        this.debugId = debugId;
        Children = new List<TreeNode<Vertex>>();
    }

    /// <summary>
    /// This constructor creates no Children list, so it stays null.
    /// </summary>
    public TreeNode(TreeNode<T> parent, T data)
    {
        Parent = parent;
        Data = data;
    }
}
