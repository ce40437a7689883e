/*
 * Translates between integer codes for ID types, element types, network types, layer indices and
 * table info. It also resolves ArcGIS layers from a Map by element type or ID type, and answers
 * whether a code denotes a node. Each mapping is declared separately, so changing one does not
 * update the reverse mapping.
 */
using  ArcGIS.Desktop.Mapping;
using  Obvebex.DataAccess;

namespace Obvebex.Common.Interfaces {

    public interface IHaModelSrv {

        int IDType2TableInfo(int nIDType, bool bGetDescript = false);
        string GetStringOutputTable(int nElmType);
        int GetNetworkType(string sType);
        int IDType2DetailTableInfo(int nIDType);
        int IDType2NetworkType(int nIDType);
        int NetworkType2IDType(int nNetworkType);

        int IDType2ElmType(int nIDType);
        int ElmType2LayerIndex(int nElmType);
        int ElmType2IDType(int nElmType);
        int ElmType2NetworkType(int nElmType);

        string GetElmTypeText(int nElmType);
        Layer GetLayerByElmType(Map pMap, int nElmType, string sDBPath = "");
        string ElmType2LayerName(int nElmType);
        Layer GetLayer(Map pMap, int nIDType);

        bool IsNodeElm(int nElmType);
        /// <summary>
        /// The explicit public modifier is legal on interface members and changes nothing. iElmType
        /// defaults to -1 when omitted.
        /// </summary>
        public string GetDomainQueryFilter(int iElmType = -1);
        bool IsNodeIDType(int nIDType);
        string GetIDTypeTitle(int nIDType);
        bool IsNodeNetworkType(int nNetworkType);
        int LayerName2IDType(string sLayerName);
 
    }
}
