/*
 * Wraps a pen or brush object and writes its properties to a BinaryWriter through a
 * PersistContext, or reads them back into an existing object of the same type. GetClassId gives
 * each supported pen or brush type its own number. SaveTo writes each type's fields in a fixed
 * order, and LoadFrom must read them in exactly that order. A pen's brush is not written inline.
 * It is saved as a separate reference under id 1, and during loading the context passes it to
 * SetReference, which assigns it to the pen.
 */
using Obvebex.MindFusion.Drawing;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using Pen = Obvebex.MindFusion.Drawing.Pen;
using Brush = Obvebex.MindFusion.Drawing.Brush;
using HatchBrush = Obvebex.MindFusion.Drawing.HatchBrush;
using LinearGradientBrush = Obvebex.MindFusion.Drawing.LinearGradientBrush;
using PathGradientBrush = Obvebex.MindFusion.Drawing.PathGradientBrush;
using SolidBrush = Obvebex.MindFusion.Drawing.SolidBrush;
using TextureBrush = Obvebex.MindFusion.Drawing.TextureBrush;

namespace Obvebex.MindFusion.Diagramming;

internal class GfxSerializer : IPersists
{
    /// <summary>
    /// The wrapped object is set once here and never replaced. Every method branches on its runtime
    /// type.
    /// </summary>
    public GfxSerializer(object wrappedItem) => this.wrappedItem = wrappedItem;

    /// <summary>
    /// Returns a fixed number for each supported pen or brush type, and -1 for any other wrapped
    /// object.
    /// </summary>
    public int GetClassId()
    {
        if (wrappedItem is Pen)
            return 31;

        if (wrappedItem is HatchBrush)
            return 32;
        if (wrappedItem is LinearGradientBrush)
            return 33;
        if (wrappedItem is SolidBrush)
            return 34;
        if (wrappedItem is TextureBrush)
            return 35;
        if (wrappedItem is PathGradientBrush)
            return 51;

        return -1;
    }

    public void SaveTo(BinaryWriter writer, PersistContext ctx)
    {
        if (wrappedItem is Pen)
        {
            var pen = wrappedItem as Pen;
            // The brush is wrapped in its own GfxSerializer and saved as reference id 1.
            // SetReference handles that id when the pen is loaded.
            ctx.SaveReference(this, new GfxSerializer(pen.Brush), 1);
            ctx.SaveColor(pen.Color);
            ctx.SaveFloatArray(pen.CompoundArray);
            // Enum values are stored as int and float values are widened to double. LoadFrom reads
            // them in this same order and casts them back, for example the width is written as
            // double and restored with (float)ReadDouble.
            writer.Write((int)pen.DashStyle);
            ctx.SaveFloatArray(pen.DashPattern);
            writer.Write((double)pen.DashOffset);
            writer.Write((double)pen.Width);
            writer.Write((int)pen.LineJoin);
            writer.Write((double)pen.MiterLimit);
        }

        if (wrappedItem is HatchBrush)
        {
            var brush = wrappedItem as HatchBrush;
            writer.Write((int)brush.HatchStyle);
            ctx.SaveColor(brush.ForegroundColor);
            ctx.SaveColor(brush.BackgroundColor);
        }

        if (wrappedItem is LinearGradientBrush)
        {
            var brush = wrappedItem as LinearGradientBrush;
            // An int flag, 1 or 0, comes before the optional Blend so LoadFrom knows whether the
            // factor and position arrays follow.
            if (brush.Blend != null)
            {
                writer.Write(1);
                ctx.SaveFloatArray(brush.Blend.Factors);
                ctx.SaveFloatArray(brush.Blend.Positions);
            }
            else
            {
                writer.Write(0);
            }

            // Only LinearColors[0] and [1] are written, and LoadFrom restores only those two
            // entries.
            ctx.SaveColor(brush.LinearColors[0]);
            ctx.SaveColor(brush.LinearColors[1]);

            if (brush.InterpolationColors != null)
            {
                writer.Write(1);
                ctx.SaveColorArray(brush.InterpolationColors.Colors);
                ctx.SaveFloatArray(brush.InterpolationColors.Positions);
            }
            else
            {
                writer.Write(0);
            }

            writer.Write((double)brush.Angle);
        }

        if (wrappedItem is PathGradientBrush)
        {
            var brush = wrappedItem as PathGradientBrush;
            ctx.SaveColor(brush.CenterColor);
            ctx.SaveColor(brush.SurroundingColor);
            // LoadFrom reads these two coordinates back with ReadSingle.
            writer.Write(brush.CenterPoint.X);
            writer.Write(brush.CenterPoint.Y);
            if (brush.InterpolationColors != null)
            {
                writer.Write(1);
                ctx.SaveColorArray(brush.InterpolationColors.Colors);
                ctx.SaveFloatArray(brush.InterpolationColors.Positions);
            }
            else
            {
                writer.Write(0);
            }
        }

        if (wrappedItem is SolidBrush)
        {
            var brush = wrappedItem as SolidBrush;
            ctx.SaveColor(brush.Color);
        }

        if (wrappedItem is TextureBrush)
        {
            var brush = wrappedItem as TextureBrush;
            ctx.SaveImage(brush.Image);
            writer.Write((int)brush.WrapMode);
        }
    }

