/*
 * Edits the notification settings held in a CHaUDFInfo object and runs a notification search from
 * them. Init fills the layer list and a default distance, then ReadData copies the stored settings
 * into the controls, and SaveData copies them back. The Close and Notify buttons both call
 * SaveData first. Notify buffers the UDFLINK shapefile features of the active zone, or of one
 * sequence in it, by the saved distance. It then selects features of the chosen layer inside that
 * buffer and shows the selection in frmAffectedCustomer.
 */
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.HaTools;
using ZentaRio.Common;
using ZentaRio.HaMapSrv;
using NorvaTix.HaUDFSrv.Controls;
using NorvaTix.HaUDFSrv.Properties;
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Runtime;
using static Obvebex.Common.CHaMsgInfo;
using static Obvebex.Common.GlobalEnum;
using SpatialReference = ArcGIS.Core.Geometry.SpatialReference;
using Unit = ArcGIS.Core.Geometry.Unit;

namespace NorvaTix.HaUDFSrv
{
	internal class frmNotification : Form
	{
		
		/// <summary>
		/// Set only by Init; ReadData, SaveData and cmdNotify_Click dereference it, so Init must
		/// run before any of them.
		/// </summary>
		private CHaUDFInfo m_oUDFInfo;

		public System.Windows.Forms.ToolTip ToolTip1;
		public System.Windows.Forms.RadioButton optNotifyZone;
		public System.Windows.Forms.RadioButton optNotifySequence;
		public System.Windows.Forms.Panel Picture1;
		public System.Windows.Forms.TextBox txtDistance;
		public System.Windows.Forms.Button cmdDistance;
		public System.Windows.Forms.ComboBox cmbNotifyLayer;
		public System.Windows.Forms.Button cmdClose;
		public System.Windows.Forms.Button cmdNotify;
		public System.Windows.Forms.Label Label3;
		public System.Windows.Forms.Label Label2;
		public System.Windows.Forms.Label Label1;
		private System.ComponentModel.IContainer components;

		[System.Diagnostics.DebuggerNonUserCode]
		public frmNotification()
		{
			InitializeComponent();
		}

