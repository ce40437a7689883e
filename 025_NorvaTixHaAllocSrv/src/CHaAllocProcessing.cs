using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.HaMapSrv;
using ZentaRio.HaServices;

namespace NorvaTix.HaAllocSrv
{
    /// <summary>
    /// Allocates demand to junctions by the method of the settings. Methods 0 and 1 take polygon
    /// areas: 0 the primary polygons (junction field) cut by the secondary polygons (usage field),
    /// 1 the intersected polygons (both fields); a piece's demand is its area times its usage's
    /// water duty. Methods 2 to 6 take the meters' demands (3 to 6 times their usage's water duty, as
    /// the usage report counts them), each given to a junction: 2 the
    /// junction of the primary polygon holding the meter, 3 the closest junction, 4 the nearer end
    /// of the closest pipe, 5 the meter's junction field, 6 the nearer end of the pipe its pipe
    /// field names. Every demand is scaled, then added to the junction's record in the demand set:
    /// in the usage's demand field, or on the pattern basis in the pair that holds the usage's
    /// pattern. The meters keep the junction (and pipe) they were given; with m_AssignOnly that is
    /// all that is done.
    /// </summary>
    public class CHaAllocProcessing
    {
        public XDBTable[] m_oTable;
        public string m_sJntFld = "";
        public string m_sUsageFld = "";
        public bool m_AssignOnly;
        private readonly CHaAllocInfo m_oAllocInfo;

        public CHaAllocProcessing(CHaAllocInfo oAllocInfo)
        {
            m_oAllocInfo = oAllocInfo;
        }

        public async Task Allocate()
        {
            var pMap = CHaMapSrv.Instance.GetAoFocusMap();
            if (pMap == null) return;
            int nMethod = m_oAllocInfo.m_nAllocateMethod;
            bool bMeters = nMethod >= 2;
            var pMain = await Layer(pMap, bMeters ? m_oAllocInfo.m_sMeterFile : nMethod == 0 ? m_oAllocInfo.m_sPrimaryFile : m_oAllocInfo.m_sIntersectedFile, bMeters ? 1 : 4);
            var pPrimary = nMethod == 0 || nMethod == 2 ? await Layer(pMap, m_oAllocInfo.m_sPrimaryFile, 4) : null;
            var pSecondary = nMethod == 0 ? await Layer(pMap, m_oAllocInfo.m_sSecondaryFile, 4) : null;
            if (pMain == null || (nMethod == 0 && pSecondary == null) || (nMethod == 2 && pPrimary == null)) return;
            var pJunctions = CHaModelSrv.Instance.GetLayerByElmType(pMap, CHaModelBaseSrv.glBaseJctElm) as FeatureLayer;
            var pPipes = CHaModelSrv.Instance.GetLayerByElmType(pMap, CHaModelBaseSrv.glBasePipeElm) as FeatureLayer;

            var oPieces = new List<(string sJnt, string sUsage, double rDemand)>();
            var oUsageTotals = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
            await QueuedTask.Run(() =>
            {
                using var pCursor = pMain.GetFeatureClass().Search(null, false);
                while (pCursor.MoveNext())
                {
                    using var pFeature = (Feature)pCursor.Current;
                    var pShape = pFeature.GetShape();
                    if (pShape == null || pShape.IsEmpty) continue;
                    if (nMethod == 0)
                    {
                        string sJnt = Text(pFeature, m_sJntFld);
                        using var pSecCursor = pSecondary.GetFeatureClass().Search(new SpatialQueryFilter { FilterGeometry = pShape, SpatialRelationship = SpatialRelationship.Intersects }, false);
                        while (pSecCursor.MoveNext())
                        {
                            using var pSec = (Feature)pSecCursor.Current;
                            double rArea = GeometryEngine.Instance.Area(GeometryEngine.Instance.Intersection(pShape, pSec.GetShape(), GeometryDimensionType.EsriGeometry2Dimension));
                            AddPiece(oPieces, oUsageTotals, sJnt, Text(pSec, m_sUsageFld), rArea, true);
                        }
                    }
                    else if (nMethod == 1)
                        AddPiece(oPieces, oUsageTotals, Text(pFeature, m_sJntFld), Text(pFeature, m_sUsageFld), GeometryEngine.Instance.Area(pShape), true);
                    else
                    {
                        string sPipe = nMethod == 6 ? Text(pFeature, m_oAllocInfo.m_sMeterPipeFld) : "";
                        string sJnt = nMethod == 2 ? Text(Closest(pPrimary, pShape, 0, true), m_sJntFld)
                            : nMethod == 3 ? ID(Closest(pJunctions, pShape, m_oAllocInfo.m_rMeterSearchDistance, false))
                            : nMethod == 5 ? Text(pFeature, m_oAllocInfo.m_sMeterJntFld)
                            : PipeEnd(pJunctions, pPipes, pShape, ref sPipe);
                        if (sJnt.Length < 1) continue;
                        Assign(pFeature, m_oAllocInfo.m_sMeterJntFld, sJnt);
                        if (nMethod == 4) Assign(pFeature, m_oAllocInfo.m_sMeterPipeFld, sPipe);
                        if (m_AssignOnly) continue;
                        double rDemand = Convert.ToDouble(pFeature[m_oAllocInfo.m_sMeterDemandFld] ?? 0.0);
                        AddPiece(oPieces, oUsageTotals, sJnt, Text(pFeature, m_sUsageFld), rDemand, nMethod != 2);
                    }
                }
            });
            if (m_AssignOnly) return;
            WriteDemands(oPieces);
            WriteUsageTotals(oUsageTotals);
            m_oAllocInfo.m_nLastMethod = nMethod;
        }

