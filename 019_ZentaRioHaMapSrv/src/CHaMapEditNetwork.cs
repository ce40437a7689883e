/*
 * Edits a network model of nodes and pipes on an ArcGIS Pro map and keeps the map features and the
 * model's numbered record tables in step. It adds nodes and links, drags a node together with its
 * pipe ends, moves a link end to another node, inserts a node that splits a pipe, merges nodes and
 * deletes elements. A typical add first places the map feature through AddGraphElm, then writes
 * blank, default-filled records through AddNodeDbElm or AddLinkDbElm. The new values then go to
 * the file geodatabase or to the in-memory display tables, depending on the map display workflow.
 * Geometry edits run inside QueuedTask.Run and EditOperation callbacks, and tables opened through
 * CHaXDBSrv are Reset in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Core.Classes;
using Obvebex.DataAccess;
using Obvebex.Common.Interfaces;
using Obvebex.HaTools;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Core;
using ZentaRio.HaMapSrv.Controls;
using ZentaRio.HaMapSrv.Services;
using System.Threading.Tasks;
using ZentaRio.HaServices;
using ZentaRio.Common;
using Obvebex.HaSrvReg;
using ArcGIS.Core.Data;
using Microsoft.VisualBasic;
using ArcGIS.Desktop.Editing;
using System.Data;
using ArcGIS.Core.Data.Exceptions;
using System.Diagnostics;
using System.Windows.Input;
using System.IO;
using System.Windows;

namespace ZentaRio.HaMapSrv
{
    /// <summary>
    /// Declares no fields of its own. Data passes between the methods through their parameters,
    /// through the tables opened via CHaXDBSrv and through the map features, and the shared object
    /// sits in the inherited m_instance.
    /// </summary>
    internal sealed class CHaMapEditNetwork : CHaMapEditBase, IHaMapEditNetwork
    {
        #region Singleton Instance
        /// <summary>
        /// Creates the object on first access while m_instance is null and casts the shared field
        /// back to this type. The new modifier hides the base Instance, so code that reaches the
        /// property through the base type gets the base property instead.
        /// </summary>
        new public static CHaMapEditNetwork Instance
        {
            get
            {
                if (m_instance == null)
                    m_instance = new CHaMapEditNetwork();

                return (CHaMapEditNetwork)m_instance;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Every construction overwrites m_instance, so creating an object directly replaces what
        /// Instance returns from then on.
        /// </summary>
        public CHaMapEditNetwork()
        {
            m_instance = this;
        }
        #endregion

        #region AddElementMethods
        /// <summary>
        /// This method adds a feature that corresponds to the defined id type.
        /// </summary>
        /// <param name="pGeometry">
        ///     The geometry that corresponds to the feature.
        /// </param>
        /// <param name = "nIDType">
        ///     The id type of the feature to be added.
        /// </param>
        /// <param name = "sID">
        ///     The id of the feature to be added. If an empty-string is passed an id will be suggested
        ///     according to the id type.
        /// </param>
        /// <param name = "pFeatureLayer">
        ///     If the active layer does not correspond to the id type a layer must be passed.
        /// </param>
        /// <param name="sDescript">
        ///     The feature description.
        /// </param>
        /// <param name="sFromNode">
        ///     FROM property of a link ('' if node).
        /// </param>
        /// <param name="sToNode">
        ///     TO Property of a link ('' if node).
        /// </param>
        /// <returns>
        /// Returns true if the feature is added successfully; otherwise false.
        /// </returns>
        public async Task<bool> AddElm(ArcGIS.Core.Geometry.Geometry pGeometry, FeatureLayer pFeatureLayer, int nIDType,
           string sID, string sDescript, string sFromNode, string sToNode, bool bReadToBorwer = true)
        {
            // if no elevation is provided, we will use the min double value.
            return await AddElm(pGeometry, pFeatureLayer, nIDType, sID, sDescript, sFromNode, sToNode, Double.MinValue, bReadToBorwer);
        }

        /// <summary>
        /// Full add path: it resolves an ID, places the map graphic, writes the model records,
        /// reports the ID as consumed and can reload the active element. An rElevation of
        /// Double.MinValue means "no elevation", because AddNodeDbElm writes ELEVATION only for
        /// values above it.
        /// </summary>
        public async Task<bool> AddElm(ArcGIS.Core.Geometry.Geometry pGeometry, FeatureLayer pFeatureLayer, int nIDType,
               string sID, string sDescript, string sFromNode, string sToNode, double rElevation, bool bReadToBorwer = true)
        {
            bool bResult = false;
            bResult = false;
            // Points and polygons are treated as nodes, and a polygon node is stored at its
            // centroid. Every other geometry is treated as a link and cast to Polyline further
            // down.
            bool bIsNode = pGeometry is ArcGIS.Core.Geometry.MapPoint || pGeometry is ArcGIS.Core.Geometry.Polygon;
            // With no ID and a negative type there is no table to suggest an ID from, so the add
            // fails before touching the map. A negative type with an explicit ID continues.
            if (nIDType < 0 && sID.Length < 1)
                return bResult;

            // An empty ID means "suggest one". The suggestion comes from the table picked by type
            // below, and it also supplies the description, replacing whatever the caller passed.
            if (sID.Length < 1)
            {
                // suggest a new id automatically...
                int sx = 35;
                // Each listed type picks the table whose file name feeds Hx_GetNewID. Any other
                // type keeps 35, the number AddNodeDbElm uses as the junction info table. The
                // values 101, 85, 74, 106 and 63 equal the nTabInfo numbers AddNodeDbElm and
                // AddLinkDbElm use for the same types, so the suggestion comes from the table the
                // info record is later written to.
                if (nIDType == 1) sx = 101;
                else if (nIDType == 2) sx = 85;
                else if (nIDType == 3) sx = 74;
                else if (nIDType == 4) sx = 106;
                else if (nIDType == CHaModelSrv.MOPIPE_ELM_TYPE) sx = 63;

                // Hx_GetNewID receives the table's file name with ".DBF" appended, not the table
                // number.
                string sTableFrom = CHaXDBSrv.Instance.GetTableNameByTableInfo(sx) + ".DBF";

                // in elements...
                System.Text.StringBuilder sNewID = new System.Text.StringBuilder(100);
                // sNewDescript is seeded with the type's default description from CHaMapIDSuggest.
                // Hx_GetNewID fills both builders, and a false return ends the add before anything
                // is drawn.
                System.Text.StringBuilder sNewDescript = new System.Text.StringBuilder(CHaMapIDSuggest.GetDescription(nIDType), 100);
                if (!HxDll.Hx_GetNewID(sTableFrom, sNewID, sNewDescript, null, IntPtr.Zero))
                    return bResult;

                // From here on the suggested ID and description stand in for the caller's empty
                // arguments in every later call.
                sID = sNewID.ToString();
                sDescript = sNewDescript.ToString();
            }

            // add to the map...
            bool bOk = await AddGraphElm(sID, pGeometry, pFeatureLayer);

            // Records are written only after the map feature exists. If AddGraphElm fails, nothing
            // else runs and the result is false.
            if (bOk)
            {
                // Nodes get a MapPoint: either the geometry itself or, for a polygon, its
                // centroid. Links pass their Polyline and the FROM and TO node IDs on to
                // AddLinkDbElm.
                if (bIsNode)
                    bOk = await AddNodeDbElm(nIDType, pGeometry as ArcGIS.Core.Geometry.MapPoint ?? GeometryEngine.Instance.Centroid(pGeometry), sID, sDescript, rElevation);
                else
                    bOk = await AddLinkDbElm(nIDType, (ArcGIS.Core.Geometry.Polyline)pGeometry, sID, sDescript, sFromNode, sToNode);

                // Hx_IDConsumed runs whenever the graphic was added, whether or not the record
                // write that precedes it returned true.
                CHaBase.SysCallSrv.Hx_IDConsumed(nIDType, sID);

                // With bReadToBorwer false the active element is not touched, so callers can add
                // elements without reloading it.
                if (bReadToBorwer)
                {
                    // ActiveElement may be null. In that case the reload is skipped and the result
                    // still depends only on the add steps.
                    CHaActElm? pElm = CHaMapBaseSrv.Instance.ActiveElement;
                    if (pElm != null) // CHaActElm is a reference type
                    {
                        // SaveSpd(false) is invoked through the application dispatcher. Afterwards
                        // ReadElm loads the new ID, geometry and type into the active element.
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(async () =>
                        {
                            await conDocWin.Default.SaveSpd(false);
                        }));
                        await pElm.ReadElm(sID, pGeometry, nIDType);
                    }

                }
            }

            // The result is the outcome of the last add step that ran: the record write when the
            // graphic succeeded, otherwise false from AddGraphElm.
            bResult = bOk;
            return bResult;
        }
        #endregion

        #region AddNodeDbElm
        /// <summary>
        /// Overload for callers without an elevation. It passes 0, not Double.MinValue, so
        /// ELEVATION is written as 0 instead of keeping its table default.
        /// </summary>
        public Task<bool> AddNodeDbElm(int nIDType, ArcGIS.Core.Geometry.MapPoint pPt, string sID, string sDescript)
        {
            // if no elevation is provided, we will use 0.
            return AddNodeDbElm(nIDType, pPt, sID, sDescript, 0);
        }
        /// <summary>
        /// Writes the model records of a new node. These are a record in oTabGeo with X and Y, an
        /// info record with the description, a record in oTabHyd and, outside full-network mode, a
        /// record in oTabANode. Every step is guarded by bOk, so the first failed open, blank or
        /// fill skips all later steps and the method returns false.
        /// </summary>
        public async Task<bool> AddNodeDbElm(int nIDType, ArcGIS.Core.Geometry.MapPoint pPt,
            string sID, string sDescript, double rElevation)
        {
            bool bOk = false;
            bool returnValue = false;

            XDBTable? oTabGeo = null;
            XDBTable? oTabInfo = null;
            XDBTable? oTabHyd = null;
            XDBTable? oTabANode = null;
            int nTabGeo = 0;
            int nTabInfo = 0;
            int nTabHyd = 0;
            HnRecord oRecHyd = new HnRecord();
            HnRecord oRecGeo = new HnRecord();
            HnRecord oRecInfo = new HnRecord();
            HnRecord oRecANode = new HnRecord();

            try
            {
                // initializations...
                nTabGeo = 51;
                // Each node type pairs an info table with the number after it for oTabHyd
                // (101/102, 85/86, 74/75, 106/107). The junction type uses 35 and 16 instead. Any
                // other type leaves both numbers at 0.
                if (nIDType == CHaModelSrv.MOJUNCTION_ELM_TYPE)
                {
                    nTabInfo = 35;
                    nTabHyd = 16;
                }
                else if (nIDType == 1)
                {
                    nTabInfo = 101;
                    nTabHyd = 102;
                }
                else if (nIDType == 2)
                {
                    nTabInfo = 85;
                    nTabHyd = 86;
                }
                else if (nIDType == 3)
                {
                    nTabInfo = 74;
                    nTabHyd = 75;
                }
                else if (nIDType == 4)
                {
                    nTabInfo = 106;
                    nTabHyd = 107;
                }

                /////////////////////////////
                // open the required tables...
                /////////////////////////////
                oTabGeo = CHaXDBSrv.Instance.OpenTableEx(nTabGeo);
                // Tables open in a fixed order and the chain stops at the first null. oTabInfo is
                // only opened when oTabGeo opened.
                bOk = oTabGeo != null;
                if (bOk) { oTabInfo = CHaXDBSrv.Instance.OpenTableEx(nTabInfo); bOk = oTabInfo != null; }
                if (bOk)
                {
                    oTabHyd = CHaXDBSrv.Instance.OpenTableEx(nTabHyd);
                    bOk = oTabHyd != null;
                }
                // The ANode table is opened only when IsFullNetwork is false. In full-network mode
                // oTabANode stays null, and AddDBElmEx is told so through its last argument.
                if (bOk && !CHaFacilityDomainSrv.Instance.IsFullNetwork())
                {
                    oTabANode = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoANode);
                    bOk = oTabANode != null;
                }
                // blank records...
                if (bOk) bOk = oTabGeo.BlankRecord(oRecGeo);
                // BlankRecord shapes each record to its table. FillDefaultValues then fills the
                // info and oTabHyd records from their table descriptions. A null TableInfo leaves
                // the blank record unfilled but does not fail the add.
                if (bOk)
                {
                    bOk = oTabInfo.BlankRecord(oRecInfo);
                    if (bOk)
                    {
                        var oTabI = CHaXDBSrv.Instance.TableInfo(nTabInfo);
                        if (oTabI != null)
                        {
                            bOk = oTabI.FillDefaultValues(oRecInfo);
                        }
                    }
                }
                HnTableInfo oHydTableInfo = null;
                if (bOk)
                {
                    bOk = oTabHyd.BlankRecord(oRecHyd);
                    if (bOk)
                    {
                        oHydTableInfo = CHaXDBSrv.Instance.TableInfo(nTabHyd);
                        if (oHydTableInfo != null)
                        {
                            bOk = oHydTableInfo.FillDefaultValues(oRecHyd);
                        }
                    }
                }
                // The same IsFullNetwork test as above guards the ANode record, so oTabANode is
                // never used here while it is null.
                if (bOk && !CHaFacilityDomainSrv.Instance.IsFullNetwork())
                    bOk = oTabANode.BlankRecord(oRecANode);
                // set field values...
                if (bOk)
                {
                    // FindField results are tested with > 0, so a missing field (0 or less) skips
                    // that coordinate without failing the add.
                    int nF = oRecGeo.FindField("X");
                    if (nF > 0) oRecGeo.Item(nF).Value = pPt.X;
                    nF = oRecGeo.FindField("Y");
                    if (nF > 0) oRecGeo.Item(nF).Value = pPt.Y;
                }
                if (bOk)
                {
                    // The description goes into field 2 of the info record. The field is picked by
                    // position, not by name.
                    oRecInfo.Item(2).Value = sDescript;
                }
                // A Double.MinValue elevation skips this block. The junction type keeps ELEVATION
                // in the info record, the other node types in oTabHyd, and a table without that
                // field ignores the value. Example: type 1 with elevation 12.5 writes 12.5 to
                // ELEVATION of the record for table 102.
                if (bOk && (rElevation > Double.MinValue))
                {
                    if (nIDType == CHaModelSrv.MOJUNCTION_ELM_TYPE)
                    {
                        int nF = oRecInfo.FindField("ELEVATION");
                        if (nF > 0) oRecInfo.Item(nF).Value = rElevation;
                    }
                    else
                    {
                        int nF = oRecHyd.FindField("ELEVATION");
                        if (nF > 0) oRecHyd.Item(nF).Value = rElevation;
                    }
                }
                // write to the tables...
                if (bOk)
                {
                    // there is no ID field in the geom table...
                    // so, take care that table is written first --> it assures that desired ID is generated
                    bOk = AddDBElmEx(sID, oTabGeo, oTabInfo, oTabHyd, oTabANode, oRecGeo, oRecInfo, oRecHyd, oRecANode, CHaFacilityDomainSrv.Instance.IsFullNetwork());
                }
                // update the gdb tables directly...
                if (bOk)
                {
                    // Update gdb
                    if (CHaMapSrv.Instance.GetMapDisplayWorkflow() == MapDisplayWorkflowType.FileGeodatabase)
                    {
                        // Only the directory part of the output geodatabase path is used. If it is
                        // empty or not on disk, the geodatabase update is skipped and the result
                        // stays true.
                        string? sGdbLocation = Path.GetDirectoryName(await CHaMapSrv.Instance.SrvGeodatabaseSync.GetOutputGdbPath(false));
                        if (!string.IsNullOrEmpty(sGdbLocation) && Directory.Exists(sGdbLocation))
                        {
                            // The info record is pushed to the table named after the info file
                            // plus "_h", in the scenario returned by ScnGetActiveDataSet(16).
                            string sTableName = oTabInfo.GetFileName() + "_h"; //we are only getting historical fc.
                            string sScenarioName = CHaFeatureTblSrv.ScnGetActiveDataSet(16);
                            // ConfigureAwait(false) lets the rest of the method resume without
                            // returning to the calling context.
                            await CHaGeoDBSyncBaseSrv.Instance.UpdateTableValue(sGdbLocation, sScenarioName, sTableName, [oRecInfo], nTabInfo, nIDType).ConfigureAwait(false);

                            // The oTabHyd record goes to the table with that file's plain name,
                            // with no suffix.
                            sTableName = oTabHyd.GetFileName(); //we are only getting generic fc table name.
                            await CHaGeoDBSyncBaseSrv.Instance.UpdateTableValue(sGdbLocation, sScenarioName, sTableName, [oRecHyd], nTabHyd, nIDType).ConfigureAwait(false);
                        }
                    }
                    else 
                    {
                        // In the other workflows the in-memory display table for this element type
                        // is refreshed instead. The dictionary maps nIDType to the index list 0
                        // and 1.
                        var elTableToSync = new Dictionary<int, IList<int>>
                        {
                            {nIDType, [0, 1]}
                        };
                        CHaSrvMapDisplay.Instance.SynchronizeInMemoryTable(elTableToSync);

                    }
                }

                // returnValue is set only here. An exception anywhere above leaves it false.
                returnValue = bOk;
            }
            catch (System.Exception ex)
            {
                // Exceptions are written to the trace output, not shown, and the caller just sees
                // false.
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
            finally
            {
                // Only Reset is conditional on each line. The null assignment after it always
                // runs, and the records are dropped after the tables.
                if (oTabGeo != null) oTabGeo.Reset(); oTabGeo = null;
                if (oTabInfo != null) oTabInfo.Reset(); oTabInfo = null;
                if (oTabHyd != null) oTabHyd.Reset(); oTabHyd = null;
                if (oTabANode != null) oTabANode.Reset(); oTabANode = null;
                oRecGeo = null;
                oRecInfo = null;
                oRecHyd = null;
                oRecANode = null;
            }

            return returnValue;
        }
        #endregion

        #region AddLinkDbElm
        /// <summary>
        /// Link counterpart of AddNodeDbElm. It always uses tables 40, 63 and 66 whatever nIDType
        /// is, plus the ALink table outside full-network mode. nIDType only decides the auto-length
        /// step and which display table is synchronized.
        /// </summary>
        public async Task<bool> AddLinkDbElm(int nIDType, ArcGIS.Core.Geometry.Polyline pLine, string sID,
            string sDescript, string sFromNodeID, string sToNodeID)
        {
            bool bOk = false;
            bool returnValue = false;

            XDBTable? oTabGeo = null;
            XDBTable? oTabInfo = null;
            XDBTable? oTabHyd = null;
            XDBTable? oTabALink = null;
            int nTabGeo = 0;
            int nTabInfo = 0;
            int nTabHyd = 0;
            HnRecord oRecGeo = new HnRecord();
            HnRecord oRecInfo = new HnRecord();
            HnRecord oRecHyd = new HnRecord();
            HnRecord oRecALink = new HnRecord();

            try
            {
                // initializations...
                nTabGeo = 40;
                nTabInfo = 63;
                nTabHyd = 66;

                /////////////////////////////
                // open the required tables...
                /////////////////////////////
                oTabGeo = CHaXDBSrv.Instance.OpenTableEx(nTabGeo);
                bOk = oTabGeo != null;
                if (bOk) { oTabInfo = CHaXDBSrv.Instance.OpenTableEx(nTabInfo); bOk = oTabInfo != null; }
                if (bOk) { oTabHyd = CHaXDBSrv.Instance.OpenTableEx(nTabHyd); bOk = oTabHyd != null; }
                // Like the ANode case, the ALink table and record exist only when IsFullNetwork is
                // false. AddDBElmEx receives the same flag.
                if (bOk && !CHaFacilityDomainSrv.Instance.IsFullNetwork())
                {
                    oTabALink = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoALink);
                    bOk = oTabALink != null;
                }
                // blank records...
                if (bOk) bOk = oTabGeo.BlankRecord(oRecGeo);
                // Info and oTabHyd records get their table defaults. A missing TableInfo keeps the
                // blank record and does not fail.
                if (bOk)
                {
                    bOk = oTabInfo.BlankRecord(oRecInfo);
                    if (bOk)
                    {
                        var oTabI = CHaXDBSrv.Instance.TableInfo(nTabInfo);
                        if (oTabI != null) bOk = oTabI.FillDefaultValues(oRecInfo);
                    }
                }
                if (bOk)
                {
                    bOk = oTabHyd.BlankRecord(oRecHyd);
                    if (bOk)
                    {
                        var oTabI = CHaXDBSrv.Instance.TableInfo(nTabHyd);
                        if (oTabI != null) bOk = oTabI.FillDefaultValues(oRecHyd);
                    }
                }
                if (bOk && !CHaFacilityDomainSrv.Instance.IsFullNetwork())
                    bOk = oTabALink.BlankRecord(oRecALink);
                // set field values...
                if (bOk)
                {
                    // The link's end node IDs go into FROM and TO of oRecGeo. Absent fields are
                    // skipped silently.
                    int nF = oRecGeo.FindField("FROM");
                    if (nF > 0) oRecGeo.Item(nF).Value = sFromNodeID;
                    nF = oRecGeo.FindField("TO");
                    if (nF > 0) oRecGeo.Item(nF).Value = sToNodeID;
                }
                if (bOk)
                {
                    // The link vertices are stored through UpdateSingleLinkVertex before any
                    // record is written. A false return skips the description, the length and all
                    // record writes, and the method returns false.
                    bOk = CHaMapDBUtl.Instance.UpdateSingleLinkVertex(sID, pLine);
                }
                if (bOk)
                {
                    // As for nodes, the description fills field 2 of the info record by position.
                    oRecInfo.Item(2).Value = sDescript;
                }
                if (bOk)
                {
                    // autoLen...
                    if (nIDType == CHaModelSrv.MOPIPE_ELM_TYPE)
                    {
                        // With the auto-length system flag on, the pipe LENGTH is set
                        // from its geometry. UpdateDragNode reads the same flag.
                        bool bAutoLen = CHaBase.SysCallSrv.Hx_GetSysBool(Obvebex.Common.GlobalEnum.EMSystemVarType.kSVAutoLength);
                        // With the flag off, LENGTH keeps the table default. With it on, LENGTH
                        // receives CHaGeometry.GetLineLen of the new line, and only for the pipe
                        // type.
                        if (bAutoLen)
                        {
                            int nF = oRecHyd.FindField("LENGTH");
                            if (nF > 0) oRecHyd.Item(nF).Value = CHaGeometry.GetLineLen(pLine);
                        }
                    }
                }
                // write to the tables...
                if (bOk)
                {
                    // there is no ID field in the geom table...
                    // so, take care that table is written first --> it assures that desired ID is generated
                    bOk = AddDBElmEx(sID, oTabGeo, oTabInfo, oTabHyd, oTabALink, oRecGeo, oRecInfo, oRecHyd, oRecALink, CHaFacilityDomainSrv.Instance.IsFullNetwork());
                }
                // update the gdb tables directly...
                if (bOk)
                {
                    // Update gdb
                    if (CHaMapSrv.Instance.GetMapDisplayWorkflow() == MapDisplayWorkflowType.FileGeodatabase)
                    {
                        // Same geodatabase path handling as for nodes: a missing or empty
                        // directory skips the update without changing the result.
                        string? sGdbLocation = Path.GetDirectoryName(await CHaMapSrv.Instance.SrvGeodatabaseSync.GetOutputGdbPath(false));
                        if (!string.IsNullOrEmpty(sGdbLocation) && Directory.Exists(sGdbLocation))
                        {
                            // The info record goes to the "_h" table and the oTabHyd record to the
                            // plainly named table, both in the scenario of data set 16.
                            string sTableName = oTabInfo.GetFileName() + "_h"; //we are only getting historical fc.
                            string sScenarioName = CHaFeatureTblSrv.ScnGetActiveDataSet(16);
                            await CHaGeoDBSyncBaseSrv.Instance.UpdateTableValue(sGdbLocation, sScenarioName, sTableName, [oRecInfo], nTabInfo, nIDType).ConfigureAwait(false);

                            sTableName = oTabHyd.GetFileName(); //we are only getting generic fc table name.
                            await CHaGeoDBSyncBaseSrv.Instance.UpdateTableValue(sGdbLocation, sScenarioName, sTableName, [oRecHyd], nTabHyd, nIDType).ConfigureAwait(false);
                        }
                    }
                    else 
                    {
                        // Outside the file-geodatabase workflow, the in-memory table for nIDType
                        // is synchronized with the index list 0 and 1.
                        var elTableToSync = new Dictionary<int, IList<int>>{
                            {nIDType, [0, 1]}
                        };
                        
                        CHaSrvMapDisplay.Instance.SynchronizeInMemoryTable(elTableToSync);

                    }
                }
                // Exceptions skip this assignment, so a thrown error returns false.
                returnValue = bOk;
            }
            catch (System.Exception ex)
            {
                // Errors are only traced, as in AddNodeDbElm.
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
            finally
            {
                // Each table is Reset if it was opened. The records and table variables are
                // cleared regardless.
                if (oTabGeo != null) oTabGeo.Reset(); oTabGeo = null;
                if (oTabInfo != null) oTabInfo.Reset(); oTabInfo = null;
                if (oTabHyd != null) oTabHyd.Reset(); oTabHyd = null;
                if (oTabALink != null) oTabALink.Reset(); oTabALink = null;
                oRecGeo = null;
                oRecInfo = null;
                oRecHyd = null;
                oRecALink = null;
            }

            return returnValue;
        }
        #endregion

        #region UpdateDragNode
        /// <summary>
        /// Delegates unchanged to GarsaLorUpdateDragNode and returns its result.
        /// </summary>
        public async Task<bool> UpdateDragNode(Map pMap, string sNodeID, ArcGIS.Core.Geometry.MapPoint pNewPoint)
        {
            return await GarsaLorUpdateDragNode(pMap, sNodeID, pNewPoint);
        }

        // Async version to move a node together with the connected pipe end vertices.
        public async Task<bool> GarsaLorUpdateDragNode(Map pMap, string sNodeID, ArcGIS.Core.Geometry.MapPoint pNewPoint)
        {
            // Returns true only after the connected pipe ends and the node feature have both been
            // edited and the edits saved. Any exception shows a message box and returns false.
            bool returnValue = false;
            XDBTable oTableLink = null;
            int nLinkCount;
            string sQuery;

            // Default buffers.
            const int MAXIMUM_LINKS_IN_JUNCTION = 20;
            int nFldFrom;
            HnRecSet oRecSetLink;
            int i;
            // The arrays have one slot more than MAXIMUM_LINKS_IN_JUNCTION because the loops index
            // from 1, in step with the 1-based record set.
            string[] sLinkId = new string[MAXIMUM_LINKS_IN_JUNCTION + 1];
            bool[] bLinkFrom = new bool[MAXIMUM_LINKS_IN_JUNCTION + 1];
            int nMoFld;

            ArcGIS.Core.Geometry.ReadOnlySegmentCollection pSegCol = null;
            int nSegCount;
            string sMoID;
            bool bMoFound = false, bMoLinkFrom = false;
            ArcGIS.Core.Geometry.Segment oSeg = null;
            bool bAutoLen;
            XDBTable oTableHyd = null;
            HnRecord oRecHyd;
            int nFldLen;
            string sIDList;

            try
            {
                returnValue = false;
                // A null point or map returns false before any table is opened.
                if (pNewPoint == null) return returnValue;
                if (pMap == null) return returnValue;
                oTableLink = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoLink);
                if (oTableLink == null) return returnValue;
                oRecSetLink = new HnRecSet();
                sIDList = "";
                oRecHyd = new HnRecord();
                // The auto-length flag is read once. oTableHyd is opened only when the flag is on,
                // and stays null otherwise.
                bAutoLen = CHaBase.SysCallSrv.Hx_GetSysBool(Obvebex.Common.GlobalEnum.EMSystemVarType.kSVAutoLength); // autoLen...
                if (bAutoLen) oTableHyd = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoPipeHyd);

                // The filter uses the table's .or. syntax and puts a space after the node ID
                // inside each quoted value. Query fills oRecSetLink and returns the count of links
                // whose FROM or TO is the node.
                sQuery = "FROM= '" + sNodeID + " ' .or. TO= '" + sNodeID + " '";
                nLinkCount = oTableLink.Query(sQuery, "ID", oRecSetLink, 1, true);

                // Map and table edits run on the ArcGIS Pro worker thread through QueuedTask.Run.
                // The task's boolean becomes the method result.
                bool retVal = await QueuedTask.Run(async () =>
                {
                    // Pipe ends are moved only when 1 to 19 links touch the node. With none, or
                    // with 20 or more, this block is skipped and only the node itself is moved
                    // further down.
                    if ((nLinkCount > 0) && (nLinkCount < MAXIMUM_LINKS_IN_JUNCTION))
                    {
                        // note that on each call the link ids are reread...
                        // links may have been added and deleted...
                        // Read the link ID's and whether links are FROM or TO the junction
                        sQuery = "";
                        // The FROM field position is taken from the first record and reused for
                        // every record of the set.
                        nFldFrom = oRecSetLink.Item(1).FindIndex("FROM");
                        for (i = 1; i <= nLinkCount; i++)
                        {
                            // Item(1) of each record is the link ID. bLinkFrom marks links whose
                            // FROM equals the dragged node, so their first vertex moves; for the
                            // others the last vertex moves.
                            sLinkId[i] = CHaStrHandle.StrTrim(oRecSetLink.Item(i).Item(1).Value);
                            bLinkFrom[i] = (CHaStrHandle.StrTrim(oRecSetLink.Item(i).Item(nFldFrom).Value) == sNodeID);

                            // append to the search sql string...
                            if (i > 1)
                                sQuery += " OR ";
                            // Builds one filter such as MOID='P1' OR MOID='P2', with quotes
                            // doubled by EscapeSqlValue, so every connected pipe is fetched in a
                            // single search.
                            sQuery += "MOID='" + EscapeSqlValue(sLinkId[i]) + "'";
                        }

                        // The pipe feature class of the map is swapped for its original feature
                        // class before the search and the edit run against it.
                        ArcGIS.Core.Data.FeatureClass? pipeFeatCls = ZentaRio.HaServices.CHaModelSrv.Instance
                            .GetFeatureClass(pMap, CHaModelSrv.MOPIPE_ELM_TYPE);
                        pipeFeatCls = await Obvebex.Common.Core.CHaLayerSrv.GetOriginalFeatureClass(pipeFeatCls);
                        var oOp2 = new ArcGIS.Desktop.Editing.EditOperation();
                        // All pipe shape changes happen inside one EditOperation callback, so
                        // Execute applies them together against pipeFeatCls.
                        oOp2.Callback(async (context) =>
                        {
                            using (var oCursor = await CHaMapSelection.SearchFeatures(pipeFeatCls, sQuery, "", false))
                            {
                                while (oCursor != null && oCursor.MoveNext())
                                {
                                    using (ArcGIS.Core.Data.Feature oRecord = oCursor.Current as ArcGIS.Core.Data.Feature)
                                    {
                                        nMoFld = oCursor.FindField("MOID");
                                        // Only part 0 of each polyline is read and rebuilt. A pipe
                                        // whose first part has no segments is left unchanged.
                                        pSegCol = ((ArcGIS.Core.Geometry.Polyline)oRecord.GetShape()).Parts[0];
                                        nSegCount = pSegCol.Count;
                                        if (nSegCount > 0)
                                        {
                                            // Attribute index 2 of the feature is read as its MOID
                                            // and matched against the link IDs read from the
                                            // table.
                                            sMoID = Convert.ToString(oRecord[2]);
                                            bMoFound = false;
                                            for (i = 1; i <= nLinkCount; i++)
                                            {
                                                if (sMoID == sLinkId[i])
                                                {
                                                    bMoFound = true;
                                                    bMoLinkFrom = bLinkFrom[i];
                                                    break;
                                                }
                                            }

                                            // The new point is projected into the pipe's spatial
                                            // reference before it joins a segment. pNewPoint keeps
                                            // the projected value, and that value is also used
                                            // later for the node itself.
                                            pNewPoint = (MapPoint)CHaGeometry.Project(pNewPoint, pSegCol.SpatialReference);

                                            if (bMoFound)
                                            {
                                                // find out whether link is from or to the junction using selected link..
                                                // update the end vertex of the career link...
                                                ArcGIS.Core.Geometry.Polyline pLine;

                                                // bMoLinkFrom decides which end moves: the FROM end
                                                // replaces the first segment, the TO end replaces
                                                // the last one.
                                                if (bMoLinkFrom)
                                                {
                                                    oSeg = ArcGIS.Core.Geometry.LineBuilderEx.CreateLineSegment(pNewPoint, pSegCol[0].EndPoint, pSegCol[0].SpatialReference);
                                                    ArcGIS.Core.Geometry.PolylineBuilderEx polyBuilder =
                                                        new ArcGIS.Core.Geometry.PolylineBuilderEx((pSegCol.AsEnumerable()),
                                                        ArcGIS.Core.Geometry.AttributeFlags.None, pSegCol.SpatialReference);
                                                    // RemoveSegment(0, 0) drops the first segment of
                                                    // part 0, and InsertSegment puts the new one in its
                                                    // place. Example: segments A-B, B-C with node A
                                                    // dragged to A' become A'-B, B-C.
                                                    polyBuilder.RemoveSegment(0, 0);
                                                    polyBuilder.InsertSegment(0, 0, oSeg);
                                                    pLine = polyBuilder.ToGeometry();
                                                }
                                                else
                                                {
                                                    // The new segment keeps the start of the old last
                                                    // segment and ends at the new point. Example:
                                                    // segments A-B, B-C with node C dragged to C' become
                                                    // A-B, B-C' once the last segment is removed and the
                                                    // new one appended.
                                                    oSeg = ArcGIS.Core.Geometry.LineBuilderEx.CreateLineSegment(pSegCol[nSegCount - 1].StartPoint, pNewPoint, pSegCol[nSegCount - 1].SpatialReference);
                                                    ArcGIS.Core.Geometry.PolylineBuilderEx polyBuilder =
                                                        new ArcGIS.Core.Geometry.PolylineBuilderEx((pSegCol.AsEnumerable()),
                                                        ArcGIS.Core.Geometry.AttributeFlags.None, pSegCol.SpatialReference);
                                                    polyBuilder.RemoveSegment(0, nSegCount - 1);
                                                    polyBuilder.AddSegment(oSeg);
                                                    pLine = polyBuilder.ToGeometry();
                                                }

                                                // The feature is invalidated before and after
                                                // SetShape and Store, so the display redraws both
                                                // the old and the new shape.
                                                context.Invalidate(oRecord);
                                                oRecord.SetShape(pLine);
                                                oRecord.Store();
                                                context.Invalidate(oRecord);

                                                // The same line is also written to the link's vertex
                                                // data through UpdateSingleLinkVertex, keeping that
                                                // copy in step with the feature.
                                                CHaMapDBUtl.Instance.UpdateSingleLinkVertex(sMoID, pLine);

                                                // autoLen...
                                                if (bAutoLen && oTableHyd != null)
                                                {
                                                    // The length is recomputed only for pipes found in
                                                    // oTableHyd. Each such ID is appended to the
                                                    // comma-separated sIDList, for example "P1,P7",
                                                    // which is later handed to Hx_DBSyncActive.
                                                    if (oTableHyd.SeekRecord(sMoID, oRecHyd))
                                                    {
                                                        nFldLen = oRecHyd.FindField("LENGTH");
                                                        if (nFldLen > 0)
                                                        {
                                                            oRecHyd.Item(nFldLen).Value = CHaGeometry.GetLineLen(pLine);
                                                            oTableHyd.UpdateRecord(oRecHyd);
                                                        }
                                                        if (sIDList != "")
                                                            sIDList += ",";
                                                        sIDList += sMoID;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }, pipeFeatCls);
                        // A failed Execute throws with its ErrorMessage. The outer catch shows it
                        // in a message box and the method returns false.
                        if (!oOp2.Execute()) // return value indicates whether or not operation succeed
                        {
                            returnValue = false;
                            throw new Exception(oOp2.ErrorMessage);
                        }
                        else
                        {
                            // After a successful pipe edit the pipe layer's display cache is
                            // cleared so the moved ends are drawn again.
                            int nPipeType = ZentaRio.HaServices.CHaModelSrv.MOPIPE_ELM_TYPE;
                            ZentaRio.HaServices.CHaModelSrv.Instance.GetLayerByElmType(pMap, nPipeType, "")
                                .ClearDisplayCache();
                        }

                    }

                    // oTableHyd is released before the sync. With auto-length on, the changed
                    // LENGTH values of the pipes in sIDList are synchronized for PIPEHYD.dbf.
                    if (oTableHyd != null) oTableHyd.Reset(); oTableHyd = null;
                    if (bAutoLen)
                    {
                        // update WL workspace (EPS memory)...
                        CHaBase.SysCallSrv.Hx_DBSyncActive(CHaBase.SysCallSrv.Hx_DBFindTableIndex("PIPEHYD.dbf", false), "LENGTH", sIDList, "", "");
                    }

                    // The node is looked up through the node layer type. Its feature class is
                    // again swapped for the original one before editing.
                    ArcGIS.Core.Data.Feature? oThisFeature = null;
                    int nType = CHaModelSrv.MONODE_LYR_TYPE;
                    oThisFeature = await CHaMapSelection.SelectElementByID(pMap, nType, sNodeID, false, false);

                    // By this point the pipe edits have already been executed. A node that cannot
                    // be found ends the task with false and no save.
                    if (oThisFeature == null) return returnValue;
                    FeatureClass? nodeFeatCls = await CHaLayerSrv.GetOriginalFeatureClass(oThisFeature.GetTable());

                    // update the gdb tables...Only Vertex !!!! Geometry!
                    ArcGIS.Desktop.Editing.EditOperation oOp = new ArcGIS.Desktop.Editing.EditOperation();
                    oOp.Callback(async (context) =>
                    {
                        // The node is found by MOID, with its ID passed through EscapeSqlValue.
                        string query = "MOID = '" + EscapeSqlValue(sNodeID) + "'";
                        using (var oCursor = await CHaMapSelection.SearchFeatures(nodeFeatCls, query, "", false))
                        {
                            if (oCursor != null && oCursor.MoveNext())
                            {
                                using (ArcGIS.Core.Data.Feature oRecord = oCursor.Current as ArcGIS.Core.Data.Feature)
                                {
                                    try
                                    {
                                        //Have to remove Z values to drag XY, work with xy values
                                        var pipePnt = new ArcGIS.Core.Geometry.MapPointBuilderEx(pNewPoint);
                                        // HasZ is cleared only when it is set. The Z-free point
                                        // replaces pNewPoint, which UpdateSingleNodeGeo later
                                        // stores.
                                        if (pipePnt.HasZ)
                                        {
                                            pipePnt.HasZ = false;
                                            pNewPoint = pipePnt.ToGeometry();
                                        }
                                        context.Invalidate(oRecord);
                                        oRecord.SetShape(pNewPoint);
                                        oRecord.Store();
                                        context.Invalidate(oRecord);
                                    }
                                    catch (ArcGIS.Core.Data.Exceptions.GeodatabaseException)
                                    {
                                        // A geodatabase error during the node edit is shown as an
                                        // information message and does not stop Execute.
                                        CMsgSrv.SysMsg("GeoDatabase Error: Feature edit failed", Obvebex.Common.CHaMsgInfo.MsgType.Information,
                                            Obvebex.Common.CHaMsgInfo.MsgPlace.ScreenShow);
                                    }
                                }
                            }
                        }
                    }, nodeFeatCls);
                    // As with the pipes, a failed node operation throws its ErrorMessage into the
                    // outer catch.
                    if (!oOp.Execute()) // return value indicates whether or not operation succeed
                    {
                        returnValue = false;
                        throw new Exception(oOp.ErrorMessage);
                    }
                    else
                    {
                        //get the node type based on fc name.
                        int elmType = CHaModelSrv.Instance.GetElmTypeFromLayerName(nodeFeatCls.GetName());

                        // The layer to refresh is found from the element type derived from the
                        // node feature class name.
                        ZentaRio.HaServices.CHaModelSrv.Instance.GetLayerByElmType(pMap, elmType, "")
                           .ClearDisplayCache();

                    }

                    // Edits are saved to the project first, then the node coordinates are written
                    // through UpdateSingleNodeGeo.
                    await Project.Current.SaveEditsAsync();
                    CHaMapDBUtl.Instance.UpdateSingleNodeGeo(sNodeID, pNewPoint);
                    returnValue = true;
                    return returnValue;
                }, System.Threading.Tasks.TaskCreationOptions.None);

                // retVal is the worker task's result, so false from any early return inside it
                // reaches the caller.
                returnValue = retVal;

            }
            catch (System.Exception ex)
            {
                // Every exception, including the ones thrown for failed edit operations, ends here
                // in a Windows Forms message box.
                System.Windows.Forms.MessageBox.Show(ex.ToString());
            }
            finally
            {
                // Tables are Reset here whether or not the worker block released them already.
                if (oTableLink != null) oTableLink.Reset();
                if (oTableHyd != null) oTableHyd.Reset();
            }

            return returnValue;
        }
        #endregion

        #region DeleteElementEx
        //Delete Node or Link
        public void DeleteElementEx(int nElmType, string sID, bool bRefresh)
        {
            // An empty ID returns at once, without a prompt and without deleting anything.
            if (sID.Length < 1)
                return;

            string sMessage;

            // The auto link deletion flag decides both the wording of the prompt and whether
            // connected links go with a node.
            bool bMultiple = CHaBase.SysCallSrv.Hx_GetSysBool(Obvebex.Common.GlobalEnum.EMSystemVarType.kSVAutoLinkDeletion); // Delete multiple object together with all connected links

            string sType;
            // Any element type that IsNodeElm does not count as a node is labeled "Pipe" in the
            // prompt.
            if (CHaBase.ModelSrv.IsNodeElm(nElmType))
                sType = "Node";
            else
                sType = "Pipe";

            // get comfirmation from the user...
            if (CHaBase.ModelSrv.IsNodeElm(nElmType) & bMultiple)
            {
                // Only a node with auto link deletion on gets the text that mentions its connected
                // pipes. Every other case uses the plain "about to delete" form.
                sMessage = ZentaRio.HaMapSrv.Properties.Resources.STR_ABOUT_TO_DELETE + sType + " '" + sID + ZentaRio.HaMapSrv.Properties.Resources.STR_TOGETHER_WITH_ALL_ITS_CONNECTED_PIPES;
            }
            else
            {
                sMessage = ZentaRio.HaMapSrv.Properties.Resources.STR_ABOUT_TO_DELETE + sType + " '" + sID + "'...";
            }
            // A declined confirmation returns without changes.
            bool returnValue = CHaEditingSrv.GetComfirmed(sMessage);
            if (!returnValue) return;

            // The auto link deletion flag is read again here and passed to Hx_DeleteElm with the
            // node-or-link choice.
            HxDll.Hx_DeleteElm(CHaBase.ModelSrv.IsNodeElm(nElmType), sID, CHaBase.SysCallSrv.Hx_GetSysBool(Obvebex.Common.GlobalEnum.EMSystemVarType.kSVAutoLinkDeletion));
        }

        /// <summary>
        /// Deletes the elements listed in a table. It copies the IDs from table 19 (bIsNode true)
        /// or 18 into table 113 or 112, then walks the copy and calls Hx_DeleteElm for every
        /// non-blank trimmed ID. Errors are traced only.
        /// </summary>
        private void DeleteDBDomainEx(ref bool bIsNode)
        {
            XDBTable? oTable = null;
            int nFld;
            string sID;
            HnField oField = new HnField();

            try
            {
                // A false CopyTableIDs ends the method before any deletion.
                if (!CHaXDBSrv.Instance.CopyTableIDs(CHaXDBSrv.Instance.GetTablePath(bIsNode ? 19 : 18), CHaXDBSrv.Instance.GetTablePath(bIsNode ? 113 : 112), true, false, 0))
                    return;

                oTable = CHaXDBSrv.Instance.OpenTableEx(bIsNode ? 113 : 112);
                if (oTable == null)
                    return;

                nFld = 1;
                // RecTop positions on the first record of field 1. If it fails, for example on an
                // empty table, nothing is deleted.
                if (!oTable.RecTop(nFld))
                    return;

                // The loop is a do-while, so the first record is handled before RecSkip(1) is
                // tested. The loop ends when RecSkip reports no further record.
                do
                {
                    if (oTable.FetchField(nFld, oField))
                    {
                        sID = CHaStrHandle.StrTrim(oField.Value);
                        if (sID.Length > 0)
                        {
                            HxDll.Hx_DeleteElm(bIsNode, sID);
                        }
                    }
                } while (oTable.RecSkip(1));
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
            finally
            {
                if (oTable != null)
                    oTable.Reset();
                oTable = null;
            }
        }
        #endregion


        #region PipeCountRelate

        /// <summary>
        /// Runs Hx_UtilDumpPipeConn and, when it reports success, tells the user the output path,
        /// which is built from the project key. A failed dump shows nothing; an exception is shown
        /// on screen.
        /// </summary>
        public void PipeCountRelate()
        {
            try
            {
                // Without a project service object there is no key for the path, so the command
                // does nothing.
                if (CHaPrjSrv.Instance == null)
                    return;
                string sKy = CHaPrjSrv.Instance.Key;
                // The dump's return value is converted with IsHxfBool before it decides whether
                // the message appears.
                if (HxDll.IsHxfBool(HxDll.Hx_UtilDumpPipeConn("")))
                {
                    CMsgSrv.SysMsg(ZentaRio.HaMapSrv.Properties.Resources.STR_PIPE_COUNT_DATA_HAS_BEEN_SAVED_TO + sKy + ".OUT\\Extra\\PipeCount.dbf", Obvebex.Common.CHaMsgInfo.MsgType.Information, Obvebex.Common.CHaMsgInfo.MsgPlace.Register, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal);
                }
            }
            catch (System.Exception ex)
            {
                CMsgSrv.SysMsg(ex.ToString(), Obvebex.Common.CHaMsgInfo.MsgType.Information, Obvebex.Common.CHaMsgInfo.MsgPlace.ScreenShow);
            }
        }
        #endregion

        #region SwitchNode
        /// <summary>
        /// Interactive command that reconnects one end of a link from one node to another. The user
        /// picks the current node, the destination node and the link, in that order, and sees a
        /// status message before and after each pick. An empty pick ends the command quietly.
        /// </summary>
        public async Task SwitchNode()
        {
            string sStartNode = "", sEndNode = "", sLink = "";
            XDBTable? oTableLink = null;
            HnRecord oRecLink = new HnRecord();
            int nFldFrom = 0;
            int nFldTo = 0;
            ArcGIS.Core.Geometry.Polyline? pLine = null;
            ArcGIS.Core.Geometry.MapPoint? pPt = null;
            ArcGIS.Core.Data.RowCursor pPipeFeatureCursor = null;
            try
            {
                CMsgSrv.SysMsg(ZentaRio.HaMapSrv.Properties.Resources.STR_SWITCH_NODE_SELECT_THE_NODE_TO_BE, Obvebex.Common.CHaMsgInfo.MsgType.Information,
                    Obvebex.Common.CHaMsgInfo.MsgPlace.ScreenShow);
                // GetHotSelectID returns an empty string when nothing is picked, which clears bOk
                // and skips all later steps.
                sStartNode = CHaMapSelection.GetHotSelectID(CHaModelSrv.MONODE_LYR_TYPE, IntPtr.Zero, false);
                bool bOk = sStartNode.Length > 0;
                if (bOk)
                {
                    CMsgSrv.SysMsg(ZentaRio.HaMapSrv.Properties.Resources.STR_NODE1 + sStartNode + ZentaRio.HaMapSrv.Properties.Resources.STR_SELECTED, Obvebex.Common.CHaMsgInfo.MsgType.Information,
                        Obvebex.Common.CHaMsgInfo.MsgPlace.ScreenShow, Microsoft.VisualBasic.MsgBoxStyle.Information, false, false);
                }
                if (bOk)
                {
                    CMsgSrv.SysMsg(ZentaRio.HaMapSrv.Properties.Resources.STR_SWITCH_NODE_SELECT_THE_DESTINATION, Obvebex.Common.CHaMsgInfo.MsgType.Information,
                        Obvebex.Common.CHaMsgInfo.MsgPlace.ScreenShow, Microsoft.VisualBasic.MsgBoxStyle.Information, false);
                    sEndNode = CHaMapSelection.GetHotSelectID(CHaModelSrv.MONODE_LYR_TYPE, IntPtr.Zero, false);
                    bOk = sEndNode.Length > 0;
                }
                if (bOk)
                {
                    CMsgSrv.SysMsg(ZentaRio.HaMapSrv.Properties.Resources.STR_NODE1 + sEndNode + ZentaRio.HaMapSrv.Properties.Resources.STR_SELECTED, Obvebex.Common.CHaMsgInfo.MsgType.Information,
                        Obvebex.Common.CHaMsgInfo.MsgPlace.ScreenShow, Microsoft.VisualBasic.MsgBoxStyle.Information, false, false);
                }
                if (bOk)
                {
                    CMsgSrv.SysMsg(ZentaRio.HaMapSrv.Properties.Resources.STR_SWITCH_NODE_SELECT_THE_DESIRED_LINK_TO, Obvebex.Common.CHaMsgInfo.MsgType.Information,
                        Obvebex.Common.CHaMsgInfo.MsgPlace.ScreenShow, Microsoft.VisualBasic.MsgBoxStyle.Information, false);
                    sLink = CHaMapSelection.GetHotSelectID(CHaModelSrv.MOLINK_LYR_TYPE, IntPtr.Zero, false);
                    bOk = sLink.Length > 0;
                }
                if (bOk)
                {
                    CMsgSrv.SysMsg(ZentaRio.HaMapSrv.Properties.Resources.STR_LINK + sLink + ZentaRio.HaMapSrv.Properties.Resources.STR_SELECTED, Obvebex.Common.CHaMsgInfo.MsgType.Information,
                        Obvebex.Common.CHaMsgInfo.MsgPlace.ScreenShow, Microsoft.VisualBasic.MsgBoxStyle.Information, false, false);
                }
                if (bOk)
                {
                    // The link table is opened only after all three picks succeeded.
                    oTableLink = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoLink);
                    bOk = oTableLink != null;
                }
                if (bOk)
                {
                    nFldFrom = oTableLink.FindField("FROM");
                    nFldTo = oTableLink.FindField("TO");
                    // Both FROM and TO fields must exist, because the switch may change either of
                    // them.
                    bOk = (nFldFrom > 0) && (nFldTo > 0);
                }
                if (bOk)
                {
                    // SeekRecord loads the picked link's record into oRecLink. If the link is not
                    // in the table, the method returns silently.
                    bOk = oTableLink.SeekRecord(sLink, oRecLink);
                }
                if (!bOk)
                {
                    return;
                }
                // A link that already ends at the destination would have both ends on the same
                // node after the switch, so it is refused. Example: a link FROM=A TO=B with start
                // A and destination B is refused at the TO check.
                if (CHaStrHandle.StrTrim(oRecLink.Item(nFldFrom).Value).ToUpper() == sEndNode.ToUpper())
                {
                    CMsgSrv.SysMsg(ZentaRio.HaMapSrv.Properties.Resources.STR_UNACCEPTABLE_LINK_SELECTED, Obvebex.Common.CHaMsgInfo.MsgType.Warning,
                        Obvebex.Common.CHaMsgInfo.MsgPlace.ScreenShow, Microsoft.VisualBasic.MsgBoxStyle.Information, false);
                    return;
                }
                if (CHaStrHandle.StrTrim(oRecLink.Item(nFldTo).Value).ToUpper() == sEndNode.ToUpper())
                {
                    CMsgSrv.SysMsg(ZentaRio.HaMapSrv.Properties.Resources.STR_UNACCEPTABLE_LINK_SELECTED, Obvebex.Common.CHaMsgInfo.MsgType.Warning,
                        Obvebex.Common.CHaMsgInfo.MsgPlace.ScreenShow, Microsoft.VisualBasic.MsgBoxStyle.Information, false);
                    return;
                }
                // The link must touch the start node at one of its ends; otherwise there is
                // nothing to switch. Comparisons are trimmed and case-insensitive.
                if (CHaStrHandle.StrTrim(oRecLink.Item(nFldFrom).Value).ToUpper() != sStartNode.ToUpper() &&
                    CHaStrHandle.StrTrim(oRecLink.Item(nFldTo).Value).ToUpper() != sStartNode.ToUpper())
                {
                    CMsgSrv.SysMsg(ZentaRio.HaMapSrv.Properties.Resources.STR_UNACCEPTABLE_LINK_SELECTED, Obvebex.Common.CHaMsgInfo.MsgType.Warning,
                        Obvebex.Common.CHaMsgInfo.MsgPlace.ScreenShow, Microsoft.VisualBasic.MsgBoxStyle.Information, false);
                    return;
                }
                // All conditions are OK, do the switching...
                await QueuedTask.Run(async () =>
                {
                    // The destination's map point is read on the worker thread. A missing feature
                    // or map ends the command without changes.
                    var pEndFeat = await CHaMapSelection.GetFeatureByID(CHaModelSrv.MONODE_LYR_TYPE, sEndNode);
                    if (pEndFeat == null)
                        return;
                    var pMap = CHaMapSrv.Instance.GetAoFocusMap();
                    if (pMap == null)
                        return;
                    var pEndShape = pEndFeat.GetShape() as ArcGIS.Core.Geometry.MapPoint;
                    // Only X, Y and the spatial reference are copied, so any Z or M of the
                    // destination feature does not reach the link vertex.
                    pPt = ArcGIS.Core.Geometry.MapPointBuilderEx.CreateMapPoint(pEndShape.X, pEndShape.Y, pEndShape.SpatialReference);
                    ArcGIS.Core.Data.Feature pLineFeat = null;
                    int elmType = CHaModelSrv.MOLINK_LYR_TYPE;
                    // The link is looked up again by ID in the focused map. If it is not found,
                    // nothing is changed, though the table checks passed.
                    pLineFeat = await CHaMapSelection.SelectElementByID(pMap, elmType, sLink, false, false);
                    if (pLineFeat != null)
                    {
                        ArcGIS.Core.Geometry.Polyline pShape = (ArcGIS.Core.Geometry.Polyline)pLineFeat.GetShape();
                        pLine = ArcGIS.Core.Geometry.PolylineBuilderEx.CreatePolyline(pShape, pShape.SpatialReference);
                        // The vertices are copied into a list so that a single end vertex can be
                        // replaced.
                        List<MapPoint> apnt = pLine.Points.ToList();
                        if (pLine != null && pLine.Parts[0].Count > 0)
                        {
                            // FROM is tested first. If FROM equals the start node, the first
                            // vertex moves and FROM gets the destination; otherwise the last
                            // vertex moves and TO is changed. Example: link FROM=A TO=B, start A,
                            // destination C gives a first vertex at C and FROM=C.
                            if (CHaStrHandle.StrTrim(oRecLink.Item(nFldFrom).Value).ToUpper() == sStartNode.ToUpper())
                            {
                                apnt[0] = pPt;
                                oRecLink.Item(nFldFrom).Value = sEndNode;
                            }
                            else
                            {
                                apnt[apnt.Count - 1] = pPt;
                                oRecLink.Item(nFldTo).Value = sEndNode;
                            }
                            // The polyline is rebuilt from the edited vertex list in the original
                            // spatial reference.
                            var polyLine = ArcGIS.Core.Geometry.PolylineBuilderEx.CreatePolyline(apnt, pShape.SpatialReference);
                            // The feature is stored first, then the table record. Reset releases
                            // the table before the vertex data and the map are refreshed.
                            pLineFeat.SetShape(polyLine);
                            pLineFeat.Store();
                            oTableLink.UpdateRecord(oRecLink);
                            oTableLink.Reset();
                            // polyLine holds the geometry after the switch.
                            CHaMapDBUtl.Instance.UpdateSingleLinkVertex(sLink, polyLine);
                            // RefreshMapEx(false) redraws the map after the switch.
                            await CHaCommonMapUtl.RefreshMapEx(false);
                        }
                    }
                }, System.Threading.Tasks.TaskCreationOptions.None);
            }
            catch (System.Exception ex)
            {
                // Errors are only traced, so a failed switch leaves no message beyond the status
                // lines already shown.
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
            finally
            {
                // The finally block releases pPipeFeatureCursor and oTableLink when they are set.
                if (pPipeFeatureCursor != null)
                    pPipeFeatureCursor.Dispose();
                pPipeFeatureCursor = null;
                if (oTableLink != null)
                    oTableLink.Reset();
                oTableLink = null;
            }
        }
        #endregion

        #region InsertNode

        /// <summary>
        /// Adds a node, splitting a pipe when the node lands on one and the user agrees. The
        /// original pipe keeps the part before the point, a new pipe gets the part after it, and
        /// the node sits between them. With no pipe under the point, or on a No answer, it falls
        /// back to a plain AddElm.
        /// </summary>
        public async Task<bool> AddNodeElm(ArcGIS.Core.Geometry.Geometry pGeometry, FeatureLayer pFeatureLayer, int nIDType, string sID)
        {
            bool bResult = false;
            int nType = 0;
            string sPipeID = "";
            string sNodeType = "";
            string sDescript = "";
            string sPipeID2 = "";
            string sPipeDescript = "";
            bool bIsInterpolate = true;
            int nMsgResult;
            ArcGIS.Core.Data.RowCursor pCursor = null;
            try
            {
                var pMap = CHaMapSrv.Instance.GetAoFocusMap();
                if (pMap == null)
                    return bResult;
                ArcGIS.Desktop.Mapping.FeatureLayer? pLinkLayer = null;
                ArcGIS.Core.Data.FeatureClass? pLinkFeatCls = null;
                ArcGIS.Core.Data.Feature pPipeFeat = null;
                nType = CHaModelSrv.MOPIPE_ELM_TYPE;
                // The pipe layer and its feature class are needed later, to fetch and store the
                // shortened pipe and to add the second pipe.
                pLinkLayer = (FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap, nType, "");
                pLinkFeatCls = await CHaLayerSrv.GetFeatureClass(pLinkLayer);
                // SelectElement finds the link under the geometry. A null result means the point
                // is not on a pipe.
                pPipeFeat = await CHaMapSelection.SelectElement(CHaModelSrv.MOLINK_LYR_TYPE, pGeometry);
                if (pPipeFeat == null)
                {
                    bResult = await AddElm(pGeometry, pFeatureLayer, nIDType, sID, "", "", "");
                    return bResult;
                }

                sPipeID = "";
                if (pPipeFeat != null)
                {
                    // Attribute index 2 of the pipe feature is read as its ID, used in the prompt
                    // and in later MOID searches.
                    sPipeID = Convert.ToString(pPipeFeat[2]);
                }
                // get user input...
                switch (nIDType)
                {
                    // The node type word only fills the question text. Unlisted types are called
                    // "node".
                    case CHaModelSrv.MOJUNCTION_ELM_TYPE:
                        sNodeType = "junction";
                        break;
                    case 1:
                        sNodeType = "tank";
                        break;
                    case 2:
                        sNodeType = "reservoir";
                        break;
                    case 3:
                        sNodeType = "pump";
                        break;
                    case 4:
                        sNodeType = "valve";
                        break;
                    default:
                        sNodeType = "node";
                        break;
                }

                // The question runs synchronously on the dispatcher with the main window as owner.
                // Cancel returns false, No adds the node alone, and Yes continues to the split.
                nMsgResult = (int)MessageBoxResult.Cancel;
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    nMsgResult = (int)System.Windows.MessageBox.Show(System.Windows.Application.Current.MainWindow,
                        ZentaRio.HaMapSrv.Properties.Resources.STR_DO_YOU_WANT_TO_INSERT + sNodeType + " to pipe '" + sPipeID + "'?", "Question", MessageBoxButton.YesNoCancel);
                });

                if (nMsgResult == (int)System.Windows.MessageBoxResult.Cancel) return bResult;
                if (nMsgResult == (int)System.Windows.MessageBoxResult.No)
                {
                    bResult = await AddElm(pGeometry, pFeatureLayer, nIDType, sID, "", "", "");
                    return bResult;
                }

                ArcGIS.Core.Geometry.Polyline? pLine = null;
                ArcGIS.Core.Geometry.Polyline? pLineFrom = null;
                ArcGIS.Core.Geometry.Polyline? pLineTo = null;

                // pGeometry is cast to MapPoint for the split, so this path needs a point. The
                // split must succeed and produce both halves.
                pLine = (ArcGIS.Core.Geometry.Polyline)pPipeFeat.GetShape();
                if (!CHaGeometry.SplitLineWithPoint(pLine, (ArcGIS.Core.Geometry.MapPoint)pGeometry, ref pLineFrom, ref pLineTo))
                {
                    CMsgSrv.SysMsg(ZentaRio.HaMapSrv.Properties.Resources.STR_COULD_NOT_SPLIT_THE_PIPE, Obvebex.Common.CHaMsgInfo.MsgType.Information,
                        Obvebex.Common.CHaMsgInfo.MsgPlace.ScreenShow, Microsoft.VisualBasic.MsgBoxStyle.Information, false);
                    return bResult;
                }

                if ((pLineFrom == null) || (pLineTo == null))
                {
                    CMsgSrv.SysMsg(ZentaRio.HaMapSrv.Properties.Resources.STR_COULD_NOT_SPLIT_THE_PIPE, Obvebex.Common.CHaMsgInfo.MsgType.Information,
                        Obvebex.Common.CHaMsgInfo.MsgPlace.ScreenShow);
                    return bResult;
                }

                //// create a pipe feature cursor...
                pCursor = await CHaMapSelection.SearchFeatures(pLinkFeatCls, "MOID='" + EscapeSqlValue(sPipeID) + "'", "", true);
                // The pipe is fetched again from pLinkFeatCls by MOID. This fetched feature, not
                // the selected one, receives the shortened shape.
                if (pCursor == null)
                {
                    return bResult;
                }
                pCursor.MoveNext();
                var pFeatureCursor = pCursor;
                pPipeFeat = (ArcGIS.Core.Data.Feature)pFeatureCursor.Current;
                if (pPipeFeat == null)
                {
                    return bResult;
                }
                string sDNPipeID = "";
                sDescript = "";
                sPipeID2 = "";
                sPipeDescript = "";

                // The identification form collects the node ID and description, the second pipe's
                // ID and description, and the interpolation choice. Anything but OK ends with
                // false.
                var dialogResult = System.Windows.Forms.DialogResult.Cancel;
                bIsInterpolate = true;
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    var frmEditing = new Forms.frmElementIdentification(nIDType);
                    dialogResult = frmEditing.ShowDialog();

                    sID = frmEditing.NodeID;
                    sDescript = frmEditing.NodeDescription;
                    sPipeID2 = frmEditing.NewPipeID;
                    sPipeDescript = frmEditing.NewPipeDescription;
                    bIsInterpolate = frmEditing.IsInterpolate;
                });

                if (dialogResult != System.Windows.Forms.DialogResult.OK)
                    return bResult;
                // Both IDs must pass CheckID. CheckID takes them by ref, so the values used
                // afterwards are whatever it leaves.
                if (!CHaCommonMapUtl.CheckID(ref sID) || !CHaCommonMapUtl.CheckID(ref sPipeID2))
                {
                    CMsgSrv.SysMsg("'" + sID + "' or '" + sPipeID2 + ZentaRio.HaMapSrv.Properties.Resources.STR_MODEL_ID_INVALID, Obvebex.Common.CHaMsgInfo.MsgType.Information,
                        Obvebex.Common.CHaMsgInfo.MsgPlace.ScreenShow);
                    return bResult;
                }

                // Type 2 skips interpolation. Otherwise the elevation is interpolated on the uncut
                // pipe. Without interpolation the value stays 0, which is above Double.MinValue,
                // so AddNodeDbElm writes 0.
                double rElevation = 0;
                if (bIsInterpolate && nIDType != 2)
                {
                    ArcGIS.Core.Geometry.MapPoint pMapPoint = pGeometry as ArcGIS.Core.Geometry.MapPoint;
                    rElevation = InterpolateNodeElevation(pMapPoint, pLine, sPipeID);
                }

                // The original pipe keeps the first half, pLineFrom.
                ArcGIS.Core.Geometry.Geometry pGeo = pLineFrom;

                // The shortened shape is stored before the node and the second pipe are added.
                pPipeFeat.SetShape(pGeo);
                pPipeFeat.Store();
                pPipeFeat.Dispose();
                pPipeFeat = null;

                // The cursor is disposed and cleared here, because the same variable receives a
                // new search further down.
                pCursor.Dispose();
                pCursor = null;

                // add the node element...
                if (!await AddElm(pGeometry, pFeatureLayer, nIDType, sID, sDescript, "", "", rElevation))
                    return bResult;

                // the original pipe keeps the first part --> now, add the second pipe...
                bool bLinkAdded = false;
                // The second half becomes a new pipe graphic with the ID from the form, in the
                // pipe layer.
                bLinkAdded = await AddGraphElm(sPipeID2, pLineTo, pLinkLayer);
                if (bLinkAdded)
                {
                    // CloneAPipe gets the original and new pipe IDs, the node ID, an empty string
                    // for sDNPipeID and the new description. Then the new ID is reported consumed.
                    CHaMapDBUtl.Instance.CloneAPipe(sPipeID, sPipeID2, sID, sDNPipeID, sPipeDescript);
                    HxDll.Hx_IDConsumed(CHaModelSrv.MOPIPE_ELM_TYPE, sPipeID2);
                }
                if (bLinkAdded)
                {
                    // UpdateLinkFromTo is called for the original pipe with the new node ID before
                    // both pipes' geometries are refreshed.
                    CHaMapDBUtl.Instance.UpdateLinkFromTo(sPipeID, "", sID, false, true);
                    //// update the features...
                    pCursor = await CHaMapSelection.SearchFeatures(pLinkFeatCls, "MOID='" + EscapeSqlValue(sPipeID) + "' Or MOID='" + EscapeSqlValue(sPipeID2) + "'", "", true);

                    if (pCursor != null)
                    {
                        // One search fetches both the original and the new pipe, and
                        // UpdateLinksGeo reads their geometry from the cursor.
                        CHaDataExchange.Instance.UpdateLinksGeo(pCursor, false);
                        if (pCursor != null)
                        {
                            pCursor.Dispose();
                            pCursor = null;
                        }
                    }
                }

                // re-join the database tables...
                if (bLinkAdded && pMap != null)
                {
                    // The pipe database tables are joined to the map again so the new pipe's
                    // attributes are available.
                    CHaFeatureTblSrv.JoinDBTablesEx(pMap, CHaPrjSrv.GetPrjDBPath(), true, CHaModelSrv.MOPIPE_ELM_TYPE, false, false, false);
                }

                // True only when the second pipe was added. A failed node add has already returned
                // false above.
                bResult = bLinkAdded;
            }
            catch (System.Exception ex)
            {
                // Exceptions are shown with an "Insert Node:" prefix and the method returns false.
                CMsgSrv.SysMsg("Insert Node: " + ex.ToString(), Obvebex.Common.CHaMsgInfo.MsgType.Information,
                    Obvebex.Common.CHaMsgInfo.MsgPlace.ScreenShow);
            }
            finally
            {
                // Releases the cursor if a return or an exception left it open.
                if (pCursor != null)
                    pCursor.Dispose();
            }

            return bResult;
        }
        #endregion


        #region MergeNodeEx
        /// <summary>
        /// Merges each node in oStartNode into the node at the same position in oEndNode. Each link
        /// touching the start node gets its matching end vertex moved to the end node's point and
        /// its FROM or TO renamed. The start node's nonzero demands are added to the end node. With
        /// bUpdateGeometry the links' geometry is refreshed and the start node deleted. All work
        /// runs inside one QueuedTask.
        /// </summary>
        public async Task MergeNodeEx(HnStrList oStartNode, HnStrList oEndNode, bool bCheckInterLink, bool bUpdateGeometry)
        {
            await QueuedTask.Run(async () =>
            {
                int i;
                ArcGIS.Core.Data.FeatureClass? pLinkFeatCls;
                string sStartNode = "", sEndNode = "";
                ArcGIS.Core.Geometry.MapPoint pPt = null;
                XDBTable oTableLink = null;
                XDBTable oTableDemand = null;
                HnRecSet oHnRecSet = new HnRecSet();
                int nFldFrom = 0;
                int nFldTo = 0;
                string sID = "";
                HnRecord oRecFrom = new HnRecord();
                HnRecord oRecTo = new HnRecord();
                bool bOk;
                int k, nkx;
                double rValue;
                string f = "";
                string t = "";
                string sMoQuery = "";
                ArcGIS.Core.Geometry.Polyline pLine = null;
                ArcGIS.Core.Data.RowCursor pNodeFeatCur = null;
                try
                {
                    if (oStartNode == null || oEndNode == null)
                        return;
                    // Pairs are read with 1-based indexes from 1 to oStartNode.Count. An empty
                    // list returns at once.
                    int nTotal = oStartNode.Count;
                    if (nTotal < 1)
                        return;
                    var pMap = CHaMapSrv.Instance.GetAoFocusMap();
                    if (pMap == null)
                        return;
                    ArcGIS.Core.Data.Feature pFeat = null;
                    var pNodeFeatCls = await CHaLayerSrv.GetFeatureClass((FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap, CHaModelSrv.MOJUNCTION_ELM_TYPE, ""));
                    int pipeType = CHaModelSrv.MOPIPE_ELM_TYPE;
                    pLinkFeatCls = null;
                    pLinkFeatCls = await CHaLayerSrv.GetFeatureClass((FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap, pipeType, ""));
                    // The merge needs the link table with both FROM and TO fields and the demand
                    // table. If any of these is missing, nothing is done.
                    oTableLink = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoLink);
                    bOk = oTableLink != null;
                    if (bOk)
                    {
                        oTableDemand = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoDemand);
                        bOk = oTableDemand != null;
                    }
                    if (bOk)
                    {
                        nFldFrom = oTableLink.FindField("FROM");
                        nFldTo = oTableLink.FindField("TO");
                        bOk = (nFldFrom > 0) && (nFldTo > 0);
                    }
                    if (!bOk)
                        return;
                    for (int j = 1; j <= nTotal; j++)
                    {
                        sStartNode = oStartNode.ItemData(j);
                        sEndNode = oEndNode.ItemData(j);

                        // Same .or. filter as in node dragging, with a space after the ID inside
                        // the quotes. oHnRecSet is refilled for every pair.
                        int nLinkCount = oTableLink.Query("FROM='" + sStartNode + " ' .or. TO='" + sStartNode + " '", "ID", oHnRecSet, 1, true);
                        if (nLinkCount > 0)
                        {
                            // A link already joining the start node and the end node would have
                            // both ends on the end node after the merge, so bCheckInterLink
                            // refuses it. The return ends the whole call, and pairs processed
                            // before stay merged.
                            if (bCheckInterLink)
                            {
                                for (i = 1; i <= nLinkCount; i++)
                                {
                                    if (CHaStrHandle.StrTrim(oHnRecSet.Item(i).Item(nFldFrom).Value).ToUpper() == sEndNode.ToUpper())
                                    {
                                        CMsgSrv.SysMsg(ZentaRio.HaMapSrv.Properties.Resources.STR_INVALID_DESTINATION_NODE, Obvebex.Common.CHaMsgInfo.MsgType.Warning,
                                            Obvebex.Common.CHaMsgInfo.MsgPlace.ScreenShow);
                                        return;
                                    }
                                    if (CHaStrHandle.StrTrim(oHnRecSet.Item(i).Item(nFldTo).Value).ToUpper() == sEndNode.ToUpper())
                                    {
                                        CMsgSrv.SysMsg(ZentaRio.HaMapSrv.Properties.Resources.STR_INVALID_DESTINATION_NODE, Obvebex.Common.CHaMsgInfo.MsgType.Warning,
                                            Obvebex.Common.CHaMsgInfo.MsgPlace.ScreenShow);
                                        return;
                                    }
                                }
                            }

                            // The end node's point is cloned once per pair and reused for every
                            // link of that start node.
                            pFeat = await CHaMapSelection.SelectElementByIDEx(pNodeFeatCls, sEndNode, false);
                            if (pFeat == null)
                            {
                                return;
                            }
                            pPt = (ArcGIS.Core.Geometry.MapPoint)pFeat.GetShape().Clone();

                            for (i = 1; i <= nLinkCount; i++)
                            {
                                // Item(1) of each record is the link ID used to find the pipe
                                // feature.
                                sID = CHaStrHandle.StrTrim(oHnRecSet.Item(i).Item(1).Value);

                                var editOperationAttributes = new ArcGIS.Desktop.Editing.EditOperation();
                                editOperationAttributes.Name = "Merge Node";
                                // Each link is edited in its own EditOperation named "Merge Node".
                                // The callback looks the pipe up by MOID and replaces one end
                                // vertex.
                                editOperationAttributes.Callback(async (context) =>
                                {
                                    string query = "MOID='" + EscapeSqlValue(sID) + "'";
                                    using (var pCursor = await CHaMapSelection.SearchFeatures(pLinkFeatCls, query, "", false))
                                    {
                                        if (pCursor != null && pCursor.MoveNext())
                                        {
                                            using (var pLineFeat = pCursor.Current as ArcGIS.Core.Data.Feature)
                                            {
                                                context.Invalidate(pLineFeat);
                                                pLine = pLineFeat.GetShape().Clone() as ArcGIS.Core.Geometry.Polyline;

                                                List<MapPoint> apnt = pLine.Points.ToList();
                                                // As in SwitchNode, FROM is checked first: a
                                                // matching FROM moves the first vertex and renames
                                                // FROM, otherwise the last vertex and TO. The
                                                // changes go into the record set, not yet to the
                                                // table.
                                                if (CHaStrHandle.StrTrim(oHnRecSet.Item(i).Item(nFldFrom).Value).ToUpper() == sStartNode.ToUpper())
                                                {
                                                    apnt[0] = pPt;
                                                    oHnRecSet.Item(i).Item(nFldFrom).Value = sEndNode;
                                                }
                                                else
                                                {
                                                    apnt[apnt.Count - 1] = pPt;
                                                    oHnRecSet.Item(i).Item(nFldTo).Value = sEndNode;
                                                }
                                                // The polyline is rebuilt from the edited vertex
                                                // list with null passed as the spatial reference
                                                // argument.
                                                var polyLine = ArcGIS.Core.Geometry.PolylineBuilderEx.CreatePolyline(apnt, null);

                                                pLineFeat.SetShape(polyLine);
                                                pLineFeat.Store();
                                                context.Invalidate(pLineFeat);
                                            }
                                        }
                                    }
                                }, pLinkFeatCls);
                                // A failed edit is written to the console and the loop continues
                                // with the next link.
                                if (!editOperationAttributes.Execute())
                                { System.Console.WriteLine(editOperationAttributes.ErrorMessage); }

                                // sMoQuery is declared outside the pair loop, so it keeps growing
                                // with the links of every pair. A later geometry update also
                                // covers the links of earlier pairs.
                                if (sMoQuery.Length < 1)
                                    sMoQuery = "MOID='" + EscapeSqlValue(sID) + "'";
                                else
                                    sMoQuery += " or MOID='" + EscapeSqlValue(sID) + "'";
                            }

                            // UpdateRecSet writes the renamed FROM and TO values of all links of
                            // this pair back to the link table.
                            oTableLink.UpdateRecSet(oHnRecSet, true);
                            if (bUpdateGeometry)
                            {
                                // The link table is Reset before the pipe features are searched
                                // and passed to UpdateLinksGeo.
                                oTableLink.Reset();
                                var pCursor = await CHaMapSelection.SearchFeatures(pLinkFeatCls, sMoQuery, "", false);
                                CHaDataExchange.Instance.UpdateLinksGeo(pCursor, false);
                                if (pCursor != null)
                                    pCursor.Dispose();
                                pCursor = null;
                            }
                        }

                        // Demands are merged only when both the start and the end node have a
                        // demand record. This step also runs when no link touched the start node.
                        bOk = oTableDemand.SeekRecord(sStartNode, oRecFrom);
                        if (bOk)
                        {
                            bOk = oTableDemand.SeekRecord(sEndNode, oRecTo);
                        }

                        if (bOk)
                        {
                            rValue = 0.0;
                            // The demand record holds ten slots: value in field 2i and category in
                            // field 2i+1. For example, slot 1 uses fields 2 and 3, and slot 10
                            // uses fields 20 and 21.
                            for (i = 1; i <= 10; i++)
                            {
                                f = CHaStrHandle.StrTrim(oRecFrom.Item(2 * i + 1).Value).ToUpper();
                                rValue = oRecFrom.Item(2 * i).ToDouble;
                                if (rValue != 0.0)
                                {
                                    nkx = 0;
                                    k = 0;
                                    // One pass over the end node's slots finds the first slot with
                                    // the same category (k) and the first blank-category slot
                                    // (nkx). Both stay 0 when nothing fits.
                                    for (int nTo = 1; nTo <= 10; nTo++)
                                    {
                                        t = CHaStrHandle.StrTrim(oRecTo.Item(2 * nTo + 1).Value).ToUpper();
                                        if (f == t)
                                        {
                                            if (k < 1)
                                                k = nTo;
                                        }
                                        else if (t.Length < 1 && nkx < 1)
                                        {
                                            nkx = nTo;
                                        }
                                    }

                                    // A nonzero start demand is added to the first end demand that
                                    // has the same category. If no category matches, it is added to
                                    // the first end demand with a blank category.
                                    if (k > 0)
                                    {
                                        // Example: start slot 1 has 5.0 with category DOM, and the
                                        // end node has IND in slot 1, blank in slot 2 and DOM in
                                        // slot 3. Then 5.0 is added to slot 3 (field 6). If no
                                        // slot matches and none is blank, the start demand is not
                                        // carried over.
                                        oRecTo.Item(2 * k).Value = oRecTo.Item(2 * k).ToDouble + rValue;
                                    }
                                    else if (nkx > 0)
                                    {
                                        oRecTo.Item(2 * nkx).Value = oRecTo.Item(2 * nkx).ToDouble + rValue;
                                    }
                                }
                            }
                            // The end node's record is written once, after all ten start slots
                            // have been handled.
                            oTableDemand.UpdateRecord(oRecTo);
                        }

                        // With bUpdateGeometry the start node is deleted once its links and
                        // demands have been moved.
                        if (bUpdateGeometry)
                        {
                            oTableDemand.Reset();
                            HxDll.Hx_DeleteElm(true, sStartNode);
                        }
                    }
                }
                catch (System.Exception by)
                {
                    // Errors are traced and end the whole merge, leaving the pairs done so far in
                    // place.
                    System.Diagnostics.Trace.WriteLine(by.ToString());
                }
                finally
                {
                    // Tables are Reset and references cleared whether the merge finished, returned
                    // early or failed.
                    if (pNodeFeatCur != null)
                        pNodeFeatCur.Dispose();
                    pNodeFeatCur = null;
                    pPt = null;
                    if (oTableLink != null)
                        oTableLink.Reset();
                    oTableLink = null;
                    if (oTableDemand != null)
                        oTableDemand.Reset();
                    oTableDemand = null;
                }
            }, System.Threading.Tasks.TaskCreationOptions.None);
        }
        #endregion

        #region Interpolate Elevation
        /// <summary>
        /// Estimates a new node's elevation on a pipe from the elevations of the pipe's FROM and TO
        /// nodes, linearly by the node's relative position along the pipe line. It returns 0 when
        /// inputs are missing or neither end node has an elevation.
        /// </summary>
        private double InterpolateNodeElevation(MapPoint pNodePnt, Polyline pPipeLine, string sPipeID)
        {
            double result = 0;

            // Missing point, line or pipe ID gives 0, which the caller then writes as the node
            // elevation.
            if (pNodePnt == null || pPipeLine == null || string.IsNullOrEmpty(sPipeID))
            {
                return result;
            }

            XDBTable oPipesTable = null, oJunctionTables = null;
            try
            {
                // Open pipe and junction table.
                oPipesTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoLink);
                if (oPipesTable == null)
                    return result;

                oJunctionTables = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoNode);
                if (oJunctionTables == null)
                    return result;

                // get id of nodes of interpolating pipe.
                var oPipeRecord = new HnRecord(); ;
                // The pipe must exist in the link table, because its FROM and TO node IDs drive
                // the whole calculation.
                if (!oPipesTable.SeekRecord(sPipeID, oPipeRecord))
                {
                    return result;
                }
                string sFromNodeId = string.Empty;
                int nFldFrom = oPipeRecord.FindField("FROM");
                if (nFldFrom > 0)
                    sFromNodeId = CHaStrHandle.StrTrim(oPipeRecord.Item(nFldFrom).Value);

                int nFromNodeType = 0;
                // Type values 0 to 4 are tried in turn and the first whose table holds the ID
                // stops the loop. If none does, the counter ends at 5, and GetNodeElevation
                // returns null for it.
                for (; nFromNodeType <= 4; nFromNodeType++)
                {
                    if (IsElmExists(sFromNodeId, nFromNodeType))
                    {
                        break;
                    }
                }
                double? fromElevation = GetNodeElevation(nFromNodeType, sFromNodeId);

                string sToNodeId = string.Empty;
                nFldFrom = oPipeRecord.FindField("TO");
                if (nFldFrom > 0)
                    sToNodeId = CHaStrHandle.StrTrim(oPipeRecord.Item(nFldFrom).Value);

                int nToNodeType = 0;
                for (; nToNodeType <= 4; nToNodeType++)
                {
                    if (IsElmExists(sToNodeId, nToNodeType))
                    {
                        break;
                    }
                }
                double? toElevation = GetNodeElevation(nToNodeType, sToNodeId);

                // Neither end has an elevation, so the default 0 is returned.
                if (!fromElevation.HasValue && !toElevation.HasValue)
                {
                    return result;
                }

                // When only one end has an elevation, that value is used for the whole pipe.
                if (!fromElevation.HasValue || !toElevation.HasValue)
                {
                    result = !fromElevation.HasValue ? toElevation.Value : fromElevation.Value;
                    return result;
                }

                // From node lies on one of the two pipe end points.
                SegmentExtensionType extensionType = SegmentExtensionType.NoExtension;
                double dist_i, percentAlong;
                ArcGIS.Core.Geometry.LeftOrRightSide side;
                ArcGIS.Core.Geometry.AsRatioOrLength ratioLength = ArcGIS.Core.Geometry.AsRatioOrLength.AsRatio;

                // With AsRatio and no extension, percentAlong is the node's position from the
                // start of the line, from 0 at the first vertex to 1 at the last.
                ArcGIS.Core.Geometry.GeometryEngine.Instance.QueryPointAndDistance(pPipeLine, extensionType, pNodePnt, ratioLength, out percentAlong, out dist_i, out side);
                // find out whether the 'From' node lies at the start of the pipe...
                var oJunctionRecord = new HnRecord();
                bool bNodeIsStartPnt = true;
                // The FROM node's X and Y are compared with the pipe's first vertex. When they are
                // 0.01 or more apart in the line's units, the two elevations are swapped so that
                // fromElevation belongs to the line's start. If the node record or fields are
                // missing, no swap happens.
                if (oJunctionTables.SeekRecord(sFromNodeId, oJunctionRecord))
                {
                    int nFieldX = oJunctionRecord.FindField("X");
                    int nFieldY = oJunctionRecord.FindField("Y");
                    // Verify whether the startpoint of pipe corresponds with from Node id.
                    if (nFieldX > 0 && nFieldY > 0)
                    {
                        double rX = CHaStrHandle.Obj2Dbl(oJunctionRecord.Item(nFieldX).Value);
                        double rY = CHaStrHandle.Obj2Dbl(oJunctionRecord.Item(nFieldY).Value);
                        MapPoint pStartPnt = MapPointBuilderEx.CreateMapPoint(rX, rY, pPipeLine.SpatialReference);

                        bNodeIsStartPnt = GeometryEngine.Instance.Distance(pPipeLine.Points[0], pStartPnt) < 0.01;
                    }

                    if (!bNodeIsStartPnt)
                    {
                        // Swap
                        var tmp = fromElevation;
                        fromElevation = toElevation;
                        toElevation = tmp;
                    }
                }

                // Positions within 5% of either end take that end's elevation unchanged.
                if (percentAlong < 0.05)
                {
                    return fromElevation.Value;
                }

                if (percentAlong > 0.95)
                {
                    return toElevation.Value;
                }

                // The inverse-distance weights reduce to weight1 = 1 - percentAlong and weight2 =
                // percentAlong. Example: percentAlong 0.25, start 10, end 30 gives 0.75 × 10 +
                // 0.25 × 30 = 15.
                var dist1 = (1.0 / percentAlong);
                var dist2 = (1.0 / (1.0 - percentAlong));
                var totalDist = dist1 + dist2;

                var weight1 = dist1 / totalDist;
                var weight2 = dist2 / totalDist;

                // calculate Elevation...
                result = weight1 * fromElevation.Value + weight2 * toElevation.Value;

                return result;
            }
            catch (System.Exception ex)
            {
                // Exceptions are passed on to the caller after the tables are Reset in finally.
                throw ex;
            }
            finally
            {
                if (oPipesTable != null)
                    oPipesTable.Reset();
                oPipesTable = null;
                if (oJunctionTables != null)
                    oJunctionTables.Reset();
                oJunctionTables = null;
            }
        }

        /// <summary>
        /// Looks the ID up in the table for the given element type. Types other than the junction
        /// type and 1 to 4 open no table and return false.
        /// </summary>
        private bool IsElmExists(string sID, int nElmType)
        {
            XDBTable eltable = null;
            try
            {
                switch (nElmType)
                {
                    case CHaModelSrv.MOJUNCTION_ELM_TYPE:
                        eltable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoJunction);
                        break;
                    case 3:
                        eltable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoPump);
                        break;
                    case 4:
                        eltable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoValve);
                        break;
                    case 1:
                        eltable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoTank);
                        break;
                    case 2:
                        eltable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoRes);
                        break;
                }
                HnRecord oRecord = new HnRecord();
                if (eltable != null && eltable.SeekRecord(sID, oRecord))
                {
                    return true;
                }
                else
                    return false;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (eltable != null)
                    eltable.Reset();
                eltable = null;
            }
        }

        /// <summary>
        /// Reads ELEVATION for the element type: the junction type from its own table, and types 1,
        /// 3 and 4 from their Hyd tables. Type 2 and unlisted types return null without opening a
        /// table.
        /// </summary>
        private double? GetNodeElevation(int nElmType, string sID)
        {
            double? result = null;
            XDBTable eltable = null;
            try
            {
                switch (nElmType)
                {
                    case CHaModelSrv.MOJUNCTION_ELM_TYPE:
                        eltable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoJunction);
                        break;
                    case 3:
                        eltable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoPumpHyd);
                        break;
                    case 4:
                        eltable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoValveHyd);
                        break;
                    case 1:
                        eltable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoTankHyd);
                        break;
                    case 2:
                        {
                            return result;
                        }
                    default:
                        return result;
                }

                var nField = eltable.FindField("ELEVATION");
                // A missing field or a missing record both give null, which
                // InterpolateNodeElevation treats as "no elevation".
                if (nField < 0)
                {
                    return result;
                }
                var oRecord = new HnRecord();
                if (!eltable.SeekRecord(sID, oRecord))
                {
                    return result;
                }
                // The stored value is converted with Obj2Dbl, so the result is always a number
                // once the record is found.
                result = CHaStrHandle.Obj2Dbl(oRecord.Item(nField).Value);

                return result;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (eltable != null)
                    eltable.Reset();
                eltable = null;
            }
        }
        #endregion

        /// <summary>
        /// Doubles each single quote so the ID can sit inside a quoted filter; for example AB'C
        /// becomes AB''C. A null value is returned as null.
        /// </summary>
        private static string EscapeSqlValue(string sValue)
        {
            return sValue == null ? sValue : sValue.Replace("'", "''");
        }
    }

}
