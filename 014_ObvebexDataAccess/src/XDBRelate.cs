/*
 * Builds and drives a multi-table relation over up to ten tables handled by an XDBSrv. Tables are
 * added in order into 1-based slots: the first becomes the root Relate4set, and each later one is
 * linked to a chosen master slot by a key expression and a tag. Query, sort and record movement
 * all run through the root at slot 1, and calls that change the relation then mark the root as
 * changed. Per-table reads, writes, seeks and counts go to the XDBSrv for the table in a slot, so
 * CBPointer must be set before any table is added. Reset, which the finalizer also runs, frees the
 * root and closes the tables added with auto-close.
 */
using CodeBase;
using DBConst = Obvebex.DataAccess.DBConst;

namespace Obvebex.DataAccess
{
    public class XDBRelate
    {
        /// <summary>
        /// Upper bound on m_nTables. AddDBF refuses a table once this many are held.
        /// </summary>
        private const int MAX_TABLES = 10;
        private int m_nTables;
        private XDBSrv m_DBSrv;
        /// <summary>
        /// Used by AddDBF when the caller passes the -999 sentinel for the error action or relate
        /// type.
        /// </summary>
        public int m_nDefaultErrorAction;
        public int m_nDefaultRelateType;
        /// <summary>
        /// The parallel arrays are sized MAX_TABLES + 1 so that slots 1..10 can be used directly.
        /// Slot 0 is left unused.
        /// </summary>
        private Data4[] m_DBF = new Data4[11];
        /// <summary>
        /// Marks the slots whose table Reset and CloseFile may close through the XDBSrv. AddFile
        /// sets this to true because it opened the table itself.
        /// </summary>
        private bool[] m_bClosable = new bool[11];
        private Relate4set[] m_nRelation = new Relate4set[11];

        public XDBRelate()
        {
            int i;
            m_nTables = 0;
            m_nDefaultErrorAction = 106;
            m_nDefaultRelateType = 108;
            for (i = 1; i <= MAX_TABLES; i++)
            {
                m_nRelation[i] = null;
                m_DBF[i] = null;
            }
            m_DBSrv = null;
        }

        ~XDBRelate()
        {
            Reset();
            m_DBSrv = null;
        }

        public XDBSrv CBPointer
        {
            get => m_DBSrv;
            set => m_DBSrv = value;
        }

        public bool IsValid()
        {
            // The relation is usable only when at least one table was added and the root relation
            // at slot 1 exists.
            return m_nTables > 0 && m_nRelation[1] != null;
        }

        public void TableCount()
        {
        }

        public Data4 GetDBF(int nIndex)
        {
            Data4 dbf = null;
            // Indexes outside the filled slots 1..m_nTables give null instead of throwing.
            if (nIndex < 1 || nIndex > m_nTables)
                return dbf;
            return m_DBF[nIndex];
        }

        public Relate4set GetRelation(int nIndex)
        {
            Relate4set relation = null;
            if (nIndex < 1 || nIndex > m_nTables)
                return relation;
            return m_nRelation[nIndex];
        }

        public bool Init()
        {
            if (m_nTables < 1)
                return false;
            if (m_nRelation[1] == null)
                return false;
            return true;
        }

        public void Reset()
        {
            int i;
            // With nothing added, or no root, there is nothing to free. The count is then left as
            // it is.
            if (m_nTables < 1)
                return;
            if (m_nRelation[1] == null)
                return;
            // Only the root set is freed. The later slots hold sets built from relations hanging
            // off it, so they are just dropped.
            m_nRelation[1].free(0);
            for (i = 1; i <= MAX_TABLES; i++)
            {
                if (m_DBF[i] != null && m_bClosable[i])
                {
                    // Tables added through AddDBF without auto-close stay open and remain the
                    // caller's to close.
                    m_DBSrv.CloseDBF(m_DBF[i]);
                }
                m_nRelation[i] = null;
                m_DBF[i] = null;
            }
            m_nTables = 0;
        }