        private static async Task<FeatureLayer> Layer(Map pMap, string sLayer, int nShapeType)
        {
            int nIndex = string.IsNullOrEmpty(sLayer) ? -1 : await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sLayer, nShapeType);
            return nIndex < 0 ? null : pMap.Layers[nIndex] as FeatureLayer;
        }

        private static string Text(Feature pFeature, string sField)
        {
            int nField = pFeature == null || string.IsNullOrEmpty(sField) ? -1 : pFeature.FindField(sField);
            return nField < 0 ? "" : CHaStrHandle.StrTrim(pFeature[nField]);
        }

        /// <summary>A model element's ID, which element layers keep in their third field.</summary>
        private static string ID(Feature pFeature) => pFeature == null ? "" : CHaStrHandle.Obj2Str(pFeature[2]);

        /// <summary>The layer's feature nearest the shape (containing it when bContains), within rMax when rMax is above 0.</summary>
        private static Feature Closest(FeatureLayer pLayer, Geometry pShape, double rMax, bool bContains)
        {
            if (pLayer == null) return null;
            Feature pBest = null;
            double rBest = double.MaxValue;
            using var pCursor = pLayer.GetFeatureClass().Search(null, false);
            while (pCursor.MoveNext())
            {
                var pFeature = (Feature)pCursor.Current;
                var pGeometry = pFeature.GetShape();
                double rDist = pGeometry == null ? double.MaxValue : GeometryEngine.Instance.Distance(pGeometry, pShape);
                if ((bContains && rDist > 0) || (rMax > 0 && rDist > rMax) || rDist >= rBest) continue;
                pBest = pFeature;
                rBest = rDist;
            }
            return pBest;
        }

        /// <summary>The junction at the end of the pipe (the named one, else the closest) nearer the meter.</summary>
        private string PipeEnd(FeatureLayer pJunctions, FeatureLayer pPipes, Geometry pMeter, ref string sPipe)
        {
            string sName = sPipe;
            var pPipe = sName.Length > 0 ? Find(pPipes, sName) : Closest(pPipes, pMeter, m_oAllocInfo.m_rMeterSearchDistance, false);
            if (!(pPipe?.GetShape() is Polyline pLine) || pLine.PointCount < 1) return "";
            sPipe = ID(pPipe);
            var pPoints = pLine.Points;
            var pEnd = GeometryEngine.Instance.Distance(pPoints[0], pMeter) <= GeometryEngine.Instance.Distance(pPoints[pPoints.Count - 1], pMeter) ? pPoints[0] : pPoints[pPoints.Count - 1];
            return ID(Closest(pJunctions, pEnd, 0, false));
        }

        private static Feature Find(FeatureLayer pLayer, string sID)
        {
            if (pLayer == null) return null;
            using var pCursor = pLayer.GetFeatureClass().Search(null, false);
            while (pCursor.MoveNext())
                if (string.Equals(ID((Feature)pCursor.Current), sID, StringComparison.OrdinalIgnoreCase)) return (Feature)pCursor.Current;
            return null;
        }

        /// <summary>Writes the value into the meter's field when there is one, unless it holds a value that is not to be overwritten.</summary>
        private void Assign(Feature pFeature, string sField, string sValue)
        {
            int nField = string.IsNullOrEmpty(sField) ? -1 : pFeature.FindField(sField);
            if (nField < 0 || (!m_oAllocInfo.m_bOverwriteJnt && CHaStrHandle.StrTrim(pFeature[nField]).Length > 0)) return;
            pFeature[nField] = sValue;
            pFeature.Store();
        }

        /// <summary>The usage's record in the usage table of the allocation basis, or null (the defaults apply).</summary>
        private HnRecord Usage(string sUsage)
        {
            var oTable = m_oTable?[m_oAllocInfo.m_nAllocateBasis];
            var oRec = new HnRecord();
            return oTable != null && sUsage.Length > 0 && oTable.SeekRecord(sUsage, oRec) ? oRec : null;
        }

