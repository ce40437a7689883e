/*
 * Dialog that collects a polygon layer, a field of that layer to use as region ID, and a numeric
 * search distance. Callers await Init to fill the layer list; each layer choice then refills the
 * ID list with that layer's field names from the focus map. The distance can be typed, or derived
 * from a polygon the user picks on the map. OK checks all three inputs, copies them into the
 * public properties and closes with DialogResult.OK, while Cancel closes through CancelButton
 * without setting them.
 */
#pragma warning disable IDE0005

using ArcGIS.Desktop.Mapping;
using System;
using System.Threading.Tasks;
using ArcGIS.Core.Data;
using Obvebex.Common;
using static Obvebex.Common.CHaMsgInfo;
using Obvebex.Common.Core;
using static Obvebex.Common.GlobalEnum;
using Obvebex.Common.Interfaces;
using Obvebex.HaTools;
using Obvebex.HaSrvReg;
using ZentaRio.HaMapSrv;
using NorvaTix.HaUDFSrv.Properties;
using VB = Microsoft.VisualBasic;
using WinForms = System.Windows.Forms;

namespace NorvaTix.HaUDFSrv
{
	public class frmRegionZone : WinForms.Form
	{
		private System.ComponentModel.IContainer components;
		public WinForms.ComboBox cmbPolyLayer;
		public WinForms.ComboBox cmbRegionID;
		private WinForms.Label label1;
		private WinForms.Label label2;
		public WinForms.TextBox txtDistance;
		public WinForms.Button cmdDistance;
		public WinForms.Label label3;
		public WinForms.Button cmdOK;
		public WinForms.Button cmdCancel;

		/// <summary>
		/// These three hold results and are set only when OK passes validation, so after Cancel
		/// they keep their defaults.
		/// </summary>
		public string PolygonLayer { get; set; }
		public string IDField { get; set; }
		public double SearchDistance { get; set; }

		public frmRegionZone()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Await this before showing the form, because until then the layer combo is empty and OK
		/// cannot succeed.
		/// </summary>
		public async Task<bool> Init()
		{
			await CHaLayerSrv.PopulatePolyLyr(cmbPolyLayer, true);
			return true;
		}

		private void cmdDistance_Click(object sender, EventArgs e)
		{
			try
			{
				CMsgSrv.SysMsg(Resources.STR_PLEASE_SPECIFY_THE_DISTANCE_BY, MsgType.MsgPopUp, MsgPlace.MBox, VB.MsgBoxStyle.Information, false, true, "");
				var oGS = CHaMapSelection.GetHotSelectObject(HotSelMode.Polygon, Handle);
				if (oGS != null && !oGS.IsEmpty)
				{
					// The distance is the mean of the picked shape's extent sides: a 100 by 40
					// extent gives 70.
					double dVal = (oGS.Extent.Width + oGS.Extent.Height) / 2;
					txtDistance.Text = dVal.ToString();
				}
			}
			catch (Exception exc)
			{
				CMsgSrv.SysMsg("Get Polygon: " + exc, MsgType.MsgPopUp, MsgPlace.MBox, VB.MsgBoxStyle.Information, false, true, "");
				// After an error during the pick, the dialog window is re-enabled.
				CHaWinAPI.EnableWin(Handle, true);
			}
		}

		private async void frmRegionZone_Load(object sender, EventArgs e)
		{

		}

		public async void cmbPolyLayer_SelectedIndexChanged(System.Object eventSender, System.EventArgs eventArgs)
		{

			Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
			if (pMap == null)
			{
				return;
			}

			HnStrList oStrList = new HnStrList();

			FeatureLayer pFeatureLayer = null;
			if (cmbPolyLayer.Items.Count < 1)
			{
				return;
			}

			if (cmbPolyLayer.SelectedIndex < 0)
			{
				return;
			}

			// The layer is found by the text shown in the combo.
			int index = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, cmbPolyLayer.Text, 4, "");

			// Negative results leave the layer null, so the ID combo is refilled with no
			// fields.
			if (index >= 0)
			{
				pFeatureLayer = ((FeatureLayer)pMap.Layers[index]);
			}

			if (pFeatureLayer != null)
			{
				var oField = await CHaLayerSrv.GetFields(pFeatureLayer);
				int i;
				for (i = 0; i <= oField.Count - 1; i++)
				{
					// Only field names are kept, each with an empty second value.
					oStrList.Add(oField[i].Name, "");
				}
			}

			oStrList.FillCombo(cmbRegionID, true);
			// Selecting the first field means the ID check in cmdOK passes after any layer change
			// that yields fields.
			if (cmbRegionID.Items.Count > 0)
			{
				cmbRegionID.SelectedIndex = 0;
			}

		}

