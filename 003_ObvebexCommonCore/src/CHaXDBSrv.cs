/*
 * Runs the program's DBF table service: it registers itself with the service manager as "DB
 * Service" and pairs a data-access engine (m_oCBSrv) with a table-info service (m_oTableInfoSrv)
 * that maps numeric table-info IDs to table paths and names. Callers reach the registered object
 * through Instance, open a table by ID with OpenTableEx or by path with OpenTable, and then seek,
 * insert, clone, delete or bulk-update records. The record helpers that open a table themselves
 * call Reset on it before returning. Init must run first, because it creates the engine that each
 * opened table is bound to. The table-info service is fetched when a project is created or saved,
 * and the project messages in OnCmdMsg keep its database path current.
 */
using ArcGIS.Core.Data;
using ErrSupport;
using Obvebex.DataAccess;
using Obvebex.Common.Interfaces;
using Obvebex.HaSrvReg;
using Obvebex.HaTools;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Obvebex.Common.Core
{
	/// <summary>
	/// Holds no caches of its own beyond the two service references below. Most methods report
	/// failure as false, null or an empty string, either recording the exception through Lib or
	/// swallowing it.
	/// </summary>
	public class CHaXDBSrv : CHaSrv
	{
		/// <summary>Join-table categories of an element (GetJoinTableInfo): 0 GIS/network, 1 hydraulic, 2 run-time results.</summary>
		public enum HYDTableInfo { GIS = 0, HYD = 1, HYARUNTIME = 2 }
		// The attribute browser's editable pattern and curve cells list the IDs of the pattern and curve tables
		public enum XDB_Table_Index { XDB_Information = 0, XDB_Modeling = 1, DIAMETERS_STD = GlobalEnum.TableInfo.TableInfoPattern, PUMP_SERIES_MAP = GlobalEnum.TableInfo.TableInfoCurve }
		/// <summary>Element status codes of the GIS layers (the MOTYPE codes).</summary>
		public enum XGeoElmStatus { Active = 0, Domain = 1, Inactive = 2 }
		/// <summary>
		/// Holds a single member whose value is kept as it stands.
		/// </summary>
		public enum TABLE_IDX { HAANNOTATION = 4 }
		// Tables the Protector's source trace reads: the event's junctions (the active nodes, 6) and its scratch list of sources (the clipboard nodes, 8)
		public enum MainTable { EVENT = 6, NODE = 8 }
		// The character that separates the items of the curve list (a tab, where the combo splits it)
		public enum PUMP_SERIES_MAP_FIELDS { OBVEBEX_PUMP_SERIES = 9 }
		/// <summary>Attribute tables of nodes and links (table-info numbers).</summary>
		public static class Element_XDB_Table { public const int JUNCTION_ATTR = 35; public const int PIPE_ATTR = 63; }
		/// <summary>The selection (CB) tables: the hot selection and the editor's working table.</summary>
		public static class eCBList { public const int list_hotSelection = 8; public const int list_temp = 7; }

		/// <summary>A value kept under a keyword in a section of the project's ini file ("0" when unset).</summary>
		public string GetEnumContentByKeyWord(string sSection, string sKeyWord)
		{
			// The value is read from the ini file named by the project service singleton, and 300
			// is passed to the reader as the buffer size.
			return new CHaWinAPI().GetIniStr(CHaPrjSrv.Instance.IniFileName, sSection, sKeyWord, 300, "0");
		}

		/// <summary>
		/// Created in Init only after registration succeeds, and cleared in Reset. Every XDBTable
		/// and XDBRelate handed out gets this as its CBPointer, so tables opened while it is null
		/// have no engine behind them.
		/// </summary>
		protected Obvebex.DataAccess.XDBSrv m_oCBSrv;
		/// <summary>
		/// Stays null until InitPrjDB or SavePrjDB pulls it from the service manager. Most
		/// pass-throughs below check for null and return empty, but DataBags and GetJoinTableInfo
		/// do not.
		/// </summary>
		protected IHnTableInfoSrv m_oTableInfoSrv;
		/// <summary>
		/// Looks the service up again on every access rather than caching it, so this is null
		/// before Init registers the service or after Reset removes it.
		/// </summary>
		public static CHaXDBSrv Instance
		{
			get
			{
				return GetDBSrv();
			}
		}
		/// <summary>
		/// Returns false without trying when the engine has not been created.
		/// </summary>
		public bool CreateDBFTable(HnTableInfo TableInfo, string sHoldingFolder, string sTableName = "")
		{
			bool tempCreateDBFTable = false;
			tempCreateDBFTable = false;
			if (m_oCBSrv != null)
			{
                tempCreateDBFTable = m_oCBSrv.CreateDBFTable(TableInfo, sHoldingFolder, sTableName);
			}
			return tempCreateDBFTable;
		}

		/// <summary>
		/// Copies both references from the registered instance so that this object shares its
		/// engine and table-info service. The registered instance must already exist.
		/// </summary>
		protected void SetDBSrv()
		{

			CHaXDBSrv temp = Instance;
			m_oCBSrv = temp.m_oCBSrv;
			m_oTableInfoSrv = temp.m_oTableInfoSrv;
		}

		/// <summary>
		/// Finds the service by the same name that SrvName returns. If something of another type is
		/// registered under that name, the cast throws.
		/// </summary>
		public static CHaXDBSrv GetDBSrv()
		{
			CHaXDBSrv nRes = null;

			CHaSrv oSrv = null;
			oSrv = CHaSrvMgr.Instance.GetSrv("DB Service");
			if (oSrv != null)
			{
				nRes = (CHaXDBSrv)oSrv;
			}

			return nRes;
		}

		/// <summary>
		/// Registers the service first and creates the engine only if AddSrv accepts it. A null
		/// manager or a refused registration returns false with no engine. The table-info service
		/// is not fetched here.
		/// </summary>
		public override bool Init(CHaSrvMgr oSrvMgr)
		{
			var nRes = false;

			try
			{
				// Clearing the shared error object first means that any error left afterwards
				// belongs to this call, and every member repeats this step.
				Lib.ClearErrorObject();
				if (oSrvMgr == null) return nRes;
				m_oSrvMgr = oSrvMgr;
				CHaSrv oSrv = this;
				bool bRes = m_oSrvMgr.AddSrv(oSrv);
				if (bRes)
				{
					m_oCBSrv = new Obvebex.DataAccess.XDBSrv();
				}
				nRes = bRes;
			}
			catch (Exception ex)
			{
				Lib.SetErrorObject(ex);
			}
			return nRes;
		}

		/// <summary>
		/// Answers only whether the ID exists. The table is reset afterwards, so the found position
		/// is not kept for the caller.
		/// </summary>
		public bool RecSeek(string sID, int  nTableInfo, DBConst.XDBRecAccept nAcceptOptions = DBConst.XDBRecAccept.XDBRecAcceptNormal)
		{
			bool temp = false;
			temp = false;
			XDBTable oTable = null;
			try
			{
				Lib.ClearErrorObject();
				oTable = OpenTableEx(nTableInfo, -999, -999);
				if (oTable != null)
				{
					temp = oTable.RecSeek(sID, Convert.ToInt32(nAcceptOptions));
				}
			}
			catch (Exception ex)
			{
				Lib.SetErrorObject(ex);
			}
			// This runs outside the try, so the table is released even after an exception.
			if (oTable != null) oTable.Reset();
			oTable = null;

			return temp;
		}

		/// <summary>
		/// Unlike the ID overload, this does not check that the file exists before opening it.
		/// </summary>
		public bool RecSeek(string sID, string sTablePath, DBConst.XDBRecAccept nAcceptOptions = DBConst.XDBRecAccept.XDBRecAcceptNormal)
		{
			bool temp = false;
			temp = false;
			XDBTable oTable = null;
			try
			{
				Lib.ClearErrorObject();
				oTable = OpenTable(sTablePath, -999, -999);
				if (oTable != null)
				{
					temp = oTable.RecSeek(sID, Convert.ToInt32(nAcceptOptions));
				}
			}
			catch (Exception ex)
			{
				Lib.SetErrorObject(ex);
			}
			if (oTable != null) oTable.Reset();
			oTable = null;

			return temp;
		}

		/// <summary>
		/// Returns 0 both for an empty table and for one that could not be opened.
		/// </summary>
		public int GetTableRecCount(int nTableInfo, int nAccessMode = -999, int nAutoOpen = -999)
		{
			int nRes = 0;
			XDBTable oTable = null;
			oTable = OpenTableEx(nTableInfo, nAccessMode, nAutoOpen);
			if (oTable != null)
			{
				nRes = oTable.RecCount(1);
			}
			if (oTable != null) oTable.Reset();
			oTable = null;

			return nRes;
		}

		/// <summary>
		/// Returns true whenever no exception occurs, because the constant name is never empty.
		/// </summary>
		public override bool IsValid()
		{
			bool nRes = false;
			try
			{
				Lib.ClearErrorObject();
				if (this != null)
				{
					nRes = ("DB Service".Length > 0);
				}
			}
			catch (Exception ex)
			{
				Lib.SetErrorObject(ex);
			}
			return nRes;
		}

		/// <summary>
		/// Each branch returns true except project creation and a failed cast, so messages this
		/// service ignores never report failure. The work runs synchronously and is wrapped in a
		/// completed task.
		/// </summary>
		public override Task<bool> OnCmdMsg(CmdMsg nCmdMsg, string sTargetService, object vaData1, int nData2, Refer<object> vaOut)
		{
			var nRes = false;
			vaOut = null;
			CHaPrjSrv oPrj = null;
			try
			{
				Lib.ClearErrorObject();
				nRes = false;
				switch (nCmdMsg)
				{
					case CmdMsg.CmdMsgOnAppInit:
						{
							nRes = true;
							break;
						}

					case CmdMsg.CmdMsgOnPrjCreate:
						{
							// If vaData1 is not a CHaPrjSrv, the cast throws, the catch records
							// the exception and the method returns false.
							oPrj = (CHaPrjSrv)vaData1;
							nRes = InitPrjDB(oPrj);
							break;
						}

					case CmdMsg.CmdMsgOnPrjSave:
						{
							oPrj = (CHaPrjSrv)vaData1;
							// Sets the path before writing the table info. The result of SavePrjDB
							// is not used, so saving always reports true.
							m_oTableInfoSrv.PrjDBPath = oPrj.DBPath;
							SavePrjDB(oPrj);
							nRes = true;
							break;
						}

					case CmdMsg.CmdMsgOnPrjInit:
						{
							oPrj = (CHaPrjSrv)vaData1;
							// Depends on m_oTableInfoSrv having been fetched by an earlier create
							// or save. Otherwise the exception is caught and the method returns
							// false.
							m_oTableInfoSrv.PrjDBPath = oPrj.DBPath;
							nRes = true;
							break;
						}

					case CmdMsg.CmdMsgOnPrjClose:
						{
							// Resets the table-info service but keeps the reference for the next
							// project.
							m_oTableInfoSrv?.Reset();
							nRes = true;
							break;
						}
					case CmdMsg.CmdMsgOnAppClose:
						{
							nRes = true;
							break;
						}
					case CmdMsg.CmdMsgOnReset:
						{
							nRes = true;
							break;
						}

					default:
						{
							nRes = true;
							break;
						}
				}
			}
			catch (Exception ex)
			{
				Lib.SetErrorObject(ex);
			}
			return Task.FromResult(nRes);
		}

		/// <summary>
		/// Unregisters the service, then releases the engine's code base and drops both references.
		/// After this, Instance no longer finds the service.
		/// </summary>
		public override void Reset()
		{
			try
			{
				Lib.ClearErrorObject();
				if (m_oSrvMgr != null)
				{
					CHaSrv oSrv = this;
					m_oSrvMgr.RemoveSrv(oSrv);
				}

				m_oCBSrv?.ResetCodeBase();
				m_oCBSrv = null;
				m_oTableInfoSrv = null;
			}
			catch (Exception ex)
			{
				Lib.SetErrorObject(ex);
			}
		}

		/// <summary>
		/// This name must stay equal to the one GetDBSrv looks up. The setter ignores the value it
		/// is given.
		/// </summary>
		public override string SrvName
		{
			get
			{
				string temp = "";
				try
				{
					Lib.ClearErrorObject();
					temp = "DB Service";
				}
				catch (Exception ex)
				{
					Lib.SetErrorObject(ex);
				}
				return temp;
			}
			set
			{
				try
				{
					Lib.ClearErrorObject();
				}
				catch (Exception ex)
				{
					Lib.SetErrorObject(ex);
				}
			}
		}

		/// <summary>
		/// Always 1, and the setter ignores the value it is given.
		/// </summary>
		public override int SrvType
		{
			get
			{
				int nRes = 0;
				try
				{
					Lib.ClearErrorObject();
					nRes = 1;
				}
				catch (Exception ex)
				{
					Lib.SetErrorObject(ex);
				}
				return nRes;
			}
			set
			{
				try
				{
					Lib.ClearErrorObject();
				}
				catch (Exception ex)
				{
					Lib.SetErrorObject(ex);
				}
			}
		}

		/// <summary>
		/// Writes the table info into the project's ini file. An ini name of one character or less
		/// skips the write and returns false. Exceptions are shown on the message bar.
		/// </summary>
		private bool SavePrjDB(CHaPrjSrv oPrj)
		{
			var nRes = false;
			try
			{
				if (oPrj == null) return false;
				if (m_oTableInfoSrv == null)
				{
					m_oTableInfoSrv = (IHnTableInfoSrv)m_oSrvMgr.GetSrv(typeof(IHnTableInfoSrv));
				}
				if (oPrj.IniFileName.Length > 1)
				{
					nRes = m_oTableInfoSrv.WriteTableInfoData(oPrj.IniFileName);
				}
				return nRes;
			}
			catch (Exception e)
			{
				CMsgSrv.SysMsg(Core.Properties.Resources.STR_Init_Project_DB + e.ToString(), CHaMsgInfo.MsgType.Error_Msg, CHaMsgInfo.MsgPlace.MsgBar);
				return false;
			}
		}

		/// <summary>
		/// The order matters: Init the table-info service, give it the project DB path, refresh its
		/// table info, then apply the values from the ini file. Each later step runs only while the
		/// earlier ones succeeded. With no ini name, the result is just that of Init.
		/// </summary>
		private bool InitPrjDB(CHaPrjSrv oPrj)
		{
			bool nRes = false;
			try
			{
				if (oPrj == null) return false;
				if (m_oTableInfoSrv == null)
				{
					m_oTableInfoSrv = (IHnTableInfoSrv)m_oSrvMgr.GetSrv(typeof(IHnTableInfoSrv));
				}
				nRes = m_oTableInfoSrv.Init();
				if (nRes)
				{
					m_oTableInfoSrv.PrjDBPath = oPrj.DBPath;
				}

                if (nRes)
				{
					m_oTableInfoSrv.UpdateTableInfo();
				}

				if (oPrj.IniFileName.Length > 1)
				{
					if (nRes)
					{
						nRes = m_oTableInfoSrv.ReadTableInfoData(oPrj.IniFileName);
					}
				}
				return nRes;
			}
			catch (Exception e)
			{
				CMsgSrv.SysMsg(Core.Properties.Resources.STR_Init_Project_DB + e.ToString(), CHaMsgInfo.MsgType.Error_Msg, CHaMsgInfo.MsgPlace.MsgBar);
			}
			return nRes;
		}


		/// <summary>
		/// Returns null when no table-info service is present.
		/// </summary>
		public HnTableInfo TableInfo(int nTableInfo)
		{
			HnTableInfo temp = null;
			if (m_oTableInfoSrv != null)
			{
				temp = m_oTableInfoSrv.TableInfo(nTableInfo);
			}

			return temp;
		}

		/// <summary>
		/// Throws if the table-info service has not been fetched.
		/// </summary>
		public CHaDataBag[] DataBags
		{
			get
			{
				return m_oTableInfoSrv.DataBags;
			}
		}

		public CHaDataBag DataBag(int nElmType)
		{
			CHaDataBag temp = null;
			if (m_oTableInfoSrv != null)
			{
				temp = m_oTableInfoSrv.DataBag(nElmType);
			}

			return temp;
		}

		/// <summary>
		/// Returns the path without an extension, because OpenTableEx appends ".DBF" itself.
		/// Returns an empty string when there is no service.
		/// </summary>
		public string GetTablePath(int nTableInfo)
		{
			string temp = "";
			if (m_oTableInfoSrv != null)
			{
				temp = m_oTableInfoSrv.GetTablePath(nTableInfo);
			}
			return temp;
		}

		/// <summary>
		/// Returns an empty string when the ID has no table info.
		/// </summary>
		public string GetTableNameByTableInfo(int nTableInfo)
		{
			var nRes = "";
			HnTableInfo tTable = null;
			tTable = TableInfo(nTableInfo);
			if (tTable != null)
			{
				nRes = tTable.m_sName;
			}
			return nRes;
		}

		/// <summary>
		/// The category follows HYDTableInfo. The callers below treat a negative result as no join
		/// table.
		/// </summary>
		public int GetJoinTableInfo(int nCatogery, int nElmType)
		{
			return m_oTableInfoSrv.GetJoinTableInfo(nCatogery, nElmType);
		}

		public string GetPrjDBPath()
		{
			string temp = "";
			if (m_oTableInfoSrv != null)
			{
				temp = m_oTableInfoSrv.PrjDBPath;
			}
			return temp;
		}

		public bool UpdateTableInfo()
		{
			bool temp = false;
			if (m_oTableInfoSrv != null)
			{
				temp = m_oTableInfoSrv.UpdateTableInfo();
			}
			return temp;
		}

		/// <summary>
		/// For a path such as "C:\prj\JUNC", the method checks that "C:\prj\JUNC.DBF" exists. If it
		/// is missing, it shows an error message and returns null instead of opening.
		/// </summary>
		public XDBTable OpenTableEx(int  nTableInfo, int nAccessMode = -999, int nAutoOpen = -999)
		{            
            string path = GetTablePath(nTableInfo);
			if (!File.Exists(path + ".DBF"))
            {               
                CMsgSrv.SysMsg("Could not find table '" + path + "'.", CHaMsgInfo.MsgType.Error_Msg);                
                return null;
            }
			return OpenTable(path, nAccessMode, nAutoOpen);
		}

		/// <summary>
		/// Builds a new table object bound to the engine and returns it only if Init succeeds. The
		/// caller owns the returned table and must call Reset on it. The -999 defaults are passed
		/// to Init unchanged as shorts.
		/// </summary>
		public XDBTable OpenTable(string sFileName, int nAccessMode = -999, int nAutoOpen = -999)
		{
			XDBTable nRes = null;

			XDBTable pXDB = new XDBTable();

			try
			{
				Lib.ClearErrorObject();
				// A null name throws here, and the catch shows the exception as an error message.
				if (sFileName.Length < 1) return null;
				pXDB.CBPointer = m_oCBSrv;
				var bra = pXDB.Init(sFileName, Convert.ToInt16(nAccessMode), Convert.ToInt16(nAutoOpen));
				if (bra)
				{
					nRes = pXDB;
				}
			}
			catch (Exception e)
			{
				CMsgSrv.SysMsg(e.ToString(), CHaMsgInfo.MsgType.Error_Msg);
			}

			return nRes;
		}

		/// <summary>
		/// Each call returns a new relate object bound to the current engine.
		/// </summary>
		public XDBRelate GetDBRelate()
		{
			XDBRelate nRes = null;

			XDBRelate pRelate = new XDBRelate();
			try
			{
				Lib.ClearErrorObject();
				pRelate.CBPointer = m_oCBSrv;
				nRes = pRelate;
			}
			catch (Exception ex)
			{
				Lib.SetErrorObject(ex);
			}

			return nRes;
		}

		/// <summary>
		/// Removes the .dbf data file and its .mdx index from the folder, skipping any file that is
		/// not present.
		/// </summary>
		public void DeleteTablefiles(string sPath, string sFileName)
		{
			CHaWinAPI oAPI = new CHaWinAPI();
			if (oAPI.FileExists(sPath + @"\" + sFileName + ".dbf"))
			{
				Microsoft.VisualBasic.FileSystem.Kill(sPath + @"\" + sFileName + ".dbf");
			}

			if (oAPI.FileExists(sPath + @"\" + sFileName + ".mdx"))
			{
				Microsoft.VisualBasic.FileSystem.Kill(sPath + @"\" + sFileName + ".mdx");
			}
		}

		/// <summary>
		/// Same as the folder overload, but takes a full path without an extension.
		/// </summary>
		public void DeleteTablefiles(string sFileName)
		{
			CHaWinAPI oAPI = new CHaWinAPI();
			if (oAPI.FileExists(sFileName + ".dbf"))
			{
				Microsoft.VisualBasic.FileSystem.Kill(sFileName + ".dbf");
			}

			if (oAPI.FileExists(sFileName + ".mdx"))
			{
				Microsoft.VisualBasic.FileSystem.Kill(sFileName + ".mdx");
			}
		}

		public void ResetTable(XDBTable oTable)
		{
			if (oTable != null)
			{
				oTable.Reset();
			}
		}

		/// <summary>
		/// Empties the table at this path and releases it, and fails silently if it cannot be
		/// opened.
		/// </summary>
		public void ZapTable(string sFile)
		{
			XDBTable oTable = null;
			oTable = OpenTable(sFile, -999, -999);
			if (oTable != null)
			{
				int nMode = 1;
				int nOpt = 0;
				oTable.Zap(nMode, nOpt);
				oTable.Reset();
			}
		}

		/// <summary>
		/// An update writes to whichever record the table is currently positioned on. An exception
		/// gives false and records the error.
		/// </summary>
		public bool UpdateRec(XDBTable oTab, HnRecord oRec, bool bAppend)
		{
			bool nRes = false;

			try
			{
				Lib.ClearErrorObject();
				if (bAppend)
				{
					nRes = oTab.AppendRecord(oRec, true, true);
				}
				else
				{
					nRes = oTab.UpdateRecord(oRec, true);
				}
			}
			catch (Exception ex)
			{
				Lib.SetErrorObject(ex);
			}
			return nRes;
		}

		/// <summary>
		/// The seek also accepts deleted records, so an ID that exists in any state is recalled if
		/// needed and overwritten in place rather than appended again. This keeps the ID unique.
		/// For example, a deleted "J1" is restored and updated, while an absent "J1" is appended.
		/// </summary>
		public bool InsertRecEx(string sID, HnRecord oRec, XDBTable oTable)
		{
			bool nRes = false;

			nRes = true;
			if (oTable.RecSeek(sID, Convert.ToInt32(DBConst.XDBRecAccept.XDBRecAcceptAll)))
			{
				nRes = false;
				if (oTable.IsRecDeleted())
				{
					oTable.RecallRec();
				}
			}

			// Field 1 is taken to be the ID field.
			oRec.Item(1).Value = sID;

			return UpdateRec(oTable, oRec, nRes);
		}

		/// <summary>
		/// Deletes the single record found by ID. A false bAutoPack still packs if the system
		/// auto-pack setting is on. Any exception is swallowed.
		/// </summary>
		public void DeleteRecord(string sID, int nTableInfo, bool bAutoPack)
		{
			XDBTable oTable = null;
			try
			{
				var pAskAboutDelSrv = (IHaSysCallSrv)m_oSrvMgr.GetSrv(typeof(IHaSysCallSrv));
				oTable = Instance.OpenTableEx(nTableInfo, -999, -999);
				if (oTable != null)
				{
					if (oTable.RecSeek(sID, 1))
					{

						if (!bAutoPack)
						{
							bAutoPack = pAskAboutDelSrv.Hx_GetSysBool(GlobalEnum.EMSystemVarType.kSVAutoPack);
						}

						oTable.DeleteRec(bAutoPack ? DBConst.XDBTablePack.XDBTablePackAlways : DBConst.XDBTablePack.XDBTablePackNo);
					}
				}
			}
			catch
			{
			}
			if (oTable != null) oTable.Reset();
			oTable = null;
		}

		/// <summary>
		/// Deletes every record matching the ID, with packing decided as in DeleteRecord.
		/// </summary>
		public void DeleteRecords(string sID, int nTableInfo, bool bAutoPack)
		{
			XDBTable oTable = null;
			try
			{

				var pAskAboutDelSrv = (IHaSysCallSrv)m_oSrvMgr.GetSrv(typeof(IHaSysCallSrv));
				oTable = Instance.OpenTableEx(nTableInfo, -999, -999);
				if (oTable != null)
				{
					if (!bAutoPack)
					{
						bAutoPack = pAskAboutDelSrv.Hx_GetSysBool(GlobalEnum.EMSystemVarType.kSVAutoPack);
					}
					oTable.DeleteAll(sID, -1, bAutoPack ? -1 : 0);
				}
			}
			catch
			{
            }
			if (oTable != null) oTable.Reset();
			oTable = null;
		}

		/// <summary>
		/// Passes a ratio of -1, so no LENGTH split ever happens through this path.
		/// </summary>
		public bool CloneRecord(string sOldID, string sNewID, int nTableInfo, string sDescript, string sFrom, string sTo)
		{
			var nRes = false;

			XDBTable oTable = null;
			HnRecord oRec = new HnRecord();

			try
			{
				nRes = false;
				oTable = Instance.OpenTableEx(nTableInfo, -999, -999);
				if (oTable == null) return nRes;
				nRes = CloneRecordEx(sOldID, sNewID, oTable, sDescript, sFrom, sTo, -1);
			}
			catch
			{
            }
			if (oTable != null) oTable.Reset();
			oTable = null;

			return nRes;
		}

		/// <summary>
		/// Copies the record with ID sOldID under sNewID, and fills in the description, from and to
		/// values only where the argument is non-empty and the field exists. Because InsertRecEx
		/// does the write, an existing sNewID record is overwritten.
		/// </summary>
		public bool CloneRecordEx(string sOldID, string sNewID, XDBTable oTable, string sDescript = "", string sFrom = "", string sTo = "", double rRatio = 0)
		{
			var nRes = false;

			HnRecord oRec = new HnRecord();
			try
			{
				nRes = false;
				if (!oTable.SeekRecord(sOldID, oRec, DBConst.XDBRecAccept.XDBRecAcceptNormal, true)) return nRes;
				int nFld;
				double rVal;
				if (rRatio > 0)
				{
					// With auto-length on, the LENGTH is split between the two records. For a
					// length of 100 and a ratio of 0.3, the original is saved as 30 and the clone
					// gets 70. SeekRecord has left the table on the original, which is why the
					// UpdateRecord writes there.
					if (CHaBase.SysCallSrv.Hx_GetSysBool(GlobalEnum.EMSystemVarType.kSVAutoLength))
					{
						nFld = oRec.FindField("LENGTH", 1);
						if (nFld > 0)
						{
							rVal = oRec.Item(nFld).ToDouble;
							oRec.Item(nFld).Value = rRatio * rVal;

							oTable.UpdateRecord(oRec, true);

							rVal = rVal - (rRatio * rVal);
							oRec.Item(nFld).Value = rVal;
						}
					}
				}

				oRec.Item(1).Value = sNewID;
				if (sDescript.Length > 0)
				{
					nFld = oRec.FindField("DESCRIPT", 1);
					if (nFld > 0)
					{
						oRec.Item(nFld).Value = sDescript;
					}
				}
				if (sFrom.Length > 0)
				{
					nFld = oRec.FindField("FROM", 1);
					if (nFld > 0)
					{
						oRec.Item(nFld).Value = sFrom;
					}
				}

				if (sTo.Length > 0)
				{
					nFld = oRec.FindField("TO", 1);
					if (nFld > 0)
					{
						oRec.Item(nFld).Value = sTo;
					}
				}
				nRes = Instance.InsertRecEx(sNewID, oRec, oTable);
			}
			catch
			{
            }

            return nRes;
		}

        /// <summary>
        /// Appends a copy of every record carrying sOldID under sNewID. When no record matches, the
        /// result is still true as long as the table opened.
        /// </summary>
        public bool CloneRecords(string sOldID, string sNewID, int nTableInfo)
		{

			var oTable = Instance.OpenTableEx(nTableInfo, -999, -999);

			var nRes = (oTable != null);
			HnRecSet oRecSet = new HnRecSet();
			if (nRes)
			{
				if (oTable.SeekRecSet(sOldID, oRecSet, 1, true) > 0)
				{
					nRes = (oTable.AppendRecSet(oRecSet, true, false, sNewID) != 0);
                }
            }
			bool nFunRet = nRes;
			if (oTable != null)
            {
                oTable.Reset();
            }
			oTable = null;
			oRecSet = null;
			return nFunRet;
		}

		/// <summary>
		/// Builds the new record from a blank record plus the table info's default values, then the
		/// optional overrides. If no table info is found, the blank record is inserted without
		/// defaults.
		/// </summary>
		public bool InsertDefault(string sID, int nTableInfo, string sDescript, string sFrom, string sTo)
		{
			var nRes = false;

			XDBTable oTable = null;
			HnRecord oRec = new HnRecord();

			try
			{
				nRes = false;
				oTable = Instance.OpenTableEx(nTableInfo, -999, -999);

				bool bRes = (oTable != null);

				if (bRes)
				{
					bRes = oTable.BlankRecord(oRec);
				}

				HnTableInfo pTableInfo;
				int nFld;
				if (bRes)
				{
					pTableInfo = Instance.TableInfo(nTableInfo);
					if (pTableInfo != null)
					{
						bRes = pTableInfo.FillDefaultValues(oRec);
					}
				}
				if (bRes && sDescript.Length > 0)
				{
					nFld = oRec.FindField("DESCRIPT", 1);
					if (nFld > 0)
					{
						oRec.Item(nFld).Value = sDescript;
					}
				}

				if (bRes && sFrom.Length > 0)
				{
					nFld = oRec.FindField("FROM", 1);
					if (nFld > 0)
					{
						oRec.Item(nFld).Value = sFrom;
					}
				}

				if (bRes && sTo.Length > 0)
				{
					nFld = oRec.FindField("TO", 1);
					if (nFld > 0)
					{
						oRec.Item(nFld).Value = sTo;
					}
				}

				if (bRes)
				{
					nRes = Instance.InsertRecEx(sID, oRec, oTable);
				}
			}
			catch
			{
            }
			if (oTable != null) oTable.Reset();
			oTable = null;
			oRec = null;

			return nRes;
		}

		/// <summary>
		/// Copies the trimmed field 1 of each source record into a new record of the target,
		/// optionally writing nType into field 2 and optionally emptying the target first. The same
		/// record object is reused for every append. A failed append does not stop the loop.
		/// </summary>
		public bool CopyTableIDs(string sFromTable, string sToTable, bool bResetFile, bool bFillType, int nType)
		{
			var nRes = false;

			XDBTable oFromTable = null;
			XDBTable oToTable = null;
			HnField oField = new HnField();
			HnRecord oRec = new HnRecord();

			try
			{
				nRes = false;

				oFromTable = Instance.OpenTable(sFromTable, -999, -999);
				bool bRes = (oFromTable != null);
				if (bRes)
				{
					oToTable = Instance.OpenTable(sToTable, -999, -999);
					bRes = (oToTable != null);
				}

				if (bRes)
				{
					if (bResetFile)
					{
						oToTable.Zap(1, 0);
					}
				}

				// An empty source counts as success with nothing copied. A failed open falls
				// through to the else branch and returns false.
				if (bRes && !oFromTable.RecTop(1))
				{
					nRes = true;
				}
				else
				{
					if (bRes)
					{
						bRes = oToTable.BlankRecord(oRec);
					}
					if (bRes)
					{
						do
						{
							if (oFromTable.FetchField(1, oField, false))
							{
								var sVal = CHaStrHandle.StrTrim(oField.Value);
								oRec.Item(1).Value = sVal;
								if (bFillType)
								{
									oRec.Item(2).Value = nType;
								}
								bRes = oToTable.AppendRecord(oRec, true, true);
							}
						}
						while (oFromTable.RecSkip(1, 1));

						nRes = true;
					}
				}
			}
			catch
			{
            }
			if (oFromTable != null) oFromTable.Reset();
			oFromTable = null;
			if (oToTable != null) oToTable.Reset();
			oToTable = null;

			return nRes;
		}

		/// <summary>
		/// Returns true whenever no exception occurs, even when the ID is not found or the update
		/// fails.
		/// </summary>
		public bool EditDescription(string sID, int nTableInfo, string sDescript)
		{
			var nRes = false;

			XDBTable oTable = null;
			HnRecord oRec = new HnRecord();

			try
			{
				nRes = false;
				oTable = OpenTableEx(nTableInfo, -999, -999);
				bool bRes = (oTable != null);

				if (bRes)
				{
					bRes = oTable.SeekRecord(sID, oRec, DBConst.XDBRecAccept.XDBRecAcceptNormal, true);
				}

				int nFld;
				if (bRes)
				{
					nFld = oRec.FindField("DESCRIPT", 1);
					if (nFld > 0)
					{
						oRec.Item(nFld).Value = sDescript;
					}
					bRes = oTable.UpdateRecord(oRec, true);
				}
				nRes = true;
			}
			catch
			{
            }
			if (oTable != null) oTable.Reset();
			oTable = null;
			oRec = null;

			return nRes;
		}

		/// <summary>
		/// For each source record, uses its field 1 as the key into the target and sets field
		/// nToFld to nValue. Only differing values are written. Nothing happens if either table is
		/// empty.
		/// </summary>
		public void CopyTableValues(XDBTable oFromTable, XDBTable oToTable, int nToFld, int nValue)
		{
			HnField oField1 = new HnField();
			HnField oField2 = new HnField();

			if (oFromTable == null || oToTable == null) return;
			if (!oFromTable.RecTop(1)) return;
			if (!oToTable.RecTop(1)) return;

			string sVal;
			do
			{
				if (oFromTable.FetchField(1, oField1, false))
				{
					sVal = Convert.ToString(oField1.Value);
					if (oToTable.RecSeek(sVal, 1))
					{
						if (oToTable.FetchField(nToFld, oField2, false))
						{
							if (Convert.ToInt32(oField2.Value) != nValue)
							{
								oField2.Value = nValue;
								oToTable.UpdateField(nToFld, oField2 );
							}
						}
					}
				}
			}
			while (oFromTable.RecSkip(1, 1));

		}

		/// <summary>
		/// Sets field nFld to nValue on every record of the table, writing only where the stored
		/// value differs.
		/// </summary>
		public void ResetTableValueEx(XDBTable oTable, int nFld, int nValue)
		{
			HnField oField = new HnField();

			if (oTable == null) return;
			if (!oTable.RecTop(1)) return;

			do
			{
				if (oTable.FetchField(nFld, oField, false))
				{
					if (Convert.ToInt32(oField.Value) != nValue)
					{
						oField.Value = nValue;
						oTable.UpdateField(nFld, oField);
					}
				}
			}
			while (oTable.RecSkip(1, 1));
		}

		/// <summary>
		/// Category 2 is the run-time results table in HYDTableInfo. Returns an empty string when
		/// there is no such table.
		/// </summary>
		public string GetOutTableName(int nElmType)
		{
			var nRes = "";

			int nTableInfo;
			HnTableInfo pTableInfo;
			nTableInfo = Instance.GetJoinTableInfo(2, nElmType);
			if (nTableInfo < 0)
			{
				return nRes;
			}
			pTableInfo = Instance.TableInfo(nTableInfo);
			if (pTableInfo != null)
			{
				nRes = pTableInfo.m_sName;
			}
			return nRes;
		}

		public string GetJoinTableName(int nCatogery, int nElmType)
		{
			var nRes = "";

			int nTableInfo;
			HnTableInfo pTableInfo;
			nTableInfo = Instance.GetJoinTableInfo(nCatogery, nElmType);
			if (nTableInfo < 0)
			{
				return nRes;
			}
			pTableInfo = Instance.TableInfo(nTableInfo);
			if (pTableInfo != null)
			{
				nRes = pTableInfo.m_sName;
			}
			return nRes;
		}
		/// <summary>
		/// Resolves the join table's name to an ArcGIS Table. Returns null when there is no join
		/// table or no name.
		/// </summary>
		public Table GetJoinTable(int nCatogery, int nElmType, bool bUseShapefileDriver)
		{
			Table nRes = null;

			int nTableInfo;
			nTableInfo = Instance.GetJoinTableInfo(nCatogery, nElmType);
			if (nTableInfo < 0)
			{
				return nRes;
			}
			nRes = GetITableByTableInfo(nTableInfo, bUseShapefileDriver);
			return nRes;
		}
		public Table GetITableByTableInfo(int  nTableInfo, bool bUseShapefileDriver)
		{
			Table nRes = null;

			if (nTableInfo < 0)
			{
				return nRes;
			}

			HnTableInfo pTableInfo;
			pTableInfo = Instance.TableInfo(nTableInfo);
			string sTableName = "";
			if (pTableInfo != null)
			{
				sTableName = pTableInfo.m_sName;
			}

			if (sTableName.Length < 1)
			{
				return nRes;
			}
			nRes = CHaCommonMapUtl.GetITableByTableName(sTableName, "", bUseShapefileDriver);
			return nRes;
		}

		/// <summary>
		/// Throws if the engine is null, which is the case before Init or after Reset.
		/// </summary>
		public void ResetCBError()
		{
			m_oCBSrv.ResetError();
		}
	}
}
