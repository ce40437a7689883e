/*
 * Wraps one CodeBase engine (Code4) that all instances share, and offers .dbf table operations on
 * Data4 handles: opening, closing, creating, copying and deleting tables, moving the record
 * pointer, and moving values between engine fields and HnField, HnRecord and HnRecSet objects.
 * Navigation goes through RecValid, which filters records by their deleted mark according to an
 * accept option. As a result, RecTop, RecSkip, RecSeek and everything built on them stop only on
 * records that pass that filter. ID lookups normalise the key with FixIDToken before seeking. The
 * set-level methods (SeekRecSet, AppendRecSet, UpdateRecSet, UpdateRecSetEx, Query, DeleteAll) are
 * built from the single-record seek, fetch, update and append helpers. An instance must exist
 * before any table call, because the constructor creates and configures the static engine that
 * every method reads.
 */
using System;
using System.Runtime.InteropServices;
using CodeBase;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Obvebex.HaTools;
using static Obvebex.DataAccess.DBConst;
using System.Windows.Forms;

namespace Obvebex.DataAccess
{
    public class XDBSrv
    {
        /// <summary>
        /// InitCodeBase sets this to true and copies it into the engine's autoOpen; per-call
        /// overrides in OpenDBF change the engine setting, not this field.
        /// </summary>
        public bool m_bAutoOpen;
        /// <summary>
        /// InitCodeBase sets this to 2 and copies it into the engine's accessMode; OpenDBF
        /// overrides change only the engine, never this field.
        /// </summary>
        public short m_nAccessMode;
        /// <summary>
        /// Read by DeleteRec and DeleteAll: with the Auto pack option, a pack runs only while this
        /// is true. InitCodeBase sets it to false.
        /// </summary>
        public bool m_bAutoPack;
        /// <summary>
        /// When true, OpenDBF shows a message box whenever open returns a nonzero code.
        /// </summary>
        public bool m_bErrorMsgOpenFile;
        /// <summary>
        /// The Code4 is static, so every XDBSrv shares one engine instance. Because of this,
        /// ResetCodeBase of any one instance releases it for all the others. The finalizer
        /// releases it only when the last instance is collected.
        /// </summary>
        private static Code4 m_Code4;
        /// <summary>
        /// Counts live instances. The constructor increments it, the finalizer decrements it, and
        /// only the decrement that reaches 0 resets the engine.
        /// </summary>
        private static int m_nInstances;
        /// <summary>
        /// Guards m_nInstances and the creation or reset of m_Code4 in the constructor and
        /// finalizer, so two threads constructing at once cannot both create an engine.
        /// </summary>
        private static readonly object m_InstanceLock = new object();

        /// <summary>
        /// Both constants are used only in Query, where they are passed to Relate4set.type and
        /// errorAction before the query expression is set.
        /// </summary>
        private const int Relate4QuerySet = 108;
        private const int E4QueryOff = 105;

        public XDBSrv()
        {
            // The count and InitCodeBase run under the same lock, so the first instance creates
            // the engine and later ones find it already set.
            lock (m_InstanceLock)
            {
                m_nInstances++;
                this.InitCodeBase();
            }
        }

        ~XDBSrv()
        {
            lock (m_InstanceLock)
            {
                // The pre-decrement means only the instance that brings the count to 0 releases
                // the engine.
                if (--m_nInstances == 0)
                {
                    this.ResetCodeBase();
                }
            }
        }

        /// <summary>
        /// Reports only whether the shared engine object exists, not whether its init call
        /// succeeded.
        /// </summary>
        public bool IsValid()
        {
            bool result;
            if (m_Code4 == null)
            {
                result = false;
            }
            else
            {
                result = true;
            }
            return result;
        }

        public bool InitCodeBase()
        {
            bool InitCodeBase = default;
            // A later instance returns here before the field assignments below. Its m_bAutoOpen,
            // m_bAutoPack and m_bErrorMsgOpenFile therefore stay false, and m_nAccessMode stays 0.
            if (m_Code4 != null)
            {
                return true;
            }
            m_Code4 = new Code4();
            InitCodeBase = false;
            this.m_bAutoOpen = true;
            this.m_nAccessMode = 2;
            this.m_bAutoPack = false;
            this.m_bErrorMsgOpenFile = true;
            // A nonzero result from init is taken as success. When init gives 0, the engine object
            // stays assigned, none of the settings below are applied, and false is returned.
            if (m_Code4.init() != 0)
            {
                InitCodeBase = true;
                m_Code4.accessMode = this.m_nAccessMode;
                m_Code4.autoOpen = ((this.m_bAutoOpen) ? ((short)1) : ((short)0));
                m_Code4.errOff = 1;
                // 20 is also the value CreateDBFTable passes when it builds a unique ID tag.
                m_Code4.errDefaultUnique = 20;
                m_Code4.errCreate = 0;
                m_Code4.errExpr = 0;
                m_Code4.errExpr = 0;
                m_Code4.errFieldName = 0;
                m_Code4.errGo = 0;
                m_Code4.errSkip = 0;
                m_Code4.errTagName = 0;
                m_Code4.errOpen = 0;
                m_Code4.errRelate = 0;
                m_Code4.lockAttempts = 5;
                m_Code4.optimize = -1;
                m_Code4.optimizeWrite = -1;
                m_Code4.singleOpen = 0;
                m_Code4.safety = 0;
                m_Code4.dateFormat = "MM/DD/CCYY";
                // errorCode is cleared last, so the configuration steps leave nothing for CBError
                // to see.
                m_Code4.errorCode = 0;
            }
            return InitCodeBase;
        }

        public bool ResetCodeBase()
        {
            bool ResetCodeBase = default;
            if (m_Code4 != null)
            {
                // Returns true only when initUndo gives 0, and false when there is no engine. The
                // static reference is cleared in both cases, so a later InitCodeBase creates a
                // fresh engine.
                ResetCodeBase = (m_Code4.initUndo() == 0);
            }
            m_Code4 = null;
            return ResetCodeBase;
        }

        /// <summary>
        /// Raw memory copy from the native library. CopyTable uses it to copy one record buffer
        /// into another byte for byte.
        /// </summary>
        [DllImport("HnXdb64.dll", EntryPoint = "u4memCpy")]
        private static extern void u4memCpy(IntPtr dest, IntPtr source, [MarshalAs(UnmanagedType.I4)] int numCopy);

