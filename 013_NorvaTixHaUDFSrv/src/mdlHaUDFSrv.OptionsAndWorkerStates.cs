using System;
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common.Core;

namespace NorvaTix.HaUDFSrv
{
    /// <summary>
    /// Where the flushing valves are kept (CHaUDFInfo.m_nValveOption): the UDF valve table, the
    /// junction valve selection set or the control valve selection set.
    /// </summary>
    public static class UDFValveOption
    {
        public const int NoValve = 0;
        public const int JunctionValve = 1;
        public const int ControlValve = 2;
    }

    public partial class mdlHaUDFSrv
    {
        /// <summary>
        /// Valve highlight marker choices of the settings (CHaUDFInfo.m_nValveHighlightSymbol).
        /// </summary>
        public enum UDFHighlightSymbol
        {
            StarCIMCharacterMarker = 0,
            CircleCharacterMarker = 1,
            X_CharacterMarker = 2,
            SquareCharacterMarker = 3
        }

        /// <summary>
        /// Field names of the flushing output tables.
        /// </summary>
        public static class UDFFldName
        {
            public const string HX_NUM = "HX_NUM";
            public const string LABEL_OPNUM = "LABEL_OPNUM";
        }

        /// <summary>
        /// Planar distance between two points of the same spatial reference.
        /// </summary>
        private static double GetLength(MapPoint pFrom, MapPoint pTo, SpatialReference pSP)
        {
            return GeometryEngine.Instance.Distance(pFrom, pTo);
        }

        /// <summary>
        /// A simple point symbol of the given RGB colour, size and marker style.
        /// </summary>
        private static CIMSymbol PointSymbol(int nColor, int nSize, int nStyle)
        {
            CIMSymbol pSymbol = SymbolFactory.Instance.ConstructPointSymbol(ColorFactory.Instance.BlackRGB, nSize, (SimpleMarkerStyle)nStyle);
            return CHaRenderer.SetSymbolColor(pSymbol, nColor);
        }

        /// <summary>
        /// The point symbol of the hydrant or valve layer, from the flushing settings.
        /// </summary>
        internal static CIMSymbol LoadSymbol(this ZentaRio.HaMapSrv.CHaMapSrv pMapSrv, UDFElmType nElmType)
        {
            CHaUDFInfo oUDFInfo = GetUDFInfo();
            if (oUDFInfo == null)
                return null;
            if (nElmType == UDFElmType.UDFTypeValve)
                return GetValveHighlightSymbol(oUDFInfo, oUDFInfo.m_nValveHighlightColor);
            return PointSymbol(oUDFInfo.m_nHydrantColor, (int)oUDFInfo.m_rHydrantSize, oUDFInfo.m_nHydrantSym);
        }

        /// <summary>
        /// State of GetUDFSplitPipeID's split, run on the worker thread by SplitPipe.
        /// </summary>
        private class SplitPipeState
        {
            public Geometry pHydrantGeo;
            public Geometry pPipeLine;
            public Polyline pPipe1;
            public Polyline pPipe2;
            public bool bSplitOK;

            public void SplitPipe()
            {
                SplitPipeWithHydrant(pPipeLine, pHydrantGeo, ref pPipe1, ref pPipe2, ref bSplitOK);
            }
        }

        /// <summary>
        /// The hydrant feature cursor of OnCreateFlushingValveReport; MoveNext moves it onto its
        /// first row on the worker thread.
        /// </summary>
        private class HydrantCursorState
        {
            public RowCursor pFeatureCursor;

            public void MoveNext()
            {
                pFeatureCursor.MoveNext();
            }
        }
    }
}
