using System.ComponentModel;
using Obvebex.MindFusion.Json;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Represents an effect that draws smooth shadow on an item.
	/// </summary>
    public sealed class SmoothShadowEffect : NodeEffect
    {
		/// <summary>
		/// Creates a new instance of the SmoothShadowEffect class.
		/// </summary>
		public SmoothShadowEffect()
		{
			dispersion = 2;
		}

		/// <summary>
		/// Duplicates this instance.
		/// </summary>
		public override object Clone()
		{
			SmoothShadowEffect effect = new SmoothShadowEffect();
			effect.dispersion = dispersion;
			return effect;
		}

		internal override void Prepare(DiagramNode node)
		{
			// Clears the node's cached shadow so it is rebuilt with the current dispersion.
			node.InvalidateShadowEffect();
		}

		internal override void Apply(DiagramNode node,
			DiagramNode.DrawParams drawParams, EffectPhase phase)
		{
			if (!drawParams.Options.EnableEffects)
				return;

			if (phase != EffectPhase.BeforeFill)
				return;

			// Works only in the shadow pass, and replaces the plain shadow there by setting
			// SkipDefaultDrawing.
			if (!drawParams.Shadow)
				return;

			node.DrawShadowEffect(drawParams, this);
			drawParams.SkipDefaultDrawing = true;
		}

		#region Persistence

		internal override void SaveToJson(JsonObject obj, JsonPersistContext context)
		{
			base.SaveToJson(obj, context);

			obj.Add("dispersion", dispersion);
		}

		internal override void LoadFromJson(JsonObject obj, JsonPersistContext context)
		{
			base.LoadFromJson(obj, context);

			// Only JSON stores dispersion; binary and XML loads keep the constructor default of 2.
			dispersion = (int)obj["dispersion"];
		}

		#endregion

		int dispersion;
		/// <summary>
		/// Gets or sets the dispersion of the shadow.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public int Dispersion
		{
			get
			{
				return dispersion;
			}
			set
			{
				if (dispersion == value)
					return;

				dispersion = value;
				// The extra argument is passed to the base notification, unlike the other effect
				// properties.
				RaisePropertyChanged("Dispersion", true);
			}
		}
    }
}
