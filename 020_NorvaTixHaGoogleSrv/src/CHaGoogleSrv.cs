/*
 * Registers this service with a service manager and reacts to project lifecycle messages. Init
 * must run first: it keeps the manager and creates the CHaGoogleInfo object that the other methods
 * check for null. On project init the eligibility flag is refreshed, the info is loaded and it
 * gets a help file path; on exit the info is saved. Command 1 of AddOnCmd opens the frmGoogleEarth
 * dialog over the attribute browser form.
 */
using Microsoft.VisualBasic;
using ZentaRio.Common;
using ZentaRio.HaMapSrv;
using Obvebex.Common.Core;
using Obvebex.Common;
using Obvebex.HaSrvReg;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace NorvaTix.HaGoogleSrv;

public class CHaGoogleSrv : CHaSrv, CHaAddOnSrv
{
	private CHaSrvMgr m_oSrvMgr;

	private CHaGoogleInfo m_oGoogleInfo;

	public CHaGoogleSrv()
	{
	}

	/// <summary>
	/// Returns true only for command 1 after Init has run; the reference parameters are never
	/// changed.
	/// </summary>
	public bool AddOnCmd(int nCmdType, ref int nData, ref string sData, ref double rData, ref object vaVar)
	{
		bool result = false;
		if (nCmdType == 1 && m_oGoogleInfo != null)
		{
			new frmGoogleEarth().ShowDialog((IWin32Window)CHaMapSrv.Instance.GetAttrBrowserForm());
			result = true;
		}
		return result;
	}

	public override bool Init(CHaSrvMgr oSrvMgr)
	{
		bool result = false;
		// With a null manager no info object is created, so AddOnCmd keeps returning false.
		if (oSrvMgr == null)
		{
			return result;
		}
		this.m_oSrvMgr = oSrvMgr;
		CHaSrv oSrv = this;
		this.m_oGoogleInfo = new CHaGoogleInfo();
		// Init reports whatever AddSrv returns.
		return this.m_oSrvMgr.AddSrv(oSrv);
	}

	public override bool IsValid()
	{
		return true;
	}

	public override async Task<bool> OnCmdMsg(CmdMsg nCmdMsg, string sTargetService, object vaData1, int nData2, Refer<object> vaOut)
	{
		vaOut = null;
		bool result;
		try
		{
			bool flag = false;
			if (nCmdMsg == CmdMsg.CMD_INIT_PROJ)
			{
				if (this.m_oGoogleInfo != null)
				{
					mdlHaGoogleSrv.g_bLicenseOK = HxDll.IsNetViewEligible();
					this.m_oGoogleInfo.LoadData();
                    this.m_oGoogleInfo.m_sHelpFile = HxDll.GetSysStr(3005) + "\\Help\\NetVIEW.chm";
					flag = true;
				}
			}
			else if (nCmdMsg == CmdMsg.CMD_EXIT_PROJ)
			{
				if (this.m_oGoogleInfo != null)
				{
					this.m_oGoogleInfo.SaveData();
				}
				flag = true;
			}
			else if (nCmdMsg == CmdMsg.CMD_CLOSE_PROJ)
			{
				flag = true;
			}
			else if (nCmdMsg == CmdMsg.CMD_LICENSE_INFO)
			{
				// This branch leaves flag false, so this message returns false, while any unlisted
				// message returns true.
				mdlHaGoogleSrv.g_bLicenseOK = HxDll.IsNetViewEligible();
			}
			else
			{
				flag = true;
			}
			result = flag;
		}
		catch (Exception ex)
		{
			// Any exception still returns true; only CMD_INIT_PROJ shows the error in a dialog.
			bool flag = true;
                if (nCmdMsg == CmdMsg.CMD_INIT_PROJ)
                {
                    CMsgSrv.SysMsg("Could not initialize NetVIEW project. " + ex.Message, CHaMsgInfo.MsgType.MSG_ERROR, CHaMsgInfo.MsgPlace.MP_DLG_MSG, MsgBoxStyle.ApplicationModal);
                }
			result = flag;
		}
		return result;
	}

	public override void Reset()
	{
	}

	public override string SrvName
	{
		get
		{
			return "NetView Service";
		}
		set
		{
		}
	}

	public override int SrvType
	{
		get
		{
			return 0;
		}
		set
		{
		}
	}

	/// <summary>
	/// Returns null before Init; callers must cast the object.
	/// </summary>
	public object GetGoogleInfo()
	{
		return this.m_oGoogleInfo;
	}

	~CHaGoogleSrv()
	{
		this.m_oGoogleInfo = null;
	}
}
