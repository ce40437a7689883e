/*
 * Lets the user choose which attribute fields of an asset layer hold the pipe ID, elevation,
 * status and state, and can link each asset to its nearest pipe. The caller sets AssetLayerFile
 * and the four field properties before showing the form, so they act as both input and output. On
 * load, InitialControl binds each combo to matching fields, restores the earlier choices and shows
 * only the rows that suit the setting type. New Field adds a text field and then reruns
 * InitialControl, and OK copies the combo texts back into the properties.
 */
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common.Core;
using Obvebex.Common;
using Obvebex.HaTools;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using System.Linq;

namespace ZentaRio.HaMapSrv.Forms.Info360
{
    public partial class frmInfo360AssetProcess : Form
    {
        /// <summary>
        /// Fixed at construction; it decides the caption text, which rows are visible and whether
        /// the State list comes from the layer or from the valve table.
        /// </summary>
        private Info360AssetSettingType _settingType;

        /// <summary>
        /// Bracketed label used in the title and in the success message; it stays empty if the
        /// setting type matches none of the three cases in InitialControl.
        /// </summary>
        private string _layerDescription = string.Empty;

        public frmInfo360AssetProcess(Info360AssetSettingType settingType)
        {
            InitializeComponent();

            _settingType = settingType;
        }

        /// <summary>
        /// If this is blank at load, no combo is bound, so the ID list has no items and Associate
        /// Pipe stays disabled.
        /// </summary>
        public string AssetLayerFile { get; set; }

        public string NearField { get; set; }
        public string ElevField { get; set; }
        public string StateField { get; set; }
        public string StatusField { get; set; }

        /// <summary>
        /// The whole form is disabled while the Near run and the field update are in progress, and
        /// it is enabled again after the result message.
        /// </summary>
        private async void btnAssignPipe_Click(object sender, EventArgs e)
        {
            Enabled = false;

            string sPipeFile = $"{CHaPrjSrv.GetPrjDBPath()}\\Map\\Map.gdb\\Pipe";
            string sInputLayer = AssetLayerFile;

            // The awaited queued task must finish before Near runs, because it may rewrite
            // sInputLayer: a file-system datastore path without ".shp" gets the suffix added.
            await QueuedTask.Run(async () =>
            {
                ArcGIS.Core.Data.Datastore pInputDS =
                    (await CHaLayerSrv.GetFeatureClass(await CHaModelBaseSrv.Instance.GetFeatueLayerByFileName(MapView.Active.Map, AssetLayerFile))).GetDatastore();

                if ((pInputDS is FileSystemDatastore) && (!(sInputLayer.EndsWith(".shp")))) sInputLayer = sInputLayer + ".shp";
            });

            // The same key names the output field for Near and is read back as the source field
            // for the update step.
            IDictionary<string, string> fieldNames = new Dictionary<string, string> { 
                { "NEAR_FID", "NEAR_FID" } };

            bool bRet = await CHaSpatialAnalysis.Near(sInputLayer, sPipeFile, 0, "", fieldNames);

            if (bRet == true)
            {
                // Runs only if Near succeeded; it is passed the NEAR_FID field, the chosen pipe ID
                // field, and the OBJECTID and MOID key names.
                bRet = await CHaSpatialAnalysis.UpdateFieldFromModel(sInputLayer, fieldNames["NEAR_FID"], cbxAssetIDField.Text, esriGeometryType.esriGeometryPoint, 5, "OBJECTID", "MOID");
            }

            // A failure in either step leads to the single error message.
            if (bRet == true)
            {
                CMsgSrv.SysMsg($"The association of {_layerDescription} to the closest pipe is finished!", CHaMsgInfo.MsgType.Infomration,
                   CHaMsgInfo.MsgPlace.MsgBox, MsgBoxStyle.Information, false, true, "GarsaLor Pro");
            }
            else
            {
                CMsgSrv.SysMsg($"The pipe association process is failed!", CHaMsgInfo.MsgType.Error,
                   CHaMsgInfo.MsgPlace.MsgBox, MsgBoxStyle.Information, false, true, "GarsaLor Pro");
            }

            Enabled = true;
        }

