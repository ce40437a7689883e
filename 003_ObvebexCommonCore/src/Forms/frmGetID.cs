/*
 * A modal prompt for one ID. After it closes, the caller reads m_bOk and m_sID. Load clears both,
 * so a closed dialog reports nothing unless OK accepted the input.
 */
using System;
using System.Windows.Forms;
using Obvebex.HaTools;

namespace Obvebex.Common.Core.Forms
{
	public partial class frmGetID : System.Windows.Forms.Form
	{

		public string m_sID;
		public bool m_bOk;

		public frmGetID()
		{
			InitializeComponent();
		}

		public void frmGetID_Load(Object eventSender, System.EventArgs eventArgs)
		{
			m_sID = "";
			m_bOk = false;
		}

		public void txtID_Enter(Object eventSender, System.EventArgs eventArgs)
		{
			CHaControl clsControl = new CHaControl();
			clsControl.HighlightText(this.txtID);
		}

		public void cmdCancle_Click(Object eventSender, System.EventArgs eventArgs)
		{
			m_bOk = false;
			this.Close();
		}

		public void cmdOK_Click(Object eventSender, System.EventArgs eventArgs)
		{
			string sTemp = null;
			// The ID is trimmed and upper-cased. Blank input leaves the dialog open.
			sTemp = this.txtID.Text.Trim().ToUpper();
			if (sTemp.Length > 0)
			{
				m_sID = sTemp;
				m_bOk = true;
				this.Close();
			}
		}
	}
}
