/*
 * Serves a fixed service name and type, per-index table info entries and per-element-type data
 * bags, and joins a project database path with a table's name to form that table's file path.
 * Reset resets and nulls every filled table-info slot from InfoDisplayItemProps through
 * RaScreening and every filled bag slot from 0 through eLDTPoint, and the finalizer calls it.
 */
using Obvebex.Common;
using Obvebex.Common.Interfaces;
using Obvebex.DataAccess;
using Obvebex.HaSrvReg;
using ZentaRio.Common;
using System;

namespace ZentaRio.HaServices
{
    public partial class CHnTableInfoSrv : CHaSrv, IHnTableInfoSrv
	{
		public override string SrvName
		{
			get
			{
				return "TableInfo Service";
			}
			// The assigned value is discarded, so the name cannot be changed.
			set
			{
				try
				{
					ErrSupport.Lib.ClearErrorObject();
				}
				catch (Exception ex)
				{
					ErrSupport.Lib.SetErrorObject(ex);
				}
			}
		}
		public override int SrvType
		{
			get
			{
				int result = 0;
				try
				{
					ErrSupport.Lib.ClearErrorObject();
					// If clearing the error object throws, the catch records the exception and 0
					// is returned instead.
					result = 1;
				}
				catch (Exception ex)
				{
					ErrSupport.Lib.SetErrorObject(ex);
				}
				return result;
			}
			set
			{
				try
				{
					ErrSupport.Lib.ClearErrorObject();
				}
				catch (Exception ex)
				{
					ErrSupport.Lib.SetErrorObject(ex);
				}
			}
		}
		~CHnTableInfoSrv()
		{
			Reset();
		}
		public HnTableInfo TableInfo(int nTableInfo)
		{
			return m_oTableInfo[nTableInfo];
		}
		public CHaDataBag[] DataBags
		{
			get
			{
				return m_oDataBag;
			}
		}
		public CHaDataBag DataBag(int nElmType)
		{
			return m_oDataBag[nElmType];
		}
		public string PrjDBPath
		{
			get
			{
				return m_sDBPath;
			}
			set
			{
				m_sDBPath = value;
			}
		}

        public string GetTablePath(int nTableInfo)
		{
			// For example, a path "D:\Db" and a table name "Items" give "D:\Db\Items".
			return m_sDBPath + @"\" + m_oTableInfo[nTableInfo].m_sName;
		}

        public void Reset()
		{
			int ni;
			ni = (int)TableType.InfoDisplayItemProps;
			// Both bounds are inclusive, so every enum value between the two ends is visited.
			for (; ni <= (int)TableType.RaScreening; ni++)
			{
				if (m_oTableInfo[ni] != null)
				{
					if (m_oTableInfo[ni] != null)
					{
						m_oTableInfo[ni].Reset();
						// Nulling the slot after Reset means a second Reset call skips it.
						m_oTableInfo[ni] = null;
					}
				}
			}
			//' clear bags ...
			ni = 0;
			for (; ni <= (int)CZentaRioLib.ElmTypes.eLDTPoint; ni++)
			{
				if (m_oDataBag[ni] != null)
				{
					m_oDataBag[ni].Reset();
					m_oDataBag[ni] = null;
				}
			}
		}
	}
}
