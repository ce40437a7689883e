/*
 * A dialog derives a hydrant flow value from a flow coefficient and an outlet size, then writes it
 * into the FLOW_COEFF field of the hydrant UDF table. Init must run before the form is shown: it
 * stores the layer, reads the output units and labels the size options in inches or millimetres.
 * Checking a size option, or leaving the coefficient box, recomputes the value through ComputeEF
 * into txtCoefficient, which the user can still edit. OK validates that text and walks the layer's
 * selected features, or all of them, updating or appending one UDF record per hydrant ID.
 */
using System;
using System.Threading.Tasks;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using NorvaTix.HaUDFSrv.Properties;
using Obvebex.Common.Core;
using Obvebex.Common;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.Common;
using Microsoft.VisualBasic;
using System.Diagnostics;
namespace NorvaTix.HaUDFSrv
{
    internal class frmFlowFlowCoeff : System.Windows.Forms.Form
    {

        /// <summary>
        /// Set only by Init; while it is null, cmdOK_Click returns before touching any table.
        /// </summary>
        private FeatureLayer m_pFeatureLayer;
        /// <summary>
        /// Values of 4 or less choose the inch labels and the single inch formula in ComputeEF; the
        /// value is also an index into ComputeEF's ten-entry factor table.
        /// </summary>
        private int m_nFlowUnit;
        /// <summary>
        /// Read only by ComputeEF's metric branch, which handles values 0 to 3.
        /// </summary>
        private int m_nPressureUnit;

        public System.Windows.Forms.ToolTip ToolTip1;
        public System.Windows.Forms.TextBox txtFlowCoefficient;
        public System.Windows.Forms.RadioButton opt1p5;
        public System.Windows.Forms.RadioButton opt2p0;
        public System.Windows.Forms.RadioButton opt2p5;
        public System.Windows.Forms.RadioButton opt3p0;
        public System.Windows.Forms.RadioButton opt4p0;
        public System.Windows.Forms.RadioButton opt4p5;
        public System.Windows.Forms.RadioButton opt5p0;
        public System.Windows.Forms.RadioButton opt6p25;
        public System.Windows.Forms.RadioButton optOther;
        public System.Windows.Forms.Panel Picture1;
        public System.Windows.Forms.GroupBox Frame1;
        public System.Windows.Forms.TextBox txtCoefficient;
        public System.Windows.Forms.Button cmdCancel;
        public System.Windows.Forms.Button cmdOK;
        public System.Windows.Forms.CheckBox chkApplySelection;
        public System.Windows.Forms.Label Label2;
        public System.Windows.Forms.Label Label1;
        private System.ComponentModel.IContainer components;

