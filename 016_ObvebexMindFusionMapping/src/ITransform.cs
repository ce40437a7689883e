namespace Obvebex.MindFusion.Mapping
{
	/// <summary>
	/// A transform between map and device coordinate system.
	/// </summary>
	public interface ITransform
	{
		/// <summary>
		/// Transforms a point from map to device coordinate system.
		/// </summary>
		Point WorldToDevice(Point point);

		/// <summary>
		/// Transforms specified points from map to device coordinate system.
		/// </summary>
		Point[] WorldToDevice(Point[] points);

		/// <summary>
		/// Transforms specified rectangle from map to device coordinate system.
		/// </summary>
		Rect WorldToDevice(Rect rect);

		/// <summary>
		/// Transforms a point from device to map coordinate system.
		/// </summary>
		Point DeviceToWorld(Point point);
	}
}
