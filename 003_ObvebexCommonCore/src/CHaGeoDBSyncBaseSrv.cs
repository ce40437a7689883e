/*
 * A singleton service that writes attribute values back into geodatabase tables and feature
 * classes, and replaces tables by exporting them. UpdateElementFeatureClassValue builds one SQL
 * UPDATE over a list of MOID values and passes it to ExecuteStatement, which runs it inside an
 * edit operation against the geodatabase that holds the base table. UpdateTableValue instead
 * upserts records row by row in an edit-operation callback, matching on an ID column and taking
 * the column layout from an HnTableInfo. Both methods save project edits when their operation
 * succeeds. GetDatabase maps a GeodatabaseType to the CHaProGeoDBSrv opener used by the update and
 * synchronize paths.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Editing;
using System.Text;
using System.IO;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ArcGIS.Desktop.Core;
using ArcGIS.Core.Data.Exceptions;
using Microsoft.VisualBasic;

namespace Obvebex.Common.Core
{
    /// <summary>
    /// Registered as a service under the name and type below. Instance is created on first use and
    /// can be replaced through its setter.
    /// </summary>
    public class CHaGeoDBSyncBaseSrv : Obvebex.HaSrvReg.CHaSrv
    {
        private static CHaGeoDBSyncBaseSrv singleton;
        public static CHaGeoDBSyncBaseSrv Instance
        {
            get
            {
                if (singleton == null)
                {
                    singleton = new CHaGeoDBSyncBaseSrv();
                }
                return singleton;
            }
            set
            {
                singleton = value;
            }
        }
        public override string SrvName
        {
            get
            {
                return "Geodatabase Synchronization Service";
            }
        }
        /// <summary>
        /// The type is fixed at 0, and any assignment is ignored.
        /// </summary>
        public override int SrvType
        {
            get
            {
                return 0;
            }
            set
            {

            }
        }
        /// <summary>
        /// Sets fieldName to value on every feature whose MOID is in idList, within the element
        /// type's feature class in the active map, using a single SQL UPDATE, then saves project
        /// edits. A null or empty idList, or a missing feature class, gives false without touching
        /// data. A failed statement or any exception also gives false.
        /// </summary>
        public async Task<bool> UpdateElementFeatureClassValue(int elmType, IList<string> idList, string fieldName, object value)
        {
            if (idList == null || idList.Count == 0)
                return false;
            FeatureClass pFeatCls = await CHaModelBaseSrv.Instance.GetFeatureClassByElmType(MapView.Active.Map, elmType);

            if (pFeatCls == null)
                return false;
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("(");
                foreach (var id in idList)
                {
                    // Each ID is quoted with its embedded quotes doubled, and a null ID becomes an
                    // empty string. IDs A1 and O'B build ('A1','O''B', before the trailing comma
                    // is removed and the closing bracket added.
                    sb.Append("'" + (id ?? "").Replace("'", "''") + "',");
                }

                sb.Remove(sb.Length - 1, 1);
                sb.Append(")");
                // String values are quoted the same way, except NULL in any letter case, which
                // stays bare so the column is set to SQL NULL. Other types are written through
                // their string form.
                if (value is String)
                    if (((string)value).ToUpper() != "NULL")
                        value = "'" + ((string)value).Replace("'", "''") + "'";
                
                bool bStatementOk = false;
                await QueuedTask.Run(() => {
                    // Example: feature class PIPE, field STATUS, value Open and IDs A1 and B2 give
                    // UPDATE PIPE SET STATUS = 'Open' WHERE MOID IN ('A1','B2').
                    string sql = "UPDATE " + pFeatCls.GetName() + " SET " + fieldName + " = " + value + " WHERE " + @"MOID" + " IN " + sb.ToString() ;
                    bStatementOk = ExecuteStatement(pFeatCls, sql);
                });
                if (!bStatementOk)
                    return false;
                //Done with the edit; save changes.
                await Project.Current.SaveEditsAsync();
                return true;
            }
            catch (System.Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Upserts records into tableName of the file geodatabase gdbName under gdbPath, keyed on
        /// the ID column: a matching row is updated, and otherwise a new row is created. Record
        /// item i is written to the column that HnTableInfo field i names, for i from 2 up to
        /// m_nTotalFields, so item and field numbering must agree. A missing folder, empty records,
        /// nTableInfo not above zero, no geodatabase or no such table each give false.
        /// </summary>
        public async Task<bool> UpdateTableValue(string gdbPath, string gdbName, string tableName, IList<HnRecord> records, int nTableInfo, int elmType = -1)
        {
            if (!Directory.Exists(gdbPath))
                return false;
            if (records.Count == 0)
                return false;
            if (nTableInfo <= 0)
                return false;
            HnTableInfo oTableInfo = CHaXDBSrv.Instance.TableInfo(nTableInfo);

            return await QueuedTask.Run( async() =>
            {
                using (Geodatabase geodatabase = await GetDatabase(gdbPath, gdbName))
                {
                    if (geodatabase == null)
                        return false;

                    if (!CHaFeatureTblSrv.TableExists(geodatabase, tableName))
                    {
                        return false;
                    }

                    if (records.Count == 0)
                        return false;

                    ArcGIS.Desktop.Editing.EditOperation mEditOperation;
                    using (ArcGIS.Core.Data.Table table = geodatabase.OpenDataset<ArcGIS.Core.Data.Table>(tableName))
                    {
                        // The ID position is read from the first record and reused for all
                        // records, so every record must share that layout.
                        int idFieldIndex = records[0].FindField("ID");
                        int iRowFieldIndex = -1;
                        mEditOperation = new ArcGIS.Desktop.Editing.EditOperation();
                        mEditOperation.Callback(
                            context =>
                            {
                                foreach (HnRecord oRecord in records)

                                {
                                    string strVal = CHaStrHandle.StrTrim(oRecord.Item(idFieldIndex).Value);
                                    QueryFilter oFilter = new QueryFilter();
                                    // Each lookup quotes the trimmed ID with its embedded quotes
                                    // doubled.
                                    oFilter.WhereClause = "ID = '" + (strVal ?? "").Replace("'", "''") + "'";
                                    bool bFound = false;
                                    using (RowCursor cursor = table.Search(oFilter, false))
                                    {
                                        while (cursor.MoveNext())
                                        {
                                            bFound = true;
                                            using (Row row = cursor.Current)
                                            {
                                                // The row is invalidated both before and after
                                                // Store, so its old and new states are redrawn.
                                                context.Invalidate(row);
                                                for (int i = 2; i <= oTableInfo.m_nTotalFields; i++)
                                                {
                                                    string sFieldName = oTableInfo.field(i).m_strName;
                                                    iRowFieldIndex = row.FindField(sFieldName);
                                                    // Columns that TableInfo names but the table lacks
                                                    // are skipped.
                                                    if (iRowFieldIndex != -1)
                                                    {
                                                        if (oTableInfo.field(i).m_nType == DBConst.XDBFieldType.XDBFieldTypeBoolean)
                                                        {
                                                            var oStrHandle = new CHaStrHandle();
                                                            // Logical fields are turned from text into bool. A
                                                            // null value is stored as null.
                                                            row[iRowFieldIndex] = oRecord.Item(i).Value == null ? null : oStrHandle.Str2Bool(oRecord.Item(i).Value.ToString().ToUpper());
                                                        }
                                                        else
                                                            row[iRowFieldIndex] = oRecord.Item(i).Value;
                                                    }
                                                }
                                                row.Store();
                                                context.Invalidate(row);
                                            }

                                        }
                                        // When no row matched, the same field copy fills a new row
                                        // buffer, which is then inserted.
                                        if (!bFound)
                                        {
                                            using (RowBuffer rowBuffer = table.CreateRowBuffer())
                                            {
                                                for (int i = 2; i <= oTableInfo.m_nTotalFields; i++)
                                                {
                                                    string sFieldName = oTableInfo.field(i).m_strName;
                                                    iRowFieldIndex = rowBuffer.FindField(sFieldName);
                                                    if (iRowFieldIndex != -1)
                                                    {
                                                        if (oTableInfo.field(i).m_nType == DBConst.XDBFieldType.XDBFieldTypeBoolean)
                                                        {
                                                            var oStrHandle = new CHaStrHandle();
                                                            rowBuffer[iRowFieldIndex] = oRecord.Item(i).Value == null ? null : oStrHandle.Str2Bool(oRecord.Item(i).Value.ToString().ToUpper());
                                                        }
                                                        else
                                                            rowBuffer[iRowFieldIndex] = oRecord.Item(i).Value;
                                                    }
                                                }
                                                using (Row row = table.CreateRow(rowBuffer))
                                                {
                                                    context.Invalidate(row);
                                                };
                                            }
                                        }
                                    }
                                }
                            }, table);
                        try
                        {
                            // A failed edit discards pending project edits only when there were
                            // none before this operation.
                            bool bHadEdits = Project.Current.HasEdits;
                            if (!mEditOperation.Execute())
                            {
                                CMsgSrv.SysMsg("Edit error! " + mEditOperation.ErrorMessage, CHaMsgInfo.MsgType.MsgTips, CHaMsgInfo.MsgPlace.MsgOnly, MsgBoxStyle.Information, false, true, "");
                                if (!bHadEdits)
                                    await Project.Current.DiscardEditsAsync();
                                return false;
                            }
                            // SaveEditsAsync commits these changes together with any project edits
                            // that were already pending.
                            await Project.Current.SaveEditsAsync();
                            mEditOperation = null;
                            GC.Collect();
                            GC.WaitForPendingFinalizers();
                        }
                        catch (GeodatabaseException ex)
                        {
                            return false;
                        }
                    }
                }
                return true;
            });
        }
        /// <summary>
        /// Opens the geodatabase for gdbType through CHaProGeoDBSrv; the memory type ignores
        /// location and name. Any other type yields null, which UpdateTableValue treats as failure.
        /// </summary>
        protected async Task<Geodatabase> GetDatabase(string sLocation, string sGdbName, GeodatabaseType gdbType = GeodatabaseType.FileGeodatabase)
        {
            Geodatabase geodatabase = null;
            switch (gdbType)
            {
                case GeodatabaseType.MemoryGeodatabase:
                    geodatabase = await CHaProGeoDBSrv.GetMemoryGeodatabase();
                    break;
                case GeodatabaseType.MobileGeodatabase:
                    geodatabase = await CHaProGeoDBSrv.GetMobileGeodatabase(sLocation, sGdbName);
                    break;
                case GeodatabaseType.FileGeodatabase:
                    geodatabase = await CHaProGeoDBSrv.GetFileGeodatabase(sLocation, sGdbName);
                    break;
            }
            return geodatabase;
        }
        /// <summary>
        /// Runs a SQL statement through DatabaseClient inside an edit operation registered on the
        /// base table, with the progressor hidden. A failure reports its message in a modal box and
        /// returns false. Its caller in this class runs it inside QueuedTask.Run.
        /// </summary>
        public bool ExecuteStatement(ArcGIS.Core.Data.Table table, string statement)
        {
            EditOperation mEditOperation = new ArcGIS.Desktop.Editing.EditOperation();
            mEditOperation.ShowProgressor = false;
            bool bOk = true;

            try
            {
                ArcGIS.Core.Data.Table originTable = table;
                // Follows the chain to the base table so that the statement runs in the
                // geodatabase that holds it. Each join is disposed as soon as its origin table has
                // been taken.
                while (originTable.IsJoinedTable())
                {
                    using (var join = originTable.GetJoin())
                    {
                        originTable = join.GetOriginTable();
                    }
                }
                using (Datastore datastore = originTable.GetDatastore())
                {
                    // A datastore that is not a Geodatabase makes this cast throw, which lands in
                    // the catch below and returns false.
                    Geodatabase geodatabase = (Geodatabase)datastore;

                    mEditOperation.Callback(
                         context =>
                         {
                             DatabaseClient.ExecuteStatement(geodatabase, statement);
                         }, originTable);

                    if (!mEditOperation.Execute())
                    {
                        bOk = false;
                        CMsgSrv.SysMsg(mEditOperation.ErrorMessage, CHaMsgInfo.MsgType.MsgError, CHaMsgInfo.MsgPlace.MsgOnly, MsgBoxStyle.ApplicationModal, false, true, "");
                    }
                }
            }
            catch (System.Exception ex)
            {
                bOk = false;
                CMsgSrv.SysMsg(ex.Message,CHaMsgInfo.MsgType.MsgError, CHaMsgInfo.MsgPlace.MsgOnly, MsgBoxStyle.ApplicationModal, false, true, "");
            }
            return bOk;
        }
        /// <summary>
        /// Replaces targetTable with a fresh export of originTable. The target path is split into
        /// table name, geodatabase folder and geodatabase name, an existing table of that name is
        /// deleted, and the export follows. For example, D:\Prj\Map\Display\Base.gdb\PIPE gives
        /// table PIPE and geodatabase Base in D:\Prj\Map\Display.
        /// </summary>
        public async Task SynchronizeTable(string originTable, string targetTable, GeodatabaseType gdbType = GeodatabaseType.FileGeodatabase)
        {
            string sTableName = Path.GetFileName(targetTable);
            string sGdbLocation = Path.GetDirectoryName(targetTable);
            string sGdbLocation2 = Path.GetDirectoryName(sGdbLocation);
            string sGdbName2 = Path.GetFileNameWithoutExtension(sGdbLocation);
            Geodatabase geodatabase = await GetDatabase(sGdbLocation2, sGdbName2, gdbType);
            using (geodatabase)
            {
                if(await QueuedTask.Run(()=>
                {
                    return CHaFeatureTblSrv.TableExists(geodatabase, sTableName);
                }))
                {
                    await CHaProGeoDBSrv.DeleteFeatureClass(targetTable);
                }
                await CHaProGeoDBSrv.ExportTable(originTable, targetTable);
            }           
        }
    }
}