        [System.Diagnostics.DebuggerNonUserCode]
        public frmFlowFlowCoeff()
        {
            InitializeComponent();
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool Disposing)
        {
            if (Disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(Disposing);
        }

        /// <summary>
        /// The defaults of flow unit 1 and pressure unit 0 stay in force when GetOutputUnit returns
        /// false.
        /// </summary>
        public async Task<bool> Init(FeatureLayer pFeatureLayer)
        {
            	m_pFeatureLayer = pFeatureLayer;
            	m_nFlowUnit = 1;
            	m_nPressureUnit = 0;
            	return await InitControl();
        }

        private async Task<bool> InitControl()
        {

		int nFlowUnit = 0;
		int nPressureUnit = 0;
		txtFlowCoefficient.Text =  (0.9).ToString();
		
		// Both units are replaced together, and only when the lookup succeeds.
		if (mdlHaUDFSrv.GetOutputUnit(ref nFlowUnit, ref nPressureUnit) == true)
		{
			m_nFlowUnit = nFlowUnit;
			m_nPressureUnit = nPressureUnit;
		}
		
		// The nine radio buttons keep their positions and only their captions change, so opt2p5
		// reads "2.5 in" or "63 mm" and opt_CheckedChanged maps it to 2.5 or 63.0.
		if (m_nFlowUnit <= 4)
		{
			opt1p5.Text = "1.5 in";
			opt2p0.Text = "2 in";
			opt2p5.Text = "2.5 in";
			opt3p0.Text = "3 in";
			opt4p0.Text = "4 in";
			opt4p5.Text = "4.5 in";
			opt5p0.Text = "5 in";
			opt6p25.Text = "6.25 in";
			optOther.Text = "Other";
		}
		else
		{
			opt1p5.Text = "38 mm";
			opt2p0.Text = "50 mm";
			opt2p5.Text = "63 mm";
			opt3p0.Text = "76 mm";
			opt4p0.Text = "102 mm";
			opt4p5.Text = "114 mm";
			opt5p0.Text = "127 mm";
			opt6p25.Text = "159 mm";
			optOther.Text = "Other";
		}

		chkApplySelection.CheckState = System.Windows.Forms.CheckState.Checked;
		// The box starts checked, but cmdOK_Click honours it only while it is enabled, so without
		// a selection the whole layer is processed.
		chkApplySelection.Enabled = await CHaLayerSrv.HasSelection(m_pFeatureLayer);
		
		// If opt2p5 was not already checked, this raises opt_CheckedChanged, which fills
		// txtCoefficient from the default coefficient 0.9.
		opt2p5.Checked = true;
		return true;

        }
        public void cmdCancel_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            	Close();
        }

        /// <summary>
        /// Every early return below still runs the finally block but skips Close, so the dialog
        /// stays open; only a full pass over the features closes it.
        /// </summary>
        public async void cmdOK_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            ArcGIS.Core.Data.Selection pFeatureSelection;
            ArcGIS.Core.Data.FeatureClass pFeatureClass;

		
		if (IsInputValid() == false)
		{
			return;
		}
		
		if (m_pFeatureLayer == null)
		{
			return;
		}
		
		XDBTable oTable = null;
		XDBTable oTableSelSet = null;
		RowCursor pCursor = null;
		RowCursor pFeatureCursor = null;
		ArcGIS.Core.Data.Feature pFeature = null;
		
		try
		{
			// The selection is used only when the box is both enabled and checked.
			if (chkApplySelection.Enabled == true && chkApplySelection.CheckState == System.Windows.Forms.CheckState.Checked)
			{
				// Geodatabase calls go through QueuedTask.Run. The cursor opened here stays open
				// across the later awaits and is advanced by the write loop, which starts from
				// this first feature.
				await QueuedTask.Run(() =>
				{
					pFeatureSelection = m_pFeatureLayer.GetSelection();
					pFeatureCursor =pFeatureSelection.Search(null, true);
					pFeatureCursor.MoveNext();
					pFeature = (ArcGIS.Core.Data.Feature)pFeatureCursor.Current;
				});
				
				if (pFeature == null)
				{
					CMsgSrv.SysMsg(Resources.STR_NO_HYDRANT_HAS_BEEN_SELECTED, CHaMsgInfo.MsgType.msgErr, CHaMsgInfo.MsgPlace.msgMessageBox, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, false, true, "");
					return;
				}
			}
			else
			{
				await QueuedTask.Run(() =>
				{
					pFeatureClass = m_pFeatureLayer.GetFeatureClass();
					pFeatureCursor = pFeatureClass.Search(null, false);
					pFeatureCursor.MoveNext();
					pFeature = (ArcGIS.Core.Data.Feature)pFeatureCursor.Current;
				});
				
				if (pFeature == null)
				{
					CMsgSrv.SysMsg(Resources.STR_NO_HYDRANT_EXISTS_IN_THE_LAYER, CHaMsgInfo.MsgType.msgErr, CHaMsgInfo.MsgPlace.msgMessageBox, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, false, true, "");
					return;
				}
			}
			
			CHaUDFInfo oUDFInfo = mdlHaUDFSrv.GetUDFInfo();
			if (oUDFInfo == null)
			{
				return;
			}
			
			if (oUDFInfo.m_bJunctionHydrant == true)
			{
				// Only junction hydrants need the selection-set node table; the write loop checks
				// each ID against it.
				oTableSelSet = CHaXDBSrv.Instance.OpenTable(CHaPrjSrv.GetPrjDBPath() + "\\SELECT\\" + oUDFInfo.m_sHydrantSelSetID + "\\ANODE", -999, -999);
				
				if (oTableSelSet == null)
				{
					return;
				}
			}
			
			string sNodeIDFld = "";
			int nUDFFld = 0;
			
			// For junction hydrants, the ID comes from the fixed feature field index 2; otherwise
			// the index is looked up by the configured field name.
			if (oUDFInfo.m_bJunctionHydrant == true)
			{
				//Fields from the ANODE table of the selection set
				nUDFFld = 2;
			}
			else
			{
				sNodeIDFld = oUDFInfo.m_sHydrantIDFld;
				
				if (sNodeIDFld.Length < 1)
				{
					CMsgSrv.SysMsg(Resources.STR_HYDRANT_ID_ASSOCIATED_FIELD_IS_EMPTY, CHaMsgInfo.MsgType.msgErr, CHaMsgInfo.MsgPlace.msgMessageBox, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, false, true, "");
					return;
				}
				
				nUDFFld = await CHaLayerSrv.FindField(pFeature, sNodeIDFld);
				
				// A missing field ends the command with no message.
				if (nUDFFld < 0)
				{
					return;
				}
			}
			
			string sNodeID = "";
			oTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr, -999, -999);
			