        private async void frmInfo360AssetProcess_Load(object sender, EventArgs e)
        {
            await InitialControl();
        }

        private async void btnNewField_Click(object sender, EventArgs e)
        {
            // Offers "PIPE_ID" as the default name and creates a TEXT field of length 32; only the
            // ID combo is refreshed to select the new field.
            await AddNewFieldCombo(cbxAssetIDField, AssetLayerFile, "PIPE_ID", esriGeometryType.esriGeometryPoint, "TEXT", "", "", "32");
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Hidden combos are copied as well, so the values restored from the properties at load
            // pass through unchanged.
            NearField = cbxAssetIDField.Text;
            ElevField = cbxElevField.Text;
            StatusField = cbxStatusField.Text;
            StateField = cbxStateField.Text;

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Also rerun after a new field is added, so it rebinds every list and resets the
        /// selections from the properties, which discards picks not yet confirmed with OK.
        /// </summary>
        private async Task InitialControl()
        {
            switch (_settingType)
            {
                case Info360AssetSettingType.SettingTypeControlValve:
                    _layerDescription = "[control valve]";
                    break;

                case Info360AssetSettingType.SettingTypeCustomer:
                    _layerDescription = "[customer point]";
                    break;

                case Info360AssetSettingType.SettingTypeServiceValve:
                    _layerDescription = "[service valve]";
                    break;
            }

            Text = "Advanced Model Upload Options - " + _layerDescription;

            if (!string.IsNullOrWhiteSpace(AssetLayerFile))
            {
                // Unlike the other lists, this one gets no blank first item, so whenever any
                // string field exists a real field is selected.
                var textTypes = new List<FieldType> { FieldType.String };

                cbxAssetIDField.DataSource = await GetLayerFields(AssetLayerFile, textTypes);

                cbxAssetIDField.ValueMember = "Name";
                cbxAssetIDField.DisplayMember = "Name";

                // Despite the variable name, the elevation list accepts the floating-point types
                // Single and Double.
                var integerTypes = new List<FieldType> { FieldType.Single, FieldType.Double };

                cbxElevField.DataSource = await GetLayerFields(AssetLayerFile, integerTypes, true);

                cbxElevField.ValueMember = "Name";
                cbxElevField.DisplayMember = "Name";

                var stringTypes = new List<FieldType> { FieldType.String };

                cbxStatusField.DataSource = await GetLayerFields(AssetLayerFile, stringTypes, true);

                cbxStatusField.ValueMember = "Name";
                cbxStatusField.DisplayMember = "Name";

                var stringTypes1 = new List<FieldType> { FieldType.String };

                // For control valves the State list comes from the valve dBASE table, whose path
                // is the table path plus ".DBF", and not from the asset layer.
                if (_settingType == Info360AssetSettingType.SettingTypeControlValve)
                {
                    var clVlvTableFile = CHaXDBSrv.Instance.GetTablePath(GlobalEnum.TableInfo.TableInfoValve) + ".DBF";

                    cbxStateField.DataSource = await GetTableFields(clVlvTableFile, stringTypes1, true);
                }
                else
                {
                    cbxStateField.DataSource = await GetLayerFields(AssetLayerFile, stringTypes1, true);
                }

                cbxStateField.ValueMember = "Name";
                cbxStateField.DisplayMember = "Name";

                // Restores the earlier choices by matching item text; an empty property matches
                // the blank first item where one exists.
                cbxAssetIDField.Text = NearField;
                cbxElevField.Text = ElevField;
                cbxStateField.Text = StateField;
                cbxStatusField.Text = StatusField;

                // Customer shows only elevation, service valve shows status and state, and control
                // valve shows only state and also hides the whole relationship group.
                switch (_settingType)
                {
                    case Info360AssetSettingType.SettingTypeCustomer:
                        lblElevField.Visible = cbxElevField.Visible = true;

                        lblStateField.Visible = cbxStateField.Visible = lblStatusField.Visible = cbxStatusField.Visible = false;
                        
                        break;

                    case Info360AssetSettingType.SettingTypeServiceValve:
                        lblStateField.Visible = cbxStateField.Visible = lblStatusField.Visible = cbxStatusField.Visible = true;

                        lblElevField.Visible = cbxElevField.Visible = false;

                        break;

                    case Info360AssetSettingType.SettingTypeControlValve:
                        lblStateField.Visible = cbxStateField.Visible = true;

                        lblElevField.Visible = cbxElevField.Visible = lblStatusField.Visible = cbxStatusField.Visible = false;

                        // Shrinks the form by the hidden group's height (120 at design) plus 60
                        // pixels, then moves the attribute group to the top and the state row into
                        // the first slot.
                        Size = new Size(Width, Height - grpCustomerPipe.Height - 10 - 50);

                        grpCustomerPipe.Visible = false;

                        grpFields.Location = new Point(6, 12);
                        grpFields.Size = new Size(grpFields.Size.Width, 100);

                        cbxStateField.Location = new Point(116, 30);
                        lblStateField.Location = new Point(9, 33);

                        break;
                }
            }

            // Associate Pipe needs at least one string field to write into.
            btnAssignPipe.Enabled = (cbxAssetIDField.Items.Count > 0);
        }

        /// <summary>
        /// Resolves the layer in the active map and returns an empty list (with no blank item) when
        /// it is not found; otherwise it adds an optional blank item and then every field whose
        /// type is listed, tagged with sFile.
        /// </summary>
        private async Task<List<IDField>> GetLayerFields(string sFile, IList<FieldType> fieldTypeList, bool hasBlankItem = false)
        {
            var fields = new List<IDField>();

            var pMap = MapView.Active.Map;
            int nLay = await CHaLayerSrv.GetLayerPathMapIndexEx(MapView.Active.Map, sFile);

            if (nLay < 0)
            {
                return fields;
            }

            if (hasBlankItem)
            {
                fields.Add(new IDField { Name = "", LayerFile = "" });
            }

            IList<Field> arrFields = CHaLayerSrv.GetFields((FeatureLayer)pMap.Layers[nLay]).Result.ToList();

            for (int i = 0; i < arrFields.Count(); i++)
            {
                Field pField = arrFields[i];

                if (fieldTypeList.Contains(pField.FieldType))
                {
                    var field = new IDField();

                    field.Name = pField.Name;
                    field.LayerFile = sFile;

                    fields.Add(field);
                }
            }

            return fields;
        }

        /// <summary>
        /// Opens the file as a dBASE table from its folder and file name, then filters the fields
        /// by type in the same way as GetLayerFields, but with no not-found check.
        /// </summary>
        private async Task<List<IDField>> GetTableFields(string sFile, IList<FieldType> fieldTypeList, bool hasBlankItem = false)
        {
            var fields = new List<IDField>();

            if (hasBlankItem)
            {
                fields.Add(new IDField { Name = "", LayerFile = "" });
            }

            IList<Field> arrFields = CHaLayerSrv.GetFields(await CHaCommonMapUtl.GetITable(Path.GetDirectoryName(sFile), Path.GetFileName(sFile), "dBASE Table", true)).Result.ToList();

            for (int i = 0; i < arrFields.Count(); i++)
            {
                Field pField = arrFields[i];

                if (fieldTypeList.Contains(pField.FieldType))
                {
                    var field = new IDField();

                    field.Name = pField.Name;
                    field.LayerFile = sFile;

                    fields.Add(field);
                }
            }

            return fields;
        }
        public async Task AddNewFieldCombo(ComboBox oCombo, string sLayer,
                     string sDefaultField, esriGeometryType nShapeType,
                     string sFieldType, string sPrecision = "", string sScale = "",
                     string sLength = "10")
        {
            if (sLayer.Length < 0)
            {
                return;
            }

            string sInput;
            bool bRet = false;
            int nLay;

            // Cancel or an empty answer aborts with "*Cancel*"; a name that matches an existing
            // item, ignoring case, aborts with a warning instead of prompting again.
            do
            {
                sInput = Interaction.InputBox("Please specify new field", "New field",
                                              sDefaultField, -1, -1);
                if (sInput.Length < 1)
                {
                    CMsgSrv.SysMsg("*Cancel*", CHaMsgInfo.MsgType.Critical,
                             CHaMsgInfo.MsgPlace.OutputWindow, MsgBoxStyle.ApplicationModal, false, true, "");
                    return;
                }

                int i;

                for (i = 0; i <= (oCombo.Items.Count - 1); i++)
                    if (sInput.ToUpper() == oCombo.GetItemText(oCombo.Items[i]).ToUpper())
                    {
                        CMsgSrv.SysMsg("Field '" + sInput + " already exists", CHaMsgInfo.MsgType.Warning,
                            CHaMsgInfo.MsgPlace.StatusBar, MsgBoxStyle.ApplicationModal, false, true, "");
                        return;
                    }

                // The name is stored trimmed and in upper case; only an all-blank answer loops,
                // for example "   " becomes "" and the prompt opens again.
                sInput = sInput.Trim().ToUpper();
                bRet = sInput.Length > 0;
            } while (!(bRet));

            // The current cursor is saved so it can be restored after the field is added.
            Cursor nMouse = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            await QueuedTask.Run(async () =>
            {
                // Finds the layer of the given shape type and rebuilds its real path: the
                // workspace path is the text after the first "=" in the connection string, for
                // example "DATABASE=folder" gives "folder", and the dataset name is then appended.
                nLay = await CHaLayerSrv.GetLayerPathMapIndexEx(MapView.Active.Map, sLayer, (int)nShapeType);

                // If the layer is missing or has no standard data connection, sLayer keeps the
                // value passed in.
                if (nLay < 0)
                {
                    return;
                }

                var pLayer = (FeatureLayer)MapView.Active.Map.Layers[nLay];
                var pCIMDataConnection = pLayer.GetDataConnection();
                var pCIM = pCIMDataConnection as CIMStandardDataConnection;

                if (pCIM == null)
                {
                    return;
                }

                CHaWinAPI pApi = new CHaWinAPI();
                var pStr = new CHaStrHandle();

                string sWorkspaceConnectionString = pCIM.WorkspaceConnectionString;

                string sLayerName = pCIM.Dataset;
                string sDsPath = pStr.AfterFirstToken(sWorkspaceConnectionString, "=");

                sLayer = sDsPath + "\\" + sLayerName;

                if (pCIM.WorkspaceFactory == WorkspaceFactory.Shapefile)
                {
                    sLayer += ".shp";
                }
            });

            try
            {
                // After a successful add, all lists are rebuilt and the last ID item is selected,
                // on the basis that the new field is listed last.
                bRet = await CHaProGeoDBSrv.AddField(sLayer, sInput, sFieldType, sPrecision, sScale, sLength);

                if (bRet == true)
                {
                    await InitialControl();

                    oCombo.SelectedIndex = oCombo.Items.Count - 1;
                }
            }
            catch (Exception oEx)
            {
                // Errors thrown while adding the field go to the output window, and the cursor is
                // still restored afterwards.
                CMsgSrv.SysMsg("Error when creating new field: " + oEx.Message, CHaMsgInfo.MsgType.Warning,
                     CHaMsgInfo.MsgPlace.OutputWindow, MsgBoxStyle.ApplicationModal, false, true, "");
            }

            Cursor.Current = nMouse;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The Cancel button already carries DialogResult.Cancel, so closing here reports a
            // cancel to the caller.
            Close();
        }
    }
}
