namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Represents an emboss effect with hard shadow.
	/// </summary>
    public sealed class EmbossEffect : NodeEffect
    {
		/// <summary>
		/// Creates a new instance of the EmbossEffect class.
		/// </summary>
		public EmbossEffect()
		{
		}

		/// <summary>
		/// Duplicates this instance.
		/// </summary>
		public override object Clone()
		{
			return new EmbossEffect();
		}

		internal override void Prepare(DiagramNode node)
		{
			// Clears the node's cached emboss drawing so it is rebuilt with this effect.
			node.InvalidateEmbossEffect();
		}

		internal override void Apply(DiagramNode node, 
			DiagramNode.DrawParams drawParams, EffectPhase phase)
		{
			if (!drawParams.Options.EnableEffects)
				return;

			// Drawn only after the outline so the emboss lies above the fill and border, and never
			// in the shadow pass.
			if (phase != EffectPhase.AfterOutline)
				return;

			if (drawParams.Shadow)
				return;

			node.DrawEmbossEffect(drawParams);
		}
    }
}
