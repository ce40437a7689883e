/*
 * Keeps two record tables, one for nodes and one for links, in step with map features and writes
 * each feature's membership back onto its type value. Add and Remove write or delete records for
 * the features under a cursor and then retag those features. CB2MO rebuilds the type values of
 * every model layer from the tables, either row by row or through bulk UPDATE statements, as the
 * static UseSQL flag chooses. Reset and ResetDspEx clear the tables or retag by filter. The
 * IsDomain setter picks which tables all of these methods open and how they classify features, so
 * it must be assigned before any of them runs. Each retag is followed by saving project edits and
 * rebuilding the MOID attribute index.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Core.Data.DDL;
using ArcGIS.Core.Geometry;
using ArcGIS.Core.Internal.CIM;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Editing;
using ArcGIS.Desktop.Editing.Templates;
using ArcGIS.Desktop.Extensions;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common.Interfaces;
using Obvebex.DataAccess;
using Obvebex.HaSrvReg;
using Microsoft.VisualBasic;
using Newtonsoft.Json.Linq;

namespace Obvebex.Common.Core
{
    /// <summary>
    /// Derives from CHaBase, whose static AppType and ModelSrv are read throughout, and implements
    /// IHaSrvCBAo. Instance state is only the mode flag and the two table numbers. One instance
    /// therefore works in either domain or non-domain mode at a time and switches only when
    /// IsDomain is assigned.
    /// </summary>
    public class CHaSrvCBAo : CHaBase, IHaSrvCBAo
    {
        /// <summary>
        /// Static, so it is shared by every instance. When true, CB2MO uses CB2MOEx1 and
        /// UpdateMOType sends a single UPDATE statement. When false, both fall back to reading rows
        /// and editing them one by one inside an edit operation.
        /// </summary>
        public static bool UseSQL { get; set; } = true;

        /// <summary>
        /// Table number opened for node records. It holds 0 until IsDomain is assigned, then 19 in
        /// domain mode or 6 otherwise.
        /// </summary>
        public int m_nNodeTable;

        /// <summary>
        /// Link counterpart of m_nNodeTable: 18 in domain mode, 3 otherwise, and 0 before IsDomain
        /// is set.
        /// </summary>
        public int m_nLinkTable;

        /// <summary>
        /// Read directly by every method to choose its classification rules. Only the IsDomain
        /// setter keeps it consistent with the two table numbers.
        /// </summary>
        public bool m_bIsDomain;
        /// <summary>
        /// Write-only switch that sets the flag and both table numbers together, so the mode should
        /// be changed here rather than through the public fields. The non-domain numbers 6 and 3
        /// are the same tables that Remove and CB2MOEx open as active tables when domain mode needs
        /// an active check.
        /// </summary>
        public bool IsDomain
        {
            set
            {
                m_bIsDomain = value;
                if (value)
                {
                    m_nNodeTable = 19;
                    m_nLinkTable = 18;
                }
                else
                {
                    m_nNodeTable = 6;
                    m_nLinkTable = 3;
                }
            }
        }
        /// <summary>
        /// Records every feature from the cursor in the node or link table and, when bUpdateFeature
        /// is true, retags the features whose type value does not yet match. A null or empty cursor
        /// returns false. Otherwise the result is true whenever no exception escapes, including
        /// when the table cannot be opened or blanked, in which case nothing is written. Exceptions
        /// are shown through CMsgSrv and yield false. The caller owns the cursor; this method only
        /// advances it.
        /// </summary>
        public async Task<bool> Add(bool bIsNode, BasicFeatureLayer pFeatureLayer, RowCursor pFeatureCursor, bool bUpdateFeature)
        {
            return await QueuedTask.Run(async () =>
            {
                bool returnValue = false;
                returnValue = false;
                if (pFeatureCursor is null)
                {
                    return returnValue;
                }

                returnValue = false;
                if (pFeatureCursor is null)
                {
                    return returnValue;
                }

                // The cursor is advanced once here so the do-while below can handle the current
                // row before moving on. An empty cursor exits with false.
                if (!pFeatureCursor.MoveNext())
                {
                    return returnValue;
                }

                XDBTable oTable = null;
                bool OK;
                string sOID;
                int nID;
                // A single record buffer is blanked from the table's layout and reused for every
                // row. Only field 1 is set per feature.
                HnRecord pRec = new HnRecord();

                try
                {
                    // The mode decides the table: a node cursor opens table 19 in domain mode and
                    // table 6 otherwise.
                    nID = bIsNode ? m_nNodeTable : m_nLinkTable;
                    oTable = CHaXDBSrv.Instance.OpenTableEx(nID);
                    OK = oTable is not null;
                    if (OK)
                    {
                        OK = oTable.BlankRecord(pRec);
                    }

                    if (OK)
                    {
                        bool bUpdateFeat = false;
                        List<long> oActiveOIDSet = new List<long>();

                        bUpdateFeat = false;
                        do
                        {
                            Row pFeature = pFeatureCursor.Current;

                            // Field index 2 of the row supplies the key, which is used both for
                            // the seek and for field 1 of the record.
                            sOID = System.Convert.ToString(pFeature[2]);
                            OK = true;
                            pRec.Item(1).Value = sOID;
                            // There are three outcomes. A key that exists but is flagged deleted
                            // is recalled without rewriting it, a live key is updated from the
                            // buffer, and a missing key is appended. A failed update or append
                            // only skips the retag check for this row; the loop carries on.
                            if (oTable.RecSeek(sOID))
                            {
                                if (oTable.IsRecDeleted())
                                {
                                    oTable.RecallRec();
                                }
                                else
                                {
                                    OK = oTable.UpdateRecord(pRec);
                                }
                            }
                            else
                            {
                                OK = oTable.AppendRecord(pRec);
                            }

                            // Retag candidates are collected only when the caller asked for them
                            // and this row's write succeeded. A recall leaves OK at true, so it
                            // always counts as success.
                            if (OK && bUpdateFeature)
                            {
                                // Domain mode retags anything not already of the domain type.
                                // Non-domain mode retags anything that is neither domain nor
                                // active, so a domain-tagged feature is never demoted here. A null
                                // type value always qualifies.
                                if (m_bIsDomain)
                                {
                                    if (pFeature[3] is null)
                                    {
                                        oActiveOIDSet.Add(pFeature.GetObjectID());
                                        bUpdateFeat = true;
                                    }
                                    else if (pFeature[3].ToString() != GlobalConst.TYPE_DOMAIN(CHaBase.AppType))
                                    {
                                        oActiveOIDSet.Add(pFeature.GetObjectID());
                                        bUpdateFeat = true;
                                    }
                                }
                                else
                                {
                                    if (pFeature[3] is null)
                                    {
                                        oActiveOIDSet.Add(pFeature.GetObjectID());
                                        bUpdateFeat = true;
                                    }
                                    else if (pFeature[3].ToString() != GlobalConst.TYPE_DOMAIN(CHaBase.AppType) && pFeature[3].ToString() != GlobalConst.TYPE_ACTIVE(CHaBase.AppType))
                                    {
                                        oActiveOIDSet.Add(pFeature.GetObjectID());
                                        bUpdateFeat = true;
                                    }
                                }
                            }
                        } while (pFeatureCursor.MoveNext());

                        // bUpdateFeat is only set together with a list entry, so the Count check
                        // always passes inside this block. Saving comes before the MOID index
                        // rebuild, the same order used by every other retag path in this class.
                        if (bUpdateFeat)
                        {
                            if (oActiveOIDSet.Count > 0)
                            {
                                if (m_bIsDomain)
                                {
                                    // For example, in domain mode a cursor of three rows, one of
                                    // them already domain-typed, yields two object ids, which are
                                    // retagged in one call.
                                    await UpdateMOType(pFeatureLayer as FeatureLayer, oActiveOIDSet, GlobalConst.TYPE_DOMAIN(CHaBase.AppType));
                                }
                                else
                                {
                                    await UpdateMOType(pFeatureLayer as FeatureLayer, oActiveOIDSet, GlobalConst.TYPE_ACTIVE(CHaBase.AppType));
                                }
                            }

                            await Project.Current.SaveEditsAsync();
                            await UpdateAttributeIndex(pFeatureLayer as FeatureLayer);
                        }
                    }

                    returnValue = true;
                }
                catch (Exception ex)
                {
                    // Errors are reported to both message places and leave the result at false.
                    CMsgSrv.SysMsg(ex.ToString(), CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.BOTH, MsgBoxStyle.Information);
                }
                finally
                {
                    // Runs on every exit from the try block, so an opened table is always Reset,
                    // including after an exception.
                    if (oTable is not null)
                    {
                        oTable.Reset();
                    }

                    oTable = null;
                    pRec = null;
                }

                return returnValue;
            });
        }

        /// <summary>
        /// Deletes the records for the cursor's features from the node or link table and retags
        /// those features to match their new state. Unlike Add, it always retags and has no flag to
        /// skip that step. Exceptions go only to trace output and return false. A null or empty
        /// cursor returns false; otherwise the result is true, even when a table could not be
        /// opened.
        /// </summary>
        public async Task<bool> Remove(bool bIsNode, BasicFeatureLayer pFeatureLayer, RowCursor pFeatureCursor)
        {
            return await QueuedTask.Run(async () =>
            {
                bool returnValue = false;
                XDBTable oTable = null;
                XDBTable oActTable = null;
                try
                {
                    returnValue = false;

                    if (pFeatureCursor is null)
                    {
                        return returnValue;
                    }

                    if (!pFeatureCursor.MoveNext())
                    {
                        return returnValue;
                    }

                    bool OK;
                    string sOID;
                    int nID;
                    HnRecord pRec = new HnRecord();
                    nID = bIsNode ? m_nNodeTable : m_nLinkTable;
                    oTable = CHaXDBSrv.Instance.OpenTableEx(nID);
                    OK = oTable is not null;
                    if (OK)
                    {
                        OK = oTable.BlankRecord(pRec);
                    }

                    // An active check is needed only in domain mode when the facility domain is
                    // not the full network. Then the non-domain table (6 for nodes, 3 for links)
                    // is opened so each removed feature can fall back to active or inactive
                    // depending on whether its key is listed there.
                    bool bCheckActive = false;
                    if (OK)
                    {
                        bCheckActive = false;
                        if (m_bIsDomain)
                        {
                            if (!CHaFacilityDomainSrv.Instance.IsFullNetwork())
                            {
                                bCheckActive = true;
                            }
                        }

                        if (bCheckActive)
                        {
                            oActTable = CHaXDBSrv.Instance.OpenTableEx(bIsNode ? 6 : 3);
                            OK = oActTable is not null;
                        }
                    }

                    if (OK)
                    {
                        bool bUpdateFeat = false;
                        List<long> oActiveOIDSet = new List<long>();
                        List<long> oInactiveOIDSet = new List<long>();

                        bUpdateFeat = false;
                        do
                        {
                            Row pFeature = pFeatureCursor.Current;

                            sOID = System.Convert.ToString(pFeature[2]);

                            // A key with no record is not deleted, but it still goes through the
                            // retag rules below.
                            if (oTable.RecSeek(sOID))
                            {
                                oTable.DeleteRec();
                            }

                            // Domain mode with the active check: the feature becomes active if the
                            // active table holds its key, otherwise inactive. Domain mode without
                            // the check: it becomes active. Non-domain mode: it becomes inactive
                            // unless it is already inactive or carries the domain type. In every
                            // case a feature that already holds its target type is left out.
                            if (m_bIsDomain)
                            {
                                if (bCheckActive)
                                {
                                    if (oActTable.RecSeek(sOID))
                                    {
                                        // The null-conditional turns a null type value into null,
                                        // which compares unequal to the target, so untyped
                                        // features are always included.
                                        if (pFeature[3]?.ToString() != GlobalConst.TYPE_ACTIVE(CHaBase.AppType))
                                        {
                                            oActiveOIDSet.Add(pFeature.GetObjectID());
                                            bUpdateFeat = true;
                                        }
                                    }
                                    else if (pFeature[3]?.ToString() != GlobalConst.TYPE_INACTIVE(CHaBase.AppType))
                                    {
                                        oInactiveOIDSet.Add(pFeature.GetObjectID());
                                        bUpdateFeat = true;
                                    }
                                }
                                else if (pFeature[3]?.ToString() != GlobalConst.TYPE_ACTIVE(CHaBase.AppType))
                                {
                                    oActiveOIDSet.Add(pFeature.GetObjectID());
                                    bUpdateFeat = true;
                                }
                            }
                            else
                            {
                                if (pFeature[3] is null)
                                {
                                    oInactiveOIDSet.Add(pFeature.GetObjectID());
                                    bUpdateFeat = true;
                                }
                                else if (pFeature[3].ToString() != GlobalConst.TYPE_DOMAIN(CHaBase.AppType) && pFeature[3].ToString() != GlobalConst.TYPE_INACTIVE(CHaBase.AppType))
                                {
                                    oInactiveOIDSet.Add(pFeature.GetObjectID());
                                    bUpdateFeat = true;
                                }
                            }
                        } while (pFeatureCursor.MoveNext());

                        if (bUpdateFeat)
                        {
                            if (oActiveOIDSet.Count > 0)
                            {
                                await UpdateMOType(pFeatureLayer as FeatureLayer, oActiveOIDSet, GlobalConst.TYPE_ACTIVE(CHaBase.AppType));
                            }

                            if (oInactiveOIDSet.Count > 0)
                            {
                                await UpdateMOType(pFeatureLayer as FeatureLayer, oInactiveOIDSet, GlobalConst.TYPE_INACTIVE(CHaBase.AppType));
                            }

                            await Project.Current.SaveEditsAsync();
                            await UpdateAttributeIndex(pFeatureLayer as FeatureLayer);
                        }

                        // Pack runs once per call after all deletions, even when no feature needed
                        // retagging.
                        oTable.Pack();
                    }

                    returnValue = true;
                }
                catch (Exception ex)
                {
                    // Only trace output records the failure; no message is shown to the user.
                    System.Diagnostics.Trace.WriteLine(ex.ToString());
                }
                finally
                {
                    if (oTable is not null)
                    {
                        oTable.Reset();
                    }

                    oTable = null;
                    if (oActTable is not null)
                    {
                        oActTable.Reset();
                    }

                    oActTable = null;
                }

                return returnValue;
            });
        }
        /// <summary>
        /// Empties both the node and link tables of the current mode, retags the display through
        /// ResetDspEx, and then posts a confirmation whose text depends on the mode. Being async
        /// void, it returns to its caller at the first incomplete await. The caller cannot await it
        /// or see its outcome, and the message appears only after ResetDspEx finishes.
        /// </summary>
        public async void Reset(bool bDeactivate, Map pMap)
        {
            ResetCb(true);
            ResetCb(false);
            await ResetDspEx(pMap, bDeactivate);
            if (m_bIsDomain)
            {
                CMsgSrv.SysMsg("Domain Cleared.", CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.BOTH, MsgBoxStyle.OkCancel);
            }
            else
            {
                CMsgSrv.SysMsg("All Facilities Reset.", CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.BOTH, MsgBoxStyle.OkCancel);
            }
        }

        /// <summary>
        /// Empties the node or link table of the current mode with Zap. Any exception is swallowed,
        /// so the caller cannot tell a failure from success.
        /// </summary>
        public void ResetCb(bool bIsNode)
        {
            XDBTable oTable = null;
            try
            {
                oTable = CHaXDBSrv.Instance.OpenTableEx(bIsNode ? m_nNodeTable : m_nLinkTable);
                if (oTable is not null)
                {
                    oTable.Zap();
                }

                return;
            }
            catch
            {
            }
            finally
            {
                // Also runs after the return above, so an opened table is always Reset.
                if (oTable is not null)
                {
                    oTable.Reset();
                }

                oTable = null;
            }
        }

        /// <summary>
        /// Rebuilds the type values of all model layers in the focus map from the current tables,
        /// nodes first and then links. Errors are shown with a "DB to Map" prefix. Returns quietly
        /// when there is no focus map.
        /// </summary>
        public async System.Threading.Tasks.Task CB2MO(bool bReset)
        {
            try
            {
                bool bFullNetwork = false;
                // The full-network check is only made outside domain mode, because only the
                // shortcut below uses it.
                if (!m_bIsDomain)
                {
                    bFullNetwork = CHaFacilityDomainSrv.Instance.IsFullNetwork();
                }

                Map pMap = CHaMapBaseSrv.Instance.GetAoFocusMap();
                if (pMap is null)
                {
                    return;
                }

                // Shortcut path: for example, bReset true, IsDomain false and a full network call
                // ResetDspEx(pMap, false), which retags the MOTYPE=2 rows as active, and return
                // without reading the tables. In domain mode the tables are always read.
                if (bReset & !m_bIsDomain & bFullNetwork)
                {
                    await ResetDspEx(pMap, false);
                    return;
                }

                // Both passes run in sequence, and a link pass starts only after the node pass has
                // finished.
                if (UseSQL)
                {
                    await CB2MOEx1(pMap, true);
                    await CB2MOEx1(pMap, false);
                }
                else
                {
                    await CB2MOEx(pMap, true);
                    await CB2MOEx(pMap, false);
                }
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("DB to Map: " + ex.ToString(), CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.BOTH, MsgBoxStyle.Information);
            }
        }
        /// <summary>
        /// Row-by-row rebuild for one element kind. It scans every feature of each matching layer,
        /// decides each feature's target type from the tables, and applies at most three
        /// UpdateMOType calls per layer. Features already at their target are skipped, so a layer
        /// with no change gets no save or index rebuild.
        /// </summary>
        private async System.Threading.Tasks.Task CB2MOEx(Map pMap, bool bIsNode)
        {
            await QueuedTask.Run(async () =>
            {
                XDBTable oActTable = null;
                XDBTable oTable = null;
                try
                {
                    oTable = CHaXDBSrv.Instance.OpenTableEx(bIsNode ? m_nNodeTable : m_nLinkTable);

                    if (oTable is null)
                    {
                        return;
                    }

                    bool bCheckActive = false;
                    // The active table is needed only for a domain that is not the full network,
                    // the same condition Remove uses.
                    if (m_bIsDomain && !CHaFacilityDomainSrv.Instance.IsFullNetwork())
                    {
                        bCheckActive = true;
                    }

                    if (bCheckActive)
                    {
                        oActTable = CHaXDBSrv.Instance.OpenTableEx(bIsNode ? 6 : 3);
                        if (oActTable is null)
                        {
                            return;
                        }
                    }

                    Row pFeature = null;
                    string sType_Domain = GlobalConst.TYPE_DOMAIN(CHaBase.AppType);
                    string sType_Active = GlobalConst.TYPE_ACTIVE(CHaBase.AppType);
                    string sType_InActive = GlobalConst.TYPE_INACTIVE(CHaBase.AppType);
                    // Element types 0 through 5 are visited. Only types the model service places
                    // in the same kind (node or link) as this pass are processed, and types with
                    // no layer in the map are skipped.
                    for (int i = 0, loopTo = 5; i <= loopTo; i++)
                    {
                        if (bIsNode == CHaBase.ModelSrv.IsNodeElm(i))
                        {
                            BasicFeatureLayer pFeatureLayer = (BasicFeatureLayer)CHaModelBaseSrv.Instance.GetLayerByElmType(pMap, i);
                            if (pFeatureLayer is null)
                            {
                                continue;
                            }

                            RowCursor pFeatureCursor = pFeatureLayer.Search();
                            List<long> pActivOIDSet = new List<long>();
                            List<long> pInactiveOIDSet = new List<long>();
                            List<long> pDomainOIDSet = new List<long>();

                            while (pFeatureCursor.MoveNext())
                            {
                                pFeature = pFeatureCursor.Current;
                                // Rows whose key field is DBNull or empty are left untouched.
                                if (!Convert.IsDBNull(pFeature[2]))
                                {
                                    var id = Convert.ToString(pFeature[2]);
                                    if (string.IsNullOrEmpty(id))
                                    {
                                        continue;
                                    }

                                    // Key found in the mode's table: domain mode targets domain,
                                    // and non-domain mode targets active unless the feature is
                                    // already domain-typed. Key absent in domain mode with the
                                    // active check: active if the active table holds the key,
                                    // otherwise inactive. Key absent in domain mode without the
                                    // check: active. Key absent in non-domain mode: inactive
                                    // unless already domain-typed. Null and DBNull type values
                                    // always count as needing a change.
                                    if (oTable.RecSeek(id))
                                    {
                                        if (m_bIsDomain)
                                        {
                                            if (pFeature[3] is null || Convert.IsDBNull(pFeature[3]))
                                            {
                                                pDomainOIDSet.Add(pFeature.GetObjectID());
                                            }
                                            else if (pFeature[3].ToString() != sType_Domain)
                                            {
                                                pDomainOIDSet.Add(pFeature.GetObjectID());
                                            }
                                        }
                                        else if (pFeature[3] is null || Convert.IsDBNull(pFeature[3]))
                                        {
                                            pActivOIDSet.Add(pFeature.GetObjectID());
                                        }
                                        else  if (pFeature[3].ToString() != sType_Domain && pFeature[3].ToString() != sType_Active)
                                        {
                                            pActivOIDSet.Add(pFeature.GetObjectID());
                                        }
                                    }
                                    else if (m_bIsDomain)
                                    {
                                        if (bCheckActive)
                                        {
                                            if (oActTable.RecSeek(id))
                                            {
                                                if (pFeature[3] is null || Convert.IsDBNull(pFeature[3]))
                                                {
                                                    pActivOIDSet.Add(pFeature.GetObjectID());
                                                }
                                                else if (pFeature[3].ToString() != sType_Active)
                                                {
                                                    pActivOIDSet.Add(pFeature.GetObjectID());
                                                }
                                            }
                                            else if (pFeature[3] is null || Convert.IsDBNull(pFeature[3]))
                                            {
                                                pInactiveOIDSet.Add(pFeature.GetObjectID());
                                            }
                                            else  if (pFeature[3].ToString() != sType_InActive)
                                            {
                                                pInactiveOIDSet.Add(pFeature.GetObjectID());
                                            }
                                        }
                                        else
                                        {
                                            // sType stays empty when the field is null or DBNull,
                                            // which sends such features to the active list.
                                            var sType = "";
                                            if (!Convert.IsDBNull(pFeature[3]) && pFeature[3] != null)
                                            {
                                                sType = pFeature[3].ToString();
                                            }
                                            if (string.IsNullOrEmpty(sType))
                                            {
                                                pActivOIDSet.Add(pFeature.GetObjectID());
                                            }
                                            else  if (pFeature[3].ToString() != sType_Active)
                                            {
                                                pActivOIDSet.Add(pFeature.GetObjectID());
                                            }
                                        }
                                    }
                                    else if (pFeature[3] is null || Convert.IsDBNull(pFeature[3]))
                                    {
                                        pInactiveOIDSet.Add(pFeature.GetObjectID());
                                    }
                                    else if (pFeature[3].ToString() != sType_Domain && pFeature[3].ToString() != sType_InActive)
                                    {
                                        pInactiveOIDSet.Add(pFeature.GetObjectID());
                                    }
                                }
                            }

                            // The cursor and the last row read are disposed before any edits are
                            // applied to the layer.
                            if (pFeatureCursor is not null)
                            {
                                pFeatureCursor.Dispose();
                            }

                            pFeatureCursor = null;
                            if (pFeature is not null)
                            {
                                pFeature.Dispose();
                            }

                            pFeature = null;
                            // Each feature lands in at most one of the three lists, so the order
                            // of these calls does not change any feature's final type. Save and
                            // index rebuild happen once per layer, and only when something
                            // changed.
                            var bUpdateDsp = false;
                            if (pDomainOIDSet.Count > 0)
                            {
                                await UpdateMOType(pFeatureLayer as FeatureLayer, pDomainOIDSet, GlobalConst.TYPE_DOMAIN(CHaBase.AppType));
                                bUpdateDsp = true;
                            }

                            if (pActivOIDSet.Count > 0)
                            {
                                await UpdateMOType(pFeatureLayer as FeatureLayer, pActivOIDSet, GlobalConst.TYPE_ACTIVE(CHaBase.AppType));
                                bUpdateDsp = true;
                            }

                            if (pInactiveOIDSet.Count > 0)
                            {
                                await UpdateMOType(pFeatureLayer as FeatureLayer, pInactiveOIDSet, GlobalConst.TYPE_INACTIVE(CHaBase.AppType));
                                bUpdateDsp = true;
                            }

                            if (bUpdateDsp)
                            {
                                await Project.Current.SaveEditsAsync();
                                await UpdateAttributeIndex(pFeatureLayer as FeatureLayer);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    CMsgSrv.SysMsg(ex.ToString(), CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.BOTH, MsgBoxStyle.Information);
                }
                finally
                {
                    if (oTable is not null)
                    {
                        oTable.Reset();
                    }

                    oTable = null;
                    if (oActTable is not null)
                    {
                        oActTable.Reset();
                    }

                    oActTable = null;
                }
            });
        }

        /// <summary>
        /// Statement-based rebuild for one element kind. It loads the key sets from the tables into
        /// memory, then sends UPDATE statements per layer so the database changes all matching rows
        /// at once. Unlike CB2MOEx, it saves, reindexes and redraws every processed layer even when
        /// no row changes.
        /// </summary>
        private async System.Threading.Tasks.Task CB2MOEx1(Map pMap, bool bIsNode)
        {
            await QueuedTask.Run(async () =>
            {
                XDBTable oActTable = null;
                XDBTable oTable = null;
                try
                {
                    oTable = CHaXDBSrv.Instance.OpenTableEx(bIsNode ? m_nNodeTable : m_nLinkTable);

                    if (oTable is null)
                    {
                        return;
                    }

                    bool bCheckActive = false;
                    if (m_bIsDomain && !CHaFacilityDomainSrv.Instance.IsFullNetwork())
                    {
                        bCheckActive = true;
                    }

                    // Keys are held as trimmed strings and matched against the MOID column. The
                    // HashSet drops duplicate keys.
                    HashSet<string> pActivOIDSet = new HashSet<string>();
                    HashSet<string> pDomainOIDSet = new HashSet<string>();

                    HnRecord hnRecord = new HnRecord();
                    string oid;

                    if (bCheckActive)
                    {
                        oActTable = CHaXDBSrv.Instance.OpenTableEx(bIsNode ? 6 : 3);
                        if (oActTable is null)
                        {
                            return;
                        }

                        // The loop starts with RecTop and moves on with RecSkip(1), stopping when
                        // either returns false. The same buffer is reused for every fetch.
                        var hasRecords = oActTable.RecTop();
                        while (hasRecords)
                        {
                            oActTable.FetchRecord(hnRecord);
                            pActivOIDSet.Add(hnRecord.GetID().Trim());
                            hasRecords = oActTable.RecSkip(1);
                        }
                    }

                    hnRecord.Reset();
                    // Every key in the mode's table is added to the domain set and removed from
                    // the active set, so the two sets are disjoint and a key found in both tables
                    // counts only as domain. For example, active table {A,B} and mode table {B,C}
                    // give active {A} and domain {B,C}.
                    var hasRecords1 = oTable.RecTop();
                    while (hasRecords1)
                    {
                        oTable.FetchRecord(hnRecord);
                        oid = hnRecord.GetID().Trim();
                        pDomainOIDSet.Add(oid);
                        pActivOIDSet.Remove(oid);
                        hasRecords1 = oTable.RecSkip(1);
                    }

                    string sType_Domain = GlobalConst.TYPE_DOMAIN(CHaBase.AppType);
                    string sType_Active = GlobalConst.TYPE_ACTIVE(CHaBase.AppType);
                    string sType_InActive = GlobalConst.TYPE_INACTIVE(CHaBase.AppType);

                    for (int i = 0, loopTo = 5; i <= loopTo; i++)
                    {
                        if (bIsNode == CHaBase.ModelSrv.IsNodeElm(i))
                        {
                            // Layers are cast to FeatureLayer because the statement, index and
                            // redraw steps below take one. The layer's Name is used as the table
                            // name in every statement, so it must match the table in the layer's
                            // geodatabase.
                            FeatureLayer pFeatureLayer = (FeatureLayer)CHaModelBaseSrv.Instance.GetLayerByElmType(pMap, i);
                            if (pFeatureLayer is null)
                            {
                                continue;
                            }

                            var values = string.Empty;
                            string sql = string.Empty;
                            if (m_bIsDomain)
                            {
                                if (pDomainOIDSet.Any())
                                {
                                    // Each key becomes an SQL string literal with embedded single
                                    // quotes doubled, so O'K turns into 'O''K'. The type values
                                    // are inserted unquoted, so their text must already be a valid
                                    // literal for the MOTYPE column.
                                    values = string.Join(",", pDomainOIDSet.Select(value => $"'{value.Replace("'", "''")}'"));

                                    // Construct an SQL update statement
                                    sql = $"UPDATE {pFeatureLayer.Name} SET MOTYPE = {sType_Domain} WHERE (MOTYPE IS NULL OR MOTYPE <> {sType_Domain}) AND MOID IN ({values})";
                                    await ExecuteStatement(pFeatureLayer, sql);
                                }

                                // With the active check there are three passes: domain keys to
                                // domain, active keys to active, and every other row to inactive.
                                // Each WHERE clause excludes rows already at its target value.
                                if (bCheckActive)
                                {
                                    if (pActivOIDSet.Any())
                                    {
                                        values = string.Join(",", pActivOIDSet.Select(value => $"'{value.Replace("'", "''")}'"));

                                        // Construct an SQL update statement
                                        sql = $"UPDATE {pFeatureLayer.Name} SET MOTYPE = {sType_Active} WHERE (MOTYPE IS NULL OR MOTYPE <> {sType_Active}) AND MOID IN ({values})";
                                        await ExecuteStatement(pFeatureLayer, sql);
                                    }

                                    // update the rest to inactive
                                    sql = $"UPDATE {pFeatureLayer.Name} SET MOTYPE = {sType_InActive} WHERE (MOTYPE IS NULL OR MOTYPE <> {sType_InActive})";
                                    // When both sets are empty, the NOT IN clause is left out and
                                    // every row not already inactive becomes inactive.
                                    if (pDomainOIDSet.Any() || pActivOIDSet.Any())
                                    {
                                        values = string.Join(",", (pDomainOIDSet.Concat(pActivOIDSet)).Select(value => $"'{value.Replace("'", "''")}'"));
                                        sql += $" AND MOID NOT IN ({values})";
                                    }

                                    await ExecuteStatement(pFeatureLayer, sql);
                                }
                                else
                                {
                                    // Full-network domain: rows not in the domain set become
                                    // active. values still holds the quoted domain list built
                                    // above. When the domain set is empty it is empty too, and
                                    // then every row not already active is set active.
                                    sql = $"UPDATE {pFeatureLayer.Name} SET MOTYPE = {sType_Active} WHERE (MOTYPE IS NULL OR MOTYPE <> {sType_Active})";
                                    if (!string.IsNullOrWhiteSpace(values))
                                    {
                                        sql += $" AND MOID NOT IN ({values})";
                                    }

                                    await ExecuteStatement(pFeatureLayer, sql);
                                }
                            }
                            else
                            {
                                // update all to inactive
                                sql = $"UPDATE {pFeatureLayer.Name} SET MOTYPE = {sType_InActive} WHERE MOTYPE = {sType_Active}";
                                // In non-domain mode the mode's table holds the active keys.
                                // Active rows not in it are demoted to inactive, then inactive
                                // rows in it are promoted to active. Rows with any other type
                                // value, or none, are not touched. When the table is empty, only
                                // the demotion statement runs, with no key filter. For example,
                                // table {A} with A inactive and B active ends with A active and B
                                // inactive.
                                if (pDomainOIDSet.Any())
                                {
                                    values = string.Join(",", pDomainOIDSet.Select(value => $"'{value.Replace("'", "''")}'"));
                                    sql += $" AND MOID NOT IN ({values})";
                                    await ExecuteStatement(pFeatureLayer, sql);
                                    sql = $"UPDATE {pFeatureLayer.Name} SET MOTYPE = {sType_Active} WHERE MOTYPE = {sType_InActive} AND MOID IN ({values})";
                                }

                                await ExecuteStatement(pFeatureLayer, sql);
                            }

                            // Runs for every processed layer even if the statements matched
                            // nothing. The redraw covers the layer's full extent in the active map
                            // view.
                            await Project.Current.SaveEditsAsync();
                            await UpdateAttributeIndex(pFeatureLayer);
                            MapView.Active.Invalidate(pFeatureLayer, pFeatureLayer.QueryExtent());
                        }
                    }
                }
                catch (Exception ex)
                {
                    CMsgSrv.SysMsg(ex.ToString(), CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.BOTH, MsgBoxStyle.Information);
                }
                finally
                {
                    if (oTable is not null)
                    {
                        oTable.Reset();
                    }

                    oTable = null;
                    if (oActTable is not null)
                    {
                        oActTable.Reset();
                    }

                    oActTable = null;
                }
            });
        }

        /// <summary>
        /// Retags features by filter without reading the mode's own table. In domain mode every
        /// matched feature becomes active, except when deactivating a partial domain, where the
        /// node or link active table decides between active and inactive for each feature. Outside
        /// domain mode, deactivating selects MOTYPE=0 rows to become inactive, and otherwise
        /// MOTYPE=2 rows become active. Exceptions are swallowed without any report.
        /// </summary>
        public async System.Threading.Tasks.Task ResetDspEx(Map pMap, bool bDeactivate)
        {
            await QueuedTask.Run(async () =>
            {
                XDBTable oActNodeTable = null;
                XDBTable oActLinkTable = null;

                try
                {
                    // A null map falls back to the map of the active view. If there is still no
                    // map, nothing is done.
                    if (pMap is null)
                    {
                        pMap = MapView.Active.Map;
                    }

                    if (pMap is null)
                    {
                        return;
                    }

                    bool bCheckActive = false;
                    if (m_bIsDomain)
                    {
                        if (bDeactivate)
                        {
                            if (!CHaFacilityDomainSrv.Instance.IsFullNetwork())
                            {
                                bCheckActive = true;
                            }
                        }
                    }

                    // Both active tables are opened up front because one pass visits node and link
                    // layers alike. If either fails to open, the method stops before touching any
                    // layer.
                    if (bCheckActive)
                    {
                        oActNodeTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoANode);
                        if (oActNodeTable is null)
                        {
                            return;
                        }

                        oActLinkTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoALink);
                        if (oActLinkTable is null)
                        {
                            return;
                        }
                    }

                    string sFilter = "";
                    for (int i = 0, loopTo = 5; i <= loopTo; i++)
                    {
                        // Unlike the CB2MO passes, this loop covers both kinds at once and uses
                        // the node or link active table according to each layer's kind.
                        bool bIsNode = CHaBase.ModelSrv.IsNodeElm(i);

                        BasicFeatureLayer pFeatureLayer = (BasicFeatureLayer)CHaModelBaseSrv.Instance.GetLayerByElmType(pMap, i);
                        if (pFeatureLayer is not null)
                        {
                            object nValue;

                            // For example, domain mode with bDeactivate true searches with
                            // MOTYPE=1, and with bDeactivate false it passes an empty filter.
                            // Either way the default target is active.
                            if (m_bIsDomain)
                            {
                                if (bDeactivate)
                                {
                                    sFilter = "MOTYPE=1";
                                }
                                else
                                {
                                    sFilter = "";
                                }

                                nValue = GlobalConst.TYPE_ACTIVE(CHaBase.AppType);
                            }
                            else
                            {
                                if (bDeactivate)
                                {
                                    sFilter = "MOTYPE=0";
                                    nValue = GlobalConst.TYPE_INACTIVE(CHaBase.AppType);
                                }
                                else
                                {
                                    sFilter = "MOTYPE=2";
                                    nValue = GlobalConst.TYPE_ACTIVE(CHaBase.AppType);
                                }
                            }

                            RowCursor pFeatureCursor = await CHaMapSelection.SearchFeatures(pFeatureLayer, sFilter);
                            if (pFeatureCursor is not null)
                            {
                                Row pFeature;
                                string sOID;
                                List<long> oActiveOIDSet = new List<long>();
                                List<long> oInactiveOIDSet = new List<long>();

                                while (pFeatureCursor.MoveNext())
                                {
                                    pFeature = pFeatureCursor.Current;

                                    // With the active check on, each feature's key from field
                                    // index 2 is looked up in its kind's active table, and the
                                    // result replaces the layer-wide value for that feature.
                                    if (bCheckActive)
                                    {
                                        sOID = System.Convert.ToString(pFeature[2]);

                                        if (bIsNode)
                                        {
                                            if (oActNodeTable.RecSeek(sOID))
                                            {
                                                nValue = GlobalConst.TYPE_ACTIVE(CHaBase.AppType);
                                            }
                                            else
                                            {
                                                nValue = GlobalConst.TYPE_INACTIVE(CHaBase.AppType);
                                            }
                                        }
                                        else if (oActLinkTable.RecSeek(sOID))
                                        {
                                            nValue = GlobalConst.TYPE_ACTIVE(CHaBase.AppType);
                                        }
                                        else
                                        {
                                            nValue = GlobalConst.TYPE_INACTIVE(CHaBase.AppType);
                                        }
                                    }

                                    if (nValue == GlobalConst.TYPE_ACTIVE(CHaBase.AppType))
                                    {
                                        oActiveOIDSet.Add(pFeature.GetObjectID());
                                    }
                                    else
                                    {
                                        oInactiveOIDSet.Add(pFeature.GetObjectID());
                                    }
                                }

                                bool bUpdateDsp = false;

                                if (oActiveOIDSet.Count > 0)
                                {
                                    await UpdateMOType(pFeatureLayer as FeatureLayer, oActiveOIDSet, GlobalConst.TYPE_ACTIVE(CHaBase.AppType));
                                    bUpdateDsp = true;
                                }

                                if (oInactiveOIDSet.Count > 0)
                                {
                                    await UpdateMOType(pFeatureLayer as FeatureLayer, oInactiveOIDSet, GlobalConst.TYPE_INACTIVE(CHaBase.AppType));
                                    bUpdateDsp = true;
                                }

                                if (bUpdateDsp)
                                {
                                    await Project.Current.SaveEditsAsync();
                                    await UpdateAttributeIndex(pFeatureLayer as FeatureLayer);
                                    MapView.Active.Invalidate(pFeatureLayer, pFeatureLayer.QueryExtent());
                                }
                            }

                            // The cursor is disposed whether or not any retag happened.
                            if (pFeatureCursor is not null)
                            {
                                pFeatureCursor.Dispose();
                            }

                            pFeatureCursor = null;
                        }
                    }
                }
                catch (Exception ex)
                {
                }
                finally
                {
                    if (oActNodeTable is not null)
                    {
                        oActNodeTable.Reset();
                    }

                    oActNodeTable = null;
                    if (oActLinkTable is not null)
                    {
                        oActLinkTable.Reset();
                    }

                    oActLinkTable = null;
                }
            });
        }

        /// <summary>
        /// Runs one SQL statement inside an edit operation against the geodatabase behind the
        /// layer, so the database applies the change in bulk. Failures, whether reported by the
        /// operation or thrown, are shown in an application-modal message, and the returned task
        /// completes either way. Being virtual, a derived class can replace how statements are run.
        /// </summary>
        protected virtual System.Threading.Tasks.Task ExecuteStatement(BasicFeatureLayer layer, string statement)
        {
            EditOperation operation = new EditOperation()
            {
                ShowProgressor = false
            };

            return QueuedTask.Run(async () =>
            {
                try
                { 
                    Table table = layer.GetTable();
                    // Each joined wrapper is disposed once its origin table has been taken. The
                    // loop repeats for nested joins until a plain table is reached, whose
                    // datastore is the one the statement runs on.
                    while (table.IsJoinedTable())
                    {
                        using (Table joinedTable = table)
                        {
                            using (Join join = joinedTable.GetJoin())
                            {
                                table = join.GetOriginTable();
                            }
                        }
                    }

                    using (Table clazz = table)
                    {
                        using (Geodatabase geodatabase = clazz.GetDatastore() as Geodatabase)
                        {
                            // The callback is registered with clazz so the edit operation ties the
                            // change to that table. The statement text itself names the table that
                            // is updated.
                            operation.Callback(context =>

                                DatabaseClient.ExecuteStatement(geodatabase, statement), clazz);

                            if (!operation.Execute())
                            {
                                CMsgSrv.SysMsg(operation.ErrorMessage, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.BOTH, MsgBoxStyle.ApplicationModal);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    CMsgSrv.SysMsg(ex.Message, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.BOTH, MsgBoxStyle.ApplicationModal);
                }
            });
        }
        /// <summary>
        /// Sets the type value of the given object ids on one feature layer. Every caller in this
        /// class passes a non-empty list and ignores the returned value.
        /// </summary>
        private async Task<bool> UpdateMOType(FeatureLayer pFeatLyr, List<long> oidSet, string moType)
        {
            // SQL path: object ids are numbers, so they are joined unquoted, and for example [5,9]
            // gives OBJECTID IN (5,9). The WHERE clause skips rows already at the value, and an
            // empty list sends no statement.
            if (UseSQL)
            {
                if (oidSet.Any())
                {
                    var values = string.Join(",", oidSet.Select(value => $"{value}"));

                    // Construct an SQL update statement
                    string sql = $"UPDATE {pFeatLyr.Name} SET MOTYPE = {moType} WHERE (MOTYPE IS NULL OR MOTYPE <> {moType}) AND OBJECTID IN ({values})";
                    await ExecuteStatement(pFeatLyr, sql);
                }

                return true;
            }

            // Create an edit operation
            EditOperation op = new EditOperation();

            op.ShowProgressor = false;

            Table pFeatCls = null;
            await QueuedTask.Run(async () =>
            {
                try
                {
                    // The row path opens the table with the layer's name from Map.gdb under the
                    // project database folder, not the layer's own source.
                    pFeatCls = await CHaCommonMapUtl.GetITable(CHaPrjSrv.GetPrjDBPath() + @"\Map\Map.gdb", pFeatLyr.Name, "File Geodatabase Table");
                    op.Callback(context =>
                    {
                        StringBuilder sbQuery = new StringBuilder();
                        sbQuery.Append("OBJECTID IN(");

                        foreach (var oid in oidSet)
                        {
                            sbQuery.Append(oid.ToString() + ",");
                        }

                        // The trailing comma is replaced by the closing parenthesis, so [5,9]
                        // builds OBJECTID IN(5,9, and then becomes OBJECTID IN(5,9). The list must
                        // be non-empty for this to form a clause, which every caller ensures.
                        sbQuery.Remove(sbQuery.Length - 1, 1).Append(")");
                        string whereQuery = sbQuery.ToString();
                        var queryFilter = new ArcGIS.Core.Data.QueryFilter();
                        queryFilter.WhereClause = whereQuery;

                        using (var rowCursor = pFeatCls.Search(queryFilter, false))
                        {
                            while (rowCursor != null && rowCursor.MoveNext())
                            {
                                using (var feature = (Feature)rowCursor.Current)
                                {
                                    // Invalidate is called both before and after Store so the
                                    // feature is redrawn in its old and its new state.
                                    context.Invalidate(feature);
                                    // The value is written as a string here, whereas the SQL path
                                    // places it in the statement as a literal.
                                    feature["MOTYPE"] = moType;
                                    feature.Store();
                                    context.Invalidate(feature);
                                }
                            }
                        }
                    }, pFeatCls);

                    if (!op.Execute())
                    {
                        System.Console.WriteLine(op.ErrorMessage);
                        return false;
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.Message);
                    return false;
                }
                finally
                {
                    // The table opened for this update is disposed after the operation, on success
                    // or failure.
                    if (pFeatCls is not null)
                    {
                        pFeatCls.Dispose();
                        pFeatCls = null;
                    }
                }
            });

            return true;
        }

        /// <summary>
        /// Rebuilds the MOID attribute index on the layer's feature class; MOID is the column the
        /// statement path filters on. The path is read inside QueuedTask.Run because the
        /// geodatabase API must be called there. A null layer is ignored.
        /// </summary>
        private async Task UpdateAttributeIndex(FeatureLayer featLyr)
        {
            if (featLyr is null)
            {
                return;
            }
            FeatureClass featCls = await CHaLayerSrv.GetFeatureClass(featLyr);

            string featClsPath= string.Empty;
            await QueuedTask.Run(() =>
            {
                featClsPath = featCls.GetPath().LocalPath;
            });

            await CHaProGeoDBSrv.AddAttributeIndex(featClsPath, "MOID");
        }
    }
}
