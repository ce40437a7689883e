using System.Drawing;
using System.Drawing.Drawing2D;
using Obvebex.MindFusion.Drawing;
using Brush = Obvebex.MindFusion.Drawing.Brush;
using SolidBrush = Obvebex.MindFusion.Drawing.SolidBrush;
using LinearGradientBrush = Obvebex.MindFusion.Drawing.LinearGradientBrush;
using Color = System.Drawing.Color;
using FontStyle = System.Drawing.FontStyle;
using GraphicsUnit = System.Drawing.GraphicsUnit;
using DashStyle = System.Drawing.Drawing2D.DashStyle;

namespace Obvebex.MindFusion.Diagramming.Fluent;
/// <summary>
/// Each helper writes one property on the style it is given and returns that same instance. A chain
/// therefore mutates one object, and anything else holding a reference to it sees every change.
/// None of the helpers checks its arguments, so a null style fails on the assignment, and a null
/// brush or family name is stored as given.
/// </summary>
public static class DiagramItemStyleExtensions
{
    #region Font

    /// <summary>
    /// Sets item FontFamily.
    /// </summary>
    /// <param name="diagramItemStyle">The DiagramItemStyle instance.</param>
    /// <param name="value">The FontFamily value.</param>
    public static T FontFamily<T>(this T diagramItemStyle, string value) where T : DiagramItemStyle
    {
        diagramItemStyle.FontFamily = value;

        return diagramItemStyle;
    }

    /// <summary>
    /// Sets item FontSize.
    /// </summary>
    /// <param name="diagramItemStyle">The DiagramItemStyle instance.</param>
    /// <param name="value">The FontSize value.</param>
    public static T FontSize<T>(this T diagramItemStyle, float value) where T : DiagramItemStyle
    {
        // The size is a float and is stored without validation. Zero or negative values pass
        // through to whatever renders the font.
        diagramItemStyle.FontSize = value;

        return diagramItemStyle;
    }

    /// <summary>
    /// Sets item FontStyle.
    /// </summary>
    /// <param name="diagramItemStyle">The DiagramItemStyle instance.</param>
    /// <param name="value">The FontStyle value.</param>
    public static T FontStyle<T>(this T diagramItemStyle, FontStyle value) where T : DiagramItemStyle
    {
        // FontStyle is a flags enum, so combined values such as Bold | Italic are stored as one
        // setting.
        diagramItemStyle.FontStyle = value;

        return diagramItemStyle;
    }

    /// <summary>
    /// Sets item FontUnit.
    /// </summary>
    /// <param name="diagramItemStyle">The DiagramItemStyle instance.</param>
    /// <param name="value">The FontUnit value.</param>
    public static T FontUnit<T>(this T diagramItemStyle, GraphicsUnit value) where T : DiagramItemStyle
    {
        // The unit decides how FontSize is read. For example, a size of 12 with Point gives a
        // different on-screen height than 12 with Pixel, so the two are set together in practice.
        diagramItemStyle.FontUnit = value;

        return diagramItemStyle;
    }

    #endregion

    #region Brush

    /// <summary>
    /// Sets the Brush used to fill the shape of DiagramNode. Use Color.Transparent to hide.
    /// </summary>
    /// <param name="diagramItemStyle">The DiagramItemStyle instance.</param>
    /// <param name="value">The Brush value.</param>
    public static DiagramItemStyle Brush(this DiagramItemStyle diagramItemStyle, Brush value)
    {
        diagramItemStyle.Brush = value;
        return diagramItemStyle;
    }

    /// <summary>
    /// Create a SolidBrush and sets it to the Brush used to fill the shape of DiagramNode.
    /// </summary>
    /// <param name="diagramItemStyle">The DiagramItemStyle instance.</param>
    /// <param name="color">The SolidBrush color.</param>
    public static DiagramItemStyle Brush(this DiagramItemStyle diagramItemStyle, Color color)
    {
        // A new SolidBrush is built on every call, so two styles set from the same colour never
        // share a brush instance. Replacing the brush later on one style leaves the other
        // untouched.
        diagramItemStyle.Brush = new SolidBrush(color);
        return diagramItemStyle;
    }

    /// <summary>
    /// Create a LinearGradientBrush and sets it to the Brush used to fill the shape of DiagramNode.
    /// </summary>
    /// <param name="diagramItemStyle">The DiagramItemStyle instance.</param>
    /// <param name="color1">The LinearGradientBrush start color.</param>
    /// <param name="color2">The LinearGradientBrush end color.</param>
    /// <param name="angle">The LinearGradientBrush angle.</param>
    public static DiagramItemStyle Brush(this DiagramItemStyle diagramItemStyle, Color color1, Color color2, float angle)
    {
        // The colours and angle are passed on unchanged. Any wrapping or clamping of the angle is
        // left to LinearGradientBrush, so a value such as 450 reaches it as 450.
        diagramItemStyle.Brush = new LinearGradientBrush(color1, color2, angle);
        return diagramItemStyle;
    }

    /// <summary>
    /// Sets the Stroke color used to draw node outline.
    /// </summary>
    /// <param name="diagramItemStyle">The DiagramItemStyle instance.</param>
    /// <param name="value">The Brush value.</param>
    public static T Stroke<T>(this T diagramItemStyle, Brush value) where T : DiagramItemStyle
    {
        diagramItemStyle.Stroke = value;
        return diagramItemStyle;
    }

    /// <summary>
    /// Create a SolidBrush and sets it to the Stroke color used to draw link outline.
    /// </summary>
    /// <param name="diagramItemStyle">The DiagramItemStyle instance.</param>
    /// <param name="color">The SolidBrush color.</param>
    public static T Stroke<T>(this T diagramItemStyle, Color color) where T : DiagramItemStyle
    {
        // The colour overloads always replace the whole Stroke brush. A gradient set earlier is
        // discarded rather than tinted.
        diagramItemStyle.Stroke = new SolidBrush(color);
        return diagramItemStyle;
    }

