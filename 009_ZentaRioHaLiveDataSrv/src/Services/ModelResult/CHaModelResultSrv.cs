/*
 * Keeps the MODELMAPPINGS table rows that link a network element and result field to a sensor, and
 * sends simulation results for those mappings to a remote historian service. The add, update,
 * delete and list methods open the live-data table and move through HnRecord values, converting
 * rows with ReadModelMapping. Each of them resets the table in a finally block. GetInfo360Sensors
 * lists sensor configurations over HTTP. UploadModelResults needs the output times, a logged-in
 * session and an active SCADA event before it reads one result series per mapping and posts them
 * as a single bulk_update command. CSV export and import round-trip mappings through file dialogs,
 * and import writes each row through UpdateModelResultMapping.
 */
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using static Obvebex.DataAccess.DBConst;
using Obvebex.HaSrvReg;
using Obvebex.HaTools;
using ZentaRio.Common;
using ZentaRio.HaLiveDataSrv.Models;
using ZentaRio.HaLiveDataSrv.Models.ModelResult;
using ZentaRio.HaLiveDataSrv.Models.Sensor;
using ZentaRio.HaLiveDataSrv.Models.SCADAEvent;
using ZentaRio.HaLiveDataSrv.Services.Helper;
using ZentaRio.HaLiveDataSrv.Services.SCADAEvent;
using ZentaRio.HaLiveDataSrv.Utils;
using Microsoft.VisualBasic;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using TimeZoneConverter;

