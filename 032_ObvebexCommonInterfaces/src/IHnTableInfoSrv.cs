/*
 * Manages per-project table information. It tracks the database path, holds one CHaDataBag per
 * element type, gives table paths and HnTableInfo by index, and reads or writes that data to named
 * files.
 */
using Obvebex.DataAccess;

namespace Obvebex.Common.Interfaces {

    public interface IHnTableInfoSrv {

        CHaDataBag DataBag(int nElmType);
        string GetTablePath(int nTableInfo);
        bool Init();
        string PrjDBPath { get; set; }
        bool ReadTableInfoData(string sFileName);
        void Reset();
        HnTableInfo TableInfo(int nTableInfo);
        bool UpdateTableInfo();
        bool WriteTableInfoData(string sFileName);
        int GetJoinTableInfo(int nCatogery, int nElmType);
        CHaDataBag[] DataBags { get; }
    }

}
