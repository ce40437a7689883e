/*
 * Nests the GxFilterType enum, with four filter choices, inside an otherwise empty class.
 */
namespace Obvebex.Common.Interfaces.Classes {
	public class CHaGxDataSet {
		public enum GxFilterType {
			FeatureClasses,
			RasterDatasets,
			DatasetsAndLayers,
			TablesAndFeatureClasses
		}
	}
}
