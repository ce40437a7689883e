/*
 * Windows Forms dialog that gives each polygon of a chosen landuse layer a water duty value. It
 * sums the demand of the point features that intersect the polygon, scales the sum, and writes it
 * into a field of that polygon. Init copies settings from a CHaAllocInfo object into the controls.
 * Picking a layer refills the matching field list, and SaveData copies the controls back into the
 * same object before allocation or closing. Demand comes either from junction features, whose IDs
 * are looked up in the demand set's table, or from a numeric field on meter features, as chosen by
 * the radio buttons. All polygon updates run in one ArcGIS Pro EditOperation on the QueuedTask
 * thread and are then saved to the project.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Editing;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using NorvaTix.HaAllocSrv.Properties;
using NorvaTix.HaGUI;
using ZentaRio.Common;
using ZentaRio.HaMapSrv;
using ZentaRio.HaServices;
using HxLib = ZentaRio.Common.HxDll;
using HnMessageBox = Obvebex.Common.CHaMsgInfo;
using Obvebex.Common;
using System.Threading.Tasks;

namespace NorvaTix.HaAllocSrv
{
    /// <summary>
    /// Dialog whose controls mirror the water duty members of a CHaAllocInfo. Init must be awaited
    /// before the form is used, because the handlers read m_oAllocInfo without a null check.
    /// </summary>
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmAddonAllocatorWaterDuty : System.Windows.Forms.Form
    {
        /// <summary>
        /// Settings object handed in by Init and shared with the caller. ReadData reads it into the
        /// controls, SaveData overwrites its water duty members, and the allocation reads them back
        /// from here rather than from the controls.
        /// </summary>
        CHaAllocInfo m_oAllocInfo;

        #region Windows Form Designer generated code

        [System.Diagnostics.DebuggerNonUserCode()]
        public frmAddonAllocatorWaterDuty() : base()
        {
            InitializeComponent();
        }

        //Form overrides dispose to clean up the component list.
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool Disposing)
        {
            // The designer components are released only on an explicit dispose, while base.Dispose
            // runs in both cases.
            if (Disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(Disposing);
        }

        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;
        public System.Windows.Forms.ToolTip ToolTip1;
        public System.Windows.Forms.Button cmdClose;
        public System.Windows.Forms.Button cmdAllocateDmd;
        /// <summary>
        /// Scaling factor that multiplies every summed demand. The designer starts it at 1, so by
        /// default the written water duty equals the raw sum. Validation and SaveData read its
        /// Text, not its Value.
        /// </summary>
        private NumericUpDown txtScalingFactor;
        /// <summary>
        /// Designer layout. The Tag values 0 and 1 on the two demand source radio buttons are the
        /// codes that SaveData stores in m_nWDDemandSource and that optDemandSource_CheckedChanged
        /// tests. cmdClose is also the CancelButton, so Escape runs cmdClose_Click.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAddonAllocatorWaterDuty));
            this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.cmdClose = new System.Windows.Forms.Button();
            this.cmdAllocateDmd = new System.Windows.Forms.Button();
            this.Frame2 = new System.Windows.Forms.GroupBox();
            this.txtScalingFactor = new System.Windows.Forms.NumericUpDown();
            this.cmbWDField = new System.Windows.Forms.ComboBox();
            this.cmdNewMeterField = new System.Windows.Forms.Button();
            this.cmbLanduseLayer = new System.Windows.Forms.ComboBox();
            this.Label3 = new System.Windows.Forms.Label();
            this.lblJntFld = new System.Windows.Forms.Label();
            this.Label1 = new System.Windows.Forms.Label();
            this.Frame1 = new System.Windows.Forms.GroupBox();
            this.Picture1 = new System.Windows.Forms.Panel();
            this.optDemandSourceJnt = new System.Windows.Forms.RadioButton();
            this.optDemandSourceMeter = new System.Windows.Forms.RadioButton();
            this.cmbMeterLayer = new System.Windows.Forms.ComboBox();
            this.cmbDmdFld = new System.Windows.Forms.ComboBox();
            this.lblDemandFld = new System.Windows.Forms.Label();
            this.Frame2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtScalingFactor)).BeginInit();
            this.Frame1.SuspendLayout();
            this.Picture1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmdClose
            // 
            this.cmdClose.BackColor = System.Drawing.SystemColors.Control;
            this.cmdClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.cmdClose, "cmdClose");
            this.cmdClose.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdClose.Name = "cmdClose";
            this.cmdClose.UseVisualStyleBackColor = false;
            this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
            // 
            // cmdAllocateDmd
            // 
            this.cmdAllocateDmd.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.cmdAllocateDmd, "cmdAllocateDmd");
            this.cmdAllocateDmd.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdAllocateDmd.Name = "cmdAllocateDmd";
            this.cmdAllocateDmd.UseVisualStyleBackColor = false;
            this.cmdAllocateDmd.Click += new System.EventHandler(this.cmdAllocateDmd_Click);
            // 
            // Frame2
            // 
            this.Frame2.BackColor = System.Drawing.SystemColors.Control;
            this.Frame2.Controls.Add(this.txtScalingFactor);
            this.Frame2.Controls.Add(this.cmbWDField);
            this.Frame2.Controls.Add(this.cmdNewMeterField);
            this.Frame2.Controls.Add(this.cmbLanduseLayer);
            this.Frame2.Controls.Add(this.Label3);
            this.Frame2.Controls.Add(this.lblJntFld);
            this.Frame2.Controls.Add(this.Label1);
            this.Frame2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.Frame2, "Frame2");
            this.Frame2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Frame2.Name = "Frame2";
            this.Frame2.TabStop = false;
            // 
            // txtScalingFactor
            // 
            resources.ApplyResources(this.txtScalingFactor, "txtScalingFactor");
            this.txtScalingFactor.Name = "txtScalingFactor";
            this.txtScalingFactor.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // cmbWDField
            // 
            this.cmbWDField.BackColor = System.Drawing.SystemColors.Window;
            this.cmbWDField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbWDField, "cmbWDField");
            this.cmbWDField.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbWDField.Name = "cmbWDField";
            // 
            // cmdNewMeterField
            // 
            this.cmdNewMeterField.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.cmdNewMeterField, "cmdNewMeterField");
            this.cmdNewMeterField.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdNewMeterField.Name = "cmdNewMeterField";
            this.cmdNewMeterField.UseVisualStyleBackColor = false;
            this.cmdNewMeterField.Click += new System.EventHandler(this.cmdNewMeterField_Click);
            // 
            // cmbLanduseLayer
            // 
            this.cmbLanduseLayer.BackColor = System.Drawing.SystemColors.Window;
            this.cmbLanduseLayer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbLanduseLayer, "cmbLanduseLayer");
            this.cmbLanduseLayer.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbLanduseLayer.Name = "cmbLanduseLayer";
            this.cmbLanduseLayer.SelectedIndexChanged += new System.EventHandler(this.cmbLanduseLayer_SelectedIndexChanged);
            // 
            // Label3
            // 
            this.Label3.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Label3, "Label3");
            this.Label3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label3.Name = "Label3";
            // 
            // lblJntFld
            // 
            this.lblJntFld.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.lblJntFld, "lblJntFld");
            this.lblJntFld.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblJntFld.Name = "lblJntFld";
            // 
            // Label1
            // 
            this.Label1.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.Label1, "Label1");
            this.Label1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label1.Name = "Label1";
            // 
            // Frame1
            // 
            this.Frame1.BackColor = System.Drawing.SystemColors.Control;
            this.Frame1.Controls.Add(this.Picture1);
            this.Frame1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.Frame1, "Frame1");
            this.Frame1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Frame1.Name = "Frame1";
            this.Frame1.TabStop = false;
            // 
            // Picture1
            // 
            this.Picture1.BackColor = System.Drawing.SystemColors.Control;
            this.Picture1.Controls.Add(this.optDemandSourceJnt);
            this.Picture1.Controls.Add(this.optDemandSourceMeter);
            this.Picture1.Controls.Add(this.cmbMeterLayer);
            this.Picture1.Controls.Add(this.cmbDmdFld);
            this.Picture1.Controls.Add(this.lblDemandFld);
            resources.ApplyResources(this.Picture1, "Picture1");
            this.Picture1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Picture1.Name = "Picture1";
            this.Picture1.TabStop = true;
            // 
            // optDemandSourceJnt
            // 
            this.optDemandSourceJnt.BackColor = System.Drawing.SystemColors.Control;
            this.optDemandSourceJnt.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.optDemandSourceJnt, "optDemandSourceJnt");
            this.optDemandSourceJnt.Name = "optDemandSourceJnt";
            this.optDemandSourceJnt.TabStop = true;
            this.optDemandSourceJnt.Tag = 0;
            this.optDemandSourceJnt.UseVisualStyleBackColor = false;
            this.optDemandSourceJnt.CheckedChanged += new System.EventHandler(this.optDemandSource_CheckedChanged);
            // 
            // optDemandSourceMeter
            // 
            this.optDemandSourceMeter.BackColor = System.Drawing.SystemColors.Control;
            this.optDemandSourceMeter.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.optDemandSourceMeter, "optDemandSourceMeter");
            this.optDemandSourceMeter.Name = "optDemandSourceMeter";
            this.optDemandSourceMeter.TabStop = true;
            this.optDemandSourceMeter.Tag = 1;
            this.optDemandSourceMeter.UseVisualStyleBackColor = false;
            this.optDemandSourceMeter.CheckedChanged += new System.EventHandler(this.optDemandSource_CheckedChanged);
            // 
            // cmbMeterLayer
            // 
            this.cmbMeterLayer.BackColor = System.Drawing.SystemColors.Window;
            this.cmbMeterLayer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbMeterLayer, "cmbMeterLayer");
            this.cmbMeterLayer.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbMeterLayer.Name = "cmbMeterLayer";
            this.cmbMeterLayer.SelectedIndexChanged += new System.EventHandler(this.cmbMeterLayer_SelectedIndexChanged);
            // 
            // cmbDmdFld
            // 
            this.cmbDmdFld.BackColor = System.Drawing.SystemColors.Window;
            this.cmbDmdFld.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbDmdFld, "cmbDmdFld");
            this.cmbDmdFld.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cmbDmdFld.Name = "cmbDmdFld";
            // 
            // lblDemandFld
            // 
            this.lblDemandFld.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.lblDemandFld, "lblDemandFld");
            this.lblDemandFld.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblDemandFld.Name = "lblDemandFld";
            // 
            // frmAddonAllocatorWaterDuty
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.cmdClose;
            this.Controls.Add(this.cmdClose);
            this.Controls.Add(this.cmdAllocateDmd);
            this.Controls.Add(this.Frame2);
            this.Controls.Add(this.Frame1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAddonAllocatorWaterDuty";
            this.ShowInTaskbar = false;
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmAddonAllocatorWaterDuty_KeyUp);
            this.Frame2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.txtScalingFactor)).EndInit();
            this.Frame1.ResumeLayout(false);
            this.Picture1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        public System.Windows.Forms.ComboBox cmbWDField;
        public System.Windows.Forms.Button cmdNewMeterField;
        public System.Windows.Forms.ComboBox cmbLanduseLayer;
        public System.Windows.Forms.Label Label3;
        public System.Windows.Forms.Label lblJntFld;
        public System.Windows.Forms.Label Label1;
        public System.Windows.Forms.GroupBox Frame2;
        public System.Windows.Forms.RadioButton optDemandSourceJnt;
        public System.Windows.Forms.RadioButton optDemandSourceMeter;
        public System.Windows.Forms.ComboBox cmbMeterLayer;
        public System.Windows.Forms.ComboBox cmbDmdFld;
        public System.Windows.Forms.Label lblDemandFld;
        public System.Windows.Forms.Panel Picture1;
        public System.Windows.Forms.GroupBox Frame1;
        #endregion

        /// <summary>
        /// Always succeeds. It is the first step of Init, and a false result would skip control
        /// setup and reading.
        /// </summary>
        private bool InitData()
        {
            bool bResult = true;

            return bResult;
        }

        /// <summary>
        /// Fills the meter and polygon layer combos from the map, then checks the junction option
        /// so that optDemandSource_CheckedChanged disables the meter controls. ReadData may switch
        /// to meters afterwards if the stored source is 1.
        /// </summary>
        private async Task<bool> InitControl()
        {
            await mdlHaAllocSrv.PopulateMeterLyr(cmbMeterLayer);
            await CHaLayerSrv.PopulatePolyLyr(cmbLanduseLayer, true);
            optDemandSourceJnt.Checked = true;

            return true;
        }

        /// <summary>
        /// Direction switch: true copies the controls into m_oAllocInfo, false copies m_oAllocInfo
        /// into the controls.
        /// </summary>
        private bool UpdateData(bool bSaveValidate)
        {
            bool bResult = false;

            if (bSaveValidate)
            {
                bResult = SaveData();
            }
            else
            {
                bResult = ReadData();
            }

            return bResult;
        }

        /// <summary>
        /// Pushes the stored settings into the controls. Init runs this after InitControl, so the
        /// layer combos already hold the map's layers to select from. Any exception leaves the
        /// controls partly set and returns false.
        /// </summary>
        private bool ReadData()
        {
            bool bResult = false;
            CHaControl oControl;
            try
            {
                oControl = new CHaControl();
                // Meter source is code 1; any other stored value leaves the junction option
                // checked by InitControl.
                optDemandSourceMeter.Checked = m_oAllocInfo.m_nWDDemandSource == 1;
                oControl.SelectComboItem(cmbMeterLayer, m_oAllocInfo.m_sWDMeterLyr);
                oControl.SelectComboItem(cmbDmdFld, m_oAllocInfo.m_sWDDemandFld);
                oControl.SelectComboItem(cmbLanduseLayer, m_oAllocInfo.m_sWDLanduseLyr);
                oControl.SelectComboItem(cmbWDField, m_oAllocInfo.m_sWDWaterDutyFld);
                txtScalingFactor.Text = m_oAllocInfo.m_rWDScalingFactor.ToString();

                bResult = true;

            }
            catch (System.Exception)
            {
            }

            return bResult;
        }

        /// <summary>
        /// Copies the controls into m_oAllocInfo, taking combo Text, so an empty selection is
        /// stored as an empty string that cmdAllocateDmd checks by length. If any step throws it
        /// returns false, and the members assigned before that point stay overwritten.
        /// </summary>
        private bool SaveData()
        {
            bool bResult = false;
            CHaStrHandle oStr;
            try
            {
                bResult = false;
                oStr = new CHaStrHandle();
                // A checked meter option stores 1, otherwise 0 for junctions.
                m_oAllocInfo.m_nWDDemandSource = optDemandSourceMeter.Checked == true ? 1 : 0;
                m_oAllocInfo.m_sWDMeterLyr = cmbMeterLayer.Text;
                m_oAllocInfo.m_sWDDemandFld = cmbDmdFld.Text;

                m_oAllocInfo.m_sWDLanduseLyr = cmbLanduseLayer.Text;
                m_oAllocInfo.m_sWDWaterDutyFld = cmbWDField.Text;
                m_oAllocInfo.m_rWDScalingFactor = oStr.Str2Dbl(txtScalingFactor.Text);
                bResult = true;

            }
            catch (System.Exception)
            {
            }

            return bResult;
        }


        private void cmdCancel_Click()
        {
            Close();
        }
        /// <summary>
        /// Entry point the caller awaits before showing the form. It stores the settings object,
        /// then runs InitData, InitControl and ReadData in that order, each only if the previous
        /// step returned true.
        /// </summary>
        public async Task<bool> Init(CHaAllocInfo oAllocInfo)
        {
            bool bResult;
            m_oAllocInfo = oAllocInfo;
            bResult = InitData();
            if (bResult == true)
            {
                bResult = await InitControl();
            }
            if (bResult == true)
            {
                bResult = UpdateData(false);
            }
            return bResult;
        }

        /// <summary>
        /// Reloads the water duty field list from the newly chosen landuse layer. The layer is
        /// resolved by name in the focus map with type argument 4, the same call cmdAllocateDmd
        /// uses for it. An empty combo, no selection, no map or an unknown layer leave the field
        /// list untouched.
        /// </summary>
        public async void cmbLanduseLayer_SelectedIndexChanged(object eventSender, EventArgs eventArgs)
        {
            if (cmbLanduseLayer.Items.Count < 1)
            {
                return;
            }
            if (cmbLanduseLayer.SelectedIndex < 0)
            {
                return;
            }
            Map pMap;
            pMap = CHaMapSrv.Instance.GetAoFocusMap();
            if (pMap is null)
            {
                return;
            }
            string sLanduseLyr = cmbLanduseLayer.Text;
            int i = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sLanduseLyr, 4, "");
            if (i < 0)
            {
                return;
            }
            IReadOnlyList<ArcGIS.Core.Data.Field> oFields;
            // The cast relies on the map entry at that index being a FeatureLayer.
            oFields = await CHaLayerSrv.GetFields((FeatureLayer)pMap.Layers[i]);
            if (oFields is not null)
            {
                // The list is cleared only when fields came back, so a null result keeps the
                // previous layer's names.
                cmbWDField.Items.Clear();
                // The loop reuses i, which held the layer index until the cast above.
                for (i = 0; i <= oFields.Count - 1; i++)
                {
                    cmbWDField.Items.Add(oFields[i].Name);
                }
            }
            var oControl = new CHaControl();
            // select the first item
            if (cmbWDField.Items.Count > 0)
            {
                // Prefers the field named HX_WD, the default name cmdNewMeterField creates, else
                // the first field. Example: with fields OBJECTID, SHAPE and HX_WD, index 2 is
                // selected.
                int nIndex = oControl.FindTextInCombo(cmbWDField, "HX_WD");
                if (nIndex >= 0)
                {
                    cmbWDField.SelectedIndex = nIndex;
                }
                else
                {
                    cmbWDField.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Mirror of the landuse handler for the meter layer. It resolves the layer with type
        /// argument 1, refills cmbDmdFld and prefers a field named HX_DMD.
        /// </summary>
        public async void cmbMeterLayer_SelectedIndexChanged(object eventSender, EventArgs eventArgs)
        {
            if (cmbMeterLayer.Items.Count < 1)
            {
                return;
            }
            if (cmbMeterLayer.SelectedIndex < 0)
            {
                return;
            }
            Map pMap;
            pMap = CHaMapSrv.Instance.GetAoFocusMap();
            if (pMap is null)
            {
                return;
            }
            // Name of the selected meter layer, as shown in the list.
            string sMeterLyr = this.cmbMeterLayer.GetItemText(this.cmbMeterLayer.Items[this.cmbMeterLayer.SelectedIndex]);
            int i = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sMeterLyr, 1, "");
            if (i < 0)
            {
                return;
            }
            IReadOnlyList<ArcGIS.Core.Data.Field> oFields;
            oFields = await CHaLayerSrv.GetFields((FeatureLayer)pMap.Layers[i]);
            if (oFields is not null)
            {
                cmbDmdFld.Items.Clear();
                for (i = 0; i <= oFields.Count - 1; i++)
                {
                    cmbDmdFld.Items.Add(oFields[i].Name);
                }
            }
            var oControl = new CHaControl();
            // select the first item
            if (cmbDmdFld.Items.Count > 0)
            {
                int nIndex = oControl.FindTextInCombo(cmbDmdFld, "HX_DMD");
                if (nIndex >= 0)
                {
                    cmbDmdFld.SelectedIndex = nIndex;
                }
                else
                {
                    cmbDmdFld.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Runs the allocation: validates and saves the form, resolves the landuse and source
        /// layers, then for each landuse polygon sums the demand of the intersecting source
        /// features, multiplies by the scaling factor and writes the result. A missing map, an
        /// empty landuse class, a missing demand table or a missing field each return without a
        /// message.
        /// </summary>
        public async void cmdAllocateDmd_Click(object eventSender, EventArgs eventArgs)
        {
            int i;
            FeatureLayer pLayer;
            XDBTable oTable = null;
            int nCounter;
            Map pMap;

            // save data
            if (IsInputValid() == false)
            {
                return;
            }
            // Saving first means the checks below and the edit loop read their settings from
            // m_oAllocInfo.
            SaveData();

            // landuse layer check
            if (m_oAllocInfo.m_sWDLanduseLyr.Length < 1)
            {
                CMsgSrv.SysMsg(Resources.STR_PLEASE_SELECT_LANDUSE_LAYER);
                return;
            }
            // A meter layer is required only for meter source; junction source gets its layer from
            // the model service.
            if (m_oAllocInfo.m_nWDDemandSource == 1 && m_oAllocInfo.m_sWDMeterLyr.Length < 1)
            {
                CMsgSrv.SysMsg(Resources.STR_PLEASE_SELECT_METER_LAYER1);
                return;
            }
            pMap = CHaMapSrv.Instance.GetAoFocusMap();
            if (pMap is null)
            {
                return;
            }
            FeatureLayer pLanduseLayer;
            // Find the given layer
            int nIndex = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, m_oAllocInfo.m_sWDLanduseLyr, 4, "");
            if (nIndex < 0)
            {
                CMsgSrv.SysMsg(Resources.STR_COULD_NOT_FIND_LANDUSE_LAYER);
                return;
            }
            pLanduseLayer = (FeatureLayer)pMap.Layers[nIndex];
            // if demand is from a meter, find the meter layer
            if (m_oAllocInfo.m_nWDDemandSource == 1)
            {
                i = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, m_oAllocInfo.m_sWDMeterLyr, 1, "");
                if (i < 0)
                {
                    CMsgSrv.SysMsg(Resources.STR_COULD_NOT_FIND_METER_LAYER);
                    return;
                }
                pLayer = (FeatureLayer)pMap.Layers[i];
            }
            // else find the junction layer
            else
            {
                // The junction layer is found by the model's base junction element type, not by a
                // name the user picked.
                pLayer = (FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap, CHaModelBaseSrv.glBaseJctElm, "");
            }
            nCounter = 0;

            var pLanduseFeatureClass = await CHaLayerSrv.GetFeatureClass(pLanduseLayer);

            // Zero polygons ends here, before the progress bar is started.
            int nTotalFeatures = await CHaLayerSrv.GetCount(pLanduseFeatureClass);
            if (nTotalFeatures < 1)
            {
                return;
            }

            try
            {
                // The bar's range is the polygon count. The finally block resets it on every exit
                // from the try, including the early returns.
                CHaProgressBarSrv.Instance.InitProBar(Resources.STR_CALCULATING_WATER_DUTY, 0, nTotalFeatures);

                // open demand table
                if (m_oAllocInfo.m_nWDDemandSource == 0)
                {
                    // Junction demand is not stored on the features but in the current demand
                    // set's table, which is sought by junction ID. The table is opened once for
                    // the whole run.
                    oTable = CHaXDBSrv.Instance.OpenTable(mdlHaAllocSrv.GetDemandTablePath(m_oAllocInfo.m_sDemandSet));
                    if (oTable is null)
                    {
                        return;
                    }
                }

                // get next landuse feature
                RowCursor pLanuseFeatureCursor = null;
                ArcGIS.Core.Data.Feature pLanduseFeature = null;
                ArcGIS.Core.Data.FeatureClass pFeatureClass;

                // Cursor over all polygons (null filter). Its first row is read on the QueuedTask
                // thread as ArcGIS Pro data access requires, and the edit loop continues this same
                // cursor.
                pLanuseFeatureCursor = await CHaLayerSrv.TableSearch(pLanduseFeatureClass, null);
                await QueuedTask.Run(() =>
                {
                    if (pLanuseFeatureCursor.MoveNext())
                    {
                        pLanduseFeature = (ArcGIS.Core.Data.Feature)pLanuseFeatureCursor.Current;
                    }
                });


                // No first row means there is nothing to allocate.
                if (pLanduseFeature is null)
                {
                    return;
                }

                // find the water duty field
                int nDmdFldIndex = await CHaLayerSrv.FindField(pLanduseFeatureClass, m_oAllocInfo.m_sWDWaterDutyFld);
                // Index of the water duty field on the landuse class, used for every write; if the
                // field is not found, nothing is written.
                if (nDmdFldIndex < 0)
                {
                    return;
                }

                pFeatureClass = null;
                // All remaining work runs on the QueuedTask thread, where the feature class
                // definition, the edit operation and the cursors are used.
                await QueuedTask.Run(async () =>
                {
                    string rDemand = null;
                    ArcGIS.Core.Geometry.Geometry oPoly = null;
                    RowCursor pFeatureCursor = null;
                    using (ArcGIS.Core.Data.FeatureClassDefinition pFieldDesc = pLanduseFeatureClass.GetDefinition())
                    {
                        // The field is matched by substring: the first field whose name contains
                        // the chosen name is tested, so HX_WD would also match HX_WD2 if that came
                        // first. A read-only field stops the run before any edit and releases the
                        // cursor and the class.
                        if (pFieldDesc.GetFields().First(x => x.Name.Contains(m_oAllocInfo.m_sWDWaterDutyFld)).IsEditable is false)
                        {
                            if (pLanuseFeatureCursor is not null)
                            {
                                pLanuseFeatureCursor.Dispose();
                            }
                            pLanuseFeatureCursor = null;
                            if (pLanduseFeatureClass is not null)
                            {
                                pLanduseFeatureClass.Dispose();
                            }
                            pLanduseFeatureClass = null;
                            CMsgSrv.SysMsg(Resources.STR_INVALID_FIELD_NAME);
                            return;
                        }
                    }

                    // The source class is the meter or junction layer chosen above and is searched
                    // once per polygon.
                    pFeatureClass = await CHaLayerSrv.GetFeatureClass(pLayer);
                    var oEditOp = new EditOperation();
                    // Every Store happens inside this callback, so the whole pass over the
                    // polygons is one edit operation on the landuse class passed as the second
                    // argument.
                    oEditOp.Callback(context =>
                    {
                        // Walks the polygon cursor from the row already read. Polygons without a
                        // shape or search cursor are skipped but still counted.
                        while (pLanduseFeature is not null)
                        {
                            oPoly = pLanduseFeature.GetShape();
                            if (oPoly is not null)
                            {
                                // Waits on the search task through Result because the callback is
                                // synchronous. It finds the source features that intersect the
                                // polygon.
                                pFeatureCursor = CHaMapSelection.SpatialSearchFeaturesEx(pFeatureClass,
                                    oPoly, ArcGIS.Core.Data.SpatialRelationship.Intersects).Result;
                                if (pFeatureCursor is not null)
                                {
                                    if (m_oAllocInfo.m_nWDDemandSource == 0)
                                    {
                                        rDemand = "" + GetJntDemands(oTable, pFeatureCursor);
                                    }
                                    else
                                    {
                                        rDemand = "" + GetMeterDmd(m_oAllocInfo.m_sWDDemandFld, pFeatureCursor);
                                    }
                                    // The sum is turned into text, parsed back, scaled and stored
                                    // as text in the field. Example: junction demands 2 and 3 give
                                    // 5, and a factor of 1.5 writes 7.5. A polygon with no
                                    // intersecting features writes 0.
                                    rDemand = Convert.ToString(double.Parse(rDemand) * m_oAllocInfo.m_rWDScalingFactor);
                                    pLanduseFeature[nDmdFldIndex] = rDemand;
                                    pLanduseFeature.Store();

                                    pFeatureCursor.Dispose();
                                    pFeatureCursor = null;
                                }
                            }
                            pLanuseFeatureCursor.MoveNext();
                            // The next row is taken from Current after MoveNext, and the loop
                            // stops once this cast yields null.
                            pLanduseFeature = (ArcGIS.Core.Data.Feature)pLanuseFeatureCursor.Current;
                            nCounter++;
                        }
                    }, pLanduseFeatureClass);
                    // Execute applies the callback. Its result and error message are read before
                    // the classes and the cursor are released below.
                    var bResult = oEditOp.Execute();
                    var bResultStr = oEditOp.ErrorMessage;

                    if (pFeatureClass is not null)
                    {
                        pFeatureClass.Dispose();
                    }
                    pFeatureClass = null;
                    if (pLanuseFeatureCursor is not null)
                    {
                        pLanuseFeatureCursor.Dispose();
                    }
                    pLanuseFeatureCursor = null;
                    if (pLanduseFeatureClass is not null)
                    {
                        pLanduseFeatureClass.Dispose();
                    }
                    pLanduseFeatureClass = null;

                    // On failure the edit operation's message is shown and nothing is saved.
                    if (bResult == false)
                    {
                        CMsgSrv.SysMsg(bResultStr);
                        return;
                    }

                    // Successful edits are saved to the project before the completion message.
                    await ArcGIS.Desktop.Core.Project.Current.SaveEditsAsync();
                    MessageBox.Show(Resources.STR_CALCULATION_COMPLETED);

                });
            }
            catch
            {
            }
            finally
            {
                // Runs after every path through the try, including exceptions the empty catch
                // absorbs. The demand table is reset only if it was opened.
                CHaProgressBarSrv.Instance.ResetProBar();
                if (oTable is not null)
                {
                    oTable.Reset();
                }
                oTable = null;
            }
        }

        /// <summary>
        /// Sums the demand set totals of every junction on the cursor. Each junction ID is read as
        /// a string from field index 2 and sought in the demand table, and junctions without a
        /// matching record add nothing. A null or empty cursor gives 0.
        /// </summary>
        private double GetJntDemands(XDBTable oTable, ArcGIS.Core.Data.RowCursor pFeatureCursor)
        {
            double functionReturnValue = 0;
            HnRecord oRecord = new HnRecord();
            string rJctID;
            double rTotalDmd;
            if (pFeatureCursor is null)
            {
                return functionReturnValue;
            }
            if (pFeatureCursor.MoveNext() == false)
            {
                return functionReturnValue;
            }
            ArcGIS.Core.Data.Feature pJntFeature = (ArcGIS.Core.Data.Feature)pFeatureCursor.Current;
            if (pJntFeature is null)
            {
                return functionReturnValue;
            }
            rTotalDmd = 0;
            // Get  nodes demand
            while (pJntFeature is not null)
            {
                rJctID = (string)pJntFeature[2];
                if (oTable.SeekRecord(rJctID, oRecord, DBConst.XDBRecAccept.RECACCEPT_SIMILAR, true))
                {
                    rTotalDmd = rTotalDmd + mdlHaAllocSrv.GetTotalRecDemand(oRecord);
                }
                pFeatureCursor.MoveNext();
                pJntFeature = (ArcGIS.Core.Data.Feature)pFeatureCursor.Current;
            }
            functionReturnValue = rTotalDmd;
            return functionReturnValue;

        }

        // Note that the first field in the meter layer should be the meter ID.
        private double GetMeterDmd(string sDemdField, ArcGIS.Core.Data.RowCursor pFeatureCursor)
        {
            // Sums the named numeric field over every meter on the cursor. Example: meters holding
            // 1.2 and 0.8 give 2.0. A null or empty cursor gives 0.
            double functionReturnValue = 0;
            ArcGIS.Core.Data.Feature pFeature;
            int nDmdFldIndex;
            double rTotalDmd;
            if (pFeatureCursor is null)
            {
                return functionReturnValue;
            }
            if (pFeatureCursor.MoveNext() == false)
            {
                return functionReturnValue;
            }
            pFeature = (ArcGIS.Core.Data.Feature)pFeatureCursor.Current;
            if (pFeature is null)
            {
                return functionReturnValue;
            }
            nDmdFldIndex = pFeature.FindField(sDemdField);
            // Zero is rejected along with negative results, so a demand field in the first
            // position yields 0.
            if (nDmdFldIndex <= 0)
            {
                return functionReturnValue;
            }
            // Get  demand
            rTotalDmd = 0;
            while (pFeature is not null)
            {
                rTotalDmd = rTotalDmd + Convert.ToDouble(pFeature[nDmdFldIndex]);
                pFeatureCursor.MoveNext();
                pFeature = (ArcGIS.Core.Data.Feature)pFeatureCursor.Current;
            }
            functionReturnValue = rTotalDmd;
            return functionReturnValue;

        }

        /// <summary>
        /// Validates and saves before closing, so settings changed in the dialog reach m_oAllocInfo
        /// even without running the allocation. Invalid scaling text moves focus back to that box.
        /// </summary>
        public void cmdClose_Click(object eventSender, EventArgs eventArgs)
        {
            if (IsInputValid() == false)
            {
                return;
            }
            SaveData();
            Close();
        }

        /// <summary>
        /// Asks the helper to add a DOUBLE field named HX_WD to the chosen landuse polygon layer,
        /// passing cmbWDField. The name matches the one the landuse handler preselects.
        /// </summary>
        public async void cmdNewMeterField_Click(object eventSender, EventArgs eventArgs)
        {
            await mdlHaAllocSrv.AddNewFieldCombo(cmbWDField, cmbLanduseLayer.Text, "HX_WD", esriGeometryType.esriGeometryPolygon,
                "DOUBLE", "15", "5");
        }

        /// <summary>
        /// Shared by both radio buttons, and only the one becoming checked acts. Its Tag enables
        /// the meter layer and demand field controls for 1 and disables them for 0.
        /// </summary>
        public void optDemandSource_CheckedChanged(object eventSender, EventArgs eventArgs)
        {
            RadioButton oOption = (RadioButton)eventSender;
            if (oOption.Checked == true)
            {
                short nIndex = Convert.ToInt16(oOption.Tag);
                cmbMeterLayer.Enabled = nIndex == 1;
                lblDemandFld.Enabled = nIndex == 1;
                cmbDmdFld.Enabled = nIndex == 1;
            }
        }

        /// <summary>
        /// Only the scaling factor text is checked, and the helper receives the error message
        /// resource. On failure, focus moves to the box.
        /// </summary>
        private bool IsInputValid()
        {
            bool functionReturnValue = false;

            if (CHaEditingSrv.IsTextInputValid(txtScalingFactor.Text, false, Resources.STR_INVALID_SCALING_FACTOR, true) == false)
            {
                txtScalingFactor.Focus();
                return functionReturnValue;
            }
            functionReturnValue = true;

            return functionReturnValue;

        }

        /// <summary>
        /// F1 opens the help file named in m_oAllocInfo through the HxDll help call, using this
        /// dialog's window handle.
        /// </summary>
        public void frmAddonAllocatorWaterDuty_KeyUp(object eventSender, KeyEventArgs eventArgs)
        {
            if (eventArgs.KeyCode == Keys.F1)
            {
                HxLib.Hx_RunHelpEx(Handle, m_oAllocInfo.m_sHelpFile, 15, 1804);
            }

        }
    }
}
