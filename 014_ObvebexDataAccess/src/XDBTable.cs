/*
 * Wraps one open DBF as a cursor-style table, with nearly every operation passed to the XDBSrv
 * held in m_DBSrv together with the Data4 handle in m_DBF. A caller assigns the server through
 * CBPointer, then calls Init to open a file; Init closes any file already open, so one instance
 * holds one DBF at a time. Positioning calls (RecTop, RecSkip, RecSeek) move the cursor, and
 * Fetch/Update calls read or write the current record through HnRecord or HnField objects.
 * GetNextRecord and the string indexer add a simple sequential reader on top, sharing m_oReadRec,
 * and Reset or the finalizer closes the file through the server.
 */
using System;
using System.Diagnostics;
using CodeBase;
using Obvebex.HaTools;

namespace Obvebex.DataAccess
{
	/// <summary>
	/// XDBTable 代表一個 HnDBServ 對象中一個正在使用中的 dbf file
	/// 使用步驟：
	///  1.首先宣告一個 HnDBServ 的對象並產生一個實體，供本對象使用
	///  2.在宣告一個 XDBFTable 對象
	///  3.使用 XDBFTable.Init() 初始化，以便於開啟及啟動該 DBF檔
	///  4.正常使用中，要使用『遊標存取型式』對該 DBF 檔案進行操作
	/// 		a.在 XDBFTable 層次的動作，都是以該 DBF 進行
	/// 		b.一個 XDBTable沒有清空之前，只能開啟一個 DBF ,不能連續開啟多個 DBF
	///  5.一般在不是非常大量的資料存取，建議『緩衝區存取型式』對大量的資料進行操作
	/// 		以減少不斷的 new 及 delete 配置
	/// </summary>
	public class XDBTable : IHaTable
	{
		/// <summary>
		/// Set only when Init opens a valid table and cleared by Reset; Name and GetFileName read
		/// it, so both give "" while nothing is open.
		/// </summary>
		private string m_sFileName = "";
		/// <summary>
		/// Null before Init and after Reset; every delegating method passes it to m_DBSrv as the
		/// table to act on.
		/// </summary>
		private Data4  m_DBF;
		/// <summary>
		/// Must be assigned through CBPointer before Init, because Init, Reset and every record
		/// operation call into it.
		/// </summary>
		private XDBSrv m_DBSrv;

		/// <summary>
		/// 建構子
		/// </summary>
		public XDBTable()
		{
			m_sFileName 	=	"";
			m_DBF 			=	null;
			m_DBSrv 		=	null;
		}

		/// <summary>
		/// 解構子
		/// </summary>
		~XDBTable()
		{
			// Exceptions from Reset are only traced so that none leaves the finalizer.
			try
			{
				this.Reset();
				m_DBSrv = null ;
			}
			catch	(Exception e)
			{
				Trace.WriteLine((e.ToString ()));
			}
		}

		/// <summary>
		/// 取得或設定資料庫伺服器的位址。
		/// </summary>
		private HnRecord m_oReadRec;

		/// <summary>
		/// Strips the directory and extension, so "C:\data\cust.dbf" gives "cust".
		/// </summary>
		public string Name => System.IO.Path.GetFileNameWithoutExtension(m_sFileName);

		/// <summary>
		/// Reads the next record into m_oReadRec, starting with RecTop on the first call and using
		/// RecSkip after that; the result is false when a record was read and true when positioning
		/// or fetching did not succeed.
		/// </summary>
		public bool GetNextRecord()
		{
			bool bOk = m_oReadRec == null ? RecTop(1) : RecSkip(1);
			// Created only after the first positioning call, so its being null is what selects
			// RecTop; Reset sets it back to null, which restarts the scan at the top.
			m_oReadRec ??= new HnRecord();
			return !(bOk && FetchRecord(m_oReadRec));
		}

		public HnField this[string sField]
		{
			get
			{
				// Gives null before GetNextRecord has created m_oReadRec, or when FindField does
				// not return a positive index.
				int nIndex = m_oReadRec == null ? -1 : m_oReadRec.FindField(sField, true);
				return nIndex > 0 ? m_oReadRec.Item(nIndex) : null;
			}
		}

		public XDBSrv CBPointer
		{
			get {return  m_DBSrv ;}
			set {m_DBSrv = value ;}
		}

		/// <summary>
		/// 檢查該資料表是否合法。
		/// </summary>
		/// <returns></returns>
		public bool IsValid()
		{
			return (this.m_DBF != null && this.m_DBF.isValid() != 0);	
		}


