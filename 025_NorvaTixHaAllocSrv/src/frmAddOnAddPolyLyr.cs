/*
 * Registers a polygon shapefile as a row in a parent form's list view, either from a layer already
 * in the focus map or as a new shapefile created on the spot. Init borrows the parent's list view,
 * fills the type and layer combos and picks default radio choices, and it must run before the
 * dialog is used. cmbType_SelectedIndexChanged recomputes which field controls are enabled, and it
 * is re-run after a layer pick, after a layer-mode radio change and at the end of setup. On OK,
 * AddRegPoly validates the field names and resolves the shapefile path. It then rejects
 * duplicates, creates the shapefile if needed, writes the row's columns and sets the parent's
 * active layer text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Interfaces;
using Obvebex.HaTools;
using Obvebex.HaSrvReg;
using Obvebex.DataAccess;
using System.Threading.Tasks;
using ArcGIS.Desktop.Editing;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Core.Data;
using ArcGIS.Core.Data.Exceptions;
using ZentaRio.Common;
using Microsoft.VisualBasic;
using ZentaRio.HaMapSrv;
using ArcGIS.Core.Data.Raster;

namespace NorvaTix.HaAllocSrv
{
	[Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public class frmAddOnAddPolyLyr : System.Windows.Forms.Form
	{
		#region DefaultInstance
		
		/// <summary>
		/// One shared instance, built lazily by Default.
		/// </summary>
		private static frmAddOnAddPolyLyr defaultInstance;

		public static frmAddOnAddPolyLyr Default
		{
			get
			{
				if (defaultInstance == null)
				{
					defaultInstance = new frmAddOnAddPolyLyr();
					// Clearing the field on close makes the next Default access build a new form
					// instead of handing back the closed one.
					defaultInstance.FormClosed += defaultInstance_FormClosed;
				}
				return defaultInstance;
			}
		}

		private static void defaultInstance_FormClosed(Object sender, FormClosedEventArgs e)
		{
			defaultInstance = null;
		}
		#endregion

		#region Windows Form Designer generated code

		[DebuggerNonUserCode()]
		public frmAddOnAddPolyLyr()
		{
			InitializeComponent();
		}

		//Form overrides dispose to clean up the component list.
		[DebuggerNonUserCode()]
		protected override void Dispose(bool Disposing)
		{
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
        public ToolTip ToolTip1;
        public Button cmdOK;
        public Button cmdCancel;
        public RadioButton optPolyLayerExisted;
        public RadioButton optPolyLayerNew;
        public Panel Picture1;
        public Button cmdNewLayer;
        public TextBox txtNewLayer;
        public ComboBox cmbPolyLayer;
        public TextBox txtFileName;
        public RadioButton optUsageExisted;
        public ComboBox cmbExistingUsage;
        public RadioButton optUsageNew;
        public TextBox txtNewUsage;
        public Panel Picture3;
        public GroupBox frmUsageFld;
        public RadioButton optJntIDFldExisted;
        public ComboBox cmbExistingJntID;
        public TextBox txtNewJntID;
        public RadioButton optJntIDFldNew;
        public Panel Picture2;
        public GroupBox frmJntFld;
        public Label Label1;
        public Label Label3;
        public GroupBox Frame2;
        public ComboBox cmbType;
        public Label Label2;
		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAddOnAddPolyLyr));
			this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.cmdOK = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.Frame2 = new System.Windows.Forms.GroupBox();
			this.Picture1 = new System.Windows.Forms.Panel();
			this.optPolyLayerExisted = new System.Windows.Forms.RadioButton();
			this.optPolyLayerNew = new System.Windows.Forms.RadioButton();
			this.cmdNewLayer = new System.Windows.Forms.Button();
			this.txtNewLayer = new System.Windows.Forms.TextBox();
			this.cmbPolyLayer = new System.Windows.Forms.ComboBox();
			this.txtFileName = new System.Windows.Forms.TextBox();
			this.frmUsageFld = new System.Windows.Forms.GroupBox();
			this.Picture3 = new System.Windows.Forms.Panel();
			this.optUsageExisted = new System.Windows.Forms.RadioButton();
			this.cmbExistingUsage = new System.Windows.Forms.ComboBox();
			this.optUsageNew = new System.Windows.Forms.RadioButton();
			this.txtNewUsage = new System.Windows.Forms.TextBox();
			this.frmJntFld = new System.Windows.Forms.GroupBox();
			this.Picture2 = new System.Windows.Forms.Panel();
			this.optJntIDFldExisted = new System.Windows.Forms.RadioButton();
			this.cmbExistingJntID = new System.Windows.Forms.ComboBox();
			this.txtNewJntID = new System.Windows.Forms.TextBox();
			this.optJntIDFldNew = new System.Windows.Forms.RadioButton();
			this.Label1 = new System.Windows.Forms.Label();
			this.Label3 = new System.Windows.Forms.Label();
			this.cmbType = new System.Windows.Forms.ComboBox();
			this.Label2 = new System.Windows.Forms.Label();
			this.Frame2.SuspendLayout();
			this.Picture1.SuspendLayout();
			this.frmUsageFld.SuspendLayout();
			this.Picture3.SuspendLayout();
			this.frmJntFld.SuspendLayout();
			this.Picture2.SuspendLayout();
			this.SuspendLayout();
			//
			//cmdOK
			//
			this.cmdOK.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.cmdOK, "cmdOK");
			this.cmdOK.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.UseVisualStyleBackColor = false;
			this.cmdOK.Click += cmdOK_Click;
			//
			//cmdCancel
			//
			this.cmdCancel.BackColor = System.Drawing.SystemColors.Control;
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.cmdCancel, "cmdCancel");
			this.cmdCancel.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.UseVisualStyleBackColor = false;
			this.cmdCancel.Click += cmdCancel_Click;
			//
			//Frame2
			//
			this.Frame2.BackColor = System.Drawing.SystemColors.Control;
			this.Frame2.Controls.Add(this.Picture1);
			this.Frame2.Controls.Add(this.cmdNewLayer);
			this.Frame2.Controls.Add(this.txtNewLayer);
			this.Frame2.Controls.Add(this.cmbPolyLayer);
			this.Frame2.Controls.Add(this.txtFileName);
			this.Frame2.Controls.Add(this.frmUsageFld);
			this.Frame2.Controls.Add(this.frmJntFld);
			this.Frame2.Controls.Add(this.Label1);
			this.Frame2.Controls.Add(this.Label3);
			this.Frame2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.Frame2, "Frame2");
			this.Frame2.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Frame2.Name = "Frame2";
			this.Frame2.TabStop = false;
			//
			//Picture1
			//
			this.Picture1.BackColor = System.Drawing.SystemColors.Control;
			this.Picture1.Controls.Add(this.optPolyLayerExisted);
			this.Picture1.Controls.Add(this.optPolyLayerNew);
			resources.ApplyResources(this.Picture1, "Picture1");
			this.Picture1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Picture1.Name = "Picture1";
			this.Picture1.TabStop = true;
			//
			//optPolyLayerExisted
			//
			this.optPolyLayerExisted.BackColor = System.Drawing.SystemColors.Control;
			this.optPolyLayerExisted.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.optPolyLayerExisted, "optPolyLayerExisted");
			this.optPolyLayerExisted.Name = "optPolyLayerExisted";
			this.optPolyLayerExisted.TabStop = true;
			this.optPolyLayerExisted.Tag = 1;
			this.optPolyLayerExisted.UseVisualStyleBackColor = false;
			this.optPolyLayerExisted.CheckedChanged += optPolyLayer_CheckedChanged;
			//
			//optPolyLayerNew
			//
			this.optPolyLayerNew.BackColor = System.Drawing.SystemColors.Control;
			this.optPolyLayerNew.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.optPolyLayerNew, "optPolyLayerNew");
			this.optPolyLayerNew.Name = "optPolyLayerNew";
			this.optPolyLayerNew.TabStop = true;
			this.optPolyLayerNew.Tag = 0;
			this.optPolyLayerNew.UseVisualStyleBackColor = false;
			this.optPolyLayerNew.CheckedChanged += optPolyLayer_CheckedChanged;
			//
			//cmdNewLayer
			//
			this.cmdNewLayer.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.cmdNewLayer, "cmdNewLayer");
			this.cmdNewLayer.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cmdNewLayer.Name = "cmdNewLayer";
			this.cmdNewLayer.UseVisualStyleBackColor = false;
			this.cmdNewLayer.Click += cmdNewLayer_Click;
			//
			//txtNewLayer
			//
			this.txtNewLayer.AcceptsReturn = true;
			this.txtNewLayer.BackColor = System.Drawing.SystemColors.Window;
			this.txtNewLayer.Cursor = System.Windows.Forms.Cursors.IBeam;
			resources.ApplyResources(this.txtNewLayer, "txtNewLayer");
			this.txtNewLayer.ForeColor = System.Drawing.SystemColors.WindowText;
			this.txtNewLayer.Name = "txtNewLayer";
			//
			//cmbPolyLayer
			//
			this.cmbPolyLayer.BackColor = System.Drawing.SystemColors.Window;
			this.cmbPolyLayer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cmbPolyLayer, "cmbPolyLayer");
			this.cmbPolyLayer.ForeColor = System.Drawing.SystemColors.WindowText;
			this.cmbPolyLayer.Name = "cmbPolyLayer";
			this.cmbPolyLayer.SelectedIndexChanged += cmbPolyLayer_SelectedIndexChanged;
			//
			//txtFileName
			//
			this.txtFileName.AcceptsReturn = true;
			this.txtFileName.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.txtFileName.Cursor = System.Windows.Forms.Cursors.IBeam;
			resources.ApplyResources(this.txtFileName, "txtFileName");
			this.txtFileName.ForeColor = System.Drawing.SystemColors.WindowText;
			this.txtFileName.Name = "txtFileName";
			this.txtFileName.ReadOnly = true;
			//
			//frmUsageFld
			//
			this.frmUsageFld.BackColor = System.Drawing.SystemColors.Control;
			this.frmUsageFld.Controls.Add(this.Picture3);
			this.frmUsageFld.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.frmUsageFld, "frmUsageFld");
			this.frmUsageFld.ForeColor = System.Drawing.SystemColors.ControlText;
			this.frmUsageFld.Name = "frmUsageFld";
			this.frmUsageFld.TabStop = false;
			//
			//Picture3
			//
			this.Picture3.BackColor = System.Drawing.SystemColors.Control;
			this.Picture3.Controls.Add(this.optUsageExisted);
			this.Picture3.Controls.Add(this.cmbExistingUsage);
			this.Picture3.Controls.Add(this.optUsageNew);
			this.Picture3.Controls.Add(this.txtNewUsage);
			resources.ApplyResources(this.Picture3, "Picture3");
			this.Picture3.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Picture3.Name = "Picture3";
			this.Picture3.TabStop = true;
			//
			//optUsageExisted
			//
			this.optUsageExisted.BackColor = System.Drawing.SystemColors.Control;
			this.optUsageExisted.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.optUsageExisted, "optUsageExisted");
			this.optUsageExisted.Name = "optUsageExisted";
			this.optUsageExisted.TabStop = true;
			this.optUsageExisted.Tag = 1;
			this.optUsageExisted.UseVisualStyleBackColor = false;
			this.optUsageExisted.CheckedChanged += optUsage_CheckedChanged;
			//
			//cmbExistingUsage
			//
			this.cmbExistingUsage.BackColor = System.Drawing.SystemColors.Window;
			this.cmbExistingUsage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cmbExistingUsage, "cmbExistingUsage");
			this.cmbExistingUsage.ForeColor = System.Drawing.SystemColors.WindowText;
			this.cmbExistingUsage.Name = "cmbExistingUsage";
			//
			//optUsageNew
			//
			this.optUsageNew.BackColor = System.Drawing.SystemColors.Control;
			this.optUsageNew.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.optUsageNew, "optUsageNew");
			this.optUsageNew.Name = "optUsageNew";
			this.optUsageNew.TabStop = true;
			this.optUsageNew.Tag = 0;
			this.optUsageNew.UseVisualStyleBackColor = false;
			this.optUsageNew.CheckedChanged += optUsage_CheckedChanged;
			//
			//txtNewUsage
			//
			this.txtNewUsage.AcceptsReturn = true;
			this.txtNewUsage.BackColor = System.Drawing.SystemColors.Window;
			this.txtNewUsage.Cursor = System.Windows.Forms.Cursors.IBeam;
			resources.ApplyResources(this.txtNewUsage, "txtNewUsage");
			this.txtNewUsage.ForeColor = System.Drawing.SystemColors.WindowText;
			this.txtNewUsage.Name = "txtNewUsage";
			//
			//frmJntFld
			//
			this.frmJntFld.BackColor = System.Drawing.SystemColors.Control;
			this.frmJntFld.Controls.Add(this.Picture2);
			this.frmJntFld.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.frmJntFld, "frmJntFld");
			this.frmJntFld.ForeColor = System.Drawing.SystemColors.ControlText;
			this.frmJntFld.Name = "frmJntFld";
			this.frmJntFld.TabStop = false;
			//
			//Picture2
			//
			this.Picture2.BackColor = System.Drawing.SystemColors.Control;
			this.Picture2.Controls.Add(this.optJntIDFldExisted);
			this.Picture2.Controls.Add(this.cmbExistingJntID);
			this.Picture2.Controls.Add(this.txtNewJntID);
			this.Picture2.Controls.Add(this.optJntIDFldNew);
			resources.ApplyResources(this.Picture2, "Picture2");
			this.Picture2.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Picture2.Name = "Picture2";
			this.Picture2.TabStop = true;
			//
			//optJntIDFldExisted
			//
			this.optJntIDFldExisted.BackColor = System.Drawing.SystemColors.Control;
			this.optJntIDFldExisted.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.optJntIDFldExisted, "optJntIDFldExisted");
			this.optJntIDFldExisted.Name = "optJntIDFldExisted";
			this.optJntIDFldExisted.TabStop = true;
			this.optJntIDFldExisted.Tag = 1;
			this.optJntIDFldExisted.UseVisualStyleBackColor = false;
			this.optJntIDFldExisted.CheckedChanged += optJntIDFld_CheckedChanged;
			//
			//cmbExistingJntID
			//
			this.cmbExistingJntID.BackColor = System.Drawing.SystemColors.Window;
			this.cmbExistingJntID.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cmbExistingJntID, "cmbExistingJntID");
			this.cmbExistingJntID.ForeColor = System.Drawing.SystemColors.WindowText;
			this.cmbExistingJntID.Name = "cmbExistingJntID";
			//
			//txtNewJntID
			//
			this.txtNewJntID.AcceptsReturn = true;
			this.txtNewJntID.BackColor = System.Drawing.SystemColors.Window;
			this.txtNewJntID.Cursor = System.Windows.Forms.Cursors.IBeam;
			resources.ApplyResources(this.txtNewJntID, "txtNewJntID");
			this.txtNewJntID.ForeColor = System.Drawing.SystemColors.WindowText;
			this.txtNewJntID.Name = "txtNewJntID";
			//
			//optJntIDFldNew
			//
			this.optJntIDFldNew.BackColor = System.Drawing.SystemColors.Control;
			this.optJntIDFldNew.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.optJntIDFldNew, "optJntIDFldNew");
			this.optJntIDFldNew.Name = "optJntIDFldNew";
			this.optJntIDFldNew.TabStop = true;
			this.optJntIDFldNew.Tag = 0;
			this.optJntIDFldNew.UseVisualStyleBackColor = false;
			this.optJntIDFldNew.CheckedChanged += optJntIDFld_CheckedChanged;
			//
			//Label1
			//
			this.Label1.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.Label1, "Label1");
			this.Label1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label1.Name = "Label1";
			//
			//Label3
			//
			this.Label3.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.Label3, "Label3");
			this.Label3.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label3.Name = "Label3";
			//
			//cmbType
			//
			this.cmbType.BackColor = System.Drawing.SystemColors.Window;
			this.cmbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cmbType, "cmbType");
			this.cmbType.ForeColor = System.Drawing.SystemColors.WindowText;
			this.cmbType.Name = "cmbType";
			this.cmbType.SelectedIndexChanged += cmbType_SelectedIndexChanged;
			//
			//Label2
			//
			this.Label2.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.Label2, "Label2");
			this.Label2.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label2.Name = "Label2";
			//
			//frmAddOnAddPolyLyr
			//
			this.AcceptButton = this.cmdOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.CancelButton = this.cmdCancel;
			this.Controls.Add(this.cmdOK);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.Frame2);
			this.Controls.Add(this.cmbType);
			this.Controls.Add(this.Label2);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmAddOnAddPolyLyr";
			this.ShowInTaskbar = false;
			this.KeyUp += frmAddOnAddPolyLyr_KeyUp;
			this.Frame2.ResumeLayout(false);
			this.Frame2.PerformLayout();
			this.Picture1.ResumeLayout(false);
			this.frmUsageFld.ResumeLayout(false);
			this.Picture3.ResumeLayout(false);
			this.Picture3.PerformLayout();
			this.frmJntFld.ResumeLayout(false);
			this.Picture2.ResumeLayout(false);
			this.Picture2.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// The parent's list view, taken over in InitData and edited in place by AddRegPoly. Its
		/// row columns are: 0 display name, 1 type tag, 2 shapefile path, 3 junction field, 4 usage
		/// field. GetSelectItemFile and IsDuplicateFile read column 2.
		/// </summary>
		private System.Windows.Forms.ListView lstView;
		/// <summary>
		/// Help file path passed to the F1 help call in the KeyUp handler.
		/// </summary>
		public string m_sHelpFile;

		/// <summary>
		/// Runs InitData, then InitControl, then a read-only UpdateData, and each step runs only if
		/// the one before it returned true. frmParent and lstView are null until this has run, so
		/// AddRegPoly and the duplicate check depend on it.
		/// </summary>
		public async Task<bool> Init(frmAddOnRegPolygon frm)
		{
			frmParent = frm;
			bool returnValue = InitData();
			if (returnValue)
			{
				returnValue = await InitControl();
			}
			if (returnValue)
			{
				returnValue = await UpdateData(false);
			}
			return returnValue;
		}
		private frmAddOnRegPolygon frmParent;
		private bool InitData()
		{
			lstView = frmParent.lstView;

			return true;
		}

        private async Task<bool> InitControl()
		{
			// Centers the form on the primary screen. BoundsSpecified.Location makes SetBounds
			// ignore the zero width and height.
			this.SetBounds((System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - this.Width) / 2, (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - this.Height) / 2, 0, 0, System.Windows.Forms.BoundsSpecified.Location);
			this.Text = NorvaTix.HaAllocSrv.Properties.Resources.STR_REGISTER_POLYGON_LAYER;

            cmbType.Items.Clear();
            // The three entries take indexes 0, 1 and 2 in this order. The enable rules and
            // AddRegPoly depend on them: types 0 and 2 need a junction field, types 1 and 2 need a
            // usage field, so type 2 needs both.
            cmbType.Items.Add(mdlHaAllocSrv.GetPolygonLayerTypeTag(0, 44, true));
            cmbType.Items.Add(mdlHaAllocSrv.GetPolygonLayerTypeTag(1, 44, true));
            cmbType.Items.Add(mdlHaAllocSrv.GetPolygonLayerTypeTag(2, 44, true));
            // Setting the index fires cmbType_SelectedIndexChanged. That happens before the layer
            // list and radios are set, which is why the handler is called again at the end of this
            // method.
            cmbType.SelectedIndex = 0;

            await CHaLayerSrv.PopulatePolyLyr(cmbPolyLayer, false);
			// Selecting the first layer fires cmbPolyLayer_SelectedIndexChanged, which fills the
			// field combos. With no layers at all, only the new-layer mode makes sense.
			if (cmbPolyLayer.Items.Count > 0)
			{
				cmbPolyLayer.SelectedIndex = 0;
				optPolyLayerExisted.Checked = true;
				optJntIDFldExisted.Checked = true;
				optUsageExisted.Checked = true;
			}
			else
			{
				optPolyLayerNew.Checked = true;
			}
			// Default names for new fields. The layer handler looks for the same names to
			// preselect matching existing fields.
			this.txtNewJntID.Text = "HX_JNTID";
			this.txtNewUsage.Text = "HX_USAGE";
			// The handler is async void, so this call is not awaited. Its enable settings land
			// after its map lookup finishes, possibly after Init has returned.
			cmbType_SelectedIndexChanged(this.cmbType, new EventArgs());
			return true;
		}


        /// <summary>
        /// True runs the save path used by OK. False runs the read path used by Init.
        /// </summary>
        private async Task<bool> UpdateData(bool bSaveValidate)
		{
			bool returnValue = false;
			if (bSaveValidate)
			{
				returnValue = await SaveData();
			}
			else
			{
				returnValue = ReadData();
			}
			return returnValue;
		}
		private bool ReadData()
		{
			bool returnValue = false;
			try
			{
				returnValue = true;
			}
			catch  {
			}
			return returnValue;
		}
        /// <summary>
        /// Any exception from AddRegPoly is swallowed and becomes false, so cmdOK_Click leaves the
        /// dialog open.
        /// </summary>
        private async Task<bool> SaveData()
		{
			bool returnValue = false;
			try
			{
				returnValue = false;
				returnValue = await AddRegPoly();
			}
			catch
			{
			}
			return returnValue;
		}
		public void cmdCancel_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			this.Close();
		}

		public void cmdNewLayer_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			string sGisFileFilter = "";
            string strFilename = "";

            sGisFileFilter = "Shapefile(*.shp)|*.shp|";

            // The text box is only filled when the helper reports success. A cancelled file dialog
            // leaves the previous text in place.
            if (ZentaRio.Common.HxDll.IsHxfBool(ZentaRio.Common.HxDll.Hx_UtilAskFilename(2, ref strFilename, NorvaTix.HaAllocSrv.Properties.Resources.STR_SPECIFY_SHAPEFILE, "shp", sGisFileFilter, 1, this.Handle)))
			{
				this.txtNewLayer.Text = strFilename;
			}
		}

        /// <summary>
        /// Closes only after a successful save. On false, the helper that failed has usually
        /// already shown a message, and the dialog stays open for correction.
        /// </summary>
        public async void cmdOK_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			if (IsInputValid())
			{
				if (await UpdateData(true))
				{
					this.Close();
				}
			}
		}

		private bool IsInputValid()
		{
			return true;
		}

        /// <summary>
        /// Turns the chosen layer name into a file path in txtFileName, then finds that path among
        /// the focus map's layers. It loads that layer's field names into both field combos and
        /// preselects HX_JNTID and HX_USAGE when present, or else the first field.
        /// </summary>
        public async void cmbPolyLayer_SelectedIndexChanged(System.Object eventSender, System.EventArgs eventArgs)
        {
            Map pMap = (Map)CHaMapSrv.Instance.GetAoFocusMap();

            if (pMap == null)
            {
                return;
            }
            Obvebex.Common.HnStrList oStrList = new Obvebex.Common.HnStrList();
            CHaControl oControl = new CHaControl();
            FeatureLayer pFeatureLayer = null;
            int iIndex = 0;

            if (cmbPolyLayer.Items.Count < 1)
            {
                return;
            }
            if (cmbPolyLayer.SelectedIndex < 0)
            {
                return;
            }
            this.txtFileName.Text = await mdlHaAllocSrv.MapLyrName2FileName(pMap, this.cmbPolyLayer.SelectedItem.ToString(), 27656);
            int iFindLayerPath = await Obvebex.Common.Core.CHaLayerSrv.GetLayerPathMapIndexEx(pMap, this.txtFileName.Text, 4, "");
            // Only a layer found by the lookup is used. Any other result leaves the field combos
            // empty.
            if (iFindLayerPath >= 0)
                pFeatureLayer = (FeatureLayer)pMap.Layers[iFindLayerPath];

            // If no layer is found, oStrList stays empty and both combos are filled with nothing,
            // so their selection code below is skipped.
            if (pFeatureLayer != null)
            {
                IReadOnlyList<Field> Flds = await Obvebex.Common.Core.CHaLayerSrv.GetFields(pFeatureLayer);

                for (var i = 0; i <= Flds.Count - 1; i++)
                    oStrList.Add(Flds[i].Name, "");
            }

            // Both combos receive the same field list, because either field may be any field of
            // the layer.
            oStrList.FillCombo(this.cmbExistingJntID, true);
            oStrList.FillCombo(this.cmbExistingUsage, true);
            if (cmbExistingJntID.Items.Count > 0)
            {
                iIndex = oControl.FindTextInCombo(cmbExistingJntID, "HX_JNTID");
                if (iIndex >= 0)
                {
                    cmbExistingJntID.SelectedIndex = iIndex;
                }
                else
                {
                    cmbExistingJntID.SelectedIndex = 0;
                }
            }
            if (cmbExistingUsage.Items.Count > 0)
            {
                iIndex = oControl.FindTextInCombo(cmbExistingUsage, "HX_USAGE");
                if (iIndex >= 0)
                {
                    cmbExistingUsage.SelectedIndex = iIndex;
                }
                else
                {
                    cmbExistingUsage.SelectedIndex = 0;
                }
            }

            // Re-run because the updatable test in the type handler depends on the txtFileName
            // just written.
            this.cmbType_SelectedIndexChanged(this.cmbType, new System.EventArgs());
        }

        public async void cmbType_SelectedIndexChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			//usage/other    polygon    0/0: not updatable, new layer -> open layer, create fields::

			//usage/junction polygon    0/1: not updatable, new layer -> open layer, create fields::

			//other/junction polyline   0/2: not updatable, new layer -> open layer, create fields::


			//usage/other    polygon    1/0: updatable New field create new fields without

			//usage/junction polygon    1/1: updatable New field create new fields without

			//other/junction polyline   1/2: updatable New field create new fields without


			//usage/other    polygon    2/0: not updatable, existing layer -> cannot go here::

			//usage/junction polygon    2/1: not updatable, existing layer, existing fields::

			//other/junction polyline   2/2: not updatable, existing layer, existing fields::

            Map pMap = (Map)CHaMapSrv.Instance.GetAoFocusMap();

            // With no focus map nothing is recomputed, and the controls keep their previous
            // enabled states.
            if (pMap == null)
            {
                return;
            }

            // New fields can be added only when the file path resolves to a map layer, or when a
            // new layer is being created. For example, an existing layer whose path is not in the
            // map leaves both "new" radios disabled.
            bool bUpdateable = false;

            // bUpdateable becomes true only when the read-only file name resolves to a layer in
            // the focus map.
            if (System.Convert.ToInt16(txtFileName.Text.Trim().Length) > 0)
            {
                int iFindLayerPath = await Obvebex.Common.Core.CHaLayerSrv.GetLayerPathMapIndexEx(pMap, txtFileName.Text, 4, "");
                if (iFindLayerPath >= 0)
                {
                    FeatureLayer pFeatureLayer = (FeatureLayer)pMap.Layers[iFindLayerPath];

                    bUpdateable = true;
                }
            }

            // The double negative reduces to "type is 0 or 2". Existing-field controls need the
            // existing-layer mode, and new-field controls need an updatable or new layer. Example:
            // type 1 with a resolved existing layer disables the junction group and enables both
            // usage radios. cmbExistingUsage is then enabled only while optUsageExisted is
            // checked.
            frmJntFld.Enabled = (!(cmbType.SelectedIndex != 0 && cmbType.SelectedIndex != 2));
            optJntIDFldNew.Enabled = (cmbType.SelectedIndex == 0 || cmbType.SelectedIndex == 2) && (bUpdateable || optPolyLayerNew.Checked);
            txtNewJntID.Enabled = (cmbType.SelectedIndex == 0 || cmbType.SelectedIndex == 2) && optJntIDFldNew.Checked && (bUpdateable || optPolyLayerNew.Checked);
            optJntIDFldExisted.Enabled = (cmbType.SelectedIndex == 0 || cmbType.SelectedIndex == 2) && optPolyLayerExisted.Checked;
            cmbExistingJntID.Enabled = optJntIDFldExisted.Checked && (cmbType.SelectedIndex == 0 || cmbType.SelectedIndex == 2) && optPolyLayerExisted.Checked;
            frmUsageFld.Enabled = (cmbType.SelectedIndex == 1 || cmbType.SelectedIndex == 2);
            optUsageNew.Enabled = (cmbType.SelectedIndex == 1 || cmbType.SelectedIndex == 2) && (bUpdateable || optPolyLayerNew.Checked);
            txtNewUsage.Enabled = optUsageNew.Checked && (cmbType.SelectedIndex == 1 || cmbType.SelectedIndex == 2) && (bUpdateable || optPolyLayerNew.Checked);
            optUsageExisted.Enabled = (cmbType.SelectedIndex == 1 || cmbType.SelectedIndex == 2) && optPolyLayerExisted.Checked;
            cmbExistingUsage.Enabled = optUsageExisted.Checked && (cmbType.SelectedIndex == 1 || cmbType.SelectedIndex == 2) && optPolyLayerExisted.Checked;
            this.txtNewLayer.Enabled = optPolyLayerNew.Checked;
            cmdNewLayer.Enabled = optPolyLayerNew.Checked;
            // White when a new layer name can be typed, grey otherwise. FromOle turns the RGB
            // integer into a Color.
            this.txtNewLayer.BackColor = System.Drawing.ColorTranslator.FromOle((optPolyLayerNew.Checked ? Information.RGB(255, 255, 255) : Information.RGB(192, 192, 192)));

            // A layer that does not exist yet has no fields to pick, so the enabled "new" radios
            // are forced on. Checking them fires their own handlers, which enable the name text
            // boxes.
            if (optPolyLayerNew.Checked)
            {
                if (optJntIDFldNew.Enabled)
                {
                    optJntIDFldNew.Checked = true;
                }
                if (optUsageNew.Enabled)
                {
                    optUsageNew.Checked = true;
                }
            }
        }

		/// <summary>
		/// Returns true only after every step succeeds. An empty field name, a blank or duplicate
		/// path, or a failed creation returns false, and any exception is swallowed to false. A new
		/// shapefile may already exist on disk when a later step fails.
		/// </summary>
		private async Task<bool> AddRegPoly()
		{
			bool returnValue = false;
			ListViewItem itm = null;
			string sFile;
			string sJntFldID = "";
			string sUsageFld = "";

			try
			{
				returnValue = false;

				// An empty result means the getter rejected the field and has already shown a
				// message or moved focus. The non-short-circuit "|" gives the same result as "||"
				// on these booleans.
				if (this.cmbType.SelectedIndex == 0 | this.cmbType.SelectedIndex == 2)
				{
					sJntFldID = this.GetJntFldID();
					if (sJntFldID.Length < 1)
					{
						return returnValue;
					}
				}
				if (this.cmbType.SelectedIndex == 1 | this.cmbType.SelectedIndex == 2)
				{
					sUsageFld = this.GetUsageFld();
					if (sUsageFld.Length < 1)
					{
						return returnValue;
					}
				}

				if (this.optPolyLayerNew.Checked)
				{
					sFile = this.txtNewLayer.Text.Trim();
					if (sFile.Length > 0)
					{
						// A path with no drive colon and no double-backslash prefix counts as
						// relative and is placed under the project location. For example,
						// "parcels.shp" becomes the project folder plus "\parcels.shp".
						if ((sFile.IndexOf(":") + 1) < 1 && (sFile.IndexOf("\\\\") + 1) < 1)
						{
							sFile = Obvebex.Common.Core.CHaPrjSrv.GetPrjOriLocation() + "\\" + sFile;
						}
						// Cuts the path at the first ".SHP", compared without regard to case. For
						// "C:\data\parcels.shp", IndexOf gives 15, so i is 16 and Left keeps 15
						// characters: "C:\data\parcels". The ".shp" is appended again only when
						// creating and adding the file.
						int i = sFile.ToUpper().IndexOf(".SHP") + 1;
						if (i > 1)
						{
							sFile = Strings.Left(sFile, i - 1);
						}
					}
					else
					{
						CMsgSrv.SysMsg(NorvaTix.HaAllocSrv.Properties.Resources.STR_NEW_SHAPEFILE_CANNOT_BE_BLANK, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Client, MsgBoxStyle.ApplicationModal);
						return returnValue;
					}
				}
				else
				{
					// In existing-layer mode, the path resolved by the layer-combo handler is used
					// as it stands.
					sFile = this.txtFileName.Text;
				}
				if (sFile.Length < 1)
				{
					return returnValue;
				}

				// Compared without regard to case against column 2 of every row, so the same path
				// cannot be registered twice.
				if (IsDuplicateFile(sFile))
				{
					CMsgSrv.SysMsg(NorvaTix.HaAllocSrv.Properties.Resources.STR_DUPLICATE_POLYGON_LAYER, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Client, MsgBoxStyle.ApplicationModal);
					return returnValue;
				}

				FeatureClass oClass = null;
                Map pMap;
				if (this.optPolyLayerNew.Checked)
				{
                    // Any shapefile already at this path is deleted first, so the new layer always
                    // starts from the requested fields.
                    mdlHaAllocSrv.DeleteShapefile(sFile);
					if (await mdlHaAllocSrv.CreatePolyLayer(sFile + ".shp", sJntFldID, sUsageFld) == true)
					{
						oClass = await Obvebex.Common.Core.CHaLayerSrv.OpenShapefile(sFile);
					}
					// A null class covers both a failed creation, where the open is skipped, and a
					// failed open after creation.
					if (oClass == null)
					{
						CMsgSrv.SysMsg(NorvaTix.HaAllocSrv.Properties.Resources.STR_COULD_NOT_CREATE_POLYGON_LAYER, CHaMsgInfo.MsgType.Stop, CHaMsgInfo.MsgPlace.ClientServer, MsgBoxStyle.ApplicationModal);
						return returnValue;
					}
					pMap = (Map)CHaMapSrv.Instance.GetAoFocusMap();
					// Without a focus map the layer is still registered in the list. It is only
					// not added to a map.
					if (pMap != null)
					{
                        await mdlHaAllocSrv.AddShapeFile(pMap, sFile + ".shp");
					}
				}

				CHaStrHandle pFN = new CHaStrHandle();

                // When the path equals the selected row's column 2, that row is updated. Otherwise
                // a new row is added, with its text taken from the helper's result for the path.
                if (sFile.ToUpper() == Strings.UCase(GetSelectItemFile()))
                {
                    if (lstView.SelectedItems.Count > 0)
                    {
                        itm = lstView.SelectedItems[0];
                    }
                }
                else
                {
                    itm = lstView.Items.Add(pFN.GetPathFileName(sFile, true));
                }

                string tmpSTR_SHAPEFILE_POLYGON = mdlHaAllocSrv.GetPolygonLayerTypeTag(cmbType.SelectedIndex, 44, true);

                // Each column is overwritten if present and inserted if not. A fresh row holding
                // only column 0 therefore grows to five columns in order 1 through 4. Fields the
                // type does not use are stored as empty strings.
                if (itm != null)
                {
                    if (itm.SubItems.Count > 1)
                    {
                        itm.SubItems[1].Text = tmpSTR_SHAPEFILE_POLYGON;
                    }
                    else
                    {
                        itm.SubItems.Insert(1, new ListViewItem.ListViewSubItem(null, tmpSTR_SHAPEFILE_POLYGON));
                    }
                    if (itm.SubItems.Count > 2)
                    {
                        itm.SubItems[2].Text = sFile;
                    }
                    else
                    {
                        itm.SubItems.Insert(2, new ListViewItem.ListViewSubItem(null, sFile));
                    }
                    if (itm.SubItems.Count > 3)
                    {
                        itm.SubItems[3].Text = sJntFldID;
                    }
                    else
                    {
                        itm.SubItems.Insert(3, new ListViewItem.ListViewSubItem(null, sJntFldID));
                    }
                    if (itm.SubItems.Count > 4)
                    {
                        itm.SubItems[4].Text = sUsageFld;
                    }
                    else
                    {
                        itm.SubItems.Insert(4, new ListViewItem.ListViewSubItem(null, sUsageFld));
                    }
                }

				// Tells the parent which layer was just registered, as the path without its
				// extension when a new layer was typed.
				this.frmParent.txtActivePolyLayer.Text = sFile;
				returnValue = true;
			}
			catch
			{
			}
			return returnValue;
		}

		/// <summary>
		/// Returns column 2 of the first selected row, or "" when nothing is selected. It relies on
		/// that row having at least three columns.
		/// </summary>
		private string GetSelectItemFile()
		{
			string returnValue = "";
			if (lstView.SelectedItems.Count == 0)
			{
				returnValue = "";
				return returnValue;
			}
			ListViewItem objItem = lstView.SelectedItems[0];
			if (objItem != null)
			{
				returnValue = objItem.SubItems[2].Text;
			}
			return returnValue;
		}

        private void frmAddOnAddPolyLyr_FormClosed(System.Object eventSender, System.Windows.Forms.FormClosedEventArgs eventArgs)
		{
			lstView = null;
		}

		/// <summary>
		/// Tag 0 marks the "new field" radio and Tag 1 the "existing field" radio, as set in
		/// InitializeComponent. Only the radio being checked acts, because the one being unchecked
		/// fires this event too.
		/// </summary>
		public void optJntIDFld_CheckedChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			RadioButton objcontrol = (RadioButton) eventSender;
			if (objcontrol.Checked)
			{
				short iValue = System.Convert.ToInt16(objcontrol.Tag);
				this.txtNewJntID.Enabled = (iValue == 0);
				this.cmbExistingJntID.Enabled = (iValue == 1);
			}
		}

		/// <summary>
		/// Uses the same Tag convention as the junction radios: 0 enables the new-name box and 1
		/// enables the existing-field combo.
		/// </summary>
		public void optUsage_CheckedChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			RadioButton objcontrol = (RadioButton) eventSender;
			if (objcontrol.Checked)
			{
				short iValue = System.Convert.ToInt16(objcontrol.Tag);
				this.txtNewUsage.Enabled = (iValue == 0);
				this.cmbExistingUsage.Enabled = (iValue == 1);
			}
		}

		/// <summary>
		/// Switching layer mode changes which field choices are valid, so the full enable rules are
		/// re-run. Acting only on the checked radio keeps this to one run per switch.
		/// </summary>
		public void optPolyLayer_CheckedChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			RadioButton objcontrol = (RadioButton) eventSender;
			if (objcontrol.Checked)
			{
				short iValue = System.Convert.ToInt16(objcontrol.Tag);
				cmbType_SelectedIndexChanged(this.cmbType, new System.EventArgs());
			}
		}

		private bool IsDuplicateFile(string sFile)
		{
			bool returnValue = false;
			// An empty list cannot contain a duplicate.
			if (this.lstView.Items.Count < 1)
			{
				return returnValue;
			}
			for (int i = 0; i <= this.lstView.Items.Count - 1; i++)
			{
				if (sFile.ToUpper() == Strings.UCase(this.lstView.Items[i].SubItems[2].Text))
				{
					returnValue = true;
					break;
				}
			}
			return returnValue;
		}
		/// <summary>
		/// Returns the junction field name, or "" after showing a message when none is valid. A new
		/// name must pass IsFieldValid, and for an existing layer it must not already be one of its
		/// fields. An existing pick reads the combo's selected entry, which the layer handler
		/// always sets whenever it fills the combo.
		/// </summary>
		private string GetJntFldID()
		{
			string returnValue = "";
			string sField;
			CHaControl pControl = new CHaControl();
			if (this.optJntIDFldNew.Checked)
			{
				sField = Strings.Trim(this.txtNewJntID.Text);
				if (!this.IsFieldValid(sField))
				{
					this.txtNewJntID.Focus();
					return returnValue;
				}
				if (optPolyLayerExisted.Checked)
				{
					// The combo holds the existing layer's field names, so a match means the new
					// field would clash with one already there.
					if (pControl.FindTextInCombo(this.cmbExistingJntID, sField) >= 0)
					{
						CMsgSrv.SysMsg("'" + sField + NorvaTix.HaAllocSrv.Properties.Resources.STR_IS_DUPLICATE_FIELD, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Client, MsgBoxStyle.ApplicationModal);
						return returnValue;
					}
				}
			}
			else if (this.cmbExistingJntID.Items.Count > 0)
			{
				sField = this.cmbExistingJntID.GetItemText(cmbExistingJntID.Items[this.cmbExistingJntID.SelectedIndex]);
            }
			else
			{
				CMsgSrv.SysMsg(NorvaTix.HaAllocSrv.Properties.Resources.STR_FIELD_CAN_NOT_BE_BLANK, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Client, MsgBoxStyle.ApplicationModal);
				cmbExistingJntID.Focus();
				return returnValue;
			}

			returnValue = sField;
			return returnValue;
        }
		/// <summary>
		/// Works like GetJntFldID, but uses the usage controls and their message for a blank field.
		/// </summary>
		private string GetUsageFld()
		{
            string returnValue = "";
            string sField;
            CHaControl pControl = new CHaControl();
            if (this.optUsageNew.Checked)
            {
                sField = Strings.Trim(this.txtNewUsage.Text);
                if (!this.IsFieldValid(sField))
                {
                    this.txtNewUsage.Focus();
                    return returnValue;
                }
                if (optPolyLayerExisted.Checked)
                {
                    if (pControl.FindTextInCombo(this.cmbExistingUsage, sField) >= 0)
                    {
                        CMsgSrv.SysMsg("'" + sField + NorvaTix.HaAllocSrv.Properties.Resources.STR_IS_DUPLICATE_FIELD, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Client, MsgBoxStyle.ApplicationModal);
                        return returnValue;
                    }
                }
            }
            else if (this.cmbExistingUsage.Items.Count > 0)
            {
                sField = this.cmbExistingUsage.GetItemText(cmbExistingUsage.Items[this.cmbExistingUsage.SelectedIndex]);
            }
            else
            {
                CMsgSrv.SysMsg(NorvaTix.HaAllocSrv.Properties.Resources.STR_FIELD_NAME_CAN_NOT_BE_BLANK, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Client, MsgBoxStyle.ApplicationModal);
                cmbExistingUsage.Focus();
                return returnValue;
            }

            returnValue = sField;
            return returnValue;
        }
        /// <summary>
        /// Accepts 1 to 8 characters with none of the listed punctuation or space. Each rejection
        /// shows its own message and returns false. For example, the default "HX_JNTID" is exactly
        /// 8 characters and passes, while "HX JNTID" fails on the space.
        /// </summary>
        private bool IsFieldValid(string sField)
		{
            bool returnValue = false;

            if (sField.Length < 1)
            {
                CMsgSrv.SysMsg(NorvaTix.HaAllocSrv.Properties.Resources.STR_FIELD_NAME_CAN_NOT_BE_BLANK, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Client, MsgBoxStyle.ApplicationModal);
                return returnValue;
            }
            if (sField.Length > 8)
            {
                CMsgSrv.SysMsg(NorvaTix.HaAllocSrv.Properties.Resources.STR_FIELD_NAME_CAN_ONLY_HAVE_CHARACTORS, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Client, MsgBoxStyle.ApplicationModal);
                return returnValue;
            }
            // The loop index is 1-based, so each character is read with Substring(i - 1, 1).
            for (int i = 1; i <= sField.Length; i++)
            {
                switch (sField.Substring(i - 1, 1))
                {
                    case " ":
                    case "!":
                    case "(":
                    case ")":
                    case "*":
                    case "/":
                    case ";":
                    case "<":
                    case "=":
                    case ">":
                    case "?":
                    case "[":
					case @"\":
					case "]":
                    case "^":
                    case "|":
                    case "~":
                        CMsgSrv.SysMsg(NorvaTix.HaAllocSrv.Properties.Resources.STR_INVALID_FIELD_NAME, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Client, MsgBoxStyle.ApplicationModal);
                        return returnValue;
                }
            }
            returnValue = true;
            return returnValue;
        }

        public void frmAddOnAddPolyLyr_KeyUp(System.Object eventSender, System.Windows.Forms.KeyEventArgs eventArgs)
		{
			Keys KeyCode = eventArgs.KeyCode;
			// KeyPreview is on, so F1 reaches the form even when a child control has focus.
			if (KeyCode == Keys.F1)
			{
				ZentaRio.Common.HxDll.Hx_RunHelpEx(this.Handle, m_sHelpFile, 15, 1809);
			}
		}
	}
}
