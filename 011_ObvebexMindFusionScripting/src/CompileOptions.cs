namespace Obvebex.MindFusion.Scripting;

/// <summary>
/// Defines the options for expression compilation.
/// </summary>
public class CompileOptions
{
    /// <summary>
    /// Instantiates a <c>CompileOptions</c> object with default settings.
    /// </summary>
    public CompileOptions()
    {
        // Normalize is on by default, so plain formulas get bracketed unless the caller opts out.
        Normalize = true;
        // By default '!' is a toggle operator and '^' is xor; both must be switched on explicitly.
        InterpretExclamationAsReference = false;
        InterpretCircumflexAsPower = false;
    }

    /// <summary>
    /// Gets or sets a value indicating if the expression should be enclosed in brackets.
    /// </summary>
    public bool Normalize { get; set; }

    /// <summary>
    /// Gets or sets a value indicating  if the exclamation symbol ! should be interpreted as a
    /// toggle operator or a reference operator.
    /// </summary>
    public bool InterpretExclamationAsReference { get; set; }

    /// <summary>
    /// Gets or sets a value indicating if the circumflex symbol ^ should be interpreted as a
    /// xor operator or a power operator.
    /// </summary>
    public bool InterpretCircumflexAsPower { get; set; }
}