        /// <summary>
        /// ErrorCode, ResetError and CBError all read or write the static engine's errorCode, so
        /// they see errors raised through any instance.
        /// </summary>
        public int ErrorCode()
        {
            return m_Code4.errorCode;
        }

        public void ResetError()
        {
            m_Code4.errorCode = 0;
        }

        public bool CBError()
        {
            // Only negative codes count as errors; positive codes give false.
            return m_Code4.errorCode < 0;
        }

        /// <summary>
        /// With nAcceptOptions 0, the table's own count is returned without RecValid filtering. Any
        /// other value walks from the top and counts the records RecValid accepts. That walk leaves
        /// the record pointer wherever the last skip stopped.
        /// </summary>
        public int RecCount(Data4 d4, int nAcceptOptions)
        {
            int RecCount;
            RecCount = 0;
            if (nAcceptOptions == 0)
            {
                RecCount = d4.recCount();
                return RecCount;
            }
            bool Result = default;
            RecCount = 0;
            Result = this.RecTop(d4, nAcceptOptions);
            while (Result)
            {
                RecCount++;
                Result = this.RecSkip(d4, 1, nAcceptOptions);
            }
            return RecCount;
        }

        public void Zap(Data4 d4, int nStartRec, int nEndRec)
        {
            // An nEndRec of 0 or less means "through the last record": Zap(d4, 5, 0) calls zap(5,
            // recCount).
            d4.zap(nStartRec, nEndRec > 0 ? nEndRec : d4.recCount());
        }

        public void Pack(Data4 d4)
        {
            d4.pack();
        }

        /// <summary>
        /// With bRefresh true, the name, length and decimals from an earlier fetch are kept, and
        /// only type, value and the blank flag are set. The numeric branch then depends on that
        /// kept decimal count.
        /// </summary>
        public void CB2HnField(Field4 cbField, HnField field, bool bRefresh)
        {
            int nCBType = default;
            if (!bRefresh)
            {
                field.m_strName = cbField.name();
                field.m_nLength = cbField.len();
                field.m_nDecimal = cbField.decimals();
            }
            nCBType = cbField.type();
            switch (nCBType)
            {
                case 'D':
                    {
                        field.m_nType = XDBFieldType.XDBFieldTypeDate;
                        field.m_nDecimal = 0;
                        field.Value = cbField.str();
                        break;
                    }

                case 'L':
                    {
                        field.m_nType = XDBFieldType.XDBFieldTypeBoolean;
                        field.m_nDecimal = 0;
                        field.Value = cbField.isTrue() == 1;
                        break;
                    }

                case 'F':
                case 'N':
                    {
                        // The decimal count picks the .NET type: a field with 2 decimals holding
                        // 12.50 yields the double 12.5, while one with 0 decimals yields an int
                        // from getInt.
                        if (field.m_nDecimal > 0)
                        {
                            field.m_nType = XDBFieldType.XDBFieldTypeDouble;
                            field.Value = cbField.getDouble();
                        }
                        else
                        {
                            field.m_nType = XDBFieldType.XDBFieldTypeLong;
                            field.Value = cbField.getInt();
                        }

                        break;
                    }

                // Binary fields get their type set, but Value is not assigned, so it keeps
                // whatever it held before.
                case 'B':
                    {
                        field.m_nType = XDBFieldType.XDBFieldTypeBinary;
                        field.m_nDecimal = 0;
                        break;
                    }

                default:
                    {
                        field.m_nType = XDBFieldType.XDBFieldTypeString;
                        field.m_nDecimal = 0;
                        field.Value = cbField.str();
                        break;
                    }
            }
            // Blankness is judged on the field's text for every type, so a numeric field of all
            // spaces is blank while one holding 0 is not.
            field.m_bBlank = cbField.str().Trim().Length == 0;
        }

        public void Hn2CBField(HnField field, Field4 f4)
        {
            int nCBType = default;
            // A blank HnField is written as an empty string whatever the field type, and its Value
            // is ignored.
            if (field.m_bBlank)
            {
                f4.assign("");
                return;
            }
            nCBType = f4.type();
            switch (nCBType)
            {
                case 'B':
                    {
                        f4.assign(Convert.ToString(field.Value));
                        break;
                    }

                case 'F':
                case 'N':
                    {
                        // The decimal count comes from the HnField, not from f4, so the caller's
                        // metadata decides between assignDouble and assignInt. Convert.ToInt32
                        // rounds half to even, so 2.5 is stored as 2.
                        if (field.m_nDecimal > 0)
                        {
                            f4.assignDouble(Convert.ToDouble(field.Value));
                        }
                        else
                        {
                            f4.assignInt(Convert.ToInt32(field.Value));
                        }

                        break;
                    }

                case 'D':
                    {
                        f4.assign(Convert.ToString(field.Value));
                        break;
                    }

                case 'L':
                    {
                        // Logical fields are written as the text T or F, depending on whether
                        // Value converts to true.
                        if (Convert.ToBoolean(field.Value))
                        {
                            f4.assign("T");
                        }
                        else
                        {
                            f4.assign("F");
                        }

                        break;
                    }

                default:
                    {
                        f4.assign(Convert.ToString(field.Value));
                        break;
                    }
            }
        }

        /// <summary>
        /// The steps run in order: trim, upper-case, then pad. Padding adds at most one space, and
        /// only when the text is shorter than nMaxSize and does not start with a space. For
        /// example, ab with bToUpper and bPaveSpace becomes AB plus one trailing space, and an
        /// empty ID becomes a single space.
        /// </summary>
        public string FixIDToken(string Id, bool bPaveSpace, bool bTrimAll, bool bToUpper, int nMaxSize)
        {
            string FixIDToken = default;
            FixIDToken = Id;
            if (bTrimAll)
            {
                FixIDToken = CHaStrHandle.StrTrim(FixIDToken);
            }
            if (bToUpper)
            {
                FixIDToken = Strings.UCase(FixIDToken);
            }
            if (bPaveSpace)
            {
                if (FixIDToken.Length < nMaxSize & string.Compare(Strings.Left(FixIDToken, 1), " ") != 0)
                {
                    FixIDToken = FixIDToken + " ";
                }
            }
            return FixIDToken;
        }

