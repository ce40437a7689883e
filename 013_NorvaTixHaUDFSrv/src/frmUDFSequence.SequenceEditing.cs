/*
 * Keeps an ordered list of sequences in the form's list view in step with the UDF sequence table,
 * the sequence-valve table and one note text file per sequence. Each sequence is keyed as zone +
 * "_" + number. Inserting shifts every later entry up by one in the valve table, then in the
 * sequence table, then in the note files, before the new record and list row are added. Deleting
 * shifts later entries down the same way. Both shifts route the sequence records through a scratch
 * UDFSEQ2 table. SaveData writes the list order back to the SEQ field, and the remaining handlers
 * fill the pipe list and the valve-operation grid.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Core.Forms;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using NorvaTix.HaUDFSrv.Controls;
using Microsoft.VisualBasic;
using static NorvaTix.HaUDFSrv.Properties.Resources;

namespace NorvaTix.HaUDFSrv;

internal partial class frmUDFSequence
{
    /// <summary>
    /// Writes each row's 1-based list position into the SEQ field of the record keyed by that row's
    /// Tag, then records which sequence is active. It returns true when the list is empty or the
    /// loop finishes. It returns false if the table or SEQ field is missing or anything throws,
    /// because the catch swallows the exception and leaves the flag false.
    /// </summary>
    public bool SaveData()
    {
        var bSaveData = false;
        XDBTable oTbl = null;

        try
        {
            bSaveData = false;

            var i = 0;
            i = lstView.Items.Count;

            var j = 0;
            var sUdfSeq = "";

            var oFld = new HnField();

            if (i > 0)
            {
                oTbl = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFSeq);

                if (oTbl == null)
                {
                    return false;
                }

                // find SEQ field
                var nUDFSeq = oTbl.FindField("SEQ");

                if (nUDFSeq < 0)
                {
                    oTbl.Reset();
                    return false;
                }

                // Example: three rows tagged Z_1, Z_3, Z_2 get SEQ values 1, 2, 3 in that order.
                // Only the SEQ field changes, and record keys are left as they are.
                for (j = 1; j <= i; j++)
                {
                    sUdfSeq = CHaStrHandle.StrTrim(Convert.ToString(lstView.Items[j - 1].Tag));

                    // Rows with a blank Tag, and tags with no matching record, are skipped, but
                    // they still use up a position number.
                    if (sUdfSeq.Length > 0)
                    {
                        if (oTbl.RecSeek(sUdfSeq))
                        {
                            if (oTbl.FetchField(nUDFSeq, oFld, false))
                            {
                                oFld.Value = j;

                                oTbl.UpdateField(nUDFSeq, oFld);
                            }
                        }
                    }
                }

                // last active filter id
                if (lstView.SelectedItems.Count > 0)
                {
                    // With a row selected, its 1-based index becomes the active sequence; with
                    // none selected, the last sequence is used.
                    m_oUDFInfo.m_nActiveSequence = lstView.SelectedItems[0].Index + 1;
                }
                else
                {
                    m_oUDFInfo.m_nActiveSequence = i;
                }
            }

            bSaveData = true;
        }
        catch
        {
        }

        // The table is released on every path, including after a swallowed exception.
        if (oTbl != null)
        {
            oTbl.Reset();
        }

        oTbl = null;

        return bSaveData;
    }

    /// <summary>
    /// Appends a new sequence numbered one past the current row count, both as a table record and
    /// as a list row. When auto-run is on, it first saves and runs the last existing sequence and
    /// stops if either step fails. Errors after that point are swallowed.
    /// </summary>
    private async void CreateSeq()
    {
        XDBTable oTable = null;

        try
        {
            if (m_oUDFInfo.m_bAutoRunPrevious && lstView.Items.Count > 0)
            {
                if (!SaveItem(lstView.Items[lstView.Items.Count - 1]))
                {
                    CMsgSrv.SysMsg(STR_COULD_NOT_SAVE_THE_PREVIOUS_SEQUENCE, CHaMsgInfo.MsgType.eWarn,
                        CHaMsgInfo.MsgPlace.fSilent, MsgBoxStyle.ApplicationModal, false, true, "");
                    return;
                }

                if (!await RunSeq(lstView.Items[lstView.Items.Count - 1]))
                {
                    CMsgSrv.SysMsg(STR_COULD_NOT_RUN_THE_PREVIOUS_SEQUENCE + Strings.Trim(Conversion.Str(lstView.Items.Count)) + ").",
                        CHaMsgInfo.MsgType.eError, CHaMsgInfo.MsgPlace.eBackEnd, MsgBoxStyle.ApplicationModal, false, true, "");
                    return;
                }
            }

            var sFlushID = "";
            var sDesc = "";

            var nLPos = 0;
            nLPos = lstView.Items.Count + 1;

            // Example: with two rows and active zone Z, the new key is Z_3 and its description is
            // "Sequence 3".
            sFlushID = conDocWin.Default.GetActiveFlush() + "_" + nLPos;
            sDesc = "Sequence " + nLPos;

            var oRec = new HnRecord();
            HnTableInfo oInfo;

            ListViewItem lstItm;

            var nFld = 0;
            var bAppend = false;

            oTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo
                .TableInfoUDFSeq);

            if (oTable != null && oTable.BlankRecord(oRec))
            {
                oInfo = mdlHaUDFSrv.GetUDFTableInfo(CHaUDFDBSrv
                    .UDFTableInfo.TableInfoUDFSeq);

                if (oInfo != null)
                {
                    // Table defaults are filled first so that the key, description, RUN and SEQ
                    // values set below override them.
                    oInfo.FillDefaultValues(oRec);
                }

                oRec.Item(1).Value = sFlushID;
                oRec.Item(2).Value = sDesc;

                nFld = oRec.FindField("RUN");

                if (nFld > 0)
                {
                    oRec.Item(nFld).Value = conDocWin.Default.GetActiveFlush();
                }

                nFld = oRec.FindField("SEQ");

                if (nFld > 0)
                {
                    oRec.Item(nFld).Value = lstView.Items.Count + 1;
                }

                // If the key already exists, even as a deleted record, that record is recalled and
                // overwritten rather than appended again, so the key stays unique.
                if (oTable.RecSeek(sFlushID))
                {
                    if (oTable.IsRecDeleted())
                    {
                        oTable.RecallRec();
                    }

                    bAppend = oTable.UpdateRecord(oRec, true, false, false);
                }
                else
                {
                    bAppend = oTable.AppendRecord(oRec);
                }

                // The list row is added only after the table write succeeds, so the list never
                // shows a sequence that has no record.
                if (bAppend)
                {
                    lstItm = lstView.Items.Add(nLPos.ToString());
                    lstItm.Tag = sFlushID;

                    if (lstItm.SubItems.Count > 1)
                    {
                        lstItm.SubItems[1].Text = sDesc;
                    }
                    else
                    {
                        lstItm.SubItems.Insert(1, new ListViewItem.ListViewSubItem(null, sDesc));
                    }

                    lstItm.Selected = true;
                    lstItm.Focused = true;

                    if (oTable != null)
                    {
                        oTable.Reset();
                    }

                    // Setting the table to null here keeps the Reset below from running a second
                    // time.
                    oTable = null;
                }
            }
        }
        catch
        {
        }

        if (oTable != null)
        {
            oTable.Reset();
        }
    }

    /// <summary>
    /// Inserts a new sequence at the active row's number and pushes every later sequence up by one.
    /// It asks for confirmation first and saves the active row. It then shifts the valve records,
    /// the sequence records and the note files, writes the new record, and adds one row to the end
    /// of the list. Any failure, including a row text that is not a number, ends it silently.
    /// </summary>
    private async Task InsertSeq()
    {
        XDBTable oTable = null;

        try
        {
            if (m_oActLstItem == null)
            {
                return;
            }

            var nLPos = 0;
            // The active row's displayed text is its 1-based position, so it must parse as an
            // integer.
            nLPos = int.Parse(m_oActLstItem.Text);

            if (nLPos < 1)
            {
                return;
            }

            var sZone = "";
            sZone = conDocWin.Default.GetActiveFlush();

            if (Strings.Len(sZone) < 1)
            {
                return;
            }

            if (CMsgSrv.SysMsg(STR_INSERTING_SEQUENCE_MAY_INVALIDATE, CHaMsgInfo.MsgType.eWarn,
                    CHaMsgInfo.MsgPlace.fSilent, MsgBoxStyle.YesNo, false, true, "") ==
                MsgBoxResult.No)
            {
                return;
            }

            SaveItem(m_oActLstItem);

            var sFlushID = "";
            var sDesc = "";

            sFlushID = conDocWin.Default.GetActiveFlush() + "_" + nLPos;
            sDesc = "Sequence " + nLPos;

            // The valve table is shifted before the sequence table. If either shift fails, nothing
            // is written for the new sequence.
            if (!InsertSeqValve(sZone, nLPos))
            {
                return;
            }

            if (!InsertUDFSeq(sZone, nLPos))
            {
                return;
            }

            var oRec = new HnRecord();
            HnTableInfo oInfo;

            var nFld = 0;
            var bAppend = false;

            oTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo
                .TableInfoUDFSeq);

            if (oTable != null && oTable.BlankRecord(oRec))
            {
                oInfo = mdlHaUDFSrv.GetUDFTableInfo(CHaUDFDBSrv
                    .UDFTableInfo.TableInfoUDFSeq);

                if (oInfo != null)
                {
                    oInfo.FillDefaultValues(oRec);
                }

                // The existing record with this key was moved up one number by InsertUDFSeq, so
                // the key is free again for the new sequence.
                oRec.Item(1).Value = sFlushID;
                oRec.Item(2).Value = sDesc;

                nFld = oRec.FindField("RUN");

                if (nFld > 0)
                {
                    oRec.Item(nFld).Value = sZone;
                }

                nFld = oRec.FindField("SEQ");

                if (nFld > 0)
                {
                    oRec.Item(nFld).Value = nLPos;
                }

                if (oTable.RecSeek(sFlushID))
                {
                    if (oTable.IsRecDeleted())
                    {
                        oTable.RecallRec();
                    }

                    bAppend = oTable.UpdateRecord(oRec, true, false, false);
                }
                else
                {
                    bAppend = oTable.AppendRecord(oRec);
                }

                if (bAppend)
                {
                    // The count is read before Add, so the text is the new row count. Because all
                    // later entries moved up, the extra row stands for the highest number, while
                    // the inserted sequence takes over the active row's number.
                    var lstItm = lstView.Items.Add(Convert.ToString(lstView.Items.Count + 1));
                    // Here the count is read after Add, so the Tag and description use the new
                    // count as well. Example: with three rows, the new row shows "4" with Tag Z_4.
                    lstItm.Tag = sZone + "_" + lstView.Items.Count;

                    if (lstItm.SubItems.Count > 1)
                    {
                        lstItm.SubItems[1].Text = $"Sequence {lstView.Items.Count}";
                    }
                    else
                    {
                        lstItm.SubItems.Insert(1,
                            new ListViewItem.ListViewSubItem(null, $"Sequence {lstView.Items.Count}"));
                    }

                    if (oTable != null)
                    {
                        oTable.Reset();
                    }

                    oTable = null;

                    // The stamp is incremented before the call, so each load gets a new value; the
                    // data read is that of the inserted key at position nLPos.
                    await ReadSequenceData(sFlushID, nLPos, lstItm, ++_sequenceLoadStamp);
                }
            }
        }
        catch
        {
        }

        if (oTable != null)
        {
            oTable.Reset();
        }
    }

    /// <summary>
    /// Renumbers every sequence record of the zone whose number is at least nCurrentSeq upward by
    /// one. Matching records are copied with new key, description and number into a freshly created
    /// UDFSEQ2 table and deleted from the main table. The main table is then packed and the copies
    /// are written back. Finally the note files are shifted too.
    /// </summary>
    private bool InsertUDFSeq(string sZone, long nCurrentSeq)
    {
        XDBTable oTable = null;
        XDBTable oTableBackup = null;

        try
        {
            oTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFSeq);

            if (oTable == null)
            {
                return false;
            }

            // clear first
            if (File.Exists(CHaPrjSrv.GetPrjDBPath() + "\\UDF\\UDFSEQ2.DBF"))
            {
                // Any leftover scratch table, together with its index file, is removed so that
                // CreateUDFSeqBackupTable can create it again.
                File.Delete(CHaPrjSrv.GetPrjDBPath() + "\\UDF\\UDFSEQ2.DBF");
                File.Delete(CHaPrjSrv.GetPrjDBPath() + "\\UDF\\UDFSEQ2.MDX");
            }

            if (!CreateUDFSeqBackupTable(oTable))
            {
                return false;
            }

            oTableBackup = CHaXDBSrv.Instance.OpenTable(CHaPrjSrv.GetPrjDBPath() + "\\UDF\\UDFSEQ2");

            if (oTableBackup == null)
            {
                return false;
            }

            // Zap empties the scratch table, so only records from this run get merged back.
            oTableBackup.Zap();
            var oRec = new HnRecord();

            long lTemp;
            var nCount = 0;

            if (oTable.RecTop())
            {
                do
                {
                    // The stored zone is upper-cased before the comparison while sZone is not, so
                    // only an upper-case sZone ever matches.
                    if (oTable.FetchRecord(oRec) && oRec.Item(4).ToString().ToUpper() == sZone)
                    {
                        lTemp = oRec.Item(5).ToInt32;

                        // Example: inserting at 2 in zone Z turns Z_2 into Z_3 and Z_3 into Z_4.
                        // Records are moved out instead of renamed in place, so no record with the
                        // old numbering still holds a new key when the copies are written back.
                        if (lTemp >= nCurrentSeq)
                        {
                            oRec.Item(1).Value = sZone + "_" + (lTemp + 1);
                            oRec.Item(2).Value = "Sequence " + (lTemp + 1);
                            oRec.Item(5).Value = lTemp + 1;

                            oTableBackup.AppendRecord(oRec);

                            // delete 
                            oTable.DeleteRec(0);
                            nCount++;
                        }
                    }
                } while (oTable.RecSkip());
            }

            // Pack physically removes the deleted records so the renamed copies can be appended
            // without meeting the old rows again.
            oTable.Pack();
            oTable.Reset();
            oTable = null;

            // update UDFSEQ
            AppendDeletedSeq(oTableBackup);

            // note file from maximun to minimum
            InsertSeqNote(sZone, nCurrentSeq, nCount);
        }
        catch (Exception)
        {
            // The finally block still releases both tables when this false is returned.
            return false;
        }
        finally
        {
            if (oTable != null)
            {
                oTable.Reset();
            }

            oTable = null;

            if (oTableBackup != null)
            {
                oTableBackup.Reset();
            }

            oTableBackup = null;
        }

        // Returns true only when the shift finished without an exception; otherwise false is
        // returned and InsertSeq stops.
        return true;
    }

    /// <summary>
    /// Insert sequence note
    /// </summary>
    private bool InsertSeqNote(string sZone, long nCurrentSeq, int nCount)
    {
        try
        {
            string sNoteFolder;
            sNoteFolder = CHaPrjSrv.GetPrjDBPath() + "\\UDF\\";

            // The loop runs from the highest number down so each copy lands on a name already
            // copied onward. Example: nCurrentSeq 2 and nCount 2 copy Z_4 to Z_5, then Z_3 to Z_4,
            // then Z_2 to Z_3. Files are copied, not moved, so Z_2.txt remains.
            for (var i = nCurrentSeq + nCount; i >= nCurrentSeq; i--)
            {
                if (File.Exists(sNoteFolder + sZone + "_" + i + ".txt"))
                {
                    if (File.Exists(sNoteFolder + sZone + "_" + (i + 1) + ".txt"))
                    {
                        File.Delete(sNoteFolder + sZone + "_" + (i + 1) + ".txt");
                    }

                    File.Copy(sNoteFolder + sZone + "_" + i + ".txt", sNoteFolder + sZone + "_" + (i + 1) + ".txt");
                }
            }

            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Removes sequence nCurrentSeq of the zone and shifts every later sequence down by one. It
    /// uses the same scratch-table round trip as InsertUDFSeq, then moves the note files. The ref
    /// parameters are only read here.
    /// </summary>
    private bool DeleteUDFSeq(ref string sZone, ref int nCurrentSeq)
    {
        // The target record is deleted before the scan, so the scan only meets the records
        // numbered above it.
        mdlHaUDFSrv.DeleteUDFRecord(sZone + "_" + nCurrentSeq, CHaUDFDBSrv.UDFTableInfo.TableInfoUDFSeq);
        XDBTable oTable = null;
        XDBTable oTableBackup = null;

        try
        {
            oTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFSeq);

            if (oTable == null)
            {
                return false;
            }

            // clear first
            if (File.Exists(CHaPrjSrv.GetPrjDBPath() + "\\UDF\\UDFSEQ2.DBF"))
            {
                File.Delete(CHaPrjSrv.GetPrjDBPath() + "\\UDF\\UDFSEQ2.DBF");
                File.Delete(CHaPrjSrv.GetPrjDBPath() + "\\UDF\\UDFSEQ2.MDX");
            }

            if (!CreateUDFSeqBackupTable(oTable))
            {
                return false;
            }

            oTableBackup = CHaXDBSrv.Instance.OpenTable(CHaPrjSrv.GetPrjDBPath() + "\\UDF\\UDFSEQ2");

            if (oTableBackup == null)
            {
                return false;
            }

            oTableBackup.Zap();
            var oRec = new HnRecord();

            var lTemp = 0;
            var nCount = 0;

            if (oTable.RecTop())
            {
                do
                {
                    if (oTable.FetchRecord(oRec) && oRec.Item(4).ToString().ToUpper() == sZone)
                    {
                        lTemp = oRec.Item(5).ToInt32;

                        // Example: deleting 2 turns Z_3 into Z_2 and Z_4 into Z_3.
                        if (lTemp > nCurrentSeq)
                        {
                            oRec.Item(1).Value = sZone + "_" + (lTemp - 1);
                            oRec.Item(2).Value = "Sequence " + (lTemp - 1);
                            oRec.Item(5).Value = lTemp - 1;

                            oTableBackup.AppendRecord(oRec);

                            // delete 
                            oTable.DeleteRec(0);
                            nCount++;
                        }
                    }
                } while (oTable.RecSkip());
            }

            oTable.Pack();
            oTable.Reset();
            oTable = null;

            // update UDFSEQ
            AppendDeletedSeq(oTableBackup);

            DeleteSeqNote(sZone, nCurrentSeq, nCount);
        }
        catch (Exception)
        {
            return false;
        }
        finally
        {
            if (oTable != null)
            {
                oTable.Reset();
            }

            oTable = null;

            if (oTableBackup != null)
            {
                oTableBackup.Reset();
            }

            oTableBackup = null;
        }

        return true;
    }

    /// <summary>
    /// Deletes the removed sequence's note file, then moves each later note down one number. A note
    /// is moved only when its target name is free.
    /// </summary>
    private bool DeleteSeqNote(string sZone, long nCurrentSeq, long nCount)
    {
        try
        {
            string sNoteFolder;
            sNoteFolder = CHaPrjSrv.GetPrjDBPath() + "\\UDF\\";

            if (File.Exists(sNoteFolder + sZone + "_" + nCurrentSeq + ".txt"))
            {
                File.Delete(sNoteFolder + sZone + "_" + nCurrentSeq + ".txt");
            }

            // The loop goes upward because each step frees the name the next one needs. Example:
            // nCurrentSeq 2 and nCount 2 delete Z_2, then move Z_3 to Z_2, then Z_4 to Z_3.
            for (var i = nCurrentSeq + 1; i <= nCurrentSeq + nCount; i++)
            {
                if (File.Exists(sNoteFolder + sZone + "_" + i + ".txt"))
                {
                    if (!File.Exists(sNoteFolder + sZone + "_" + (i - 1) + ".txt"))
                    {
                        File.Copy(sNoteFolder + sZone + "_" + i + ".txt", sNoteFolder + sZone + "_" + (i - 1) + ".txt");
                        File.Delete(sNoteFolder + sZone + "_" + i + ".txt");
                    }
                }
            }
        }
        catch
        {
            return false;
        }

        return true;
    }

    // append UDFSEQ2 at the end of UDFSEQ
    private bool AppendDeletedSeq(XDBTable oTableBackup)
    {
        // Writes every scratch-table record into the sequence table, matching on the trimmed key
        // in field 1. A found key is updated and anything else is appended. The scratch table
        // itself is left open for the caller to release.
        var oTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFSeq);

        if (oTable == null)
        {
            return false;
        }

        var oRec = new HnRecord();

        if (oTableBackup.RecTop())
        {
            do
            {
                if (oTableBackup.FetchRecord(oRec))
                {
                    if (oTable.RecSeek(oRec.Item(1).ToString().Trim()))
                    {
                        oTable.UpdateRecord(oRec);
                    }
                    else
                    {
                        oTable.AppendRecord(oRec);
                    }
                }
            } while (oTableBackup.RecSkip());
        }

        oTable.Reset();
        oTable = null;

        return true;
    }

    /// <summary>
    /// Creates the UDFSEQ2 table in the project's UDF folder with the same field names, types,
    /// lengths and decimals as the given table. The layout is read from a blank record of that
    /// table. Exceptions are reported and give false.
    /// </summary>
    private bool CreateUDFSeqBackupTable(XDBTable oTable)
    {
        var bOK = false;

        var oRec = new HnRecord();
        oTable.BlankRecord(oRec);

        var oInfo = new HnTableInfo();

        try
        {
            for (var i = 1; i <= oRec.Count; i++)
            {
                oInfo.Add(oRec.Item(i).m_strName, oRec.Item(i).m_strName, oRec.Item(i).m_nType, oRec.Item(i).m_nLength,
                    oRec.Item(i).m_nDecimal);
            }

            oInfo.m_sName = "UDFSEQ2";
            oInfo.m_nTotalFields = oRec.Count;
            oInfo.m_nReservedFields = oRec.Count;
            // Total and reserved field counts both equal the source field count, so the copy has
            // no extra fields.
            oInfo.m_bUniqueID = true;

            bOK = CHaXDBSrv.Instance.CreateDBFTable(oInfo, CHaPrjSrv.GetPrjDBPath() + "\\UDF", "UDFSEQ2");
        }
        catch (Exception e)
        {
            CMsgSrv.SysMsg(e.ToString(), CHaMsgInfo.MsgType.eError, CHaMsgInfo.MsgPlace.eBackEnd,
                MsgBoxStyle.ApplicationModal, false, true, "");
            return false;
        }

        return bOK;
    }

    /// <summary>
    /// Renames the zone's valve records numbered nCurrentSeq or higher to the next number and moves
    /// their note files along. The walk starts at the end of the ORDER sort and goes backward. It
    /// returns false, after reporting any exception, if the relation or table cannot be opened or
    /// something throws.
    /// </summary>
    private bool InsertSeqValve(string sZone, int nCurrentSeq)
    {
        var bDone = false;

        try
        {
            bDone = false;

            var oTable = CHaXDBSrv.Instance.GetDBRelate();

            if (oTable == null)
            {
                return bDone;
            }

            if (!oTable.AddFile(mdlHaUDFSrv.OpenUDFTablePath(CHaUDFDBSrv.UDFTableInfo.TableInfoSEQValve)))
            {
                return bDone;
            }

            var oRec = new HnRecord();
            var lTemp = 0;

            var sNoteFolder = CHaPrjSrv.GetPrjDBPath() + "\\UDF\\";

            if (oTable.SetSort("ORDER") && oTable.Bottom())
            {
                do
                {
                    if (oTable.FetchRecord(1, oRec))
                    {
                        lTemp = oRec.Item(5).ToInt32;

                        if (lTemp >= nCurrentSeq)
                        {
                            // Only records whose trimmed, upper-cased key equals zone_number are
                            // renamed. Records of other zones and keys that don't fit this pattern
                            // are skipped.
                            if (CHaStrHandle.StrTrim(oRec.Item(1).Value).ToUpper() == sZone + "_" + lTemp)
                            {
                                oRec.Item(1).Value = sZone + "_" + (lTemp + 1);
                                oTable.UpdateField(1, 1, oRec.Item(1));

                                oRec.Item(5).Value = lTemp + 1;
                                oTable.UpdateField(1, 5, oRec.Item(5));

                                // move note file
                                if (File.Exists(sNoteFolder + sZone + "_" + lTemp + ".txt"))
                                {
                                    // A note is moved only when the next name is free. When the
                                    // ORDER sort rises with the number, the backward walk moves
                                    // the higher notes first, so each target is already vacated.
                                    if (!File.Exists(sNoteFolder + sZone + "_" + (lTemp + 1) + ".txt"))
                                    {
                                        File.Copy(sNoteFolder + sZone + "_" + lTemp + ".txt",
                                            sNoteFolder + sZone + "_" + (lTemp + 1) + ".txt");
                                        File.Delete(sNoteFolder + sZone + "_" + lTemp + ".txt");
                                    }
                                }
                            }
                        }
                    }
                } while (oTable.Skip(-1));
            }

            bDone = true;
            oTable.Reset();

            return bDone;
        }
        catch (Exception e)
        {
            CMsgSrv.SysMsg(e.ToString(), CHaMsgInfo.MsgType.eError, CHaMsgInfo.MsgPlace.eBackEnd,
                MsgBoxStyle.ApplicationModal, false, true, "");
        }

        return bDone;
    }

    /// <summary>
    /// Deletes every valve record keyed to the removed sequence, then renumbers the zone's later
    /// valve records down by one, walking forward through the ORDER sort. Note files are not
    /// touched here; DeleteSeqNote moves them.
    /// </summary>
    private bool DeleteSeqValve(ref string sZone, ref int nCurrentSeq)
    {
        var bDone = false;

        try
        {
            bDone = false;

            // get updated SEQValve.dbf
            mdlHaUDFSrv.DeleteUDFRecords(sZone + "_" + nCurrentSeq,
                CHaUDFDBSrv.UDFTableInfo.TableInfoSEQValve);

            var oTable = CHaXDBSrv.Instance.GetDBRelate();

            if (oTable == null)
            {
                return bDone;
            }

            if (!oTable.AddFile(mdlHaUDFSrv.OpenUDFTablePath(CHaUDFDBSrv.UDFTableInfo
                .TableInfoSEQValve)))
            {
                return bDone;
            }

            var oRec = new HnRecord();
            var lTemp = 0;

            if (oTable.SetSort("ORDER") && oTable.Top())
            {
                do
                {
                    if (oTable.FetchRecord(1, oRec))
                    {
                        lTemp = oRec.Item(5).ToInt32;

                        // Example: after deleting 2, a record Z_3 with number 3 becomes Z_2 with
                        // number 2. Keys that don't match zone_number are left alone.
                        if (lTemp > nCurrentSeq)
                        {
                            if (CHaStrHandle.StrTrim(oRec.Item(1).Value).ToUpper() == sZone + "_" + lTemp)
                            {
                                oRec.Item(1).Value = sZone + "_" + (lTemp - 1);
                                oTable.UpdateField(1, 1, oRec.Item(1));

                                oRec.Item(5).Value = lTemp - 1;
                                oTable.UpdateField(1, 5, oRec.Item(5));
                            }
                        }
                    }
                } while (oTable.Skip(1));
            }

            bDone = true;
            oTable.Reset();

            return bDone;
        }
        catch (Exception e)
        {
            CMsgSrv.SysMsg(e.ToString(), CHaMsgInfo.MsgType.eError, CHaMsgInfo.MsgPlace.eBackEnd,
                MsgBoxStyle.ApplicationModal, false, true, "");
        }

        return bDone;
    }

    /// <summary>
    /// Saves the list order only when the user confirms with OK. The save result is not checked.
    /// </summary>
    private void cmdBatchRun_Click()
    {
        if (Interaction.MsgBox(STR_ABOUT_TO_BATCH_RUN_UDF_SIMULATIONS,
                MsgBoxStyle.OkCancel, STR_CONFIRMATION) == MsgBoxResult.Ok)
        {
            SaveData();
        }
    }

    /// <summary>
    /// The form closes only after a successful save. Otherwise it stays open with a warning, so
    /// unsaved ordering is not lost.
    /// </summary>
    private void cmdClose_Click()
    {
        if (SaveData())
        {
            Close();
        }
        else
        {
            CMsgSrv.SysMsg(STR_COULD_NOT_SAVE_DATA, CHaMsgInfo.MsgType.eWarn, CHaMsgInfo.MsgPlace.fSilent,
                MsgBoxStyle.ApplicationModal, false, true, "");
        }
    }

    /// <summary>
    /// Lets the user edit the selected row's description in a suggestion dialog and stores it under
    /// the key given by the row's displayed text. The list cell is updated only when the table edit
    /// succeeds.
    /// </summary>
    private void EditDescription()
    {
        if (lstView.SelectedItems.Count == 0)
        {
            return;
        }

        var lstItm = lstView.SelectedItems[0];

        var sUDFSeq = lstItm.Text.Trim();
        if (sUDFSeq.Length < 1)
        {
            return;
        }

        var sDescript = "";

        // prepare sDescript to display in the form
        var frm = new frmIDSuggestion
        {
            m_nIDType = 37,
            m_nIDType2 = -1,
            m_bGetDescription = true
        };

        if (lstItm.SubItems.Count > 1)
        {
            // The dialog starts with the current description, when the row has one.
            frm.m_sDescript = lstItm.SubItems[1].Text;
        }

        // If Init fails, no dialog is shown and the empty description is still passed on below.
        if (frm.Init())
        {
            frm.ShowDialog(this);

            if (!frm.m_bOK)
            {
                return;
            }

            sDescript = frm.m_sDescript;
        }

        if (mdlHaUDFSrv.EditUDFDescription(sUDFSeq, CHaUDFDBSrv.UDFTableInfo.TableInfoUDFSeq,
                sDescript))
        {
            if (lstItm.SubItems.Count > 1)
            {
                lstItm.SubItems[1].Text = sDescript;
            }
            else
            {
                lstItm.SubItems.Insert(1, new ListViewItem.ListViewSubItem(null, sDescript));
            }
        }
    }

    /// <summary>
    /// Adds each comma-separated pipe ID from the text box to the pipe list. The text is consumed
    /// token by token until nothing is left, and empty tokens are ignored.
    /// </summary>
    public void cmdAddPipe_Click(object eventSender, EventArgs eventArgs)
    {
        string sPipeIDs;
        sPipeIDs = txtPipe.Text.Trim();

        if (sPipeIDs.Length < 1)
        {
            return;
        }

        var oTok = new CHaStrHandle();
        string sSingle;

        int i;
        var bFound = false;

        while (sPipeIDs.Length > 0)
        {
            sSingle = oTok.GetFirstToken(sPipeIDs, ",");

            if (sSingle.Length > 0)
            {
                bFound = false;
                // Duplicates are skipped by an exact, case-sensitive comparison. Example:
                // "P1,P2,P1" adds P1 and P2 once each.
                for (i = 0; i <= lstPipe.Items.Count - 1; i++)
                {
                    if (sSingle == lstPipe.Items[i].ToString())
                    {
                        bFound = true;
                        break;
                    }
                }

                if (!bFound)
                {
                    lstPipe.Items.Add(sSingle);
                }
            }

            sPipeIDs = oTok.AfterFirstToken(sPipeIDs, ",");
        }
    }

    /// <summary>
    /// Puts the entered valve text into the first empty row of the grid's first column and sets
    /// that row's combo to item 1. It stops early if a row's first comma token already matches the
    /// entered one, ignoring case. If the grid is full, nothing is added.
    /// </summary>
    public void cmdAddValve_Click(object eventSender, EventArgs eventArgs)
    {
        string sValveID;
        sValveID = txtValve.Text.Trim();

        if (sValveID.Length < 1)
        {
            return;
        }

        var oTok = new CHaStrHandle();
        var sValveIDOnly = Strings.UCase(oTok.GetFirstToken(sValveID, ","));

        string sInList;
        int i;

        spdValveOp.Col = 1;

        for (i = 1; i <= spdValveOp.MaxRows; i++)
        {
            spdValveOp.Row = i;

            sInList = CHaStrHandle.StrTrim(spdValveOp.Value);
            if (sInList.Length < 1)
            {
                // The whole entered text is stored, not just its first token, while later lookups
                // compare only the first token.
                spdValveOp.Value = sValveID;
                spdValveOp.Col = 2;
                spdValveOp.TypeComboBoxCurSel = 1;
                break;
            }
            else
            {
                sInList = Strings.UCase(oTok.GetFirstToken(sInList, ","));

                if (sInList == sValveIDOnly)
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Fills the valve-operation grid from row 1. Unless bCloseOnly is set, each valve ID in the
    /// close-valve table that is not in the exclude list gets combo item 0. Each entry of the
    /// exclude list is then appended with combo item 1. Rows below the last one written are not
    /// cleared.
    /// </summary>
    private void SetVavleStatus(Obvebex.Common.HnStrList oExcludeValveList, bool bCloseOnly)
    {
        XDBTable oTable = null;

        if (!bCloseOnly)
        {
            oTable = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoCloseVlv);
            if (oTable == null)
            {
                if (Information.Err().Number != 0)
                {
                    CMsgSrv.SysMsg(Information.Err().Description, CHaMsgInfo.MsgType.eError, CHaMsgInfo.MsgPlace.eBackEnd,
                        MsgBoxStyle.ApplicationModal, false, true, "");
                }

                return;
            }
        }

        var oFld = new HnField();
        string sValveID;
        int i;
        var j = 0;

        j = 0;
        // The short-circuit on bCloseOnly keeps RecTop from being called on the table, which is
        // never opened in that mode.
        if (!bCloseOnly && oTable.RecTop())
        {
            do
            {
                oTable.FetchField(1, oFld);
                sValveID = CHaStrHandle.StrTrim(oFld.Value);

                if (sValveID.Length > 0)
                {
                    // A Find result below 1 means the valve is not in the exclude list. Example:
                    // table A, B, C with exclude {B} gives rows A→0, C→0, B→1.
                    if (oExcludeValveList.Find(sValveID) < 1)
                    {
                        j++;

                        spdValveOp.Row = j;
                        spdValveOp.Col = 1;
                        spdValveOp.Value = sValveID;
                        spdValveOp.Col = 2;
                        spdValveOp.TypeComboBoxCurSel = 0;
                    }
                }
            } while (oTable.RecSkip());
        }

        // With bCloseOnly set, j is still 0 here, so the exclude list starts at row 1.
        for (i = 1; i <= oExcludeValveList.Count; i++)
        {
            j++;

            spdValveOp.Row = j;
            spdValveOp.Col = 1;
            spdValveOp.Value = oExcludeValveList.Item(i).Str;
            spdValveOp.Col = 2;
            spdValveOp.TypeComboBoxCurSel = 1;
        }

        if (oTable != null)
        {
            oTable.Reset();
        }

        oTable = null;
    }
}
