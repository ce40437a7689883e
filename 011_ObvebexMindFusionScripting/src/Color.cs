namespace Obvebex.MindFusion.Scripting;

/// <summary>
/// Represents a single color in the expression.
/// </summary>
internal class Color
{
    // Stores the string representation of the color.
    string representation;

    /// <summary>
    /// Instantiates a <c>Color</c> object.
    /// </summary>
    /// <param name="representation">Color representation.</param>
    public Color(string representation)
    {
        // The representation is stored unparsed; turning it into an actual color is left to
        // whoever consumes it.
        this.representation = representation;
    }

    /// <summary>
    /// Gets the color representation.
    /// </summary>
    public string Representation
    {
        get
        {
            return representation;
        }
    }
}
