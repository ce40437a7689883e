/*
 * Links a map service to an IHaApplication host through a settable property. It gets the focus map
 * and pushes per-element updates keyed by string IDs.
 */
using  ArcGIS.Desktop.Mapping;

namespace Obvebex.Common.Interfaces {

    public interface IHaMapSrv {
        
        IHaApplication AoApp { get; set; }

        Map GetAoFocusMap();

        void UpdatePipeLen(string sID, double rLen);
        void ActivateElmIDProp(bool bIsNode, string sID);
        void UpdateSpd();
        void RemoveHistoryItem(bool bIsNode, string sID);
        void RefreshGeoData(int nElmType, string vaFromX, string vaToY);

    }

}
