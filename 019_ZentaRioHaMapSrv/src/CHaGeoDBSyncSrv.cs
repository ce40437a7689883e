/*
 * Copies model input tables and simulation output results into a file geodatabase kept per
 * scenario under "<project key>.OUT\SCENARIO\<scenario>\<scenario>.gdb". Almost every public
 * method starts by resolving that path through GetOutputGdbPath, which can also create the folders
 * and the geodatabase. Output results are read through HxDll and reach the geodatabase in one of
 * two ways: a temporary CSV file imported with ExportTable, or background tasks that load them
 * through CHaOutputSource. Input tables are copied from the project's DBF files.
 * SynchronizeDataParallel must create _cts before the parallel helpers read its token, and it
 * disposes the source when the run ends. UpdateSimulationInfo stores stamp codes in a
 * SimulationMetadata table and deletes all output tables when those codes change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

using ArcGIS.Core.Data;
using ArcGIS.Core.Data.DDL;
using ArcGIS.Core.Data.Exceptions;
using ArcGIS.Core.Threading.Tasks;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Editing;
using ArcGIS.Desktop.Framework.Threading.Tasks;

using Microsoft.VisualBasic;
using Obvebex.HaSrvReg;
using ZentaRio.Common;

using static Obvebex.Common.CHaMsgInfo;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using GeodatabaseType = Obvebex.Common.Core.GeodatabaseType;
namespace ZentaRio.HaMapSrv
{
	public class CHaGeoDBSyncSrv : CHaGeoDBSyncBaseSrv
	{
        /// <summary>
        /// Created at the start of each SynchronizeDataParallel run and disposed and set to null in
        /// its finally block. The parallel helpers read _cts.Token, so they only work while a run
        /// is in progress.
        /// </summary>
        private CancellationTokenSource _cts;

        static object obj = new object();
        private System.Object syncRoot = new System.Object();

        public CHaGeoDBSyncSrv() : base()
        {
            // The shared base Instance always points to the most recently constructed object; each
            // new construction replaces it.
            CHaGeoDBSyncBaseSrv.Instance = this;
        }

        /// <summary>
        /// 获取或设置后台枚举源
        /// </summary>
        public CHaOutputSource OutputSource { get; }

        /// <summary>
        /// Sync up the output data between DBF and GDB using multi-tasking
        /// </summary>
        /// <param name="outputElmTypes"></param>
        /// <param name="inputElmTypes"></param>
        /// <returns></returns>

        public async Task<bool> SynchronizeDataParallel(IList<int> outputElmTypes, IDictionary<int, IList<int>> inputElmTypes)
        {
            // Collects background tasks for the output tables of the active output and time step,
            // plus the input tables for each element/data type pair. It then awaits all of them
            // together. The result is true once every task has finished, and false on bad input or
            // on any exception.
            try
            {
                // Either argument may be null on its own; the method stops only when there is
                // nothing at all to do.
                if (outputElmTypes == null && inputElmTypes == null)
                {
                    return false;
                }

                // Get the parent folder of current target geodatabase
                var gdbPath = await GetOutputGdbPath();
                // GetOutputGdbPath is called with isCreateNew defaulting to true, so an empty
                // result means the scenario name was missing or the geodatabase could not be
                // created.
                if (string.IsNullOrWhiteSpace(gdbPath))
                {
                    return false;
                }

                // Get the active output and time
                var outputIndex = CHaOutputControl.Instance.GetActiveOutputIndex();
                var timeIndex = CHaOutputControl.Instance.GetActiveTimeIndex();

                var taskList = new List<Task>();
                // Must be assigned before SynchronizeOutputDataParallel and
                // SynchronizeInputDataParallel run, because both read _cts.Token while building
                // their tasks.
                _cts = new CancellationTokenSource();

                // Check if any output, only proceed if has output
                if (outputElmTypes != null && outputIndex >= 0 && timeIndex >= 0)
                {
                    IList<Task> tasks = SynchronizeOutputDataParallel(gdbPath, outputElmTypes, outputIndex, timeIndex);

                    foreach (var type in outputElmTypes)
                    {
                        // Add all tasks for all time steps for the current element type
                        taskList.AddRange(tasks);
                    }
                }

                if (inputElmTypes != null)
                {
                    IList<Task> tasks = SynchronizeInputDataParallel(gdbPath, inputElmTypes);
                    if (tasks != null && tasks.Count() > 0)
                    {
                        taskList.AddRange(tasks);
                    }
                }

                // Output tasks catch and report their own exceptions, so they complete normally.
                // An exception inside an input task faults that task, is rethrown here, and is
                // handled by the catch below.
                await Task.WhenAll(taskList);

                return true;
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg($"Error occurs when transfer data: {ex.Message}", MsgType.MsgError, MsgPlace.IgnoreDlg, MsgBoxStyle.ApplicationModal, false, true, "");
                return false;
            }
            finally
            {
                // Runs on success and on failure, so the next run always starts with a fresh token
                // source.
                if (_cts != null)
                {
                    _cts.Dispose();
                    _cts = null;
                }
            }
        }

        /// <summary>
        /// Synchronize the output data (for a specific element type)
        /// between HHK and GDB
        /// </summary>
        /// <param name="elmType"></param>
        /// <param name="outputIndex"></param>
        /// <param name="timeIndex"></param>
        /// <returns></returns>
        public async Task<bool> SynchronizeOutputData(int elmType, int outputIndex, int timeIndex)
        {
            // The stopwatch only feeds the Debug.Print timing line at the end.
            var timer = Stopwatch.StartNew();
            
            // Element types 0 to 5 are accepted. Type 5 is the only one that gets the extra
            // Direction column.
            if (elmType < 0 || elmType > 5)
            {
                return false;
            }
            if (timeIndex < 0)
            {
                return false;
            }

            var scenarioGdbPath = await GetOutputGdbPath();
            if (string.IsNullOrEmpty(scenarioGdbPath))
            {
                return false;
            }

            // Build the name of the output table
            var outTableName = $"{CHaModelBaseSrv.Instance.ElmProperties[elmType].TableName(3)}_{outputIndex}_{timeIndex}";

            // Each stage below runs only if isSuccess is still true: read fields and data, check
            // sizes, write the CSV, then replace the table. The table name has the form "<level-3
            // table name>_<outputIndex>_<timeIndex>", for example "..._2_7" for output 2 at time
            // step 7.
            var isSuccess = true;
            int fieldNum = 0;
            IDictionary<string, string> fieldDict = new Dictionary<string, string>();
            IList<float[]> outputDataArrs = new List<float[]>();

            // The handle comes from the currently active output index. The outputIndex argument is
            // used only to build the table name.
            IntPtr outputHandle = HxDll.Hx_OutputGetHandle(CHaOutputControl.Instance.GetActiveOutputIndex());

            // get the ids
            string[] elemIDs = HxDll.HxGetElementArray(outputHandle, elmType);
            // Filled by reference only by the first-field call for element type 5; it stays null
            // for every other type.
            int[] directionArr = null;
            if (isSuccess)
            {
                // Get the field names
                fieldNum = HxDll.Hx_GetPanelDataFieldCount(elmType);
                // With zero fields the loops below do nothing and the size check fails, so no CSV
                // is written.
                if (fieldNum == 0)
                    isSuccess = false;
                // The CSV header is written from the fieldDict keys and the rows from
                // outputDataArrs by position. This key is added first so that it lines up with the
                // direction array, which is also added first below.
                if (elmType == 5)
                {
                    fieldDict.Add("Direction", "short");
                }
                for (int i = 0; i < fieldNum; i++)
                {
                    // Removes every character other than letters, digits and underscore. For
                    // example, "Flow Rate (m3/s)" becomes "FlowRatem3s". Two tags that reduce to
                    // the same name make Add throw, and this method does not catch that.
                    var fieldName = Regex.Replace(Marshal.PtrToStringAnsi(HxDll.Hx_GetPanelDataFieldTag(elmType, i)), "[^0-9A-Za-z_]", string.Empty).Replace(' ', '_');
                    fieldDict.Add(fieldName, "double");
                }

                // get the field data
                int sysSetting = CHaBase.SysCallSrv.Hx_GetSysLong((int)Obvebex.Common.GlobalEnum.EMSystemVarType.kSVDecimalPlace);
                for (int i = 0; i < fieldNum; i++)
                {
                    float[] outputDataArr2;
                    // For element type 5, the first field's call also returns the direction
                    // values. When they exist they become an extra column placed before field 0.
                    // When they are missing, the Direction key is removed so the header keeps the
                    // same count as the data columns. For example, a type-5 element with 3 fields
                    // gives 4 columns.
                    if (i == 0 && elmType == 5)
                    {//Link的方向场是int
                        outputDataArr2 = HxDll.HxGetOutputData(outputHandle, elmType, i, timeIndex, sysSetting, ref directionArr);
                        if (directionArr != null)
                        {
                            outputDataArrs.Add(new List<float>(Array.ConvertAll(directionArr, c => (float)c)).ToArray());
                        }
                        else if (fieldDict.ContainsKey("Direction"))
                        {
                            fieldDict.Remove("Direction");
                        }
                    }
                    else
                    {
                        outputDataArr2 = HxDll.HxGetOutputData(outputHandle, elmType, i, timeIndex, sysSetting, IntPtr.Zero);
                    }
                    outputDataArrs.Add(outputDataArr2);
                }
            }

            // Only the first data array is checked against the number of IDs. A mismatch, or
            // missing IDs or data, stops the run before any file is written.
            if (elemIDs == null || elemIDs.Length == 0 || outputDataArrs.Count == 0 || elemIDs.Length != outputDataArrs[0].Length)
                isSuccess = false;

            // Build the path of the temporary csv file
            var csvTempFile = Path.GetTempPath() + outTableName + ".csv";

            // Write the data to temp csv
            if (isSuccess)
            {
                // A failed write returns false, so the export below is skipped and the old table,
                // if any, is left in place.
                isSuccess = WriteOutputCSV(csvTempFile, fieldDict, elemIDs, outputDataArrs);
            }
            // The table path is the geodatabase folder path followed by a backslash and the table
            // name.
            string gdbOutTable = scenarioGdbPath + "\\" + outTableName;

            if (isSuccess)
            {
                // Any existing table with the same name is deleted first, so a rerun replaces the
                // table instead of adding to it. The result of the deletion is overwritten by the
                // result of the export.
                using (var database = await GetDatabase(Path.GetDirectoryName(scenarioGdbPath), Path.GetFileName(scenarioGdbPath), GeodatabaseType.FileSystem))
                {
                    // Clear the existing table
                    if (await CHaProGeoDBSrv.IsTableExists(scenarioGdbPath, outTableName))
                    {
                        isSuccess = await CHaProGeoDBSrv.DeleteTable(gdbOutTable, GeodatabaseType.FileSystem);
                    }
                }

                // The field map gives the target table its column types: ID as text, Direction as
                // short, and every panel field as double.
                string patMeta = BuildFieldMap(csvTempFile, fieldDict);
                // Imports the temporary CSV into the geodatabase table. The returned value becomes
                // the method's result.
                isSuccess = await CHaProGeoDBSrv.ExportTable(csvTempFile, gdbOutTable, "", patMeta, "");
            }

            timer.Stop();
            Debug.Print($"SynchronizeOutputData:{elmType} outputIndex:{outputIndex} timeIndex:{timeIndex} execute time:{timer.ElapsedMilliseconds}ms");
            return isSuccess;
        }

        /// <summary>
        /// Synchronize the output data of the given element types
        /// between HHK and GDB, using multi-tasking
        /// </summary>
        /// <param name="outputGdbPath"></param>
        /// <param name="elmTypes"></param>
        /// <param name="outputIndex"></param>
        /// <param name="timeIndex"></param>
        /// <returns></returns>
        public IList<Task> SynchronizeOutputDataParallel(string outputGdbPath, IList<int> elmTypes, int outputIndex, int timeIndex)
        {
            // Creates one background task per element type. BackgroundTask.Run starts each task at
            // once, so the returned list is only there for the caller to await. If _cts is null,
            // reading the token throws on the first type and the catch returns an empty list.
            IList<Task> taskList = new List<Task>();
            try
            {
                foreach (var eType in elmTypes)
                {
                    Task task = this.RunParallelOutputSourceProcessingTask(outputGdbPath, eType, outputIndex, timeIndex, _cts.Token);
                    taskList.Add(task);
                }

                return taskList;
            }
            catch (Exception)
            {
                // Tasks created before a failure are already running and are still returned, so
                // the caller can await them.
                return taskList;
            }
        }

        /// <summary>
        /// Writes a header row "ID,&lt;fieldDict keys&gt;" and then one row per element: the quoted
        /// ID followed by each data array's value at that element's position. For example, IDs
        /// {"L1"} with keys Direction and Flow and arrays [[1],[2.5]] give the header
        /// "ID,Direction,Flow" and the row "\"L1\",1,2.5". The caller guarantees at least one
        /// array, which the trailing-comma trim needs.
        /// </summary>
        private bool WriteOutputCSV(string csvFile, IDictionary<string, string> fieldDict, string[] elemIDs, IList<float[]> dataArr)
        {
            // Any earlier file for the same table name is removed before the new one is created.
            if (File.Exists(csvFile))
            {
                File.Delete(csvFile);
            }

            try
            {
                using (FileStream stream = File.Open(csvFile, FileMode.Create))
                {
                    using (var writer = new StreamWriter(stream))
                    {
                        // Write the field names in the 1st row
                        StringBuilder strBuilder = new StringBuilder("ID,");
                        foreach (var field in fieldDict.Keys)
                        {
                            strBuilder.Append(field + ",");
                        }
                        // ToString(0, Length - 1) drops the trailing comma. The header always
                        // contains at least "ID," so the length is never zero.
                        writer.WriteLine(strBuilder.ToString(0, strBuilder.Length - 1));

                        // Write the data in the following rows
                        for (int i = 0; i < elemIDs.Length; i++)
                        {
                            // Write ID field first
                            writer.Write("\"" + elemIDs[i] + "\",");

                            StringBuilder strBuilderData = new StringBuilder();
                            for (int j = 0; j < dataArr.Count; j++)
                            {
                                strBuilderData.Append(dataArr[j][i].ToString() + ",");
                            }
                            writer.Write(strBuilderData.ToString(0, strBuilderData.Length - 1));

                            writer.WriteLine();
                        }
                    }
                }

                return true;
            }
            catch (Exception)
            {
                // Any I/O or indexing error gives false, and the caller then skips the geodatabase
                // export.
                return false;
            }
        }

        /// <summary>
        /// Synchronize the input data (either static or dynamic) in specific element type
        /// between DBF and GDB
        /// </summary>
        /// <param name="elmType"></param>
        /// <param name="dataType">Static or Dynamic</param>
        /// <returns></returns>
        public async Task<bool> SynchronizeInputData(int elmType, int dataType)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            
            // Element type must be 0 to 5, the same range used for output data.
            if (elmType < 0 || elmType > 5)
            {
                return false;
            }

            // dataType 0 or 1 selects table level 1 or 2 through TableName(dataType + 1). Output
            // tables use level 3.
            if (dataType < 0 || dataType > 1)
            {
                return false;
            }

            // Get the geodatabase path and name
            var scenarioGdbPath = await GetOutputGdbPath();
            if (string.IsNullOrEmpty(scenarioGdbPath))
            {
                return false;
            }

            // Build the  name of the table in gdb
            var gdbTableName = CHaModelBaseSrv.Instance.ElmProperties[elmType].TableName(dataType+1);

            // Get the table info from the dbf
            var infoIndex = CHaXDBSrv.Instance.GetJoinTableInfo(dataType, elmType);
            // A negative index means no DBF table is registered for this data type and element
            // type, so nothing is exported.
            if (infoIndex < 0)
            {
                return false;
            }
            var dbfTableName = CHaXDBSrv.Instance.GetTableNameByTableInfo(infoIndex);

            // Get the field name map
            IDictionary<string, string> fieldDict = new Dictionary<string, string>();
            // Builds the target column types from the DBF field definitions. The loop starts at
            // field 2 to skip ID and runs up to and including m_nTotalFields. Strings and any
            // unknown types map to text, floats to double, and integers to long. A null info
            // leaves the map holding only the ID entry added by BuildFieldMap.
            var info = CHaXDBSrv.Instance.TableInfo(infoIndex);
            if (info != null)
            {
                var startIndex = 2; //忽略"ID"
                HnField field = null;
                for (int i = startIndex; i <= info.m_nTotalFields; i++)
                {
                    field = info.field(i, 1);
                    switch (field.m_nType)
                    {
                        case DBConst.XDBFieldType.XDB_STR:
                        {
                            fieldDict.Add(field.m_strName, "text");
                            break;
                        }
                        case DBConst.XDBFieldType.XDB_FLOAT:
                        {
                            fieldDict.Add(field.m_strName, "double");
                            break;
                        }
                        case DBConst.XDBFieldType.XDB_INT:
                        {
                            fieldDict.Add(field.m_strName, "long");
                            break;
                        }
                        default:
                        {
                            fieldDict.Add(field.m_strName, "text");
                            break;
                        }
                    }
                }
            }

            var isSuccess = true;
            using (var database = await GetDatabase(Path.GetDirectoryName(scenarioGdbPath), Path.GetFileName(scenarioGdbPath), GeodatabaseType.FileSystem))
            {
                // Tables with dataType 0 get the suffix "_h" in the geodatabase. For example, base
                // name "X" becomes "X_h" for dataType 0 and stays "X" for dataType 1.
                var existTableName = dataType == 0 ? gdbTableName + "_h" : gdbTableName;
                var isTableExist = await CHaProGeoDBSrv.IsTableExists(scenarioGdbPath, existTableName);

                // Clear the existin table
                if (isTableExist)
                {
                    // Deleting first makes the export replace the table. This result is
                    // overwritten by the export result below.
                    isSuccess = await CHaProGeoDBSrv.DeleteTable(scenarioGdbPath + "\\" + existTableName, GeodatabaseType.FileSystem);
                }

                // Export the data from dbf to gdb
                string desTabPath = scenarioGdbPath + "\\" + existTableName;
                // The DBF file name comes from the join table info, not from gdbTableName. The DBF
                // is expected in the project DB folder with a ".DBF" extension.
                var srcTabPath = CHaPrjSrv.GetPrjDBPath() + "\\" + dbfTableName + ".DBF";
                var fieldMap = BuildFieldMap(
                    srcTabPath, fieldDict);

                // The return value of this export becomes the method's result.
                isSuccess = await CHaProGeoDBSrv.ExportTable(
                    srcTabPath, desTabPath, "",fieldMap,"");
            }

            watch.Stop();
            Debug.Print($"SynchronizeInputData:{elmType} dataType:{dataType} execute time:{watch.ElapsedMilliseconds}ms");
            return isSuccess;
        }

        /// <summary>
        /// Synchronize the input data (static and dynamic) of all available element types
        /// between DBF and GDB, using multi-tasking
        /// </summary>
        /// <param name="inputGdbPath"></param>
        /// <param name="elemInfoDict"></param>
        /// <returns></returns>
        public IList<Task> SynchronizeInputDataParallel(string inputGdbPath, IDictionary<int, IList<int>> elemInfoDict)
        {
            // Keys are element types and each value lists that type's data types, giving one
            // background task per pair. For example, {0: [0, 1], 5: [1]} gives three tasks. If
            // _cts is null, the catch returns the tasks gathered so far.
            IList<Task> taskList = new List<Task>();
            try
            {
                foreach (var eType in elemInfoDict.Keys)
                {
                    foreach(var dType in elemInfoDict[eType])
                    {
                        Task task = this.RunParallelInputSourceProcessingTask(inputGdbPath, eType, dType, _cts.Token);
                        taskList.Add(task);
                    }
                }

                return taskList;
            }
            catch (Exception)
            {
                return taskList;
            }
        }

        /// <summary>
        /// Get the path of output geodatabase associated with the current active scenario
        /// </summary>
        /// <param name="isCreateNew"></param>
        /// <returns></returns>
        public async Task<string> GetOutputGdbPath(bool isCreateNew = true)
		{
			// The scenario name comes from HxDll's active dataset and is passed on to the overload
			// that takes a name.
			var outputName = HxDll.ScnGetActiveDataSet(16);
			return await GetOutputGdbPath(outputName, isCreateNew);
		}


        /// <summary>
        /// Get the path of output geodatabase associated with the specified scenario
        /// </summary>
        /// <param name="scenarioName"></param>
        /// <param name="isCreateNew"></param>
        /// <returns></returns>
		public async Task<string> GetOutputGdbPath(string scenarioName, bool isCreateNew = true)
		{
            // Without a scenario name there is no path to build, and null tells the callers to
            // stop.
            if (string.IsNullOrEmpty(scenarioName))
            {
                return null;
            }

            // The output folder is the project key with ".OUT" appended. This folder and the
            // scenario subfolder are created if missing, even when isCreateNew is false.
            var prjid = CHaPrjSrv.GetPrjKey();
            var prjOutputFolder = prjid + ".OUT";
            if (!Directory.Exists(prjOutputFolder))
            {
                // Create the folder first
                Directory.CreateDirectory(prjOutputFolder);
            }
            var parentDir = prjOutputFolder + @"\" + @"SCENARIO" + @"\" + scenarioName;
            if (!Directory.Exists(parentDir))
            {
                // Create the folder first
                Directory.CreateDirectory(parentDir);
            }

            // A file geodatabase is a folder, so Directory.Exists is the check for whether it
            // already exists.
            var scenarioGdbPath = parentDir + @"\" + scenarioName + @".gdb";
            if (!Directory.Exists(scenarioGdbPath))
            {
                // When isCreateNew is false, the path is returned even though no geodatabase
                // exists there yet.
                if (isCreateNew)
                {
                    // Create new gdb database
                    try
                    {
                        // GetDatabase is asked for parentDir and scenarioName. A null database
                        // returns null; otherwise the built path is returned and the database is
                        // disposed straight away.
                        using (var database = await GetDatabase(parentDir, scenarioName, GeodatabaseType.FileSystem))
                        {
                            if (database == null)
                            {
                                return null;
                            }
                            else
                            {
                                return scenarioGdbPath;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Creation errors are reported as critical and turned into a null path.
                        CMsgSrv.SysMsg($"Create Geodatabase {scenarioGdbPath} error! {ex.ToString()}", MsgType.MsgCritical,MsgPlace.IgnoreDlg, MsgBoxStyle.Critical, false, true, "GarsaLor Pro");
                        return null;
                    }
                }
            }

            return scenarioGdbPath;
        }

        /// <summary>
        /// Try to remove the output geodatabase of the active scenario, and it's
        /// not guaranteed to do so if the geodatabase is locked by external process/application
        /// </summary>
        public void DeleteGeodatabase()
        {
            // Rebuilds the same folder layout as GetOutputGdbPath, without creating anything. It
            // returns silently when the output or scenario folder is missing.
            var prjid = CHaPrjSrv.GetPrjKey();
            var prjOutputFolder = prjid + ".OUT";
            if (!Directory.Exists(prjOutputFolder))
            {
                return;
            }

            var scenarioName = HxDll.ScnGetActiveDataSet(16);
            var parentDir = prjOutputFolder + @"\" + @"SCENARIO" + @"\" + scenarioName;
            if (!Directory.Exists(parentDir))
            {
                return;
            }

            var temp = string.Empty;
            try
            {
                temp = $@"{parentDir}\{scenarioName}.gdb";

                if (Directory.Exists(temp))
                {
                    var uri = new System.Uri(temp);
                    // SchemaBuilder.DeleteGeodatabase removes the whole .gdb folder. If that
                    // fails, for example because another process holds a lock, the user is told to
                    // delete it from the Catalog by hand.
                    SchemaBuilder.DeleteGeodatabase(new FileGeodatabaseConnectionPath(uri));
                }
            }
            catch (Exception)
            {
                CMsgSrv.SysMsg("Delete file geodatabase " + temp + " error! Please try manually deleting it from ArcGIS Pro Catalog.",MsgType.MsgCritical,MsgPlace.IgnoreDlg, MsgBoxStyle.Exclamation, false, true, "");
            }

            return;
        }

        /// <summary>
        /// Check to see if output data is outdated
        /// </summary>
        /// <param name="simType">simulation type</param>
        /// <returns></returns>
        public async Task<bool> IsOutputDataOutdated(int simType)
        {
            // The result depends only on whether the SimulationMetadata table exists: false when
            // there is no geodatabase or no table, true otherwise.
            var scenarioGdbPath = await GetOutputGdbPath();
            if (string.IsNullOrEmpty(scenarioGdbPath))
            {
                return false;
            }

            // Check to see if the metadata exists. If not, data is not outdated.
            using (var database = await GetDatabase(Path.GetDirectoryName(scenarioGdbPath), Path.GetFileName(scenarioGdbPath), GeodatabaseType.FileSystem))
            {
                var isExists = CHaFeatureTblSrv.TableExists(database, "SimulationMetadata");
                if (!isExists)
                {
                    return false;
                }

                // Open the metadata table
                var metaDataTable = database.OpenDataset<ArcGIS.Core.Data.Table>("SimulationMetadata");
            }

            return true;
        }
        
        //更新元数据表
        public async Task<bool> UpdateSimulationInfo(int simType)
        {
            // Step 1: Get the target gdb path
            var gdbPath = await GetOutputGdbPath();
            // With no geodatabase there is nowhere to store the metadata, so the method reports
            // failure.
            if (string.IsNullOrEmpty(gdbPath))
            {
                return false;
            }

            // Get current stamp code
            IntPtr outputHandle = HxDll.Hx_OutputGetHandle(-9999);
            // A zero handle means there is no output whose stamp codes could be recorded.
            if (outputHandle == IntPtr.Zero)
            {
                return false;
            }
            var nSC1 = 0; var nSC2 = 0;
            // The two stamp codes identify the current output. They are compared below with the
            // codes stored for this simulation type.
            CHaBase.SysCallSrv.Hx_OutputGetStampCode(outputHandle, ref nSC1, ref nSC2);

            // Set only when the stored codes differ from the current ones. It decides whether the
            // output tables are cleared at the end.
            var needUpdate = false;
            // CHeck to see if metadata table is exists or not first
            return await QueuedTask.Run(async () =>
            {
                try
                {
                    // Everything below runs inside QueuedTask.Run, on ArcGIS Pro's worker thread,
                    // where schema changes and edit operations are carried out.
                    using (var database = await GetDatabase(Path.GetDirectoryName(gdbPath), Path.GetFileName(gdbPath), GeodatabaseType.FileSystem))
                    {
                        // Check to see if metadata table is exists or not
                        var isExists = CHaFeatureTblSrv.TableExists(database, "SimulationMetadata");
                        // Creates the metadata table on first use: an ObjectID, SimulationType as
                        // text of up to 255 characters, two integer code fields, and an UpdateTime
                        // date.
                        if (!isExists)
                        {
                            // We create new metadata table if it's not exists yet.
                            var fieldDef1 = FieldDescription.CreateObjectIDField();
                            var fieldDef2 = FieldDescription.CreateStringField("SimulationType", 255);
                            var fieldDef3 = FieldDescription.CreateIntegerField("SimulationCode1");
                            var fieldDef4 = FieldDescription.CreateIntegerField("SimulationCode2");
                            var fieldDef5 = new FieldDescription("UpdateTime", FieldType.Date);
                            var fieldDefs = new List<FieldDescription>() { fieldDef1, fieldDef2, fieldDef3, fieldDef4, fieldDef5 };

                            var tableName = "SimulationMetadata";
                            var tableDefinition = new TableDescription(tableName, fieldDefs);

                            SchemaBuilder builder = new SchemaBuilder(database);
                            builder.Create(tableDefinition);
                            // A failed schema build reports only the first error message and
                            // leaves the geodatabase without a metadata table.
                            if (!builder.Build())
                            {
                                var errors = builder.ErrorMessages as System.Collections.Generic.IReadOnlyList<string>;
                                CMsgSrv.SysMsg("Update simulation information error: " + errors.FirstOrDefault(),MsgType.MsgWarn,MsgPlace.IgnoreDlg, MsgBoxStyle.Exclamation, false, true, "");
                                return false;
                            }
                        }

                        // We need to update the simulation types since we only have single metadata table

                        // Open the metadata table
                        using (var metadataTable = database.OpenDataset<ArcGIS.Core.Data.Table>("SimulationMetadata"))
                        {
                            // Check the timestamp
                            QueryFilter queryFilter = new QueryFilter
                            {
                                WhereClause = $@"SimulationType = '{simType}'"
                            };
                            // These stay 0 when no row matches. So for a simulation type with no
                            // row, current codes of (0, 0) count as unchanged, and no row is
                            // created.
                            var sc1 = 0; var sc2 = 0;
                            using (RowCursor rowCursor = metadataTable.Search(queryFilter, false))
                            {
                                if (rowCursor.MoveNext())
                                {
                                    using (Row row = rowCursor.Current)
                                    {
                                        sc1 = Convert.ToInt32(row["SimulationCode1"]);
                                        sc2 = Convert.ToInt32(row["SimulationCode2"]);
                                    }
                                }
                            }
                            // The edit callback looks up the row again inside the edit context. It
                            // updates the row if one is found, or creates one for this simulation
                            // type, which is stored as text to match the WhereClause.
                            if (sc1 != nSC1 || sc2 != nSC2)
                            {
                                //update flag
                                needUpdate = true;
                                // Now we create a new record for current simulation type
                                var editOperation = new EditOperation();

                                editOperation.ShowProgressor = false;
                                // context.Invalidate on the changed row refreshes any display of
                                // that row once the edit is applied.
                                editOperation.Callback(context =>
                                {
                                    using (RowCursor rowCursor = metadataTable.Search(queryFilter, false))
                                    {
                                        if (rowCursor.MoveNext())
                                        {
                                            using (Row row = rowCursor.Current)
                                            {
                                                context.Invalidate(row);
                                                // Update
                                                row["SimulationCode1"] = nSC1;
                                                row["SimulationCode2"] = nSC2;
                                                row["UpdateTime"] = DateTime.Now;
                                                row.Store();
                                                context.Invalidate(row);
                                            }
                                        }
                                        else
                                        {
                                            // Create
                                            using (RowBuffer rowBuffer = metadataTable.CreateRowBuffer())
                                            {
                                                rowBuffer["SimulationType"] = simType.ToString();
                                                rowBuffer["SimulationCode1"] = nSC1;
                                                rowBuffer["SimulationCode2"] = nSC2;
                                                rowBuffer["UpdateTime"] = DateTime.Now;
                                                using (Row row = metadataTable.CreateRow(rowBuffer))
                                                {
                                                    context.Invalidate(row);
                                                }
                                            }
                                        }
                                    }
                                }, metadataTable);

                                // When Execute fails, the error is reported and the output data is
                                // left as it is.
                                if (!editOperation.Execute())
                                {
                                    CMsgSrv.SysMsg("Update simulation information error: " + editOperation.ErrorMessage,MsgType.MsgWarn,MsgPlace.IgnoreDlg, MsgBoxStyle.Exclamation, false, true, "");
                                    return false;
                                }

                                // SaveEditsAsync saves all pending edits in the project, not only
                                // this metadata change.
                                await Project.Current.SaveEditsAsync();

                                try
                                {
                                    // Looks up a non-public Clear method on the edit operation by
                                    // reflection and calls it if found. Any exception is ignored.
                                    editOperation.GetType().GetMethod("Clear", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.Invoke(editOperation, null);
                                }
                                catch
                                {
                                }
                                editOperation = null;
                                System.GC.Collect();
                                editOperation = null;
                            }
                        }
                    }

                    // Unchanged codes mean the stored results still match the current output, so
                    // the existing tables are kept.
                    if (!needUpdate)
                    {
                        //result unchanged, data no need clear.
                        return true;
                    }

                    // Changed codes delete the level-3 output tables for element types 0 to 5. The
                    // result of that deletion becomes the result of this method.
                    return await ClearOutputData();
                }
                catch (Exception ex)
                {
                    CMsgSrv.SysMsg("Update simulation information error: " + ex.ToString(),MsgType.MsgWarn,MsgPlace.IgnoreDlg, MsgBoxStyle.Exclamation, false, true, "");
                    return false;
                }
            });
        }

        /// <summary>
        /// Clear the output data for all the element types
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ClearOutputData()
        {
            // Clears element types 0 to 5 one after another. Only the last call's result is kept.
            // For example, a failure for type 2 followed by success for type 5 returns true.
            var isSuccess = false;
            for (int i = 0; i <= 5; i++)
            {
                isSuccess = await ClearOutputData(i);
            }

            return isSuccess;
        }

        /// <summary>
        /// Clear the output data for specified element type
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ClearOutputData(int elmType)
        {
            // Creates the geodatabase if it is missing, so clearing an absent geodatabase leaves
            // an empty one behind.
            var gdbPath = await GetOutputGdbPath();
            if (string.IsNullOrEmpty(gdbPath))
            {
                return false;
            }

            using (var database = await GetDatabase(Path.GetDirectoryName(gdbPath), Path.GetFileName(gdbPath), GeodatabaseType.FileSystem))
            {
                try
                {
                    var schemaBuilder = new SchemaBuilder(database);
                    var outTableName = CHaModelBaseSrv.Instance.ElmProperties[elmType].TableName(3);

                    // Search only the tables that are match the given table name
                    var tblsToBeCleared = database.GetDefinitions<TableDefinition>().Where(td => td.GetName().ToUpper().Contains(outTableName.ToUpper())).ToList();

                    // Delete table
                    foreach (var tbl in tblsToBeCleared)
                    {
                        var targetTbl = new TableDescription(tbl);
                        // Each table is deleted and built on its own. The method stops at the
                        // first failed build, and tables already deleted stay deleted.
                        schemaBuilder.Delete(targetTbl);
                        var isSuccess = schemaBuilder.Build();
                        if (!isSuccess)
                        {
                            return false;
                        }
                    }
                }
                catch (GeodatabaseException ex)
                {
                    // Only GeodatabaseException is caught here. Any other exception goes to the
                    // caller.
                    CMsgSrv.SysMsg("Update simulation information error: " + ex.ToString(),MsgType.MsgWarn,MsgPlace.IgnoreDlg, MsgBoxStyle.Exclamation, false, true, "");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Get the output fields for given element type
        /// </summary>
        /// <param name="elmType"></param>
        /// <returns></returns>
        public string[] GetOutputFields(int elmType)
        {
            // Needs the map service instance. It builds the geodatabase path itself and never
            // creates folders, so it returns null when the output folder is missing.
            if (CHaMapSrv.Instance == null)
            {
                return null;
            }

            var prjid = CHaPrjSrv.GetPrjKey();
            var prjOutputFolder = prjid + ".OUT";
            if (!Directory.Exists(prjOutputFolder))
            {
                return null;
            }

            var scenarioName = HxDll.ScnGetActiveDataSet(16);

            // The field names come from CHaOutputSource for the given element type, read from the
            // active scenario's geodatabase.
            using (var outputSource = new CHaOutputSource($@"{prjOutputFolder}\SCENARIO\{scenarioName}\{scenarioName}.gdb"))
            {
                outputSource.SetActiveElementType(elmType);
                return outputSource.GetElementFieldNames();
            }
        }

		/// <summary>
		/// Builds a geoprocessing field-mapping string for ExportTable. ID always comes first as
		/// text of length 32, followed by one entry per fieldDict key, each mapped from the
		/// same-named field in sourceFilePath. Text entries get length 255 and take characters 0 to
		/// 254. Double, long and short entries use the full source value (-1,-1). Type names the
		/// switch does not know are skipped.
		/// </summary>
		private string BuildFieldMap(string sourceFilePath, IDictionary<string, string> fieldDict)
		{
			StringBuilder val = new StringBuilder();
			val.Append($"ID \"ID\" true true false 32 TEXT 0 0,First,#,{sourceFilePath},ID,0,31;");

			foreach (var field in fieldDict.Keys)
			{
				var mapEntry = string.Empty;
				switch (fieldDict[field].ToLower())
				{
					case "text":
						const int _defaultStrLength = 255;
						mapEntry = $"{field} \"{field}\" true true false {_defaultStrLength} Text 0 0,First,#,{sourceFilePath},{field},0,{_defaultStrLength - 1};";
						break;
					case "double":
						mapEntry = $"{field} \"{field}\" true true false 8 Double 0 0,First,#,{sourceFilePath},{field},-1,-1;";
						break;
					case "long":
						mapEntry = $"{field} \"{field}\" true true false 4 Long 0 0,First,#,{sourceFilePath},{field},-1,-1;";
						break;
					case "short":
						mapEntry = $"{field} \"{field}\" true true false 4 Short 0 4,First,#,{sourceFilePath},{field},-1,-1;";
						break;
					default:
						break;
				}
                if (!string.IsNullOrEmpty(mapEntry))
                    val.Append(mapEntry);

            }
			// Entries are separated by semicolons, and this trim drops the last one. For example,
			// {"Flow": "double"} ends with "...,Flow,-1,-1" and no semicolon.
			return val.ToString(0, val.Length - 1);
		}

		private Task RunParallelOutputSourceProcessingTask(string outputGdbPath, int elmType, int outputIndex, int timeIndex, CancellationToken token)
        {
            // Runs on an ArcGIS background thread with no progress display. It sets the element
            // type, creates the table, inserts the data for the time step, and indexes ID. Each
            // failed step is reported but the next step still runs, and exceptions are reported
            // instead of thrown, so the task always ends normally.
            Task task = ArcGIS.Core.Threading.Tasks.BackgroundTask.Run(() => {
                try
                {
                    var outTableName = string.Empty;
                    using (var outputSource = new CHaOutputSource(outputGdbPath))
                    {
                        // Build the name of the output table
                        outTableName = $"{CHaModelBaseSrv.Instance.ElmProperties[elmType].TableName(3)}_{outputIndex}_{timeIndex}";

                        if (!outputSource.SetActiveElementType(elmType))
                        {
                            CMsgSrv.SysMsg("Error in init for element type " + elmType, MsgType.MsgError,MsgPlace.IgnoreDlg, MsgBoxStyle.ApplicationModal, false, true, "");
                        }
                        if (!outputSource.CreateTable(outTableName))
                        {
                            CMsgSrv.SysMsg("Error in create for element type " + elmType, MsgType.MsgError,MsgPlace.IgnoreDlg, MsgBoxStyle.ApplicationModal, false, true, "");
                        }
                        if (!outputSource.InsertData(outTableName, timeIndex))
                        {
                            CMsgSrv.SysMsg("Error in insert for element type " + elmType, MsgType.MsgError,MsgPlace.IgnoreDlg, MsgBoxStyle.ApplicationModal, false, true, "");
                        }
                        if (!CHaOutputSource.CreateIndex(outputGdbPath, outTableName, "ID"))
                        {
                            CMsgSrv.SysMsg("Error in index for element type " + elmType, MsgType.MsgError,MsgPlace.IgnoreDlg, MsgBoxStyle.ApplicationModal, false, true, "");
                        }
                    }
                }
                catch(Exception ex)
                { 
                    CMsgSrv.SysMsg(ex.Message, MsgType.MsgError,MsgPlace.IgnoreDlg, MsgBoxStyle.ApplicationModal, false, true,"");
                }

            }, ArcGIS.Core.Threading.Tasks.BackgroundProgressor.None);

            return task;
        }

        private Task RunParallelInputSourceProcessingTask(string inputGdbPath, int elmType, int dataType, CancellationToken token)
        {
            // A null table name becomes an empty string. There is no try/catch here, so an
            // exception faults the task and reaches the caller's Task.WhenAll.
            Task task = ArcGIS.Core.Threading.Tasks.BackgroundTask.Run(() => {
                var tabName = CHaModelBaseSrv.Instance.ElmProperties[elmType].TableName(dataType+1)??"";

                // Get the table info from the dbf
                var srcDbfTabPath = CHaPrjSrv.GetPrjDBPath() + "\\" + tabName + ".DBF";
                // The suffix is added after the DBF path is built. So the source stays "X.DBF"
                // while the geodatabase table for dataType 0 becomes "X_h".
                if (dataType == 0)
                {
                    tabName = tabName + "_h";
                }
                if (!CHaOutputSource.HxCopyTable(inputGdbPath, tabName, srcDbfTabPath, null, true))
                {
                    CMsgSrv.SysMsg("Error in copy dbf table for element type " + elmType + ", data type " + dataType, MsgType.MsgError,MsgPlace.IgnoreDlg, MsgBoxStyle.ApplicationModal, false, true, "");
                }

                // The ID index is created even when the copy failed. In that case its own error is
                // reported separately.
                if (!CHaOutputSource.CreateIndex(inputGdbPath, tabName,"ID"))
                {
                    CMsgSrv.SysMsg("Error in create index for table " + tabName, MsgType.MsgError,MsgPlace.IgnoreDlg, MsgBoxStyle.ApplicationModal, false, true, "");
                }

            },ArcGIS.Core.Threading.Tasks.BackgroundProgressor.None);

            return task;
        }

        /// <summary>
        /// Does the same work as the parallel input task, but synchronously on the calling thread.
        /// It returns early when there is no path, and reports exceptions instead of throwing them.
        /// </summary>
        private void RunInputProcessing(int elmType, int dataType, string gdbPath)
        {
            if (string.IsNullOrEmpty(gdbPath))
            {
                return;
            }

            try
            {
                var tabName = CHaModelBaseSrv.Instance.ElmProperties[elmType].TableName(dataType+1)??"";

                // Get the table info from the dbf
                var srcDbfTabPath = CHaPrjSrv.GetPrjDBPath() + "\\" + tabName + ".DBF";
                if (dataType == 0)
                {
                    tabName = tabName + "_h";
                }
                if (!CHaOutputSource.HxCopyTable(gdbPath, tabName, srcDbfTabPath, null, true))
                {
                    CMsgSrv.SysMsg("Error in copy dbf table for element type " + elmType + ", data type " + dataType, MsgType.MsgError,MsgPlace.IgnoreDlg, MsgBoxStyle.ApplicationModal, false, true, "");
                }

                if (!CHaOutputSource.CreateIndex(gdbPath, tabName,"ID"))
                {
                    CMsgSrv.SysMsg("Error in create index for table " + tabName, MsgType.MsgError,MsgPlace.IgnoreDlg, MsgBoxStyle.ApplicationModal, false, true, "");
                }
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("Error in transfer data for gdb: " + gdbPath + ". " + ex.Message, MsgType.MsgError,MsgPlace.IgnoreDlg, MsgBoxStyle.ApplicationModal, false, true, "");
            }
        }

        /// <summary>
        /// Runs the same steps as the parallel output task, synchronously on the calling thread,
        /// and reports any exception together with the geodatabase path.
        /// </summary>
        private void RunOutputProcessing(int elmType, int outputIndex, int timeIndex, string gdbPath)
        {
            try
            {
                var outTableName = string.Empty;
                if(string.IsNullOrEmpty(gdbPath))
                {
                    return;
                }

                using (var outputSource = new CHaOutputSource(gdbPath))
                {
                    // Build the name of the output table
                    outTableName = $"{CHaModelBaseSrv.Instance.ElmProperties[elmType].TableName(3)}_{outputIndex}_{timeIndex}";

                    if (!outputSource.SetActiveElementType(elmType))
                    {
                        CMsgSrv.SysMsg("Error in init for element type " + elmType, MsgType.MsgError,MsgPlace.IgnoreDlg, MsgBoxStyle.ApplicationModal, false, true, "");
                    }
                    if (!outputSource.CreateTable(outTableName))
                    {
                        CMsgSrv.SysMsg("Error in create for element type " + elmType, MsgType.MsgError,MsgPlace.IgnoreDlg, MsgBoxStyle.ApplicationModal, false, true, "");
                    }
                    if (!outputSource.InsertData(outTableName, timeIndex))
                    {
                        CMsgSrv.SysMsg("Error in insert for element type " + elmType, MsgType.MsgError,MsgPlace.IgnoreDlg, MsgBoxStyle.ApplicationModal, false, true, "");
                    }
                    if (!CHaOutputSource.CreateIndex(gdbPath, outTableName, "ID"))
                    {
                        CMsgSrv.SysMsg("Error in index for element type " + elmType, MsgType.MsgError,MsgPlace.IgnoreDlg, MsgBoxStyle.ApplicationModal, false, true, "");
                    }
                }
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("Error in transfer data for gdb: " + gdbPath + ". " + ex.Message, MsgType.MsgError,MsgPlace.IgnoreDlg, MsgBoxStyle.ApplicationModal, false, true, "");
            }
        }
    }
}
