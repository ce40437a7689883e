using Obvebex.MindFusion.Mapping;

namespace Obvebex.MindFusion.Mapping {
	/// <summary>
	/// Represents a point in latitude/longitude coordinates.
	/// </summary>
	public abstract class Decoration : MapElement {
		public Decoration(double latitude, double longitude) {
			this.Latitude = latitude;
			this.Longitude = longitude;
		}

		/// <summary>
		/// Gets or sets the longitude from the point represented by this instance.
		/// </summary>
		public double Longitude { get; set; }

		/// <summary>
		/// Gets or sets the latitude from the point represented by this instance.
		/// </summary>
		public double Latitude { get; set; }

		/// <summary>
		/// Longitude becomes X and latitude becomes Y, the reverse of the constructor's argument
		/// order. Bounds checks and hit tests depend on this order.
		/// </summary>
		public Point GetLocation() {
			return new Point(Longitude, Latitude);
		}
	}
}
