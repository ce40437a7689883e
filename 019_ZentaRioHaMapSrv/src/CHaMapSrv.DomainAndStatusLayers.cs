/*
 * Handles map-level work for the hydraulic model in ArcGIS Pro. It builds a 3D scene from the
 * active map and runs the native database-editor and run-manager dialogs through HxDll, then
 * resynchronises or re-renders what they changed. It also rebuilds attribute indexes on joined
 * dBASE tables and draws domain features from the DMNODE and DMLINK tables. It adds or removes the
 * closed-status and check-valve-direction layers, and derives pump and valve symbol angles through
 * a chain of geoprocessing steps. The methods share the output service flags in m_oSrvOutput, the
 * renderer in m_oSrvRenderer, and the CHaDomainSrv.DomainIsActive flag, which the status-layer
 * builders switch off and back on around field-name lookups. Map, layer and table access runs
 * inside QueuedTask.Run, and the dialog wrappers save pending document changes before the native
 * dialog opens.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Data.Odbc;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Editing;
using ArcGIS.Desktop.Editing.Templates;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Framework.Dialogs;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using FarPoint.Win.Spread;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Interfaces;
using Obvebex.DataAccess;
using static Obvebex.Common.GlobalEnum;
using Obvebex.HaTools;
using Obvebex.HaSrvReg;
using static Obvebex.HaSrvReg.CHaBase;
using Microsoft.VisualBasic;
using ZentaRio.Common;
using ZentaRio.HaMapSrv.Controls;
using ZentaRio.HaMapSrv.Properties;
using ZentaRio.HaServices;

namespace ZentaRio.HaMapSrv;

/// <summary>
///   产品的最最核心对象，很多其它的对象的指针在 Create 的时候进行初始化保存到自己的容器中。
/// </summary>
public partial class CHaMapSrv : CHaMapBaseSrv, IHaMapSrv
{
    /// <summary>
    ///   创建3D视图
    /// </summary>
    /// <returns>创建成功</returns>
    public Task<bool> Create3DView()
    {
        // Map, layer and pane creation all run inside QueuedTask.Run. The task returns false only
        // when there is no active map view. Once the scene has been created it returns true, even
        // if the pane or its view could not be obtained.
        return QueuedTask.Run(async () =>
        {
            //检测当前是否已经有视图
            if (MapView.Active == null)
                return false;

            // The new scene map is a global scene with no basemap. Visible layers of the active
            // map are copied into it in reverse flattened order, each one inserted at index 0. The
            // top layer of the source is therefore inserted last, so the source drawing order is
            // kept. Hidden layers are skipped, and so are layers that CanCopyLayer rejects.
            var map = MapFactory.Instance.CreateMap("GarsaLor 3D", MapType.Scene,
                MapViewingMode.SceneGlobal, Basemap.None);

            //地图内容设置为与GarsaLor相同
            foreach (var layer in MapView.Active.Map.GetLayersAsFlattenedList().Reverse())
                if (layer.IsVisible)
                    //判断是否复制成功
                    if (LayerFactory.Instance.CanCopyLayer(layer))
                        LayerFactory.Instance.CopyLayer(layer, map, 0);

            //创建当前工程相同的视图
            var mapPane = await FrameworkApplication.Panes.CreateMapPaneAsync(map,
                MapViewingMode.SceneGlobal);
            // A null pane or map view leaves the new scene at its default camera, and the method
            // still reports success.
            if (mapPane != null)
            {
                //获取视图
                var mapView = mapPane.MapView;
                if (mapView != null)
                {
                    // The current camera is changed and then applied again. A pitch of -30 makes
                    // the view look down on the model instead of straight ahead.
                    var oldcam = mapView.Camera;
                    //设置视角为俯视
                    oldcam.Pitch = -30;
                    // TimeSpan.Zero applies the camera at once, without animation, before the view
                    // is moved on to the pipe layer.
                    await mapView.ZoomToAsync(oldcam, TimeSpan.Zero);
                    //视图平移到 HyPipe 图层
                    //定位终点Link
                    var m_EndLayer = CHaModelBaseSrv.Instance.GetLayerByElmType(map, (int)ELEMTYPE.IsPipe);
                    // The pipe layer is looked up in the new scene map, so it exists there only if
                    // it was visible and copyable in the source map. Without it the view keeps the
                    // pitched camera.
                    if (m_EndLayer != null)
                        await mapView.ZoomToAsync(m_EndLayer, false, TimeSpan.Zero, true); //定位到Map中
                }
            }

            return true;
        });
    }

    /// <summary>
    /// Records the modification time of every join table, runs native dialog 201, and then
    /// resynchronises only the element/category pairs whose dBASE file timestamp changed.
    /// SaveChange runs first so pending document edits are written before the snapshot is taken.
    /// </summary>
    public async Task DBDBEditor(nint hWnd)
    {
        await conDocWin.Default.SaveChange();
        IDictionary<string, DateTime> dDates = new Dictionary<string, DateTime>();
        // Element types run from 0 to 5 and categories from 0 to 2, giving 18 table lookups, the
        // same ranges RebuildAttributeIndex walks.
        for (var i = 0; i <= 5; i++)
        {
            for (var k = 0; k <= 2; k++)
            {
                var nSelV = CHaXDBSrv.Instance.GetJoinTableInfo(k, i);
                var sDbfTabName = CHaXDBSrv.Instance.GetTableNameByTableInfo(nSelV);
                // The table name is upper-cased and given a .dbf extension under the project
                // database folder.
                var sTabPath = CHaPrjSrv.GetPrjDBPath() + "\\" + sDbfTabName.ToUpper() + ".dbf";
                var fi = new FileInfo(sTabPath);
                // Only existing files are recorded, so a table that is missing before the dialog
                // can never count as changed. The key is "path;element;category", for example
                // "X.DBF;2;1". Because element and category are part of it, Add never meets a
                // duplicate key within this loop.
                if (fi.Exists) dDates.Add(sTabPath + ";" + i + ";" + k, fi.LastWriteTimeUtc);
            }
        }

        // The timestamps are compared against the snapshot once this call returns.
        HxDll.Hx_RunDialog(hWnd, 201, 0, "");
        var m = CHaMapBaseSrv.Instance.AoApp.FocusMap;
        // Without a focus map the method stops here: nothing is synchronised or re-rendered, even
        // though the dialog has already run.
        if (m is null) return;

        // Maps each changed element type to the list of its changed categories. This is the shape
        // SynchronizeDataParallel receives.
        IDictionary<int, IList<int>> outDataWithoutTable = new Dictionary<int, IList<int>>();


        // The key is split on ';' to recover the path, element and category, so the path part must
        // not itself contain a semicolon.
        foreach (var key in dDates.Keys)
        {
            var sPath = key.Split(';')[0];
            var nElem = int.Parse(key.Split(';')[1]);
            var nCat = int.Parse(key.Split(';')[2]);
            // If a file was deleted while the dialog was open, .NET reports a fixed placeholder
            // time for the missing file, which differs from the snapshot, so the table counts as
            // changed.
            var fi = new FileInfo(sPath);
            // Any difference counts, whether the new time is earlier or later. For example, if the
            // category 0 and category 2 tables of element 2 changed, the result holds the entry 2
            // → [0, 2].
            if (DateTime.Compare(dDates[key], fi.LastWriteTimeUtc) != 0)
            {
                if (outDataWithoutTable.ContainsKey(nElem))
                {
                    outDataWithoutTable[nElem].Add(nCat);
                }
                else
                {
                    outDataWithoutTable[nElem] = new List<int> { nCat };
                }
            }
        }

        // Looks up the "Map Theme" group layer before rendering. The returned layer is not kept
        // here.
        CHaLayerSrv.GetGroupLayer(m, "Map Theme"); //确定GroupLayer
        // Geodatabase synchronisation happens only in the file-system file-geodatabase workflow.
        // The other workflows go straight to re-rendering.
        if (GetMapDisplayWorkflow() == MapDisplayWorkflowType.FileSystemFileGDB)
            await SrvGeodatabaseSync.SynchronizeDataParallel(null, outDataWithoutTable);

        // UpdateMap receives an empty list of element types.
        await SrvRenderer.UpdateMap(new List<int>());

        // The document window re-reads element information only when UpdateTableInfo reports that
        // the table information changed.
        if (CHaXDBSrv.Instance.UpdateTableInfo()) conDocWin.Default.ReReadElmInfo(true);
    }

    /// <summary>
    ///  进入运行管理器
    /// </summary>
    /// <param name="hWnd"> 程序窗口句柄 </param>
    /// <returns> 无(None) </returns>
    public async Task RunManager(nint hWnd)
    {
        // The empty catch swallows every failure from the dialog, the output switch or the layer
        // refreshes, so callers never see an exception.
        try
        {
            // Output table updates are suppressed while the run dialog may change the active
            // output. The flag is cleared in the finally block, so it is reset on every exit.
            m_oSrvOutput.m_bSkipOutputTableUpdate = true;
            await conDocWin.Default.SaveChange();
            // An empty project key means the project has never been saved. The user is told to
            // save first, and the method returns with the skip flag still cleared by finally.
            if (CHaPrjSrv.GetPrjKey() == "")
            {
                System.Windows.MessageBox.Show(Resources.STR_SAVE_BEFORE_RUN);
                return;
            }

            //保存先前的m_nActiveOutputIndex，以便与改变过返回值的m_nChangedOutputIndex相比较
            m_oSrvOutput.m_nChangedOutputIndex = m_oSrvOutput.m_nActiveOutputIndex;
            // Runs native dialog 12. m_nChangedOutputIndex was set to the active index just before
            // this call, so after the dialog a different value shows that the run produced or
            // selected another output set.
            HxDll.Hx_RunDialog(hWnd, 12, 0, "");
            // The control helper is needed only to move the output combo box to the new tag.
            var oControl = new CHaControl();
            if (m_oSrvOutput.m_nChangedOutputIndex !=
                m_oSrvOutput.m_nActiveOutputIndex) //不等于说明新的结果集改变过，得把ComboBox转换到那改变过的索引
                if (m_oSrvOutput.IsAOutputOk(m_oSrvOutput.m_nChangedOutputIndex))
                {
                    // The tag is read from a native ANSI string. IndexOf(...) + 1 < 1 is true only
                    // when the text is absent (IndexOf returns -1). So "Run A" passes, while any
                    // tag containing "System Curve" or "Hydrant Curve" is never offered for
                    // switching.
                    var sOutputTag = Marshal.PtrToStringAnsi(HxDll.Hx_OutputTag(m_oSrvOutput.m_nChangedOutputIndex));
                    //2019/03/02：确保不读取System Curve或Hydrant Curve, 而不是Node或Link,  因为Node / Link 可能也有相同字样
                    //因为m_nChangedOutputIndex只会小于等于当前的m_nActiveOutputIndex
                    if (sOutputTag.Length > 0 && sOutputTag.IndexOf("System Curve") + 1 < 1 &&
                        sOutputTag.IndexOf("Hydrant Curve") + 1 < 1)
                        if (Interaction.MsgBox(Resources.STR_DO_YOU_WANT_TO_SWITCH_TO_THE_MOST_RECENT,
                                MsgBoxStyle.YesNo, "GarsaLor") == MsgBoxResult.Yes)
                        {
                            // The join tables are cleared and the display is reset before the
                            // combo box is switched, so the new output is shown on a reset
                            // display.
                            await CHaFeatureTblSrv.ClearJoinTables();
                            await base.ResetDisplay();
                            oControl.SelectComboItem(CHaOutputControl.Instance.cmbOutputSrc, sOutputTag);
                        }
                }

            // The element information re-read is forced regardless of whether the user switched
            // output.
            conDocWin.Default.ReReadElmInfo(true);
            //只改变了Output Layer不会触发更新ElmInfo，当然也可以设置conDocWin.Default.m_nOldOutputIndex = -1，以便在ReReadElmInfo时可以强制进行更新
            if (MapView.Active != null)
                for (var i = 0; i <= 5; i++)
                    await CHaLayerSrv.RefreshLayer(Instance.SrvRenderer.GetDisplayLayer(i),
                        MapView.Active.Extent);
        }
        catch
        {
        }
        finally
        {
            //Always toggle this flag regardless
            m_oSrvOutput.m_bSkipOutputTableUpdate = false;
        }
    }

    /// <summary>
    ///  重新生成属性值的索引，以便提高Runtime选择的速度
    /// </summary>
    /// <param name="forceRebuild"></param>
    /// <returns></returns>
    public async Task<bool> RebuildAttributeIndex(bool forceRebuild = false)
    {
        // For each of the six element types, this decides whether the display layer's joins need
        // new attribute indexes and rebuilds the .atx index on the ID field of each matching
        // joined dBASE table. It runs inside QueuedTask.Run because it walks feature-class joins.
        return await QueuedTask.Run(async () =>
        {
            var returnValue = false;
            var pApp = CHaMapBaseSrv.Instance.AoApp;
            var pMap = pApp.FocusMap;
            for (var nElmType = 0; nElmType <= 5; nElmType++)
            {
                // The layer is cast with as, so a layer of another kind is passed on as null.
                var pFeatLyr = CHaModelBaseSrv.Instance.GetLayerByElmType(pMap, nElmType) as FeatureLayer;
                // Unless a rebuild is forced, CHaFeatureTblSrv.NeedRebuildIndex decides per layer,
                // so a plain output-tag switch can skip the work.
                if (forceRebuild ||
                    await CHaFeatureTblSrv.NeedRebuildIndex(pFeatLyr)) //无需每次都创建，只是切换了一下TAG时尤其没必要
                    using (var pFeatCls = pFeatLyr.GetFeatureClass())
                    {
                        // Categories 0 to 2 are the join-table categories, matching the loops in
                        // DBDBEditor.
                        for (var nCatogory = 0; nCatogory <= 2; nCatogory++) //查询和阀门和设定的类型
                        {
                            var nTableInfoId = CHaXDBSrv.Instance.GetJoinTableInfo(nCatogory, nElmType);
                            // A negative table info ID means this element type has no join table
                            // of that category, so the category is skipped.
                            if (nTableInfoId >= 0) //没有找到，查询和阀门和设定都会有-999
                            {
                                var sTableName = CHaXDBSrv.Instance.GetTableNameByTableInfo(nTableInfoId);
                                // A feature class is a Table, so the join walk starts from the
                                // layer's own class.
                                Table oTable = pFeatCls;
                                // The walk goes through nested joins: each step inspects the
                                // destination table and then continues with the origin table,
                                // until a table that is not joined is reached.
                                while (oTable.IsJoinedTable())
                                {
                                    var oJoin = oTable.GetJoin();
                                    var joinedTable = oJoin.GetDestinationTable();
                                    // Names are compared upper-cased, so the match ignores case.
                                    // When forceRebuild is set, every destination table in the
                                    // chain qualifies.
                                    if (forceRebuild ||
                                        joinedTable.GetName().ToUpper() ==
                                        sTableName.ToUpper()) //无需每次都创建，只是切换了一下TAG时尤其没必要
                                    {
                                        var sFieldName = "ID";
                                        var sDbfTabName = sTableName;
                                        // For table ABC the paths become "<db>\ABC.DBF" and
                                        // "<db>\ABC.ID.atx", the index file named after the
                                        // indexed field.
                                        var sDbfPath = CHaPrjSrv.GetPrjDBPath() + "\\" + sDbfTabName + ".DBF";
                                        var sAtxPath = CHaPrjSrv.GetPrjDBPath() + "\\" + sDbfTabName + "." +
                                                       sFieldName + ".atx";
                                        var fso = new CHaWinAPI();
                                        // Without force, an index is rebuilt only where an .atx
                                        // file already exists, so tables that never had an index
                                        // do not get one.
                                        if (forceRebuild || fso.FileExists(sAtxPath))
                                            await CHaFeatureTblSrv.BuildAttributeIndex(sDbfPath, sFieldName);
                                    }

                                    // The origin table is taken before the join and destination
                                    // table are disposed, because the next loop step needs it.
                                    oTable = oJoin.GetOriginTable();
                                    oJoin?.Dispose();
                                    joinedTable?.Dispose();
                                }
                            }
                        }
                    }
            }

            return returnValue;
        });
    }

    /// <summary>
    /// Reports the output service's OK flag, and false when no output service exists.
    /// </summary>
    public bool OutputOK()
    {
        var returnValue = false;
        if (m_oSrvOutput != null) returnValue = m_oSrvOutput.m_bOutputOK;
        return returnValue;
    }

    /// <summary>
    ///   渲染器，由ThemeManager.显示.createRenderer调用
    /// </summary>
    public CHaSrvRenderer SrvRenderer => (CHaSrvRenderer)m_oSrvRenderer;

    /// <summary>
    ///   同步地理数据
    /// </summary>
    public CHaGeoDBSyncSrv SrvGeodatabaseSync => (CHaGeoDBSyncSrv)m_oSrvGeodatabaseSync;

    public CHaNetworkBuilderInfo NetworkBuilder => m_oNetworkBuilder;

    /// <summary>
    /// Tells the hot-select service which layer and ID field to work against, then runs its action
    /// for the node network type. Returns false when there is no hot-select service.
    /// </summary>
    public bool SelectUDFFeatures(nint hWnd, int nLayerIndex, HotSelMode nSelMode, bool bEnforced, string sIDField)
    {
        var returnValue = false;
        if (m_oSrvHotSelect != null)
        {
            // Both properties must be set before HideAndExcuteAction, which runs with the values
            // set here.
            m_oSrvHotSelect.BackLayerIndex = nLayerIndex;
            m_oSrvHotSelect.BackLayerIDField = sIDField;
            returnValue = m_oSrvHotSelect.HideAndExcuteAction(hWnd, NetworkType.NetworkTypeNode, nSelMode, bEnforced);
        }

        return returnValue;
    }

    public void SelectClearMap(bool bRefresh)
    {
        // The bRefresh argument is passed straight to CHaMapSelection.ClearMap.
        CHaMapSelection.ClearMap(bRefresh);
    }

    public bool HasDomain()
    {
        return CHaFacilityDomainSrv.Instance.HasDomain();
    }

    /// <summary>
    ///  绘制所有的分压区
    /// </summary>
    public async void DomanDrawDomain()
    {
        // Draws with the renderer's configured domain colour. Without a renderer nothing is drawn.
        // Being async void, callers cannot await the drawing, and any exception escaping it is not
        // returned to them.
        if (m_oSrvRenderer == null) return;

        await DrawDomain(m_oSrvRenderer.m_nDomainColor);
    }

    /// <summary>
    /// Same as the parameterless overload, but with a colour chosen by the caller and no renderer
    /// check.
    /// </summary>
    public async void DomanDrawDomain(int nColor)
    {
        await DrawDomain(nColor);
    }

    /// <summary>
    /// Opens the DMNODE and DMLINK tables, clears event geometry and then draws the records inside
    /// QueuedTask.Run. It returns false when the focus map or either table is missing, or when an
    /// exception is logged. It returns true when both tables are empty or the drawing finishes.
    /// </summary>
    private async Task<bool> DrawDomain(int nColor)
    {
        var returnValue = false;

        IFeatureCursor pFeatureCursor = null;
        IHaTable oTableDMNode = null;
        IHaTable oTableDMLink = null;
        var oField = new HnField();
        try
        {
            var pMap = Instance.GetAoFocusMap();
            if (pMap == null) return returnValue;

            // Both tables are opened by path under the project database folder: "<db>\DMNODE" and
            // "<db>\DMLINK".
            oTableDMNode = CHaXDBSrv.Instance.OpenTable(CHaPrjSrv.Instance.DBPath + "\\DMNODE");
            if (oTableDMNode == null)
                return returnValue;

            oTableDMLink = CHaXDBSrv.Instance.OpenTable(CHaPrjSrv.Instance.DBPath + "\\DMLINK");
            if (oTableDMLink == null)
                return returnValue;
            // Event geometry is cleared before the emptiness check, so earlier domain drawings are
            // removed even when there is nothing new to draw.
            CHaMapBaseSrv.Instance.ClearEventGeometry();
            // The counts are summed: 0 node records plus 0 link records returns true without
            // entering the draw task.
            if (oTableDMNode.RecCount() + oTableDMLink.RecCount() < 1) return true;
            //绘制节点
            var bIsNode = false;
            await QueuedTask.Run(async () =>
            {
                // The layer is found from the DMNODE table name. The out table is treated as a
                // feature class so its spatial reference can be read.
                var oLayer = CHaMapBaseSrv.Instance.GetLayerByTable(pMap, oTableDMNode.Name,
                    false, 0, out var aoTable);
                using (var featCls = (FeatureClass)aoTable)
                {
                    SpatialReference sfRef = null;
                    if (featCls is not null) sfRef = featCls.GetDefinition().GetSpatialReference();
                    // The distance tolerance defaults to 10 map units when no spatial reference is
                    // available; otherwise the reference's XY tolerance is used.
                    double tol = 10;
                    if (sfRef is not null) tol = sfRef.XYTolerance;
                    var template = new EditTemplateInfo(nColor, "DMNODE", -1, -1);
                    // The search mode follows bIsNode. Only ContainsNoBoundaries, the link case,
                    // enables the endpoint matching further down.
                    var searchMode = bIsNode
                        ? SearchOption.IntersectNoInteriors
                        : SearchOption.ContainsNoBoundaries;
                    // Node records read from DMNODE with LON/LAT, and link records read from
                    // DMLINK with FROM_ and TO_ coordinates. The field list sizes the polyline
                    // collector the same way.
                    var readTableData = bIsNode ? oTableDMNode : oTableDMLink;
                    var container = bIsNode
                        ? new List<string> { "LON", "LAT" }
                        : new List<string> { "FROM_LON", "FROM_LAT", "TO_LON", "TO_LAT" };
                    var oPolylineObj = new FieldPolygonList(container);

                    //~~> Start an edit operation
                    var editOperation = new EditOperation();
                    editOperation.Name = "CHaMapSrv DrawDomain";
                    editOperation.ShowProgressor = false;
                    var drawTaskCount = 0;
                    // Records are read until GetNextRecord returns true.
                    while (readTableData.GetNextRecord() == false)
                    {
                        var sFieldLon = bIsNode ? "LON" : "FROM_LON";
                        var sFieldLat = bIsNode ? "LAT" : "FROM_LAT";
                        const string sFieldToLon = "TO_LON";
                        const string sFieldToLat = "TO_LAT";
                        var sFieldID = bIsNode ? "ID" : "FROM";
                        double dSymbolOffset = 0;
                        double dLineLocation = -1;
                        var sLon = "";
                        var sLat = "";
                        var sToLon = "";
                        var sToLat = "";
                        // Node records are identified by ID and link records by FROM. The value is
                        // read as an integer and turned back into text.
                        var sID = readTableData[sFieldID].ToInt32.ToString();
                        sLon = readTableData[sFieldLon].ToString();
                        sLat = readTableData[sFieldLat].ToString();
                        if (!bIsNode)
                        {
                            var dFromAngle = readTableData["FROM_ANGLE"].ToDouble;
                            var dToAngle = readTableData["TO_ANGLE"].ToDouble;
                            sToLon = readTableData[sFieldToLon].ToString();
                            sToLat = readTableData[sFieldToLat].ToString();
                            var bGetStreetGeom = false;
                            if (searchMode == SearchOption.ContainsNoBoundaries)
                            {
                                // The reference point comes from two enum entries and is parsed
                                // with double.Parse. It is then compared as invariant-culture
                                // text, so the match is textual: a field value of "121.50" does
                                // not match a parsed 121.5, which formats as "121.5".
                                var ptLon = double.Parse(CHaXDBSrv.Instance
                                    .GetEnumContentByKeyWord(DBConst.LDGF_SHORT, DBConst.LONGITUDE_KEYWORD));
                                var ptLat = double.Parse(CHaXDBSrv.Instance
                                    .GetEnumContentByKeyWord(DBConst.LDGF_SHORT, DBConst.LATITUDE_KEYWORD));
                                if (sLon == ptLon.ToString(CultureInfo.InvariantCulture) &&
                                    sLat == ptLat.ToString(CultureInfo.InvariantCulture)) //是让创建的那个真正的端点
                                {
                                    //判断有没FROM_LON列 
                                    dLineLocation = 0;
                                    // Matching the from end sets line location 0. Matching the to
                                    // end sets location 1 and moves the to coordinates into
                                    // sLon/sLat, so the street lookup below uses the matched end.
                                    bGetStreetGeom = true;
                                }
                                else if (sToLon == ptLon.ToString(CultureInfo.InvariantCulture) &&
                                         sToLat == ptLat.ToString(CultureInfo.InvariantCulture))
                                {
                                    bGetStreetGeom = true;
                                    dLineLocation = 1;
                                    if (template != null)
                                    {
                                        //判断有没TO_LON列
                                        sLon = sToLon;
                                        sLat = sToLat;
                                    }
                                }
                            }

                            // The symbol offset is computed for every link record, whether or not
                            // an endpoint matched.
                            dSymbolOffset = CHaModelNetworkSel.GetOffsetForLink(dFromAngle, dToAngle, sID);
                            if (bGetStreetGeom)
                            {
                                Geometry oGeom;
                                string sStreet;
                                // Looks up the street geometry at the chosen endpoint. A null
                                // geometry leaves the record undrawn.
                                CHaGlobalRef.Instance.GetStreetGeometryByLongitudeAndLatitude(double.Parse(sLon),
                                    double.Parse(sLat), out oGeom, out sStreet);
                                if (oGeom != null)
                                {
                                    double dStreetlocation = -1;
                                    // A point within tolerance of the street counts as its start
                                    // (0), anything farther as its end (1). The record is drawn
                                    // only when this equals dLineLocation. For example, a from-end
                                    // match (0) lying within tolerance gives 0 == 0.
                                    if (ArcGIS.Core.Geometry.GeometryEngine.Instance.Distance(
                                        oGeom,
                                        ArcGIS.Core.Geometry.GeometryEngine.Instance.CreatePoint(
                                            new Coordinate2D(double.Parse(sLon), double.Parse(sLat)))) <
                                        tol) //选取的点是否在查询的线上
                                        dStreetlocation = 0; // Ac_Start
                                    else
                                        dStreetlocation = 1; // Ac_End
                                    if (dStreetlocation == dLineLocation) //说明匹配在一起
                                    {
                                        if (template != null)
                                        {
                                            //DrawDMDomain中DMLINK显示比较复杂，需要对区域重新划分为9份用以单独显示xstyle
                                            DMDomainLayerHandler.DrawDMDomain(readTableData,
                                                template, oGeom as Polyline, dLineLocation, sID, dSymbolOffset,
                                                pMap);
                                            oGeom.Dispose();
                                            continue;
                                        }

                                        // Without a template, matched links are collected by ID
                                        // and drawn together after the loop.
                                        oPolylineObj.AddList(readTableData[sFieldID].ToInt32.ToString(),
                                            new List<string> { sLon, sLat }, oGeom, dSymbolOffset);
                                        oGeom.Dispose();
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Node records go straight to the drawing helper with the template.
                            if (template != null) DMDomainLayerHandler.DrawDMDomain(readTableData, template);
                        }

                        drawTaskCount++;
                    }

                    // With a template, the edit operation is executed here. Otherwise the
                    // collected polylines are drawn in one call, and the return below leaves only
                    // the lambda, so the method still reports true.
                    if (template != null)
                    {
                        await editOperation.ExecuteAsync();
                    }
                    else
                    {
                        if (oPolylineObj.GetCount() < 1) return;
                        DMDomainLayerHandler.DrawDMDomain(pMap, bIsNode, oPolylineObj);
                    }
                }
            });

            returnValue = true;
        }
        catch (Exception e)
        {
            // The full exception text is logged, and the method returns false.
            CMsgSrv.SysMsg(e.ToString(), CHaMsgInfo.MsgType.MESSAGE_TYPE_ERROR,
                CHaMsgInfo.MsgPlace.MESSAGE_HAMAPSRV);
        }
        finally
        {
            // The finally block runs on every exit, including the early returns, so both tables
            // are always reset if they were opened.
            if (pFeatureCursor != null) pFeatureCursor.Dispose();
            pFeatureCursor = null;
            oTableDMNode?.Reset();

            oTableDMNode = null;
            oTableDMLink?.Reset();

            oTableDMLink = null;
        }

        return returnValue;
    }

    /// <summary>
    /// Adds or removes the status layers and the check-valve layer according to the renderer's two
    /// flags. It then reloads model data only when the caller forces it.
    /// </summary>
    public async Task RefreshSymbol(bool isForceRefresh = false)
    {
        if (SrvRenderer.m_bShowStatusSymbol)
            await PopulateClosedStatusLayers();
        else
            await ClearStatusLayers();

        if (SrvRenderer.m_bShowCVDirection)
            await PopulateCVDirectionLayer();
        else
            await ClearCVDirectionLayer();

        if (isForceRefresh)
            await RefreshModelData(null);
    }

    /// <summary>
    /// Refreshes the six display layers with no extent. The RefreshLayer calls are not awaited, so
    /// this method can return before the refreshes finish.
    /// </summary>
    public void RefreshLayers()
    {
        for (var nELmType = 0; nELmType <= 5; nELmType++)
        {
            var aoLyr = SrvRenderer.GetDisplayLayer(nELmType);
            CHaLayerSrv.RefreshLayer(aoLyr, null);
        }
    }

    /// <summary>
    /// Builds the closed-status layers. It collects the IDs of node-status and link-status rows
    /// whose STATUS is 0, then creates pipe, pump and valve link layers filtered by those IDs and
    /// registers each under "Closed Pipes". If any of the five tables cannot be opened, it returns
    /// quietly. Every exception is swallowed, and finally resets every table that was opened.
    /// </summary>
    public async Task PopulateClosedStatusLayers()
    {
        XDBTable oNodeStatusTable = null;
        XDBTable oLinkStatusTable = null;
        XDBTable oPumpTable = null;
        XDBTable oValveTable = null;
        XDBTable oPipeTable = null;
        var sQuery = string.Empty;
        FeatureClass pipeFeatCls = null;
        FeatureClass pumpFeatCls = null;
        FeatureClass valveFeatCls = null;
        try
        {
            oNodeStatusTable =
                CHaXDBSrv.Instance.OpenTableEx((int)XTableType.TABLE_NODESTATUS);
            if (oNodeStatusTable == null) return;
            oLinkStatusTable =
                CHaXDBSrv.Instance.OpenTableEx((int)XTableType.TABLE_LINKSTATUS);
            if (oLinkStatusTable == null) return;
            oPipeTable =
                CHaXDBSrv.Instance.OpenTableEx((int)XTableType.TABLE_PIPE);
            if (oPipeTable == null) return;
            oPumpTable =
                CHaXDBSrv.Instance.OpenTableEx((int)XTableType.TABLE_PUMP);
            if (oPumpTable == null) return;
            oValveTable =
                CHaXDBSrv.Instance.OpenTableEx((int)XTableType.TABLE_VALVE);
            if (oValveTable == null) return;

            var rsNds = new HnRecSet();
            // The same STATUS = 0 text also seeds the Query entry of the field map built below.
            sQuery = "STATUS = 0";
            var lCount = oNodeStatusTable.Query(sQuery, "ID", rsNds);
            var lColIndex = oNodeStatusTable.FindField("ID");
            var ndSb = new StringBuilder();
            // Record sets are 1-based here, so rows 1 to lCount are read.
            for (var i = 1; i <= lCount; i++)
            {
                var sId = CHaStrHandle.StrTrim(rsNds.Item(i).Item(lColIndex));
                // Each ID is trimmed, quoted and has its single quotes doubled for SQL. IDs P1 and
                // O'B become "'P1','O''B',", and the trailing comma is then removed.
                ndSb.Append($"'{sId?.Replace("'", "''")}',");
            }

            // An empty builder means no matching rows, which later suppresses that layer.
            if (ndSb.Length > 0) ndSb.Remove(ndSb.Length - 1, 1);

            var rsLks = new HnRecSet();
            lCount = oLinkStatusTable.Query(sQuery, "ID", rsLks);
            lColIndex = oLinkStatusTable.FindField("ID");
            var lkSb = new StringBuilder();
            for (var i = 1; i <= lCount; i++)
            {
                var sId = CHaStrHandle.StrTrim(rsLks.Item(i).Item(lColIndex));
                lkSb.Append($"'{sId?.Replace("'", "''")}',");
            }

            if (lkSb.Length > 0) lkSb.Remove(lkSb.Length - 1, 1);

            // MapView.Active must be set; otherwise the exception thrown here is swallowed by the
            // outer catch.
            pipeFeatCls =
                await CHaModelSrv.Instance.GetFeatureClassByElmType(MapView.Active.Map, (int)ELEMTYPE.IsPipe);
            pumpFeatCls =
                await CHaModelSrv.Instance.GetFeatureClassByElmType(MapView.Active.Map, (int)ELEMTYPE.IsPump);
            valveFeatCls =
                await CHaModelSrv.Instance.GetFeatureClassByElmType(MapView.Active.Map, (int)ELEMTYPE.IsValve);
            await QueuedTask.Run(async () =>
            {
                ReadOnlyDictionary<FieldKeys, string> newLinkLayerFields;
                // While a domain is active, the flag is switched off around the lookups of the
                // actual field names in the pipe class and switched back on afterwards.
                if (CHaDomainSrv.Instance.DomainIsActive)
                {
                    CHaDomainSrv.Instance.DomainIsActive = false;
                    var pFields = pipeFeatCls.GetDefinition().GetFields();
                    newLinkLayerFields =
                        new ReadOnlyDictionary<FieldKeys, string>(new Dictionary<FieldKeys, string>
                        {
                            {
                                FieldKeys.StartNodeId,
                                CHaModelBaseSrv.Instance.GetFieldValueByChar(pFields, DBConst.FIELD_FROM)
                            },
                            {
                                FieldKeys.EndNodeId,
                                CHaModelBaseSrv.Instance.GetFieldValueByChar(pFields, DBConst.FIELD_TO)
                            },
                            {
                                FieldKeys.Status,
                                CHaModelBaseSrv.Instance.GetFieldValueByChar(pFields, DBConst.FIELD_STATUS)
                            },
                            {
                                FieldKeys.Opening,
                                CHaModelBaseSrv.Instance.GetFieldValueByChar(pFields, DBConst.FIELD_OPENING)
                            },
                            {
                                FieldKeys.Setting,
                                CHaModelBaseSrv.Instance.GetFieldValueByChar(pFields, DBConst.FIELD_SETTING)
                            },
                            {
                                FieldKeys.SUP_ID,
                                CHaModelBaseSrv.Instance.GetFieldValueByChar(pFields, DBConst.FIELD_SUP_ID)
                            },
                            {
                                FieldKeys.ID,
                                CHaModelBaseSrv.Instance.GetFieldValueByChar(pFields, DBConst.FIELD_ID)
                            },
                            {
                                FieldKeys.Query, sQuery
                            }
                        });
                    CHaDomainSrv.Instance.DomainIsActive = true;
                }
                else
                {
                    // Without an active domain, the constant field names are used. The display
                    // fields are then fetched for every element index from 0 through ELEMENTLENGTH
                    // inclusive, and their outputs are discarded.
                    newLinkLayerFields =
                        new ReadOnlyDictionary<FieldKeys, string>(new Dictionary<FieldKeys, string>
                        {
                            {
                                FieldKeys.StartNodeId, DBConst.FIELD_FROM
                            },
                            {
                                FieldKeys.EndNodeId, DBConst.FIELD_TO
                            },
                            {
                                FieldKeys.Status, DBConst.FIELD_STATUS
                            },
                            {
                                FieldKeys.Opening, DBConst.FIELD_OPENING
                            },
                            {
                                FieldKeys.Setting, DBConst.FIELD_SETTING
                            },
                            {
                                FieldKeys.SUP_ID, DBConst.FIELD_SUP_ID
                            },
                            {
                                FieldKeys.ID, DBConst.FIELD_ID
                            },
                            {
                                FieldKeys.Query, sQuery
                            }
                        });
                    for (var index = 0; index <= CHaAllocator.ELEMENTLENGTH; index++)
                        CHaModelBaseSrv.Instance.GetDisplayFields(index, out _, out _);
                }


                // One LinkLayerInfo is built and then changed for pipes, pumps and valves in turn,
                // so each layer sees whatever the previous step left in it.
                var newLinkLayerInfo = new LinkLayerInfo(ELEMTYPE.IsNone,
                    TableInfo.TABLE_MODELSTATUSPIPE, pipeFeatCls,
                    ELEMTYPE.IsNode, newLinkLayerFields);

                // These values are field names taken from the map, not numbers.
                var nStatus = newLinkLayerFields[FieldKeys.Status];
                var nOpening = newLinkLayerFields[FieldKeys.Opening];
                var nSetting = newLinkLayerFields[FieldKeys.Setting];
                var nSupId = newLinkLayerFields[FieldKeys.SUP_ID];
                var nId = newLinkLayerFields[FieldKeys.ID];

                if (ndSb.Length > 0)
                {
                    newLinkLayerInfo.PipeCls = pipeFeatCls;
                    newLinkLayerInfo.ElmType = ELEMTYPE.IsPipe;
                    newLinkLayerInfo.TableType = TableInfo.TABLE_MODELSTATUSPIPE;
                    var finalQuery = nId + " in (" + ndSb + ")" + " Or " + nStatus + " = 0";
                    newLinkLayerInfo.Fields[FieldKeys.Query] = finalQuery;
                    var aoLayer =
                        CHaLayerSrv.CreateLinkLayer(MapView.Active.Map, newLinkLayerInfo);
                    // Each created layer is registered under the name "Closed Pipes" with the same
                    // arguments 1, -1 and "".
                    CHaLayerSrv.GetUDFLayer("Closed Pipes", aoLayer, 1, -1, "");
                }

                if (lkSb.Length > 0)
                {
                    newLinkLayerInfo.PipeCls = pumpFeatCls;
                    newLinkLayerInfo.ElmType = ELEMTYPE.IsPump;
                    newLinkLayerInfo.TableType = TableInfo.TABLE_MODELSTATUSPMP;
                    var finalQuery = nId + " in (" + lkSb + ")" + " Or " + nOpening + " = 0";
                    newLinkLayerInfo.Fields[FieldKeys.Query] = finalQuery;
                    var aoLayer =
                        CHaLayerSrv.CreateLinkLayer(MapView.Active.Map, newLinkLayerInfo);
                    CHaLayerSrv.GetUDFLayer("Closed Pipes", aoLayer, 1, -1, "");
                }


                // The valve layer is always created, with the query left over from the earlier
                // steps: the pump filter when link IDs exist, otherwise the pipe filter, otherwise
                // the plain "STATUS = 0".
                newLinkLayerInfo.PipeCls = valveFeatCls;
                newLinkLayerInfo.ElmType = ELEMTYPE.IsValve;
                newLinkLayerInfo.TableType = TableInfo.TABLE_MODELSTATUSVLV;
                var aoLayer2 =
                    CHaLayerSrv.CreateLinkLayer(MapView.Active.Map, newLinkLayerInfo);

                CHaLayerSrv.GetUDFLayer("Closed Pipes", aoLayer2, 1, -1, "");
            });
        }
        catch (Exception)
        {
            // ignored
        }

        finally
        {
            // Every table is reset in finally, whether the method returned early, failed or
            // completed.
            oNodeStatusTable?.Reset();
            oNodeStatusTable = null;

            oLinkStatusTable?.Reset();
            oLinkStatusTable = null;
            oPumpTable?.Reset();
            oPumpTable = null;
            oValveTable?.Reset();
            oValveTable = null;
            oPipeTable?.Reset();
            oPipeTable = null;
        }
    }

    /// <summary>
    /// Removes the "Initially Closed Layers" group layer when it is found. The removal runs inside
    /// QueuedTask.Run.
    /// </summary>
    public async Task ClearStatusLayers()
    {
        var closedGroupLayer = await CHaModelSrv.Instance.GetMapLayerByLayerName(MapView.Active.Map,
            "Initially Closed Layers", true, GeometryType.Unknown);
        await QueuedTask.Run(() =>
        {
            if (closedGroupLayer is not null)
                MapView.Active.Map.RemoveLayer(closedGroupLayer);
        });
    }

    /// <summary>
    /// Builds the "Check Valve Direction" layer. It selects pipes whose hydraulic record has
    /// CHK_VALVE set, creates a filtered link layer over the pipe class, and replaces each feature
    /// in that layer with a short segment built from the first two vertices of its pipe. Errors are
    /// logged by message, and finally resets the table and disposes the pipe class.
    /// </summary>
    public async Task PopulateCVDirectionLayer()
    {
        XDBTable oPipeHydTable = null;
        FeatureClass pipeFeatCls = null;
        var sQuery = string.Empty;
        try
        {
            oPipeHydTable =
                CHaXDBSrv.Instance.OpenTableEx((int)XTableType.TABLE_PIPEHYD);
            if (oPipeHydTable == null) return;
            var rsLks = new HnRecSet();
            // .TRUE. is the dBASE logical literal, so the query matches rows whose check-valve
            // flag is true.
            sQuery = "CHK_VALVE = .TRUE.";
            var lCount = oPipeHydTable.Query(sQuery, "ID", rsLks);
            var lColIndex = oPipeHydTable.FindField("ID");
            var cvSb = new StringBuilder();
            for (var i = 1; i <= lCount; i++)
            {
                var sId = CHaStrHandle.StrTrim(rsLks.Item(i).Item(lColIndex));
                // IDs are quoted and escaped the same way as in PopulateClosedStatusLayers, and
                // the trailing comma is removed below.
                cvSb.Append($"'{sId?.Replace("'", "''")}',");
            }

            if (cvSb.Length > 0) cvSb.Remove(cvSb.Length - 1, 1);

            pipeFeatCls =
                await CHaModelSrv.Instance.GetFeatureClassByElmType(MapView.Active.Map,
                    (int)ELEMTYPE.IsPipe);
            // Without a pipe class, nothing is created; finally still resets the table.
            if (pipeFeatCls == null) return;
            var operation = new EditOperation { ShowProgressor = false };
            await QueuedTask.Run(async () =>
            {
                var pFields = pipeFeatCls.GetDefinition().GetFields();
                ReadOnlyDictionary<FieldKeys, string> newLinkLayerFields;
                // The domain flag is handled exactly as in PopulateClosedStatusLayers: it is
                // switched off around the real field-name lookups and restored afterwards.
                if (CHaDomainSrv.Instance.DomainIsActive)
                {
                    CHaDomainSrv.Instance.DomainIsActive = false;
                    newLinkLayerFields =
                        new ReadOnlyDictionary<FieldKeys, string>(new Dictionary<FieldKeys, string>
                        {
                            {
                                FieldKeys.StartNodeId,
                                CHaModelBaseSrv.Instance.GetFieldValueByChar(pFields, DBConst.FIELD_FROM)
                            },
                            {
                                FieldKeys.EndNodeId,
                                CHaModelBaseSrv.Instance.GetFieldValueByChar(pFields, DBConst.FIELD_TO)
                            },
                            {
                                FieldKeys.Status,
                                CHaModelBaseSrv.Instance.GetFieldValueByChar(pFields, DBConst.FIELD_STATUS)
                            },
                            {
                                FieldKeys.Opening,
                                CHaModelBaseSrv.Instance.GetFieldValueByChar(pFields, DBConst.FIELD_OPENING)
                            },
                            {
                                FieldKeys.Setting,
                                CHaModelBaseSrv.Instance.GetFieldValueByChar(pFields, DBConst.FIELD_SETTING)
                            },
                            {
                                FieldKeys.SUP_ID,
                                CHaModelBaseSrv.Instance.GetFieldValueByChar(pFields, DBConst.FIELD_SUP_ID)
                            },
                            {
                                FieldKeys.ID,
                                CHaModelBaseSrv.Instance.GetFieldValueByChar(pFields, DBConst.FIELD_ID)
                            },
                            {
                                FieldKeys.Query, sQuery
                            }
                        });
                    CHaDomainSrv.Instance.DomainIsActive = true;
                }
                else
                {
                    newLinkLayerFields =
                        new ReadOnlyDictionary<FieldKeys, string>(new Dictionary<FieldKeys, string>
                        {
                            {
                                FieldKeys.StartNodeId, DBConst.FIELD_FROM
                            },
                            {
                                FieldKeys.EndNodeId, DBConst.FIELD_TO
                            },
                            {
                                FieldKeys.Status, DBConst.FIELD_STATUS
                            },
                            {
                                FieldKeys.Opening, DBConst.FIELD_OPENING
                            },
                            {
                                FieldKeys.Setting, DBConst.FIELD_SETTING
                            },
                            {
                                FieldKeys.SUP_ID, DBConst.FIELD_SUP_ID
                            },
                            {
                                FieldKeys.ID, DBConst.FIELD_ID
                            },
                            {
                                FieldKeys.Query, sQuery
                            }
                        });
                    for (var index = 0; index <= CHaAllocator.ELEMENTLENGTH; index++)
                        CHaModelBaseSrv.Instance.GetDisplayFields(index, out _, out _);
                }

                var newLinkLayerInfo = new LinkLayerInfo(ELEMTYPE.IsPipe,
                    TableInfo.TABLE_MODELSTATUSPIPE, pipeFeatCls,
                    ELEMTYPE.IsNone, newLinkLayerFields);

                var finalQuery = newLinkLayerFields[FieldKeys.ID] + " in " + "(" + cvSb + ")" +
                                 $" And {newLinkLayerFields[FieldKeys.Status]} = 1" +
                                 $" And ({newLinkLayerFields[FieldKeys.StartNodeId]} <> ALL({newLinkLayerFields[FieldKeys.Status]} = 1) And  {newLinkLayerFields[FieldKeys.StartNodeId]} <> " +
                                 $"{newLinkLayerFields[FieldKeys.EndNodeId]}) And (" +
                                 newLinkLayerFields[FieldKeys.EndNodeId] + " <> ALL(" +
                                 newLinkLayerFields[FieldKeys.Status] + " = 1 And " +
                                 newLinkLayerFields[FieldKeys.StartNodeId] + " <> " +
                                 newLinkLayerFields[FieldKeys.EndNodeId] + "))";


                newLinkLayerInfo.Fields[FieldKeys.Query] = finalQuery;
                // When no pipe has a check valve and the layer already exists, the existing layer
                // is kept. Otherwise creation goes ahead with an empty "in ()" list.
                if (cvSb.Length < 1)
                {
                    //当前图层已经没有符合条件的了，判断图层是否存在没有就会创建新的的，如果有就直接返回
                    var layer = await CHaModelSrv.Instance.GetMapLayerByLayerName(MapView.Active.Map,
                        "Check Valve Direction", true, GeometryType.Unknown);
                    if (layer != null)
                    {
                        return;
                    }
                }

                var aoLayer =
                    CHaLayerSrv.CreateLinkLayer(MapView.Active.Map, newLinkLayerInfo, false);

                // The created layer is registered as "Check Valve Direction" with style argument
                // 9. A null result ends the task without drawing.
                var result = CHaLayerSrv.GetUDFLayer("Check Valve Direction", aoLayer, 9, -1, "");
                if (result is null) return;
                try
                {
                    using var pFeatCls = result.GetFeatureClass();
                    // Search with a null filter and no recycling returns every row as its own
                    // object, which each iteration disposes.
                    using var pFeatCursor = pFeatCls.Search(null, false);
                    while (pFeatCursor.MoveNext())
                    {
                        using var activeFeature = (Feature)pFeatCursor.Current;
                        // The original feature is removed first. A shape that is not a polyline is
                        // therefore dropped without a replacement.
                        result.RemoveFeature(activeFeature);

                        if (activeFeature.GetShape() is not Polyline polyLine)
                            continue;

                        // The segment uses only the first two vertices in the pipe class's spatial
                        // reference, so each polyline needs at least two points.
                        var line = new LineSegment(polyLine.Points[0], polyLine.Points[1],
                            pipeFeatCls.GetDefinition().GetSpatialReference());
                        // RotateAt is applied about the first vertex with fixed arguments, and the
                        // resulting geometry becomes the shape of a new row.
                        var actionLine = GeometryEngine.Instance.RotateAt(line, polyLine.Points[0], 0.0, 0.25, 5.0, false);
                        var buffer = pFeatCls.CreateRowBuffer();
                        buffer[pFeatCls.GetDefinition().GetShapeField()] = actionLine;
                        // The new row is stored in the layer's feature class and added to the
                        // layer in place of the removed feature.
                        var aoFeature = pFeatCls.CreateRow(buffer);
                        aoFeature.Store();

                        result.AddFeature(aoFeature);
                    }
                }
                catch (Exception ex)
                {
                    CMsgSrv.SysMsg(ex.Message, CHaMsgInfo.MsgType.MESSAGE_TYPE_ERROR,
                        CHaMsgInfo.MsgPlace.MESSAGE_HAMAPSRV);
                }

                // The edit operation is executed after the loop has finished.
                await operation.ExecuteAsync();
            });
        }
        catch (Exception ex)
        {
            CMsgSrv.SysMsg(ex.Message, CHaMsgInfo.MsgType.MESSAGE_TYPE_ERROR,
                CHaMsgInfo.MsgPlace.MESSAGE_HAMAPSRV);
        }
        finally
        {
            oPipeHydTable?.Reset();
            oPipeHydTable = null;
            pipeFeatCls?.Dispose();
            pipeFeatCls = null;
        }
    }

    /// <summary>
    /// Removes the "Check Valve Direction" layer only when it is found as a polyline layer, inside
    /// QueuedTask.Run.
    /// </summary>
    public async Task ClearCVDirectionLayer()
    {
        var cvLayer = await CHaModelSrv.Instance.GetMapLayerByLayerName(MapView.Active.Map, "Check Valve Direction",
            false, GeometryType.Polyline);

        if (cvLayer is not null)
            await QueuedTask.Run(() => { MapView.Active.Map.RemoveLayer(cvLayer); });
    }

    /// <summary>
    /// Derives a display angle for each pump and valve from the pipe it sits on, using a chain of
    /// geoprocessing calls in the project map folder. The chain merges and joins the data, splits
    /// the pipes, keeps each first segment, computes its direction, and writes that angle into
    /// LDMTYPE of Pump and Valve. Every step depends on datasets made by earlier steps, so the
    /// order cannot change. An exception stops the chain, is logged with a prefix, and skips the
    /// remaining steps.
    /// </summary>
    public async Task PopulatePumpValveAngle()
    {
        try
        {
            //文件路径
            var sProjectPath = CHaPrjSrv.GetPrjDBPath();
            var sProjMapPath = CHaPrjSrv.GetPrjMapPath();

            //merge pumpvalve
            var pumpValvePath = sProjMapPath + "\\Pump" + ";" + sProjMapPath + "\\Valve";
            // The inputs are a semicolon-separated list of the Pump and Valve datasets, merged
            // into PumpValve.
            var outputDataPath1 = sProjMapPath + "\\PumpValve";
            var metadataPower1 = "";
            var mergeField1 = "AUTOMATIC";
            await CHaProGeoDBSrv.HnMerge(pumpValvePath, outputDataPath1, metadataPower1, mergeField1);

            //join field pumpvalve from
            //保证pipe图层和link表相一致
            var sInputTable5 = outputDataPath1;
            // Joins the ID field of LINK.dbf onto PumpValve, keyed on PumpValve MOID against LINK
            // FROM.
            var sInputField5 = "MOID";
            var sJoinTable3 = sProjectPath + "\\LINK.dbf";
            var sField5 = "FROM";
            var sJoinFields2 = "ID";
            var sGroupBy2 = "NOT_USE_FM";
            metadataPower1 = "";
            await CHaProGeoDBSrv.HnJoinField2(sInputTable5, sInputField5, sJoinTable3,
                sField5, sJoinFields2, sGroupBy2, metadataPower1);

            //join field pipe PumpValveID
            var sJoinTable2 = sInputTable5;
            var sInputTable4 = sProjMapPath + "\\Pipe";
            var sInputField4 = "MOID";
            var sField4 = "ID";
            var sJoinFields = "";
            var sGroupBy = "USE_FM";
            // The field mapping makes the new text field PumpValveID on Pipe from the MOID of
            // PumpValve, with the First merge rule. The join is keyed on Pipe MOID against
            // PumpValve ID.
            metadataPower1 = "PumpValveID \"PumpValveID\" true true false 32 Text 0 0,First,#," +
                             sJoinTable2 + ",MOID,0,31";
            await CHaProGeoDBSrv.HnJoinField2(sInputTable4, sInputField4, sJoinTable2, sField4, sJoinFields,
                sGroupBy, metadataPower1);
            // PumpValve is no longer needed once Pipe carries PumpValveID.
            await CHaProGeoDBSrv.HnDeleteDataset(sJoinTable2);
            //将包含pumpValve的pipe提取出来，当时多泵的话就出现很多默认值的重叠
            var outputDataPath = sProjMapPath + "\\Pipe_PumpValve";
            var ssubfield = "PumpValveID";
            // Keeps only pipes with a non-null, non-empty PumpValveID, then drops that field from
            // Pipe itself.
            var sqlexpressions = ssubfield + " IS NOT NULL AND " + ssubfield + " <> ''";
            var customoutput = "";
            await CHaProGeoDBSrv.HnExportFeatures(sInputTable4, outputDataPath, sqlexpressions,
                customoutput);
            //删除掉多余的的pumpvalveid
            await CHaProGeoDBSrv.HnDropField(sInputTable4, ssubfield, "DELETE_FIELDS");
            //将多泵pipe添加节点成多段，文件会有好几倍的大小（组合图层需要这样操作）
            var pSpatialClause1 = outputDataPath;
            var pOutputFeatureClass = sProjMapPath + "\\Pipe_PumpValve_Segment";
            // The split output replaces Pipe_PumpValve, which is deleted right after.
            await CHaProGeoDBSrv.HnSplitLine(pSpatialClause1, pOutputFeatureClass);
            await CHaProGeoDBSrv.HnDeleteDataset(pSpatialClause1);
            //确保在相对中间的位置，保证角度的准确性
            var firstSegment = sProjMapPath + "\\Pipe_PumpValve_Segment_First";

            var pSubfield = "ORIG_SEQ";
            // ORIG_SEQ = 1 keeps only the first segment of each split pipe, so each pump or valve
            // gets a single direction.
            var pQuery = pSubfield + " = 1";
            customoutput = "";
            await CHaProGeoDBSrv.HnExportFeatures(pOutputFeatureClass, firstSegment, pQuery,
                customoutput);
            await CHaProGeoDBSrv.HnDeleteDataset(pOutputFeatureClass);
            //将segment的x和y的计算不为“”空
            var inputFeature = firstSegment;
            // Each pair is a target field and a geometry property, filling X1/Y1 and X2/Y2 with
            // the segment's start and end coordinates.
            string xyField = "X1 LINE_START_X;Y1 LINE_START_Y;X2 LINE_END_X;Y2 LINE_END_Y";
            await CHaProGeoDBSrv.HnCalculateGeometryAttributes(inputFeature, xyField);
            //删除Angle的值并设置默认的LONG类型，以避免默认值得重叠问题，最终要保证只有一条数据
            string field = "ANGLE";
            // ANGLE is dropped and added again as LONG, so the value written is a whole number of
            // degrees.
            await CHaProGeoDBSrv.HnDropField(inputFeature, field, "DELETE_FIELDS");
            await CHaProGeoDBSrv.HnAddField(inputFeature, field, "LONG", 4);

            var expression1 = "SetAngle(!X1!, !Y1!, !X2!, !Y2!)";
            var expressionType = "PYTHON3";
            // The angle is atan2 of the segment direction, floored to whole degrees, with
            // negatives moved into 0–359. For example, (0,0)→(-1,-1) gives -135, which becomes
            // 225, and (0,0)→(1,1) gives 45.
            var codeblock = @"def SetAngle(X1, Y1, X2, Y2):
                                          import math
                                          radians = math.atan2(Y2 - Y1, X2 - X1)
                                          degrees = math.floor(math.degrees(radians))
                                          if degrees < 0:
                                            degrees += 360
                                          return degrees";
            await CHaProGeoDBSrv.HnCalculateField2(inputFeature, field, expression1,
                expressionType, codeblock);
            //pump中加入angle
            var inputTable = sProjMapPath + "\\Pump";
            var inputfield = "MOID";
            var joinTable = inputFeature;
            var field1 = "PumpValveID";
            var joinFields1 = "ANGLE";
            var groupby = "NOT_USE_FM";
            customoutput = "";
            // Joins ANGLE from the first-segment data onto Pump, keyed on Pump MOID against
            // PumpValveID.
            await CHaProGeoDBSrv.HnJoinField2(inputTable, inputfield, joinTable, field1, joinFields1,
                groupby, customoutput);

            field = "LDMTYPE";
            expression1 = "!ANGLE!";
            expressionType = "PYTHON3";
            codeblock = "";
            // Copies the angle into LDMTYPE, then drops the joined ANGLE field again.
            await CHaProGeoDBSrv.HnCalculateField2(inputTable, field, expression1,
                expressionType, codeblock);
            await CHaProGeoDBSrv.HnDropField(inputTable, joinFields1, "DELETE_FIELDS");
            //valve中加入angle
            inputTable = sProjMapPath + "\\Valve";
            inputfield = "MOID";
            var joinFields = "ANGLE";
            joinTable = inputFeature;
            field1 = "PumpValveID";
            var groupby1 = "NOT_USE_FM";
            customoutput = "";
            // Valve gets the same join, copy and drop as Pump.
            await CHaProGeoDBSrv.HnJoinField2(inputTable, inputfield, joinTable, field1, joinFields,
                groupby1, customoutput);
            field = "LDMTYPE";
            expression1 = "!ANGLE!";
            expressionType = "PYTHON3";
            codeblock = "";
            await CHaProGeoDBSrv.HnCalculateField2(inputTable, field, expression1,
                expressionType, codeblock);
            await CHaProGeoDBSrv.HnDropField(inputTable, joinFields, "DELETE_FIELDS");
            //资源释放
            await CHaProGeoDBSrv.HnDeleteDataset(joinTable);
        }

        catch (Exception ex)
        {
            // The message carries only the exception text after a fixed prefix. Datasets made by
            // steps that finished before the failure are left as they are.
            CMsgSrv.SysMsg("Error populating pump and valve angles: " + ex.Message,
                CHaMsgInfo.MsgType.MESSAGE_TYPE_ERROR, CHaMsgInfo.MsgPlace.MESSAGE_HAMAPSRV);
        }
    }
}