        public bool CloseFile(int nTableIndex)
        {
            int i;
            if (m_nTables < 1)
                return false;
            // nTableIndex is not range-checked, so it must lie in 1..MAX_TABLES.
            if (m_nRelation[nTableIndex] == null)
                return false;
            // A slot is closed and compacted only when it is both loaded and closable. Otherwise
            // the method still returns true and the slot stays in place.
            if (m_DBF[nTableIndex] != null && m_bClosable[nTableIndex])
            {
                m_DBSrv.CloseDBF(m_DBF[nTableIndex]);
                // Later tables move down one slot, so slots 1..m_nTables stay filled and the next
                // add takes the freed last slot.
                for (i = nTableIndex; i < m_nTables; i++)
                {
                    m_nRelation[i] = m_nRelation[i + 1];
                    m_DBF[i] = m_DBF[i + 1];
                    m_bClosable[i] = m_bClosable[i + 1];
                }
                m_nRelation[m_nTables] = null;
                m_DBF[m_nTables] = null;
                m_nTables--;
            }
            return true;
        }

        public bool AddDBF(Data4 d4, int nErrorAction = -999, int nRelateType = -999,
            int nMasterIndex = -999, string MasterExpr = "", string tagName = "",
            string NewAlias = "", bool bAutoClose = false)
        {
            if (m_nTables >= MAX_TABLES) return false;
            // The -999 default links the new table to the current last table. For example, with
            // two tables held, nMasterIndex becomes 2 and the new table goes into slot 3 as a
            // child of slot 2.
            if (nMasterIndex == -999) nMasterIndex = m_nTables;
            if (nMasterIndex < 0 || nMasterIndex > m_nTables) return false;
            // Checks made before the count is raised leave the slots untouched when they fail.
            if (!m_DBSrv.IsDBFValid(d4)) return false;

            Tag4 tag;
            if (tagName.Length > 0)
                tag = new Tag4(d4, tagName);
            else
                tag = new Tag4(d4, "");

            if (tag.isValid() == 0) return false;

            // From here on m_nTables is the new table's slot.
            m_nTables++;
            m_DBF[m_nTables] = d4;
            m_bClosable[m_nTables] = bAutoClose;

            // When no master expression is given, the key expression is UPPER(ID).
            string tagExpr = MasterExpr.Length > 0 ? MasterExpr : "UPPER(ID)";

            if (m_nTables == 1)
            {
                // The first table starts a new relation set. The master index and tag expression
                // play no part in this case.
                m_nRelation[m_nTables] = new Relate4set();
                m_nRelation[m_nTables].init(d4);
            }
            else
            {
                // A later table becomes a child of the master slot's relation, matched by tagExpr
                // against the new table's tag.
                Relate4 newRelation = new Relate4(m_nRelation[nMasterIndex], m_DBF[m_nTables], tagExpr, tag);
                m_nRelation[m_nTables] = new Relate4set(newRelation);
            }

            if (m_nRelation[m_nTables] == null)
            {
                // Rolls back the slot just taken, closing the table only if this class owns it.
                if (m_bClosable[m_nTables])
                {
                    m_DBSrv.CloseDBF(m_DBF[m_nTables]);
                }
                m_DBF[m_nTables] = null;
                m_nTables--;
                return false;
            }

            if (m_nTables > 0)
            {
                // The -999 sentinels are swapped for the defaults set in the constructor.
                if (nRelateType == -999) nRelateType = m_nDefaultRelateType;
                m_nRelation[m_nTables].type(nRelateType);
                if (nErrorAction == -999) nErrorAction = m_nDefaultErrorAction;
                m_nRelation[m_nTables].errorAction(nErrorAction);
            }

            if (NewAlias.Length > 0)
            {
                m_DBF[m_nTables].alias = NewAlias;
            }

            return true;
        }

        public bool AddFile(string dbfFile, int nErrorAction = -999, int nRelateType = -999,
            int nMasterIndex = -999, string MasterExpr = "", string tagName = "", string NewAlias = "")
        {
            // The table is added as auto-close. If adding fails, it is closed here, because AddDBF
            // does not close a non-closable table on its early returns.
            Data4 d4 = m_DBSrv.OpenDBF(dbfFile, -999, -999);
            if (AddDBF(d4, nErrorAction, nRelateType, nMasterIndex,
                MasterExpr, tagName, NewAlias, true))
                return true;
            if (m_DBSrv.IsDBFValid(d4))
                m_DBSrv.CloseDBF(d4);
            return false;
        }