		private void cmdOK_Click(object sender, EventArgs e)
		{
			// The checks run in order (distance, layer, ID field), and the first failure shows a
			// message and leaves the dialog open.
			if (!CHaStrHandle.IsNumeric(txtDistance.Text))
			{
				WinForms.MessageBox.Show("Search distance must be a number");
				return;
			}

			if (cmbPolyLayer.Text == "")
			{
				WinForms.MessageBox.Show(Resources.STR_PLEASE_SELECT_POLYGON_LAYER);
				return;
			}

			if (cmbRegionID.Text == "")
			{
				WinForms.MessageBox.Show(Resources.STR_PLEASE_SELECT_LAYER_FIELD_AS_REGION_ID);
				return;
			}

			SearchDistance = Convert.ToDouble(txtDistance.Text);
			PolygonLayer = cmbPolyLayer.Text;
			IDField = cmbRegionID.Text;
			DialogResult = WinForms.DialogResult.OK;
			Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Besides layout, this wires the button clicks and the layer-change handler that drives
		/// the ID list.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmRegionZone));
			cmbPolyLayer = new WinForms.ComboBox();
			cmbRegionID = new WinForms.ComboBox();
			label1 = new WinForms.Label();
			label2 = new WinForms.Label();
			txtDistance = new WinForms.TextBox();
			cmdDistance = new WinForms.Button();
			label3 = new WinForms.Label();
			cmdOK = new WinForms.Button();
			cmdCancel = new WinForms.Button();
			SuspendLayout();
			// 
			// cmbPolyLayer
			// 
			cmbPolyLayer.BackColor = System.Drawing.SystemColors.Window;
			cmbPolyLayer.Cursor = WinForms.Cursors.Default;
			cmbPolyLayer.DropDownStyle = WinForms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(cmbPolyLayer, "cmbPolyLayer");
			cmbPolyLayer.ForeColor = System.Drawing.SystemColors.WindowText;
			cmbPolyLayer.Name = "cmbPolyLayer";
			cmbPolyLayer.SelectedIndexChanged += new EventHandler(cmbPolyLayer_SelectedIndexChanged);
			// 
			// cmbRegionID
			// 
			cmbRegionID.BackColor = System.Drawing.SystemColors.Window;
			cmbRegionID.Cursor = WinForms.Cursors.Default;
			cmbRegionID.DropDownStyle = WinForms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(cmbRegionID, "cmbRegionID");
			cmbRegionID.ForeColor = System.Drawing.SystemColors.WindowText;
			cmbRegionID.Name = "cmbRegionID";
			// 
			// label1
			// 
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(label2, "label2");
			label2.Name = "label2";
			// 
			// txtDistance
			// 
			txtDistance.AcceptsReturn = true;
			txtDistance.BackColor = System.Drawing.SystemColors.Window;
			txtDistance.Cursor = WinForms.Cursors.IBeam;
			resources.ApplyResources(txtDistance, "txtDistance");
			txtDistance.ForeColor = System.Drawing.SystemColors.WindowText;
			txtDistance.Name = "txtDistance";
			// 
			// cmdDistance
			// 
			cmdDistance.BackColor = System.Drawing.SystemColors.Control;
			cmdDistance.Cursor = WinForms.Cursors.Default;
			resources.ApplyResources(cmdDistance, "cmdDistance");
			cmdDistance.ForeColor = System.Drawing.SystemColors.ControlText;
			cmdDistance.Name = "cmdDistance";
			cmdDistance.UseVisualStyleBackColor = false;
			cmdDistance.Click += new EventHandler(cmdDistance_Click);
			// 
			// label3
			// 
			label3.BackColor = System.Drawing.SystemColors.Control;
			label3.Cursor = WinForms.Cursors.Default;
			resources.ApplyResources(label3, "label3");
			label3.ForeColor = System.Drawing.SystemColors.ControlText;
			label3.Name = "label3";
			// 
			// cmdOK
			// 
			cmdOK.BackColor = System.Drawing.SystemColors.Control;
			cmdOK.Cursor = WinForms.Cursors.Default;
			resources.ApplyResources(cmdOK, "cmdOK");
			cmdOK.ForeColor = System.Drawing.SystemColors.ControlText;
			cmdOK.Name = "cmdOK";
			cmdOK.UseVisualStyleBackColor = false;
			cmdOK.Click += new EventHandler(cmdOK_Click);
			// 
			// cmdCancel
			// 
			cmdCancel.BackColor = System.Drawing.SystemColors.Control;
			cmdCancel.Cursor = WinForms.Cursors.Default;
			cmdCancel.DialogResult = WinForms.DialogResult.Cancel;
			resources.ApplyResources(cmdCancel, "cmdCancel");
			cmdCancel.ForeColor = System.Drawing.SystemColors.ControlText;
			cmdCancel.Name = "cmdCancel";
			cmdCancel.UseVisualStyleBackColor = false;
			// 
			// frmRegionZone
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = WinForms.AutoScaleMode.Font;
			CancelButton = cmdCancel;
			Controls.Add(cmdOK);
			Controls.Add(cmdCancel);
			Controls.Add(txtDistance);
			Controls.Add(cmdDistance);
			Controls.Add(label3);
			Controls.Add(label2);
			Controls.Add(label1);
			Controls.Add(cmbRegionID);
			Controls.Add(cmbPolyLayer);
			FormBorderStyle = WinForms.FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "frmRegionZone";
			Load += new EventHandler(frmRegionZone_Load);
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