		/// <summary>
		/// 起始化準備要處理的dbf並開啟之。
		/// </summary>
		/// <param name="fileName">檔案名稱</param>
		/// <param name="nAccessMode">共用或獨占模式，－999：依小無限程式參數，其它：依該參數</param>
		/// <param name="nAutoOpen">自動開啟index檔，－999：依小無限程式參數，其它：依該參數</param>
		/// <returns></returns>
		public bool Init(string fileName, int nAccessMode = -999, int nAutoOpen = -999) 
		{
			// Closes the file already open first, keeping the rule of one DBF per instance.
			if (this.m_DBF != null) 
			{
				this.Reset();
			}

			// OpenDBF takes the auto-open option before the access mode, the reverse of this
			// method's parameter order; -999 values are passed through unchanged.
			this.m_DBF = m_DBSrv.OpenDBF(fileName, nAutoOpen, nAccessMode);

			bool isInitSuccess = IsValid();
			// On failure m_sFileName stays "" while m_DBF keeps whatever OpenDBF returned, so
			// IsValid is what tells the caller the open failed.
			if (isInitSuccess) this.m_sFileName = fileName;

			return isInitSuccess;
		}

		/// <summary>
		/// 取得Table的檔案名稱。
		/// </summary>
		/// <returns></returns>
		public string GetFileName()
		{
			return this.m_sFileName;
		}

		/// <summary>
		/// 取得Codebase的DATA4 (即cbDBF)。
		/// </summary>
		/// <returns></returns>
		public Data4 GetDBF() 
		{
			return this.m_DBF;	
		}

		/// <summary>
		/// 重設Table。
		/// </summary>
		public void Reset() 
		{
			if(this.m_DBF != null)
			{
				// The server closes the file before the handle is dropped, so the Data4 is not
				// left open.
				this.m_DBSrv.CloseDBF(this.m_DBF);
			}

			this.m_sFileName = "";
			this.m_DBF = null;
			this.m_oReadRec = null;
		}


		/// <summary>
		/// 檢查Table的 Primary Key是否具有唯一性。
		/// </summary>
		/// <returns></returns>
		public bool IsIDUnique()
		{
			return this.m_DBSrv.IsIDUnique(m_DBF);
		}

		/// <summary>
		/// 選擇要作用的Index Tag。
		/// </summary>
		/// <param name="tagName"></param>
		/// <returns></returns>
		public bool SelectTag(string tagName)
		{
			return this.m_DBSrv.SelectTag(m_DBF, tagName);
		}


		/// <summary>
		/// 清空DB檔。
		/// </summary>
		/// <param name="nStartRec"></param>
		/// <param name="nEndRec"></param>
		public void Zap(int nStartRec = 1, int nEndRec = 0)
		{
			this.m_DBSrv.Zap(this.m_DBF, nStartRec, nEndRec);
		}


		/// <summary>
		/// 壓縮DB檔，使被刪掉的資料清除掉。
		/// </summary>
		public void Pack() 
		{
			this.m_DBSrv.Pack(m_DBF);
		}


		public int RecCount(int nAcceptOptions = 1) 
		{
			return this.m_DBSrv.RecCount(m_DBF, nAcceptOptions);
		}

		/// <summary>
		/// Each enum overload casts to int and calls the same server method as its int overload.
		/// </summary>
		public int RecCount(DBConst.XDBRecAccept nAcceptOptions)
		{
			return this.m_DBSrv.RecCount(m_DBF, (int)nAcceptOptions);
		}

		public int FindField(string FieldName)
		{
			return m_DBSrv.FindField(m_DBF, FieldName);
		}

		public bool RecSeek(string Id, int nAcceptOptions = 1) 
		{
			return this.m_DBSrv.RecSeek(m_DBF, Id, nAcceptOptions);
		}

		public bool RecSeek(string Id, DBConst.XDBRecAccept nAcceptOptions)
		{
			return this.m_DBSrv.RecSeek(m_DBF, Id, (int)nAcceptOptions);
		}

		public bool RecSeekNext(string Id, int nAcceptOptions = 1) 
		{
			return this.m_DBSrv.RecSeekNext(m_DBF, Id, nAcceptOptions);
		}

		public bool RecSeekNext(string Id, DBConst.XDBRecAccept nAcceptOptions)
		{
			return this.m_DBSrv.RecSeekNext(m_DBF, Id, (int)nAcceptOptions);
		}

		public bool RecSkip(int nStep = 1, int nAcceptOptions = 1) 
		{
			return this.m_DBSrv.RecSkip(m_DBF, nStep, nAcceptOptions);
		}

		public bool RecSkip(int nStep, DBConst.XDBRecAccept nAcceptOptions)
		{
			return this.m_DBSrv.RecSkip(m_DBF, nStep, (int)nAcceptOptions);
		}

		public bool RecTop(int nAcceptOptions = 1) 
		{ 
			return this.m_DBSrv.RecTop(m_DBF, nAcceptOptions);
		}

		public bool RecTop(DBConst.XDBRecAccept nAcceptOptions)
		{
			return this.m_DBSrv.RecTop(m_DBF, (int)nAcceptOptions);
		}

		public bool RecBottom(int nAcceptOptions = 1) 
		{ 
			return this.m_DBSrv.RecBottom(m_DBF, nAcceptOptions);
		}

