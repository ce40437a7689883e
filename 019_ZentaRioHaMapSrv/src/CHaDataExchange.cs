/*
 * Moves data between GIS feature layers and the hydraulic model's database tables. In one
 * direction it copies feature attributes and geometry into database records through parallel
 * field-mapping lists. In the other it applies queued change records by creating map features for
 * nodes that exist only in the database. RealizeXngNode opens the node table and the five element
 * tables. By change reason it then runs RelizeXngNodeAddNew on a QueuedTask, RelizeXngNodeUpdate,
 * or both, and resets every table afterward. The constructor registers the shared instance that
 * Instance returns, and most failures are caught locally and reported through message and
 * progress-bar services.
 */
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Core.Geoprocessing;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using static Obvebex.Common.GlobalEnum;
using Obvebex.Common.Interfaces;
using Obvebex.DataAccess;
using static Obvebex.DataAccess.DBConst;
using Obvebex.HaTools;
using ZentaRio.HaMapSrv.Properties;
using ZentaRio.HaServices;
using Microsoft.VisualBasic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace ZentaRio.HaMapSrv
{
    internal sealed partial class CHaDataExchange : CHaDataExchangeBase, IHaDataExchange
    {
        public const short TOTAL_DATA_SOURCE = 29;
        public const short TOTAL_LAYER_SOURCE = 5;
        public const short TOTAL_OTHERLAYER_START = 33;

        public static CHaDataExchange Instance
        {
            get
            {
                // Casts the shared m_instance field, so this returns whichever object was
                // constructed most recently.
                return (CHaDataExchange)m_instance;
            }
        }

        public CHaDataExchange()
          : base()
        {
            // Each construction overwrites the shared instance reference, so a second object
            // replaces the first for every caller of Instance.
            m_instance = this;
        }

        /// <summary>
        /// Turns a 32-character ID into braced 8-4-4-4-12 GUID form, and returns any other length
        /// unchanged. For example, 0123456789ABCDEF0123456789ABCDEF becomes
        /// {01234567-89AB-CDEF-0123-456789ABCDEF}, 38 characters in all.
        /// </summary>
        private string Convert2GUID(string sElmID)
        {
            if (sElmID.Length != 32)
            {
                return sElmID;
            }
            // Hyphens go in from the rightmost position leftward, so each insert shifts only
            // characters already past the next insert point and positions 16, 12 and 8 still refer
            // to the original string.
            sElmID = sElmID.Insert(20, "-");
            sElmID = sElmID.Insert(16, "-");
            sElmID = sElmID.Insert(12, "-");
            sElmID = sElmID.Insert(8, "-");
            sElmID = sElmID.Insert(0, "{");
            sElmID = sElmID + "}";
            return sElmID;
        }

        /// <summary>
        /// Normalizes an element ID to uppercase and at most 32 characters, roughly the inverse of
        /// Convert2GUID. When bFormatGUID is set and the ID is a 38-character braced GUID, the
        /// braces and hyphens are removed. Any other ID longer than 32 characters is cut to its
        /// first 32, which includes a 38-character ID when bFormatGUID is false. For example,
        /// {01234567-89ab-cdef-0123-456789abcdef} becomes 0123456789ABCDEF0123456789ABCDEF.
        /// </summary>
        private string ProcessElmID(string sElmID, bool bFormatGUID, bool bUpdateLog, string sLogfile, CHaWinAPI oAPI, int nCounter)
        {
            string returnValue = sElmID;
            if (sElmID.Length == 38 & bFormatGUID)
            {
                // The pattern test looks at the braces and at the hyphens at positions 9, 19 and
                // 24. A 38-character ID that fails it comes back unchanged apart from uppercasing,
                // because the truncation branch is an else.
                if (sElmID[0] == '{' && sElmID[37] == '}' && sElmID[9] == '-' && sElmID[19] == '-' && sElmID[24] == '-')
                {
                    returnValue = sElmID.Replace("-", "");
                    returnValue = returnValue.TrimStart('{');
                    returnValue = returnValue.TrimEnd('}');
                    // The caller's counter limits the modal pop-ups to its first ten IDs. Logging
                    // still follows bUpdateLog.
                    if (nCounter < 10)
                    {
                        CMsgSrv.SysMsg(Resources.STR_CHANGED_ELEMENT_ID_FROM + sElmID + Resources.STR_TO + returnValue, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.ChangeConfig, MsgBoxStyle.ApplicationModal, false, true);
                    }
                    if (bUpdateLog)
                    {
                        oAPI.LogMsg(Resources.STR_CHANGED_ELEMENT_ID_FROM + sElmID + Resources.STR_TO + returnValue, sLogfile);
                    }
                }
            }
            else if (sElmID.Length > 32)
            {
                // Keeps the leading 32 characters. For example, a 40-character ID loses its last
                // 8.
                returnValue = sElmID.Substring(0, 32);
                if (nCounter < 10)
                {
                    CMsgSrv.SysMsg(Resources.STR_TRUNCATED_ELEMENT_ID_FROM + sElmID + Resources.STR_TO + returnValue, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.ChangeConfig, MsgBoxStyle.ApplicationModal, false, true);
                }
                // Unlike the GUID branch, truncation is written to the log file whether or not
                // bUpdateLog is set.
                oAPI.LogMsg(Resources.STR_TRUNCATED_ELEMENT_ID_FROM1 + sElmID + Resources.STR_TO + returnValue, sLogfile);
            }
            return returnValue.ToUpper();
        }

        /// <summary>
        /// Builds a row cursor of features that have a spatial relationship to pGeo. Type 0 tests
        /// containment, 1 tests intersection, and 2 tests lying within rDistance. Any other type,
        /// or any exception from the search, gives null, so callers must check the result.
        /// </summary>
        private async Task<RowCursor> GetSpatialTopologyRcs(FeatureClass pFeatureClass, Geometry pGeo, int nTopoType, double rDistance, string sFilter, bool bUpdatable = false)
        {
            RowCursor returnValue = null;
            try
            {
                RowCursor pRowCursor = null;
                switch (nTopoType)
                {
                    case 0:
                        // Polyline classes are searched with Within and all other shape types with
                        // Contains.
                        if (pFeatureClass.GetDefinition().GetShapeType() == GeometryType.Polyline)
                        {
                            pRowCursor = await CHaMapSelection.SpatialSearchFeaturesEx(pFeatureClass, pGeo, SpatialRelationship.Within, false, sFilter, bUpdatable);
                        }
                        else
                        {
                            pRowCursor = await CHaMapSelection.SpatialSearchFeaturesEx(pFeatureClass, pGeo, SpatialRelationship.Contains, false, sFilter, bUpdatable);
                        }
                        break;
                    case 1:
                        pRowCursor = await CHaMapSelection.SpatialSearchFeaturesEx(pFeatureClass, pGeo, SpatialRelationship.Intersects, false, sFilter, bUpdatable);
                        break;
                    case 2:
                        // rDistance is used only here; for the other topology types it is ignored.
                        pRowCursor = await CHaMapSelection.WithinDistanceFeatures(pFeatureClass, pGeo, rDistance, bUpdatable, sFilter);
                        break;
                }
                returnValue = pRowCursor;
            }
            catch
            {
            }
            return returnValue;
        }

        /// <summary>
        /// Copies one GIS row into up to three database records, one each for geometry, info and
        /// hydraulic data, then inserts whichever of them were touched. When bTable is false, pRow
        /// must be a Feature; its shape feeds both the geometry step and the pseudo-fields.
        /// bUpdated reports whether any SetDBFieldValue call changed a value. The method returns
        /// the outcome of the insert chain, or false after any exception.
        /// </summary>
        public bool UpdateGIS2DB(ref string sID, bool bIsNode, bool bAddNew, bool bUpdateGeo, bool bTable, Row pRow, HnStrList oMapList, HnStrList oGISList, ref XDBTable oGeoTable, ref XDBTable oInfoTable, ref XDBTable oHydTable, ref XDBTable oVertexTable, ref HnRecord oGeoRec, ref HnRecord oInfoRec, ref HnRecord oHydRec, ref HnRecord oVertexRec, out bool bUpdated, bool bUpdateLog = false, string sLogfile = "")
        {
            bool returnValue = false;
            bUpdated = false;
            try
            {
                returnValue = false;
                Feature oPipeE = null;
                Geometry oGeometry = null;
                MapPoint oMapPoint = null;
                Polyline oPolylineValue = null;
                Polygon oPolyGon = null;
                if (!bTable)
                {
                    oPipeE = (Feature)pRow;
                    oGeometry = oPipeE.GetShape();
                }
                bool flag = false;
                bool flag2 = false;
                bool flag3 = false;
                bool flag4;
                // Geometry is refreshed only for updates that request it or for new records. Nodes
                // write X/Y into the geometry record, while links write their vertices to the
                // vertex table.
                if (bUpdateGeo | bAddNew)
                {
                    flag4 = (object)oGeometry != null;
                    if (flag4)
                    {
                        if (bIsNode)
                        {
                            oMapPoint = (MapPoint)oGeometry;
                            int num = oGeoRec.FindField("X");
                            // A field index of 0 is treated like a missing field here, so only a
                            // positive index is written.
                            if (num > 0)
                            {
                                oGeoRec.Item(num).Value = oMapPoint.X;
                            }
                            num = oGeoRec.FindField("Y");
                            if (num > 0)
                            {
                                oGeoRec.Item(num).Value = oMapPoint.Y;
                            }
                            flag = true;
                        }
                        else
                        {
                            oPolylineValue = (Polyline)oGeometry;
                            UpdateGISVertex(sID, oVertexTable, oVertexRec, oPolylineValue);
                        }
                    }
                    else
                    {
                        // A missing shape is reported but does not stop the attribute mapping
                        // below. Pseudo-fields that read the shape will then fail their cast and
                        // end in the catch.
                        CMsgSrv.SysMsg(Resources.STR_GEOMETRY_OF_RECORD + sID + Resources.STR_IS_EMPTY, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.ChangeConfig, MsgBoxStyle.Information, false, true);
                    }
                }
                int num2 = 0;
                int num3 = 0;
                CHaStrHandle cHaStrHandle = new CHaStrHandle();
                num3 = oMapList.Count;
                if (num3 > 0)
                {
                    // The two lists are 1-based and walked in parallel: entry i of oMapList names
                    // the target and entry i of oGISList names the source. oGISList therefore
                    // needs at least as many items as oMapList.
                    for (num2 = 1; num2 <= num3; num2++)
                    {
                        string item = oMapList.Item(num2).Str;
                        // The text before the first "-" picks which record receives the value, and
                        // the text after the first ">" is the database field name.
                        string item2 = Strings.UCase(cHaStrHandle.GetFirstToken(item, "-"));
                        string afterFirstToken = cHaStrHandle.AfterFirstToken(item, ">");
                        string item3 = oGISList.Item(num2).Str;
                        // Stays at this initial placeholder when the source field cannot be found,
                        // and that placeholder is still passed to SetDBFieldValue below.
                        object value = "";
                        if (bTable)
                        {
                            // Table rows support only real field names, so a pseudo-field such as
                            // <<X>> is looked up literally here.
                            int num4 = pRow.FindField(item3);
                            if (num4 >= 0)
                            {
                                value = pRow[num4];
                            }
                        }
                        else
                        {
                            // Double-angle names are computed from the shape rather than read from
                            // a field. X/Y cast it to a point, Length to a polyline, and Central
                            // X/Y and Area to a polygon. A shape of another type throws and makes
                            // the method return false.
                            if (!(item3 == "<<X>>") && !(item3 == "<<Y>>"))
                            {
                                if (item3 == "<<Length>>")
                                {
                                    oPolylineValue = (Polyline)oGeometry;
                                    value = oPolylineValue.Length;
                                }
                                else if (!(item3 == "<<Central X>>") && !(item3 == "<<Central Y>>") && !(item3 == "<<Area>>"))
                                {
                                    int num4 = oPipeE.FindField(item3);
                                    if (num4 >= 0)
                                    {
                                        // A date field mapped to YR_INST stores only the year. For
                                        // example, an install date in 1987 stores 1987, and a
                                        // non-date value such as a database null stores null.
                                        if (oPipeE.GetFields()[num4].FieldType == FieldType.Date && afterFirstToken == "YR_INST")
                                        {
                                            if (pRow[num4] is DateTime dateTime)
                                            {
                                                value = dateTime.Year;
                                            }
                                            else
                                            {
                                                value = null;
                                            }
                                        }
                                        else
                                        {
                                            value = pRow[num4];
                                        }
                                    }
                                }
                                else
                                {
                                    oPolyGon = (Polygon)oGeometry;
                                    if (item3 == "<<Central X>>")
                                    {
                                        // The centroid is computed separately for X and for Y, so
                                        // a mapping that asks for both computes it twice.
                                        value = GeometryEngine.Instance.Centroid(oPolyGon).X;
                                    }
                                    else if (item3 == "<<Central Y>>")
                                    {
                                        value = GeometryEngine.Instance.Centroid(oPolyGon).Y;
                                    }
                                    else if (item3 == "<<Area>>")
                                    {
                                        value = oPolyGon.Area;
                                    }
                                }
                            }
                            else
                            {
                                oMapPoint = (MapPoint)oGeometry;
                                if (item3 == "<<X>>")
                                {
                                    value = oMapPoint.X;
                                }
                                else
                                {
                                    value = oMapPoint.Y;
                                }
                            }
                        }
                        // NODE and LINK go to the geometry record, element-type prefixes go to the
                        // info record, and hydraulic prefixes go to the hydraulic record. Any
                        // other prefix is read but never stored.
                        if (item2 == "NODE" || item2 == "LINK")
                        {
                            flag = true;
                            if (SetDBFieldValue(oGeoRec, afterFirstToken, value))
                            {
                                bUpdated = true;
                            }
                        }
                        else if ((item2 == "JUNCTION") | (item2 == "TANK") | (item2 == "RES") | (item2 == "PIPE") | (item2 == "PUMP") | (item2 == "VALVE"))
                        {
                            flag2 = true;
                            if (SetDBFieldValue(oInfoRec, afterFirstToken, value))
                            {
                                bUpdated = true;
                            }
                        }
                        else if ((item2 == "DEMAND") | (item2 == "TANKHYD") | (item2 == "RESHYD") | (item2 == "PIPEHYD") | (item2 == "PUMPHYD") | (item2 == "VALVEHYD"))
                        {
                            flag3 = true;
                            if (SetDBFieldValue(oHydRec, afterFirstToken, value))
                            {
                                bUpdated = true;
                            }
                        }
                    }
                }
                bool flag5 = true;
                // Inserts run in the order geometry, info, then hydraulic. Each one runs only if
                // its record was touched or the row is new, and the chain stops once an insert
                // fails.
                if (flag | bAddNew)
                {
                    flag5 = CHaXDBSrv.Instance.InsertRecEx(sID, oGeoRec, oGeoTable);
                }
                // Because | binds tighter than &&, this reads as (flag2 or bAddNew) and flag5. A
                // record that needs no insert leaves flag5 true, so a row with nothing to insert
                // returns true.
                if (flag2 | bAddNew && flag5)
                {
                    flag5 = CHaXDBSrv.Instance.InsertRecEx(sID, oInfoRec, oInfoTable);
                }
                if (flag3 | bAddNew && flag5)
                {
                    flag5 = CHaXDBSrv.Instance.InsertRecEx(sID, oHydRec, oHydTable);
                }
                returnValue = flag5;
            }
            catch
            {
            }
            // The catch above records nothing itself. A message appears only when the Visual Basic
            // Err object carries a nonzero number.
            if (Microsoft.VisualBasic.Information.Err().Number != 0)
            {
                CMsgSrv.SysMsg(Resources.STR_UPDATE_GIS_DATA_TO_DB + Microsoft.VisualBasic.Information.Err().Description, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.ChangeConfig, MsgBoxStyle.Information, false, true);
            }
            return returnValue;
        }

        /// <summary>
        /// Copies mapped fields from pRow into a single record, with no prefix routing and no
        /// pseudo-fields; source names that are not found are skipped. It returns false only for an
        /// empty mapping list and otherwise true, whatever SetDBFieldValue reports.
        /// </summary>
        private bool UpdateGIS2DBEx(string sID, Row pRow, HnStrList oMapList, HnStrList oGISList, ref HnRecord oRec)
        {
            bool returnValue = false;
            int num = 0;
            CHaStrHandle cHaStrHandle = new CHaStrHandle();
            num = oMapList.Count;
            if (num < 1)
            {
                return returnValue;
            }
            for (int num2 = 1; num2 <= num; num2++)
            {
                string item = oMapList.Item(num2).Str;
                string afterFirstToken = cHaStrHandle.AfterFirstToken(item, ">");
                string item2 = oGISList.Item(num2).Str;
                int num3 = pRow.FindField(item2);
                if (num3 >= 0)
                {
                    object value = pRow[num3];
                    SetDBFieldValue(oRec, afterFirstToken, value);
                }
            }
            returnValue = true;
            if (Microsoft.VisualBasic.Information.Err().Number != 0)
            {
                CMsgSrv.SysMsg(Resources.STR_UPDATE_GIS_DATA_TO_DB1 + Microsoft.VisualBasic.Information.Err().Description, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.ChangeConfig, MsgBoxStyle.Information, false, true);
            }
            return returnValue;
        }

        /// <summary>
        /// Passes the polyline's vertices to CHaMapDBUtl.UpdateVertexEx together with the positions
        /// of the SEQ, X and Y fields. It returns null when the polyline is null or any of those
        /// fields has no positive index; otherwise it returns whatever UpdateVertexEx gives back.
        /// </summary>
        private object UpdateGISVertex(string sID, XDBTable oTable, HnRecord oRec, Polyline oPolyLine)
        {
            object returnValue = null;
            if (oPolyLine == null)
            {
                return returnValue;
            }
            int num = oRec.FindField("SEQ");
            int num2 = oRec.FindField("X");
            int num3 = oRec.FindField("Y");
            if (num > 0 && num2 > 0 && num3 > 0)
            {
                returnValue = CHaMapDBUtl.Instance.UpdateVertexEx(sID, oTable, oPolyLine, oRec, ref num, ref num2, ref num3);
            }
            return returnValue;
        }

        /// <summary>
        /// Applies the change table nXngTable for nodes. The six tables open in a chain, and if any
        /// one is missing nothing is processed and the result is false. AddingNew runs the add step
        /// and then the update step and returns true. Letev runs only the add step and leaves the
        /// result false. NndeInf, TplgyChng and SpngChng return the update step's result, and any
        /// other reason does nothing.
        /// </summary>
        public async Task<bool> RealizeXngNode(int nXngTable, XngReason nUpdateReason, int nElmType)
        {
            bool returnValue = false;
            XDBTable oTableNode = null;
            XDBTable oTableJunction = null;
            XDBTable oTableTank = null;
            XDBTable oTableRes = null;
            XDBTable oTablePump = null;
            XDBTable oTableValve = null;
            // The caller's value is discarded. The add step's out value is written only into this
            // parameter, inside this method.
            nElmType = -1;
            try
            {
                returnValue = false;
                oTableNode = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoNode);
                bool flag = oTableNode != null;
                if (flag)
                {
                    oTableJunction = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoJunction);
                    flag = oTableJunction != null;
                }
                if (flag)
                {
                    oTableTank = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoTank);
                    flag = oTableTank != null;
                }
                if (flag)
                {
                    oTableRes = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoRes);
                    flag = oTableRes != null;
                }
                if (flag)
                {
                    oTablePump = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoPump);
                    flag = oTablePump != null;
                }
                if (flag)
                {
                    oTableValve = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoValve);
                    flag = oTableValve != null;
                }
                if (flag)
                {
                    CHaProgressBarSrv.Instance.SetProBarMsg(Resources.STR_UPDATING_NODES);
                    if (nUpdateReason == XngReason.AddingNew)
                    {
                        // Feature creation must run on the QueuedTask thread, so the add step is
                        // queued. Its boolean result is not used.
                        await QueuedTask.Run(() => RelizeXngNodeAddNew(nXngTable, oTableNode, oTableJunction, oTableTank, oTableRes, oTablePump, oTableValve, out nElmType));
                        await RelizeXngNodeUpdate(nXngTable, oTableNode, oTableJunction, oTableTank, oTableRes, oTablePump, oTableValve);
                        returnValue = true;
                    }
                    else if (nUpdateReason == XngReason.Letev)
                    {
                        await QueuedTask.Run(() => RelizeXngNodeAddNew(nXngTable, oTableNode, oTableJunction, oTableTank, oTableRes, oTablePump, oTableValve, out nElmType));
                    }
                    else if (nUpdateReason == XngReason.NndeInf | nUpdateReason == XngReason.TplgyChng | nUpdateReason == XngReason.SpngChng)
                    {
                        returnValue = await RelizeXngNodeUpdate(nXngTable, oTableNode, oTableJunction, oTableTank, oTableRes, oTablePump, oTableValve);
                    }
                }
            }
            catch
            {
            }
            // Cleanup sits after the try block so every opened table is reset and the progress bar
            // cleared, including after an exception.
            oTableNode?.Reset();
            oTableNode = null;
            oTableJunction?.Reset();
            oTableJunction = null;
            oTableTank?.Reset();
            oTableTank = null;
            oTableRes?.Reset();
            oTableRes = null;
            oTablePump?.Reset();
            oTablePump = null;
            oTableValve?.Reset();
            oTableValve = null;
            CHaProgressBarSrv.Instance.ResetProBar();
            if (Microsoft.VisualBasic.Information.Err().Number != 0)
            {
                CMsgSrv.SysMsg(Resources.STR_EXCHANGE_NODE_DATA + Microsoft.VisualBasic.Information.Err().Description, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.ChangeConfig, MsgBoxStyle.Information, false, true);
            }
            return returnValue;
        }

        /// <summary>
        /// Creates a map feature for each Letev record in the change table whose ID belongs to one
        /// of the five element tables. The type is found by searching those tables in the order
        /// junction, tank, reservoir, pump, valve, and the first hit wins. Rows whose Store throws
        /// are set aside by type. They are tried once more only when that type's database record
        /// count differs from its feature class count. The method returns false if the change
        /// table, its first record or the active map is unavailable, or if an exception occurs.
        /// </summary>
        public bool RelizeXngNodeAddNew(int nXngTable, XDBTable oTableNode, XDBTable oTableJunction, XDBTable oTableTank, XDBTable oTableRes, XDBTable oTablePump, XDBTable oTableValve, out int nElmType)
        {
            bool returnValue = false;
            nElmType = -1;
            XDBTable xDBTable = null;
            try
            {
                bool bOk = false;
                HnRecord hnRecord = new HnRecord();
                string sID = "";
                xDBTable = CHaXDBSrv.Instance.OpenTableEx(nXngTable);
                bOk = xDBTable != null;
                if (bOk)
                {
                    // RecTop(1) positions the cursor on the first change record. An empty or
                    // unopened table makes the method return false before any layer is touched.
                    bOk = xDBTable.RecTop(1);
                }
                if (!bOk)
                {
                    return returnValue;
                }
                int nFldX = oTableNode.FindField("X");
                int nFldY = oTableNode.FindField("Y");
                Map activeMap = CHaMapSrv.Instance.GetAoFocusMap();
                if (activeMap == null)
                {
                    return returnValue;
                }
                FeatureLayer[] pFeatureLayers = new FeatureLayer[5];
                FeatureClass[] pFeatureClasses = new FeatureClass[5];
                RowBuffer[] pRowBuffers = new RowBuffer[5];
                RowCursor[] pCursors = new RowCursor[5];
                int nElmIndex = -1;
                string tmpPrjMapDBPath = CHaPrjSrv.GetPrjDBPath() + "\\Map\\Map.gdb";
                CHaWinAPI cHaWinAPI = new CHaWinAPI();
                bOk = cHaWinAPI.FileExists(tmpPrjMapDBPath);
                IDictionary<int, IList<string>> retryIDs = new Dictionary<int, IList<string>>();
                // Layer index i must equal the element type index, because nElmIndex below selects both
                // the layer and its row buffer.
                for (int i = 0; i <= 4; i++)
                {
                    pFeatureLayers[i] = (FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(activeMap, i);
                    // Blocks on the asynchronous lookup with .Result; this method runs on the
                    // QueuedTask thread, not the UI thread.
                    pFeatureClasses[i] = CHaLayerSrv.GetFeatureClass(pFeatureLayers[i]).Result;
                    retryIDs.Add(i, new List<string>());
                    // One row buffer per type is kept and reused for every record of that type in
                    // the main loop.
                    pRowBuffers[i] = pFeatureClasses[i].CreateRowBuffer();
                }
                int nRecCount = xDBTable.RecCount();
                int nCount = 0;
                CHaProgressBarSrv.Instance.InitProBar(Resources.STR_ADDING_NEW_NODES, 0, nRecCount, 0, 0, 100, null, 1);
                do
                {
                    bOk = xDBTable.FetchRecord(hnRecord);
                    if (bOk)
                    {
                        // Item 2 of a change record holds the reason and item 1 holds the element
                        // ID. Records with any other reason are counted for progress but skipped.
                        bOk = (XngReason)hnRecord.Item(2).Value == XngReason.Letev;
                    }
                    if (bOk)
                    {
                        sID = CHaStrHandle.StrTrim(hnRecord.Item(1).Value);
                        bOk = sID.Length > 0;
                    }
                    if (bOk)
                    {
                        if (oTableJunction.RecSeek(sID))
                        {
                            nElmIndex = 0;
                        }
                        else if (oTableTank.RecSeek(sID))
                        {
                            nElmIndex = 1;
                        }
                        else if (oTableRes.RecSeek(sID))
                        {
                            nElmIndex = 2;
                        }
                        else if (oTablePump.RecSeek(sID))
                        {
                            nElmIndex = 3;
                        }
                        else if (oTableValve.RecSeek(sID))
                        {
                            nElmIndex = 4;
                        }
                        else
                        {
                            bOk = false;
                        }
                    }
                    if (bOk)
                    {
                        // UpdateNodeFromDBEx fills the type's buffer for sID, using the node table
                        // and its X/Y field indexes; a false result skips the store.
                        bOk = UpdateNodeFromDBEx(sID, pRowBuffers[nElmIndex], oTableNode, nFldX, nFldY);
                    }
                    if (bOk)
                    {
                        try
                        {
                            // A failed store does not end the loop. The ID is kept for the retry
                            // pass below, and bOk stays true.
                            pFeatureClasses[nElmIndex].CreateRow(pRowBuffers[nElmIndex]).Store();
                        }
                        catch (Exception)
                        {
                            retryIDs[nElmIndex].Add(sID);
                        }
                    }
                    if (bOk)
                    {
                        if (nElmType < 0)
                        {
                            nElmType = nElmIndex;
                        }
                        if (nElmType != nElmIndex)
                        {
                            nElmType = -1;
                        }
                    }
                    // Progress moves one step for every fetched record, skipped ones included, so
                    // it ends at the count passed to InitProBar.
                    nCount++;
                    CHaProgressBarSrv.Instance.StepProBar(nCount);
                }
                while (xDBTable.RecSkip());
                // A count mismatch between a database element table and its feature class triggers
                // the retry pass for that type. When the counts already agree, the stored retry
                // IDs are left alone.
                for (int i = 0; i <= 4; i++)
                {
                    int nTableCount = 0;
                    switch (i)
                    {
                        case 0:
                            nTableCount = oTableJunction.RecCount();
                            break;
                        case 1:
                            nTableCount = oTableTank.RecCount();
                            break;
                        case 2:
                            nTableCount = oTableRes.RecCount();
                            break;
                        case 3:
                            nTableCount = oTablePump.RecCount();
                            break;
                        case 4:
                            nTableCount = oTableValve.RecCount();
                            break;
                    }
                    if (nTableCount != pFeatureClasses[i].GetCount())
                    {
                        MapView.Active.DrawingPaused = true;
                        try
                        {
                        IReadOnlyList<string> parameters = Geoprocessing.MakeValueArray(pFeatureClasses[i]);
                        CancellationTokenSource cancelationTokenSource = new CancellationTokenSource();
                        // The spatial index is removed before the retries and added back in the
                        // finally block. Map drawing stays paused in between and is resumed even
                        // if a retry throws.
                        Geoprocessing.ExecuteToolAsync("management.RemoveSpatialIndex", parameters, null, cancelationTokenSource.Token, delegate
                        {
                        });
                        foreach (string item in retryIDs[i])
                        {
                            // Each retry gets a fresh buffer that is disposed afterward, rather
                            // than the shared buffer from the main loop.
                            using (RowBuffer rowBuffer = pFeatureClasses[i].CreateRowBuffer())
                            {
                                bOk = UpdateNodeFromDBEx(item, rowBuffer, oTableNode, nFldX, nFldY);
                                if (bOk)
                                {
                                    pFeatureClasses[i].CreateRow(rowBuffer).Store();
                                }
                            }
                        }
                        }
                        finally
                        {
                            Geoprocessing.ExecuteToolAsync("management.AddSpatialIndex", Geoprocessing.MakeValueArray(pFeatureClasses[i]), null, new CancellationTokenSource().Token, delegate
                            {
                            });
                            MapView.Active.DrawingPaused = false;
                        }
                    }
                }
                // Releases the per-type buffers and feature classes. This runs only when no
                // exception occurred earlier.
                for (int i = 0; i <= 4; i++)
                {
                    pCursors[i]?.Dispose();
                    pCursors[i] = null;
                    pRowBuffers[i]?.Dispose();
                    pRowBuffers[i] = null;
                    pFeatureClasses[i]?.Dispose();
                    pFeatureClasses[i] = null;
                }
                returnValue = true;
            }
            catch (Exception value)
            {
                // Shows the exception text, and the method returns false. The finally block still
                // resets the change table, and the progress bar is cleared after it.
                CMsgSrv.SysMsg(Resources.STR_ADD_NEW_NODES + value, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.ChangeConfig, MsgBoxStyle.Information, false, true);
            }
            finally
            {
                xDBTable?.Reset();
            }
            CHaProgressBarSrv.Instance.ResetProBar();
            return returnValue;
        }
    }
}
