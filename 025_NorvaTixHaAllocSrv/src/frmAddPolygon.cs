/*
 * Asks for a junction ID and a usage type. The caller sets m_sJntFld and m_sUsageFld before
 * showing it; on load each input is enabled only when its field name is non-empty, and the usage
 * list is filled from a lookup table. OK stores the results and sets m_bOk; Cancel leaves it
 * false. Closing re-enables the application through the map base service.
 */
using System;
using System.Windows.Forms;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.HaMapSrv;
using Microsoft.VisualBasic;

namespace NorvaTix.HaAllocSrv
{
	public partial class frmAddPolygon : Form
	{
		public string m_sID;
		public string m_sUsageType;
		/// <summary>
		/// False until OK is pressed; reset on load.
		/// </summary>
		public bool m_bOk;
		public string m_sJntFld;
		public string m_sUsageFld;

		public void cmdCancle_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			m_bOk = false;
			this.Close();
		}

		public void cmdID_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			CMsgSrv.SysMsg(NorvaTix.HaAllocSrv.Properties.Resources.STR_PLEASE_SELECT_DESIRED_JUNCTION);
			// The ID is taken from the map selection rather than typed.
			txtID.Text = CHaMapSelection.GetHotSelectID(1, this.Handle);
		}

		public void cmdOK_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			CHaStrHandle oStr = new CHaStrHandle();
			m_sID = txtID.Text.Trim().ToUpper();
			// Keeps the text before the first comma; e.g. "res, Residential" gives "RES", matching
			// the "name, description" entries built by PopulateUsageType.
			m_sUsageType = (oStr.GetFirstToken(cmbUsage.Text, ",")).ToUpper();
			m_bOk = true;
			this.Close();
		}

		public void frmAddPolygon_Load(System.Object eventSender, System.EventArgs eventArgs)
		{
			this.SetBounds((Screen.PrimaryScreen.Bounds.Width - this.Width) / 2, (Screen.PrimaryScreen.Bounds.Height - this.Height) / 2, 0, 0, BoundsSpecified.Location);
			m_sID = "";
			m_bOk = false;
			// m_sJntFld and m_sUsageFld must be non-null before load, or Length throws.
			lblID.Enabled = (m_sJntFld.Length > 0);
			txtID.Enabled = (m_sJntFld.Length > 0);
			cmdID.Enabled = (m_sJntFld.Length > 0);
			lblUsage.Enabled = (m_sUsageFld.Length > 0);
			cmbUsage.Enabled = (m_sUsageFld.Length > 0);
			if (m_sUsageFld.Length > 0)
				PopulateUsageType();
		}

		private void frmAddPolygon_FormClosed(System.Object eventSender, System.Windows.Forms.FormClosedEventArgs eventArgs)
		{
			CHaMapBaseSrv.Instance.EnableApplication(IntPtr.Zero);
		}

		public void txtID_Enter(System.Object eventSender, System.EventArgs eventArgs)
		{
			CHaControl oCtrl = new CHaControl();
			oCtrl.HighlightText(txtID);
		}

		/// <summary>
		/// Each record becomes "field1" or "field1, field2" when field 2 is non-empty; empty
		/// results are skipped. Errors are swallowed and the table is reset afterwards either way.
		/// </summary>
		void PopulateUsageType()
		{
			XDBTable oTable = null;
			HnRecord oRec = new HnRecord();
			try
			{
				cmbUsage.Items.Clear();
				oTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoLUCoeff, -999, -999);
				if (oTable is not null && oTable.RecTop())
				{
					do
					{
						string sTmp = "";
						if (oTable.FetchRecord(oRec))
						{
							sTmp = CHaStrHandle.StrTrim(oRec.Item(1).Value);
							if (CHaStrHandle.StrTrim(oRec.Item(2).Value).Length > 0)
								sTmp = sTmp + ", " + CHaStrHandle.StrTrim(oRec.Item(2).Value);
							if (sTmp.Length > 0)
								cmbUsage.Items.Add(sTmp);
						}
					}
					while (oTable.RecSkip());
				}
			}
			catch
			{
			}
			if (oTable is not null)
				oTable.Reset();
			oTable = null;
			oRec = null;
		}

		public frmAddPolygon()
		{
			InitializeComponent();
		}
	}
}