        public bool SetRelateType(int nIndex, int nRelateType)
        {
            if (!IsValid()) return false;
            if (nIndex < 1 || nIndex > m_nTables) return false;
            // type() reports failure as -1. Any other result counts as success, and the root is
            // marked changed.
            bool ok = m_nRelation[nIndex].type(nRelateType) != -1;
            if (ok) SetChanged();
            return ok;
        }

        public bool SetErrorAction(int nIndex, int nErrorAction)
        {
            if (nIndex < 1 || nIndex > m_nTables) return false;
            if (!IsValid()) return false;
            bool ok = m_nRelation[nIndex].errorAction(nErrorAction) != -1;
            if (ok) SetChanged();
            return ok;
        }

        public void SetChanged()
        {
            if (!IsValid()) return;
            m_nRelation[1].changed();
        }

        public bool SetQuery(string qry)
        {
            if (!IsValid()) return false;
            // querySet and sortSet signal success with 0. Both apply to the whole relation through
            // the root.
            bool ok = m_nRelation[1].querySet(qry) == 0;
            if (ok) SetChanged();
            return ok;
        }

        public bool SetSort(string sort)
        {
            if (!IsValid()) return false;
            bool ok = m_nRelation[1].sortSet(sort) == 0;
            if (ok) SetChanged();
            return ok;
        }

        public bool EOF()
        {
            if (!IsValid()) return true;
            return m_nRelation[1].eof() > 0;
        }

        public bool Top()
        {
            // Top, Bottom and Skip move the whole relation through the root. They are true only
            // when the call returns 0, and they do not check IsValid first.
            return m_nRelation[1].top() == 0;
        }

        public bool Bottom()
        {
            return m_nRelation[1].bottom() == 0;
        }

        public bool Skip(int nStep)
        {
            return m_nRelation[1].skip(nStep) == 0;
        }

        public bool RelateSeek(int nIndex, string Id, int nAcceptOptions)
        {
            if (nIndex < 1 || nIndex > m_nTables) return false;
            // The seek moves only the table in that slot. SetChanged then tells the root that the
            // table's position was changed outside the relation.
            bool ok = m_DBSrv.RecSeek(m_DBF[nIndex], Id, nAcceptOptions);
            if (ok) SetChanged();
            return ok;
        }

        public bool RelateSeekNext(int nIndex, string Id, int nAcceptOptions)
        {
            if (nIndex < 1 || nIndex > m_nTables) return false;
            bool ok = m_DBSrv.RecSeekNext(m_DBF[nIndex], Id, nAcceptOptions);
            if (ok) SetChanged();
            return ok;
        }

        public bool DoAll(int nIndex)
        {
            if (!IsValid()) return false;
            if (nIndex < 1 || nIndex > m_nTables) return false;
            bool ok = m_nRelation[nIndex].doAll() == 0;
            if (ok) SetChanged();
            return ok;
        }

        public bool DoOne(int nIndex)
        {
            if (!IsValid()) return false;
            if (nIndex < 1 || nIndex > m_nTables) return false;
            bool ok = m_nRelation[nIndex].doOne() == 0;
            if (ok) SetChanged();
            return ok;
        }

        public bool RecValid(int nAcceptOptions, int nIndex, int bStartIndex)
        {
            bool ret = false;
            int i;
            // An accept option of 0 skips checking entirely. An nIndex of -1 checks every table
            // and stops at the first rejected record. Any other index outside 1..m_nTables gives
            // false.
            if (nAcceptOptions == 0)
            {
                ret = true;
            }
            else if (nIndex == -1 && m_nTables > 0)
            {
                for (i = 1; i <= m_nTables; i++)
                {
                    ret = m_DBSrv.RecValid(m_DBF[i], nAcceptOptions);
                    if (!ret)
                        break;
                }
            }
            else if (nIndex > 0 && nIndex <= m_nTables)
            {
                ret = m_DBSrv.RecValid(m_DBF[nIndex], nAcceptOptions);
            }
            return ret;
        }

        public int FindField(int nIndex, string FieldName)
        {
            if (nIndex < 1 || nIndex > m_nTables) return -1;
            return m_DBSrv.FindField(m_DBF[nIndex], FieldName);
        }

