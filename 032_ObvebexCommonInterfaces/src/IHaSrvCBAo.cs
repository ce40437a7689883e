/*
 * Adds features read through a RowCursor from a feature layer to node or link storage, or removes
 * them, asynchronously. It also resets that state against a Map.
 */
using  ArcGIS.Core.Data;
using  ArcGIS.Desktop.Mapping;
using System.Threading.Tasks;

namespace Obvebex.Common.Interfaces {

    public interface IHaSrvCBAo {
        bool IsDomain { set; }
        Task<bool> Add(bool bIsNode, BasicFeatureLayer pFeatureLayer, RowCursor pFeatureCursor, bool bUpdateFeature);
        Task<bool> Remove(bool bIsNode, BasicFeatureLayer pFeatureLayer, RowCursor pFeatureCursor);

        /// <summary>
        /// Reset takes the deactivate flag before the Map, while ResetDspEx takes the Map first.
        /// </summary>
        void Reset(bool bDeactivate, Map pMap);
        void ResetCb(bool bIsNode);

        Task CB2MO(bool bReset);
        Task ResetDspEx(Map pMap, bool bDeactivate);
    }
}
