/*
 * Shows a dialog that edits the hydrant and valve layer settings held in a CHaUDFInfo object. Init
 * keeps the object, fills the layer combos and the three selection-set combos, then copies the
 * stored values into the controls while m_bInit keeps the layer-change handlers quiet. Choosing a
 * layer reloads that layer's field lists and preselects standard field names. OK and each
 * set-symbol button first copy the controls back into the object through SaveData; OK then sets
 * m_bOk and closes. The radio buttons' Tag values decide which group of controls is enabled and
 * match the stored valve option numbers.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Threading.Tasks;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Core.Classes;

using Microsoft.VisualBasic;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Core.CIM;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using Obvebex.HaTools;
using ZentaRio.HaMapSrv;
using ZentaRio.Common;
using NorvaTix.HaUDFSrv.Properties;

namespace NorvaTix.HaUDFSrv
{
	internal class frmSetLayers : System.Windows.Forms.Form
	{
		/// <summary>
		/// Init and Cancel set this to false, and only cmdOK_Click sets it to true after SaveData.
		/// cmdOK has no DialogResult set in InitializeComponent, so this flag, not the dialog
		/// result, records that OK was pressed.
		/// </summary>
		public bool m_bOk; // User presses OK to change
		/// <summary>
		/// The object passed to Init. ReadData reads from it and SaveData writes the control values
		/// straight back into it.
		/// </summary>
		private CHaUDFInfo m_oUDFInfo;
		private CHaDataCombo m_oDataCombo; // Selection set data combo object
		private CHaDataCombo m_oJunctionValveDataCombo; // Selection set data combo object for junction valve
		private CHaDataCombo m_oControlValveDataCombo; // Selection set data combo object for control valve
		/// <summary>
		/// It is true only while Init runs. The layer combo handlers return early then, and
		/// ReadData reloads the field lists itself in a fixed order.
		/// </summary>
		private bool m_bInit = false; // Flag indicates form has been initialized
		#region Explicit member variable declarations


		public System.Windows.Forms.ToolTip ToolTip1;
		public CheckBox chkListLabelingID;
		public Button cmdCancel;
		public Button cmdOK;
		public GroupBox Frame2;
		public ComboBox cmbValveLayer;
		public ComboBox cmbVavleIDFld;
		public Button cmdSetJunctionValveSym;
		public RadioButton optValveLayerExternal;
		public ComboBox cmbControlValveSelSet;
		public Button cmdControlValveSelSet;
		public RadioButton optValveLayerJntSelSet;
		public ComboBox cmbValveLabelingFld;
		public Button cmdSetControlValveSelSet;
		public Label lblValveIDFld;
		public Button cmdJunctionValveSelSet;
		public RadioButton optValveLayerValveSelSet;
		public Label Label2;
		public ComboBox cmbJunctionValveSelSet;
		public ComboBox cmbValvePipeIDFld;
		public CheckBox chkValvePipe;
		public Label lblValvePipeIDFld;
		public GroupBox Frame1;
		public ComboBox cmbSelSet;
		public ComboBox cmbHydrantLayer;
		public ComboBox cmbHydrantIDFld;
		public RadioButton optHydrantLayerExternal;
		public RadioButton optHydrantLayerSelSet;
		public Button cmdSelSet;
		public Button cmdSetHydrantSymbol;
		public ComboBox cmbHydrantLabelingFld;
		public Label lblHydrantIDFld;
		public Label Label1;
		public ComboBox cmbHydrantPipeIDFld;
		public Label lblHydrantPipeIDFld;
        private System.ComponentModel.IContainer components;
        #endregion

        [DebuggerNonUserCode]
        public frmSetLayers()
        {
            InitializeComponent();
        }

        [DebuggerNonUserCode]
        protected override void Dispose(bool Disposing)
        {
            if (Disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(Disposing);
        }

        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSetLayers));
            ToolTip1 = new System.Windows.Forms.ToolTip(components);
            chkListLabelingID = new CheckBox();
            cmdCancel = new Button();
            cmdOK = new Button();
            Frame2 = new GroupBox();
            cmbValveLayer = new ComboBox();
            cmbVavleIDFld = new ComboBox();
            cmdSetJunctionValveSym = new Button();
            optValveLayerExternal = new RadioButton();
            cmbControlValveSelSet = new ComboBox();
            cmdControlValveSelSet = new Button();
            optValveLayerJntSelSet = new RadioButton();
            cmbValveLabelingFld = new ComboBox();
            cmdSetControlValveSelSet = new Button();
            lblValveIDFld = new Label();
            cmdJunctionValveSelSet = new Button();
            optValveLayerValveSelSet = new RadioButton();
            Label2 = new Label();
            cmbJunctionValveSelSet = new ComboBox();
            cmbValvePipeIDFld = new ComboBox();
            lblValvePipeIDFld = new Label();
            chkValvePipe = new CheckBox();
            Frame1 = new GroupBox();
            cmbSelSet = new ComboBox();
            cmbHydrantPipeIDFld = new ComboBox();
            lblHydrantPipeIDFld = new Label();
            cmbHydrantLayer = new ComboBox();
            lblHydrantIDFld = new Label();
            cmbHydrantIDFld = new ComboBox();
            Label1 = new Label();
            cmdSetHydrantSymbol = new Button();
            optHydrantLayerExternal = new RadioButton();
            cmbHydrantLabelingFld = new ComboBox();
            cmdSelSet = new Button();
            optHydrantLayerSelSet = new RadioButton();
            Frame2.SuspendLayout();
            Frame1.SuspendLayout();
            this.SuspendLayout();
            //
            // chkListLabelingID
            //
            chkListLabelingID.BackColor = SystemColors.Control;
            resources.ApplyResources(chkListLabelingID, "chkListLabelingID");
            chkListLabelingID.ForeColor = SystemColors.ControlText;
            chkListLabelingID.Name = "chkListLabelingID";
            chkListLabelingID.UseVisualStyleBackColor = false;
            //
            // cmdCancel
            //
            cmdCancel.BackColor = SystemColors.Control;
            cmdCancel.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(cmdCancel, "cmdCancel");
            cmdCancel.ForeColor = SystemColors.ControlText;
            cmdCancel.Name = "cmdCancel";
            cmdCancel.UseVisualStyleBackColor = false;
            cmdCancel.Click += new System.EventHandler(cmdCancel_Click);
            //
            // cmdOK
            //
            cmdOK.BackColor = SystemColors.Control;
            resources.ApplyResources(cmdOK, "cmdOK");
            cmdOK.ForeColor = SystemColors.ControlText;
            cmdOK.Name = "cmdOK";
            cmdOK.UseVisualStyleBackColor = false;
            cmdOK.Click += new System.EventHandler(cmdOK_Click);
            //
            // Frame2
            //
            resources.ApplyResources(Frame2, "Frame2");
            Frame2.BackColor = SystemColors.Control;
            Frame2.Controls.Add(cmbValveLayer);
            Frame2.Controls.Add(cmbVavleIDFld);
            Frame2.Controls.Add(cmdSetJunctionValveSym);
            Frame2.Controls.Add(optValveLayerExternal);
            Frame2.Controls.Add(cmbControlValveSelSet);
            Frame2.Controls.Add(cmdControlValveSelSet);
            Frame2.Controls.Add(optValveLayerJntSelSet);
            Frame2.Controls.Add(cmbValveLabelingFld);
            Frame2.Controls.Add(cmdSetControlValveSelSet);
            Frame2.Controls.Add(lblValveIDFld);
            Frame2.Controls.Add(cmdJunctionValveSelSet);
            Frame2.Controls.Add(optValveLayerValveSelSet);
            Frame2.Controls.Add(Label2);
            Frame2.Controls.Add(cmbJunctionValveSelSet);
            Frame2.Controls.Add(cmbValvePipeIDFld);
            Frame2.Controls.Add(lblValvePipeIDFld);
            Frame2.Controls.Add(chkValvePipe);
            Frame2.FlatStyle = FlatStyle.System;
            Frame2.ForeColor = SystemColors.ControlText;
            Frame2.Name = "Frame2";
            Frame2.TabStop = false;
            //
            // cmbValveLayer
            //
            resources.ApplyResources(cmbValveLayer, "cmbValveLayer");
            cmbValveLayer.BackColor = SystemColors.Window;
            cmbValveLayer.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbValveLayer.ForeColor = SystemColors.WindowText;
            cmbValveLayer.Name = "cmbValveLayer";
            cmbValveLayer.SelectedIndexChanged += new System.EventHandler(cmbValveLayer_SelectedIndexChanged);
            //
            // cmbVavleIDFld
            //
            cmbVavleIDFld.BackColor = SystemColors.Window;
            cmbVavleIDFld.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(cmbVavleIDFld, "cmbVavleIDFld");
            cmbVavleIDFld.ForeColor = SystemColors.WindowText;
            cmbVavleIDFld.Name = "cmbVavleIDFld";
            //
            // cmdSetJunctionValveSym
            //
            cmdSetJunctionValveSym.BackColor = SystemColors.Control;
            resources.ApplyResources(cmdSetJunctionValveSym, "cmdSetJunctionValveSym");
            cmdSetJunctionValveSym.ForeColor = SystemColors.ControlText;
            cmdSetJunctionValveSym.Name = "cmdSetJunctionValveSym";
            cmdSetJunctionValveSym.UseVisualStyleBackColor = false;
            cmdSetJunctionValveSym.Click += new System.EventHandler(cmdSetJunctionValveSym_Click);
            //
            // optValveLayerExternal
            //
            optValveLayerExternal.BackColor = SystemColors.Control;
            optValveLayerExternal.ForeColor = SystemColors.ControlText;
            resources.ApplyResources(optValveLayerExternal, "optValveLayerExternal");
            optValveLayerExternal.Name = "optValveLayerExternal";
            optValveLayerExternal.TabStop = true;
            optValveLayerExternal.Tag = 0;
            optValveLayerExternal.UseVisualStyleBackColor = false;
            optValveLayerExternal.CheckedChanged += new System.EventHandler(optValveLayer_CheckedChanged);
            //
            // cmbControlValveSelSet
            //
            cmbControlValveSelSet.BackColor = SystemColors.Window;
            cmbControlValveSelSet.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(cmbControlValveSelSet, "cmbControlValveSelSet");
            cmbControlValveSelSet.ForeColor = SystemColors.WindowText;
            cmbControlValveSelSet.Name = "cmbControlValveSelSet";
            //
            // cmdControlValveSelSet
            //
            cmdControlValveSelSet.BackColor = SystemColors.Control;
            resources.ApplyResources(cmdControlValveSelSet, "cmdControlValveSelSet");
            cmdControlValveSelSet.ForeColor = SystemColors.ControlText;
            cmdControlValveSelSet.Name = "cmdControlValveSelSet";
            cmdControlValveSelSet.UseVisualStyleBackColor = false;
            cmdControlValveSelSet.Click += new System.EventHandler(cmdControlValveSelSet_Click);
            //
            // optValveLayerJntSelSet
            //
            optValveLayerJntSelSet.BackColor = SystemColors.Control;
            optValveLayerJntSelSet.ForeColor = SystemColors.ControlText;
            resources.ApplyResources(optValveLayerJntSelSet, "optValveLayerJntSelSet");
            optValveLayerJntSelSet.Name = "optValveLayerJntSelSet";
            optValveLayerJntSelSet.TabStop = true;
            optValveLayerJntSelSet.Tag = 1;
            optValveLayerJntSelSet.UseVisualStyleBackColor = false;
            optValveLayerJntSelSet.CheckedChanged += new System.EventHandler(optValveLayer_CheckedChanged);
            //
            // cmbValveLabelingFld
            //
            cmbValveLabelingFld.BackColor = SystemColors.Window;
            cmbValveLabelingFld.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(cmbValveLabelingFld, "cmbValveLabelingFld");
            cmbValveLabelingFld.ForeColor = SystemColors.WindowText;
            cmbValveLabelingFld.Name = "cmbValveLabelingFld";
            //
            // cmdSetControlValveSelSet
            //
            cmdSetControlValveSelSet.BackColor = SystemColors.Control;
            resources.ApplyResources(cmdSetControlValveSelSet, "cmdSetControlValveSelSet");
            cmdSetControlValveSelSet.ForeColor = SystemColors.ControlText;
            cmdSetControlValveSelSet.Name = "cmdSetControlValveSelSet";
            cmdSetControlValveSelSet.UseVisualStyleBackColor = false;
            cmdSetControlValveSelSet.Click += new System.EventHandler(cmdSetControlValveSelSet_Click);
            //
            // lblValveIDFld
            //
            lblValveIDFld.BackColor = SystemColors.Control;
            resources.ApplyResources(lblValveIDFld, "lblValveIDFld");
            lblValveIDFld.ForeColor = SystemColors.ControlText;
            lblValveIDFld.Name = "lblValveIDFld";
            //
            // cmdJunctionValveSelSet
            //
            cmdJunctionValveSelSet.BackColor = SystemColors.Control;
            resources.ApplyResources(cmdJunctionValveSelSet, "cmdJunctionValveSelSet");
            cmdJunctionValveSelSet.ForeColor = SystemColors.ControlText;
            cmdJunctionValveSelSet.Name = "cmdJunctionValveSelSet";
            cmdJunctionValveSelSet.UseVisualStyleBackColor = false;
            cmdJunctionValveSelSet.Click += new System.EventHandler(cmdJunctionValveSelSet_Click);
            //
            // optValveLayerValveSelSet
            //
            optValveLayerValveSelSet.BackColor = SystemColors.Control;
            optValveLayerValveSelSet.ForeColor = SystemColors.ControlText;
            resources.ApplyResources(optValveLayerValveSelSet, "optValveLayerValveSelSet");
            optValveLayerValveSelSet.Name = "optValveLayerValveSelSet";
            optValveLayerValveSelSet.TabStop = true;
            optValveLayerValveSelSet.Tag = 2;
            optValveLayerValveSelSet.UseVisualStyleBackColor = false;
            optValveLayerValveSelSet.CheckedChanged += new System.EventHandler(optValveLayer_CheckedChanged);
            //
            // Label2
            //
            Label2.BackColor = SystemColors.Control;
            resources.ApplyResources(Label2, "Label2");
            Label2.ForeColor = SystemColors.ControlText;
            Label2.Name = "Label2";
            //
            // cmbJunctionValveSelSet
            //
            cmbJunctionValveSelSet.BackColor = SystemColors.Window;
            cmbJunctionValveSelSet.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(cmbJunctionValveSelSet, "cmbJunctionValveSelSet");
            cmbJunctionValveSelSet.ForeColor = SystemColors.WindowText;
            cmbJunctionValveSelSet.Name = "cmbJunctionValveSelSet";
            //
            // cmbValvePipeIDFld
            //
            cmbValvePipeIDFld.BackColor = SystemColors.Window;
            cmbValvePipeIDFld.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(cmbValvePipeIDFld, "cmbValvePipeIDFld");
            cmbValvePipeIDFld.ForeColor = SystemColors.WindowText;
            cmbValvePipeIDFld.Name = "cmbValvePipeIDFld";
            //
            // lblValvePipeIDFld
            //
            lblValvePipeIDFld.BackColor = SystemColors.Control;
            resources.ApplyResources(lblValvePipeIDFld, "lblValvePipeIDFld");
            lblValvePipeIDFld.ForeColor = SystemColors.ControlText;
            lblValvePipeIDFld.Name = "lblValvePipeIDFld";
            //
            // chkValvePipe
            //
            chkValvePipe.BackColor = SystemColors.Control;
            resources.ApplyResources(chkValvePipe, "chkValvePipe");
            chkValvePipe.ForeColor = SystemColors.ControlText;
            chkValvePipe.Name = "chkValvePipe";
            chkValvePipe.UseVisualStyleBackColor = false;
            //
            // Frame1
            //
            resources.ApplyResources(Frame1, "Frame1");
            Frame1.BackColor = SystemColors.Control;
            Frame1.Controls.Add(cmbSelSet);
            Frame1.Controls.Add(cmbHydrantPipeIDFld);
            Frame1.Controls.Add(lblHydrantPipeIDFld);
            Frame1.Controls.Add(cmbHydrantLayer);
            Frame1.Controls.Add(lblHydrantIDFld);
            Frame1.Controls.Add(cmbHydrantIDFld);
            Frame1.Controls.Add(Label1);
            Frame1.Controls.Add(cmdSetHydrantSymbol);
            Frame1.Controls.Add(optHydrantLayerExternal);
            Frame1.Controls.Add(cmbHydrantLabelingFld);
            Frame1.Controls.Add(cmdSelSet);
            Frame1.Controls.Add(optHydrantLayerSelSet);
            Frame1.FlatStyle = FlatStyle.System;
            Frame1.ForeColor = SystemColors.ControlText;
            Frame1.Name = "Frame1";
            Frame1.TabStop = false;
            //
            // cmbSelSet
            //
            cmbSelSet.BackColor = SystemColors.Window;
            cmbSelSet.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(cmbSelSet, "cmbSelSet");
            cmbSelSet.ForeColor = SystemColors.WindowText;
            cmbSelSet.Name = "cmbSelSet";
            //
            // cmbHydrantPipeIDFld
            //
            cmbHydrantPipeIDFld.BackColor = SystemColors.Window;
            cmbHydrantPipeIDFld.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(cmbHydrantPipeIDFld, "cmbHydrantPipeIDFld");
            cmbHydrantPipeIDFld.ForeColor = SystemColors.WindowText;
            cmbHydrantPipeIDFld.Name = "cmbHydrantPipeIDFld";
            //
            // lblHydrantPipeIDFld
            //
            lblHydrantPipeIDFld.BackColor = SystemColors.Control;
            resources.ApplyResources(lblHydrantPipeIDFld, "lblHydrantPipeIDFld");
            lblHydrantPipeIDFld.ForeColor = SystemColors.ControlText;
            lblHydrantPipeIDFld.Name = "lblHydrantPipeIDFld";
            //
            // cmbHydrantLayer
            //
            resources.ApplyResources(cmbHydrantLayer, "cmbHydrantLayer");
            cmbHydrantLayer.BackColor = SystemColors.Window;
            cmbHydrantLayer.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbHydrantLayer.ForeColor = SystemColors.WindowText;
            cmbHydrantLayer.Name = "cmbHydrantLayer";
            cmbHydrantLayer.SelectedIndexChanged += new System.EventHandler(cmbHydrantLayer_SelectedIndexChanged);
            //
            // lblHydrantIDFld
            //
            lblHydrantIDFld.BackColor = SystemColors.Control;
            resources.ApplyResources(lblHydrantIDFld, "lblHydrantIDFld");
            lblHydrantIDFld.ForeColor = SystemColors.ControlText;
            lblHydrantIDFld.Name = "lblHydrantIDFld";
            //
            // cmbHydrantIDFld
            //
            cmbHydrantIDFld.BackColor = SystemColors.Window;
            cmbHydrantIDFld.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(cmbHydrantIDFld, "cmbHydrantIDFld");
            cmbHydrantIDFld.ForeColor = SystemColors.WindowText;
            cmbHydrantIDFld.Name = "cmbHydrantIDFld";
            //
            // Label1
            //
            Label1.BackColor = SystemColors.Control;
            resources.ApplyResources(Label1, "Label1");
            Label1.ForeColor = SystemColors.ControlText;
            Label1.Name = "Label1";
            //
            // cmdSetHydrantSymbol
            //
            cmdSetHydrantSymbol.BackColor = SystemColors.Control;
            resources.ApplyResources(cmdSetHydrantSymbol, "cmdSetHydrantSymbol");
            cmdSetHydrantSymbol.ForeColor = SystemColors.ControlText;
            cmdSetHydrantSymbol.Name = "cmdSetHydrantSymbol";
            cmdSetHydrantSymbol.UseVisualStyleBackColor = false;
            cmdSetHydrantSymbol.Click += new System.EventHandler(cmdSetHydrantSymbol_Click);
            //
            // optHydrantLayerExternal
            //
            optHydrantLayerExternal.BackColor = SystemColors.Control;
            optHydrantLayerExternal.ForeColor = SystemColors.ControlText;
            resources.ApplyResources(optHydrantLayerExternal, "optHydrantLayerExternal");
            optHydrantLayerExternal.Name = "optHydrantLayerExternal";
            optHydrantLayerExternal.TabStop = true;
            optHydrantLayerExternal.Tag = 0;
            optHydrantLayerExternal.UseVisualStyleBackColor = false;
            optHydrantLayerExternal.CheckedChanged += new System.EventHandler(optHydrantLayer_CheckedChanged);
            //
            // cmbHydrantLabelingFld
            //
            cmbHydrantLabelingFld.BackColor = SystemColors.Window;
            cmbHydrantLabelingFld.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(cmbHydrantLabelingFld, "cmbHydrantLabelingFld");
            cmbHydrantLabelingFld.ForeColor = SystemColors.WindowText;
            cmbHydrantLabelingFld.Name = "cmbHydrantLabelingFld";
            //
            // cmdSelSet
            //
            cmdSelSet.BackColor = SystemColors.Control;
            resources.ApplyResources(cmdSelSet, "cmdSelSet");
            cmdSelSet.ForeColor = SystemColors.ControlText;
            cmdSelSet.Name = "cmdSelSet";
            cmdSelSet.UseVisualStyleBackColor = false;
            cmdSelSet.Click += new System.EventHandler(cmdSelSet_Click);
            //
            // optHydrantLayerSelSet
            //
            optHydrantLayerSelSet.BackColor = SystemColors.Control;
            optHydrantLayerSelSet.ForeColor = SystemColors.ControlText;
            resources.ApplyResources(optHydrantLayerSelSet, "optHydrantLayerSelSet");
            optHydrantLayerSelSet.Name = "optHydrantLayerSelSet";
            optHydrantLayerSelSet.TabStop = true;
            optHydrantLayerSelSet.Tag = 1;
            optHydrantLayerSelSet.UseVisualStyleBackColor = false;
            optHydrantLayerSelSet.CheckedChanged += new System.EventHandler(optHydrantLayer_CheckedChanged);
            //
            // frmSetLayers
            //
            this.AcceptButton = cmdOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Control;
            this.CancelButton = cmdCancel;
            this.Controls.Add(chkListLabelingID);
            this.Controls.Add(cmdCancel);
            this.Controls.Add(cmdOK);
            this.Controls.Add(Frame2);
            this.Controls.Add(Frame1);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSetLayers";
            this.ShowInTaskbar = false;
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(frmSetLayers_KeyUp);
            this.Resize += new System.EventHandler(frmSetLayers_Resize);
            Frame2.ResumeLayout(false);
            Frame1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        // ************ User-defined methods ************
        public async Task<bool> Init(CHaUDFInfo oUDFInfo)
		{
			m_oUDFInfo = oUDFInfo;
			m_bOk = false;
			bool bRtn = false;
			// This is set before InitControls fills and selects layer items, so their
			// SelectedIndexChanged handlers don't reload fields before ReadData runs.
			m_bInit = true;
			bRtn = await InitControls();
			if (bRtn) {
				
				// get all the value
				bRtn = await ReadData();
			}
			// This is cleared whether InitControls or ReadData failed or succeeded, so later user
			// changes to a layer combo reload its fields.
			m_bInit = false;
			return bRtn;
		}
		
		// Initialize controls
		public async Task<bool> InitControls()
		{	
			
			cmbHydrantLayer.Items.Clear();
			// Index 0 is a placeholder. ResetHydrantField returns at once when only this item
			// exists, and it passes an empty layer name when this item is selected.
			cmbHydrantLayer.Items.Add("<Select a hydrant layer>");

			// fill combobox with available backdrop point layers
			await CHaCommonMapUtl.PopulateBackLyrCombo(cmbHydrantLayer, esriGeometryType.esriGeometryPoint, false, false);
			
			cmbValveLayer.Items.Clear();
			cmbValveLayer.Items.Add("<Select a valve layer>");

			// fill combobox with available backdrop point layers
			await CHaCommonMapUtl.PopulateBackLyrCombo(cmbValveLayer, esriGeometryType.esriGeometryPoint, false, false);
			
			// The pipe-valve check box is enabled only when HasDomainEx(false) returns true.
			chkValvePipe.Enabled = CHaFacilityDomainSrv.Instance.HasDomainEx(false);

			// Hydrant selection set combo
			m_oDataCombo = new CHaDataCombo();
			// All three selection-set combos are initialized with the same arguments. The first
			// failure returns false, so Init skips ReadData and returns false.
			if (! m_oDataCombo.Init(cmbSelSet, 98, true, false, true)) {
				return false;
			}
			
			// Junction valve selection set combo
			m_oJunctionValveDataCombo = new CHaDataCombo();
			if (! m_oJunctionValveDataCombo.Init(cmbJunctionValveSelSet, 98, true, false, true)) {
				return false;
			}
			
			// Control valve selection set combo
			m_oControlValveDataCombo = new CHaDataCombo();
			if (! m_oControlValveDataCombo.Init(cmbControlValveSelSet, 98, true, false, true)) {
				return false;
			}
			
			return true;
		}
		
		public async Task<bool> ReadData()
		{	
			//optHydrantLayer
			if (m_oUDFInfo.m_bJunctionHydrant) {
				// Setting Checked raises optHydrantLayer_CheckedChanged, which enables the
				// controls that match the chosen option.
				optHydrantLayerSelSet.Checked = true;
			} else {
				optHydrantLayerExternal.Checked = true;
			}
			chkValvePipe.CheckState = m_oUDFInfo.m_bPipeValve ? CheckState.Checked : CheckState.Unchecked;
			
			// Hydrant
			CHaControl oControl = new CHaControl();
			oControl.SelectComboItem(cmbHydrantLayer, m_oUDFInfo.m_sHydrantLayer, 0);
			// The order matters: select the layer, reload its field lists, then apply the saved
			// field names. Reversed, ResetHydrantField would replace the saved names with its
			// defaults.
			await ResetHydrantField();
			cmbHydrantIDFld.Text = m_oUDFInfo.m_sHydrantIDFld;
			cmbHydrantPipeIDFld.Text = m_oUDFInfo.m_sHydrantPipeIDFld;
			cmbHydrantLabelingFld.Text = m_oUDFInfo.m_sHydrantIDLabelingFld;
			m_oDataCombo.SelectItem(m_oUDFInfo.m_sHydrantSelSetID);
			
			// Valve
			var oSelectedRadio = GetValveLayerRadioButtonByIndex(m_oUDFInfo.m_nValveOption);
			oSelectedRadio.Checked = true;
	
			oControl.SelectComboItem(cmbValveLayer, m_oUDFInfo.m_sValveLayer, 0);
			// This follows the same order as the hydrant block, so the saved valve field names
			// overwrite the defaults that ResetValveField picks.
			await ResetValveField();
			cmbVavleIDFld.Text = m_oUDFInfo.m_sValveIDFld;
			cmbValvePipeIDFld.Text = m_oUDFInfo.m_sValvePipeIDFld;
			cmbValveLabelingFld.Text = m_oUDFInfo.m_sValveIDLabelingFld;
			m_oJunctionValveDataCombo.SelectItem(m_oUDFInfo.m_sJunctionValveSelSet);
			m_oControlValveDataCombo.SelectItem(m_oUDFInfo.m_sControlValveSelSet);
			chkListLabelingID.CheckState = m_oUDFInfo.m_bFieldJournalListLabelID ? CheckState.Checked : CheckState.Unchecked;
			return true;
		}
		
		// Commit control values to the UDF settings
		public bool SaveData()
		{	
			CHaStrHandle oStrHandle = new CHaStrHandle();
			m_oUDFInfo.m_bJunctionHydrant = optHydrantLayerSelSet.Checked;
			m_oUDFInfo.m_bPipeValve = (chkValvePipe.CheckState == CheckState.Checked);
			
			m_oUDFInfo.m_sHydrantLayer = cmbHydrantLayer.Text;
			m_oUDFInfo.m_sHydrantIDFld = cmbHydrantIDFld.Text;
			m_oUDFInfo.m_sHydrantPipeIDFld = cmbHydrantPipeIDFld.Text;
			m_oUDFInfo.m_sHydrantIDLabelingFld = cmbHydrantLabelingFld.Text;
			// Only the first comma-separated token of the combo text is stored as the
			// selection-set ID.
			m_oUDFInfo.m_sHydrantSelSetID = oStrHandle.GetFirstToken(cmbSelSet.Text, ",");
			
			// set m_nValveOption
			if (optValveLayerJntSelSet.Checked) {
				m_oUDFInfo.m_nValveOption = 1;
			} else if (optValveLayerValveSelSet.Checked) {
				m_oUDFInfo.m_nValveOption = 2;
			} else {
				m_oUDFInfo.m_nValveOption = 0;
			}
			
			m_oUDFInfo.m_sValveLayer = cmbValveLayer.Text;
			m_oUDFInfo.m_sValveIDFld = cmbVavleIDFld.Text;
			m_oUDFInfo.m_sValvePipeIDFld = cmbValvePipeIDFld.Text;
			m_oUDFInfo.m_sValveIDLabelingFld = cmbValveLabelingFld.Text;
			m_oUDFInfo.m_sJunctionValveSelSet = oStrHandle.GetFirstToken(cmbJunctionValveSelSet.Text, ",");
			m_oUDFInfo.m_sControlValveSelSet = oStrHandle.GetFirstToken(cmbControlValveSelSet.Text, ",");
			m_oUDFInfo.m_bFieldJournalListLabelID = (chkListLabelingID.CheckState == CheckState.Checked);
			
			// It always returns true, so the OK and set-symbol handlers always go ahead after
			// saving.
			return true;
		}

		// When user change this, reset other combo box
		public async void cmbHydrantLayer_SelectedIndexChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			// During Init, ReadData calls ResetHydrantField itself after selecting the saved
			// layer.
			if (m_bInit) {
				return;
			}
			await ResetHydrantField();
		}
		
		// reset combos to match the selected hydrant layer
		private async Task ResetHydrantField()
		{	
			// When the list holds only the placeholder there are no point layers, and the field
			// combos keep their current items.
			if (cmbHydrantLayer.Items.Count < 2) {
				return;
			}
			ToolTip1.SetToolTip(cmbHydrantLayer, cmbHydrantLayer.Text);
			var pMap = CHaMapSrv.Instance.GetAoFocusMap();
			if (pMap == null) {
				return;
			}
			
			string sLayerName = "";
			int nIndex = 0;
			sLayerName = cmbHydrantLayer.Text;

			// With the placeholder (index 0) or no selection (-1), an empty name is passed to the
			// layer lookup.
			if (cmbHydrantLayer.SelectedIndex < 1) {
				sLayerName = "";
			}
			nIndex = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sLayerName, (int)esriGeometryType.esriGeometryPoint, "");

			// A negative index means no matching layer was found, and the field combos stay as
			// they were.
			if (nIndex < 0) {
				return;
			}
			
			// The layer at the found map index is read as a FeatureLayer to list its fields.
			var fields = await CHaLayerSrv.GetFields((FeatureLayer)pMap.Layers[nIndex]);

			int nField = 0;
			if (fields != null) {
				
				// Reset all
				cmbHydrantIDFld.Items.Clear();
				cmbHydrantPipeIDFld.Items.Clear();
				cmbHydrantLabelingFld.Items.Clear();
				cmbHydrantLabelingFld.Items.Add("");

				// ID and pipe ID combos get only string fields. The labeling combo gets every
				// field after a leading empty item. For example, fields OBJECTID (integer), NAME
				// and HX_HYDID give ID items [NAME, HX_HYDID] and labeling items ["", OBJECTID,
				// NAME, HX_HYDID].
				for (nField = 0; nField <= fields.Count - 1; nField++) {
					
					// if this is string
					if (fields[nField].FieldType == FieldType.String) {
						cmbHydrantIDFld.Items.Add(fields[nField].Name);
						cmbHydrantPipeIDFld.Items.Add(fields[nField].Name);
					}
					cmbHydrantLabelingFld.Items.Add(fields[nField].Name);
				}
			}
			
			// Reset hydrant field to standard name
			CHaControl oControl = new CHaControl();
			int nItem = 0;
			if (cmbHydrantIDFld.Items.Count > 0) {
				// A field named HX_HYDID is preferred, otherwise the first string field is used.
				// In the example above, index 1 is selected.
				nItem = oControl.FindTextInCombo(cmbHydrantIDFld, "HX_HYDID");
				if (nItem >= 0) {
					cmbHydrantIDFld.SelectedIndex = nItem;
				} else {
					cmbHydrantIDFld.SelectedIndex = 0;
				}
			}
			
			if (cmbHydrantPipeIDFld.Items.Count > 0) {
				nItem = oControl.FindTextInCombo(cmbHydrantPipeIDFld, "HX_PIPEID");
				if (nItem >= 0) {
					cmbHydrantPipeIDFld.SelectedIndex = nItem;
				} else {
					cmbHydrantPipeIDFld.SelectedIndex = 0;
				}
			}
			
			if (cmbHydrantLabelingFld.Items.Count > 0) {
				// This resets to the first item, which is the empty entry whenever the list was
				// just rebuilt.
				cmbHydrantLabelingFld.SelectedIndex = 0;
			}
		}

		// When user change this, reset other combo box
		public async void cmbValveLayer_SelectedIndexChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			// During Init, ReadData calls ResetValveField itself after selecting the saved valve
			// layer.
			if (m_bInit) {
				return;
			}
			await ResetValveField();
		}
		
		// reset combos to match the selected valve layer
		private async Task ResetValveField()
		{	
			// These are the same steps as ResetHydrantField, applied to the valve combos:
			// placeholder check, empty name for index 0, string-only ID lists and an empty first
			// labeling item.
			if (cmbValveLayer.Items.Count < 2) {
				return;
			}
			ToolTip1.SetToolTip(cmbValveLayer, cmbValveLayer.Text);
			var pMap = CHaMapSrv.Instance.GetAoFocusMap();
			if (pMap == null) {
				return;
			}
			
			string sLayerName = "";
			int nIndex = 0;
			sLayerName = cmbValveLayer.Text;

			if (cmbValveLayer.SelectedIndex < 1) {
				sLayerName = "";
			}
			nIndex = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sLayerName, (int)esriGeometryType.esriGeometryPoint, "");

			if (nIndex < 0) {
				return;
			}
			
			var fields = await CHaLayerSrv.GetFields((FeatureLayer)pMap.Layers[nIndex]);

			int nField = 0;
			if (fields != null) {
				
				// Reset all
				cmbVavleIDFld.Items.Clear();
				cmbValvePipeIDFld.Items.Clear();
				cmbValveLabelingFld.Items.Clear();
				cmbValveLabelingFld.Items.Add("");

				for (nField = 0; nField <= fields.Count - 1; nField++) {
					
					// if this is string
					if (fields[nField].FieldType == FieldType.String) {
						cmbVavleIDFld.Items.Add(fields[nField].Name);
						cmbValvePipeIDFld.Items.Add(fields[nField].Name);
					}
					cmbValveLabelingFld.Items.Add(fields[nField].Name);
				}
			}
			
			// Reset valve field to standard name
			CHaControl oControl = new CHaControl();
			int nItem = 0;
			if (cmbVavleIDFld.Items.Count > 0) {
				// HX_VLVID is preferred for the valve ID and HX_PIPEID for the pipe ID. Where a
				// name is missing, the first string field is used.
				nItem = oControl.FindTextInCombo(cmbVavleIDFld, "HX_VLVID");
				if (nItem >= 0) {
					cmbVavleIDFld.SelectedIndex = nItem;
				} else {
					cmbVavleIDFld.SelectedIndex = 0;
				}
			}
			
			if (cmbValvePipeIDFld.Items.Count > 0) {
				nItem = oControl.FindTextInCombo(cmbValvePipeIDFld, "HX_PIPEID");
				if (nItem >= 0) {
					cmbValvePipeIDFld.SelectedIndex = nItem;
				} else {
					cmbValvePipeIDFld.SelectedIndex = 0;
				}
			}
			
			if (cmbValveLabelingFld.Items.Count > 0) {
				// The labeling field always returns to its first item, so a saved labeling field
				// is kept only through ReadData.
				cmbValveLabelingFld.SelectedIndex = 0;
			}
		}

		public void cmdCancel_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			
			// This only closes the form. Changes already written by a set-symbol button's SaveData
			// call stay in the settings object.
			m_bOk = false;
			Close();
		}
		
		// User presses Selection Set button
		public void cmdControlValveSelSet_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			System.Text.StringBuilder oBuffer = new System.Text.StringBuilder(100);
			CHaStrHandle oStrHandle = new CHaStrHandle();
			// The current ID seeds the buffer. If Hx_RunSelectID returns true the buffer's new
			// contents become the ID; otherwise the old ID is kept. Either way the combo is
			// refreshed to select it.
			string sSelSet = oStrHandle.GetFirstToken(cmbControlValveSelSet.Text.Trim(), ",");
			oBuffer.Append(sSelSet);
			if (HxDll.Hx_RunSelectID(this.Handle, 106, false, oBuffer)) {
				sSelSet = oBuffer.ToString();
			}
			m_oControlValveDataCombo.Refresh(true, sSelSet, false, true);
		}
		
		// User presses Selection Set button
		public void cmdJunctionValveSelSet_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			System.Text.StringBuilder oBuffer = new System.Text.StringBuilder(100);
			string sSelSet = "";
			CHaStrHandle oStrHandle = new CHaStrHandle();
			// This follows the same steps as the control valve button, on the junction valve
			// combo.
			sSelSet = oStrHandle.GetFirstToken(cmbJunctionValveSelSet.Text.Trim(), ",");
			oBuffer.Append(sSelSet);
			if (HxDll.Hx_RunSelectID(this.Handle, 106, false, oBuffer)) {
				sSelSet = oBuffer.ToString();
			}
			m_oJunctionValveDataCombo.Refresh(true, sSelSet, false, true);
		}
		
		// User presses OK on the first form
		public void cmdOK_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			// SaveData always returns true here, so OK always stores the values, sets m_bOk and
			// closes.
			if (SaveData()) {
				m_bOk = true;
				Close();
			} else {
				m_bOk = false;
			}
		}
		
		// User presses Selection Set button
		public void cmdSelSet_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			System.Text.StringBuilder oBuffer = new System.Text.StringBuilder(100);
			string sSelSet = "";
			CHaStrHandle oStrHandle = new CHaStrHandle();
			// Unlike the two valve buttons, this one does not trim the combo text before taking
			// its first token.
			sSelSet = oStrHandle.GetFirstToken(cmbSelSet.Text, ",");
			oBuffer.Append(sSelSet);
			if (HxDll.Hx_RunSelectID(this.Handle, 106, false, oBuffer)) {
				sSelSet = oBuffer.ToString();
			}
			m_oDataCombo.Refresh(true, sSelSet, false, true);
		}
		
		// User press set control valve symbol
		public async void cmdSetControlValveSelSet_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			
			// Current control values are saved before the symbols are set. The (false, true) flags
			// are the same pair the junction valve button passes when it asks no question.
			if (SaveData()) {
				await mdlHaUDFSrv.SetUDFSymbol(false, true);
			}
		}
		
		// User press set hydrant symbol
		public async void cmdSetHydrantSymbol_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			CHaUDFInfo pUDFInfo;
			MsgBoxResult nRtn = 0;
			if (SaveData()) {
				// Settings are read back through GetUDFInfo rather than m_oUDFInfo, and a null
				// result ends the handler.
				pUDFInfo = mdlHaUDFSrv.GetUDFInfo();
				if (pUDFInfo is null)
					return;
				
				// The question is asked only when hydrants use a selection set, valves use the
				// junction option (1), and both IDs are non-empty. Cancel does nothing, Yes passes
				// (true, true), and No or no question passes (true, false).
				if (pUDFInfo.m_bJunctionHydrant && pUDFInfo.m_nValveOption == 1 && pUDFInfo.m_sHydrantSelSetID.Length > 0 && pUDFInfo.m_sJunctionValveSelSet.Length > 0) {
					nRtn = CMsgSrv.SysMsg(Resources.STR_DO_YOU_WANT_TO_SET_VALVE_SYMBOL_ON + "\r\n" + Resources.STR_PRESS_NO_TO_SET_HYDRANT_SYMBOL_ONLY, CHaMsgInfo.MsgType.QUESTION, CHaMsgInfo.MsgPlace.BOTH, MsgBoxStyle.YesNoCancel, false, true, "");
					if (nRtn == MsgBoxResult.Cancel)
						return;
					if (nRtn == MsgBoxResult.Yes) {
						await mdlHaUDFSrv.SetUDFSymbol(true, true);
					} else {
						await mdlHaUDFSrv.SetUDFSymbol(true, false);
					}
				} else {
					await mdlHaUDFSrv.SetUDFSymbol(true, false);
				}
			}
		}
		
		// User press set junction valve symbol
		public async void cmdSetJunctionValveSym_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			CHaUDFInfo pUDFInfo;
			MsgBoxResult nRtn = 0;
			if (SaveData()) {
				pUDFInfo = mdlHaUDFSrv.GetUDFInfo();
				if (pUDFInfo is null)
					return;
				
				// The condition is the same as for the hydrant button. Yes passes (true, true); No
				// or no question passes (false, true).
				if (pUDFInfo.m_bJunctionHydrant && pUDFInfo.m_nValveOption == 1 && pUDFInfo.m_sHydrantSelSetID.Length > 0 && pUDFInfo.m_sJunctionValveSelSet.Length > 0) {
					nRtn = CMsgSrv.SysMsg(Resources.STR_DO_YOU_WANT_TO_SET_HYDRANT_SYMBOL_ON + "\r\n" + Resources.STR_PRESS_NO_TO_SET_VALVE_SYMBOL_ONLY_PRESS, CHaMsgInfo.MsgType.QUESTION, CHaMsgInfo.MsgPlace.BOTH, MsgBoxStyle.YesNoCancel, false, true, "");
					if (nRtn == MsgBoxResult.Cancel)
						return;
					if (nRtn == MsgBoxResult.Yes) {
						await mdlHaUDFSrv.SetUDFSymbol(true, true);
					} else {
						await mdlHaUDFSrv.SetUDFSymbol(false, true);
					}
				} else {
					await mdlHaUDFSrv.SetUDFSymbol(false, true);
				}
			}
		}
		
		public void frmSetLayers_KeyUp(System.Object eventSender, System.Windows.Forms.KeyEventArgs eventArgs)
		{
			short nCurHelpCtr = 0;
			Keys KeyCode = eventArgs.KeyCode;
			
			//If help key is pressed
			if (KeyCode == (Keys.F1)) {
				// Because KeyPreview is true, F1 reaches this handler whichever control has focus.
				// It opens help through Hx_RunHelp.
				nCurHelpCtr = 15;
				HxDll.Hx_RunHelp(this.Handle, nCurHelpCtr, 5000);
			}
		}
		
		private void frmSetLayers_FormClosed(System.Object eventSender, System.Windows.Forms.FormClosedEventArgs eventArgs)
		{
			m_oDataCombo = null;
			m_oJunctionValveDataCombo = null;
			m_oControlValveDataCombo = null;
		}
		
		public void optHydrantLayer_CheckedChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			// CheckedChanged fires for both the button losing the check and the one gaining it.
			// Only the newly checked button acts.
			var oOption = (RadioButton)eventSender;
			bool bStatus = false;
			if (oOption.Checked) {
				short nID = Convert.ToInt16(oOption.Tag);
				// With Tag 0 (external layer), the layer and ID field controls are enabled and the
				// selection-set controls disabled. Tag 1 reverses this. Pipe ID and labeling
				// combos are not changed here.
				bStatus = (nID == 0 ? true : false);
				cmbHydrantLayer.Enabled = bStatus;
				lblHydrantIDFld.Enabled = bStatus;
				cmbHydrantIDFld.Enabled = bStatus;

				bStatus = (nID == 1 ? true : false);
				cmbSelSet.Enabled = bStatus;
				cmdSelSet.Enabled = bStatus;
				cmdSetHydrantSymbol.Enabled = bStatus;
			}
		}
		
		public void optValveLayer_CheckedChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			
			var oOption = (RadioButton)eventSender;
			bool bStatus = false;
			
			if (oOption.Checked) {
				// Each of the three control groups is enabled only when the checked button's Tag
				// matches its own value: 0 for external layer, 1 for junction valve set, 2 for
				// control valve set.
				short nID = Convert.ToInt16(oOption.Tag);
				bStatus = (nID == 0 ? true : false);
				cmbValveLayer.Enabled = bStatus;
				lblValveIDFld.Enabled = bStatus;
				cmbVavleIDFld.Enabled = bStatus;
				
				// Junction valve selection
				bStatus = (nID == 1 ? true : false);
				cmbJunctionValveSelSet.Enabled = bStatus;
				cmdJunctionValveSelSet.Enabled = bStatus;
				cmdSetJunctionValveSym.Enabled = bStatus;
				
				// Control valve selection
				bStatus = (nID == 2 ? true : false);
				cmbControlValveSelSet.Enabled = bStatus;
				cmdControlValveSelSet.Enabled = bStatus;
				cmdSetControlValveSelSet.Enabled = bStatus;
			}
		}
		
		private void frmSetLayers_Resize(System.Object sender, System.EventArgs e)
		{
		}
		
		/// <summary>
		/// This maps the stored valve option to its radio button. Values other than 0, 1 and 2 pick
		/// the external layer button, so ReadData always has a button to check.
		/// </summary>
		private RadioButton GetValveLayerRadioButtonByIndex(int index)
		{
			RadioButton oRadio = null;
			
			switch (index) {
				case 0:
					oRadio = optValveLayerExternal;
					break;
				case 1:
					oRadio = optValveLayerJntSelSet;
					break;
				case 2:
					oRadio = optValveLayerValveSelSet;
					break;
				default:
					oRadio = optValveLayerExternal;
					break;
			}
			return oRadio;
		}
	}
}
