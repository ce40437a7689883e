/*
 * Checks the bracketed expression language by compiling each source text and evaluating it against
 * a new Pipe target with Width 4 and Name "P1". Expressions read and chain the target's
 * properties, keep arithmetic precedence and return the value of the last of several
 * semicolon-separated statements. Unknown functions and characters are reported by name, while an
 * unknown property reads as null.
 */
using Obvebex.MindFusion.Scripting;
using Xunit;

public class ScriptingTests
{
    public class Pipe
    {
        public double Width { get; set; } = 4;
        public string Name { get; set; } = "P1";
        /// <summary>
        /// Next returns the same instance, so a path such as Next.Width reads the target's own
        /// Width.
        /// </summary>
        public Pipe Next => this;
    }

    static object Eval(string source) => Compiler.Compile(source).Evaluate(new EvaluationContext(new Pipe()));

    [Fact]
    public void EvaluatesExpressionsOverTheTargetsProperties()
    {
        // Arithmetic comes back as double: 4 * 2 + Abs(-1) gives 9.0. Name.Length keeps the int
        // that the string's property returns.
        Assert.Equal(9.0, Eval("[Width * 2 + Abs(-1)]"));
        Assert.Equal(4.0, Eval("[Next.Width]"));
        Assert.Equal(2, Eval("[Name.Length]"));
        Assert.Equal("P1x", Eval("[Name + \"x\"]"));
        Assert.Equal(false, Eval("[Width < 3 && Name == \"P1\"]"));
    }

    [Fact]
    public void AppliesPrecedenceAndReturnsTheLastOfSeveralExpressions()
    {
        Assert.Equal(7.0, Eval("[1 + 2 * 3]"));
        Assert.Equal(9.0, Eval("[(1 + 2) * 3]"));
        Assert.Equal(1.0, Eval("[10 % 3]"));
        Assert.Equal(6.0, Eval("[x = 3; x * 2]"));
        Assert.Equal(150.0, Eval("[1.5e2]"));
    }

    [Fact]
    public void RejectsUnknownFunctionsAndCharacters()
    {
        var unknown = Assert.ThrowsAny<Exception>(() => Eval("[Foo(1)]"));
        Assert.Contains("Foo", unknown.Message);
        var character = Assert.ThrowsAny<Exception>(() => Eval("[Width ? 1]"));
        Assert.Contains("'?'", character.Message);
        Assert.Null(Eval("[Missing]"));
    }

    [Fact]
    public void AssigningAMemberWithoutAPropertyFailsAsAnAssignment()
    {
        var failure = Assert.ThrowsAny<Exception>(() => Eval("[Next.Missing = 5]"));
        Assert.Contains("Unable to assign", failure.Message);
        var quiet = new EvaluationContext(new Pipe()) { RaiseExceptions = false };
        // With RaiseExceptions off, the failed assignment is not thrown, and the expression yields
        // the assigned value, 5.0.
        Assert.Equal(5.0, Compiler.Compile("[Next.Missing = 5]").Evaluate(quiet));
    }

    [Fact]
    public void TakesTheTextTrueAsATrueCondition()
    {
        Assert.Equal(1.0, Eval("[IIf(\"true\", 1, 2)]"));
        Assert.Equal(true, Eval("[CBool(\"True\")]"));
    }
}