		public bool RecBottom(DBConst.XDBRecAccept nAcceptOptions)
		{
			return this.m_DBSrv.RecBottom(m_DBF, (int)nAcceptOptions);
		}

		public void DeleteRec(int nAutoPackOption = 1) 
		{
			this.m_DBSrv.DeleteRec(m_DBF, nAutoPackOption);
		}

		public void DeleteRec(DBConst.XDBTablePack nAutoPackOption)
		{
			this.m_DBSrv.DeleteRec(m_DBF, (int)nAutoPackOption);
		}

		public void RecallRec() 
		{ 
			this.m_DBSrv.RecallRec(m_DBF);
		}

		public bool IsRecDeleted() 
		{
			return this.m_DBSrv.IsRecDeleted(m_DBF);
		}


		public bool FetchRecord(HnRecord HnRec, bool bAutoRefresh = true)
		{
			bool bFirst = false;
			bool FC;

			FC = false;

			bFirst = true;
			// With bAutoRefresh set and a record that already has fields, the fetch asks for a
			// refresh (FC true, bFirst false); an empty record, e.g. Count 0, is fetched as a
			// first fill (FC false, bFirst true).
			if(bAutoRefresh && HnRec.Count>0)
			{
				bFirst = false;
				FC = true;
			}

			return	this.m_DBSrv.FetchRecord(m_DBF, HnRec, FC, bFirst);
		}

		public bool UpdateRecord(HnRecord HnRec, bool bNameSearch = true, bool bResetAllFields = false, bool bForceUndelete = false)
		{
			return this.m_DBSrv.UpdateRecord(m_DBF, HnRec, bNameSearch, bResetAllFields, bForceUndelete);
		}


		public bool FetchField(int nField, HnField HnFd, bool bRefresh = false) 
		{ 
			return this.m_DBSrv.FetchField(m_DBF, nField, HnFd, bRefresh);
		}

			
		public bool UpdateField(int nField, HnField HnFd) 
		{ 
			return this.m_DBSrv.UpdateField(m_DBF, nField, HnFd);
		}


		public bool BlankRecord(HnRecord Rec)
		{
			return this.m_DBSrv.BlankRecord(m_DBF, Rec);
		}

		public bool AppendRecord(HnRecord Rec, bool bNameSearch = true, bool bResetRec = true)
		{
			return this.m_DBSrv.AppendRecord(m_DBF, Rec, bNameSearch, bResetRec);
		}

		public bool SeekRecord(string Id, HnRecord HnRec, DBConst.XDBRecAccept nAcceptOptions = DBConst.XDBRecAccept.XDBRecAcceptNormal, bool bAutoRefresh = true)
		{
			return SeekRecord(Id, HnRec, (int)nAcceptOptions, bAutoRefresh);
		}
		public bool SeekRecord(string Id, HnRecord HnRec, int nAcceptOptions, bool bAutoRefresh)
		{
			bool bret = false;

			bret = false;

			// When RecSeek fails, false is returned and HnRec is left untouched; otherwise the
			// found record is fetched with the same refresh rule as FetchRecord.
			if (!this.RecSeek(Id, nAcceptOptions) )
			{
				return bret;
			}

			return this.FetchRecord(HnRec, bAutoRefresh);
		}



		public int SeekRecSet(string Id, HnRecSet recSet, int nAcceptOptions = 1, bool bAutoReset = true)
		{
			return this.m_DBSrv.SeekRecSet(m_DBF, Id, recSet, nAcceptOptions, bAutoReset);
		}

		public int AppendRecSet(HnRecSet recSet, bool bNameSearch = true, bool bResetRec = false, string uniqueID = "")
		{
			return this.m_DBSrv.AppendRecSet(m_DBF, recSet, bNameSearch, bResetRec, uniqueID);
		}


		public int Query(string qry, string sort, HnRecSet recSet, int nAcceptOptions = 1, bool bAutoReset = true)
		{
			return this.m_DBSrv.Query(m_DBF, qry, sort, recSet, nAcceptOptions, bAutoReset);
		}


		public int UpdateRecSet(HnRecSet recSet, bool bAutoAppend = true, bool bNameSearch = true, bool bResetAllFields = false)
		{
			return this.m_DBSrv.UpdateRecSet(m_DBF, recSet, bAutoAppend, bNameSearch, bResetAllFields);
		}

		public bool UpdateRecSetEx(string Id, HnRecSet recSet, bool bNameSearch = true, bool bResetAllFields = false, bool bOptimizeSize = true)
		{
			return this.m_DBSrv.UpdateRecSetEx(m_DBF, Id, recSet, bNameSearch, bResetAllFields, bOptimizeSize);
		}




		public void DeleteAll(string Id, int nMaxCount = (-1), int nAutoPackOption = 1)
		{
			this.m_DBSrv.DeleteAll( m_DBF, Id, nMaxCount, nAutoPackOption);
		}

		public void RecallAll(string Id)
		{ 
			this.m_DBSrv.RecallAll(m_DBF, Id);
		}
	}
}
