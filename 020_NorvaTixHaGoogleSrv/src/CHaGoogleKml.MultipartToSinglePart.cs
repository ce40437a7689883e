using System.Collections.Generic;
using System.Linq;
using ArcGIS.Core.Geometry;

namespace NorvaTix.HaGoogleSrv
{
	internal partial class CHaGoogleKml
	{
		/// <summary>
		/// Each part of the polygon as a polygon of its own, in part order and keeping its ring direction.
		/// </summary>
		private static List<Geometry> MultipartToSinglePart(Polygon pPolygon)
		{
			return pPolygon.Parts.Select(part => (Geometry)PolygonBuilderEx.CreatePolygon(part, pPolygon.SpatialReference)).ToList();
		}
	}
}