    public void LoadFrom(BinaryReader reader, PersistContext ctx)
    {
        if (wrappedItem is Pen)
        {
            var pen = wrappedItem as Pen;
            // Registers this serializer so the pen's brush can be resolved through SetReference
            // with id 1. pen.Brush is not assigned here.
            ctx.LoadReference(this);
            pen.Color = ctx.LoadColor();
            pen.CompoundArray = ctx.LoadFloatArray();
            pen.DashStyle = (DashStyle)reader.ReadInt32();
            pen.DashPattern = ctx.LoadFloatArray();
            pen.DashOffset = (float)reader.ReadDouble();
            pen.Width = (float)reader.ReadDouble();
            pen.LineJoin = (LineJoin)reader.ReadInt32();
            pen.MiterLimit = (float)reader.ReadDouble();
        }

        if (wrappedItem is Brush)
        {
            // Files with a version below 33 hold one extra int before the fields of every brush
            // type. It is read and discarded so the reads below line up with the stored fields.
            if (ctx.FileVersion < 33)
                reader.ReadInt32(); // skip a field stored by older file versions

            if (wrappedItem is HatchBrush)
            {
                var brush = wrappedItem as HatchBrush;
                brush.HatchStyle = (HatchStyle)reader.ReadInt32();
                brush.ForegroundColor = ctx.LoadColor();
                brush.BackgroundColor = ctx.LoadColor();
            }

            if (wrappedItem is LinearGradientBrush)
            {
                var brush = wrappedItem as LinearGradientBrush;

                // Same 1/0 flag convention that SaveTo writes before the Blend arrays. Any value
                // other than 1 clears the Blend.
                int savedBlend = reader.ReadInt32();
                if (savedBlend == 1)
                {
                    brush.Blend = new Blend();
                    brush.Blend.Factors = ctx.LoadFloatArray();
                    brush.Blend.Positions = ctx.LoadFloatArray();
                }
                else
                {
                    brush.Blend = null;
                }

                brush.LinearColors[0] = ctx.LoadColor();
                brush.LinearColors[1] = ctx.LoadColor();

                savedBlend = reader.ReadInt32();
                if (savedBlend == 1)
                {
                    brush.InterpolationColors = new ColorBlend();
                    brush.InterpolationColors.Colors = ctx.LoadColorArray();
                    brush.InterpolationColors.Positions = ctx.LoadFloatArray();
                }
                else
                {
                    brush.InterpolationColors = null;
                }

                brush.Angle = (float)reader.ReadDouble();
            }

            if (wrappedItem is PathGradientBrush)
            {
                var brush = wrappedItem as PathGradientBrush;

                brush.CenterColor = ctx.LoadColor();
                brush.SurroundingColor = ctx.LoadColor();
                float centerx = reader.ReadSingle();
                float centery = reader.ReadSingle();
                brush.CenterPoint = new PointF(centerx, centery);
                // Only a flag of 1 loads interpolation colors. Any other value leaves the brush's
                // current InterpolationColors as they are.
                int savedInterp = reader.ReadInt32();
                if (savedInterp == 1)
                {
                    brush.InterpolationColors = new ColorBlend();
                    brush.InterpolationColors.Colors = ctx.LoadColorArray();
                    brush.InterpolationColors.Positions = ctx.LoadFloatArray();
                }
            }

            if (wrappedItem is SolidBrush)
            {
                var brush = wrappedItem as SolidBrush;
                brush.Color = ctx.LoadColor();
            }

            if (wrappedItem is TextureBrush)
            {
                var brush = wrappedItem as TextureBrush;
                brush.Image = ctx.LoadImage();
                brush.WrapMode = (WrapMode)reader.ReadInt32();
            }
        }
    }

    public void SetReference(int refId, object obj, PersistContext ctx)
    {
        if (wrappedItem is Pen)
        {
            var pen = wrappedItem as Pen;
            switch (refId)
            {
                case 1:
                    pen.Brush = obj as Brush;
                    break;
                default:
                    throw new Exception("Unrecognized reference in Pen.SetReference(...)");
            }
        }
    }

    #region Private Members

    /// <summary>
    /// Gives callers the pen or brush this serializer reads and writes.
    /// </summary>
    internal object WrappedItem => wrappedItem;

    private object wrappedItem;

    #endregion Private Members
}
