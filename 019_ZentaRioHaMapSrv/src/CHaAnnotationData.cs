/*
 * Looks up a record by ID in the annotation table through the inherited table access. ReadData
 * returns null when that table cannot be opened or no record matches sID, and otherwise returns a
 * new CHaAnnotationInfo. SaveData returns true for any input.
 */
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.HaTools;
using Obvebex.DataAccess;

namespace ZentaRio.HaMapSrv
{
    /// <summary>
    /// object : map+annotation infomation dBase III
    /// <para>
    /// class defintion is XDBMapInfo.cs
    /// </para>
    /// </summary>
    public class CHaAnnotationData : CHaBaseInfoDBSrv
    {
        /// <summary>
        /// Both early exits return null, so callers must treat null as either a table that would
        /// not open or an ID that was not found.
        /// </summary>
        public override CHaBaseInfo ReadData(string sID)
        {
            CHaAnnotationInfo pData = new CHaAnnotationInfo();
            XDBTable pTable = OpenTableEx((int)DBConst.XDBTableType.Annotation);
            if (pTable == null)
                return null;

            HnRecord winRecord = new HnRecord();
            // SeekRecord positions on sID and fills winRecord; a false result ends the lookup with
            // null.
            if (!pTable.SeekRecord(sID, winRecord, DBConst.XDBRecAccept.ACCEPT_XDBTable))
                return null;

            return pData;
        }

        public override bool SaveData(CHaBaseInfo pDataInfo)
        {
            return true;
        }
    }
}
