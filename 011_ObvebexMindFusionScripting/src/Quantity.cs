namespace Obvebex.MindFusion.Scripting;

/// <summary>
/// Represents a measure quantity.
/// </summary>
internal class Quantity
{
    /// <summary>
    /// The unit is kept as text and not validated here.
    /// </summary>
    public Quantity(double value, string unit)
    {
        Value = value;
        Unit = unit;
    }

    public double Value { get; private set; }
    public string Unit { get; private set; }
}
