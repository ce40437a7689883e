/*
 * Provides a dialog that picks hydrant and valve layers, their ID fields and valve selection sets,
 * keeps these choices in a shared CHaSrvRenderer, and builds valve data tables under the project's
 * Module\VCM folder. Init must run first: InitControls fills the combos and the selection-set
 * helpers, then ReadData copies the saved settings into the controls. SaveData copies them back
 * and runs before the symbol, associate and populate actions and on cancel, so those actions read
 * only the renderer. The radio index 0, 1 or 2 chooses between a GIS valve layer and model node
 * selection sets. For option 0 the populate action splits each model pipe at its valves, writes
 * the pieces to the VCMPIPE shapefile and the V_PIPE table, and then writes the valve lists;
 * options 1 and 2 fill CLOSE_V, ASSESS_V and V_HYD from selection sets and hydrant-to-pipe
 * assignments. Most geodatabase reads and edits run inside QueuedTask.Run, and the long actions
 * disable the form until they finish.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using Microsoft.VisualBasic;
using System.Diagnostics;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Editing;
using ArcGIS.Desktop.Core;
using ArcGIS.Core.Data.DDL;
using ZentaRio.Common;
using ZentaRio.HaServices;
using Obvebex.Common.Core;
using Obvebex.HaTools;
using Obvebex.HaSrvReg;
using Obvebex.DataAccess;
using System.Linq;
using Obvebex.Common;
using Obvebex.Common.Core.Classes;
using System.Threading.Tasks;

namespace ZentaRio.HaMapSrv
{
	public class frmVCMValves : System.Windows.Forms.Form
	{
		#region VCM Valve CLASS (Internal)
		//=============================================================
		private struct VCMValve
		{
			/// <summary>
			/// Valve ID read from the valve layer's ID field; a repeat of an ID already on the same
			/// pipe gets "_N" plus its slot number. A null value marks a free slot.
			/// </summary>
			public string sID;
			/// <summary>
			/// Valve location, projected to the map's spatial reference when needed and, after a
			/// successful split, moved onto the split vertex of the pipe.
			/// </summary>
			public MapPoint pPt;
			/// <summary>
			/// Sort key for the valve's position along its pipe; SplitVCMPipe orders the valves by
			/// it so the pipe is split from one end to the other.
			/// </summary>
			public double rRatio;
		} // VCMValve
		#endregion VCM Valve CLASS (Internal)


		#region MEMBER VARIABLES
		//============================================================
		public bool m_bOk;
		/// <summary>
		/// Field name preselected in the hydrant ID combo when FindTextInCombo finds it among the
		/// layer's string fields; otherwise the first string field is chosen.
		/// </summary>
		private string SHAPE_FIELD_TITLE_HYDFLDID = "HX_HYDID";
		/// <summary>
		/// Same preselection rule for the valve ID combo.
		/// </summary>
		private string SHAPE_FIELD_TITLE_VLVFLDID = "HX_VLVID";
		/// <summary>
		/// Name looked up in both pipe-ID combos after their field lists are rebuilt.
		/// </summary>
		private string SHAPE_FIELD_TITLE_PIPEFLDID = "HX_PIPEID";
		/// <summary>
		/// Settings shared with the caller. ReadData copies its members into the controls, SaveData
		/// copies them back, and the action handlers read only from it after saving. It is cleared
		/// when the form closes.
		/// </summary>
		private CHaSrvRenderer m_oVCMInfo;
		/// <summary>
		/// Radio buttons in option order; an item's list index is the value kept in
		/// m_nVCMValveOption, so ReadData and SaveData depend on this order staying 0, 1, 2.
		/// </summary>
		private List<RadioButton> optValveLayer;
		private CHaDataCombo m_oDataCombo;
		/// <summary>
		/// Helper bound to the closable-valve selection-set combo; it is refilled by
		/// cmdClosableVavleSS_Click.
		/// </summary>
		private CHaDataCombo m_oJunctionValveDataCombo;
		/// <summary>
		/// Helper bound to the assessing-valve selection-set combo; it is refilled by
		/// cmdAssessVavleSS_Click.
		/// </summary>
		private CHaDataCombo m_oControlValveDataCombo;
		#endregion MEMBER VARIABLES


		#region CONTROLS
		//============================================================
		private System.ComponentModel.IContainer components;
		public System.Windows.Forms.ToolTip ToolTip1;
		private System.Windows.Forms.CheckBox chkAssessValve;
		private System.Windows.Forms.TextBox txtQuery;
		private System.Windows.Forms.CheckBox chkClosablePipes;
		private System.Windows.Forms.ComboBox cmbVavleIDFld;
		private System.Windows.Forms.Button cmdClosableVavleSS;
		private System.Windows.Forms.ComboBox cmbClosableValveSS;
		private System.Windows.Forms.Button cmdAssessVavleSym;
		private System.Windows.Forms.Button cmdAssessVavleSS;
		private System.Windows.Forms.ComboBox cmbAssessVavleSS;
		private System.Windows.Forms.ComboBox cmbValvePipeIDFld;
		private System.Windows.Forms.ComboBox cmbValveLayer;
		private System.Windows.Forms.GroupBox Frame3;
		private System.Windows.Forms.PictureBox Picture3;
		private System.Windows.Forms.RadioButton _optValveLayer_0;
		private System.Windows.Forms.RadioButton _optValveLayer_1;
		private System.Windows.Forms.RadioButton _optValveLayer_2;
		private System.Windows.Forms.Button cmdAutoAssociate;
		private System.Windows.Forms.GroupBox Frame1;
		private System.Windows.Forms.PictureBox Picture1;
		private System.Windows.Forms.Button cmdDistance;
		private System.Windows.Forms.TextBox txtDistance;
		private System.Windows.Forms.ComboBox cmbHydrantPipeIDFld;
		private System.Windows.Forms.ComboBox cmbHydrantIDFld;
		private System.Windows.Forms.ComboBox cmbHydrantLayer;
		private System.Windows.Forms.Label Label4;
		private System.Windows.Forms.Label Label3;
		private System.Windows.Forms.Label Label1;
		private System.Windows.Forms.Label lblHydrantIDFld;
		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.Label lblAssessingValveSS;
		private System.Windows.Forms.Label lblClosableVavleSS;
		private System.Windows.Forms.Label lblValveLayer;
		private System.Windows.Forms.Label lblValveIDFld;
		private System.Windows.Forms.Label lblValvePipeIDField;
		private System.Windows.Forms.Button btnPopConnData;
		#endregion CONTROLS


		#region CLASS FUCNTIONS
		//============================================================
		public async Task<bool> Init(CHaSrvRenderer oVCMInfo)
		{
			// The renderer must be stored before ReadData runs, because ReadData takes every saved
			// value from it.
			m_oVCMInfo = oVCMInfo;
			m_bOk = false;
			// Controls are filled first because ReadData selects saved items by name and can only
			// find names already in the combos. If setup fails, ReadData is skipped and false is
			// returned.
			bool bRes = await InitControls();

			if (bRes)
			{
				bRes = await ReadData();
			}
			return bRes;
		}
		
		//============================================================
		public async Task<bool> InitControls()
		{
			// get Hydrant layers
			cmbHydrantLayer.Items.Clear();
			// Index 0 is a placeholder, so a SelectedIndex above 0 means a real layer; SaveData
			// and the field-reset methods rely on this.
			cmbHydrantLayer.Items.Add("<Select a hydrant layer>");
			// Adds the map's point layers after the placeholder; the hydrant and valve combos get
			// the same list.
			await CHaCommonMapUtl.PopulateBackLyrCombo(cmbHydrantLayer, esriGeometryType.esriGeometryPoint, false, false);

			// get Valve layers
			cmbValveLayer.Items.Clear();
			cmbValveLayer.Items.Add("<Select a valve layer>");
			await CHaCommonMapUtl.PopulateBackLyrCombo(cmbValveLayer, esriGeometryType.esriGeometryPoint, false, false);

			// populate valves options
			this.optValveLayer = new List<RadioButton>()
			{
				_optValveLayer_0,
				_optValveLayer_1,
				_optValveLayer_2,
			};

			//initialize data management
			m_oJunctionValveDataCombo = new CHaDataCombo();
			// Both selection-set combos are set up with the same values; any failure stops setup,
			// and Init then skips ReadData.
			if (!m_oJunctionValveDataCombo.Init(this.cmbClosableValveSS, 98, true, false, true))
			{
				return false;
			}

			m_oControlValveDataCombo = new CHaDataCombo();
			if (!m_oControlValveDataCombo.Init(this.cmbAssessVavleSS, 98, true, false, true))
			{
				return false;
			}
			return true;
		} 
		
		//============================================================
		public async Task<bool> ReadData()
		{
			CHaControl oControl = new CHaControl();

			// populate hydrant data
			cmbHydrantLayer.SelectedIndexChanged -= cmbHydrantLayer_SelectedIndexChanged;
			// The change handler is detached while the saved layer is selected and attached again
			// afterwards. ResetHydrantFields then runs once, awaited, before the saved field names
			// are looked up in the rebuilt field combos.
			oControl.SelectComboItem(cmbHydrantLayer, m_oVCMInfo.m_sVCMHydrantLayer);
			cmbHydrantLayer.SelectedIndexChanged += cmbHydrantLayer_SelectedIndexChanged;
			await ResetHydrantFields();
			// The field combos hold the new layer's string fields only after the reset, so these
			// selections must come after it.
			oControl.SelectComboItem(cmbHydrantIDFld, m_oVCMInfo.m_sVCMHydrantIDField);
			oControl.SelectComboItem(cmbHydrantPipeIDFld, m_oVCMInfo.m_sVCMHydrantPipeIDField);

			// populate valve data
			optValveLayer[m_oVCMInfo.m_nVCMValveOption].Checked = true;
			// Checking the stored option button just above fires optValveLayer_CheckedChanged,
			// which enables that option's controls; the stored option must be 0, 1 or 2 to index
			// the list.
			oControl.SelectComboItem(cmbValveLayer, m_oVCMInfo.m_sVCMValveLayer);
			// The valve field reset is awaited so that the saved ID and pipe-ID field names can be
			// found in its combos.
			await ResetValveFields();
			oControl.SelectComboItem(cmbVavleIDFld, m_oVCMInfo.m_sVCMValveIDField);
			oControl.SelectComboItem(cmbValvePipeIDFld, m_oVCMInfo.m_sVCMValvePipeIDField);

			// populate valve selection set
			m_oJunctionValveDataCombo.SelectItem(m_oVCMInfo.m_sVCMClosableValveSS);
			m_oControlValveDataCombo.SelectItem(m_oVCMInfo.m_sVCMAssessingValveSS);

			chkClosablePipes.CheckState = m_oVCMInfo.m_bVCMUseClosableValveQuery ? CheckState.Checked : CheckState.Unchecked;
			chkAssessValve.CheckState = m_oVCMInfo.m_bVCMUseAssessingValveSel ? CheckState.Checked : CheckState.Unchecked;
			txtQuery.Text = m_oVCMInfo.m_sVCMClosableValveQuery;
			// The search distance is shown in the current culture's number format.
			txtDistance.Text = m_oVCMInfo.m_rVCMSearchDist.ToString();

			return true;
		} 

		//============================================================
		public bool SaveData()
		{
			// Stays false for the validation failures; on success the method returns true
			// directly.
			bool bRes = false;

			CHaStrHandle oStrHandle = new CHaStrHandle();

			// Options 1 and 2 work from selection sets, so both set combos must have text.
			// Otherwise an error is shown and nothing is written to the renderer.
			if (optValveLayer[1].Checked || optValveLayer[2].Checked)
			{
				if (cmbClosableValveSS.Text.Length < 1)
				{
					CMsgSrv.SysMsg(Properties.Resources.STR_CLOSABLE_VALVE_SELECTION_SET_COULD, CHaMsgInfo.MsgType.Error,
						CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.ApplicationModal, false, true);
					return bRes;
				}
				if (cmbAssessVavleSS.Text.Length < 1)
				{
					CMsgSrv.SysMsg(Properties.Resources.STR_ASSESSING_VALVE_SELECTION_SET_COULD, CHaMsgInfo.MsgType.Error,
						CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.ApplicationModal, false, true);
					return bRes;
				}
			}

			// populate hydrant data
			m_oVCMInfo.m_sVCMHydrantLayer = "";
			if (cmbHydrantLayer.SelectedIndex > 0)
			{
				m_oVCMInfo.m_sVCMHydrantLayer = cmbHydrantLayer.Text;
			}
			m_oVCMInfo.m_sVCMHydrantIDField = cmbHydrantIDFld.Text;
			m_oVCMInfo.m_sVCMHydrantPipeIDField = cmbHydrantPipeIDFld.Text;

			// populate valve data
			if (optValveLayer[1].Checked)
			{
				m_oVCMInfo.m_nVCMValveOption = 1;
			}
			else if (optValveLayer[2].Checked)
			{
				m_oVCMInfo.m_nVCMValveOption = 2;
			}
			else
			{
				m_oVCMInfo.m_nVCMValveOption = 0;
			}
			m_oVCMInfo.m_sVCMValveLayer = "";
			if (cmbValveLayer.SelectedIndex > 0)
			{
				m_oVCMInfo.m_sVCMValveLayer = cmbValveLayer.Text;
			}
			m_oVCMInfo.m_sVCMValveIDField = cmbVavleIDFld.Text;
			m_oVCMInfo.m_sVCMValvePipeIDField = cmbValvePipeIDFld.Text;

			// populate valve selection set
			m_oVCMInfo.m_sVCMClosableValveSS = oStrHandle.GetFirstToken(cmbClosableValveSS.Text, ",");
			m_oVCMInfo.m_sVCMAssessingValveSS = oStrHandle.GetFirstToken(cmbAssessVavleSS.Text, ",");
			m_oVCMInfo.m_bVCMUseClosableValveQuery = chkClosablePipes.CheckState == CheckState.Checked ? true : false;
			m_oVCMInfo.m_bVCMUseAssessingValveSel = chkAssessValve.CheckState == CheckState.Checked ? true : false;
			m_oVCMInfo.m_sVCMClosableValveQuery = txtQuery.Text;
			// The distance text passes through Str2Dbl before conversion, so CHaStrHandle decides
			// how text that is not a number is read.
			m_oVCMInfo.m_rVCMSearchDist = Convert.ToDouble(oStrHandle.Str2Dbl(txtDistance.Text));
            return true;
		} 
		
		//============================================================
		private void chkClosablePipes_CheckStateChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			// The query box is usable only when this box is checked and the GIS valve layer option
			// (index 0) is chosen; optValveLayer_CheckedChanged applies the same rule.
			txtQuery.Enabled = chkClosablePipes.CheckState == CheckState.Checked && optValveLayer[0].Checked;
		} 
		
		//============================================================
		private void chkAssessProxToNode_CheckStateChanged(System.Object sender, System.EventArgs e)
		{
		} 
		
		//============================================================
		private void chkComplete_CheckedChanged(System.Object sender, System.EventArgs e)
		{

		} 
		
		//============================================================
		private async void cmbHydrantLayer_SelectedIndexChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			// The field combos follow every change of the hydrant layer.
			await ResetHydrantFields();
		}

		private async Task ResetHydrantFields()
		{
			// With only the placeholder in the combo there are no layers, so the field lists stay
			// as they are.
			if(cmbHydrantLayer.Items.Count < 2)
			{
				return;
			}

			// The tooltip shows the full layer name, which may be wider than the combo.
			ToolTip1.SetToolTip(this.cmbHydrantLayer, cmbHydrantLayer.Text);

			Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
			if(pMap == null)
			{
				return;
			}

			// A placeholder selection searches for an empty layer name.
			var sLayerName = "";
			if(cmbHydrantLayer.SelectedIndex < 1)
			{
				sLayerName = "";
			}
			else
			{
				sLayerName = cmbHydrantLayer.SelectedItem.ToString();
			}

			// Resolves the name to an index into pMap.Layers; a negative index leaves the field
			// combos unchanged.
			int iHydrantLayerIndex = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sLayerName, 1, "");
			if(iHydrantLayerIndex < 0)
			{
				return;
			}

			IReadOnlyList<Field> pFields = await CHaLayerSrv.GetFields((FeatureLayer)pMap.Layers[iHydrantLayerIndex]);
			if(pFields != null)
			{
				// find out column index used for ID
				cmbHydrantIDFld.Items.Clear();
				cmbHydrantPipeIDFld.Items.Clear();
				// The pipe-ID combo starts with a blank entry so that no pipe field can be chosen;
				// the ID combo has no blank entry.
				cmbHydrantPipeIDFld.Items.Add("");
				for(int i = 0; i <= pFields.Count - 1; i++)
				{
                    // Only text fields are offered in either combo.
                    if (pFields[i].FieldType == FieldType.String)
                    {
						cmbHydrantIDFld.Items.Add(pFields[i].Name);
						cmbHydrantPipeIDFld.Items.Add(pFields[i].Name);
					}
				}
			}

			CHaControl oControl = new CHaControl();
			int iIndex;
			// Prefers the field named in SHAPE_FIELD_TITLE_HYDFLDID; otherwise the first string
			// field is selected.
			if (cmbHydrantIDFld.Items.Count > 0)
			{
				iIndex = oControl.FindTextInCombo(this.cmbHydrantIDFld, SHAPE_FIELD_TITLE_HYDFLDID);
				if (iIndex >= 0)
				{
					this.cmbHydrantIDFld.SelectedIndex = iIndex;
				}
				else
				{
					this.cmbHydrantIDFld.SelectedIndex = 0;
				}
			}
			if (cmbHydrantPipeIDFld.Items.Count > 0)
			{
				iIndex = oControl.FindTextInCombo(cmbHydrantPipeIDFld, SHAPE_FIELD_TITLE_PIPEFLDID);
				if (iIndex >= 0)
				{
					this.cmbHydrantPipeIDFld.SelectedIndex = iIndex;
				}
				else
				{
					this.cmbHydrantPipeIDFld.SelectedIndex = 0;
				}
			}

			if (this.cmbHydrantPipeIDFld.Items.Count > 0)
			{
				this.cmbHydrantPipeIDFld.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Does what ResetHydrantFields does, but for the valve layer combo and its ID and pipe-ID
		/// combos. It then enables the assessing-valve checkbox only when that layer has selected
		/// features.
		/// </summary>
		private async Task ResetValveFields()
		{
			if (cmbValveLayer.Items.Count < 2)
			{
				return;
			}

			ToolTip1.SetToolTip(cmbValveLayer, cmbValveLayer.Text);

			Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
			if (pMap == null)
			{
				return;
			}

			var sLayerName = "";
			if (cmbValveLayer.SelectedIndex < 1)
			{
				sLayerName = "";
			}
			else
			{
				sLayerName = cmbValveLayer.SelectedItem.ToString();
			}
			int iValveLayerIndex = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sLayerName, 1, "");
			if (iValveLayerIndex < 0)
			{
				return;
			}

			IReadOnlyList<Field> pFields = await CHaLayerSrv.GetFields((FeatureLayer)pMap.Layers[iValveLayerIndex]);
			if (pFields != null)
			{
				cmbVavleIDFld.Items.Clear();
				cmbValvePipeIDFld.Items.Clear();
				// Blank first entry, as for hydrants.
				cmbValvePipeIDFld.Items.Add("");
				for (int i = 0; i <= pFields.Count - 1; i++)
				{
					if (pFields[i].FieldType == FieldType.String)
					{
						cmbVavleIDFld.Items.Add(pFields[i].Name);
						cmbValvePipeIDFld.Items.Add(pFields[i].Name);
					}
				}
			}

			CHaControl oControl = new CHaControl();
			int iIndex;
			if (cmbVavleIDFld.Items.Count > 0)
			{
				// Prefers the field named in SHAPE_FIELD_TITLE_VLVFLDID; otherwise the first
				// string field is selected.
				iIndex = oControl.FindTextInCombo(cmbVavleIDFld, SHAPE_FIELD_TITLE_VLVFLDID);
				if (iIndex >= 0)
				{
					cmbVavleIDFld.SelectedIndex = iIndex;
				}
				else
				{
					cmbVavleIDFld.SelectedIndex = 0;
				}
			}
			if (cmbValvePipeIDFld.Items.Count > 0)
			{
				iIndex = oControl.FindTextInCombo(cmbValvePipeIDFld, SHAPE_FIELD_TITLE_PIPEFLDID);
				if (iIndex >= 0)
				{
					cmbValvePipeIDFld.SelectedIndex = iIndex;
				}
				else
				{
					cmbValvePipeIDFld.SelectedIndex = 0;
				}
			}

			if (cmbValvePipeIDFld.Items.Count > 0)
			{
				cmbValvePipeIDFld.SelectedIndex = 0;
			}
			// The checkbox follows the live map selection; HasValveArcMapSelection returns false
			// on any error, which disables the box.
			chkAssessValve.Enabled = await HasValveArcMapSelection(cmbValveLayer.Text);
		}
		
		//============================================================
		private async void cmbValveLayer_SelectedIndexChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			await ResetValveFields();
		} 

		//============================================================
		public void cmdAssessVavleSS_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			// Starts the picker from the set shown now, using only its first comma token.
			CHaStrHandle oHandle = new CHaStrHandle();
			string sID = oHandle.GetFirstToken(cmbAssessVavleSS.Text, ",");

			// The buffer has a capacity of 100 and carries the current ID in. When Hx_RunSelectID
			// returns true, the buffer holds the chosen ID; otherwise the old ID is kept.
			StringBuilder sSelectedIDs = new StringBuilder(100);
			sSelectedIDs.Append(sID);
			if (HxDll.Hx_RunSelectID(Handle, 106, false, sSelectedIDs))
			{
				sID = sSelectedIDs.ToString();
			}
			// Refills the assessing-set combo and selects the resulting ID.
			this.m_oControlValveDataCombo.Refresh(true, sID, false, true);
		} //cmdAssessVavleSS_Click

		//============================================================
		private void cmdAssessVavleSym_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			// Settings are saved first so the symbol call uses the current option and set names; a
			// failed validation in SaveData skips the call. The flag is true only for option 1.
			if (this.SaveData())
			{
				mdlVCMSrv.SetVCMValveSymbol(this.m_oVCMInfo.m_nVCMValveOption == 1, this.m_oVCMInfo.m_sVCMClosableValveSS, this.m_oVCMInfo.m_sVCMAssessingValveSS);
			}
		} 

		/// <summary>
		/// Reports whether the named layer has at least one selected feature; a missing map or
		/// layer, or any exception, gives false.
		/// </summary>
		private async Task<bool> HasValveArcMapSelection(string sLayer)
		{
			bool returnValue = false;
			try
			{
				Selection pSelSet = await GetValveArcMapSelection(sLayer);
				if (pSelSet == null)
				{
					return returnValue;
				}
				returnValue = pSelSet.GetCount() > 0;
			}
			catch
			{
				return false;
			}
			return returnValue;
		}
		/// <summary>
		/// Looks up the named layer in the focus map and returns its current selection. It returns
		/// null when the map or layer is missing, when the layer is not a feature layer, or on any
		/// exception.
		/// </summary>
		private async Task<Selection> GetValveArcMapSelection(string sLayer)
		{
			Selection returnValue = null;
			try
			{
				Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
				if (pMap == null)
				{
					return returnValue;
				}

				int iLyr = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sLayer, -1, "");

				if (iLyr < 0)
				{
					return returnValue;
				}

				if (!(pMap.Layers[iLyr] is FeatureLayer pFeatureLayer))
				{
					return returnValue;
				}

				// GetSelection runs through QueuedTask.Run, the thread ArcGIS Pro requires for
				// layer access.
				Selection pSelSet = await QueuedTask.Run(() => pFeatureLayer.GetSelection());

				returnValue = pSelSet;
			}
			catch
			{
				return null;
			}
			return returnValue;
		}

		//============================================================
		public async void cmdAutoAssociate_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			try
			{
				// Settings are saved first; everything below reads m_oVCMInfo, not the controls.
				if (!this.SaveData())
				{
					return;
				}

				CHaSrvRenderer oInfo = this.m_oVCMInfo;
				if(oInfo == null)
				{
					return;
				}

				// The form is disabled during the run; the finally block enables it again on every
				// exit, including the early returns.
				Enabled = false;

				Map pMap = CHaMapSrv.Instance.GetAoFocusMap();

				string sQuery = "";
				if (this.chkClosablePipes.CheckState == CheckState.Checked)
				{
					sQuery = txtQuery.Text.Trim();
				}

				// Option 0 writes into each GIS valve's pipe-ID field the ID of the nearest model
				// pipe within a search distance of 10, then assesses valve proximity to nodes.
				if (oInfo.m_nVCMValveOption == 0)
				{
					if (!await this.AssignPipe(oInfo.m_sVCMValveLayer, "", oInfo.m_sVCMValvePipeIDField, 10d, false))
					{
						CMsgSrv.SysMsg("Failed to assign pipe IDs to valve elements.", CHaMsgInfo.MsgType.Error,
							CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.Information, false, true);
						return;
					}

					await mdlVCMSrv.VCMAssessProximityToNode(oInfo.m_sVCMValveLayer, oInfo);
					CMsgSrv.SysMsg("Associated Pipe IDs have been assigned to the valve elements.", CHaMsgInfo.MsgType.Error,
						CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.Information, false, true);
				}
				else
				{
					FeatureLayer pFeatureLayer;
					// Options 1 and 2 use the model layer returned by GetLayerByElmType for
					// element type 0 or 4; if none is found, nothing runs and no message is shown.
					if (oInfo.m_nVCMValveOption == 1)
					{
						pFeatureLayer = (FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap, 0);
					}
					else
					{
						pFeatureLayer = (FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap, 4);
					}
					if (pFeatureLayer != null)
					{
						// The VCM tables are created only when V_PIPE.DBF is missing; if creating
						// them fails, the run stops with a message.
						if (!File.Exists(CHaPrjSrv.GetPrjDBPath() + @"\Module\VCM\V_PIPE.DBF") && !mdlVCMSrv.CreateVCMTables())
						{
							CMsgSrv.SysMsg(Properties.Resources.STR_UNABLE_TO_CREATE_VCM_TABLES, CHaMsgInfo.MsgType.Error,
								CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.ApplicationModal, false, true);
							return;
						}

						// Both selection sets are read from the same model layer: the closable set
						// goes to CLOSE_V and the assessing set to ASSESS_V.
						await mdlVCMSrv.PopulateVCMNodeDataToTable(pFeatureLayer, oInfo.m_sVCMClosableValveSS, Convert.ToInt32(oInfo.m_nVCMValveOption), CHaPrjSrv.GetPrjDBPath() + @"\Module\VCM\CLOSE_V", true);
						await mdlVCMSrv.PopulateVCMNodeDataToTable(pFeatureLayer, oInfo.m_sVCMAssessingValveSS, Convert.ToInt32(oInfo.m_nVCMValveOption), CHaPrjSrv.GetPrjDBPath() + @"\Module\VCM\ASSESS_V", true);

						// Hydrants get the nearest model pipe ID within the dialog's search
						// distance. Hydrant data is written to V_HYD only if that assignment
						// succeeds, but the completion message is shown either way.
						if (await this.AssignPipe(oInfo.m_sVCMHydrantLayer, "", oInfo.m_sVCMHydrantPipeIDField, this.m_oVCMInfo.m_rVCMSearchDist, false))
						{
							await mdlVCMSrv.VCMAssessProximityToNode(oInfo.m_sVCMValveLayer, oInfo);
							await mdlVCMSrv.PopulateVCMHydrantDataToTable(oInfo.m_sVCMHydrantLayer, oInfo.m_sVCMHydrantPipeIDField, 0, CHaPrjSrv.GetPrjDBPath() + @"\Module\VCM\V_HYD", true);
						}

						CMsgSrv.SysMsg(Properties.Resources.STR_PREPARATION_FOR_THE_VALVE_DATA_IS, CHaMsgInfo.MsgType.Error,
							CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.Information, false, true);
					}
				}
			}
			catch (Exception ex01)
			{
				// The full exception text is shown, and the finally block then enables the form
				// again.
				CMsgSrv.SysMsg(ex01.ToString(), CHaMsgInfo.MsgType.Error,
					CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.Information, false, true);

			}
			finally
			{
				Enabled = true;
			}
		} //cmdAutoAssociate_Click

		//============================================================
		private async Task PopulateGISValves(string sLayer, string sValveIDFld, string ValvePipeIDField, string sQuery)
		{
			// Writes two valve lists from the GIS valve layer. Every valve whose pipe-ID field is
			// not empty, narrowed by the optional user query, goes to CLOSE_V; the layer's map
			// selection, or else the same filtered set, goes to ASSESS_V. The finally block
			// disposes the cursors whether or not the writes succeed.
			RowCursor pFeatureCursor = null;
			RowCursor pSelFeatureCursor = null;
			ArcGIS.Core.Data.Row pCursor = null;
			Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
			if (pMap == null)
			{
				return;
			}
			await QueuedTask.Run(async () =>
			{
				try
				{
					// The layer lookup and cursor reads run on the QueuedTask thread; a missing
					// layer gives a warning, and an empty layer returns silently.
					int iLyr = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sLayer, -1, "");
					if (iLyr < 0)
					{
						CMsgSrv.SysMsg(Properties.Resources.STR_COULD_NOT_FIND_LAYER + sLayer + "'.", CHaMsgInfo.MsgType.Warning,
							CHaMsgInfo.MsgPlace.Both, MsgBoxStyle.Information, false, true);
						return;
					}

					if (pMap.Layers[iLyr] is not FeatureLayer pLayer)
					{
						return;
					}

					FeatureClass pFeatureClass = await CHaLayerSrv.GetFeatureClass(pLayer);
					if (pFeatureClass.GetCount() < 1)
					{
						return;
					}
					FeatureClassDefinition pDataset = await CHaLayerSrv.GetFeatureClassDefinition(pFeatureClass);

					int nIDFldIndex = Convert.ToInt32(pDataset.FindField(sValveIDFld));
					int nPipeIDFldIndex = Convert.ToInt32(pDataset.FindField(ValvePipeIDField));
					// Without the valve ID field no list is written.
					if (nIDFldIndex < 0)
					{
						CMsgSrv.SysMsg(Properties.Resources.STR_COULD_NOT_FIND_VALVE_ID_FIELD, CHaMsgInfo.MsgType.Error,
							CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.Information, false, true);
						return;
					}

					// The user query is joined with a non-empty pipe-ID condition. For example,
					// "STATUS = 1" with field HX_PIPEID becomes "STATUS = 1 and HX_PIPEID <> ''".
					// sQuery keeps this combined text for the assessing list below.
					if (sQuery.Length > 0)
					{
						sQuery = sQuery + " and " + ValvePipeIDField + " <> ''";
						pFeatureCursor = await CHaMapSelection.SearchFeatures(pFeatureClass, sQuery, "", true);
					}
					else
					{
						sQuery = ValvePipeIDField + " <> ''";
						pFeatureCursor = await CHaMapSelection.SearchFeatures(pFeatureClass, sQuery, "", true);
					}
					mdlVCMSrv.PopulateGISValveToTable(pFeatureCursor, nIDFldIndex, nPipeIDFldIndex, 0, CHaPrjSrv.GetPrjDBPath() + @"\Module\VCM\CLOSE_V", true);
					// The first cursor is released before the second search starts.
					pFeatureCursor?.Dispose();
					pFeatureCursor = null;

					// use selection or table
					Selection pSel = null;
					// The map selection is used only when the assessing checkbox is ticked and the
					// layer returns a selection; otherwise the assessing list comes from a search.
					if (chkAssessValve.Checked)
					{
						pSel = await GetValveArcMapSelection(sLayer);
					}

					if (pSel != null)
					{
						pSelFeatureCursor = pSel.Search(null, false);
					}
					else
					{
						// sQuery always holds the pipe-ID condition here, so without a selection
						// the assessing list gets the same rows as the closable list.
						if (sQuery.Length > 0)
						{
							pSelFeatureCursor = await CHaMapSelection.SearchFeatures(pFeatureClass, sQuery, "", true);
						}
						else
						{
							pSelFeatureCursor = pFeatureClass.Search(null, false);
						}
					}
					mdlVCMSrv.PopulateGISValveToTable(pSelFeatureCursor, nIDFldIndex, nPipeIDFldIndex, 0, CHaPrjSrv.GetPrjDBPath() + @"\Module\VCM\ASSESS_V", true);
				}
				finally
				{
					pFeatureCursor?.Dispose();
					pSelFeatureCursor?.Dispose();
					pCursor?.Dispose();
				}
			});
		}

		//============================================================
		private async Task<bool> SplitVCMPipe(string sLayer, string sValveIDFld, string sPipeIDFld, double rDist, bool bDomain, string sQuery)
		{
			// Splits every model pipe at the GIS valves tied to it through the valve layer's
			// pipe-ID field. Each piece goes to the VCMPIPE shapefile and to V_PIPE with its own
			// from/to node IDs, length share and interpolated end elevations, and split pipes are
			// listed in V_LIST. Pipes where no valve was found are copied to VCMPIPE unchanged.
			// Returns true only when the run ends without an exception and no valve ID matches a
			// node ID.
			bool bResult = false;
			Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
			if (pMap == null)
			{
				return bResult;
			}
			RowCursor pVCMPipeFeatureCursor = null;
			XDBTable oTableLink = null;
			XDBTable oTableNode = null;
			XDBTable oTablePipeHyd = null;
			XDBTable oTableVCMPipe = null;
			XDBTable oTableALink = null;
			XDBTable oTableJunction = null;
			XDBTable oTableValve = null;
			XDBTable oTableTank = null;
			XDBTable oTablePump = null;
			XDBTable oTableV_LIST = null;
			RowCursor pPipeFeatureCursor = null;
			RowCursor pValveFeatureCursor = null;
			// Read before the queued work starts. A network that is not full opens the ALink
			// table, and only pipes found there are processed.
			bool bIsFullNetwork = CHaFacilityDomainSrv.Instance.IsFullNetwork();

			return await QueuedTask.Run(async () =>
			{
				try
				{
					int iLyr = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sLayer, -1, "");
					if (iLyr < 0)
					{
						CMsgSrv.SysMsg(Properties.Resources.STR_COULD_NOT_FIND_LAYER + sLayer + "'.", CHaMsgInfo.MsgType.Warning,
							CHaMsgInfo.MsgPlace.Both, MsgBoxStyle.ApplicationModal, false, true);
						return bResult;
					}

					if (pMap.Layers[iLyr] is not FeatureLayer pLayer)
					{
						return bResult;
					}

					FeatureClass pFeatureClass = await CHaLayerSrv.GetFeatureClass(pLayer);
					if (pFeatureClass.GetCount() < 1)
					{
						return bResult;
					}

					// HX_PIPECNT and HX_DIST2ND are optional; the node-proximity rule below
					// applies only when both are present.
					int nIDFldIndex = await CHaLayerSrv.FindField(pFeatureClass, sValveIDFld);
					int nPipeCntIndex = await CHaLayerSrv.FindField(pFeatureClass, "HX_PIPECNT");
					int nNodeDistIndex = await CHaLayerSrv.FindField(pFeatureClass, "HX_DIST2ND");
					if (nIDFldIndex < 0)
					{
						CMsgSrv.SysMsg(Properties.Resources.STR_COULD_NOT_FIND_VALVE_ID_FIELD, CHaMsgInfo.MsgType.Error,
							CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.ApplicationModal, false, true);
						return bResult;
					}

					//Get pipe layer in order to update the pipe ID field
					FeatureClass pPipeFeatureClass = null;
					if (bDomain)
					{
						pFeatureClass = CHaMapSelection.GetSelectionFeatureClass("Pipe");
					}
					else
					{

						// get pipe feature class
						FeatureLayer pPipeLayer = (FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap, 5);
						// Without bDomain, pipes come from the model layer for element type 5.
						if (pPipeLayer == null)
						{
							return bResult;
						}
						pPipeFeatureClass = await CHaLayerSrv.GetFeatureClass(pPipeLayer);
					}
					if (pPipeFeatureClass == null)
					{
						return bResult;
					}
					if (pPipeFeatureClass.GetCount() < 1)
					{
						return bResult;
					}

					if (!bIsFullNetwork)
					{
						// open auxlink table
						oTableALink = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoALink, -999, -999);
						if (oTableALink == null)
						{
							return bResult;
						}
					}

					// open link table
					oTableLink = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoLink, -999, -999);
					if (oTableLink == null)
					{
						return bResult;
					}

					// open node table
					oTableNode = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoNode, -999, -999);
					if (oTableNode == null)
					{
						return bResult;
					}

					// open pipe hyd
					oTablePipeHyd = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoPipeHyd, -999, -999);
					if (oTablePipeHyd == null)
					{
						return bResult;
					}

					// open junction table
					oTableJunction = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoJunction, -999, -999);
					if (oTableJunction == null)
					{
						return bResult;
					}

					// open tank table
					oTableTank = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoTankHyd, -999, -999);
					if (oTableTank == null)
					{
						return bResult;
					}

					// open valve table
					oTableValve = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoValveHyd, -999, -999);
					if (oTableValve == null)
					{
						return bResult;
					}

					// open pump table
					oTablePump = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoPumpHyd, -999, -999);
					if (oTablePump == null)
					{
						return bResult;
					}

					// get field indices
					int nFromFld = oTableLink.FindField("FROM");
					int nToFld = oTableLink.FindField("TO");
					int nXFld = oTableNode.FindField("X");
					int nYFld = oTableNode.FindField("Y");
					int nElvFld = oTableJunction.FindField("ELEVATION");
					int nElvTankFld = oTableTank.FindField("ELEVATION");
					int nElvPumpFld = oTablePump.FindField("ELEVATION");
					int nElvValveFld = oTableValve.FindField("ELEVATION");
					int nDiameterFld = oTablePipeHyd.FindField("DIAMETER");
					int nLenFld = oTablePipeHyd.FindField("LENGTH");
					int nRoughFld = oTablePipeHyd.FindField("ROUGHNESS");

					CHaWinAPI oAPI = new CHaWinAPI();
					// Creates the VCM folder when it does not exist.
					if (!oAPI.FileExists(CHaPrjSrv.GetPrjDBPath() + @"\Module\VCM\"))
					{
						oAPI.MakeDir(CHaPrjSrv.GetPrjDBPath() + @"\Module\VCM\");
					}

					SpatialReference pSP = null;
					// Reprojection is needed only when the map has a known spatial reference whose
					// name differs from the valve layer's. pSP then stays set for every valve
					// point and pipe end point.
					if (pMap.SpatialReference.Name != "Unknown")
					{
						if ((await CHaLayerSrv.GetSpatialReference(pFeatureClass)).Name != pMap.SpatialReference.Name)
						{
							pSP = pMap.SpatialReference;
						}
					}

					FeatureClass pVCMPipeFeatureClass;
					Row pVCMPipeFeature;
					// A missing VCMPIPE shapefile is created; an existing one has all its features
					// deleted and saved, so each run starts with no features.
					if (!oAPI.FileExists(CHaPrjSrv.GetPrjDBPath() + @"\Module\VCM\VCMPIPE.SHP"))
					{
						if (!await CreateVCMShapeFile(CHaPrjSrv.GetPrjDBPath() + @"\Module\VCM", "VCMPIPE"))
						{
							return bResult;
						}
						pVCMPipeFeatureClass = await CHaProGeoDBSrv.OpenShapefile(CHaPrjSrv.GetPrjDBPath() + @"\Module\VCM", "VCMPIPE");
					}
					else
					{
						var oTable = await CHaCommonMapUtl.GetITable(CHaPrjSrv.GetPrjDBPath() + @"\Module\VCM", "VCMPIPE", "Shapefile Feature Class", true);
						pVCMPipeFeatureClass = oTable as FeatureClass;
						pVCMPipeFeatureCursor = pVCMPipeFeatureClass.Search(null, false);
						while (pVCMPipeFeatureCursor.MoveNext())
						{
							using (Feature pFeature = pVCMPipeFeatureCursor.Current as Feature)
							{
								pFeature.Delete();
							}
						}
						await Project.Current.SaveEditsAsync();
					}

					// V_PIPE.DBF stands for the whole table set: when it is missing,
					// CreateVCMTables is called, and a failure ends the run.
					if (!oAPI.FileExists(CHaPrjSrv.GetPrjDBPath() + @"\Module\VCM\V_PIPE.DBF") && !mdlVCMSrv.CreateVCMTables())
					{
						return bResult;
					}
					oTableVCMPipe = CHaXDBSrv.Instance.OpenTable(CHaPrjSrv.GetPrjDBPath() + @"\Module\VCM\V_PIPE", -999, -999);
					if (oTableVCMPipe == null)
					{
						return bResult;
					}
					// Earlier V_PIPE and V_LIST contents are cleared before new records are
					// appended.
					oTableVCMPipe.Zap(1, 0);

					HnRecord oRecVCMPipeRec = new HnRecord();
					// One blank record per table is reused; each append first overwrites the
					// record's items.
					oTableVCMPipe.BlankRecord(oRecVCMPipeRec);


					// open v_list
					oTableV_LIST = CHaXDBSrv.Instance.OpenTable(CHaPrjSrv.GetPrjDBPath() + @"\Module\VCM\V_LIST", -999, -999);
					if (oTableV_LIST == null)
					{
						return bResult;
					}
					oTableV_LIST.Zap(1, 0);
					HnRecord oRecV_ListRec = new HnRecord();
					oTableV_LIST.BlankRecord(oRecV_ListRec);

					pPipeFeatureCursor = pPipeFeatureClass.Search(null, false);

					// Slots 1 to 30 hold the valves found on one pipe; slot 0 stays empty, as the
					// sort and shift below expect.
					VCMValve[] pVCMValve = new VCMValve[31];
					for (int i = 1; i <= 30; i++)
					{
						pVCMValve[i] = new VCMValve();
					}

					HnRecord oRec = new HnRecord();
					HnRecord oRecLink = new HnRecord();
					HnRecord oRecPipeHyd = new HnRecord();
					HnField oElvFld = new HnField();

					double rLength = 0;
					bool bWarning = false;
					int nCurrentPipeCount = 0;
					int nTotalPipeCount = (int)pPipeFeatureClass.GetCount();

					// Valves nearer to a node than this distance get special handling; a stored 0
					// is read as 1.
					double minSearchDist = HxDll.Hx_GetSysDouble((int)GlobalEnum.EMSystemVarType.kSVMinSearchDist);

					if (minSearchDist == 0) minSearchDist = 1;
					while (pPipeFeatureCursor.MoveNext())
					{
						using (Feature pPipeFeature = pPipeFeatureCursor.Current as Feature)
						{
							++nCurrentPipeCount;
							if (nCurrentPipeCount > 1)
							{
								// Progress is posted once per thousand pipes: at the 1001st pipe
								// the message reads "1000/N pipes completed".
								if (((nCurrentPipeCount - 1) % 1000) == 0)
								{
									CMsgSrv.SysMsg((nCurrentPipeCount - 1) + "/" + nTotalPipeCount + " pipes completed", CHaMsgInfo.MsgType.Error,
								CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.Information, false, true);

								}
							}
							int nValveCount = 0;
							// The pipe ID is read from field position 2 of the pipe feature.
							string sPipeID = (string)pPipeFeature[2];
							// Outside a full network, only pipes with an ALink record are
							// processed; the others get no VCMPIPE row.
							if (oTableALink != null && !oTableALink.RecSeek(sPipeID, 1))
							{
								continue;
							}

							Polyline pOri = pPipeFeature.GetShape() as Polyline;
							// A new polyline is built from the parts and split in place below.
							// Pipes with no vertices skip the valve search and are written
							// unsplit.
							Polyline pPipe = PolylineBuilderEx.CreatePolyline(pOri.Parts);
							if ((pPipe.PartCount > 0) && (pPipe.Parts[0].Count > 0))
							{
								// Single quotes are doubled for the SQL literal, so an ID O'Neil
								// is searched as 'O''Neil'.
								string sQuotedPipeID = sPipeID.Replace("'", "''");
								if (sQuery.Length > 0)
								{
									// Valves are matched to the pipe through the valve layer's
									// pipe-ID field, narrowed by the user query when one is given.
									pValveFeatureCursor = await CHaMapSelection.SearchFeatures(pFeatureClass, sPipeIDFld + " = '" + sQuotedPipeID + "' and " + sQuery, "", false);

								}
								else
								{
									pValveFeatureCursor = await CHaMapSelection.SearchFeatures(pFeatureClass, sPipeIDFld + " = '" + sQuotedPipeID + "'", "", false);
								}

								// The first MoveNext positions the cursor; the loop below advances
								// it itself, including for every skipped valve.
								if (pValveFeatureCursor != null && pValveFeatureCursor.MoveNext())
								{
									// Clears slots left over from the previous pipe; slots with a
									// null ID are already free.
									for (int i = 0; i < pVCMValve.Length; i++)
									{
										if (pVCMValve[i].sID == null)
										{
											continue;
										}
										pVCMValve[i].sID = null;
										pVCMValve[i].pPt = null;
										pVCMValve[i].rRatio = 0;
									}

									while (pValveFeatureCursor.Current != null)
									{
										using (Feature pValveFeature = pValveFeatureCursor.Current as Feature)
										{
											string sValveID = (string)pValveFeature[nIDFldIndex];
											// Valves with a blank ID are ignored.
											if (sValveID == null || sValveID.Trim() == "")
											{
												pValveFeatureCursor.MoveNext();
												continue;
											}

											bool bRestore = false;
											// When a valve is nearer to a node than minSearchDist,
											// it is skipped with a message if its pipe count is
											// above 2. For a count of 1 or 2, its sort ratio is
											// instead set one symbol size from the nearer pipe
											// end. Both index checks use > 0, so a field at
											// position 0 turns the rule off.
											if (nNodeDistIndex > 0 && nPipeCntIndex > 0 && pValveFeature[nNodeDistIndex] != null && pValveFeature[nPipeCntIndex] != null)
											{
												int pCount = Convert.ToInt32(pValveFeature[nPipeCntIndex]);
												if (Convert.ToDouble(pValveFeature[nNodeDistIndex]) < minSearchDist)
												{
													if (pCount > 2)
													{
														CMsgSrv.SysMsg(sValveID + " skipped in valve data preparation.", CHaMsgInfo.MsgType.Error,
														   CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.Information, false, true);
														pValveFeatureCursor.MoveNext();
														continue;
													}

													if (pCount <= 2 && pCount > 0)
													{
														bRestore = true; // keep one more digit after decimal point
													}
												}
											}
											++nValveCount;
											pVCMValve[nValveCount].pPt = MapPointBuilderEx.CreateMapPoint(pValveFeature.GetShape() as MapPoint);

											pVCMValve[nValveCount].sID = sValveID;
											// A repeated ID on the same pipe gets a suffix: if V7
											// is the third valve and slot 1 already holds V7, it
											// becomes V7_N3.
											for (int i = 1; i < nValveCount; i++)
											{
												if (pVCMValve[nValveCount].sID == pVCMValve[i].sID)
												{
													// there is another with the same name!
													pVCMValve[nValveCount].sID = pVCMValve[nValveCount].sID + "_N" + nValveCount.ToString();
													break;
												}
											}
											// try to seek the same ID in node table in case there're conflict
											if (oTableNode.RecSeek(pVCMValve[nValveCount].sID, 1))
											{
												CMsgSrv.SysMsg(@"ID of Valve '" + pVCMValve[nValveCount].sID + Properties.Resources.STR_IS_DUPLICATED_IN_GARSALOR_NODE_TABLE, CHaMsgInfo.MsgType.Error,
														   CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.Information, false, true);
												bWarning = true;
											}

											if (pSP != null)
											{
												pVCMValve[nValveCount].pPt = CHaGeometry.Project(pVCMValve[nValveCount].pPt, pSP) as MapPoint;
											}

											// Fills rRatio, which serves only as the sort key
											// below.
											this.QueryValveRatioAlongPipe(ref pPipe, ref pVCMValve[nValveCount], bRestore);

											pValveFeatureCursor.MoveNext();

										}
									}

									// Free slots (null point) sort first and the valves follow in
									// rRatio order, so the valves end up in the highest slots.
									Array.Sort(pVCMValve, (v1, v2) =>
									{
										if (v1.pPt == null && v2.pPt == null)
										{
											return 0;
										}

										if (v1.pPt == null && v2.pPt != null)
										{
											return -1;
										}

										if (v1.pPt != null && v2.pPt == null)
										{
											return 1;
										}

										return v1.rRatio.CompareTo(v2.rRatio);
									});

									// Shifts the valves down to slots 1..nValveCount. With two
									// valves the sort leaves them at 29 and 30, so ixx starts at
									// 29 and they are copied to slots 1 and 2.
									int ixx = 31 - nValveCount;
									int iyy = 1;
									while (ixx < 31)
									{
										pVCMValve[iyy] = pVCMValve[ixx];
										ixx++;
										iyy++;
									}

									if (pValveFeatureCursor != null)
									{
										pValveFeatureCursor.Dispose();
									}
									pValveFeatureCursor = null;


									// Each split replaces pPipe with its result, so splitting in
									// position order adds one part per successful split. A failed
									// split is reported and lowers nValveCount.
									for (int i = 1; i <= nValveCount; ++i)
									{
										if (!this.SplitLineWithValve(ref pPipe, ref pVCMValve[i], true))
										{
											CMsgSrv.SysMsg("Failed to split Pipe:" + sPipeID + " and Valve " + pVCMValve[i].sID, CHaMsgInfo.MsgType.Error,
															   CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.ApplicationModal, false, true);
											--nValveCount;
										}
									}
								}
							}
							if (pValveFeatureCursor != null)
							{
								pValveFeatureCursor.Dispose();
							}
							pValveFeatureCursor = null;

							// Pipes with at least one valve are written as pieces; the rest are
							// copied whole in the else branch.
							if (nValveCount > 0)
							{
								// search for link in project gdb
								if (!oTableLink.SeekRecord(sPipeID, oRec))
								{
									continue;
								}

								//search for this Link ID in V_List
								oRecV_ListRec.Item(1).Value = sPipeID;
								oRecV_ListRec.Item(2).Value = 0;
								oTableV_LIST.AppendRecord(oRecV_ListRec);

								// get from and to values
								string sFrom = Microsoft.VisualBasic.Strings.Trim((string)oRec.Item(nFromFld).Value);
								string sTo = Microsoft.VisualBasic.Strings.Trim((string)oRec.Item(nToFld).Value);

								MapPoint pFromPt = pPipe.Parts[0][0].StartPoint;
								MapPoint pToPt = pPipe.Parts[0][pPipe.Parts[0].Count - 1].EndPoint;
								if (pSP != null)
								{
									pFromPt = CHaGeometry.Project(pFromPt, pSP) as MapPoint;
									pToPt = CHaGeometry.Project(pToPt, pSP) as MapPoint;
								}

								double rElvFrom = 0;
								double rElvTo = 0;
								double rStep = 0;
								double rSlope = 0;

								// End elevations are looked up in the junction, tank, pump and
								// valve tables, in that order; a node found in none keeps
								// elevation 0.
								if (oTableJunction.RecSeek(sFrom, 1))
								{
									if (oTableJunction.FetchField(nElvFld, oElvFld))
									{
										rElvFrom = Convert.ToDouble(oElvFld.Value);
									}
								}
								else if (oTableTank.RecSeek(sFrom, 1))
								{
									if (oTableTank.FetchField(nElvTankFld, oElvFld))
									{
										rElvFrom = Convert.ToDouble(oElvFld.Value);
									}
								}
								else if (oTablePump.RecSeek(sFrom, 1))
								{
									if (oTablePump.FetchField(nElvPumpFld, oElvFld))
									{
										rElvFrom = Convert.ToDouble(oElvFld.Value);
									}
								}
								else if (oTableValve.RecSeek(sFrom, 1))
								{
									if (oTableValve.FetchField(nElvValveFld, oElvFld))
									{
										rElvFrom = Convert.ToDouble(oElvFld.Value);
									}
								}

								if (oTableJunction.RecSeek(sTo, 1))
								{
									if (oTableJunction.FetchField(nElvFld, oElvFld))
									{
										rElvTo = Convert.ToDouble(oElvFld.Value);
									}
								}
								else if (oTableTank.RecSeek(sTo, 1))
								{
									if (oTableTank.FetchField(nElvTankFld, oElvFld))
									{
										rElvTo = Convert.ToDouble(oElvFld.Value);
									}
								}
								else if (oTablePump.RecSeek(sTo, 1))
								{
									if (oTablePump.FetchField(nElvPumpFld, oElvFld))
									{
										rElvTo = Convert.ToDouble(oElvFld.Value);
									}
								}
								else if (oTableValve.RecSeek(sTo, 1))
								{
									if (oTableValve.FetchField(nElvValveFld, oElvFld))
									{
										rElvTo = Convert.ToDouble(oElvFld.Value);
									}
								}

								ReadOnlyPartCollection pPipeParts = pPipe.Parts;
								// A pipe that did not end up with two or more parts gets no
								// VCMPIPE or V_PIPE rows, though its V_LIST record is already
								// written.
								if (pPipeParts.Count <= 1)
								{
									continue;
								}

								// Diameter, length and roughness come from the hydraulic table;
								// without that record the pipe is skipped.
								if (!oTablePipeHyd.SeekRecord(sPipeID, oRecPipeHyd))
								{
									continue;
								}
								Double pDiameter = oRecPipeHyd.Item(nDiameterFld).ToDouble;
								Double pLength = oRecPipeHyd.Item(nLenFld).ToDouble;
								Double pRoughness = oRecPipeHyd.Item(nRoughFld).ToDouble;

								// Geometric length, used to share out the hydraulic length and to
								// derive the slope.
								Double pPipeLength = CHaGeometry.GetLineLen(pPipe);

								double rProjectDistance = 0;
								// Elevation is taken to change linearly with geometric length:
								// going from 100 to 110 over a length of 200 gives a slope of
								// 0.05.
								if (pPipeLength > 0)
								{
									rSlope = Convert.ToDouble((rElvTo - rElvFrom) / pPipeLength);
								}
								else
								{
									rSlope = 0;
								}
								rStep = rElvFrom;

								double rPipeLength;

								// get new geometry

								int iRenewID = 0;
								// Pieces are handled in part order, and iRenewID numbers them from
								// 1, stored as index 0 upward.
								for (int iPipeParts = 0; iPipeParts <= pPipeParts.Count - 1; iPipeParts++)
								{
									Polyline pPipeLine = BuildPolyline(pPipeParts[iPipeParts]);
									rPipeLength = CHaGeometry.GetLineLen(pPipeLine);

									MapPoint pFrom;
									MapPoint pTo;

									string sNewFrom;
									string sNewTo;

									if (pPipeLine != null && ((Multipart)pPipeLine).PartCount > 0 && ((Multipart)pPipeLine).Parts[0].Count > 0)
									{
										pFrom = pPipeLine.Parts[0][0].StartPoint;
										pTo = pPipeLine.Parts[0][pPipeLine.Parts[0].Count - 1].EndPoint;

										iRenewID = iRenewID + 1;
										// The first piece keeps the link's From node; later pieces
										// start at the valve nearest their start point, by planar
										// distance.
										if (iPipeParts == 0)
										{
											sNewFrom = sFrom;
										}
										else
										{
											// Starts with slot 1, then takes any nearer valve from
											// slot 2 on whose ID is not the link's From or To
											// node.
											double rYxDist = this.GetABSDistance(pVCMValve[1].pPt, pFrom);
											sNewFrom = pVCMValve[1].sID;

											for (int i = 2; i <= nValveCount; i++)
											{
												if (!(pVCMValve[i].sID == sTo | pVCMValve[i].sID == sFrom) && this.GetABSDistance(pVCMValve[i].pPt, pFrom) < rYxDist)
												{
													sNewFrom = pVCMValve[i].sID;
													rYxDist = this.GetABSDistance(pVCMValve[i].pPt, pFrom);
												}
											}
										}

										// The last piece keeps the link's To node; inner pieces
										// end at the nearest valve other than the one chosen as
										// their start.
										if (iPipeParts == pPipeParts.Count - 1)
										{
											sNewTo = sTo;
										}
										else
										{
											double rYxDist = this.GetABSDistance(pVCMValve[1].pPt, pTo);
											sNewTo = pVCMValve[1].sID;
											// If slot 1 is already the start valve, slot 2 becomes
											// the first candidate.
											if (sNewTo == sNewFrom)
											{
												sNewTo = pVCMValve[2].sID;
												rYxDist = this.GetABSDistance(pVCMValve[2].pPt, pTo);
											}

											for (int i = 2; i <= nValveCount; i++)
											{
												if (pVCMValve[i].sID != sTo && pVCMValve[i].sID != sFrom && pVCMValve[i].sID != sNewFrom && this.GetABSDistance(pVCMValve[i].pPt, pTo) < rYxDist)
												{
													sNewTo = pVCMValve[i].sID;
													rYxDist = this.GetABSDistance(pVCMValve[i].pPt, pTo);
												}
											}
										}


										//update geodatabase
										using (RowBuffer oRowBuffer = pVCMPipeFeatureClass.CreateRowBuffer())
										{
											FeatureClassDefinition pClassDef = pVCMPipeFeatureClass.GetDefinition();
											// Shapefile fields are written by position: 2 source
											// pipe ID, 3 piece index, 4 piece ID, 5 and 6 from/to
											// node IDs, 7 diameter, 8 length, 9 roughness. Pipe
											// P12 cut into three pieces gives the piece IDs
											// P12_V0, P12_V1 and P12_V2.
											oRowBuffer[pClassDef.GetShapeField()] = pPipeLine;
											oRowBuffer[2] = sPipeID;
											oRowBuffer[3] = iRenewID - 1;
											oRowBuffer[4] = (sPipeID + "_V" + (iRenewID - 1));
											oRowBuffer[5] = sNewFrom;
											oRowBuffer[6] = sNewTo;
											oRowBuffer[7] = pDiameter;
											rLength = 0;
											if (pPipeLength > 0)
											{
												// The hydraulic length minus 0.1 is shared out by
												// geometric length, and the last piece gets the 0.1
												// back. A length of 100 with pieces of 40 and 60
												// gives 39.96 and 59.94 + 0.1 = 60.04, which sum to
												// 100.
												rLength = (pLength - .1d) * (rPipeLength / pPipeLength);
											}
											else
											{
												rLength = pLength;
											}

											// A zero-length piece gets 0.1% of the pipe length, or
											// 0.001 when that is also 0. The amount is added to
											// rProjectDistance and taken off the last piece, so
											// the pieces still add up to the hydraulic length.
											if (rLength == 0)
											{
												rLength = pLength * .001d;
												if (rLength == 0)
												{
													rLength = .001d;
												}
												rProjectDistance += rLength;
											}

											if (iPipeParts == pPipeParts.Count - 1)
											{
												rLength += .1d - rProjectDistance;
											}

											oRowBuffer[8] = rLength;
											oRowBuffer[9] = pRoughness;
											pVCMPipeFeature = pVCMPipeFeatureClass.CreateRow(oRowBuffer);
											pVCMPipeFeature.Store();
										}


										//Add VCM Pipe data into XDB
										oRecVCMPipeRec.Item(1).Value = sPipeID;
										oRecVCMPipeRec.Item(2).Value = iRenewID - 1;
										oRecVCMPipeRec.Item(3).Value = sNewFrom;
										oRecVCMPipeRec.Item(4).Value = sNewTo;
										oRecVCMPipeRec.Item(5).Value = sPipeID + "_V" + (iRenewID - 1);
										oRecVCMPipeRec.Item(6).Value = pDiameter;
										oRecVCMPipeRec.Item(7).Value = rLength;
										oRecVCMPipeRec.Item(8).Value = pRoughness;
										// Elevations are interpolated along the pipe. With ends at
										// 100 and 110, a slope of 0.05 and pieces of 50 and 150,
										// the first piece runs from 100 to 102.5 and the last from
										// 102.5 to 110. The last piece always takes the To node's
										// elevation exactly.
										if (iPipeParts == 0)
										{
											oRecVCMPipeRec.Item(9).Value = rElvFrom;
										}
										else
										{
											oRecVCMPipeRec.Item(9).Value = rStep;
										}
										if (iPipeParts == pPipeParts.Count - 1)
										{
											oRecVCMPipeRec.Item(10).Value = rElvTo;
										}
										else
										{
											oRecVCMPipeRec.Item(10).Value = rStep + rSlope * rPipeLength;

											rStep += rSlope * rPipeLength;
										}
										oTableVCMPipe.AppendRecord(oRecVCMPipeRec);
									}
								}
							}
							else
							{
								// if No Valve then directly create a new pipe feature with the same feature but VCM pipe attributes
								using (RowBuffer oRowBuffer = pVCMPipeFeatureClass.CreateRowBuffer())
								{
									FeatureClassDefinition pClassDef = pVCMPipeFeatureClass.GetDefinition();
									oRowBuffer[pClassDef.GetShapeField()] = pPipe;
									// Unsplit pipes keep their original shape with piece index -1,
									// empty IDs and zero attributes.
									oRowBuffer[2] = sPipeID;
									oRowBuffer[3] = -1;
									oRowBuffer[4] = "";
									oRowBuffer[5] = "";
									oRowBuffer[6] = "";
									oRowBuffer[7] = 0;
									oRowBuffer[8] = 0;
									oRowBuffer[9] = 0;
									pVCMPipeFeature = pVCMPipeFeatureClass.CreateRow(oRowBuffer);
									pVCMPipeFeature.Store();
								}
							}
						}
					}

					// Edits from all pipes are saved once, here.
					await Project.Current.SaveEditsAsync();

					pVCMPipeFeatureCursor?.Dispose();
					// The duplicate-ID warning makes the result false even though all data has
					// been written.
					if (bWarning)
					{
						CMsgSrv.SysMsg(Properties.Resources.STR_PLEASE_RENAME_THE_DUPLICATED_VALVE_ID, CHaMsgInfo.MsgType.Error,
									   CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.Information, false, true);

						return false;
					}
					return true;
				}
				catch (Exception ex01)
				{
					CMsgSrv.SysMsg(ex01.ToString(), CHaMsgInfo.MsgType.Error,
									   CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.Information, false, true);
				}
				finally
				{
					pVCMPipeFeatureCursor?.Dispose();

					// Every opened table is reset in the finally block, on every exit, including
					// early returns and exceptions.
					if (oTableALink != null)
					{
						oTableALink.Reset();
					}
					if (oTableLink != null)
					{
						oTableLink.Reset();
					}
					if (oTableNode != null)
					{
						oTableNode.Reset();
					}
					if (oTablePipeHyd != null)
					{
						oTablePipeHyd.Reset();
					}
					if (oTableVCMPipe != null)
					{
						oTableVCMPipe.Reset();
					}
					if (oTableJunction != null)
					{
						oTableJunction.Reset();
					}
					if (oTableTank != null)
					{
						oTableTank.Reset();
					}
					if (oTablePump != null)
					{
						oTablePump.Reset();
					}
					if (oTableValve != null)
					{
						oTableValve.Reset();
					}
					if (oTableV_LIST != null)
					{
						oTableV_LIST.Reset();
					}
				}

				// Reached only after an exception.
				return false;

			});
		} //SplitVCMPipe 

		//============================================================
		private double GetABSDistance(MapPoint pPt, MapPoint pPt2)
		{
			// Planar distance in X and Y only: (0,0) to (3,4) gives 5. No projection or Z value is
			// involved.
			return Math.Sqrt(Math.Pow(pPt.X - pPt2.X, 2d) + Math.Pow(pPt.Y - pPt2.Y, 2d));
		} //GetABSDistance

		//============================================================
		private Polyline BuildPolyline(ReadOnlySegmentCollection pSegColl)
		{
			try
			{
				// Returns null when building fails; SplitVCMPipe checks for null before using the
				// piece.
				return PolylineBuilderEx.CreatePolyline(pSegColl);
			}
			catch (Exception)
			{
				return null;
			}
		} //BuildPolyline

		//============================================================
		private bool SplitLineWithValve(ref Polyline pLine, ref VCMValve pVCMValve, bool bProjectOn = false)
		{
			// Splits pLine at the valve point, replaces pLine with the result and moves the valve
			// point onto the new vertex. Returns false for a null line or point, for a result that
			// is not a polyline, or on an exception; nothing is changed in the first two cases.
			bool bRes = false;
			try
			{
				bRes = false;
				if (pLine == null)
				{
					return bRes;
				}
				if (pVCMValve.pPt == null)
				{
					return bRes;
				}

				//' ok... now split...
				MapPoint pValvePt = pVCMValve.pPt;
				// The valve point is projected to the line's spatial reference when the two
				// differ, so the split works in one coordinate system.
				if (!pVCMValve.pPt.SpatialReference.IsEqual(pLine.SpatialReference))
				{
					pValvePt = (MapPoint)CHaGeometry.Project(pVCMValve.pPt, pLine.SpatialReference);
				}

				bool bSplitHappened;	// not used
				int pNewPartIndex;		// not used
				int pNewSegmentIndex;
				// With bProjectOn set, the split happens at the point on the line nearest the
				// valve. Asking for a new part is why the pipe gains one part per split.
				Multipart mpSplitRes = GeometryEngine.Instance.SplitAtPoint(pLine, pValvePt, bProjectOn, true, out bSplitHappened, out pNewPartIndex, out pNewSegmentIndex);
				if (!(mpSplitRes is Polyline))
				{
					return bRes;
				}
				pLine = mpSplitRes as Polyline;

				// The new vertex is read as the start point of the reported segment in the last
				// part; an index out of range leaves the valve point unchanged.
				if (pNewSegmentIndex >= 0 && pNewSegmentIndex < pLine.Parts[pLine.Parts.Count - 1].Count)
				{
					pVCMValve.pPt = pLine.Parts[pLine.Parts.Count - 1][pNewSegmentIndex].StartPoint;
				}

				bRes = true;

			}
			catch (Exception ex01)
			{
				CMsgSrv.SysMsg("Split Pipe:" + ex01.ToString(), CHaMsgInfo.MsgType.Error,
								   CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.Information, false, true);
			}

			return bRes;
		} //SplitLineWithValve

		//============================================================
		private void QueryValveRatioAlongPipe(ref Polyline pPipeLine, ref VCMValve pVCMValve, bool bSplitByOffset = false)
		{
			try
			{
				if (pPipeLine == null)
				{
					return;
				}
				if (pPipeLine == null)
				{
					return;
				}
				SegmentExtensionType j = SegmentExtensionType.NoExtension;
				double k;
				double i;
				LeftOrRightSide pSide;
				// In offset mode the distance is returned as a length; otherwise it is a fraction
				// of the pipe's length and becomes rRatio directly.
				AsRatioOrLength pAsRatio = bSplitByOffset ? AsRatioOrLength.AsLength : AsRatioOrLength.AsRatio;
				GeometryEngine.Instance.QueryPointAndDistance(pPipeLine, j, pVCMValve.pPt, pAsRatio, out k, out i, out pSide);
				if (bSplitByOffset == true)
				{
					// Offset mode places the valve one symbol size from the nearer end. On a pipe
					// of length 200 with a symbol size of 5, a valve at 30 gets ratio 0.025 and
					// one at 180 gets 0.975.
					if (k < pPipeLine.Length / 2)
					{
						pVCMValve.rRatio = m_oVCMInfo.DefaultSymbol(0).GetSize() / pPipeLine.Length;
					}
					else
					{
						pVCMValve.rRatio = (pPipeLine.Length - m_oVCMInfo.DefaultSymbol(0).GetSize()) / pPipeLine.Length;
					}
				}
				else
					pVCMValve.rRatio = k;

			}
			catch (System.Exception ex01)
			{
				// Errors are reported, and rRatio keeps its previous value.
				CMsgSrv.SysMsg("Split Pipe:" + ex01.ToString(), CHaMsgInfo.MsgType.Error,
								   CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.Information, false, true);
			}
		} //QueryValveRatioAlongPipe

		//============================================================
		private async Task<bool> AssignSplitPipe(string sLayer, string sFilter, string sIDFld, double rDist)
		{
			// Writes into each feature of the named layer the value at field position 4 of the
			// nearest VCMPIPE feature within rDist; SplitVCMPipe stores the piece ID there.
			// Returns true once every feature has been visited.
			bool bResult = false;
			CHaMapSrv.Instance.AoApp.SetMouseCursor(2);

			Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
			if (pMap == null)
			{
				return bResult;
			}

			int iLyr = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sLayer, 0, "");
			if (iLyr < 0)
			{
				CMsgSrv.SysMsg(Properties.Resources.STR_COULD_NOT_FIND_LAYER + sLayer + "'.", CHaMsgInfo.MsgType.Warning,
					CHaMsgInfo.MsgPlace.Both, MsgBoxStyle.ApplicationModal, false, true);
				return bResult;
			}

			if (pMap.Layers[iLyr] is not FeatureLayer pLayer)
			{
				return bResult;
			}

			FeatureClass pFeatureClass = await CHaLayerSrv.GetFeatureClass(pLayer);
			// An empty layer returns false without a message.
			if (pFeatureClass.GetCount() < 1)
			{
				return bResult;
			}

			RowCursor pFeatureCursor = null;
			RowCursor pPipeFeatureCursor = null;
			try
			{
				pFeatureCursor = pFeatureClass.Search(null, false);

				if (pFeatureCursor == null)
				{
					return bResult;
				}
				// The first feature is read to find the ID field index, which is then reused for
				// all features.
				pFeatureCursor.MoveNext();

				Feature pFeature = (Feature)pFeatureCursor.Current;
				if (pFeature == null)
				{
					return bResult;
				}

				int nIDFldIndex = pFeature.FindField(sIDFld);
				if (nIDFldIndex < 0)
				{
					CMsgSrv.SysMsg(Properties.Resources.STR_COULD_NOT_FIND_PIPE_ID_FIELD + sIDFld + ".", CHaMsgInfo.MsgType.Error,
						CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.ApplicationModal, false, true);
					return bResult;
				}

				Geometry pGeo;
				Geometry pNewGeo;
				Row pPipeFeature;

				// get pipe shapefile table
				FeatureClass pPipeFeatureClass = await CHaCommonMapUtl.GetITable(CHaPrjSrv.GetPrjDBPath() + @"\Module\VCM", "VCMPIPE", "Shapefile Feature Class", true) as FeatureClass;
				if (pPipeFeatureClass == null)
				{
					return bResult;
				}
				// An empty VCMPIPE shapefile, as before SplitVCMPipe has run, ends with false.
				if (pPipeFeatureClass.GetCount() < 1)
				{
					return bResult;
				}

				while (pFeature != null)
				{
					pGeo = pFeature.GetShape();
					if (pGeo != null)
					{


						// A buffer of rDist around the feature's shape is the search area;
						// GetClosestFeature then picks among the pipes that intersect it.
						pNewGeo = await CHaCommonMapUtl.GetBuffer(pGeo, rDist);
						if (pNewGeo != null)
						{
							pPipeFeatureCursor = await CHaMapSelection.SpatialSearchFeaturesEx(pPipeFeatureClass, pNewGeo, SpatialRelationship.Intersects, false, "", false, 3);
							if (pPipeFeatureCursor != null)
							{
								pPipeFeature = CHaMapSelection.GetClosestFeature(pPipeFeatureCursor, pGeo);
								if (pPipeFeature != null)
								{
									pFeature[nIDFldIndex] = pPipeFeature[4];
									pFeature.Store();
								}
								if (pPipeFeatureCursor != null)
								{
									pPipeFeatureCursor.Dispose();
								}
								pPipeFeatureCursor = null;
							}
						}
					}
					pFeatureCursor.MoveNext();
					pFeature = (Feature)pFeatureCursor.Current;
				}// while

				return true;
			}
			catch (System.Exception ex01)
			{
				CMsgSrv.SysMsg("Assign Pipes: " + ex01.ToString(), CHaMsgInfo.MsgType.Error,
					CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.ApplicationModal, false, true);
			}
			finally
			{
				if (pFeatureCursor != null)
				{
					pFeatureCursor.Dispose();
				}
				if (pPipeFeatureCursor != null)
				{
					pPipeFeatureCursor.Dispose();
				}
			}
			return false;
		} //AssignSplitPipe

		//============================================================
		private async Task<bool> AssignPipe(string sLayer, string sFilter, string sIDFld, double rDist, bool bVCMPipe)
		{
			// Sets each feature's sIDFld to the value at field position 2 of the nearest pipe
			// within rDist. Pipes come from the VCMPIPE pieces when bVCMPipe is set, or from the
			// model pipe layer otherwise. An empty layer name gives false at once.
			if (sLayer.Length < 1)
			{
				return false;
			}

			bool bResult = false;
			CHaMapSrv.Instance.AoApp.SetMouseCursor(2);

			Map pMap = CHaMapSrv.Instance.GetAoFocusMap();
			if (pMap == null)
			{
				return false;
			}

			int iLyr = await CHaLayerSrv.GetLayerPathMapIndexEx(pMap, sLayer, 0, "");
			if (iLyr < 0)
			{
				CMsgSrv.SysMsg(Properties.Resources.STR_COULD_NOT_FIND_LAYER + sLayer + "'.", CHaMsgInfo.MsgType.Warning,
					CHaMsgInfo.MsgPlace.Both, MsgBoxStyle.ApplicationModal, false, true);
				return false;
			}

			if (pMap.Layers[iLyr] is not FeatureLayer pLayer)
			{
				return false;
			}

			FeatureClass pFeatureClass = await CHaLayerSrv.GetFeatureClass(pLayer);
			if (await CHaLayerSrv.GetCount(pFeatureClass) < 1)
			{
				return false;
			}

			RowCursor pFeatureCursor = null;
			RowCursor pPipeFeatureCursor = null;
			try
			{
				// Applies the optional attribute filter; without one, all features are read.
				if (sFilter.Length > 0)
				{
					pFeatureCursor = await CHaMapSelection.SearchFeatures(pFeatureClass, sFilter, "", true);
				}
				else
				{
					pFeatureCursor = await CHaMapSelection.SearchFeatures(pFeatureClass, false);
				}

				if (pFeatureCursor == null)
				{
					return false;
				}

				// Feature reads, spatial searches and stores run on the QueuedTask thread; the
				// outer finally block disposes both cursors after it finishes.
				return await QueuedTask.Run(async () =>
				{
					pFeatureCursor.MoveNext();
					Feature pFeature = (Feature)pFeatureCursor.Current;

					if (pFeature == null)
					{
						return false;
					}

					int nIDFldIndex = pFeature.FindField(sIDFld);
					if (nIDFldIndex < 0)
					{
						CMsgSrv.SysMsg(Properties.Resources.STR_COULD_NOT_FIND_PIPE_ID_FIELD + sIDFld + ".", CHaMsgInfo.MsgType.Error,
							CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.ApplicationModal, false, true);
						return false;
					}

					// get pipe shapefile table
					FeatureClass pPipeFeatureClass;
					if (bVCMPipe)
					{
						pPipeFeatureClass = await CHaCommonMapUtl.GetITable(CHaPrjSrv.GetPrjDBPath() + @"\Module\VCM", "VCMPIPE", "Shapefile Feature Class", true) as FeatureClass;
						if (pPipeFeatureClass == null)
						{
							return bResult;
						}
					}
					else
					{
						var pPipeLyr = (FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap, 5);
						if (pPipeLyr == null)
						{
							return false;
						}
						pPipeFeatureClass = await CHaLayerSrv.GetFeatureClass(pPipeLyr);
					}

					if (pPipeFeatureClass == null)
					{
						return false;
					}
					if (pPipeFeatureClass.GetCount() < 1)
					{
						return false;
					}

					Geometry pGeo;
					Geometry pNewGeo;
					Row pPipeFeature;
					string sPipeID;
					SpatialReference pSP = null;

					// sPipeID holds the first feature's spatial reference name here. If it differs
					// from a known map spatial reference, every feature shape is projected to the
					// map's before buffering.
					if (pFeature.GetShape() != null && pFeature.GetShape().SpatialReference != null)
					{
						sPipeID = pFeature.GetShape().SpatialReference.Name;
					}
					else
					{
						sPipeID = "";
					}
					if (sPipeID != pMap.SpatialReference.Name && pMap.SpatialReference.Name != "Unknown")
					{
						pSP = pMap.SpatialReference;
					}

					while (pFeature != null)
					{

						pGeo = pFeature.GetShape();
						if (pGeo != null)
						{
							// project the geometry
							if (pSP != null)
							{
								pGeo = CHaGeometry.Project(pGeo, pSP);
							}

							// build a buffer around this guy
							pNewGeo = await CHaCommonMapUtl.GetBuffer(pGeo, rDist);
							if (pNewGeo != null)
							{
								pPipeFeatureCursor = await CHaMapSelection.SpatialSearchFeaturesEx(pPipeFeatureClass, pNewGeo, SpatialRelationship.Intersects, false, "", false, 3);
								if (pPipeFeatureCursor != null)
								{
									pPipeFeature = CHaMapSelection.GetClosestFeature(pPipeFeatureCursor, pGeo);
									if (pPipeFeature != null)
									{
										// Position 2 is where SplitVCMPipe reads the model pipe's
										// ID and where it writes the source pipe ID in VCMPIPE, so
										// both sources yield the model pipe ID.
										pFeature[nIDFldIndex] = pPipeFeature[2];
										pFeature.Store();
									}
									if (pPipeFeatureCursor != null)
									{
										pPipeFeatureCursor.Dispose();
									}
								}
							}
						}
						pFeatureCursor.MoveNext();
						pFeature = (Feature)pFeatureCursor.Current;
					}
					// True after the loop, even if some features found no pipe.
					return true;
				});
			}
			catch (System.Exception ex01)
			{
				CMsgSrv.SysMsg("Assign Pipes: " + ex01.ToString(), CHaMsgInfo.MsgType.Error,
						CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.ApplicationModal, false, true);
			}
			finally
			{
				if (pPipeFeatureCursor != null)
				{
					pPipeFeatureCursor.Dispose();
				}
				if (pFeatureCursor != null)
				{
					pFeatureCursor.Dispose();
				}
			}
			return false;
		} //AssignPipe

		//============================================================
		private async Task<bool> CreateVCMShapeFile(string sShapeFilePath, string sShapeFileName)
		{
			CHaWinAPI oAPI = new CHaWinAPI();

			try
			{
				// create new shapefile
				oAPI.MakeDir(sShapeFilePath + @"\");
				string sGeoType = "POLYLINE";

				Map pMap = MapView.Active.Map;
				SpatialReference pSP = await CHaMapSrv.Instance.GetActiveMapSpatialReference(pMap);

				string sTempFiles = CHaBase.SysCallSrv.GetSysStr((int)GlobalEnum.EMSystemVarType.kSVAppTemplateHomeDir)
									+ @"\VCMPIPE.shp";
				return await CHaProGeoDBSrv.CreateFeatureClass(sShapeFilePath, sShapeFileName, sGeoType, sTempFiles, pSP);
			}
			catch (Exception)
			{
				return false;
			}
		}
		#endregion CLASS FUNCTIONS


		#region FORM MANAGEMENT
		//============================================================
		[System.Diagnostics.DebuggerNonUserCode]
		public frmVCMValves()
		{
			InitializeComponent();
		}

		//============================================================
		[System.Diagnostics.DebuggerNonUserCode]
		protected override void Dispose(bool Disposing)
		{
			if (Disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(Disposing);
		}

		//============================================================
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmVCMValves));
			this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.chkAssessValve = new System.Windows.Forms.CheckBox();
			this.txtQuery = new System.Windows.Forms.TextBox();
			this.chkClosablePipes = new System.Windows.Forms.CheckBox();
			this.cmbVavleIDFld = new System.Windows.Forms.ComboBox();
			this.cmdClosableVavleSS = new System.Windows.Forms.Button();
			this.cmbClosableValveSS = new System.Windows.Forms.ComboBox();
			this.cmdAssessVavleSym = new System.Windows.Forms.Button();
			this.cmdAssessVavleSS = new System.Windows.Forms.Button();
			this.cmbAssessVavleSS = new System.Windows.Forms.ComboBox();
			this.cmbValvePipeIDFld = new System.Windows.Forms.ComboBox();
			this.cmbValveLayer = new System.Windows.Forms.ComboBox();
			this.Frame3 = new System.Windows.Forms.GroupBox();
			this._optValveLayer_0 = new System.Windows.Forms.RadioButton();
			this._optValveLayer_1 = new System.Windows.Forms.RadioButton();
			this.Picture3 = new System.Windows.Forms.PictureBox();
			this._optValveLayer_2 = new System.Windows.Forms.RadioButton();
			this.cmdAutoAssociate = new System.Windows.Forms.Button();
			this.Frame1 = new System.Windows.Forms.GroupBox();
			this.Picture1 = new System.Windows.Forms.PictureBox();
			this.cmdDistance = new System.Windows.Forms.Button();
			this.txtDistance = new System.Windows.Forms.TextBox();
			this.cmbHydrantPipeIDFld = new System.Windows.Forms.ComboBox();
			this.cmbHydrantIDFld = new System.Windows.Forms.ComboBox();
			this.cmbHydrantLayer = new System.Windows.Forms.ComboBox();
			this.Label4 = new System.Windows.Forms.Label();
			this.Label3 = new System.Windows.Forms.Label();
			this.Label1 = new System.Windows.Forms.Label();
			this.lblHydrantIDFld = new System.Windows.Forms.Label();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.lblAssessingValveSS = new System.Windows.Forms.Label();
			this.lblClosableVavleSS = new System.Windows.Forms.Label();
			this.lblValveLayer = new System.Windows.Forms.Label();
			this.lblValveIDFld = new System.Windows.Forms.Label();
			this.lblValvePipeIDField = new System.Windows.Forms.Label();
			this.btnPopConnData = new System.Windows.Forms.Button();
			this.Frame3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.Picture3)).BeginInit();
			this.Picture3.SuspendLayout();
			this.Frame1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.Picture1)).BeginInit();
			this.Picture1.SuspendLayout();
			this.SuspendLayout();
			// 
			// chkAssessValve
			// 
			this.chkAssessValve.BackColor = System.Drawing.SystemColors.Control;
			this.chkAssessValve.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.chkAssessValve, "chkAssessValve");
			this.chkAssessValve.ForeColor = System.Drawing.SystemColors.ControlText;
			this.chkAssessValve.Name = "chkAssessValve";
			this.chkAssessValve.UseVisualStyleBackColor = false;
			// 
			// txtQuery
			// 
			this.txtQuery.AcceptsReturn = true;
			this.txtQuery.BackColor = System.Drawing.SystemColors.Window;
			this.txtQuery.Cursor = System.Windows.Forms.Cursors.IBeam;
			resources.ApplyResources(this.txtQuery, "txtQuery");
			this.txtQuery.ForeColor = System.Drawing.SystemColors.WindowText;
			this.txtQuery.Name = "txtQuery";
			// 
			// chkClosablePipes
			// 
			this.chkClosablePipes.BackColor = System.Drawing.SystemColors.Control;
			this.chkClosablePipes.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.chkClosablePipes, "chkClosablePipes");
			this.chkClosablePipes.ForeColor = System.Drawing.SystemColors.ControlText;
			this.chkClosablePipes.Name = "chkClosablePipes";
			this.chkClosablePipes.UseVisualStyleBackColor = false;
			this.chkClosablePipes.CheckStateChanged += new System.EventHandler(this.chkClosablePipes_CheckStateChanged);
			// 
			// cmbVavleIDFld
			// 
			this.cmbVavleIDFld.BackColor = System.Drawing.SystemColors.Window;
			this.cmbVavleIDFld.Cursor = System.Windows.Forms.Cursors.Default;
			this.cmbVavleIDFld.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cmbVavleIDFld, "cmbVavleIDFld");
			this.cmbVavleIDFld.ForeColor = System.Drawing.SystemColors.WindowText;
			this.cmbVavleIDFld.Name = "cmbVavleIDFld";
			// 
			// cmdClosableVavleSS
			// 
			this.cmdClosableVavleSS.BackColor = System.Drawing.SystemColors.Control;
			this.cmdClosableVavleSS.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.cmdClosableVavleSS, "cmdClosableVavleSS");
			this.cmdClosableVavleSS.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cmdClosableVavleSS.Name = "cmdClosableVavleSS";
			this.cmdClosableVavleSS.UseVisualStyleBackColor = false;
			this.cmdClosableVavleSS.Click += new System.EventHandler(this.cmdClosableVavleSS_Click);
			// 
			// cmbClosableValveSS
			// 
			this.cmbClosableValveSS.BackColor = System.Drawing.SystemColors.Window;
			this.cmbClosableValveSS.Cursor = System.Windows.Forms.Cursors.Default;
			this.cmbClosableValveSS.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cmbClosableValveSS, "cmbClosableValveSS");
			this.cmbClosableValveSS.ForeColor = System.Drawing.SystemColors.WindowText;
			this.cmbClosableValveSS.Name = "cmbClosableValveSS";
			// 
			// cmdAssessVavleSym
			// 
			this.cmdAssessVavleSym.BackColor = System.Drawing.SystemColors.Control;
			this.cmdAssessVavleSym.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.cmdAssessVavleSym, "cmdAssessVavleSym");
			this.cmdAssessVavleSym.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cmdAssessVavleSym.Name = "cmdAssessVavleSym";
			this.cmdAssessVavleSym.UseVisualStyleBackColor = false;
			this.cmdAssessVavleSym.Click += new System.EventHandler(this.cmdAssessVavleSym_Click);
			// 
			// cmdAssessVavleSS
			// 
			this.cmdAssessVavleSS.BackColor = System.Drawing.SystemColors.Control;
			this.cmdAssessVavleSS.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.cmdAssessVavleSS, "cmdAssessVavleSS");
			this.cmdAssessVavleSS.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cmdAssessVavleSS.Name = "cmdAssessVavleSS";
			this.cmdAssessVavleSS.UseVisualStyleBackColor = false;
			this.cmdAssessVavleSS.Click += new System.EventHandler(this.cmdAssessVavleSS_Click);
			// 
			// cmbAssessVavleSS
			// 
			this.cmbAssessVavleSS.BackColor = System.Drawing.SystemColors.Window;
			this.cmbAssessVavleSS.Cursor = System.Windows.Forms.Cursors.Default;
			this.cmbAssessVavleSS.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cmbAssessVavleSS, "cmbAssessVavleSS");
			this.cmbAssessVavleSS.ForeColor = System.Drawing.SystemColors.WindowText;
			this.cmbAssessVavleSS.Name = "cmbAssessVavleSS";
			// 
			// cmbValvePipeIDFld
			// 
			this.cmbValvePipeIDFld.BackColor = System.Drawing.SystemColors.Window;
			this.cmbValvePipeIDFld.Cursor = System.Windows.Forms.Cursors.Default;
			this.cmbValvePipeIDFld.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cmbValvePipeIDFld, "cmbValvePipeIDFld");
			this.cmbValvePipeIDFld.ForeColor = System.Drawing.SystemColors.WindowText;
			this.cmbValvePipeIDFld.Name = "cmbValvePipeIDFld";
			// 
			// cmbValveLayer
			// 
			this.cmbValveLayer.BackColor = System.Drawing.SystemColors.Window;
			this.cmbValveLayer.Cursor = System.Windows.Forms.Cursors.Default;
			this.cmbValveLayer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cmbValveLayer, "cmbValveLayer");
			this.cmbValveLayer.ForeColor = System.Drawing.SystemColors.WindowText;
			this.cmbValveLayer.Name = "cmbValveLayer";
			this.cmbValveLayer.SelectedIndexChanged += new System.EventHandler(this.cmbValveLayer_SelectedIndexChanged);
			// 
			// Frame3
			// 
			this.Frame3.BackColor = System.Drawing.SystemColors.Control;
			this.Frame3.Controls.Add(this._optValveLayer_0);
			this.Frame3.Controls.Add(this._optValveLayer_1);
			this.Frame3.Controls.Add(this.Picture3);
			this.Frame3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.Frame3, "Frame3");
			this.Frame3.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Frame3.Name = "Frame3";
			this.Frame3.TabStop = false;
			// 
			// _optValveLayer_0
			// 
			this._optValveLayer_0.BackColor = System.Drawing.SystemColors.Control;
			this._optValveLayer_0.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this._optValveLayer_0, "_optValveLayer_0");
			this._optValveLayer_0.ForeColor = System.Drawing.SystemColors.ControlText;
			this._optValveLayer_0.Name = "_optValveLayer_0";
			this._optValveLayer_0.TabStop = true;
			this._optValveLayer_0.UseVisualStyleBackColor = false;
			this._optValveLayer_0.CheckedChanged += new System.EventHandler(this.optValveLayer_CheckedChanged);
			// 
			// _optValveLayer_1
			// 
			this._optValveLayer_1.BackColor = System.Drawing.SystemColors.Control;
			this._optValveLayer_1.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this._optValveLayer_1, "_optValveLayer_1");
			this._optValveLayer_1.ForeColor = System.Drawing.SystemColors.ControlText;
			this._optValveLayer_1.Name = "_optValveLayer_1";
			this._optValveLayer_1.TabStop = true;
			this._optValveLayer_1.UseVisualStyleBackColor = false;
			this._optValveLayer_1.CheckedChanged += new System.EventHandler(this.optValveLayer_CheckedChanged);
			// 
			// Picture3
			// 
			this.Picture3.BackColor = System.Drawing.SystemColors.Control;
			this.Picture3.Controls.Add(this._optValveLayer_2);
			this.Picture3.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.Picture3, "Picture3");
			this.Picture3.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Picture3.Name = "Picture3";
			this.Picture3.TabStop = false;
			// 
			// _optValveLayer_2
			// 
			this._optValveLayer_2.BackColor = System.Drawing.SystemColors.Control;
			this._optValveLayer_2.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this._optValveLayer_2, "_optValveLayer_2");
			this._optValveLayer_2.ForeColor = System.Drawing.SystemColors.ControlText;
			this._optValveLayer_2.Name = "_optValveLayer_2";
			this._optValveLayer_2.TabStop = true;
			this._optValveLayer_2.UseVisualStyleBackColor = false;
			this._optValveLayer_2.CheckedChanged += new System.EventHandler(this.optValveLayer_CheckedChanged);
			// 
			// cmdAutoAssociate
			// 
			this.cmdAutoAssociate.BackColor = System.Drawing.SystemColors.Control;
			this.cmdAutoAssociate.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.cmdAutoAssociate, "cmdAutoAssociate");
			this.cmdAutoAssociate.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cmdAutoAssociate.Name = "cmdAutoAssociate";
			this.cmdAutoAssociate.UseVisualStyleBackColor = false;
			this.cmdAutoAssociate.Click += new System.EventHandler(this.cmdAutoAssociate_Click);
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
			this.Picture1.Controls.Add(this.cmdDistance);
			this.Picture1.Controls.Add(this.txtDistance);
			this.Picture1.Controls.Add(this.cmbHydrantPipeIDFld);
			this.Picture1.Controls.Add(this.cmbHydrantIDFld);
			this.Picture1.Controls.Add(this.cmbHydrantLayer);
			this.Picture1.Controls.Add(this.Label4);
			this.Picture1.Controls.Add(this.Label3);
			this.Picture1.Controls.Add(this.Label1);
			this.Picture1.Controls.Add(this.lblHydrantIDFld);
			this.Picture1.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.Picture1, "Picture1");
			this.Picture1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Picture1.Name = "Picture1";
			this.Picture1.TabStop = false;
			// 
			// cmdDistance
			// 
			this.cmdDistance.BackColor = System.Drawing.SystemColors.Control;
			this.cmdDistance.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.cmdDistance, "cmdDistance");
			this.cmdDistance.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cmdDistance.Name = "cmdDistance";
			this.cmdDistance.UseVisualStyleBackColor = false;
			this.cmdDistance.Click += new System.EventHandler(this.cmdDistance_Click);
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
			// cmbHydrantPipeIDFld
			// 
			this.cmbHydrantPipeIDFld.BackColor = System.Drawing.SystemColors.Window;
			this.cmbHydrantPipeIDFld.Cursor = System.Windows.Forms.Cursors.Default;
			this.cmbHydrantPipeIDFld.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cmbHydrantPipeIDFld, "cmbHydrantPipeIDFld");
			this.cmbHydrantPipeIDFld.ForeColor = System.Drawing.SystemColors.WindowText;
			this.cmbHydrantPipeIDFld.Name = "cmbHydrantPipeIDFld";
			// 
			// cmbHydrantIDFld
			// 
			this.cmbHydrantIDFld.BackColor = System.Drawing.SystemColors.Window;
			this.cmbHydrantIDFld.Cursor = System.Windows.Forms.Cursors.Default;
			this.cmbHydrantIDFld.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cmbHydrantIDFld, "cmbHydrantIDFld");
			this.cmbHydrantIDFld.ForeColor = System.Drawing.SystemColors.WindowText;
			this.cmbHydrantIDFld.Name = "cmbHydrantIDFld";
			// 
			// cmbHydrantLayer
			// 
			this.cmbHydrantLayer.BackColor = System.Drawing.SystemColors.Window;
			this.cmbHydrantLayer.Cursor = System.Windows.Forms.Cursors.Default;
			this.cmbHydrantLayer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cmbHydrantLayer, "cmbHydrantLayer");
			this.cmbHydrantLayer.ForeColor = System.Drawing.SystemColors.WindowText;
			this.cmbHydrantLayer.Name = "cmbHydrantLayer";
			this.cmbHydrantLayer.SelectedIndexChanged += new System.EventHandler(this.cmbHydrantLayer_SelectedIndexChanged);
			// 
			// Label4
			// 
			this.Label4.BackColor = System.Drawing.SystemColors.Control;
			this.Label4.Cursor = System.Windows.Forms.Cursors.Default;
			this.Label4.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.Label4, "Label4");
			this.Label4.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label4.Name = "Label4";
			// 
			// Label3
			// 
			this.Label3.BackColor = System.Drawing.SystemColors.Control;
			this.Label3.Cursor = System.Windows.Forms.Cursors.Default;
			this.Label3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.Label3, "Label3");
			this.Label3.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label3.Name = "Label3";
			// 
			// Label1
			// 
			this.Label1.BackColor = System.Drawing.SystemColors.Control;
			this.Label1.Cursor = System.Windows.Forms.Cursors.Default;
			this.Label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.Label1, "Label1");
			this.Label1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label1.Name = "Label1";
			// 
			// lblHydrantIDFld
			// 
			this.lblHydrantIDFld.BackColor = System.Drawing.SystemColors.Control;
			this.lblHydrantIDFld.Cursor = System.Windows.Forms.Cursors.Default;
			this.lblHydrantIDFld.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.lblHydrantIDFld, "lblHydrantIDFld");
			this.lblHydrantIDFld.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblHydrantIDFld.Name = "lblHydrantIDFld";
			// 
			// cmdCancel
			// 
			this.cmdCancel.BackColor = System.Drawing.SystemColors.Control;
			this.cmdCancel.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.cmdCancel, "cmdCancel");
			this.cmdCancel.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.UseVisualStyleBackColor = false;
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// lblAssessingValveSS
			// 
			this.lblAssessingValveSS.BackColor = System.Drawing.SystemColors.Control;
			this.lblAssessingValveSS.Cursor = System.Windows.Forms.Cursors.Default;
			this.lblAssessingValveSS.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.lblAssessingValveSS, "lblAssessingValveSS");
			this.lblAssessingValveSS.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblAssessingValveSS.Name = "lblAssessingValveSS";
			// 
			// lblClosableVavleSS
			// 
			this.lblClosableVavleSS.BackColor = System.Drawing.SystemColors.Control;
			this.lblClosableVavleSS.Cursor = System.Windows.Forms.Cursors.Default;
			this.lblClosableVavleSS.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.lblClosableVavleSS, "lblClosableVavleSS");
			this.lblClosableVavleSS.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblClosableVavleSS.Name = "lblClosableVavleSS";
			// 
			// lblValveLayer
			// 
			this.lblValveLayer.BackColor = System.Drawing.SystemColors.Control;
			this.lblValveLayer.Cursor = System.Windows.Forms.Cursors.Default;
			this.lblValveLayer.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.lblValveLayer, "lblValveLayer");
			this.lblValveLayer.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblValveLayer.Name = "lblValveLayer";
			// 
			// lblValveIDFld
			// 
			this.lblValveIDFld.BackColor = System.Drawing.SystemColors.Control;
			this.lblValveIDFld.Cursor = System.Windows.Forms.Cursors.Default;
			this.lblValveIDFld.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.lblValveIDFld, "lblValveIDFld");
			this.lblValveIDFld.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblValveIDFld.Name = "lblValveIDFld";
			// 
			// lblValvePipeIDField
			// 
			this.lblValvePipeIDField.BackColor = System.Drawing.SystemColors.Control;
			this.lblValvePipeIDField.Cursor = System.Windows.Forms.Cursors.Default;
			this.lblValvePipeIDField.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.lblValvePipeIDField, "lblValvePipeIDField");
			this.lblValvePipeIDField.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblValvePipeIDField.Name = "lblValvePipeIDField";
			// 
			// btnPopConnData
			// 
			this.btnPopConnData.BackColor = System.Drawing.SystemColors.Control;
			this.btnPopConnData.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.btnPopConnData, "btnPopConnData");
			this.btnPopConnData.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btnPopConnData.Name = "btnPopConnData";
			this.btnPopConnData.UseVisualStyleBackColor = false;
			this.btnPopConnData.Click += new System.EventHandler(this.btnPopulateValveData_Click);
			// 
			// frmVCMValves
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.btnPopConnData);
			this.Controls.Add(this.cmdAutoAssociate);
			this.Controls.Add(this.chkAssessValve);
			this.Controls.Add(this.txtQuery);
			this.Controls.Add(this.chkClosablePipes);
			this.Controls.Add(this.cmbVavleIDFld);
			this.Controls.Add(this.cmdClosableVavleSS);
			this.Controls.Add(this.cmbClosableValveSS);
			this.Controls.Add(this.cmdAssessVavleSym);
			this.Controls.Add(this.cmdAssessVavleSS);
			this.Controls.Add(this.cmbAssessVavleSS);
			this.Controls.Add(this.cmbValvePipeIDFld);
			this.Controls.Add(this.cmbValveLayer);
			this.Controls.Add(this.Frame3);
			this.Controls.Add(this.Frame1);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.lblAssessingValveSS);
			this.Controls.Add(this.lblClosableVavleSS);
			this.Controls.Add(this.lblValveLayer);
			this.Controls.Add(this.lblValveIDFld);
			this.Controls.Add(this.lblValvePipeIDField);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmVCMValves";
			this.ShowInTaskbar = false;
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmVCMValves_FormClosed);
			this.Load += new System.EventHandler(this.frmVCMValves_Load);
			this.Frame3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.Picture3)).EndInit();
			this.Picture3.ResumeLayout(false);
			this.Frame1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.Picture1)).EndInit();
			this.Picture1.ResumeLayout(false);
			this.Picture1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		//============================================================
		private void frmVCMValves_FormClosed(object eventSender, System.Windows.Forms.FormClosedEventArgs eventArgs)
		{
			// Drops the references to the shared renderer and the data-combo helpers once the form
			// is closed.
			m_oVCMInfo = null;
			m_oDataCombo = null;
			m_oJunctionValveDataCombo = null;
			m_oControlValveDataCombo = null;
		} //frmVCMValves_FormClosed

		//============================================================
		public void cmdCancel_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			// Cancel still saves. SaveData's result is not checked, so the form closes even when
			// validation shows an error.
			SaveData();
			Close();
		}

		//============================================================
		public void cmdClosableVavleSS_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			CHaStrHandle oHandle = new CHaStrHandle();
			// Same steps as cmdAssessVavleSS_Click, but for the closable-valve set.
			string sID = oHandle.GetFirstToken(cmbClosableValveSS.Text, ",");

			StringBuilder sSelectedIDs = new StringBuilder(100);
			sSelectedIDs.Append(sID);
			if (HxDll.Hx_RunSelectID(Handle, 106, false, sSelectedIDs))
			{
				sID = sSelectedIDs.ToString();
			}
			this.m_oJunctionValveDataCombo.Refresh(true, sID, false, true);
		} //cmdClosableVavleSS_Click

		//============================================================
		public void cmdDistance_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			try
			{
				// Tells the user how to give the distance before the interactive envelope capture
				// starts.
				CMsgSrv.SysMsg(Properties.Resources.STR_PLEASE_SPECIFY_THE_DISTANCE_BY, CHaMsgInfo.MsgType.Error,
												   CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.Information, false, true);

				var pEnv = (Envelope)CHaMapSelection.GetHotSelectObject(Obvebex.Common.GlobalEnum.HotSelMode.FIXED_ENV, Handle);

				if ((pEnv != null) && !pEnv.IsEmpty)
				{
					// The distance is the mean of the envelope's width and height: a 20 by 30 box
					// gives 25. An empty or missing envelope leaves the text unchanged.
					var rRadius = Convert.ToDouble((pEnv.Width + pEnv.Height) / 2);

					txtDistance.Text = rRadius.ToString();
				}
			}
			catch (System.Exception ex01)
			{
				// Enables the form's window again after a failure during the capture.
				CHaWinAPI.EnableWin(Handle, true);

				CMsgSrv.SysMsg(ex01.ToString(), CHaMsgInfo.MsgType.Error,
												   CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.Information, false, true);
			}
		} //cmdDistance_Click

		//============================================================
		private void optValveLayer_CheckedChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			RadioButton loopVar = (RadioButton)eventSender;
			// CheckedChanged also fires for the button being unchecked; only the newly checked one
			// applies its index.
			if (loopVar.Checked)
			{
				int index = optValveLayer.IndexOf(loopVar);
                // Option 0 enables the GIS valve layer, field and query controls; options 1 and 2
                // enable the selection-set controls and the symbol button.
                lblValveLayer.Enabled = index == 0;
				cmbValveLayer.Enabled = index == 0;
                lblValveIDFld.Enabled = index == 0;
				lblValvePipeIDField.Enabled = index == 0;
				cmbValvePipeIDFld.Enabled = index == 0;
				chkClosablePipes.Enabled = index == 0;
				chkAssessValve.Enabled = index == 0;
				cmbVavleIDFld.Enabled = index == 0;

                lblClosableVavleSS.Enabled = index == 1 || index == 2;
				cmbClosableValveSS.Enabled = index == 1 || index == 2;
				cmdClosableVavleSS.Enabled = index == 1 || index == 2;

				lblAssessingValveSS.Enabled = index == 1 || index == 2;
				cmbAssessVavleSS.Enabled = index == 1 || index == 2;
				cmdAssessVavleSS.Enabled = index == 1 || index == 2;
				cmdAssessVavleSym.Enabled = index == 1 || index == 2;

				txtQuery.Enabled = chkClosablePipes.CheckState == CheckState.Checked && optValveLayer[0].Checked;
			}
		}

		private void frmVCMValves_Load(object sender, EventArgs e)
		{
			// Keeps the dialog as a top-level window.
			this.SetTopLevel(true);
		}
		#endregion FORM MANAGEMENT

		private async void btnPopulateValveData_Click(object sender, EventArgs e)
		{
			try
			{
				if (!this.SaveData())
				{
					return;
				}

				CHaSrvRenderer oInfo = this.m_oVCMInfo;
				if (oInfo == null)
				{
					return;
				}

				// Asks for confirmation first, since option 0 processes every model pipe.
				if (MessageBox.Show(this, "It will take much time to finish valve data preparation for a large model. Are you ready to proceed?", "GarsaLor Pro", MessageBoxButtons.YesNo) == DialogResult.No)
				{
					return;
				}
				// The form stays disabled until the finally block.
				Enabled = false;

				CMsgSrv.SysMsg("start processing...", CHaMsgInfo.MsgType.Error,
								   CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.Information, false, true);


				Map pMap = CHaMapSrv.Instance.GetAoFocusMap();

				string sQuery = "";
				if (this.chkClosablePipes.CheckState == CheckState.Checked)
				{
					sQuery = txtQuery.Text.Trim();
				}
				// Option 0 builds the split-pipe data and then the closable and assessing valve
				// lists from the GIS layer.
				if (oInfo.m_nVCMValveOption == 0)
				{
					// The split must succeed first. PopulateGISValves is awaited, so the
					// completion message appears after the valve tables are written.
					if (await this.SplitVCMPipe(oInfo.m_sVCMValveLayer, oInfo.m_sVCMValveIDField, oInfo.m_sVCMValvePipeIDField, 10d, false, sQuery))
					{
						await this.PopulateGISValves(oInfo.m_sVCMValveLayer, oInfo.m_sVCMValveIDField, oInfo.m_sVCMValvePipeIDField, sQuery);
					}
					else
					{
						CMsgSrv.SysMsg("Failed to populate valve connectivity data.", CHaMsgInfo.MsgType.Error,
							CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.Information, false, true);
						return;
					}
					CMsgSrv.SysMsg(Properties.Resources.STR_PREPARATION_FOR_THE_VALVE_DATA_IS, CHaMsgInfo.MsgType.Error,
									   CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.Information, false, true);
				}
				else
				{
					FeatureLayer pFeatureLayer;
					// Options 1 and 2 repeat the table steps of cmdAutoAssociate_Click, but with
					// no proximity assessment after the hydrant assignment.
					if (oInfo.m_nVCMValveOption == 1)
					{
						pFeatureLayer = (FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap, 0);
					}
					else
					{
						pFeatureLayer = (FeatureLayer)CHaModelSrv.Instance.GetLayerByElmType(pMap, 4);
					}
					if (pFeatureLayer != null)
					{
						if (!File.Exists(CHaPrjSrv.GetPrjDBPath() + @"\Module\VCM\V_PIPE.DBF") && !mdlVCMSrv.CreateVCMTables())
						{
							CMsgSrv.SysMsg(Properties.Resources.STR_UNABLE_TO_CREATE_VCM_TABLES, CHaMsgInfo.MsgType.Error,
								CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.ApplicationModal, false, true);
							return;
						}

						await mdlVCMSrv.PopulateVCMNodeDataToTable(pFeatureLayer, oInfo.m_sVCMClosableValveSS, Convert.ToInt32(oInfo.m_nVCMValveOption), CHaPrjSrv.GetPrjDBPath() + @"\Module\VCM\CLOSE_V", true);
						await mdlVCMSrv.PopulateVCMNodeDataToTable(pFeatureLayer, oInfo.m_sVCMAssessingValveSS, Convert.ToInt32(oInfo.m_nVCMValveOption), CHaPrjSrv.GetPrjDBPath() + @"\Module\VCM\ASSESS_V", true);

						if (await this.AssignPipe(oInfo.m_sVCMHydrantLayer, "", oInfo.m_sVCMHydrantPipeIDField, this.m_oVCMInfo.m_rVCMSearchDist, false))
						{
							await mdlVCMSrv.PopulateVCMHydrantDataToTable(oInfo.m_sVCMHydrantLayer, oInfo.m_sVCMHydrantPipeIDField, 0, CHaPrjSrv.GetPrjDBPath() + @"\Module\VCM\V_HYD", true);
						}

						CMsgSrv.SysMsg(Properties.Resources.STR_PREPARATION_FOR_THE_VALVE_DATA_IS, CHaMsgInfo.MsgType.Error,
							CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.Information, false, true);
					}
				}
			}
			catch (Exception ex01)
			{
				CMsgSrv.SysMsg(ex01.ToString(), CHaMsgInfo.MsgType.Error,
					CHaMsgInfo.MsgPlace.Dialog, MsgBoxStyle.Information, false, true);

			}
			finally
			{
				Enabled = true;
			}
		}
	}
}
