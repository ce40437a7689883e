namespace Obvebex.MindFusion.Scripting;

/// <summary>
/// Represents a single identifier in the expression.
/// </summary>
internal class Identifier
{
    // Stores the name.
    string name;

    /// <summary>
    /// Instantiates an <c>Identifier</c> object.
    /// </summary>
    /// <param name="name">Identifier name.</param>
    public Identifier(string name)
    {
        // The name is kept exactly as given, with no trimming or case folding; a null name is
        // stored as null.
        this.name = name;
    }

    /// <summary>
    /// Gets the identifier name.
    /// </summary>
    public string Name
    {
        get
        {
            return name;
        }
    }
}
