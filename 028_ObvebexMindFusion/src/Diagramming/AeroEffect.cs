/*
 * Gives a node a glossy look in two drawing phases: before the fill it scales the alpha of the
 * node's brush colours by Opacity, and after the fill it strokes a light inner outline and
 * widening faint strokes in ShadeColor outside the node's path. Nothing happens when effects are
 * off or during the shadow pass. The three settings round-trip through binary, XML and JSON
 * persistence and Clone.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Xml;
using Obvebex.MindFusion.Drawing;
using Obvebex.MindFusion.Json;
using SolidBrush = System.Drawing.SolidBrush;
using LinearGradientBrush = System.Drawing.Drawing2D.LinearGradientBrush;
using PathGradientBrush = System.Drawing.Drawing2D.PathGradientBrush;
using HatchBrush = System.Drawing.Drawing2D.HatchBrush;
using Pen = System.Drawing.Pen;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Represents a Windows Aero glossy effect.
	/// </summary>
	public sealed class AeroEffect : NodeEffect
	{
		/// <summary>
		/// Creates a new instance of the AeroEffect class.
		/// </summary>
		public AeroEffect()
		{
			// Defaults: a brush keeps 40% of its alpha (255 becomes 102), with a black shade and a
			// white inner outline.
			opacity = 0.4f;
			shadeColor = Color.Black;
			innerOutlineColor = Color.White;
		}

		/// <summary>
		/// Fields follow the base data as opacity, shade, inner outline; LoadFrom reads them in
		/// this exact order, so both must change together.
		/// </summary>
		internal override void SaveTo(BinaryWriter writer, PersistContext context)
		{
			base.SaveTo(writer, context);

			writer.Write(opacity);
			context.SaveColor(shadeColor);
			context.SaveColor(innerOutlineColor);
		}

		internal override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
		{
			base.SaveToXml(xmlElement, context);

			context.WriteFloat(opacity, "Opacity", xmlElement);
			context.WriteColor(shadeColor, "ShadeColor", xmlElement);
			context.WriteColor(innerOutlineColor, "InnerOutlineColor", xmlElement);
		}

		internal override void LoadFrom(BinaryReader reader, PersistContext context)
		{
			base.LoadFrom(reader, context);

			opacity = reader.ReadSingle();
			shadeColor = context.LoadColor();
			innerOutlineColor = context.LoadColor();
		}

		internal override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
		{
			base.LoadFromXml(xmlElement, context);

			opacity = context.ReadFloat("Opacity", xmlElement);
			shadeColor = context.ReadColor("ShadeColor", xmlElement);
			innerOutlineColor = context.ReadColor("InnerOutlineColor", xmlElement);
		}

		internal override void SaveToJson(JsonObject obj, JsonPersistContext context)
		{
			base.SaveToJson(obj, context);

			obj.Add("innerOutlineColor", context.WriteColor(innerOutlineColor));
			obj.Add("shadeColor", context.WriteColor(shadeColor));
			obj.Add("opacity", opacity);
		}

		internal override void LoadFromJson(JsonObject obj, JsonPersistContext context)
		{
			base.LoadFromJson(obj, context);

			innerOutlineColor = context.ReadColor(obj["innerOutlineColor"]);
			shadeColor = context.ReadColor(obj["shadeColor"]);
			opacity = (float)obj["opacity"];
		}

		/// <summary>
		/// Duplicates this instance.
		/// </summary>
		public override object Clone()
		{
			AeroEffect effect = new AeroEffect();
			effect.opacity = opacity;
			effect.shadeColor = shadeColor;
			effect.innerOutlineColor = innerOutlineColor;
			return effect;
		}

		internal override void Apply(DiagramNode node, DiagramNode.DrawParams drawParams, EffectPhase phase)
		{
			// Skipping the shadow pass keeps the shadow shape from being faded or outlined.
			if (!drawParams.Options.EnableEffects)
				return;

			if (drawParams.Shadow)
				return;

			if (phase == EffectPhase.BeforeFill)
			{
				// At opacity 1 every alpha would stay unchanged, so the brush is left alone;
				// otherwise the first matching brush type is faded and the method returns.
				if (Math.Abs(opacity - 1) > float.Epsilon)
				{
					// The brush is changed in place, so the following fill uses the faded colour.
					SolidBrush solidBrush = drawParams.SystemBrush as SolidBrush;
					if (solidBrush != null)
					{
						solidBrush.Color = ApplyOpacity(solidBrush.Color);
						return;
					}

					LinearGradientBrush linearBrush = drawParams.SystemBrush as LinearGradientBrush;
					if (linearBrush != null)
					{
						Color[] colors = linearBrush.LinearColors;
						for (int i = 0; i < colors.Length; ++i)
							colors[i] = ApplyOpacity(colors[i]);
						linearBrush.LinearColors = colors;

						// A non-public field read by reflection tells whether interpolation
						// colours were set; if the field is not found, only the linear colours are
						// faded.
						FieldInfo field = linearBrush.GetType().
							GetField("_interpolationColorsWasSet", 
							BindingFlags.NonPublic | BindingFlags.Instance);
						bool interpolationSet = field != null && (bool)field.GetValue(linearBrush);
						if (interpolationSet)
						{
							ColorBlend original = linearBrush.InterpolationColors;
							colors = linearBrush.InterpolationColors.Colors;
							for (int i = 0; i < colors.Length; ++i)
								colors[i] = ApplyOpacity(colors[i]);
							ColorBlend blend = new ColorBlend();
							blend.Positions = original.Positions;
							blend.Colors = colors;
							linearBrush.InterpolationColors = blend;
						}
						return;
					}

					PathGradientBrush pathBrush = drawParams.SystemBrush as PathGradientBrush;
					if (pathBrush != null)
					{
						pathBrush.CenterColor = ApplyOpacity(pathBrush.CenterColor);

						Color[] colors = pathBrush.SurroundColors;
						for (int i = 0; i < colors.Length; ++i)
							colors[i] = ApplyOpacity(colors[i]);
						pathBrush.SurroundColors = colors;

						// More than one blend position is taken to mean interpolation colours are
						// set.
						ColorBlend original = pathBrush.InterpolationColors;
						if (original.Positions.Length > 1)
						{
							colors = pathBrush.InterpolationColors.Colors;
							for (int i = 0; i < colors.Length; ++i)
								colors[i] = ApplyOpacity(colors[i]);
							ColorBlend blend = new ColorBlend();
							blend.Positions = original.Positions;
							blend.Colors = colors;
							pathBrush.InterpolationColors = blend;
						}
						return;
					}

					HatchBrush hatchBrush = drawParams.SystemBrush as HatchBrush;
					if (hatchBrush != null)
					{
						// Hatch colours are read-only, so a new faded brush replaces SystemBrush
						// and the old one is disposed.
						drawParams.SystemBrush = new HatchBrush(hatchBrush.HatchStyle,
							ApplyOpacity(hatchBrush.BackgroundColor),
							ApplyOpacity(hatchBrush.ForegroundColor));
						hatchBrush.Dispose();
						return;
					}
				}
			}
			else if (phase == EffectPhase.AfterFill)
			{
				IGraphics gpx = drawParams.Graphics;
				GraphicsPath path = drawParams.GetPath();
				if (path == null)
					return;

				// dw is three device pixels in drawing units (0.75 at 0.25 units per pixel),
				// keeping stroke sizes steady across zoom levels.
				float diag = drawParams.UnitsPerPixel;
				float dw = 3 * diag;

				#region Draw outer outline

				Pen pen = new Pen(Color.FromArgb(200, innerOutlineColor), node.EffectivePenWidth + dw);

				// Clip outside path bounds
				Region pathRegion = new Region(path);
				Region oldClip = gpx.Clip;
				// The stroke is centred on the path, so intersecting the clip with the path region
				// keeps only its inner half.
				gpx.SetClip(pathRegion, CombineMode.Intersect);
				gpx.DrawPath(pen, path);		// Avoid creating a new Graphics
				gpx.Clip = oldClip;
				pathRegion.Dispose();
				pen.Dispose();

				#endregion

				#region Draw shadow

				// Clip inside path bounds
				pathRegion = new Region(path);
				// An infinite region minus the path leaves only the area outside the node, so the
				// shade shows beyond its edge.
				Region clipRegion = new Region();
				clipRegion.MakeInfinite();
				clipRegion.Exclude(pathRegion);
				oldClip = gpx.Clip;
				gpx.SetClip(clipRegion, CombineMode.Intersect);

				pen = new Pen(Color.FromArgb(10, Color.Black), node.EffectivePenWidth + dw);
				pen.LineJoin = LineJoin.Round;

				// Six passes, j = 10, 8, 6, 4, 2, 0, give alphas 10 to 20 on ever narrower
				// strokes; overlaps make the shade darkest next to the outline.
				for (int j = 10; j >= 0; j -= 2)
				{
					pen.Width = node.EffectivePenWidth + dw + j * diag;
					pen.Color = Color.FromArgb(10 + (10 - j), shadeColor);

					// Draw here cause we don't wan't to create a new Graphics
					gpx.DrawPath(pen, path);
				}
				pen.Dispose();
				gpx.Clip = oldClip;

				clipRegion.Dispose();
				pathRegion.Dispose();

				#endregion
			}
		}

		/// <summary>
		/// Only alpha is scaled and truncated: 200 at opacity 0.4 gives 80.
		/// </summary>
		private Color ApplyOpacity(Color color)
		{
			return Color.FromArgb((int)(color.A * opacity), color);
		}

		float opacity;
		/// <summary>
		/// Gets or sets the opacity multiplier.
		/// </summary>
		public float Opacity
		{
			get
			{
				return opacity;
			}
			set
			{
				// Keeping values within 0 to 1 keeps ApplyOpacity's result within the 0 to 255
				// alpha range.
				if (value < 0 || value > 1)
					throw new ArgumentOutOfRangeException("value", value, "Opacity must be in the range [0..1].");

				if (opacity == value)
					return;

				opacity = value;
				RaisePropertyChanged("Opacity");
			}
		}

		Color shadeColor;
		/// <summary>
		/// Gets or sets the shading color of the gloss effect.
		/// </summary>
		public Color ShadeColor
		{
			get
			{
				return shadeColor;
			}
			set
			{
				if (shadeColor == value)
					return;

				shadeColor = value;
				RaisePropertyChanged("ShadeColor");
			}
		}

		Color innerOutlineColor;
		/// <summary>
		/// Gets or sets the inner outline color of the gloss effect.
		/// </summary>
		public Color InnerOutlineColor
		{
			get
			{
				return innerOutlineColor;
			}
			set
			{
				if (innerOutlineColor == value)
					return;

				innerOutlineColor = value;
				RaisePropertyChanged("InnerOutlineColor");
			}
		}
	}
}
