/*
 * Registers the protector as an add-on service and owns the one CHaProtectInfo created in Init.
 * Project load and save messages read and write that object's settings, and add-on command 1 runs
 * the protector with it.
 */
namespace NorvaTix.HaProtectSrv;

using System.Threading.Tasks;
using Obvebex.HaSrvReg;
using ZentaRio.Common;

public class CHaProtectSrv : CHaSrv, CHaAddOnSrv
{
	private CHaSrvMgr m_oSrvMgr = null;
	private CHaProtectInfo m_oProtectInfo = null;
	public bool AddOnCmd(int nCmdType, ref int nData, ref string sData, ref double rData, ref object vaVar)
	{
		// Before Init succeeds the info object is null, so every command is ignored but still
		// reports true.
		if (nCmdType == 1 && m_oProtectInfo != null)
        {
			mdlProtectSrv.RunProtector(m_oProtectInfo);
        }

		return true;
	}

	public override bool Init(CHaSrvMgr oSrvMgr)
	{
		bool result = false;
		if (oSrvMgr is null)
        {
			return result;
        }

		m_oSrvMgr = oSrvMgr;

		CHaSrv iSrv = this;
		m_oProtectInfo = new CHaProtectInfo();

		result = m_oSrvMgr.AddSrv(iSrv);
		return result;
	}

	public override bool IsValid()
	{
		return true;
	}

	public override async Task<bool> OnCmdMsg(CmdMsg nCmdMsg, string sTargetService, object vaData1, int nData2, Refer<object> vaOut)
	{
		bool result = false;
		vaOut = null;

		switch (nCmdMsg)
		{
			case CmdMsg.eLoadProject:
				if (m_oProtectInfo != null)
				{
					// The result of ReadIniFile is ignored, and the help path is set either way.
					m_oProtectInfo.ReadIniFile();
                    m_oProtectInfo.m_sHelpFile = HxDll.GetSysStr((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVAppHomeDir) + @"\Help\Protector.chm";
				}
				result = true;
				break;
			case CmdMsg.eSaveProject:
				if (m_oProtectInfo != null)
				{
					m_oProtectInfo.SaveIniFile();
				}
				result = true;
				break;
			default:
				result = true;
				break;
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
			return "Protector Service";
		}
		set
		{
		}
	}
	public override int SrvType
	{
		get
		{
			// Modified to exclude this service from
			// Layout service's reset function
			return 0;
		}
		set
		{
		}
	}
}
