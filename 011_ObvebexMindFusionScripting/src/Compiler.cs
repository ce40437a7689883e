namespace Obvebex.MindFusion.Scripting;

/// <summary>
/// Used to compile mathematical expression into byte-code.
/// </summary>
public static class Compiler
{
    /// <summary>
    /// Compiles the supplied expression into byte-code.
    /// </summary>
    static public ByteCode Compile(string source)
    {
        return Compile(source, true);
    }

    /// <summary>
    /// Compiles the supplied expression into byte-code, and automatically encloses the expression into brackets,
    /// if <c>normalize</c> parameter is set to <c>true</c>.
    /// </summary>
    static public ByteCode Compile(string source, bool normalize)
    {
        return Compile(source, new CompileOptions() { Normalize = normalize });
    }

    /// <summary>
    /// Compiles the supplied expression into byte-code using the specified compile options.
    /// </summary>
    static public ByteCode Compile(string source, CompileOptions options)
    {
        // Normalization runs before lexing, so the lexer only ever sees the bracketed form when it
        // is enabled.
        string normalized = options.Normalize ? Normalize(source) : source;
        Lexer lexer = new Lexer(normalized, options);
        Parser parser = new Parser(lexer.Tokens);
        return new ByteCode(parser.Document());
    }

    /// <summary>
    /// Normalizes the supplied expression to be always encoded in brackets.
    /// </summary>
    static string Normalize(string expression)
    {
        // Null, empty and whitespace-only sources all normalize to an empty string and are not
        // bracketed.
        if (string.IsNullOrEmpty(expression))
            return "";

        string normalized = expression.Trim();

        if (normalized.Length == 0)
            return "";

        // Each side is checked on its own, so "[a" becomes "[a]" and "a]" becomes "[a]".
        if (normalized[0] != '[')
            normalized = "[" + normalized;

        if (normalized[normalized.Length - 1] != ']')
            normalized += "]";

        return normalized;
    }
}
