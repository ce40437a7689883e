using System;
using System.Collections;
using System.IO;

namespace Obvebex.MindFusion.Vsx
{
    /// <summary>
    /// Defines methods for working with platform-specific types.
    /// </summary>
    /// <typeparam name="TColor">The color type.</typeparam>
    /// <typeparam name="TImage">The image type.</typeparam>
    public interface IPlatformHelper<TColor, TImage>
    {
        /// <summary>
        /// Creates a color from a string.
        /// </summary>
        /// <param name="value">String containing the hexadecimal representation of the color.</param>
        /// <returns>An instance of the <typeparamref name="TColor"/> type.</returns>
        TColor CreateColor(string value);
        
        /// <summary>
        /// Creates a color from its red, green, and blue components.
        /// </summary>
        /// <param name="r">Red component of the color.</param>
        /// <param name="g">Green component of the color.</param>
        /// <param name="b">Blue component of the color.</param>
        /// <returns>An instance of the <typeparamref name="TColor"/> type.</returns>
        TColor CreateColor(int r, int g, int b);

        /// <summary>
        /// Creates a color from its alpha, red, green, and blue components.
        /// </summary>
        /// <param name="a">Alpha component of the color.</param>
        /// <param name="r">Red component of the color.</param>
        /// <param name="g">Green component of the color.</param>
        /// <param name="b">Blue component of the color.</param>
        /// <returns>An instance of the <typeparamref name="TColor"/> type.</returns>
        TColor CreateColor(int a, int r, int g, int b);

        /// <summary>
        /// Returns a string representing the hexadecimal value of a color.
        /// </summary>
        /// <param name="color">The color to convert.</param>
        /// <returns>The hexadecimal representation of the color.</returns>
        string ToString(TColor color);

        /// <summary>
        /// Creates an image from the contents of a stream.
        /// </summary>
        /// <param name="stream">The image file.</param>
        /// <returns>An instance of the <typeparamref name="TImage"/> type.</returns>
        TImage CreateImage(Stream stream);

        /// <summary>
        /// Serializes an image to a stream.
        /// </summary>
        /// <param name="stream">The target stream.</param>
        /// <param name="image">The image to serialize.</param>
        void SaveImage(Stream stream, TImage image);

        /// <summary>
        /// Each of these returns one 0 to 255 channel of a color.
        /// </summary>
        int GetA(TColor color);

        int GetR(TColor color);

        int GetG(TColor color);

        int GetB(TColor color);
    }

    internal interface IShapePropertyList : IList
    {
        IFormulaEvaluator Evaluator { get; }
    }

    internal interface IShapePropertyMap : IDictionary
    {
        IFormulaEvaluator Evaluator { get; }

        IDictionary IdMap { get; }
    }

    /// <summary>
    /// Computes formula cell values in the context exposed by Context.
    /// </summary>
    internal interface IFormulaEvaluator
    {
        object EvaluateFormula(object formula);

        Scripting.EvaluationContext Context { get; }
    }
}