			if (oTable == null)
			{
				return;
			}
			
			int nFld = 0;
			nFld = oTable.FindField("FLOW_COEFF");
			
			// An index of 0 is treated as not found, just like a negative one.
			if (nFld < 1)
			{
				return;
			}
			
			HnTableInfo oTableInfo = mdlHaUDFSrv.GetUDFTableInfo(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFHydr);
			HnRecord oRec = new HnRecord();
			bool bOk = false;
			// The loop ends when the cursor's Current becomes null after MoveNext. Features with a
			// blank ID, or junction IDs absent from the selection set, are skipped without a
			// message.
			await QueuedTask.Run(() =>
			{
				while (pFeature != null)
				{
					sNodeID = CHaStrHandle.StrTrim(pFeature[nUDFFld]);
					bOk = sNodeID.Length > 0;
					
					if (bOk && oUDFInfo.m_bJunctionHydrant == true)
					{
						bOk = oTableSelSet.RecSeek(sNodeID, 1);
					}
					
					if (bOk)
					{
						// An existing record, even a deleted one, is reused: a deleted record is
						// recalled first, so each ID keeps a single row.
						if (oTable.SeekRecord(sNodeID, oRec) == true)
						{
							if (oTable.IsRecDeleted() == true)
							{
								oTable.RecallRec();
							}
							
							oRec.Item(nFld).Value = txtCoefficient.Text;
							oTable.UpdateRecord(oRec, true, false, false);
						}
						else if (oTable.BlankRecord(oRec) == true)
						{
							// Defaults are filled only when table info exists; field 1 and
							// FLOW_COEFF are then overwritten.
							if(!(oTableInfo is null)) 
                                    		{
                                        		oTableInfo.FillDefaultValues(oRec);     
                                    		}
							
							// Field 1 holds the key that SeekRecord matches on a later run.
							oRec.Item(1).Value = sNodeID;
							oRec.Item(nFld).Value = txtCoefficient.Text;
							
							oTable.AppendRecord(oRec, true, true);
						}
					}
					// MoveNext runs on every pass, including skipped features, so the loop cannot
					// stall on one feature.
					pFeatureCursor.MoveNext();
					pFeature = (ArcGIS.Core.Data.Feature) (pFeatureCursor.Current);
				}
			});
		}
		catch (Exception excep)
		{
			// The error is shown and the dialog stays open: records written before the failure
			// stay written, and the user learns that the others are not.
			Trace.WriteLine(excep.ToString());
			CMsgSrv.SysMsg(excep.Message, CHaMsgInfo.MsgType.msgErr, CHaMsgInfo.MsgPlace.msgMessageBox, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, false, true, "");
			return;
		}
		finally
		{
			// Cleanup runs on success, on early return and on error; pCursor is never assigned
			// here, so only the feature cursor and the two tables are released.
			if (pFeatureCursor != null)
			{
				pFeatureCursor.Dispose();
				pFeatureCursor = null;
			}
			
			if (pCursor != null)
			{
				pCursor.Dispose();
				pCursor = null;
			}
			
			if (oTable != null)
			{
				oTable.Reset();
			}
			
			oTable = null;
			
			if (oTableSelSet != null)
			{
				oTableSelSet.Reset();
			}
			
			oTableSelSet = null;
		}
		
