namespace Obvebex.MindFusion.Layout
{
	/// <summary>
	/// Selects whether connector rules or node rules win when they conflict.
	/// </summary>
	public enum PreferredRules
	{
		ConnectorRules = 0,
		NodeRules = 1,
	}
}