        public bool FetchRecord(int nIndex, HnRecord Rec, bool bAutoRefresh = true)
        {
            if (nIndex < 1 || nIndex > m_nTables) return false;
            bool bAutobuild = false, bDisableRefresh = false;
            bAutobuild = false;
            bDisableRefresh = true;
            // The record is auto-built, with refresh left on, only when the caller wants refresh
            // and Rec already has fields. For an empty Rec the call becomes autobuild false and
            // refresh disabled.
            if (bAutoRefresh && Rec.Count > 0)
            {
                bAutobuild = true;
                bDisableRefresh = false;
            }
            return m_DBSrv.FetchRecord(m_DBF[nIndex], Rec, bAutobuild, bDisableRefresh);
        }

        public bool UpdateRecord(int nIndex, HnRecord Rec, bool bNameSearch, bool bAutoReset)
        {
            if (nIndex < 1 || nIndex > m_nTables) return false;
            return m_DBSrv.UpdateRecord(m_DBF[nIndex], Rec, bNameSearch, bAutoReset, false);
        }

        public bool FetchField(int nIndex, int nField, HnField field, bool bRefresh = false)
        {
            if (nIndex < 1 || nIndex > m_nTables) return false;
            return m_DBSrv.FetchField(m_DBF[nIndex], nField, field, bRefresh);
        }

        public bool UpdateField(int nIndex, int nField, HnField field)
        {
            if (nIndex < 1 || nIndex > m_nTables) return false;
            return m_DBSrv.UpdateField(m_DBF[nIndex], nField, field);
        }

        public int FetchRecSetH(HnRecSet recSet, int nAcceptOptions, bool bAutoReset)
        {
            int n, k;
            HnRecord rec;
            if (!IsValid()) return -1;
            // Takes one record from every table at the current joined position. It gives -1 if any
            // table's record fails the accept check, and otherwise counts the fetches that
            // succeeded. For example, with 3 tables and one failed fetch, it returns 2.
            if (!RecValid(nAcceptOptions, -1, 1)) return -1;
            n = 0;
            if (bAutoReset)
                recSet.Reset();
            for (k = 1; k <= m_nTables; k++)
            {
                rec = new HnRecord();
                if (!FetchRecord(k, rec))
                {
                    rec = null;
                }
                else
                {
                    recSet.Add(rec, false, string.Empty);
                    n++;
                }
            }
            return n;
        }

        public int FetchRecSetV(int nIndex, HnRecSet recSet, int nAcceptOptions, bool bAutoReset)
        {
            HnRecord rec;
            bool cont;
            if (nIndex < 1 || nIndex > m_nTables) return -1;
            int n = 0;
            // Walks the whole relation from the top, one step at a time, until Skip stops
            // returning 0. At each step it adds the record of slot nIndex that passes the accept
            // check.
            cont = Top();
            if (bAutoReset) recSet.Reset();
            while (cont)
            {
                if (RecValid(nAcceptOptions, nIndex, 1))
                {
                    rec = new HnRecord();
                    if (!FetchRecord(nIndex, rec))
                    {
                        rec = null;
                    }
                    else
                    {
                        recSet.Add(rec, false, string.Empty);
                        n++;
                    }
                }
                cont = Skip(1);
            }
            return n;
        }

        public void DeleteRec(int nIndex, DBConst.XDBTablePack nAutoPackOption = DBConst.XDBTablePack.XDBTablePackAuto)
        {
            // The enum overloads only cast to int. The int overloads index m_DBF without a range
            // check.
            DeleteRec(nIndex, (int)nAutoPackOption);
        }

        public void DeleteRec(int nIndex, int nAutoPackOption)
        {
            m_DBSrv.DeleteRec(m_DBF[nIndex], nAutoPackOption);
        }

        public int RecCount(int nIndex, DBConst.XDBRecAccept nAcceptOptions = DBConst.XDBRecAccept.XDBRecAcceptNormal)
        {
            return RecCount(nIndex, (int)nAcceptOptions);
        }

        public int RecCount(int nIndex, int nAcceptOptions)
        {
            return m_DBSrv.RecCount(m_DBF[nIndex], nAcceptOptions);
        }
    }
}