        /// <summary>
        /// Validates and normalises an ID in place. Only trailing spaces are trimmed, and space is
        /// in the rejected set, so a leading or inner space fails. On success Id is replaced by the
        /// trimmed, upper-cased text; on failure Id is left unchanged and false is returned.
        /// </summary>
        public bool CheckID(ref string Id, bool bReportError)
        {
            bool CheckID = default;
            string sToken = "";
            int nLen = default;
            int nMax = default;
            sToken = Strings.RTrim(Id);
            CheckID = false;
            // The 32-character limit is checked after trimming. It matches the nMaxSize of 32 that
            // SeekRecEx and SeekRecNextEx pass to FixIDToken.
            if (sToken.Length > 32)
            {
                if (bReportError)
                {
                    MessageBox.Show("ID could not exceeds 32 characters.", "Stop", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                return CheckID;
            }
            nMax = sToken.Length;
            // Strings.Mid is 1-based, so the loop runs from 1 to the length. An empty token skips
            // the loop and passes.
            for (nLen = 1; nLen <= nMax; nLen++)
            {
                switch ((Strings.Mid(sToken, nLen, 1) ?? ""))
                {
                    case " ":
                    case "!":
                    case "(":
                    case ")":
                    case "*":
                    case "/":
                    case ";":
                    case "<":
                    case "=":
                    case ">":
                    case "?":
                    case "[":
                    case @"\":
                    case "]":
                    case "^":
                    case "|":
                    case "~":
                        {
                            if (bReportError)
                            {
                                MessageBox.Show("Invalid ID!", "Stop", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            }
                            return CheckID;
                        }
                }
            }
            Id = Strings.UCase(sToken);
            return true;
        }

        /// <summary>
        /// Both seek helpers upper-case and pad the ID the same way, so keys stored with CheckID's
        /// upper-casing can match. They return the engine's seek code, and callers treat only 0 as
        /// a hit.
        /// </summary>
        public int SeekRecEx(Data4 d4, string Id)
        {
            return d4.seek(FixIDToken(Id, true, false, true, 32));
        }

        public int SeekRecNextEx(Data4 d4, string Id)
        {
            return d4.seekNext(FixIDToken(Id, true, false, true, 32));
        }

        /// <summary>
        /// The overrides change the shared engine only for this one open and are restored
        /// afterwards, even when the open is skipped. Null is returned when a setting is invalid or
        /// an exception is caught. Otherwise a Data4 is returned even if open failed, so callers
        /// test it with isValid or IsDBFValid.
        /// </summary>
        public Data4 OpenDBF(string fileName, int nAccessMode, int nAutoOpen)
        {
            int OpenDBF = default;
            OpenDBF = 0;
            Data4 tmpData4 = default;
            bool bInvalidSetting = default;
            short oldAccesMode = default;
            short oldAutoOpen = default;
            try
            {
                OpenDBF = 0;
                bInvalidSetting = false;
                // Passing the XDBDef values leaves the engine's current setting untouched, and
                // nothing is restored later.
                if (nAutoOpen != (int)XDBDefArg.XDBDefAutoOpen)
                {
                    oldAutoOpen = m_Code4.autoOpen;
                    m_Code4.autoOpen = (short)nAutoOpen;
                    // If the setting reads back as -5, it is treated as invalid: no Data4 is
                    // created and null is returned.
                    if (m_Code4.autoOpen == -5)
                    {
                        bInvalidSetting = true;
                    }
                }
                if (nAccessMode != (int)XDBDefArg.XDBDefAccessMode)
                {
                    oldAccesMode = m_Code4.accessMode;
                    m_Code4.accessMode = (short)nAccessMode;
                    if (m_Code4.accessMode == -5)
                    {
                        bInvalidSetting = true;
                    }
                }
                if (!bInvalidSetting)
                {
                    tmpData4 = new Data4();
                    OpenDBF = tmpData4.open(ref m_Code4, fileName);
                }
                if (nAutoOpen != (int)XDBDefArg.XDBDefAutoOpen)
                {
                    m_Code4.autoOpen = oldAutoOpen;
                }
                if (nAccessMode != (int)XDBDefArg.XDBDefAccessMode)
                {
                    m_Code4.accessMode = oldAccesMode;
                }
                // The message includes the engine's errorCode at this moment.
                if (m_bErrorMsgOpenFile & OpenDBF != 0)
                {
                    MessageBox.Show("unable to access '" + fileName + "'. (DB Error: " + Convert.ToString(this.ErrorCode()) + ")", "", MessageBoxButtons.OK);
                }
                return tmpData4;
            }
            catch (Exception)
            {
                if (Information.Err().Number != 0)
                {
                    MessageBox.Show(Information.Err().Description, "", MessageBoxButtons.OK);
                }
            }
            return null;
        }

        /// <summary>
        /// Null handles and handles whose isValid is not 1 are ignored, so this is safe to call on
        /// the result of a failed OpenDBF.
        /// </summary>
        public void CloseDBF(Data4 d4)
        {
            if (d4 != null)
            {
                if (d4.isValid() == 1)
                {
                    d4.close();
                }
            }
        }

        /// <summary>
        /// A table counts as usable only when the handle exists, reports valid and has at least one
        /// field.
        /// </summary>
        public bool IsDBFValid(Data4 d4)
        {
            bool IsDBFValid = default;
            IsDBFValid = false;
            if (d4 == null)
            {
                return IsDBFValid;
            }
            if (d4.isValid() == 0)
            {
                return IsDBFValid;
            }
            IsDBFValid = d4.numFields() > 0;
            return IsDBFValid;
        }

        /// <summary>
        /// Looks up the tag named ID and reports whether its unique setting is nonzero.
        /// </summary>
        public bool IsIDUnique(Data4 d4)
        {
            bool IsIDUnique = default;
            Tag4 t4 = new Tag4(d4, "ID");
            IsIDUnique = false;
            if (t4 != null)
            {
                IsIDUnique = t4.unique != 0;
            }
            return IsIDUnique;
        }

        /// <summary>
        /// An empty name selects a default-constructed Tag4 instead of a named tag. A named tag
        /// that fails isValid leaves the current selection unchanged and returns false.
        /// </summary>
        public bool SelectTag(Data4 d4, string tagName)
        {
            Tag4 t4;
            if (tagName.Length > 0)
            {
                t4 = new Tag4(d4, tagName);
                if (t4.isValid() == 0)
                {
                    return false;
                }
            }
            else
            {
                t4 = new Tag4();
            }
            d4.select(t4);
            return true;
        }

        /// <summary>
        /// The accept rule used by every navigation helper: Normal accepts only records not marked
        /// deleted, Deleted accepts only marked ones, and any other value accepts all records.
        /// </summary>
        public bool RecValid(Data4 d4, int nAcceptOptions)
        {
            bool valid = default;
            switch (nAcceptOptions)
            {
                case (int)XDBRecAccept.XDBRecAcceptNormal:
                    {
                        valid = d4.deleted() == 0;
                        break;
                    }

                case (int)XDBRecAccept.XDBRecAcceptDeleted:
                    {
                        valid = d4.deleted() != 0;
                        break;
                    }

                default:
                    {
                        valid = true;
                        break;
                    }
            }
            return valid;
        }

        /// <summary>
        /// Seeks the first match, then calls seekNext until a match passes RecValid; any nonzero
        /// seek result ends the search with false. Example with Normal: if the first ID match is
        /// deleted and the second is live, the loop rejects the first, moves to the second and
        /// returns true there.
        /// </summary>
        public bool RecSeek(Data4 d4, string Id, int nAcceptOptions)
        {
            bool RecSeek = default;
            int nOk = default;
            bool bFirst = default;
            RecSeek = false;
            bFirst = true;
            do
            {
                if (bFirst)
                {
                    bFirst = false;
                    nOk = SeekRecEx(d4, Id);
                }
                else
                {
                    nOk = SeekRecNextEx(d4, Id);
                }
                if (nOk != 0)
                {
                    break;
                }
                RecSeek = RecValid(d4, nAcceptOptions);
            }
            while (!RecSeek);
            return RecSeek;
        }

        /// <summary>
        /// Starts with seekNext, so the current record is never reconsidered. Callers use it after
        /// RecSeek to walk the remaining matches of the same ID.
        /// </summary>
        public bool RecSeekNext(Data4 d4, string Id, int nAcceptOptions)
        {
            bool RecSeekNext = default;
            RecSeekNext = false;
            do
            {
                if (SeekRecNextEx(d4, Id) != 0)
                {
                    break;
                }
                RecSeekNext = RecValid(d4, nAcceptOptions);
            }
            while (!RecSeekNext);
            return RecSeekNext;
        }

        /// <summary>
        /// After a successful skip, RecGoAccept keeps moving past rejected records; a step of 0 or
        /// less moves backward there.
        /// </summary>
        public bool RecSkip(Data4 d4, int nStep, int nAcceptOptions)
        {
            bool RecSkip = default;
            RecSkip = false;
            if (d4.skip(nStep) == 0)
            {
                RecSkip = this.RecGoAccept(d4, nStep > 0, nAcceptOptions);
            }
            return RecSkip;
        }

        public bool RecTop(Data4 d4, int nAcceptOptions)
        {
            bool RecTop = default;
            RecTop = false;
            if (d4.top() == 0)
            {
                RecTop = this.RecGoAccept(d4, true, nAcceptOptions);
            }
            return RecTop;
        }

        public bool RecBottom(Data4 d4, int nAcceptOptions)
        {
            bool RecBottom = default;
            RecBottom = false;
            if (d4.bottom() == 0)
            {
                RecBottom = this.RecGoAccept(d4, false, nAcceptOptions);
            }
            return RecBottom;
        }

        /// <summary>
        /// Tests the current record first and moves only when it is rejected. It stops on the first
        /// accepted record, or when skip returns nonzero. Example: from a deleted record with
        /// Normal, moving forward, it skips until it reaches a live record or the end.
        /// </summary>
        public bool RecGoAccept(Data4 d4, bool bForward, int nAcceptOptions)
        {
            bool RecGoAccept = default;
            int nStep = default;
            nStep = bForward ? (int)XDBRelationSkip.XDBRelationSkipForward : (int)XDBRelationSkip.XDBRelationSkipBackward;
            do
            {
                RecGoAccept = this.RecValid(d4, nAcceptOptions);
            }
            while (!(RecGoAccept || d4.skip(nStep) != 0));
            return RecGoAccept;
        }

        public int FindField(Data4 d4, string FieldName)
        {
            return d4.fieldNumber(FieldName);
        }

        /// <summary>
        /// nField is 1-based, as in FetchRecord's loop. An index that yields an invalid Field4
        /// returns false and leaves HnFd untouched.
        /// </summary>
        public bool FetchField(Data4 d4, int nField, HnField HnFd, bool bRefresh)
        {
            bool FetchField = default;
            FetchField = false;
            Field4 cbField = new Field4(d4, nField);
            if (cbField.isValid() == 1)
            {
                this.CB2HnField(cbField, HnFd, bRefresh);
                FetchField = true;
            }
            return FetchField;
        }

        public bool UpdateField(Data4 d4, int nField, HnField HnFd)
        {
            bool UpdateField = default;
            UpdateField = false;
            Field4 f4 = new Field4(d4, nField);
            if (f4.isValid() == 1)
            {
                this.Hn2CBField(HnFd, f4);
                UpdateField = true;
            }
            return UpdateField;
        }

        /// <summary>
        /// Starts an append and blanks the buffer only to read its field layout into Rec. append is
        /// never called, so no record is written here.
        /// </summary>
        public bool BlankRecord(Data4 d4, HnRecord Rec)
        {
            bool BlankRecord = default;
            BlankRecord = false;
            if (d4.appendStart(0) == 0)
            {
                d4.blank();
                BlankRecord = this.FetchRecord(d4, Rec, false, true);
            }
            return BlankRecord;
        }

        /// <summary>
        /// With Rec null, an empty record is appended. Otherwise UpdateRecord fills the buffer,
        /// blanking it first when bResetRec is true. UpdateRecord's result is not checked, so an
        /// empty Rec still appends a record. The return reflects only appendStart and append.
        /// </summary>
        public bool AppendRecord(Data4 d4, HnRecord Rec, bool bNameSearch, bool bResetRec)
        {
            int rc = default;
            rc = d4.appendStart(0);
            if (rc == 0)
            {
                if (Rec == null)
                {
                    d4.blank();
                }
                else
                {
                    this.UpdateRecord(d4, Rec, bNameSearch, bResetRec, false);
                }
                rc = d4.append();
            }
            return rc == 0;
        }

        /// <summary>
        /// With bRefresh false, a new HnField is built for each table field and added to HnRec.
        /// bAutoReset clears HnRec first; without it, the fields are added after what HnRec already
        /// holds. With bRefresh true, the existing items are updated in place by position.
        /// </summary>
        public bool FetchRecord(Data4 d4, HnRecord HnRec, bool bRefresh, bool bAutoReset)
        {
            bool FetchRecord = default;
            HnField HnFd = null;
            int nTotalFields = default;
            int nField = default;
            FetchRecord = false;
            nTotalFields = d4.numFields();
            if (nTotalFields < 1)
            {
                return FetchRecord;
            }
            if (bRefresh)
            {
                // A refresh fails when HnRec holds more fields than the table, since the positions
                // would not line up.
                if (nTotalFields < HnRec.Count)
                {
                    return FetchRecord;
                }
            }
            if ((!bRefresh) & bAutoReset)
            {
                HnRec.Reset();
            }
            for (nField = 1; nField <= nTotalFields; nField++)
            {
                if (bRefresh)
                {
                    HnFd = HnRec.Item(nField);
                }
                else
                {
                    HnFd = new HnField();
                }
                Field4 f4 = new Field4(d4, nField);
                CB2HnField(f4, HnFd, bRefresh);
                if (!bRefresh)
                {
                    HnRec.Add(HnFd, false);
                }
            }
            // Execution reaches this line only with at least one field, so the result is true.
            return nTotalFields > 0;
        }

        /// <summary>
        /// Writes into the current record buffer. With bNameSearch, each HnField is matched by
        /// name, and names not found in the table are skipped. Without it, the nth HnField goes to
        /// the nth table field. bResetAllFields blanks the buffer first, so unmatched fields end up
        /// empty rather than keeping old values.
        /// </summary>
        public bool UpdateRecord(Data4 d4, HnRecord HnRec, bool bNameSearch, bool bResetAllFields, bool bForceUndelete)
        {
            bool UpdateRecord = default;
            HnField HnFd = null;
            int nTotalFields = default;
            int nCBField = default;
            int nField = default;
            UpdateRecord = false;
            nTotalFields = HnRec.Count;
            if (nTotalFields < 1)
            {
                return UpdateRecord;
            }
            if (bResetAllFields)
            {
                d4.blank();
            }
            var loopTo = nTotalFields;
            for (nField = 1; nField <= loopTo; nField++)
            {
                HnFd = HnRec.Item(nField);
                if (bNameSearch)
                {
                    nCBField = d4.fieldNumber(HnFd.m_strName);
                }
                else
                {
                    nCBField = nField;
                }
                if (nCBField > 0)
                {
                    Field4 f4 = new Field4(d4, nCBField);
                    Hn2CBField(HnFd, f4);
                }
            }
            // recall clears the deleted mark, so the rewritten record becomes live again.
            if (bForceUndelete)
            {
                d4.recall();
            }
            return true;
        }

        public bool IsRecDeleted(Data4 d4)
        {
            return d4.deleted() != 0;
        }

        public void DeleteRec(Data4 d4, int nAutoPackOption)
        {
            d4.deleteRec();
            // && binds tighter than ||, so this reads as Always, or Auto while m_bAutoPack is
            // true.
            if (nAutoPackOption == (int)XDBTablePack.XDBTablePackAlways || nAutoPackOption == (int)XDBTablePack.XDBTablePackAuto && m_bAutoPack)
            {
                d4.pack();
            }
        }

        public void RecallRec(Data4 d4)
        {
            d4.recall();
        }

        /// <summary>
        /// recSet is reset only after a first match is found. When nothing matches, it keeps its
        /// old contents and 0 is returned. Each accepted match becomes a new HnRecord, and the
        /// return is how many were added.
        /// </summary>
        public int SeekRecSet(Data4 d4, string Id, HnRecSet recSet, int nAcceptOptions, bool bAutoReset)
        {
            int SeekRecSet = default;
            HnRecord HnRec = null;
            SeekRecSet = 0;
            if (!RecSeek(d4, Id, nAcceptOptions))
            {
                return SeekRecSet;
            }
            if (bAutoReset)
            {
                recSet.Reset();
            }
            do
            {
                HnRec = new HnRecord();
                if (!FetchRecord(d4, HnRec, false, true))
                {
                    HnRec = null;
                    break;
                }
                recSet.Add(HnRec, false);
                SeekRecSet = SeekRecSet + 1;
            }
            while (RecSeekNext(d4, Id, nAcceptOptions));
            HnRec = null;
            return SeekRecSet;
        }

        /// <summary>
        /// When uniqueID is not empty, the position of the ID field is found once in the first
        /// record, and uniqueID is written into that position in every record, changing the
        /// caller's records. This requires all records to share the first one's layout. Returns how
        /// many appends succeeded.
        /// </summary>
        public int AppendRecSet(Data4 d4, HnRecSet recSet, bool bNameSearch, bool bResetAllFields, string uniqueID)
        {
            int AppendRecSet = default;
            AppendRecSet = 0;
            int i = default;
            int nTotalRecs = default;
            nTotalRecs = recSet.Count;
            if (nTotalRecs < 1)
            {
                return AppendRecSet;
            }
            HnRecord HnRec = null;
            int nTmp = default;
            nTmp = 0;
            if (uniqueID.Length > 0)
            {
                nTmp = recSet.Item(1).FindField("ID", 1);
            }
            var loopTo = nTotalRecs;
            for (i = 1; i <= loopTo; i++)
            {
                HnRec = recSet.Item(i);
                if (nTmp > 0)
                {
                    HnRec.Item(nTmp).Value = uniqueID;
                }
                if (AppendRecord(d4, HnRec, bNameSearch, bResetAllFields))
                {
                    AppendRecSet = AppendRecSet + 1;
                }
            }
            HnRec = null;
            return AppendRecSet;
        }

        /// <summary>
        /// Each record is located among live records by its own GetID. Found records are updated in
        /// place with the caller's flags. Missing ones are appended only with bAutoAppend, and then
        /// always with name search and a full reset. Returns how many records were written.
        /// </summary>
        public int UpdateRecSet(Data4 d4, HnRecSet recSet, bool bAutoAppend, bool bNameSearch, bool bResetAllFields)
        {
            int UpdateRecSet = default;
            UpdateRecSet = 0;
            int i = default;
            int nTotalRecs = default;
            nTotalRecs = recSet.Count;
            if (nTotalRecs < 1)
            {
                return UpdateRecSet;
            }
            HnRecord HnRec = null;
            bool bOK = default;
            var loopTo = nTotalRecs;
            for (i = 1; i <= loopTo; i++)
            {
                HnRec = recSet.Item(i);
                bOK = RecSeek(d4, HnRec.GetID(), System.Convert.ToInt32(XDBRecAccept.XDBRecAcceptNormal));
                if (bOK)
                {
                    bOK = UpdateRecord(d4, HnRec, bNameSearch, bResetAllFields, false);
                }
                else if (bAutoAppend)
                {
                    bOK = AppendRecord(d4, HnRec, true, true);
                }
                else
                {
                    bOK = false;
                }
                if (bOK)
                {
                    UpdateRecSet = UpdateRecSet + 1;
                }
            }
            HnRec = null;
            return UpdateRecSet;
        }

        /// <summary>
        /// Makes the rows stored under Id match recSet: existing matches are overwritten in order,
        /// extra records are appended, and leftover live matches are deleted. An empty or null
        /// recSet deletes every live match instead. Every path returns true.
        /// </summary>
        public bool UpdateRecSetEx(Data4 d4, string Id, HnRecSet recSet, bool bNameSearch, bool bResetAllFields, bool bOptimizeSize)
        {
            int nAccOpt = default;
            HnRecord HnRec = null;
            bool bHit = default;
            bool bAppend = default;
            bool bOK = default;
            int nRec = default;
            int nTotalRecSet = default;
            // With bOptimizeSize, deleted rows under Id are also reused and recalled after being
            // overwritten, so old slots are refilled before new records are appended.
            if (bOptimizeSize)
            {
                nAccOpt = (int)XDBRecAccept.XDBRecAcceptAll;
            }
            else
            {
                nAccOpt = (int)XDBRecAccept.XDBRecAcceptNormal;
            }
            bHit = false;
            bAppend = false;
            if (recSet != null)
            {
                nTotalRecSet = recSet.Count;
            }
            if (nTotalRecSet == 0)
            {
                DeleteAll(d4, Id, -1, (int)XDBTablePack.XDBTablePackAuto);
                return true;
            }
            // Example with 3 stored rows and 2 records: RecSeek takes row 1, RecSeekNext takes row
            // 2, and the cleanup below deletes row 3. With 1 stored row and 3 records: row 1 is
            // updated, RecSeekNext fails for the second record so it is appended and bHit is set,
            // and the third is appended without seeking.
            for (nRec = 1; nRec <= nTotalRecSet; nRec++)
            {
                HnRec = recSet.Item(nRec);
                if (bHit)
                {
                    bOK = false;
                }
                else if (bAppend)
                {
                    bOK = RecSeekNext(d4, Id, nAccOpt);
                }
                else
                {
                    bOK = RecSeek(d4, Id, nAccOpt);
                }
                if (bOK)
                {
                    bOK = UpdateRecord(d4, HnRec, bNameSearch, bResetAllFields, false);
                    if (bOptimizeSize)
                    {
                        RecallRec(d4);
                    }
                    bAppend = true;
                }
                else
                {
                    bHit = true;
                    bOK = AppendRecord(d4, HnRec, true, true);
                }
            }
            // Cleanup runs only when no append happened. The pointer is then still on the last
            // overwritten match, so RecSeekNext walks only the leftovers.
            if (!bHit)
            {
                while (RecSeekNext(d4, Id, (int)XDBRecAccept.XDBRecAcceptNormal))
                {
                    DeleteRec(d4, (int)XDBTablePack.XDBTablePackAuto);
                }
            }
            HnRec = null;
            return true;
        }

        /// <summary>
        /// Builds a relation over d4 with query expression qry and an optional sort. Returns -1
        /// when the relation is invalid or the engine's errorCode is negative after setup.
        /// Otherwise it returns how many records passing RecValid were added to recSet.
        /// </summary>
        public int Query(Data4 d4, string qry, string sort, HnRecSet recSet, int nAcceptOptions, bool bAutoReset)
        {
            int Query = default;
            Query = -1;
            Relate4set r4 = new Relate4set(d4);
            if (r4.isValid() != 1)
            {
                return Query;
            }
            long cbProc = default;
            cbProc = r4.type(Relate4QuerySet); cbProc = r4.errorAction(E4QueryOff);
            // The sort is set only when querySet returned 0.
            cbProc = r4.querySet(qry);
            if (cbProc == 0)
            {
                if (sort.Length > 0)
                {
                    cbProc = r4.sortSet(sort);
                }
            }
            // Setup failure is read from the shared errorCode, not from cbProc.
            if (CBError())
            {
                return Query;
            }
            if (bAutoReset)
            {
                recSet.Reset();
            }
            HnRecord HnRec = null;
            cbProc = r4.top();
            Query = 0;
            while (cbProc == 0)
            {
                // r4 moves d4's current record, so RecValid and FetchRecord read the row the
                // relation is on.
                if (RecValid(d4, nAcceptOptions))
                {
                    HnRec = new HnRecord();
                    if (!FetchRecord(d4, HnRec, false, true))
                    {
                        HnRec = null;
                        break;
                    }
                    recSet.Add(HnRec, false);
                    Query = Query + 1;
                }
                cbProc = r4.skip(1);
            }
            HnRec = null;
            cbProc = r4.free(0);
            return Query;
        }

        public void DeleteAll(Data4 d4, string Id, int nMaxCount, int nAutoPackOption)
        {
            int nCount = default;
            try
            {
                nCount = 0;
                if (!RecSeek(d4, Id, (int)XDBRecAccept.XDBRecAcceptNormal))
                {
                    return;
                }
                do
                {
                    DeleteRec(d4, nAutoPackOption);
                    nCount++;
                    // The limit applies only for positive values. Any value of 0 or less deletes
                    // every match. An early return here also skips the pack below.
                    if (nMaxCount > 0)
                    {
                        if (nCount >= nMaxCount)
                        {
                            return;
                        }
                    }
                }
                while (RecSeekNext(d4, Id, (int)XDBRecAccept.XDBRecAcceptNormal));
                // DeleteRec already packs after each deletion under this same condition, so this
                // pack runs once more after the last deletion.
                if (nAutoPackOption == (int)XDBTablePack.XDBTablePackAlways || nAutoPackOption == (int)XDBTablePack.XDBTablePackAuto && m_bAutoPack)
                {
                    d4.pack();
                }
            }
            catch (Exception)
            {
                if (Information.Err().Number != 0)
                {
                    MessageBox.Show("Delete all records: " + Information.Err().Description, "", MessageBoxButtons.OK);
                }
            }
        }

        public void RecallAll(Data4 d4, string Id)
        {
            // RecSeek accepts only deleted records here, so this loop visits only the records
            // to recall.
            if (!RecSeek(d4, Id, (int)XDBRecAccept.XDBRecAcceptDeleted))
            {
                return;
            }
            do
            {
                RecallRec(d4);
            }
            while (RecSeekNext(d4, Id, (int)XDBRecAccept.XDBRecAcceptDeleted));
        }

        /// <summary>
        /// Without bFormatOnly, if both paths end in the same file name, the files are copied
        /// directly. The .dbf and .mdx beside each path are copied, and only the .dbf copy decides
        /// the result. Otherwise the table is rebuilt through the engine.
        /// </summary>
        public bool CopyTable(string srcFile, string newFile, bool bFormatOnly)
        {
            bool CopyTable = default;
            CopyTable = false;
            if (bFormatOnly == false)
            {
                // Names are compared from the last backslash and upper-cased: C:\a\T.DBF and
                // D:\b\t.dbf both give \T.DBF, so the direct copy is taken.
                if (string.Compare(Strings.UCase(Strings.Mid(srcFile, Strings.InStrRev(srcFile, @"\", -1, Microsoft.VisualBasic.CompareMethod.Binary))), Strings.UCase(Strings.Mid(newFile, Strings.InStrRev(newFile, @"\", -1, Microsoft.VisualBasic.CompareMethod.Binary)))) == 0)
                {
                    string oldFileNoExt = "";
                    string newFileNoExt = "";
                    int nOffset = default;
                    // The extension is cut at the last dot, and .dbf and .mdx are then added to
                    // the base name, whatever extension was passed.
                    nOffset = Strings.InStrRev(srcFile, ".", -1, Microsoft.VisualBasic.CompareMethod.Binary);
                    if (nOffset > 0)
                    {
                        oldFileNoExt = Strings.Mid(srcFile, 1, nOffset - 1);
                    }
                    else
                    {
                        oldFileNoExt = srcFile;
                    }
                    nOffset = Strings.InStrRev(newFile, ".", -1, Microsoft.VisualBasic.CompareMethod.Binary);
                    if (nOffset > 0)
                    {
                        newFileNoExt = Strings.Mid(newFile, 1, nOffset - 1);
                    }
                    else
                    {
                        newFileNoExt = newFile;
                    }
                    CopyTable = CHaWinAPI.CopyFile(oldFileNoExt + ".dbf", newFileNoExt + ".dbf", 0) != 0;
                    CHaWinAPI.CopyFile(oldFileNoExt + ".mdx", newFileNoExt + ".mdx", 0);
                    return CopyTable;
                }
            }
            Data4 d4Src = null;
            Data4 d4New = null;
            int nRes = default;
            Field4info fi = null;
            Index4 i4 = null;
            nRes = 0;
            // A null result returns false before anything is created.
            d4Src = this.OpenDBF(srcFile, (int)XDBDefArg.XDBDefAccessMode, (int)XDBDefArg.XDBDefAutoOpen);
            if (d4Src == null)
            {
                return CopyTable;
            }
            fi = new Field4info(d4Src);
            i4 = new Index4();
            d4New = new Data4();
            // An index opened on the source with an empty name supplies the tag layout when it is
            // valid. Otherwise the new table is created from tag info built on a null index.
            i4.init(d4Src, "");
            if (i4.isValid() == 1)
            {
                Tag4info ti = new Tag4info(i4);
                nRes = d4New.create(ref m_Code4, newFile, ref fi, ref ti);
                ti.free();
            }
            else
            {
                i4 = null;
                Tag4info ti = new Tag4info(i4);
                nRes = d4New.create(ref m_Code4, newFile, ref fi, ref ti);
            }
            fi.free();
            // Success is taken as nRes == 0 here, as CreateDBFTable below tests for the same
            // create call.
            CopyTable = nRes == 0;
            // If create failed, nRes is nonzero and d4New was never opened. In that case only the
            // source is closed.
            if (bFormatOnly || nRes != 0)
            {
                if (nRes == 0)
                {
                    this.CloseDBF(d4New);
                }
                this.CloseDBF(d4Src);
                return CopyTable;
            }
            int nRecSize = default;
            int nRec = default;
            IntPtr ptrData4Src = default;
            IntPtr ptrData4New = default;
            // Each source record buffer is copied byte for byte into the new table's append
            // buffer, recWidth bytes at a time. changed is set so that append writes the copied
            // bytes. The dat pointers are read once, before the loop, and reused for every record.
            nRecSize = (int)d4Src.recWidth();
            ptrData4Src = d4Src.dat();
            ptrData4New = d4New.dat();
            // Records are visited by number, from 1 to recCount, with go, so no accept filter
            // applies and physical order is kept.
            for (nRec = 1; nRec <= d4Src.recCount(); nRec++)
            {
                d4Src.go(nRec);
                d4New.appendStart(0);
                u4memCpy(ptrData4New, ptrData4Src, nRecSize);
                d4New.changed = 1;
                d4New.append();
            }
            this.CloseDBF(d4New);
            this.CloseDBF(d4Src);
            return CopyTable;
        }

        /// <summary>
        /// Returns true when the table cannot be opened or is not valid, treating it as already
        /// gone. Otherwise it returns true only when remove gives 0. Opening goes through OpenDBF,
        /// so a failed open may still show its message box.
        /// </summary>
        public bool DeleteTable(string srcFile)
        {
            bool DeleteTable = default;
            Data4 d4 = null;
            d4 = this.OpenDBF(srcFile, (int)XDBDefArg.XDBDefAccessMode, (int)XDBDefArg.XDBDefAutoOpen);
            if (d4 != null)
            {
                if (d4.isValid() == 1)
                {
                    DeleteTable = d4.remove() == 0;
                    this.CloseDBF(d4);
                }
                else
                {
                    DeleteTable = true;
                }
            }
            else
            {
                DeleteTable = true;
            }
            return DeleteTable;
        }

        public bool ModifyTable(string dbfFile, HnRecord newRecTemplate)
        {
            bool ModifyTable = default;
            ModifyTable = false;
            return ModifyTable;
        }

        public bool MergeTable(string srcFile, string destFile, int nMergeType)
        {
            bool MergeTable = default;
            Data4 d4Src = null;
            Data4 d4Dest = null;
            MergeTable = false;
            d4Src = this.OpenDBF(srcFile, (int)XDBDefArg.XDBDefAccessMode, (int)XDBDefArg.XDBDefAutoOpen);
            d4Dest = this.OpenDBF(destFile, (int)XDBDefArg.XDBDefAccessMode, (int)XDBDefArg.XDBDefAutoOpen);
            this.CloseDBF(d4Dest);
            this.CloseDBF(d4Src);
            return MergeTable;
        }

        public bool MergeTableUniqueID(int srcDbf, int destDbf, int nMergeType)
        {
            bool MergeTableUniqueID = default;
            MergeTableUniqueID = false;
            return MergeTableUniqueID;
        }

        public bool MergeTableMultiID(string srcFile, string destFile, int nMergeType)
        {
            bool MergeTableMultiID = default;
            MergeTableMultiID = false;
            return MergeTableMultiID;
        }

        /// <summary>
        /// Builds field info from TableInfo. When a field is named exactly ID, it also adds a tag
        /// on UPPER(ID), plus a SEQ tag when a SEQ field also exists; a SEQ field without ID gets
        /// no tag. Returns true when create gives 0, and the new table is then closed.
        /// </summary>
        public bool CreateDBFTable(HnTableInfo TableInfo, string sHoldingFolder, string sTableName)
        {
            bool CreateDBFTable = default;
            int nRes = default;
            Field4info fi = null;
            Tag4info ti = null;
            int i = default;
            int nTotalFi = default;
            bool bID = default;
            bool bSEQ = default;
            string sPath = "";
            string sName = "";
            CreateDBFTable = false;
            nRes = 0;
            nTotalFi = TableInfo.m_nTotalFields;
            if (nTotalFi < 1)
            {
                return CreateDBFTable;
            }
            fi = new Field4info(ref m_Code4);
            bID = false;
            bSEQ = false;
            char ftype = 'C';
            int loopTo = nTotalFi;
            for (i = 1; i <= loopTo; i++)
            {
                {
                    // Both name checks are case-sensitive, so a field named id adds no tag.
                    if (string.Compare(TableInfo.Item(i, 1).m_strName, "ID") == 0)
                    {
                        bID = true;
                    }
                    if (string.Compare(TableInfo.Item(i, 1).m_strName, "SEQ") == 0)
                    {
                        bSEQ = true;
                    }
                    // Types without a case here reuse the ftype from the previous field. The first
                    // field starts as 'C'.
                    switch (TableInfo.Item(i, 1).m_nType)
                    {
                        case XDBFieldType.XDBFieldTypeLong:
                            {
                                ftype = 'N';
                                break;
                            }

                        case XDBFieldType.XDBFieldTypeDouble:
                            {
                                ftype = 'N';
                                break;
                            }

                        case XDBFieldType.XDBFieldTypeBoolean:
                            {
                                ftype = 'L';
                                break;
                            }

                        case XDBFieldType.XDBFieldTypeDate:
                            {
                                ftype = 'D';
                                break;
                            }

                        case XDBFieldType.XDBFieldTypeString:
                            {
                                ftype = 'C';
                                break;
                            }

                        case XDBFieldType.XDBFieldTypeBinary:
                            {
                                ftype = 'B';
                                break;
                            }
                    }
                }
                fi.add(TableInfo.Item(i, 1).m_strName, ftype, TableInfo.Item(i, 1).m_nLength, TableInfo.Item(i, 1).m_nDecimal, 1);
            }
            if (bID)
            {
                if (bSEQ)
                {
                    ti = new Tag4info(m_Code4);
                    // 20 marks the tag unique, the same value InitCodeBase gives errDefaultUnique;
                    // 0 leaves it non-unique.
                    ti.add("ID", "UPPER(ID)", "", (short)(TableInfo.m_bUniqueID ? 20 : 0), 0);
                    ti.add("SEQ", "SEQ", "", 0, 0);
                }
                else
                {
                    ti = new Tag4info(m_Code4);
                    ti.add("ID", "UPPER(ID)", "", (short)(TableInfo.m_bUniqueID ? 20 : 0), 0);
                }
            }
            if (sTableName.Length > 0)
            {
                sName = sTableName;
            }
            else
            {
                sName = TableInfo.m_sName;
            }
            // A backslash is inserted between folder and name: C:\data and T give C:\data\T, and a
            // folder that already ends in a backslash gets a second one.
            if (sHoldingFolder.Length > 0)
            {
                sPath = sHoldingFolder + @"\" + sName;
            }
            else
            {
                sPath = sName;
            }
            Data4 d4 = new Data4();
            if (bID)
            {
                nRes = d4.create(ref m_Code4, sPath, ref fi, ref ti);
            }
            else
            {
                nRes = d4.create(ref m_Code4, sPath, ref fi);
            }
            CreateDBFTable = nRes == 0;
            if (nRes == 0)
            {
                this.CloseDBF(d4);
            }
            return CreateDBFTable;
        }
    }
}
