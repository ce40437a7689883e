namespace Obvebex.MindFusion.Mapping
{
	/// <summary>
	/// Type of a database column.
	/// </summary>
	public enum ColumnType
	{
		/// <summary>
		/// The explicit values suggest these numbers may be stored, so keep them unchanged.
		/// </summary>
		Character = 0,
		Number = 1,
		Boolean = 2,
		Date = 3,
		Memo = 4,
		Binary = 5,
		FloatingPoint = 6,
		Integer = 7
	}
}