        private void AddPiece(List<(string, string, double)> oPieces, Dictionary<string, double> oTotals, string sJnt, string sUsage, double rAmount, bool bDuty)
        {
            if (sJnt.Length < 1 || rAmount == 0) return;
            var oRec = Usage(sUsage);
            double rDuty = bDuty ? (oRec != null ? oRec.Item(3).ToDouble : m_oAllocInfo.m_rDefaultDuty) : 1.0;
            oPieces.Add((sJnt, sUsage, rAmount * rDuty * m_oAllocInfo.m_rScaleFactor));
            oTotals[sUsage] = (oTotals.TryGetValue(sUsage, out var r) ? r : 0) + rAmount;
        }

        /// <summary>Adds each piece to its junction's demand record; a record touched first in this run starts blank when demands are overwritten.</summary>
        private void WriteDemands(List<(string sJnt, string sUsage, double rDemand)> oPieces)
        {
            var oTable = CHaXDBSrv.Instance.OpenTable(mdlHaAllocSrv.GetDemandTablePath(m_oAllocInfo.m_sDemandSet));
            if (oTable == null) return;
            var oDone = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var oRec = new HnRecord();
            try
            {
                foreach (var oPiece in oPieces)
                {
                    bool bFound = oTable.SeekRecord(oPiece.sJnt, oRec);
                    if (!bFound)
                    {
                        oTable.BlankRecord(oRec);
                        oRec.Item(1).Value = oPiece.sJnt;
                    }
                    if (oDone.Add(oPiece.sJnt) && m_oAllocInfo.m_bOverwriteDmd) mdlHaAllocSrv.BlankDemand(oRec);
                    int nPair = DemandPair(oRec, Usage(oPiece.sUsage));
                    oRec.Item(nPair * 2).Value = oRec.Item(nPair * 2).ToDouble + oPiece.rDemand;
                    if (bFound) oTable.UpdateRecord(oRec);
                    else oTable.AppendRecord(oRec);
                }
            }
            finally
            {
                oTable.Reset();
            }
        }

        /// <summary>
        /// The demand pair (1 to 10) a usage's demand goes to: on the demand basis the pair of its
        /// demand field (DEMAND1 by default); on the pattern basis the pair holding its pattern,
        /// else the first empty pair, which then takes the pattern.
        /// </summary>
        private int DemandPair(HnRecord oRec, HnRecord oUsage)
        {
            string sField = oUsage != null ? oUsage.Item(4).ToString().Trim() : "";
            if (m_oAllocInfo.m_nAllocateBasis == 0)
            {
                if (sField.Length < 1) sField = m_oAllocInfo.m_sDefaultDmdFld;
                return int.TryParse(new string(sField.Where(char.IsDigit).ToArray()), out int n) && n >= 1 && n <= 10 ? n : 1;
            }
            if (sField.Length < 1) sField = m_oAllocInfo.m_sDefaultPtnFld ?? "";
            for (int i = 1; i <= 10; i++)
                if (string.Equals(oRec.Item(i * 2 + 1).ToString().Trim(), sField, StringComparison.OrdinalIgnoreCase)) return i;
            for (int i = 1; i <= 10; i++)
                if (oRec.Item(i * 2).m_bBlank || oRec.Item(i * 2).ToDouble == 0)
                {
                    oRec.Item(i * 2 + 1).Value = sField;
                    return i;
                }
            return 10;
        }

        /// <summary>Keeps each usage's total area (or meter demand) of this run in the usage table (0 for a usage without pieces in it), and the total of the usages without a record there (which took the defaults) in m_rDefaultArea, for the usage report.</summary>
        private void WriteUsageTotals(Dictionary<string, double> oTotals)
        {
            var oTable = m_oTable?[m_oAllocInfo.m_nAllocateBasis];
            var oRec = new HnRecord();
            m_oAllocInfo.m_rDefaultArea = 0;
            if (oTable != null && oTable.RecTop(1))
                do
                    if (oTable.FetchRecord(oRec, true))
                    {
                        oRec.Item(5).Value = 0.0;
                        oTable.UpdateRecord(oRec);
                    }
                while (oTable.RecSkip(1, 1));
            foreach (var oTotal in oTotals)
                if (oTable != null && oTotal.Key.Length > 0 && oTable.SeekRecord(oTotal.Key, oRec))
                {
                    oRec.Item(5).Value = oTotal.Value;
                    oTable.UpdateRecord(oRec);
                }
                else m_oAllocInfo.m_rDefaultArea += oTotal.Value;
        }
    }
}