    /// <summary>
    /// Create a LinearGradientBrush and sets it to the Stroke color used to draw link outline.
    /// </summary>
    /// <param name="diagramItemStyle">The DiagramItemStyle instance.</param>
    /// <param name="color1">The LinearGradientBrush start color.</param>
    /// <param name="color2">The LinearGradientBrush end color.</param>
    /// <param name="angle">The LinearGradientBrush angle.</param>
    public static T Stroke<T>(this T diagramItemStyle, Color color1, Color color2, float angle) where T : DiagramItemStyle
    {
        // Stroke takes the same brush forms as the fill, so an outline can be drawn with a
        // gradient just as a shape is filled with one.
        diagramItemStyle.Stroke = new LinearGradientBrush(color1, color2, angle);
        return diagramItemStyle;
    }

    /// <summary>
    /// Sets width of pen used to draw outline and internal lines of shape. Use 0 for no lines.
    /// </summary>
    /// <param name="diagramItemStyle">The DiagramItemStyle instance.</param>
    /// <param name="value">The StrokeThickness value.</param>
    public static T StrokeThickness<T>(this T diagramItemStyle, double value) where T : DiagramItemStyle
    {
        // The value is stored as a double with no range check. A negative width is kept as given,
        // and 0 means no lines, per the summary.
        diagramItemStyle.StrokeThickness = value;
        return diagramItemStyle;
    }

    /// <summary>
    /// Sets the DashStyle used to draw node outline.
    /// </summary>
    /// <param name="diagramItemStyle">The DiagramItemStyle instance.</param>
    /// <param name="value">The StrokeDashStyle value.</param>
    public static T StrokeDashStyle<T>(this T diagramItemStyle, DashStyle value) where T : DiagramItemStyle
    {
        // Only the dash pattern changes here. Width and brush stay as they were, so a dashed
        // outline still needs a nonzero thickness to show.
        diagramItemStyle.StrokeDashStyle = value;
        return diagramItemStyle;
    }


    /// <summary>
    /// Sets the Brush used to draw the shadow of the shape. Use Color.Transparent for no shadow.
    /// </summary>
    /// <param name="diagramItemStyle">The DiagramItemStyle instance.</param>
    /// <param name="value">The Brush value.</param>
    public static DiagramItemStyle ShadowBrush(this DiagramItemStyle diagramItemStyle, Brush value)
    {
        diagramItemStyle.ShadowBrush = value;
        return diagramItemStyle;
    }

    /// <summary>
    /// Create a SolidBrush and sets it to the Brush used to draw the shadow of the shape. Use Color.Transparent for no shadow.
    /// </summary>
    /// <param name="diagramItemStyle">The DiagramItemStyle instance.</param>
    /// <param name="color">The SolidBrush color.</param>
    public static DiagramItemStyle ShadowBrush(this DiagramItemStyle diagramItemStyle, Color color)
    {
        // Passing Color.Transparent gives a brush that draws nothing. This is how the shadow is
        // hidden while the property stays non-null.
        diagramItemStyle.ShadowBrush = new SolidBrush(color);
        return diagramItemStyle;
    }

    /// <summary>
    /// Create a LinearGradientBrush and sets it to the Brush used to draw the shadow of the shape. Use Color.Transparent for no shadow.
    /// </summary>
    /// <param name="diagramItemStyle">The DiagramItemStyle instance.</param>
    /// <param name="color1">The LinearGradientBrush start color.</param>
    /// <param name="color2">The LinearGradientBrush end color.</param>
    /// <param name="angle">The LinearGradientBrush angle.</param>
    public static DiagramItemStyle ShadowBrush(this DiagramItemStyle diagramItemStyle, Color color1, Color color2, float angle)
    {
        diagramItemStyle.ShadowBrush = new LinearGradientBrush(color1, color2, angle);
        return diagramItemStyle;
    }

    /// <summary>
    /// Sets the Brush used to fill the displayed text.
    /// </summary>
    /// <param name="diagramItemStyle">The DiagramItemStyle instance.</param>
    /// <param name="value">The Brush value.</param>
    public static DiagramItemStyle TextBrush(this DiagramItemStyle diagramItemStyle, Brush value)
    {
        diagramItemStyle.TextBrush = value;
        return diagramItemStyle;
    }

    /// <summary>
    /// Create a SolidBrush and sets it to the Brush used to fill the displayed text.
    /// </summary>
    /// <param name="diagramItemStyle">The DiagramItemStyle instance.</param>
    /// <param name="color">The SolidBrush color.</param>
    public static DiagramItemStyle TextBrush(this DiagramItemStyle diagramItemStyle, Color color)
    {
        // Text colour is kept apart from the fill brush, so changing the shape fill never
        // recolours the text.
        diagramItemStyle.TextBrush = new SolidBrush(color);
        return diagramItemStyle;
    }

    /// <summary>
    /// Create a LinearGradientBrush and sets it to the Brush used to fill the displayed text.
    /// </summary>
    /// <param name="diagramItemStyle">The DiagramItemStyle instance.</param>
    /// <param name="color1">The LinearGradientBrush start color.</param>
    /// <param name="color2">The LinearGradientBrush end color.</param>
    /// <param name="angle">The LinearGradientBrush angle.</param>
    public static DiagramItemStyle TextBrush(this DiagramItemStyle diagramItemStyle, Color color1, Color color2, float angle)
    {
        diagramItemStyle.TextBrush = new LinearGradientBrush(color1, color2, angle);
        return diagramItemStyle;
    }

    #endregion
}