		[System.Diagnostics.DebuggerNonUserCode]
		protected override void Dispose(bool Disposing)
		{
			if (Disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(Disposing);
		}

		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmNotification));
			this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.Picture1 = new System.Windows.Forms.Panel();
			this.optNotifyZone = new System.Windows.Forms.RadioButton();
			this.optNotifySequence = new System.Windows.Forms.RadioButton();
			this.txtDistance = new System.Windows.Forms.TextBox();
			this.cmdDistance = new System.Windows.Forms.Button();
			this.cmbNotifyLayer = new System.Windows.Forms.ComboBox();
			this.cmdClose = new System.Windows.Forms.Button();
			this.cmdNotify = new System.Windows.Forms.Button();
			this.Label3 = new System.Windows.Forms.Label();
			this.Label2 = new System.Windows.Forms.Label();
			this.Label1 = new System.Windows.Forms.Label();
			this.Picture1.SuspendLayout();
			this.SuspendLayout();
			//
			// Picture1
			//
			this.Picture1.BackColor = System.Drawing.SystemColors.Control;
			this.Picture1.Controls.Add(this.optNotifyZone);
			this.Picture1.Controls.Add(this.optNotifySequence);
			resources.ApplyResources(this.Picture1, "Picture1");
			this.Picture1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Picture1.Name = "Picture1";
			this.Picture1.TabStop = true;
			//
			// optNotifyZone
			//
			this.optNotifyZone.BackColor = System.Drawing.SystemColors.Control;
			this.optNotifyZone.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.optNotifyZone, "optNotifyZone");
			this.optNotifyZone.Name = "optNotifyZone";
			this.optNotifyZone.TabStop = true;
			this.optNotifyZone.Tag = 0;
			this.optNotifyZone.UseVisualStyleBackColor = false;
			//
			// optNotifySequence
			//
			this.optNotifySequence.BackColor = System.Drawing.SystemColors.Control;
			this.optNotifySequence.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.optNotifySequence, "optNotifySequence");
			this.optNotifySequence.Name = "optNotifySequence";
			this.optNotifySequence.TabStop = true;
			this.optNotifySequence.Tag = 1;
			this.optNotifySequence.UseVisualStyleBackColor = false;
			//
			// txtDistance
			//
			this.txtDistance.AcceptsReturn = true;
			this.txtDistance.BackColor = System.Drawing.SystemColors.Window;
			this.txtDistance.Cursor = System.Windows.Forms.Cursors.IBeam;
			resources.ApplyResources(this.txtDistance, "txtDistance");
			this.txtDistance.ForeColor = System.Drawing.SystemColors.WindowText;
			this.txtDistance.Name = "txtDistance";
			//
			// cmdDistance
			//
			this.cmdDistance.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.cmdDistance, "cmdDistance");
			this.cmdDistance.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cmdDistance.Name = "cmdDistance";
			this.cmdDistance.UseVisualStyleBackColor = false;
			this.cmdDistance.Click += new System.EventHandler(this.cmdDistance_Click);
			//
			// cmbNotifyLayer
			//
			this.cmbNotifyLayer.BackColor = System.Drawing.SystemColors.Window;
			this.cmbNotifyLayer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cmbNotifyLayer, "cmbNotifyLayer");
			this.cmbNotifyLayer.ForeColor = System.Drawing.SystemColors.WindowText;
			this.cmbNotifyLayer.Name = "cmbNotifyLayer";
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
			// cmdNotify
			//
			this.cmdNotify.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.cmdNotify, "cmdNotify");
			this.cmdNotify.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cmdNotify.Name = "cmdNotify";
			this.cmdNotify.UseVisualStyleBackColor = false;
			this.cmdNotify.Click += new System.EventHandler(this.cmdNotify_Click);
			//
			// Label3
			//
			this.Label3.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.Label3, "Label3");
			this.Label3.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label3.Name = "Label3";
			//
			// Label2
			//
			this.Label2.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.Label2, "Label2");
			this.Label2.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label2.Name = "Label2";
			//
			// Label1
			//
			this.Label1.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.Label1, "Label1");
			this.Label1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label1.Name = "Label1";
			//
			// frmNotification
			//
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.CancelButton = this.cmdClose;
			this.Controls.Add(this.Picture1);
			this.Controls.Add(this.txtDistance);
			this.Controls.Add(this.cmdDistance);
			this.Controls.Add(this.cmbNotifyLayer);
			this.Controls.Add(this.cmdClose);
			this.Controls.Add(this.cmdNotify);
			this.Controls.Add(this.Label3);
			this.Controls.Add(this.Label2);
			this.Controls.Add(this.Label1);
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmNotification";
			this.ShowInTaskbar = false;
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmNotification_KeyUp);
			this.Resize += new System.EventHandler(this.frmNotification_Resize);
			this.Picture1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		/// <summary>
		/// ReadData runs only when InitControls reports success, so the stored values overwrite the
		/// defaults InitControls just set.
		/// </summary>
		public async Task<bool> Init(CHaUDFInfo oUDFInfo)
		{
			bool func = false;
			    m_oUDFInfo = oUDFInfo;


			func = await InitControls();
			if (func) {
				func = ReadData();
			}
			return func;
		}
		
		public async Task<bool> InitControls()
		{
			cmbNotifyLayer.Items.Clear();
			// Index 0 is a placeholder entry; cmdNotify_Click treats SelectedIndex 0 as no layer
			// chosen.
			cmbNotifyLayer.Items.Add("<Select a notification layer>");
			
			await CHaCommonMapUtl.PopulateBackLyrCombo(cmbNotifyLayer, esriGeometryType.esriGeometryAny, false, false);
			
			// Default distance, replaced by ReadData when Init calls it.
			txtDistance.Text = (500.ToString());
			
			return true;
		}
		
		public bool ReadData()
		{
			CHaControl oControl = new CHaControl();
			
			oControl.SelectComboItem(cmbNotifyLayer, m_oUDFInfo.m_sNotificationLayer, 0);
			
			// Both radio buttons sit in the Picture1 panel, so checking one clears the other; true
			// means zone mode, false means sequence mode.
			if (m_oUDFInfo.m_bNotifyActiveZone) {
				optNotifyZone.Checked = true;
			} else {
				optNotifySequence.Checked = true;
			}
			
			txtDistance.Text = (m_oUDFInfo.m_rNotificationDistance.ToString());
			
			return true;
		}
		
		public bool SaveData()
		{
			CHaStrHandle oStrHandle = new CHaStrHandle();
			
			// The placeholder text is saved too when nothing is chosen; cmdNotify_Click rejects it
			// afterwards by its index.
			m_oUDFInfo.m_sNotificationLayer = cmbNotifyLayer.Text;
			
			m_oUDFInfo.m_bNotifyActiveZone = optNotifyZone.Checked;
			
			m_oUDFInfo.m_rNotificationDistance = oStrHandle.Str2Dbl(txtDistance.Text);
			
			return true;
		}
		
		/// <summary>
		/// Because cmdClose is the form's CancelButton, pressing Escape also runs this handler and
		/// saves the settings.
		/// </summary>
		public void cmdClose_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			if (this.SaveData()) {
				this.Close();
			}
		}
		
		public void cmdDistance_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            CHaWinAPI oWinAPI = new CHaWinAPI();
			
			try {
				
				// The user is prompted first, then picks on the map; the distance is the mean of
				// the picked geometry's extent width and height, e.g. 300 by 100 gives 200.
				CMsgSrv.SysMsg(Resources.STR_PLEASE_SPECIFY_THE_DISTANCE_BY, MsgType.Information, MsgPlace.SysMsgBox, MsgBoxStyle.ApplicationModal, false, true, "");
				
				Geometry pSelGeo = CHaMapSelection.GetHotSelectObject(HotSelMode.esriHotSelApoint, this.Handle);
				
				if ((pSelGeo != null)) {
					if (! pSelGeo.IsEmpty) {
						double distance = ((pSelGeo.Extent.Width + pSelGeo.Extent.Height) / 2);
						txtDistance.Text = (distance.ToString());
					}
				}
			} catch (Exception ex) {
				// On failure the error text is shown and this form's window is enabled again.
				CMsgSrv.SysMsg(ex.ToString(), MsgType.Information, MsgPlace.SysMsgBox, MsgBoxStyle.ApplicationModal, false, true, "");
				oWinAPI.EnableAWindow(this.Handle, true);
			}
		}
		
		/// <summary>
		/// An async void event handler, so every failure is caught here rather than thrown to the
		/// caller.
		/// </summary>
		public async void cmdNotify_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			string sLayer = "";
			
			// Saving first makes the distance and zone mode passed to GetNotifyBuffer below match
			// the controls.
			if (!SaveData()) {
				return;
			}
			
			CHaStrHandle oStr = new CHaStrHandle();
			
			RowCursor pFeatureCursor = null;  

			
			try {
				// A blank name or the placeholder at index 0 stops the search with a message.
				sLayer = cmbNotifyLayer.Text.Trim();
				//check inputs
				if ((sLayer.Length < 1 || cmbNotifyLayer.SelectedIndex == 0)) {
					CMsgSrv.SysMsg(Resources.STR_PLEASE_SELECT_NOTIFICATION_LAYER, MsgType.Exclamation, MsgPlace.SysMsgBoxConsole, MsgBoxStyle.ApplicationModal, false, true, "");
					return;
				}
				
				//check input layer
				Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
				if (pMap == null)
					return;
				
				FeatureLayer pFeatureLayer;
				
				Layer pLayer = await CHaLayerSrv.GetMapLayerByName(pMap, sLayer);
				
				if (pLayer == null) {
					CMsgSrv.SysMsg(Resources.STR_CAN_NOT_FIND_LAYER + sLayer + "'", MsgType.Exclamation, MsgPlace.SysMsgBoxConsole, MsgBoxStyle.ApplicationModal, false, true, "");
					return;
				}
				
				if (!(pLayer is FeatureLayer)) {
					CMsgSrv.SysMsg(Resources.STR_CAN_NOT_NOTIFY_ON_LAYER + sLayer + "'", MsgType.Exclamation, MsgPlace.SysMsgBoxConsole, MsgBoxStyle.ApplicationModal, false, true, "");
					return;
				}
				pFeatureLayer = (FeatureLayer) pLayer;
				CHaMapSrv.Instance.AoApp.SetMouseCursor(2);
				
				//get notify geometry
				Geometry pSelGeo = await GetNotifyBuffer(pMap, m_oUDFInfo.m_rNotificationDistance, m_oUDFInfo.m_bNotifyActiveZone);
				
				// A null buffer means GetNotifyBuffer has already reported the problem or found
				// nothing.
				if (pSelGeo == null) {
					return;
				}
				
				// The old event geometry is cleared before the new buffer is added, so only the
				// current buffer is drawn.
				CHaMapSrv.Instance.ClearEventGeometry();
				
				await CHaMapSrv.Instance.AddEventGeometry(pSelGeo, null);

				await CHaLayerSrv.GetFeatureClass(pFeatureLayer);
				await CHaMapSelection.SelectionFeaturesToMap(pFeatureLayer, pSelGeo, "");

				pFeatureCursor = await CHaLayerSrv.GetSelectionCursor(pFeatureLayer);

				if (pFeatureCursor == null) {
					return;
				}
				
				// ShowDialog blocks until the dialog closes, so the finally block disposes the
				// cursor only after frmAffectedCustomer has finished with it.
				frmAffectedCustomer frm = new frmAffectedCustomer();
				
				if (await frm.Init(pFeatureCursor)) {
					frm.ShowDialog(CHaMapSrv.Instance.GetAttrBrowserForm());
				}
				return;
			}
			catch(Exception ex) {
				CMsgSrv.SysMsg(ex.ToString(), MsgType.Information, MsgPlace.SysMsgBox, MsgBoxStyle.ApplicationModal, false, true, "");
				return;
			} finally {
				if (pFeatureCursor != null)
					pFeatureCursor.Dispose();
			}
		
		}
		
		/// <summary>
		/// Returns null with a message when the UDFLINK output file is missing, cannot be opened,
		/// or has no feature matching the query.
		/// </summary>
		private async Task<Geometry> GetNotifyBuffer(Map pMap, double rDistance, bool bActiveZone)
		{
			Geometry pGeo;
			RowCursor pFeatureCursor;
			Polygon pBufferPoly;

			Geometry returnValue = null;
			
			string sZone = "";
			
			//curr zone
			sZone = conDocWin.Default.GetActiveFlush();
			// Quotes are doubled so the zone can sit inside a SQL string literal, e.g. O'K becomes
			// O''K; a null zone becomes an empty string.
			string sZoneSql = (sZone ?? "").Replace("'", "''");
			
			string sPrjKey = CHaPrjSrv.GetPrjKey();
			CHaWinAPI oWinAPI = new CHaWinAPI();
			CHaStrHandle oStr = new CHaStrHandle();
			if (!oWinAPI.FileExists(sPrjKey + ".OUT\\UDF\\UDFLINK.SHP")) {
				CMsgSrv.SysMsg(Resources.STR_UDF_OUTPUT_IS_NOT_AVAILABLE, MsgType.Exclamation, MsgPlace.SysMsgBoxConsole, MsgBoxStyle.ApplicationModal, false, true, "");
				return returnValue;
			}
			
			FeatureClass pFC = (FeatureClass) await CHaCommonMapUtl.GetITable(sPrjKey + ".OUT\\UDF", "UDFLINK", "Shapefile Feature Class");
			
			if (pFC == null) {
				CMsgSrv.SysMsg(Resources.STR_COULD_NOT_ACCESS_UDF_OUTPUT, MsgType.Exclamation, MsgPlace.SysMsgBoxConsole, MsgBoxStyle.ApplicationModal, false, true, "");
				return returnValue;
			}
			
			int iSeq = 0; //all
			
			// Zone mode takes every feature of the zone; sequence mode adds the scroll bar's
			// value, e.g. ZONE='A' and SEQ=3.
			if (bActiveZone) {
				pFeatureCursor = await CHaMapSelection.SearchFeatures(pFC, "ZONE='" + sZoneSql + "'");
			} else {
				iSeq = conDocWin.Default.scbSeq.Value; //get par zone
				pFeatureCursor = await CHaMapSelection.SearchFeatures(pFC, "ZONE='" + sZoneSql + "' and SEQ=" + iSeq.ToString());
			}
			
			if (pFeatureCursor == null) {
				return returnValue;
			}
			
			// The first row is read outside the loop so an empty result can be reported before any
			// buffering starts.
			Feature pFeature = (Feature) (await CHaLayerSrv.GetFirstRow(pFeatureCursor));
			
			if (pFeature == null) {
				CMsgSrv.SysMsg(Resources.STR_UDF_OUTPUT_IS_EMPTY, MsgType.Exclamation, MsgPlace.SysMsgBoxConsole, MsgBoxStyle.ApplicationModal, false, true, "");
				return returnValue;
			}
			
			//make buffer
			List<Geometry> pGeoList = new List<Geometry>();
			
			try {
				
				// The shape reads, cursor moves and buffer run inside QueuedTask.Run, because
				// ArcGIS Pro core data and geometry calls must run on its worker thread.
				await QueuedTask.Run(() => {

				
				while ((pFeature != null)) {
					pGeo = pFeature.GetShape() as Geometry;
					if (pGeo != null) {
						pGeoList.Add(pGeo);
					}
					// The loop ends once Current is null; shapes that are null are skipped, not
					// added.
					pFeatureCursor.MoveNext();
					pFeature = (Feature)pFeatureCursor.Current;

					}

					// The list overload buffers all collected shapes by rDistance into one
					// geometry, which is cast to Polygon.
					pBufferPoly = (ArcGIS.Core.Geometry.Polygon)GeometryEngine.Instance.Buffer(pGeoList, rDistance);
					returnValue = pBufferPoly;
				}
				);
				return returnValue;
			} catch {
				
			} finally {
				// The cursor is disposed both after a successful return and after a caught
				// exception.
				if (pFeatureCursor != null)
					pFeatureCursor.Dispose();
			}
			
			if (Information.Err().Number != 0) {
				CMsgSrv.SysMsg(("Get Notification Buffer: " + Information.Err().Description), MsgType.Information, MsgPlace.SysMsgBox, MsgBoxStyle.ApplicationModal, false, true, "");
			}
			
			return returnValue;
		}
		
		public void frmNotification_KeyUp(System.Object eventSender, System.Windows.Forms.KeyEventArgs eventArgs)
		{
			Keys KeyCode = eventArgs.KeyCode;
			
			// KeyPreview is set, so F1 reaches the form even while a child control has focus.
			if (KeyCode == Keys.F1) {
				HxDll.Hx_RunHelp(this.Handle, 15, 5009);
			}
		}

		private void frmNotification_Resize(object sender, EventArgs e)
		{
			// Stretches the combo to the form's right edge, e.g. client width 400, left 100 and
			// right margin 3 give a width of 294.
			cmbNotifyLayer.Width = this.ClientSize.Width - cmbNotifyLayer.Left - this.Margin.Right * 2;
		}
	}
}
