/*
 * Runs a two-tab dialog that exports the open project's network and asset layers to files and then
 * starts an external uploader process: one tab for the layer set with the model and mapping files,
 * and one for pipe criticality data. On load the form shows the chosen scenario and enables each
 * tab from the signed-in user's product access. It fills the grid lookups from point and polyline
 * feature layers in the active ArcGIS map, seeds both grids with default rows, and then overlays
 * settings saved under the project's .OUT folder. Grid rows are UploadLayer objects whose Layer
 * value has the form file@name, and editors and exporters split on '@' to get the layer file.
 * Publishing checks the login, writes the files, zips the chosen extras and passes a quoted
 * positional argument list to the uploader. Grid rows are saved to uploadList.json on publish and
 * on close, and read back on the next load.
 */
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Interfaces;
using Obvebex.HaSrvReg;
using Obvebex.HaTools;
using ZentaRio.Common;
using ZentaRio.HaLiveDataSrv;
using ZentaRio.HaLiveDataSrv.Models;
using ZentaRio.HaLiveDataSrv.Models.CPA;
using ZentaRio.HaLiveDataSrv.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ZentaRio.HaMapSrv.Forms.Info360
{
    public partial class frmExportToInfo360 : Form
    {
        public frmExportToInfo360()
        {
            InitializeComponent();
        }

        #region "Form Event"
        /// <summary>
        /// Order matters here. InitControls sets panel enablement first. InitLookupItems must fill
        /// IDFieldEdit.DataSource before any ID field editor opens, because grdvLayers_ShownEditor
        /// casts that source to List&lt;IDField&gt;. InitDataSource puts the default rows in both
        /// grids, and InitUploadSettings then replaces the layers grid rows with saved ones when
        /// uploadList.json exists. As an async void handler, any exception it throws goes to the UI
        /// thread's handler rather than to a caller.
        /// </summary>
        private async void frmExportToInfo360_Load(object sender, EventArgs e)
        {
            lblSelectedModelScenario.Text = CHaOutputControl.Instance.cmbScenario.Value;
            InitControls();
            await InitLookupItems();
            InitDataSource();
            await InitUploadSettings();
        }

        private void frmExportToInfo360_KeyUp(object sender, KeyEventArgs e)
        {
            // The designer sets KeyPreview, so F1 reaches the form even while a grid cell or text
            // box has focus.
            if (e.KeyCode == Keys.F1)
            {
                HxDll.Hx_RunHelp(this.Handle, 15, 500);
            }
        }

        /// <summary>
        /// Runs after a cell editor opens and narrows its lookup list to suit the row. The designer
        /// wires both grids to this handler, and the branch taken depends on the focused column's
        /// FieldName.
        /// </summary>
        private async void grdvLayers_ShownEditor(object sender, EventArgs e)
        {
            ColumnView view = (ColumnView)sender;
            if (view.FocusedColumn.FieldName == "Layer")
            {
                LookUpEdit editor = (LookUpEdit)view.ActiveEditor;
                // The map is queried again each time the editor opens, so layers added since load
                // appear. Only point layers typed Asset are offered, which keeps the six network
                // layer names out of the list.
                var layers = await GetTOCLayers(esriGeometryType.esriGeometryPoint);
                editor.Properties.DataSource = layers.Where(l => l.Type == UploadLayerType.Asset);
                editor.Properties.DisplayMember = nameof(TOCLayerItem.Name);
                editor.Properties.ValueMember = nameof(TOCLayerItem.FullPath);
            }
            else if (view.FocusedColumn.FieldName == "IDField")
            {
                // Takes the file part of the row's Layer value. For example,
                // 'X\Map\Map.gdb\Pipe@Pipe' gives 'X\Map\Map.gdb\Pipe', and a value without '@' is
                // used whole. ToString requires the row's Layer to be non-null.
                string sFile = grdvLayers.GetRowCellValue(grdvLayers.FocusedRowHandle, "Layer").ToString().IndexOf('@') >= 0 ? grdvLayers.GetRowCellValue(grdvLayers.FocusedRowHandle, "Layer").ToString().Split('@')[0] : grdvLayers.GetRowCellValue(grdvLayers.FocusedRowHandle, "Layer").ToString();
                LookUpEdit editor = (LookUpEdit)view.ActiveEditor;
                // Filters the field list loaded at startup down to entries for this file. GroupBy
                // on Name keeps the first IDField of each name, so repeated entries for the same
                // field show as one choice.
                List<IDField> fields = ((List<IDField>)IDFieldEdit.DataSource).Where(f => f.LayerFile == sFile).GroupBy(f => f.Name).Select(g => g.FirstOrDefault()).ToList();
                editor.Properties.DataSource = fields;
                editor.Properties.DisplayMember = "Name";
                editor.Properties.ValueMember = "Name";
            }
        }

        /// <summary>
        /// Model rows are the fixed network layers from InitDataSource. Every cell of those rows
        /// except Advanced... is locked, check box included, and a null focused column also
        /// cancels. The Advanced... column is matched by caption, so changing that caption in the
        /// designer would lock the cell too.
        /// </summary>
        private void grdvLayers_ShowingEditor(object sender, CancelEventArgs e)
        {
            GridView view = sender as GridView;
            var uploadLayer = view.GetFocusedRow() as UploadLayer;
            if (uploadLayer.Type == UploadLayerType.Model)
            {
                if (view.FocusedColumn == null || !view.FocusedColumn.Caption.Equals("Advanced..."))
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// In the pipe criticality grid only the Asset ID Field column opens an editor. The column
        /// is matched by control Name rather than by caption.
        /// </summary>
        private void grdvPipeCriticalitty_ShowingEditor(object sender, CancelEventArgs e)
        {
            GridView view = sender as GridView;
            if(!view.FocusedColumn.Name.Equals(this.colAssetAIDField.Name))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// PostEditor commits the picked layer to the row first, so Layer is set before IDField is
        /// replaced. The string fields of the layer's file are then loaded and the first one is
        /// preselected. If the layer has no string fields, the previous IDField stays.
        /// </summary>
        private async void LayerEdit_EditValueChanged(object sender, EventArgs e)
        {
            grdvLayers.PostEditor();
            LookUpEdit layerEdit = (LookUpEdit)sender;
            string sFile = layerEdit.EditValue.ToString().IndexOf('@') >= 0 ? layerEdit.EditValue.ToString().Split('@')[0] : layerEdit.EditValue.ToString();
            List<IDField> fields = await GetLayerFields(sFile);
            if (fields.Count > 0)
            {
                grdvLayers.SetFocusedRowCellValue("IDField", fields[0].Name);
            }
        }

        private void IDFieldEdit_EditValueChanged(object sender, EventArgs e)
        {
            // Shown on every change of an ID field. The form does not check uniqueness itself.
            CMsgSrv.SysMsg("Please make sure the asset layer's selected ID field has unique values. Click OK to proceed.", CHaMsgInfo.MsgType.Information);
        }
        #endregion

        #region "Private Methods"
        #region "Common Methods"
        /// <summary>
        /// Lists the feature layers in the active map that match the given geometry type. Each
        /// entry gets a FullPath of "file@name" and is typed Model when its name is one of the six
        /// network layer names, otherwise Asset. Returns an empty list when there is no active map, no
        /// layers or no project database path.
        /// </summary>
        private async Task<List<TOCLayerItem>> GetTOCLayers(ArcGIS.Core.CIM.esriGeometryType nShapeType)
        {
            if (MapView.Active == null || MapView.Active.Map == null) { return new List<TOCLayerItem>(); }
            Map pMap = MapView.Active.Map;
            int nLayerCount = pMap.Layers.Count;
            if (nLayerCount < 1) { return new List<TOCLayerItem>(); }
            string sDBPath = CHaPrjSrv.Instance.DBPath;
            if (sDBPath.Length < 1) { return new List<TOCLayerItem>(); }
            CHaWinAPI hWin = new CHaWinAPI();
            sDBPath = sDBPath + "\\Map\\Map.gdb";
            sDBPath = sDBPath.ToUpper();
            List<TOCLayerItem> layers = new List<TOCLayerItem>();
            // These six names decide the row type. A layer is Model only when its display name
            // matches one of them exactly, because List.Contains is case-sensitive.
            var modelLayers = new List<string> { "Junction", "Tank", "Valve", "Pump", "Reservoir", "Pipe" };
            for (int i = 0; i < nLayerCount; i++)
            {
                Layer nRetLayer = pMap.Layers[i];
                if (nRetLayer == null) { continue; }
                // Group layers are flattened by SetGroupLayer, which does not set Type, so the
                // same name rule is applied here to each returned item.
                if (nRetLayer is GroupLayer)
                {
                    var tmplayers = await SetGroupLayer(nRetLayer as GroupLayer, nShapeType);
                    foreach (var tmpLayer in tmplayers)
                    {
                        tmpLayer.Type = modelLayers.Contains(tmpLayer.Name) ? UploadLayerType.Model : UploadLayerType.Asset;
                    }
                    layers.AddRange(tmplayers);
                }
                else
                {
                    FeatureLayer pFeatLayer = nRetLayer as FeatureLayer;
                    // Skips anything that is not a feature layer, layers of another geometry type
                    // and unnamed layers. The Null and Any tests apply to the requested type, so
                    // asking for either returns no plain layers.
                    if (pFeatLayer == null || pFeatLayer.ShapeType != nShapeType || nShapeType == ArcGIS.Core.CIM.esriGeometryType.esriGeometryNull || nShapeType == ArcGIS.Core.CIM.esriGeometryType.esriGeometryAny || pFeatLayer.Name.Length < 1) { continue; }

                    TOCLayerItem layer = new TOCLayerItem();
                    layer.Name = pFeatLayer.Name;
                    // The file name comes from CHaModelBaseSrv, and FullPath joins it to the layer
                    // name. For example, file 'X\Pipe' and name 'Pipe' give 'X\Pipe@Pipe'.
                    // LayerEdit stores FullPath as its value, and that becomes the Layer string
                    // the rest of the form splits on '@'.
                    string sFile = await CHaModelBaseSrv.Instance.GetFeatureLayerFileName(pFeatLayer, true);
                    layer.FullPath = sFile + "@" + layer.Name;
                    layer.ShapeType = nShapeType;
                    layer.Type = modelLayers.Contains(pFeatLayer.Name) ? UploadLayerType.Model : UploadLayerType.Asset;
                    layers.Add(layer);
                }
            }
            return layers;
        }

        private async Task<List<TOCLayerItem>> SetGroupLayer(CompositeLayer pCompositLayer, esriGeometryType nShapeType)
        {
            if (MapView.Active == null || MapView.Active.Map == null)
            {
                return new List<TOCLayerItem>();
            }

            Map pMap = MapView.Active.Map;
            CHaPrjSrv hPSrv = CHaPrjSrv.Instance;
            string sDBPath = hPSrv.DBPath;
            if (sDBPath.Length < 1)
            {
                return new List<TOCLayerItem>();
            }

            CHaWinAPI hWin = new CHaWinAPI();
            sDBPath = sDBPath + "\\Map\\Map.gdb";
            sDBPath = sDBPath.ToUpper();
            List<TOCLayerItem> layers = new List<TOCLayerItem>();
            for (int i = 0; i < pCompositLayer.Layers.Count; i++)
            {
                Layer nRetLayer = pCompositLayer.Layers[i];
                if (nRetLayer == null) { continue; }
                if (nRetLayer is GroupLayer grpLayer)
                {
                    layers.AddRange(await SetGroupLayer(nRetLayer as GroupLayer, nShapeType));
                }
                else
                {
                    FeatureLayer pFeatLayer = nRetLayer as FeatureLayer;
                    if (pFeatLayer == null || pFeatLayer.ShapeType != nShapeType || nShapeType == ArcGIS.Core.CIM.esriGeometryType.esriGeometryNull || nShapeType == ArcGIS.Core.CIM.esriGeometryType.esriGeometryAny || pFeatLayer.Name.Length < 1) { continue; }

                    TOCLayerItem layer = new TOCLayerItem();
                    layer.Name = pFeatLayer.Name;
                    layer.FullPath = await CHaModelBaseSrv.Instance.GetFeatureLayerFileName(pFeatLayer, true);
                    layer.ShapeType = nShapeType;
                    layers.Add(layer);
                }
            }
            return layers;

        }

        /// <summary>
        /// Builds the shared lookup lists: point layers first, then polyline layers, and for each
        /// of them the string fields of its layer file. Both grids' layer editors share one list
        /// object, and both ID field editors share another. Later, the ID field editor filters this
        /// list per row instead of querying the map again.
        /// </summary>
        private async Task InitLookupItems()
        {
            List<TOCLayerItem> layers = new List<TOCLayerItem>();
            layers.AddRange(await GetTOCLayers(esriGeometryType.esriGeometryPoint));
            layers.AddRange(await GetTOCLayers(esriGeometryType.esriGeometryPolyline));
            List<IDField> fields = new List<IDField>();
            foreach (var layer in layers)
            {
                // Split('@')[0] gives the file part; a FullPath with no '@' is used whole.
                List<IDField> tmpList = await GetLayerFields(layer.FullPath.Split('@')[0]);
                fields.AddRange(tmpList);
            }
            LayerEdit.DataSource = layers;
            // The pipe criticality layer editor gets the same point and polyline list as the
            // layers grid.
            AssetLayerEdit.DataSource = layers;
            IDFieldEdit.DataSource = fields;
            AssetIDFieldEdit.DataSource = fields;

            //init pipe criticality list
            await InitializePipeCriticalityLookupItems();
        }

        /// <summary>
        /// Resolves the layer file to its index among the map's top-level layers and returns one
        /// IDField per String field, each tagged with that file so the ID field editor can filter
        /// by it. A file not found in the map gives an empty list. An active map view is required,
        /// because MapView.Active is read without a check.
        /// </summary>
        private async Task<List<IDField>> GetLayerFields(string sFile)
        {
            Map pMap = MapView.Active.Map;
            int nLayerNo = await CHaLayerSrv.GetLayerPathMapIndexEx(MapView.Active.Map, sFile);
            if (nLayerNo < 0)
            {
                return new List<IDField>();
            }

            List<IDField> fields = new List<IDField>();
            var pFields = CHaLayerSrv.GetFields((FeatureLayer)pMap.Layers[nLayerNo]).Result.ToList();
            for (int i = 0; i < pFields.Count(); i++)
            {
                ArcGIS.Core.Data.Field pField = pFields[i];
                // Only String fields are offered, so numeric fields never appear as ID field
                // choices.
                if (pField.FieldType != ArcGIS.Core.Data.FieldType.String)
                {
                    continue;
                }

                IDField field = new IDField();
                field.Name = pField.Name;
                field.LayerFile = sFile;
                fields.Add(field);
            }
            return fields;
        }

        /// <summary>
        /// Both tabs start disabled, and each entry in the login's product list can enable one of
        /// them. An entry whose upper-cased name matches the insight product and whose AccessLevel
        /// is nonzero enables the first tab's content. The asset product enables the second tab's
        /// grid and button panel. With no login, no connection info or an empty list, both tabs
        /// stay disabled.
        /// </summary>
        private void InitControls()
        {
            pnlInsightContent.Enabled = false;
            pnlAssetContent.Enabled = false;
            pnlAssetBottom.Enabled = false;

            var userProduct = CHaLiveDataSrv.Instance.GetLoginSrv()?.ConnInfo?.UserProducts;
            if (userProduct != null && userProduct.Count > 0)
            {
                foreach (CPAProductAuth product in userProduct)
                {
                    if (product?.Name?.ToUpper() == "INFO360INSIGHT")
                    {
                        if (product != null && product.AccessLevel != 0)
                        {
                            pnlInsightContent.Enabled = true;
                        }
                    }

                    if (product?.Name?.ToUpper() == "INFO360ASSET")
                    {
                        if (product != null && product.AccessLevel != 0)
                        {
                            pnlAssetContent.Enabled = true;
                            pnlAssetBottom.Enabled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Seeds the layers grid with five Model rows that point at fixed feature classes in the
        /// project's Map.gdb, each using MOID as its ID field. Nine Asset rows follow with no layer
        /// chosen, and of these only Service_valve and Customer start checked. Name is the key the
        /// exporters and the advanced settings dialog use, and ExportFile is the CSV base name. The
        /// pipe criticality grid gets a single Pipe row whose CustomIDField starts empty.
        /// </summary>
        private void InitDataSource()
        {
            // sPath ends in a backslash, so sPath plus 'Tank@Tank' gives
            // '...\Map\Map.gdb\Tank@Tank'.
            string sPath = $"{CHaPrjSrv.GetPrjDBPath()}\\Map\\Map.gdb\\";
            IList<UploadLayer> dataSource = new List<UploadLayer>();
            dataSource.Add(new UploadLayer { IsChecked = true, Name = "Tank", Layer = sPath+"Tank@Tank", IDField = "MOID", ExportFile = "tank", Type = UploadLayerType.Model });
            // For Fixed_head the row Name differs from its feature class, Reservoir, and the same
            // holds for Control_valve and Valve. btnModelUpload_Click chooses the exporter by
            // Name, not by layer.
            dataSource.Add(new UploadLayer { IsChecked = true, Name = "Fixed_head", Layer = sPath + "Reservoir@Reservoir", IDField = "MOID", ExportFile = "fixed_head" , Type = UploadLayerType.Model });
            dataSource.Add(new UploadLayer { IsChecked = true, Name = "Pump", Layer = sPath + "Pump@Pump", IDField = "MOID", ExportFile = "pump", Type = UploadLayerType.Model });
            dataSource.Add(new UploadLayer { IsChecked = true, Name = "Control_valve", Layer = sPath + "Valve@Valve", IDField = "MOID", ExportFile = "control_valve" , Type = UploadLayerType.Model });
            dataSource.Add(new UploadLayer { IsChecked = true, Name = "Pipe", Layer = sPath + "Pipe@Pipe", IDField = "MOID", ExportFile = "pipe", Type = UploadLayerType.Model });
            dataSource.Add(new UploadLayer { IsChecked = true, Name = "Service_valve", Layer = "", IDField = "", ExportFile = "service_valve", Type = UploadLayerType.Asset });
            dataSource.Add(new UploadLayer { IsChecked = true, Name = "Customer", Layer = "", IDField = "", ExportFile = "customer", Type = UploadLayerType.Asset });
            dataSource.Add(new UploadLayer { IsChecked = false, Name = "Fitting", Layer = "", IDField = "", ExportFile = "fitting", Type = UploadLayerType.Asset });
            dataSource.Add(new UploadLayer { IsChecked = false, Name = "Well", Layer = "", IDField = "", ExportFile = "well", Type = UploadLayerType.Asset });
            dataSource.Add(new UploadLayer { IsChecked = false, Name = "Hydrant", Layer = "", IDField = "", ExportFile = "hydrant", Type = UploadLayerType.Asset });
            dataSource.Add(new UploadLayer { IsChecked = false, Name = "Pump_station", Layer = "", IDField = "", ExportFile = "pump_station", Type = UploadLayerType.Asset });
            dataSource.Add(new UploadLayer { IsChecked = false, Name = "Non_return_valve", Layer = "", IDField = "", ExportFile = "non_return_valve", Type = UploadLayerType.Asset });
            dataSource.Add(new UploadLayer { IsChecked = false, Name = "Float_valve", Layer = "", IDField = "", ExportFile = "float_valve", Type = UploadLayerType.Asset });
            dataSource.Add(new UploadLayer { IsChecked = false, Name = "Flow_meter", Layer = "", IDField = "", ExportFile = "flow_meter", Type = UploadLayerType.Asset });
            this.grdcLayers.DataSource = dataSource;

            IList<UploadLayer> pipeCriticalityDataSource = new List<UploadLayer>();
            pipeCriticalityDataSource.Add(new UploadLayer { IsChecked = true, Name = "Pipe", Layer = sPath + "Pipe@Pipe", IDField = "MOID", CustomIDField = "", ExportFile = "pipe", Type = UploadLayerType.Asset });
            this.grdcPipeCriticality.DataSource = pipeCriticalityDataSource;
        }

        private void LaunchDirectUpload(ZentaRio.HaLiveDataSrv.Models.CHaLiveDataInfo360ConnectionInfo connInfo, string exportFilePath, string info360SettingFile, string uploadSettingFile, bool isUploadIwpt = true)
        {

            var dataSrv = (CHaLiveDataSrv)CHaSrvMgr.Instance.GetSrv("Live Data Service");
            if (dataSrv == null)
            {
                return;
            }

            if (connInfo == null)
            {
                return;
            }

            string sStage = dataSrv.GetInfo360Settings()["stage"];

            using (Process proc = new Process())
            {
                proc.StartInfo.FileName = "DirectModelUpload";
                proc.StartInfo.Arguments = string.Join(" ", new[] { exportFilePath ?? "", info360SettingFile ?? "", uploadSettingFile ?? "",
                    isUploadIwpt.ToString().ToUpper(), $"{connInfo.Stage}", $"{connInfo.Login}" }.Select(a => "\"" + a + "\""));
                proc.StartInfo.RedirectStandardOutput = true;
                proc.StartInfo.UseShellExecute = false;
                proc.Start();
            }

        }

        /// <summary>
        /// Fills the Asset ID Field choices from the String fields of the pipe info dBASE table. A
        /// field named ID, compared case-insensitively, is removed, and the final Where keeps only
        /// entries with a non-empty name.
        /// </summary>
        private async Task InitializePipeCriticalityLookupItems()
        {
            IList<ArcGIS.Core.Data.FieldType> supportFieldTypeList = new List<ArcGIS.Core.Data.FieldType> { ArcGIS.Core.Data.FieldType.String };
            // GetTablePath returns the path without an extension, so '.DBF' is added before the
            // directory and file name are split in GetTableFields.
            string sFile = Obvebex.Common.Core.CHaXDBSrv.Instance.GetTablePath(GlobalEnum.TableInfo.TableInfoPipe) + ".DBF";
            IList<IDField> tableFieldNames = await GetTableFields(sFile, supportFieldTypeList, true);
            var idField = tableFieldNames.FirstOrDefault(f => f.Name.ToUpper().Equals("ID".ToUpper()));
            if (idField != null)
            {
                tableFieldNames.Remove(idField);
            }
            tableFieldNames = tableFieldNames.Where(f => !string.IsNullOrEmpty(f.Name)).ToList();

            this.CustomAssetIDFieldEdit.DataSource = tableFieldNames;
        }

        /// <summary>
        /// Opens the file as a dBASE table, using its directory and file name, and returns the
        /// fields whose type is in fieldTypeList, each tagged with sFile. When hasBlankItem is
        /// true, an entry with an empty name is placed first.
        /// </summary>
        private async Task<List<IDField>> GetTableFields(string sFile, IList<ArcGIS.Core.Data.FieldType> fieldTypeList, bool hasBlankItem = false)
        {
            List<IDField> fields = new List<IDField>();
            if (hasBlankItem)
            {
                fields.Add(new IDField() { Name = "", LayerFile = "" });
            }
            var pFields = Obvebex.Common.Core.CHaLayerSrv.GetFields(await Obvebex.Common.Core.CHaCommonMapUtl.GetITable(Path.GetDirectoryName(sFile), Path.GetFileName(sFile), "dBASE Table", true)).Result.ToList();
            for (int i = 0; i < pFields.Count(); i++)
            {
                ArcGIS.Core.Data.Field pField = pFields[i];
                if (!fieldTypeList.Contains(pField.FieldType))
                {
                    continue;
                }

                IDField field = new IDField();
                field.Name = pField.Name;
                field.LayerFile = sFile;
                fields.Add(field);
            }
            return fields;
        }
        #endregion

        #region "Model Upload"
        /// <summary>
        /// Publishes the first tab. It checks the output folder and asks for confirmation, then
        /// verifies the login. If the layer export box is checked, it writes one CSV per checked
        /// row. It can rebuild default.inp, writes the sensor and pattern mapping JSON, and zips
        /// the chosen extras into default.iwpt. After a second confirmation it starts the uploader.
        /// Early returns inside the try block still run finally, which hides the progress dialog
        /// and re-enables the form.
        /// </summary>
        private async void btnModelUpload_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtCSVOutputPath.Text))
            {
                CMsgSrv.SysMsg("Please set an output path!", CHaMsgInfo.MsgType.Error);
                return;
            }
            try
            {
                // Creating the folder doubles as validation: any exception from Exists or
                // CreateDirectory is reported as an invalid path.
                if (!Directory.Exists(txtCSVOutputPath.Text))
                {
                    Directory.CreateDirectory(txtCSVOutputPath.Text);
                }
            }
            catch (Exception)
            {
                CMsgSrv.SysMsg("The output path is invalid!", CHaMsgInfo.MsgType.Error);
                return;

            }

            if (MessageBox.Show(this, "Are you ready to upload the model? \r\nPlease close any attribute browser windows or other work sessions that would interfere with publishing the selected layers.", "GarsaLor Pro", MessageBoxButtons.YesNo) == DialogResult.No)
            {
                return;
            }

            var prgDlg = new ProgressDialog("Exporting Model Files...", false);
            try
            {
                var dataSrv = (CHaLiveDataSrv)CHaSrvMgr.Instance.GetSrv("Live Data Service");
                if (dataSrv == null)
                {
                    CMsgSrv.SysMsg("Login failed!", CHaMsgInfo.MsgType.Error);
                    return;
                }

                var loginStatus = dataSrv.CheckLogin(true);
                if (loginStatus != Info360LoginStatus.OK)
                {
                    CMsgSrv.SysMsg("Login failed!", CHaMsgInfo.MsgType.Error);
                    return;
                }

                var connInfo = dataSrv.GetLoginSrv().ConnInfo;
                if (connInfo == null)
                {
                    CMsgSrv.SysMsg("No connection information!", CHaMsgInfo.MsgType.Error);
                    return;
                }

                // Refreshes the hub and stage labels, so the later confirmation names the tenant
                // of the current login.
                UpdateTenantInfo();

                // The form is disabled across the awaited exports so the rows cannot be edited
                // mid-run; finally turns it back on.
                this.Enabled = false;

                prgDlg.Show();
                if (chkExportAsset.Checked)
                {
                    // Saving first means the uploadList.json that the uploader is pointed to later
                    // matches the rows being exported. This save only happens when layer export is
                    // checked.
                    this.SaveUploadSettings();
                    var layers = (List<UploadLayer>)grdvLayers.DataSource;
                    var step = 0;
                    // The map's own spatial reference is checked once before any file is written,
                    // and each exporter checks its layer again below.
                    if (MapView.Active.Map.SpatialReference == null || MapView.Active.Map.SpatialReference.IsUnknown)
                    {
                        CMsgSrv.SysMsg("Current map lacks spatial reference. Please specify.", CHaMsgInfo.MsgType.Error);
                        return;
                    }
                    foreach (var layerInfo in layers)
                    {
                        if (!layerInfo.IsChecked)
                        {
                            continue;
                        }

                        if (layerInfo.Type == UploadLayerType.Model)
                        {
                            int csvType = -1;
                            // Maps the row Name to the exporter's type code. For example,
                            // 'Control_valve' gives 4, which selects ControlValveLayerExporter and
                            // passes the row's AdditionalInformation, and 'Pipe' gives 5, which
                            // selects PipeLayerExporter. Any other name uses ModelLayerExporter
                            // with an empty extra string, and an unknown name keeps -1.
                            switch (layerInfo.Name)
                            {
                                case "Tank":
                                    csvType = 1;
                                    break;
                                case "Pump":
                                    csvType = 3;
                                    break;
                                case "Fixed_head":
                                    csvType = 2;
                                    break;
                                case "Control_valve":
                                    csvType = 4;
                                    break;
                                case "Pipe":
                                    csvType = 5;
                                    break;
                                default:
                                    break;
                            }

                            ModelLayerExporter exporter = null;
                            string sAdditionalInfo = string.Empty;
                            if (csvType == 5)
                            {
                                exporter = new PipeLayerExporter();
                            }
                            else if (csvType == 4)
                            {
                                exporter = new ControlValveLayerExporter();
                                sAdditionalInfo = layerInfo.AdditionalInformation;
                            }
                            else
                            {
                                exporter = new ModelLayerExporter();
                            }

                            if (!exporter.ValidateSpatialReference(csvType))
                            {
                                CMsgSrv.SysMsg("Export Failed! " + layerInfo.Name + " lacks spatial reference.", CHaMsgInfo.MsgType.Information);
                                return;
                            }
                            // The CSV name is ExportFile with spaces removed. For example,
                            // 'fixed_head' becomes '<output>\fixed_head.csv'.
                            await exporter.ExportToCSV(txtCSVOutputPath.Text + "\\" + layerInfo.ExportFile.Replace(" ","") + ".csv", csvType, sAdditionalInfo);
                        }
                        else if (layerInfo.Type == UploadLayerType.Asset)
                        {
                            // Asset rows with no layer chosen are skipped without a message, even
                            // when checked.
                            if (string.IsNullOrWhiteSpace(layerInfo.Layer)) { continue; }
                            AssetLayerExporter assetExporter = null;
                            string customSettings = string.Empty;
                            // Customer and Service_valve get their own exporters plus the settings
                            // string from the Advanced... dialog; every other asset name uses the
                            // plain AssetLayerExporter.
                            if (layerInfo.Name.Equals("Customer"))
                            {
                                assetExporter = new CustomerLayerExporter();
                                customSettings = layerInfo.AdditionalInformation;
                            }
                            else if (layerInfo.Name.Equals("Service_valve"))
                            {
                                assetExporter = new ServiceValveLayerExporter();
                                customSettings = layerInfo.AdditionalInformation;
                            }
                            else
                            {
                                assetExporter = new AssetLayerExporter();
                            }

                            string assetLayerFile = layerInfo.Layer.IndexOf('@') >= 0 ? layerInfo.Layer.Split('@')[0] : layerInfo.Layer;
                            if (!assetExporter.ValidateSpatialReference(assetLayerFile))
                            {
                                CMsgSrv.SysMsg("Export Failed! " + layerInfo.Name + " lacks spatial reference.", CHaMsgInfo.MsgType.Information);
                                return;
                            }
                            // Each asset layer is exported as point geometry, with the row's
                            // IDField supplying the values. The key column passed is 'reference'
                            // for Customer and 'asset_id' for every other row.
                            await assetExporter.ExportToCSV(txtCSVOutputPath.Text + "\\" + layerInfo.ExportFile.Replace(" ", "") + ".csv", assetLayerFile, layerInfo.IDField, esriGeometryType.esriGeometryPoint, layerInfo.Name.Equals("Customer") ? "reference" : "asset_id", customSettings);
                        }
                        if (step <= 90) { step += 10; }
                    }
                }

                if (chkExportInp.Checked)
                {
                    // Any previous default.inp is deleted before HxDll is asked to build the model
                    // input at the same path from the project database.
                    string sModelFile = txtCSVOutputPath.Text + "\\default.inp";
                    if (File.Exists(sModelFile))
                    {
                        File.Delete(sModelFile);
                    }
                    HxDll.Hx_DataEngineMakeInput(CHaPrjSrv.GetPrjDBPath(), sModelFile, 0, true);

                }

                //export mapping file
                string sensorMappingFile = txtCSVOutputPath.Text + "\\sensors.json";
                // Both mapping files are written on every publish, whatever chkExportMapping says;
                // that box only decides whether they are added to the zip.
                var sensorMapping = new SensorMappingExporter();
                sensorMapping.ExportMapping(sensorMappingFile);

                string patternMappingFile = txtCSVOutputPath.Text + "\\patterns.json";
                var pMapping = new PatternMappingExporter();
                pMapping.ExportMapping(patternMappingFile);


                //zip files
                IList<string> files = new List<string>();
                if (chkExportMapping.Checked)
                {
                    if (File.Exists(sensorMappingFile))
                    {
                        files.Add(sensorMappingFile);
                    }
                    if (File.Exists(patternMappingFile))
                    {
                        files.Add(patternMappingFile);
                    }
                }
                // The model file path is added by name without an existence check, so ZipFiles
                // will read whatever is at that path.
                if (chkExportInp.Checked)
                {
                    files.Add($"{txtCSVOutputPath.Text}\\default.inp");
                }
                // default.iwpt is a zip of the selected extras. When none are selected, no archive
                // is built and the flag passed to the uploader stays FALSE.
                string defaultZipFile = txtCSVOutputPath.Text + "\\default.iwpt";
                bool isUploadIwpt = false;
                if (files.Count > 0)
                {
                    ZipFiles(defaultZipFile, files);
                    isUploadIwpt = true;
                }

                //Launch DirectModelUplod
                string FilePathName = "insight";
                // The connection and upload list paths sit in the same project .OUT folder where
                // SaveUploadSettings wrote uploadList.json.
                string settingPath = CHaPrjSrv.GetPrjKey() + ".OUT\\Info360";
                string ExportFilePath = txtCSVOutputPath.Text;
                string Info360SettingFile = settingPath + "\\info360conn.dat";
                string UploadSettingFile = settingPath + "\\uploadList.json";
                string sIsUploadIwpt = isUploadIwpt.ToString().ToUpper();
                string sLoginStage = $"{connInfo.Stage}";
                string sLoginAccount = $"{connInfo.Login}";

                // The order is positional: the literal 'insight', the output folder, the
                // connection file, the upload list, the zip flag as 'TRUE' or 'FALSE', the stage
                // and the login.
                IList<string> paramList = new List<string>();
                paramList.Add(FilePathName);
                paramList.Add(ExportFilePath);
                paramList.Add(Info360SettingFile);
                paramList.Add(UploadSettingFile);
                paramList.Add(sIsUploadIwpt);
                paramList.Add(sLoginStage);
                paramList.Add(sLoginAccount);

                // Declining here leaves all exported files in place; only the uploader launch is
                // skipped.
                if (MessageBox.Show(this, "The model and asset files have been created successfully and are ready for upload to [" + lblTenant.Text + "] site of info360.com. Please click Yes to proceed or No to cancel.", "GarsaLor Pro", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    LaunchDirectUpload(paramList);
                }

            }
            catch (Exception ex)
            {
                // Any exception from the exports, the model build or the zip lands here, with its
                // message and stack trace shown to the user.
                CMsgSrv.SysMsg("Error when try to export project data!\r\n" + ex.Message + "\r\n" + ex.StackTrace, CHaMsgInfo.MsgType.Error);
            }
            finally
            {
                // Runs on every exit path, including the early returns after prgDlg.Show, so the
                // form never stays disabled.
                if (prgDlg != null)
                {
                    prgDlg.Hide();
                    prgDlg.Dispose();
                }

                this.Enabled = true;
            }
        }

        private void btnModelBrowseOutput_Click(object sender, EventArgs e)
        {
            // Picks a folder, because the first tab writes several files into one directory.
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            dlg.ShowNewFolderButton = true;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                txtCSVOutputPath.Text = dlg.SelectedPath;
            }
        }

        private bool SaveUploadSettings()
        {
            bool result = false;
            if (CHaXDBSrv.GetDBSrv() == null)
            {
                return result;
            }
            // Each folder level is created separately, so a missing .OUT folder is handled as well
            // as a missing Info360 folder.
            string mainPath = CHaPrjSrv.GetPrjKey() + ".OUT\\";
            if (!Directory.Exists(mainPath))
            {
                Directory.CreateDirectory(mainPath);
            }
            mainPath = mainPath + "Info360\\";
            if (!Directory.Exists(mainPath))
            {
                Directory.CreateDirectory(mainPath);
            }

            DirectoryInfo outputDir = new DirectoryInfo(mainPath);
            string sFile = outputDir.FullName + "\\" + "uploadList.json";
            if (File.Exists(sFile))
            {
                File.Delete(sFile);
            }

            var dataSource = grdvLayers.DataSource as IList<UploadLayer>;
            using (StreamWriter file = File.CreateText(sFile))
            {
                JsonSerializer serializer = new JsonSerializer();
                serializer.Serialize(file, dataSource);
            }

            //save product settings
            if (Directory.Exists(txtCSVOutputPath.Text))
            {
                // settings.json is merged, not replaced: keys already in it are kept and only
                // OutputPath is set. A newly created empty file deserializes to null, which is
                // then swapped for an empty object.
                string settingFile = outputDir.FullName + "\\" + "settings.json";
                if (!File.Exists(settingFile))
                {
                    File.Create(settingFile).Close();
                }
                Newtonsoft.Json.Linq.JObject jsonObj = JsonConvert.DeserializeObject(File.ReadAllText(settingFile)) as Newtonsoft.Json.Linq.JObject;
                if (jsonObj == null)
                {
                    jsonObj = new Newtonsoft.Json.Linq.JObject();
                }
                jsonObj["OutputPath"] = txtCSVOutputPath.Text;

                File.WriteAllText(settingFile, jsonObj.ToString());
            }
            result = true;
            return result;

        }

        private void ZipCSV(string sZipFile, string sFolder)
        {
            if (File.Exists(sZipFile))
            {
                File.Delete(sZipFile);
            }

            var layers = (List<UploadLayer>)grdvLayers.DataSource;
            IList<string> files = new List<string>();
            foreach(var layer in layers)
            {
                string sFile = sFolder + "\\" + layer.ExportFile + ".csv";
                if (layer.IsChecked && File.Exists(sFile))
                {
                    files.Add(layer.ExportFile + ".csv");
                }
            }

            if (File.Exists(sFolder + "\\default.iwpt"))
            {
                files.Add("default.iwpt");
            }

            ZipArchive archive = ZipFile.Open(sZipFile, ZipArchiveMode.Create);
            foreach (string file in files)
            {
                archive.CreateEntryFromFile(sFolder + "\\" + file, file, CompressionLevel.Optimal);
            }
            archive.Dispose();
        }

        /// <summary>
        /// Builds a new archive from full paths and stores each entry under its bare file name, so
        /// '&lt;out&gt;\sensors.json' becomes the entry 'sensors.json'. An existing archive is
        /// deleted first, because Create mode does not open an existing file. A null or empty list
        /// returns before anything is touched.
        /// </summary>
        private void ZipFiles(string sZipFile, IList<string> files)
        {
            if (files == null || files.Count == 0)
            {
                return;
            }

            if (File.Exists(sZipFile))
            {
                File.Delete(sZipFile);
            }
            ZipArchive archive = ZipFile.Open(sZipFile, ZipArchiveMode.Create);
            foreach (string file in files)
            {
                archive.CreateEntryFromFile(file, Path.GetFileName(file), CompressionLevel.Optimal);
            }
            // Disposing the archive writes its central directory, so the zip is complete only
            // after this call.
            archive.Dispose();
        }

        /// <summary>
        /// Starts the uploader with the arguments exactly as listed. Argument positions are the
        /// contract with the uploader. Each one is quoted, so paths with spaces stay
        /// whole.
        /// </summary>
        private void LaunchDirectUpload(IList<string> paramList)
        {
            using (Process proc = new Process())
            {
                proc.StartInfo.FileName = "DirectModelUpload";
                // For example, the list 'insight' and 'C:\out dir' becomes "insight" "C:\out dir".
                // A null entry becomes an empty quoted argument, so later positions do not shift.
                proc.StartInfo.Arguments = string.Join(" ", paramList.Select(e => "\"" + (e ?? "") + "\""));
                // UseShellExecute must be false for output redirection, and it makes the
                // executable name resolve without shell file associations.
                proc.StartInfo.RedirectStandardOutput = true;
                proc.StartInfo.UseShellExecute = false;
                // Disposing the Process object after Start does not stop the uploader. This method
                // returns without waiting for it or reading its output.
                proc.Start();
            }

        }

        /// <summary>
        /// Restores the form's state from the project's output area. It deletes an old
        /// .OUT\Info360com folder and makes sure .OUT\Info360\output exists. The output path is set
        /// to settings.json's OutputPath when that folder still exists, and to the default
        /// otherwise. If uploadList.json exists, its rows replace the layers grid, after clearing
        /// layers and ID fields that no longer resolve in the map. Returns true only when saved
        /// rows were loaded.
        /// </summary>
        private async Task<bool> InitUploadSettings()
        {
            bool result = false;
            if (CHaXDBSrv.GetDBSrv() == null)
            {
                return result;
            }


            string sPrjPath = CHaPrjSrv.GetPrjKey() + ".OUT\\Info360com\\";
            if (Directory.Exists(sPrjPath))
            {
                Directory.Delete(sPrjPath, true);
            }

            string mainPath = CHaPrjSrv.GetPrjKey() + ".OUT\\Info360\\";
            if (!Directory.Exists(mainPath))
            {
                Directory.CreateDirectory(mainPath);
            }

            // If a plain file sits where the output folder should be, it is deleted so the
            // directory can be created.
            string sPath = mainPath + "output";
            if (!Directory.Exists(sPath))
            {
                if (File.Exists(sPath))
                {
                    File.Delete(sPath);
                }
                Directory.CreateDirectory(sPath);
            }
            txtCSVOutputPath.Text = sPath;

            //check if setting file exists, if so, update output path
            string settingFile = mainPath + "settings.json";
            if (File.Exists(settingFile))
            {
                using (StreamReader file = File.OpenText(settingFile))
                using (JsonTextReader reader = new JsonTextReader(file))
                {
                    var o = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.Linq.JToken.ReadFrom(reader);
                    // An OutputPath whose folder no longer exists falls back to the default output
                    // folder.
                    if (o.ContainsKey("OutputPath") && Directory.Exists(o["OutputPath"].ToString()))
                    {
                        txtCSVOutputPath.Text = o["OutputPath"]?.ToString();
                    }
                    else
                    {
                        txtCSVOutputPath.Text = sPath;
                    }
                }
            }
            else
            {
                txtCSVOutputPath.Text = sPath;
            }



            string sFile = mainPath + "uploadList.json";
            if (!File.Exists(sFile))
            {
                return result;
            }

            List<UploadLayer> dataSource = new List<UploadLayer>();
            using (StreamReader file = File.OpenText(sFile))
            {
                JsonSerializer serializer = new JsonSerializer();
                dataSource = (List<UploadLayer>)serializer.Deserialize(file, typeof(List<UploadLayer>));
            }

            foreach (var layerInfo in dataSource)
            {

                // Model rows are restored exactly as saved; only Asset rows are checked against
                // the current map.
                if (layerInfo.Type == UploadLayerType.Model)
                {
                    continue;
                }

                bool layerValid = true;
                bool fieldValid = true;
                string sName = layerInfo.Name;
                // Looks up the saved layer file among the active map's layers, and a negative
                // index means it is no longer there.
                int nLayerNo = await CHaLayerSrv.GetLayerPathMapIndexEx(MapView.Active.Map, layerInfo.Layer.Split('@')[0]);
                if (nLayerNo < 0)
                {
                    layerValid = false;
                }
                Layer pLayer = null;
                if (layerValid)
                {
                    pLayer = MapView.Active.Map.Layers[nLayerNo];
                }
                if (pLayer == null)
                {
                    layerValid = false;
                }

                var pFeatureLayer = pLayer as FeatureLayer;
                if (pFeatureLayer == null)
                {
                    layerValid = false;
                }

                // fieldValid starts from layerValid, so a missing layer also clears its ID field.
                // Otherwise the field is looked up by name on the feature class definition inside
                // QueuedTask.Run, the ArcGIS worker thread that GetFeatureClass must run on.
                fieldValid = layerValid;
                if (layerValid)
                {
                    fieldValid = await QueuedTask.Run(() =>
                    {
                        var pFClass = pFeatureLayer.GetFeatureClass();
                        if (pFClass == null)
                        {
                            return false;
                        }
                        if (pFClass.GetDefinition().FindField(layerInfo.IDField) < 0)
                        {
                            return false;
                        }

                        return true;
                    });
                }
                // Invalid parts are blanked rather than the row being dropped. The row, its check
                // state and its AdditionalInformation survive, and the user only has to pick the
                // layer or field again.
                if (!layerValid)
                {
                    layerInfo.Layer = "";
                }
                if (!fieldValid)
                {
                    layerInfo.IDField = "";
                }

            }
            // The saved list replaces the defaults from InitDataSource entirely, so the grid shows
            // exactly the rows that were saved.
            this.grdcLayers.DataSource = dataSource;
            // On load the tenant labels are filled here, and only when saved rows exist; each
            // publish refreshes them again.
            this.UpdateTenantInfo();
            result = true;
            return result;
        }
        #endregion

        #region "Advanced Setting"
        /// <summary>
        /// Shared by both grids through the designer. Model rows are shaded grey to match their
        /// locked cells in grdvLayers_ShowingEditor, and the single pipe criticality row is typed
        /// Asset, so it keeps the default colour.
        /// </summary>
        private void grdvLayers_RowStyle(object sender, RowStyleEventArgs e)
        {
            ColumnView view = (ColumnView)sender;
            if (view.IsValidRowHandle(e.RowHandle))
            {
                var layer = view.GetRow(e.RowHandle) as UploadLayer;
                if (layer.Type == UploadLayerType.Model)
                {
                    e.Appearance.BackColor = System.Drawing.Color.LightGray;
                }
            }
        }
        private void grdvLayers_CustomRowCellEdit(object sender, DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventArgs e)
        {
            DevExpress.XtraGrid.Views.Grid.GridView view = (DevExpress.XtraGrid.Views.Grid.GridView)sender;
            // Gives the Advanced... cell a More... button only for Control_valve, Service_valve
            // and Customer, the three names AdvancedButtonEdit_ButtonClick handles. Other rows get
            // the read-only text editor, so their cell has nothing to click.
            if (e.Column.Caption == "Advanced...")
            {
                UploadLayer layer = view.GetRow(e.RowHandle) as UploadLayer;
                if (layer.Name.Equals("Control_valve") || layer.Name.Equals("Service_valve") || layer.Name.Equals("Customer"))
                {
                    e.RepositoryItem = this.AdvancedButtonEdit;
                }
                else
                {
                    e.RepositoryItem = this.AdvancedNoButtonEdit;
                }
            }
        }

        /// <summary>
        /// Opens the advanced settings dialog for the focused row, seeded from its
        /// AdditionalInformation, and on OK rebuilds that string from the fields chosen in the
        /// dialog. A row with no layer chosen is refused first, because the dialog needs the layer
        /// file.
        /// </summary>
        private void AdvancedButtonEdit_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            string sName = this.grdvLayers.GetFocusedRowCellValue("Name").ToString();
            string sLayer = this.grdvLayers.GetFocusedRowCellValue("Layer").ToString();
            sLayer = sLayer.Contains('@') ? sLayer.Split('@')[0] : sLayer;
            if (string.IsNullOrWhiteSpace(sLayer))
            {
                CMsgSrv.SysMsg("Please specify the layer!", CHaMsgInfo.MsgType.Information);
                return;
            }

            // AdditionalInformation has the form 'Key value;Key value'. For example, 'NearField
            // PIPEID;ElevField Z' parses to NearField=PIPEID and ElevField=Z. A part that does not
            // split on spaces into exactly two pieces is skipped, so a value containing a space is
            // lost. A key that appears twice makes Dictionary.Add throw.
            string strAddInfo = this.grdvLayers.GetFocusedRowCellValue("AdditionalInformation") == null ? "" : this.grdvLayers.GetFocusedRowCellValue("AdditionalInformation").ToString();
            string[] items = strAddInfo.Split(';');
            IDictionary<string, string> item = new Dictionary<string, string>();
            foreach (string sItem in items)
            {
                string[] arrTmp = sItem.Split(' ');
                if (arrTmp.Length != 2)
                {
                    continue;
                }
                item.Add(arrTmp[0], arrTmp[1]);
            }

            frmInfo360AssetProcess frm = null;
            switch (sName)
            {
                case "Customer":
                    frm = new frmInfo360AssetProcess(Info360AssetSettingType.SettingTypeCustomer);
                    frm.AssetLayerFile = sLayer;
                    frm.NearField = item.ContainsKey("NearField") ? item["NearField"] : "";
                    frm.ElevField = item.ContainsKey("ElevField") ? item["ElevField"] : "";
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        // Writes back to the row found by Name in the data source. The string
                        // rebuilt here is what the Customer exporter receives as customSettings on
                        // the next publish.
                        var cLayer = (((List<UploadLayer>)grdvLayers.DataSource).Where(l => l.Name.Equals("Customer")).FirstOrDefault());
                        cLayer.AdditionalInformation = "NearField " + frm.NearField + ";ElevField " + frm.ElevField;
                    }
                    break;
                case "Service_valve":
                    frm = new frmInfo360AssetProcess(Info360AssetSettingType.SettingTypeServiceValve);
                    frm.AssetLayerFile = sLayer;
                    frm.NearField = item.ContainsKey("NearField") ? item["NearField"] : "";
                    frm.StatusField = item.ContainsKey("StatusField") ? item["StatusField"] : "";
                    frm.StateField = item.ContainsKey("StateField") ? item["StateField"] : "";
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        var cLayer = (((List<UploadLayer>)grdvLayers.DataSource).Where(l => l.Name.Equals("Service_valve")).FirstOrDefault());
                        // The Service_valve string carries three keys, and each key is written
                        // even when its chosen field is empty.
                        cLayer.AdditionalInformation = "NearField " + frm.NearField + ";StatusField " + frm.StatusField + ";StateField " + frm.StateField;
                    }
                    break;

                case "Control_valve":
                    frm = new frmInfo360AssetProcess(Info360AssetSettingType.SettingTypeControlValve);
                    frm.AssetLayerFile = sLayer;
                    frm.StateField = item.ContainsKey("StateField") ? item["StateField"] : "";
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        var cLayer = (((List<UploadLayer>)grdvLayers.DataSource).Where(l => l.Name.Equals("Control_valve")).FirstOrDefault());
                        // Control_valve keeps only StateField, which ControlValveLayerExporter
                        // receives as its additional information.
                        cLayer.AdditionalInformation = "StateField " + frm.StateField;
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region "Asset Upload"
        /// <summary>
        /// Publishes the second tab. The output here is a single CSV path, and any existing file
        /// there is deleted first, which is also how a bad path is caught. The handler checks the
        /// login, has PipeCriticalityExpoter write the file keyed by the row's CustomIDField and,
        /// after confirmation, starts the uploader. Unlike btnModelUpload_Click, this handler is
        /// synchronous.
        /// </summary>
        private void btnAssetUpload_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(this.txtAssetOutputPath.Text))
            {
                CMsgSrv.SysMsg("Please set an output path!", CHaMsgInfo.MsgType.Error);
                return;
            }

            try
            {
                if (File.Exists(this.txtAssetOutputPath.Text))
                {
                    File.Delete(this.txtAssetOutputPath.Text);
                }
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("The output path is invalid! " + ex.Message, CHaMsgInfo.MsgType.Error);
                return;
            }

            if (MessageBox.Show(this, "Are you ready to upload the model? \r\nPlease close any attribute browser windows or other work sessions that would interfere with publishing the selected layers.", "GarsaLor Pro", MessageBoxButtons.YesNo) == DialogResult.No)
            {
                return;
            }


            var prgDlg = new ProgressDialog("Generating Pipe Criticality Data...", false);
            try
            {
                var dataSrv = (CHaLiveDataSrv)CHaSrvMgr.Instance.GetSrv("Live Data Service");
                if (dataSrv == null)
                {
                    CMsgSrv.SysMsg("Login failed!", CHaMsgInfo.MsgType.Error);
                    return;
                }

                var loginStatus = dataSrv.CheckLogin(true);
                if (loginStatus != Info360LoginStatus.OK)
                {
                    CMsgSrv.SysMsg("Login failed!", CHaMsgInfo.MsgType.Error);
                    return;
                }

                var connInfo = dataSrv.GetLoginSrv().ConnInfo;
                if (connInfo == null)
                {
                    CMsgSrv.SysMsg("No connection information!", CHaMsgInfo.MsgType.Error);
                    return;
                }

                UpdateTenantInfo();

                this.Enabled = false;

                prgDlg.Show();
                // Only the first row is read, which is the single Pipe row InitDataSource puts in
                // this grid.
                var layer = ((List<UploadLayer>)grdvPipeCriticalitty.DataSource).FirstOrDefault();
                if (layer == null)
                {
                    return;
                }

                PipeCriticalityExpoter exporter = new PipeCriticalityExpoter();
                // A false return stops the publish before any uploader arguments are built.
                var bExportFile = exporter.ExportFile(this.txtAssetOutputPath.Text, layer.CustomIDField);
                if (!bExportFile)
                {
                    CMsgSrv.SysMsg("Error when create pipe criticality data!\r\n", CHaMsgInfo.MsgType.Error);
                    return;
                }

                //Launch DirectModelUplod
                string FilePathName = "asset";
                string settingPath = CHaPrjSrv.GetPrjKey() + ".OUT\\Info360";
                string ExportFilePath = txtAssetOutputPath.Text;
                // The companion file names come from the CSV path: 'out\crit.csv' gives
                // 'out\crit_metadata.json' for the metadata and 'out\crit.json' for the result.
                string MetaFile = Path.GetDirectoryName(txtAssetOutputPath.Text) + "\\" + Path.GetFileNameWithoutExtension(ExportFilePath) + "_metadata.json";
                string resultPath = Path.GetDirectoryName(txtAssetOutputPath.Text) + "\\" + Path.GetFileNameWithoutExtension(ExportFilePath) + ".json";
                string Info360SettingFile = settingPath + "\\info360conn.dat";
                string sLoginStage = $"{connInfo.Stage}";
                string sLoginAccount = $"{connInfo.Login}";
                string sCustomKey = layer.CustomIDField;
                // The order is positional and differs from the first tab: the literal 'asset', the
                // CSV path, the metadata file, the connection file, the stage, the login, the
                // custom key and the result file.
                IList<string> paramList = new List<string>();
                paramList.Add(FilePathName);
                paramList.Add(ExportFilePath);
                paramList.Add(MetaFile);
                paramList.Add(Info360SettingFile);
                paramList.Add(sLoginStage);
                paramList.Add(sLoginAccount);
                paramList.Add(sCustomKey);
                paramList.Add(resultPath);
                if (MessageBox.Show(this, "The pipe criticality files have been created successfully and are ready for upload to [" + lblTenant.Text + "] site of info360.com. Please click Yes to proceed or No to cancel.", "GarsaLor Pro", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    LaunchDirectUpload(paramList);
                }

            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("Error when try to export pipe criticality data!\r\n" + ex.Message + "\r\n" + ex.StackTrace, CHaMsgInfo.MsgType.Error);
            }
            finally
            {
                if (prgDlg != null)
                {
                    prgDlg.Hide();
                    prgDlg.Dispose();
                }

                this.Enabled = true;
            }
        }

        private void btnAssetBrowseOutput_Click(object sender, EventArgs e)
        {
            // A save dialog is used because this tab exports one file, unlike the folder chosen on
            // the first tab.
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "CSV Files(*.csv)|*.csv";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                this.txtAssetOutputPath.Text = dlg.FileName;
            }
        }
        #endregion

        #region "Others"
        private void chkExportAsset_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking disables only the grid. btnModelUpload_Click reads the same box to skip
            // the CSV export and the uploadList.json save, while still writing the model and
            // mapping files.
            this.grdcLayers.Enabled = chkExportAsset.Checked;
        }

        private void frmExportToInfo360_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Saves the layer rows on every close, whether or not anything was published, so edits
            // carry over to the next load.
            this.SaveUploadSettings();
        }
        #endregion
        #endregion

        /// <summary>
        /// Sets the hub label from the tenant info, using the first key that contains
        /// 'organizationName', or clears it. The stage label pair is shown only when the settings
        /// have a stage other than 'prod', compared case-insensitively, and the stage text is
        /// displayed.
        /// </summary>
        private void UpdateTenantInfo()
        {
            var dataSrv = (CHaLiveDataSrv)CHaSrvMgr.Instance.GetSrv("Live Data Service");
            var tenantInfo = CHaLiveDataSrv.Instance.GetTenantInfo();
            if (tenantInfo != null)
            {
                if (tenantInfo.Keys.Where(k => k.Contains("organizationName")).Count() > 0)
                {
                    var k1 = tenantInfo.Keys.Where(k => k.Contains("organizationName")).FirstOrDefault();
                    lblTenant.Text = tenantInfo[k1];
                }
                else
                {
                    lblTenant.Text = "";
                }
            }
            else
            {
                lblTenant.Text = "";
            }

            var settings = dataSrv.GetInfo360Settings();
            if (settings != null && settings.ContainsKey("stage") && !settings["stage"].ToLower().Equals("prod"))
            {
                lblStageTitle.Visible = true;
                lblStageContent.Visible = true;
                lblStageContent.Text = settings["stage"];
            }
            else
            {
                lblStageTitle.Visible = false;
                lblStageContent.Visible = false;
            }
        }
    }
}