            	// Reached only when the whole feature loop finished without an early return or
            	// exception.
            	Close();
        }

        /// <summary>
        /// Only txtCoefficient is checked here: it must be non-blank, numeric and not negative, so
        /// 0 is accepted; txtFlowCoefficient is checked separately on Leave.
        /// </summary>
        private bool IsInputValid()
        {
		bool functionReturnValue = false;
		
		functionReturnValue = false;
		
		if (txtCoefficient.Text.Trim().Length > 0)
		{
			if (!Information.IsNumeric(txtCoefficient.Text.Trim()))
			{
				CMsgSrv.SysMsg(Resources.STR_INVALID_FLOW_COEFFICIENT_VALUE1, CHaMsgInfo.MsgType.msgErr, CHaMsgInfo.MsgPlace.msgMessageBox, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, false, true, "");
				txtCoefficient.Focus();
				return functionReturnValue;
			}
			else if (double.Parse(txtCoefficient.Text) < 0.0)
			{
				CMsgSrv.SysMsg(Resources.STR_INVALID_FLOW_COEFFICIENT_VALUE1, CHaMsgInfo.MsgType.msgErr, CHaMsgInfo.MsgPlace.msgMessageBox, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, false, true, "");
				txtCoefficient.Focus();
				return functionReturnValue;
			}
		}
		else
		{
			CMsgSrv.SysMsg(Resources.STR_FLOW_COEFFICIENT_CANNOT_BE_BLANK1, CHaMsgInfo.MsgType.msgErr, CHaMsgInfo.MsgPlace.msgMessageBox, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, false, true, "");
			return functionReturnValue;
		}
		
		functionReturnValue = true;
		return functionReturnValue;

        }

        private void frmFlowFlowCoeff_FormClosed(System.Object eventSender, System.Windows.Forms.FormClosedEventArgs eventArgs)
        {
            	m_pFeatureLayer =null;
        }

        public void opt_CheckedChanged(System.Object eventSender, System.EventArgs eventArgs)
        {
		System.Windows.Forms.RadioButton opt = (System.Windows.Forms.RadioButton) eventSender;
		// Switching options raises this event twice, once for the button being unchecked; only the
		// newly checked one recomputes.
		if (opt.Checked == false)
		{
			return;
		}
		
		Convert.ToInt16(((System.Windows.Forms.Control) opt).Tag);
		
		double rFlowCoeff = 0.0;
		rFlowCoeff = new CHaStrHandle().Str2Dbl(txtFlowCoefficient.Text);
		
		double rEF = 0.0;
		
		// The same unit test as in InitControl keeps the sizes passed in step with the captions
		// the user sees.
		if (m_nFlowUnit <= 4)
		{
			if (opt1p5.Checked == true)
			{
				rEF = this.ComputeEF(m_nFlowUnit, m_nPressureUnit, rFlowCoeff, 1.5);
			}
			else if (opt2p0.Checked == true)
			{
				rEF = this.ComputeEF(m_nFlowUnit, m_nPressureUnit, rFlowCoeff, 2.0);
			}
			else if (opt2p5.Checked == true)
			{
				rEF = this.ComputeEF(m_nFlowUnit, m_nPressureUnit, rFlowCoeff, 2.5);
			}
			else if (opt3p0.Checked == true)
			{
				rEF = this.ComputeEF(m_nFlowUnit, m_nPressureUnit, rFlowCoeff, 3.0);
			}
			else if (opt4p0.Checked == true)
			{
				rEF = this.ComputeEF(m_nFlowUnit, m_nPressureUnit, rFlowCoeff, 4.0);
			}
			else if (opt4p5.Checked == true)
			{
				rEF = this.ComputeEF(m_nFlowUnit, m_nPressureUnit, rFlowCoeff, 4.5);
			}
			else if (opt5p0.Checked == true)
			{
				rEF = this.ComputeEF(m_nFlowUnit, m_nPressureUnit, rFlowCoeff, 5.0);
			}
			else if (opt6p25.Checked == true)
			{
				rEF = this.ComputeEF(m_nFlowUnit, m_nPressureUnit, rFlowCoeff, 6.25);
			}
			else
			{
				// With "Other" checked, rEF stays 0 and the box is cleared for the user to type a
				// value, which the check below then leaves alone.
				txtCoefficient.Text = "";
			}
		}
		else
		{
			if (opt1p5.Checked == true)
			{
				rEF = this.ComputeEF(m_nFlowUnit, m_nPressureUnit, rFlowCoeff, 38.0);
			}
			else if (opt2p0.Checked == true)
			{
				rEF = this.ComputeEF(m_nFlowUnit, m_nPressureUnit, rFlowCoeff, 50.0);
			}
			else if (opt2p5.Checked == true)
			{
				rEF = this.ComputeEF(m_nFlowUnit, m_nPressureUnit, rFlowCoeff, 63.0);
			}
			else if (opt3p0.Checked == true)
			{
				rEF = this.ComputeEF(m_nFlowUnit, m_nPressureUnit, rFlowCoeff, 76.0);
			}
			else if (opt4p0.Checked == true)
			{
				rEF = this.ComputeEF(m_nFlowUnit, m_nPressureUnit, rFlowCoeff, 102.0);
			}
			else if (opt4p5.Checked == true)
			{
				rEF = this.ComputeEF(m_nFlowUnit, m_nPressureUnit, rFlowCoeff, 114.0);
			}
			else if (opt5p0.Checked == true)
			{
				rEF = this.ComputeEF(m_nFlowUnit, m_nPressureUnit, rFlowCoeff, 127.0);
			}
			else if (opt6p25.Checked == true)
			{
				rEF = this.ComputeEF(m_nFlowUnit, m_nPressureUnit, rFlowCoeff, 159.0);
			}
			else
			{
				txtCoefficient.Text = "";
			}
		}

		
		CHaMaths maths = new CHaMaths();
		
		if (optOther.Checked == false)
		{
			// Example: flow unit 1, coefficient 0.9 and size 2.5 give 0.06649 × 0.9 × 2.5 × 2.5 ×
			// 448.86 ≈ 167.876, which is passed to ToDecimal with 2 digits.
			txtCoefficient.Text =  maths.ToDecimal(rEF, 2);
		}
        }

        /// <summary>
        /// The result is a constant times the coefficient times the size squared, scaled by the
        /// factor at index nFlowUnit.
        /// </summary>
        private double ComputeEF(int nFlowUnit, int nPressureUnit, double rFlowCoeff, double rSize)
        {
		double ComputeEF = 0.0;
		
		// Indexed directly by nFlowUnit, so a unit outside 0 to 9 throws IndexOutOfRangeException.
		double[] rUC = new double[10];
		rUC[0] = (double) (1);
		rUC[1] = 448.86;
		rUC[2] = (double) (0.6463m);
		rUC[3] = (double) (0.5382m);
		rUC[4] = (double) (1.9837m);
		rUC[5] = (double) (1000);
		rUC[6] = (double) (60000);
		rUC[7] = (double) (86.4m);
		rUC[8] = (double) (3600);
		rUC[9] = (double) (86400);
		
		// For units up to 4, the pressure unit plays no part.
		if (nFlowUnit <= 4)
		{
			ComputeEF = (double) (0.06649m) * rFlowCoeff * rSize * rSize * rUC[nFlowUnit];
		}
		else
		{
			// A pressure unit outside 0 to 3 matches no case and returns 0.
			switch (nPressureUnit)
			{
				case 0:
					ComputeEF = (double) (2.9170155e-6m) * rFlowCoeff * rSize * rSize * rUC[nFlowUnit];
					break;
				case 1:
					ComputeEF =(double) (8.47076235e-6m / 7.6283185e0m) * rFlowCoeff * rSize * rSize * rUC[nFlowUnit];
					break;
				case 2:
					ComputeEF = (double) (3.4788800e-6m) * rFlowCoeff * rSize * rSize * rUC[nFlowUnit];
					break;
				case 3:
					ComputeEF =(double) (1.11088e-5m) * rFlowCoeff * rSize * rSize * rUC[nFlowUnit];
					break;
			}
		}
		
		
		return ComputeEF;
        }

        public void frmFlowFlowCoeff_KeyUp(System.Object eventSender, System.Windows.Forms.KeyEventArgs eventArgs)
        {
		// KeyPreview is set in InitializeComponent, so F1 reaches this handler from any focused
		// control.
		if (eventArgs.KeyCode == System.Windows.Forms.Keys.F1)
		{
			//Bring up help file by context id
			
			ZentaRio.Common.HxDll.Hx_RunHelp(this.Handle, 15, 5005);
		}
        }

        /// <summary>
        /// The coefficient must lie within 0.5 to 1. On a failure, focus returns to the box and
        /// txtCoefficient keeps its previous value.
        /// </summary>
        public void txtFlowCoefficient_Leave(System.Object eventSender, System.EventArgs eventArgs)
        {

		double rFlowCoeff = 0;
		if (txtFlowCoefficient.Text.Trim().Length > 0)
		{
			if (!Information.IsNumeric(txtFlowCoefficient.Text.Trim()))
			{
				CMsgSrv.SysMsg(Resources.STR_INVALID_FLOW_COEFFICIENT_VALUE, CHaMsgInfo.MsgType.msgErr, CHaMsgInfo.MsgPlace.msgMessageBox, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, false, true, "");
				txtFlowCoefficient.Focus();
				return;
			}
			rFlowCoeff = double.Parse(txtFlowCoefficient.Text);
			if (rFlowCoeff < 0.5 || rFlowCoeff > 1)
			{
				CMsgSrv.SysMsg(Resources.STR_INVALID_FLOW_COEFFICIENT_VALUE, CHaMsgInfo.MsgType.msgErr, CHaMsgInfo.MsgPlace.msgMessageBox, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, false, true, "");
				txtFlowCoefficient.Focus();
				return;
			}
		}
		else
		{
			CMsgSrv.SysMsg(Resources.STR_FLOW_COEFFICIENT_CANNOT_BE_BLANK, CHaMsgInfo.MsgType.msgErr, CHaMsgInfo.MsgPlace.msgMessageBox, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, false, true, "");
			return;
		}
		
		// Every child of Picture1 is cast to RadioButton, so adding any other control type there
		// would throw. "Other" is excluded so a typed value is not cleared.
		foreach (System.Windows.Forms.RadioButton opt in Picture1.Controls)
		{
			if (opt.Checked && opt != optOther)
			{
				opt_CheckedChanged(opt, new EventArgs());
			}
		}
        }

        /// <summary>
        /// The Tag values 0 to 8 follow the size order; every size option shares the single
        /// opt_CheckedChanged handler.
        /// </summary>
        private void SetupSizeOption(System.Windows.Forms.RadioButton opt, string sName, int nTag, System.ComponentModel.ComponentResourceManager resources)
        {
		opt.BackColor = System.Drawing.SystemColors.Control;
		opt.ForeColor = System.Drawing.SystemColors.ControlText;
		resources.ApplyResources(opt, sName);
		opt.Name = sName;
		opt.TabStop = true;
		opt.Tag = nTag;
		opt.UseVisualStyleBackColor = false;
		opt.CheckedChanged += new System.EventHandler(opt_CheckedChanged);
        }

        /// <summary>
        /// Picture1 holds only the nine size options, which the Leave handler relies on.
        /// CancelButton makes Esc act like cmdCancel.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
		components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmFlowFlowCoeff));
		ToolTip1 = new System.Windows.Forms.ToolTip(components);
		txtFlowCoefficient = new System.Windows.Forms.TextBox();
		Frame1 = new System.Windows.Forms.GroupBox();
		Picture1 = new System.Windows.Forms.Panel();
		opt1p5 = new System.Windows.Forms.RadioButton();
		opt2p0 = new System.Windows.Forms.RadioButton();
		opt2p5 = new System.Windows.Forms.RadioButton();
		opt3p0 = new System.Windows.Forms.RadioButton();
		opt4p0 = new System.Windows.Forms.RadioButton();
		opt4p5 = new System.Windows.Forms.RadioButton();
		opt5p0 = new System.Windows.Forms.RadioButton();
		opt6p25 = new System.Windows.Forms.RadioButton();
		optOther = new System.Windows.Forms.RadioButton();
		txtCoefficient = new System.Windows.Forms.TextBox();
		cmdCancel = new System.Windows.Forms.Button();
		cmdOK = new System.Windows.Forms.Button();
		chkApplySelection = new System.Windows.Forms.CheckBox();
		Label2 = new System.Windows.Forms.Label();
		Label1 = new System.Windows.Forms.Label();
		Frame1.SuspendLayout();
		Picture1.SuspendLayout();
		SuspendLayout();

		// txtFlowCoefficient
		txtFlowCoefficient.AcceptsReturn = true;
		txtFlowCoefficient.BackColor = System.Drawing.SystemColors.Window;
		txtFlowCoefficient.Cursor = System.Windows.Forms.Cursors.IBeam;
		resources.ApplyResources(txtFlowCoefficient, "txtFlowCoefficient");
		txtFlowCoefficient.ForeColor = System.Drawing.SystemColors.WindowText;
		txtFlowCoefficient.Name = "txtFlowCoefficient";
		txtFlowCoefficient.Leave += new System.EventHandler(txtFlowCoefficient_Leave);

		// Frame1
		Frame1.BackColor = System.Drawing.SystemColors.Control;
		Frame1.Controls.Add(Picture1);
		Frame1.FlatStyle = System.Windows.Forms.FlatStyle.System;
		resources.ApplyResources(Frame1, "Frame1");
		Frame1.ForeColor = System.Drawing.SystemColors.ControlText;
		Frame1.Name = "Frame1";
		Frame1.TabStop = false;

		// Picture1
		Picture1.BackColor = System.Drawing.SystemColors.Control;
		Picture1.Controls.Add(opt1p5);
		Picture1.Controls.Add(opt2p0);
		Picture1.Controls.Add(opt2p5);
		Picture1.Controls.Add(opt3p0);
		Picture1.Controls.Add(opt4p0);
		Picture1.Controls.Add(opt4p5);
		Picture1.Controls.Add(opt5p0);
		Picture1.Controls.Add(opt6p25);
		Picture1.Controls.Add(optOther);
		resources.ApplyResources(Picture1, "Picture1");
		Picture1.ForeColor = System.Drawing.SystemColors.ControlText;
		Picture1.Name = "Picture1";
		Picture1.TabStop = true;

		// outlet size options
		SetupSizeOption(opt1p5, "opt1p5", 0, resources);
		SetupSizeOption(opt2p0, "opt2p0", 1, resources);
		SetupSizeOption(opt2p5, "opt2p5", 2, resources);
		SetupSizeOption(opt3p0, "opt3p0", 3, resources);
		SetupSizeOption(opt4p0, "opt4p0", 4, resources);
		SetupSizeOption(opt4p5, "opt4p5", 5, resources);
		SetupSizeOption(opt5p0, "opt5p0", 6, resources);
		SetupSizeOption(opt6p25, "opt6p25", 7, resources);
		SetupSizeOption(optOther, "optOther", 8, resources);

		// txtCoefficient
		txtCoefficient.AcceptsReturn = true;
		txtCoefficient.BackColor = System.Drawing.SystemColors.Window;
		txtCoefficient.Cursor = System.Windows.Forms.Cursors.IBeam;
		resources.ApplyResources(txtCoefficient, "txtCoefficient");
		txtCoefficient.ForeColor = System.Drawing.SystemColors.WindowText;
		txtCoefficient.Name = "txtCoefficient";

		// cmdCancel
		cmdCancel.BackColor = System.Drawing.SystemColors.Control;
		cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		resources.ApplyResources(cmdCancel, "cmdCancel");
		cmdCancel.ForeColor = System.Drawing.SystemColors.ControlText;
		cmdCancel.Name = "cmdCancel";
		cmdCancel.UseVisualStyleBackColor = false;
		cmdCancel.Click += new System.EventHandler(cmdCancel_Click);

		// cmdOK
		cmdOK.BackColor = System.Drawing.SystemColors.Control;
		resources.ApplyResources(cmdOK, "cmdOK");
		cmdOK.ForeColor = System.Drawing.SystemColors.ControlText;
		cmdOK.Name = "cmdOK";
		cmdOK.UseVisualStyleBackColor = false;
		cmdOK.Click += new System.EventHandler(cmdOK_Click);

		// chkApplySelection
		chkApplySelection.BackColor = System.Drawing.SystemColors.Control;
		resources.ApplyResources(chkApplySelection, "chkApplySelection");
		chkApplySelection.ForeColor = System.Drawing.SystemColors.ControlText;
		chkApplySelection.Name = "chkApplySelection";
		chkApplySelection.UseVisualStyleBackColor = false;

		// Label2
		Label2.BackColor = System.Drawing.SystemColors.Control;
		resources.ApplyResources(Label2, "Label2");
		Label2.ForeColor = System.Drawing.SystemColors.ControlText;
		Label2.Name = "Label2";

		// Label1
		Label1.BackColor = System.Drawing.SystemColors.Control;
		resources.ApplyResources(Label1, "Label1");
		Label1.ForeColor = System.Drawing.SystemColors.ControlText;
		Label1.Name = "Label1";

		// frmFlowFlowCoeff
		resources.ApplyResources(this, "$this");
		AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		BackColor = System.Drawing.SystemColors.Control;
		CancelButton = cmdCancel;
		Controls.Add(txtFlowCoefficient);
		Controls.Add(Frame1);
		Controls.Add(txtCoefficient);
		Controls.Add(cmdCancel);
		Controls.Add(cmdOK);
		Controls.Add(chkApplySelection);
		Controls.Add(Label2);
		Controls.Add(Label1);
		FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		KeyPreview = true;
		MaximizeBox = false;
		MinimizeBox = false;
		Name = "frmFlowFlowCoeff";
		ShowInTaskbar = false;
		KeyUp += new System.Windows.Forms.KeyEventHandler(frmFlowFlowCoeff_KeyUp);
		Frame1.ResumeLayout(false);
		Picture1.ResumeLayout(false);
		ResumeLayout(false);
		PerformLayout();
        }
    }
}