namespace ZentaRio.HaLiveDataSrv.Services.ModelResult
{
    public class CHaModelResultSrv
    {
        /// <summary>
        /// Inserts a new row when no row has mapping.Id, and otherwise overwrites the existing row.
        /// mappingId receives the generated id for a new row or mapping.Id for an existing one, and
        /// stays empty when the method exits early. It returns false when the live data service or
        /// the table is unavailable, or when an error is caught and reported.
        /// </summary>
        public bool UpdateModelResultMapping(CHaModelMapping mapping, out string mappingId)
        {
            bool blnRet = false;
            XDBTable oMappingTable = null;
            mappingId = string.Empty;
            try
            {
                CHaLiveDataSrv srv = (CHaLiveDataSrv)CHaSrvMgr.Instance.GetSrv("Live Data Service");
                if (srv == null)
                {
                    return blnRet;
                }

                // The -999 arguments are passed as given to OpenLiveDataTable; every method in
                // this class opens MODELMAPPINGS with them.
                oMappingTable = CHaLiveDataSrv.OpenLiveDataTable("MODELMAPPINGS", -999, -999);
                if (oMappingTable == null)
                {
                    return blnRet;
                }
                bool blnNewMapping = false;
                int fieldIndex = -1;
                HnRecord oMappingRec = new HnRecord();
                // A failed seek leaves oMappingRec unusable for update, so the record is blanked
                // before the new fields are written.
                if (oMappingTable.SeekRecord(mapping.Id, oMappingRec, XDBRecAccept.MATCH_EQUAL,
                    true) == false)
                {
                    oMappingTable.BlankRecord(oMappingRec);
                    // The "N" format gives 32 hex digits without hyphens, and these are
                    // upper-cased before being stored in the first field as the row key.
                    string strID = System.Guid.NewGuid().ToString("N").ToUpper();
                    oMappingRec.Item(1).Value = strID;

                    mappingId = strID;
                    blnNewMapping = true;
                }
                else
                {
                    mappingId = mapping.Id;
                }

                // FindField gives a positive index only when the column exists, so any column
                // missing from the table is skipped rather than written.
                fieldIndex = oMappingRec.FindField("ELMTYPE", 1);
                if (fieldIndex > 0)
                {
                    oMappingRec.Item(fieldIndex).Value = mapping.ElmType;
                }
                fieldIndex = oMappingRec.FindField("ELMNAME", 1);
                if (fieldIndex > 0)
                {
                    oMappingRec.Item(fieldIndex).Value = mapping.ElmName;
                }
                fieldIndex = oMappingRec.FindField("RESTYPE", 1);
                if (fieldIndex > 0)
                {
                    oMappingRec.Item(fieldIndex).Value = mapping.ResultType;
                }
                fieldIndex = oMappingRec.FindField("SENSORNAME", 1);
                if (fieldIndex > 0)
                {
                    // mapping.Sensor is dereferenced without a check, so callers must supply a
                    // Sensor object.
                    oMappingRec.Item(fieldIndex).Value = mapping.Sensor.SensorName;
                }
                fieldIndex = oMappingRec.FindField("SENSORTYPE", 1);
                if (fieldIndex > 0)
                {
                    oMappingRec.Item(fieldIndex).Value = mapping.Sensor.SensorType;
                }
                fieldIndex = oMappingRec.FindField("UNIT", 1);
                if (fieldIndex > 0)
                {
                    oMappingRec.Item(fieldIndex).Value = mapping.Sensor.Unit;
                }
                fieldIndex = oMappingRec.FindField("INTERVAL", 1);
                if (fieldIndex > 0)
                {
                    oMappingRec.Item(fieldIndex).Value = mapping.Sensor.Interval;
                }

                if (blnNewMapping)
                {
                    // A new row is appended, while an existing row is updated in place using the
                    // record the seek just loaded.
                    blnRet = oMappingTable.AppendRecord(oMappingRec, true, true);
                }
                else
                {
                    blnRet = oMappingTable.UpdateRecord(oMappingRec, true, false, false);
                }

            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("Update model result mapping error: " + ex.Message, CHaMsgInfo.MsgType.MSG_TYPE_ERROR,
                    CHaMsgInfo.MsgPlace.MSG_PLACE_MSGEDIT, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
            }
            finally
            {
                if (oMappingTable != null)
                {
                    // The table is reset on every exit path, including the early returns inside
                    // the try block.
                    oMappingTable.Reset();
                }
                oMappingTable = null;
            }

            return blnRet;
        }

        /// <summary>
        /// Deletes the row whose key equals mapping.Id and returns true even when no such row
        /// exists. It returns false only when an exception is caught and reported.
        /// </summary>
        public bool DeleteModelResultMapping(CHaModelMapping mapping)
        {
            bool blnRet = false;
            XDBTable oMappingTable = null;

            try
            {
                oMappingTable = CHaLiveDataSrv.OpenLiveDataTable("MODELMAPPINGS", -999, -999);

                HnRecord oMappingRec = new HnRecord();
                if (oMappingTable.SeekRecord(mapping.Id, oMappingRec, XDBRecAccept.MATCH_EQUAL,
                    true))
                {
                    // DeleteRec acts on the current record, which the successful seek has just
                    // positioned.
                    oMappingTable.DeleteRec(1);
                }

                blnRet = true;
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("Delete model result mapping error: " + ex.Message, CHaMsgInfo.MsgType.MSG_TYPE_ERROR,
                    CHaMsgInfo.MsgPlace.MSG_PLACE_MSGEDIT, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
            }
            finally
            {
                if (oMappingTable != null)
                {
                    oMappingTable.Reset();
                }
                oMappingTable = null;
            }
            return blnRet;
        }


        /// <summary>
        /// Returns every mapping row in table order. It returns an empty list when the table cannot
        /// be opened, and null when an exception is caught, so callers must handle both cases.
        /// </summary>
        public IList<CHaModelMapping> GetModelMappings()
        {
            IList<CHaModelMapping> lstRtn = new List<CHaModelMapping>();
            XDBTable oMappingTable = null;
            try
            {
                oMappingTable = CHaLiveDataSrv.OpenLiveDataTable("MODELMAPPINGS", -999, -999);
                if (oMappingTable == null)
                {
                    return lstRtn;
                }

                HnRecord oMappingRec = new HnRecord();
                // RecTop fails on an empty table, which leaves the list empty. RecSkip returns
                // false past the last row, which ends the loop.
                if (oMappingTable.RecTop(1))
                {
                    do
                    {
                        // Rows that cannot be fetched are skipped rather than ending the scan.
                        if (oMappingTable.FetchRecord(oMappingRec, true))
                        {
                            CHaModelMapping item = ReadModelMapping(oMappingRec);
                            lstRtn.Add(item);
                        }
                    } while (oMappingTable.RecSkip(1, 1));
                }

                return lstRtn;
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("Get model result mapping error: " + ex.Message, CHaMsgInfo.MsgType.MSG_TYPE_ERROR,
                    CHaMsgInfo.MsgPlace.MSG_PLACE_MSGEDIT, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
                return null;
            }
            finally
            {
                if (oMappingTable != null)
                {
                    oMappingTable.Reset();
                }
                oMappingTable = null;
            }
        }

        /// <summary>
        /// Throws when the live data service is missing. It returns an empty list when the session
        /// is not logged in, when there is no connection info, or when the response has no
        /// "configurations" array.
        /// </summary>
        public async Task<IList<CHaInfo360SensorInfo>> GetInfo360Sensors(string sensorType="")
        {
            var sensors = default(IList<CHaInfo360SensorInfo>);

            var module = (CHaLiveDataSrv)CHaSrvMgr.Instance.GetSrv("Live Data Service");
            if (module == null)
            {
                throw new Exception("Live Data Adapter module not loaded.");
            }

            sensors = new List<CHaInfo360SensorInfo>();

            // The argument true is passed through to CheckLogin; only the LoggedIn status lets the
            // request go ahead.
            Info360LoginStatus status = module.CheckLogin(true);
            if (status != Info360LoginStatus.LoggedIn)
            {
                return sensors;
            }

            CHaLiveDataInfo360ConnectionInfo connInfo = module.GetLoginSrv().ConnInfo;
            if (connInfo == null)
            {
                return sensors;
            }

            string url = $"{connInfo.HistorianUrl}/configurations?configType=sensor";
            if (!string.IsNullOrEmpty(sensorType))
            {
                // The sensorType value is inserted into the query string exactly as given. For
                // example, "flow" produces "...configType=sensor&q=sensorType:flow".
                url = $"{url}&q=sensorType:{sensorType}";
            }
            // headerInfo stays null, so no extra headers are supplied to GetAsync.
            var headerInfo = default(IDictionary<string, string>);

            var responseJson = await CHaHttpHelper.GetAsync(url, headerInfo, true);
            var responseObj = responseJson as JObject;
            var lstItem = responseObj?["configurations"]?.Children().ToList();
            if (lstItem == null)
            {
                return sensors;
            }
            foreach (JToken item in lstItem)
            {
                // Entries without a sensorId are skipped, so every returned sensor has a non-empty
                // name.
                if (string.IsNullOrEmpty(item.Value<string>("sensorId")))
                {
                    continue;
                }

                // Missing text fields become empty strings, and a missing or empty
                // collectionInterval becomes 0.
                CHaInfo360SensorInfo sensorInfo = new CHaInfo360SensorInfo()
                {
                    SensorName = item?.Value<string>("sensorId") ?? "",
                    SensorType = item?.Value<string>("sensorType") ?? "",
                    Interval = string.IsNullOrEmpty(item?["collectionInterval"]?.ToString()) ? 0 : item["collectionInterval"].ToObject<int>(),
                    Unit = item?.Value<string>("unit") ?? "",
                };
                sensors.Add(sensorInfo);
            }

            return sensors;
        }


        /// <summary>
        /// Upload model simulation results into Info360
        /// </summary>
        /// <returns></returns>
        public async Task<bool> UploadModelResults()
        {
            // Returns false when the output times cannot be read, when there is no login or
            // connection info, when no SCADA event is active, when the table cannot be opened, or
            // when an error is caught. It returns true after the table scan ends, even if no
            // mappings were found and nothing was posted.
            XDBTable oMappingTable = null;
            bool returnValue = false;

            CHaLiveDataSrv module = (CHaLiveDataSrv)CHaSrvMgr.Instance.GetSrv("Live Data Service");
            if (module == null)
            {
                throw new Exception("Live Data Adapter module not loaded.");
            }

            try
            {
                // The output handle from Hx_LDGetOutput(-1) is used both for the time axis and for
                // every per-element result series read below.
                IntPtr tCaseOutputPtr = CHaLiveDataSrv.Hx_LDGetOutput(-1);
                // The time count sizes both the time array and each result array, so index i in
                // one matches index i in the other.
                int timeCount = HxDll.Hx_OutputTimeCount(tCaseOutputPtr);
                double[] timeArr = new double[timeCount];
                bool ok = CHaLiveDataSrv.Hx_LDGetOutputTime(timeArr, tCaseOutputPtr);
                if (ok == false)
                {
                    return returnValue;
                }

                Info360LoginStatus status = module.CheckLogin(true);
                if (status != Info360LoginStatus.LoggedIn)
                {
                    return returnValue;
                }

                CHaLiveDataInfo360ConnectionInfo connInfo = module.GetLoginSrv().ConnInfo;
                if (connInfo == null)
                {
                    return returnValue;
                }

                CHaSCADAEventSrv oEventSrv = new CHaSCADAEventSrv();
                CHaSCADAEventItem activeSCADAEvent = oEventSrv.GetActiveEvent();
                if (activeSCADAEvent == null)
                {
                    return returnValue;
                }

                oMappingTable = CHaLiveDataSrv.OpenLiveDataTable("MODELMAPPINGS", -999, -999);
                if (oMappingTable == null)
                {
                    return returnValue;
                }
                HnRecord oMappingRec = new HnRecord();
                IList<CHaModelResultUploadItem> lstData = new List<CHaModelResultUploadItem>();

                // Tenant info supplies the optional IANA time zone that is used to convert
                // timestamps to UTC.
                var tenant = module.GetTenantInfo();

                var result = new TimeSpan();
                if (oMappingTable.RecTop(1))
                {
                    do
                    {
                        // Read model mapping
                        if (oMappingTable.FetchRecord(oMappingRec, true))
                        {
                            CHaModelMapping mappingItem = ReadModelMapping(oMappingRec);

                            string strResultType = mappingItem.ResultType;
                            // The element item is looked up by result type and element type. Only
                            // its first model parameter is used to read the series.
                            CHaSensorMappingNetworkElementItem elementInfo = CHaLiveDataSrv.Instance.LiveDataInfo.GetElementItem(strResultType, mappingItem.ElmType);
                            // Mappings whose element item has no model parameters add no data to
                            // the upload.
                            if (elementInfo.ModelParameters != null && elementInfo.ModelParameters.Count != 0)
                            {
                                double[] resultArr = new double[timeCount];
                                CHaLiveDataSrv.Hx_LDGetOutputData(mappingItem.ElmType, mappingItem.ElmName, elementInfo.ModelParameters[0], resultArr, tCaseOutputPtr);

                                for (int i = 0; i < resultArr.Length; i++)
                                {
                                    CHaModelResultUploadItem oDataItem = new CHaModelResultUploadItem();
                                    // Each time step becomes one upload item that repeats the
                                    // mapping's sensor fields and carries one result value.
                                    oDataItem.sensorId = mappingItem.Sensor.SensorName;
                                    oDataItem.sensorType = mappingItem.Sensor.SensorType;
                                    oDataItem.unit = mappingItem.Sensor.Unit;
                                    oDataItem.interval = mappingItem.Sensor.Interval;
                                    oDataItem.value = resultArr[i];
                                    if (tenant != null && tenant.ContainsKey("timezone") && string.IsNullOrWhiteSpace(tenant["timezone"]) == false)
                                    {
                                        // Output times are hours measured from the event start.
                                        // For example, a start of 08:00 and timeArr[i] = 1.5 give
                                        // 09:30 in the tenant zone, which is then converted to
                                        // UTC. The current time is converted the same way to
                                        // produce the extract timestamp.
                                        var srvTime = module.ConvertTimeFromIANA(DateTime.Now, tenant["timezone"], TimeZoneInfo.Utc, out result);
                                        var srvTime2 = module.ConvertTimeFromIANA(activeSCADAEvent.StartTime.AddHours(timeArr[i]), tenant["timezone"], TimeZoneInfo.Utc, out result);

                                        // Both timestamps use millisecond precision with a literal
                                        // 'Z', so they must already be UTC values.
                                        oDataItem.extractTimeStamp = srvTime.ToString("yyyy-MM-ddTHH:mm:ss.fff'Z'");
                                        oDataItem.timeStamp = srvTime2.ToString("yyyy-MM-ddTHH:mm:ss.fff'Z'");
                                    }
                                    else
                                    {
                                        // Without a tenant time zone, local times are converted
                                        // to UTC before being written with a 'Z' suffix.
                                        oDataItem.extractTimeStamp = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fff'Z'");
                                        oDataItem.timeStamp = activeSCADAEvent.StartTime.AddHours(timeArr[i]).ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fff'Z'");
                                    }

                                    lstData.Add(oDataItem);
                                }
                            }
                        }
                    }
                    while (oMappingTable.RecSkip(1, 1));
                    // Construct payload
                    string dataJson = JsonConvert.SerializeObject(lstData, Newtonsoft.Json.Formatting.Indented);
                    string strUrl = connInfo.BulkUploadUrl  + "/command";
                    var payload = new Dictionary<string, object>
                    {
                        {"operation", "bulk_update"},
                        {"data", new Dictionary<string, object>
                            {
                                {"body", dataJson}
                            }
                        }
                    };

                    // The POST result is not checked. A thrown exception is caught below and makes
                    // the method return false.
                    await CHaHttpHelper.PostAsync(strUrl, null, payload, true);

                    // A copy of the uploaded JSON is kept under the project's .OUT folder. The
                    // folder is created when it is missing, and any earlier result.json is
                    // replaced.
                    var strPath = CHaPrjSrv.GetPrjKey() + ".OUT\\Info360\\ModelResult";
                    if (!Directory.Exists(strPath))
                    {
                        Directory.CreateDirectory(strPath);
                    }
                    var strFullPath = strPath + "\\result.json";
                    if (File.Exists(strFullPath))
                    {
                        File.Delete(strFullPath);
                    }
                    File.WriteAllText(strFullPath, dataJson);
                }

                returnValue = true;
                return returnValue;
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("Upload model result error: " + ex.Message, CHaMsgInfo.MsgType.MSG_TYPE_ERROR,
                    CHaMsgInfo.MsgPlace.MSG_PLACE_MSGEDIT, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
                return returnValue;
            }
            finally
            {
                if (oMappingTable != null)
                {
                    oMappingTable.Reset();
                }
                oMappingTable = null;
            }

        }

        /// <summary>
        /// Returns null for a null record. Otherwise Sensor is always created, so callers can set
        /// or read sensor fields without a null check. Text fields are trimmed, and any column that
        /// is missing keeps the default value.
        /// </summary>
        private CHaModelMapping ReadModelMapping(HnRecord oMappingRec)
        {
            if (oMappingRec == null)
            {
                return null;
            }
            CHaModelMapping rtnVal = new CHaModelMapping()
            {
                Sensor = new CHaInfo360SensorInfo(),
            };
            int fieldIndex = oMappingRec.FindField("ID", 1);
            if (fieldIndex > 0)
            {
                rtnVal.Id = CHaStrHandle.StrTrim(oMappingRec.Item(fieldIndex).Value);
            }
            fieldIndex = oMappingRec.FindField("ELMTYPE", 1);
            if (fieldIndex > 0)
            {
                rtnVal.ElmType = oMappingRec.Item(fieldIndex).ToInt32;
            }
            fieldIndex = oMappingRec.FindField("ELMNAME", 1);
            if (fieldIndex > 0)
            {
                rtnVal.ElmName = CHaStrHandle.StrTrim(oMappingRec.Item(fieldIndex).Value);
            }
            fieldIndex = oMappingRec.FindField("RESTYPE", 1);
            if (fieldIndex > 0)
            {
                rtnVal.ResultType = CHaStrHandle.StrTrim(oMappingRec.Item(fieldIndex).Value);
            }
            fieldIndex = oMappingRec.FindField("SENSORNAME", 1);
            if (fieldIndex > 0)
            {
                rtnVal.Sensor.SensorName = CHaStrHandle.StrTrim(oMappingRec.Item(fieldIndex).Value);
            }
            fieldIndex = oMappingRec.FindField("SENSORTYPE", 1);
            if (fieldIndex > 0)
            {
                rtnVal.Sensor.SensorType = CHaStrHandle.StrTrim(oMappingRec.Item(fieldIndex).Value);
            }
            fieldIndex = oMappingRec.FindField("UNIT", 1);
            if (fieldIndex > 0)
            {
                rtnVal.Sensor.Unit = CHaStrHandle.StrTrim(oMappingRec.Item(fieldIndex).Value);
            }
            fieldIndex = oMappingRec.FindField("INTERVAL", 1);
            if (fieldIndex > 0)
            {
                rtnVal.Sensor.Interval = oMappingRec.Item(fieldIndex).ToInt32;
            }

            return rtnVal;
        }

        /// <summary>
        /// Writes the given mappings to a CSV file chosen by the user, replacing the file if it
        /// exists. Columns follow the header order, and fields are joined with plain commas. Errors
        /// are reported instead of being thrown, and cancelling the dialog writes nothing.
        /// </summary>
        public void BatchExportToCsv(IList<CHaModelMapping> mappings)
        {
            try
            {
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.Filter = "csv files|*.csv";
                if ((bool)dlg.ShowDialog())
                {
                    string fileName = dlg.FileName;
                    if (File.Exists(fileName))
                    {
                        File.Delete(fileName);
                    }
                    using (StreamWriter writer = new StreamWriter(fileName))
                    {
                        writer.WriteLine("ObjectType,ElementID,ResultField,SensorType,SensorName,Unit,Interval");
                        foreach (CHaModelMapping mapping in mappings)
                        {
                            string objType = string.Empty;
                            // Element type codes 0 to 5 map to the names that BatchImportFromCsv
                            // accepts. Any other code leaves the ObjectType column empty.
                            switch (mapping.ElmType)
                            {
                                case 0:
                                    objType = "Junction";
                                    break;
                                case 1:
                                    objType = "Tank";
                                    break;
                                case 2:
                                    objType = "Reservoir";
                                    break;
                                case 3:
                                    objType = "Pump";
                                    break;
                                case 4:
                                    objType = "Valve";
                                    break;
                                case 5:
                                    objType = "Pipe";
                                    break;
                            }
                            string elementID = mapping.ElmName;
                            string resultField = mapping.ResultType;
                            string sensorName = mapping.Sensor.SensorName;
                            string sensorType = mapping.Sensor.SensorType;
                            string unit = mapping.Sensor.Unit;
                            string interval = mapping.Sensor.Interval.ToString();
                            StringBuilder oRecordData = new StringBuilder();
                            oRecordData.Append(objType).Append(",")
                                .Append(elementID).Append(",")
                                .Append(resultField).Append(",")
                                .Append(sensorType).Append(",")
                                .Append(sensorName).Append(",")
                                .Append(unit).Append(",")
                                .Append(interval);

                            writer.WriteLine(oRecordData.ToString());
                        }
                        writer.Flush();
                    }

                    CMsgSrv.SysMsg("Export result feed mappings to " + dlg.FileName, CHaMsgInfo.MsgType.MSG_TYPE_INFO,
                        CHaMsgInfo.MsgPlace.MSG_PLACE_MSGEDIT, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
                }
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg($"Batch export result feed mappings error!\r\n{ex.Message}", CHaMsgInfo.MsgType.MSG_TYPE_ERROR,
                    CHaMsgInfo.MsgPlace.MSG_PLACE_MSGEDIT, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
            }
        }

        /// <summary>
        /// Reads a user-chosen CSV file and saves each valid row as a mapping. Exceptions from
        /// reading or parsing are not caught here.
        /// </summary>
        public void BatchImportFromCsv()
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "csv file (*.csv)|*.csv";
            if (dlg.ShowDialog() == true)
            {
                using (StreamReader sr = new StreamReader(dlg.FileName))
                {
                    string? firstLine = sr.ReadLine();
                    IDictionary<string, int> columnIndex = new Dictionary<string, int>();
                    if (firstLine != null)
                    {
                        string[] columnNames = firstLine.Split(',');
                        for (int i = 0; i < columnNames.Length; i++)
                        {
                            // Header names are upper-cased, so column lookups below do not depend
                            // on case, and the columns may appear in any order.
                            columnIndex.Add(columnNames[i].ToUpper(), i);
                        }
                    }
                    string? strLine = string.Empty;
                    while ((strLine = sr.ReadLine()) != null)
                    {
                        if (string.IsNullOrWhiteSpace(strLine))
                        {
                            continue;
                        }

                        string[] lineContents = strLine.Split(',');
                        // Rows whose field count differs from the header's count are skipped
                        // silently.
                        if (lineContents.Length != columnIndex.Count)
                        {
                            continue;
                        }

                        // A missing ObjectType column, or an unrecognised name, leaves the element
                        // type at 0, the same code used for "Junction".
                        int objType = 0;
                        if (columnIndex.ContainsKey("ObjectType".ToUpper()))
                        {
                            switch (lineContents[columnIndex["ObjectType".ToUpper()]])
                            {
                                case "Junction":
                                    objType = 0;
                                    break;
                                case "Tank":
                                    objType = 1;
                                    break;
                                case "Reservoir":
                                    objType = 2;
                                    break;
                                case "Pump":
                                    objType = 3;
                                    break;
                                case "Valve":
                                    objType = 4;
                                    break;
                                case "Pipe":
                                    objType = 5;
                                    break;
                            }
                        }
                        CHaModelMapping mapping = new CHaModelMapping()
                        {
                            ElmName = columnIndex.ContainsKey("ElementID".ToUpper()) ? lineContents[columnIndex["ElementID".ToUpper()]] : string.Empty,
                            ElmType = objType,
                            ResultType = columnIndex.ContainsKey("ResultField".ToUpper()) ? lineContents[columnIndex["ResultField".ToUpper()]] : string.Empty,
                        };
                        // Absent text columns become empty strings. A missing or non-numeric
                        // Interval becomes 100. For example, "15" gives 15 and "abc" gives 100.
                        CHaInfo360SensorInfo sensorInfo = new CHaInfo360SensorInfo()
                        {
                            SensorName = columnIndex.ContainsKey("SensorName".ToUpper()) ? lineContents[columnIndex["SensorName".ToUpper()]] : string.Empty,
                            SensorType = columnIndex.ContainsKey("SensorType".ToUpper()) ? lineContents[columnIndex["SensorType".ToUpper()]] : string.Empty,
                            Unit = columnIndex.ContainsKey("Unit".ToUpper()) ? lineContents[columnIndex["Unit".ToUpper()]] : string.Empty,
                            Interval = columnIndex.ContainsKey("Interval".ToUpper()) && int.TryParse(lineContents[columnIndex["Interval".ToUpper()]], out int parsedInterval) ? parsedInterval : 100,
                        };
                        mapping.Sensor = sensorInfo;
                        string mappingid = string.Empty;
                        // No Id is set on the mapping here, so each row goes through
                        // UpdateModelResultMapping's seek by Id. The success flag and the returned
                        // id are ignored.
                        UpdateModelResultMapping(mapping, out mappingid);
                    }
                }
            }
        }
    }
}
