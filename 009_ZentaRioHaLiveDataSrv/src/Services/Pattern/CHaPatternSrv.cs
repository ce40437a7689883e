/*
 * Keeps a mapping between cloud patterns (read from a remote pattern API) and local project
 * patterns, and loads the pattern values from each side. The table-creation methods build two
 * LiveData tables under the project database path: PATNMAPPINGS holds the pairs and INFO360PATNS
 * caches cloud pattern settings. The update methods write into those tables. GetPatternMappings
 * joins PATNMAPPINGS with INFO360PATNS and the project pattern list to rebuild full mapping
 * objects. The Load methods return index/value series, fetched over HTTP for the cloud side or
 * queried from the project multi-pattern table for the local side. The remote calls need the Live
 * Data Service to be registered and logged in.
 */
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaSrvReg;
using Obvebex.HaSrvReg.Base;
using Obvebex.HaTools;
using ZentaRio.HaLiveDataSrv.Models;
using ZentaRio.HaLiveDataSrv.Models.Org;
using ZentaRio.HaLiveDataSrv.Models.Pattern;
using ZentaRio.HaLiveDataSrv.Models.SCADAEvent;
using ZentaRio.HaLiveDataSrv.Services.Helper;
using ZentaRio.HaLiveDataSrv.Services.SCADAEvent;
using Microsoft.VisualBasic;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace ZentaRio.HaLiveDataSrv.Services.Pattern
{
    /// <summary>
    /// Keeps no fields, so every method works only on its arguments, the opened tables and the
    /// registered services. Each table-reading method opens its own tables and resets them in a
    /// finally block.
    /// </summary>
    public class CHaPatternSrv
    {
        #region Pattern Mapping Management Methods

        /// <summary>
        /// Builds the three-column PATNMAPPINGS table of ID, cloud pattern id and local pattern id,
        /// all character fields of GUID width. Returns the result of CreateDBFTable as it is.
        /// </summary>
        public bool CreatePatternMappingTable()
        {
            HnTableInfo mapTB = new HnTableInfo();

            // Both counts equal the three Add calls below; adding a column means raising them too.
            mapTB.m_nTotalFields = 3;
            mapTB.m_nReservedFields = 3;
            mapTB.m_bUniqueID = true;
            mapTB.m_sName = "PATNMAPPINGS";
            mapTB.m_sTitle = "Pattern Mappings";

            mapTB.Add("ID", "ID", HnFieldType.HN_FTYPE_C, HnFieldWidth.HN_FWIDTH_GUID, 0);
            mapTB.Add("CLOUD_PATN", "Info360 Pattern ID", HnFieldType.HN_FTYPE_C, HnFieldWidth.HN_FWIDTH_GUID, 0);
            mapTB.Add("LOCAL_PATN", "GarsaLor Pro Pattern ID", HnFieldType.HN_FTYPE_C, HnFieldWidth.HN_FWIDTH_GUID, 0);

            // The table goes in the project's Module\LiveData folder, where OpenLiveDataTable
            // later looks it up by the same name.
            if (CHaXDBSrv.Instance.CreateDBFTable(mapTB, CHaPrjSrv.GetPrjDBPath() + "\\Module\\LiveData", "PATNMAPPINGS"))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Builds the INFO360PATNS cache of cloud pattern settings under the same LiveData folder.
        /// Its rows are keyed by the cloud pattern id that UpdateInfo360PatternInfo writes into the
        /// first field.
        /// </summary>
        public bool CreateInfo360PatternTable()
        {
            HnTableInfo patternTB = new HnTableInfo();

            // These counts must agree with the number of Add calls below. No SENSORS field is
            // created, so the save and read code skip it.
            patternTB.m_nTotalFields = 7;
            patternTB.m_nReservedFields = 7;
            patternTB.m_bUniqueID = true;
            patternTB.m_sName = "INFO360PATNS";
            patternTB.m_sTitle = "Info360 Patterns";

            patternTB.Add("ID", "ID", HnFieldType.HN_FTYPE_C, HnFieldWidth.HN_FWIDTH_GUID, 0);
            patternTB.Add("NAME", "Info360 Pattern Name", HnFieldType.HN_FTYPE_C, HnFieldWidth.HN_FWIDTH_GUID, 0);
            patternTB.Add("DURATION", "Pattern Duration", HnFieldType.HN_FTYPE_C, HnFieldWidth.HN_FWIDTH_GUID, 0);
            patternTB.Add("Unit", "Pattern Duration", HnFieldType.HN_FTYPE_C, HnFieldWidth.HN_FWIDTH_GUID, 0);
            patternTB.Add("NORMALIZE", "Is Pattern Data Normalized", HnFieldType.HN_FTYPE_L, HnFieldWidth.HN_FWIDTH_GUID, 0);
            patternTB.Add("USESENSOR", "If Use Sensor As Pattern", HnFieldType.HN_FTYPE_L, HnFieldWidth.HN_FWIDTH_GUID, 0);
            patternTB.Add("SCALEDMD", "If Scale Demand to Match Info360", HnFieldType.HN_FTYPE_L, HnFieldWidth.HN_FWIDTH_GUID, 0);

            if (CHaXDBSrv.Instance.CreateDBFTable(patternTB, CHaPrjSrv.GetPrjDBPath() + "\\Module\\LiveData", "INFO360PATNS"))
                return true;
            else
                return false;
        }


        /// <summary>
        /// Pages through the remote pattern list and turns each entry into a CHaInfo360Pattern.
        /// Throws when the Live Data Service is not registered and returns null when it is not
        /// logged in or has no connection info, so callers must handle null as well as an empty
        /// list.
        /// </summary>
        public async Task<IList<CHaInfo360Pattern>> GetInfo360Patterns()
        {
            IList<CHaInfo360Pattern> patterns = new List<CHaInfo360Pattern>();

            CHaLiveDataSrv? liveDataSrv = (CHaLiveDataSrv?)CHaSrvMgr.Instance.GetSrv("Live Data Service");
            if (liveDataSrv == null)
                throw new Exception("Live Data Adapter module not loaded.");

            // A login state other than LoggedIn gives null, not an empty list.
            if (liveDataSrv.CheckLogin() != ZentaRio.HaLiveDataSrv.Utils.Info360LoginStatus.LoggedIn)
                return null;

            var connInfo = liveDataSrv.GetLoginSrv().ConnInfo;
            if (connInfo == null)
                return null;

            string requestUrl = connInfo.PatternUrl + "/pattern";

            // The paging walks offsets 1, 11, 21 and so on, ten patterns a request, until a page
            // comes back empty.
            int limit = 10;
            int offset = 1;
            while (true)
            {
                // Asks for patterns with status SUCCESS, with modifiedAt:desc added to the query
                // string.
                var response = await CHaHttpHelper.GetAsync(requestUrl + "?offset=" + offset + "&limit=" + limit + "&modifiedAt:desc&q=status:SUCCESS");
                if (response is JObject jObject)
                {
                    // The loop stops on a response that is not a JSON object, one with no patterns
                    // key, or an empty page. Patterns gathered before the stop are still returned.
                    var patternList = jObject["patterns"]?.Children().ToList();
                    if (patternList == null)
                        break;
                    if (patternList.Count == 0)
                        break;
                    foreach (var p in patternList)
                    {
                        //将线上字段和GarsaLor统一
                        JArray? sensorArray = (JArray?)p?["sensors"];
                        // Sensor ids are joined into one comma-separated string. A sensor without
                        // sensorId gives a null element, which string.Join writes as an empty
                        // slot, so a pattern with sensors A and an id-less one yields "A,".
                        string[] sensorIds = new string[sensorArray?.Count ?? 0];
                        for (int i = 0; i < sensorIds.Length; i++)
                        {
                            sensorIds[i] = sensorArray?[i]?["sensorId"]?.ToString();
                        }

                        // The remote "type" goes into Duration. The three flags start false
                        // because they are local settings that the API does not supply; they are
                        // stored later through UpdateInfo360PatternInfo.
                        var pattern = new CHaInfo360Pattern
                        {
                            Id = CHaStrHandle.StrTrim(p?["_id"] ?? ""),
                            Name = CHaStrHandle.StrTrim(p?["name"] ?? ""),
                            Duration = CHaStrHandle.StrTrim(p?["type"] ?? ""),
                            Unit = CHaStrHandle.StrTrim(p?["unit"] ?? ""),
                            IsNormalized = false,
                            UseSensorAsPattern = false,
                            ScaleDemand = false,
                            Sensors = string.Join(",", sensorIds)
                        };
                        patterns.Add(pattern);
                    }
                    // The offset moves on only after a page was read, so it rises in steps of the
                    // page size.
                    offset += limit;
                }
                else
                    break;
            }

            return patterns;
        }

        /// <summary>
        /// Reads every record of the project pattern list table into id/description pairs. Returns
        /// an empty list when the table has no ID field. Exceptions are rethrown after the table is
        /// reset.
        /// </summary>
        public IList<CHaGarsaLorPattern> GetGarsaLorPatterns()
        {
            XDBTable? pTB = null;
            IList<CHaGarsaLorPattern> patList = new List<CHaGarsaLorPattern>();

            try
            {
                pTB = CHaXDBSrv.Instance.OpenTableEx((Int32)XDBPrjFlag.PRJXDB_PATNLIST);

                Int32 iRecInd = pTB.FindField("ID");
                Int32 iNameInd = pTB.FindField("DESCRIPT");
                if (iRecInd <= 0) { return patList; }

                HnRecord pDoc = new HnRecord();

                // RecTop positions on the first record and RecSkip moves on until it reports
                // false, so an empty table skips the loop and gives an empty list.
                if (pTB.RecTop(1))
                {

                    do
                    {
                        // A record that fails to fetch is skipped, not reported.
                        if (pTB.FetchRecord(pDoc, true))
                        {
                            var pInfoPattern = this.ReadGarsaLorPattern(pDoc);
                            patList.Add(pInfoPattern);
                        }
                    } while (pTB.RecSkip(1, 1));
                }
                return patList;
            }
            catch (System.Exception EE_2)
            {
                throw EE_2;
            }
            finally
            {
                // Resetting in finally releases the table handle on both the return and the
                // exception path.
                if (pTB != null)
                { pTB.Reset(); }
                pTB = null;
            }
        }

        /// <summary>
        /// Inserts or updates one row of PATNMAPPINGS and returns the row's key through mappingId.
        /// A null mapping or an unopened table gives false with mappingId left empty.
        /// </summary>
        public bool UpdatePatternMapping(CHaPatternMapping mapping, out string mappingId)
        {
            // Open the PATNMAPPINGS table
            XDBTable? xTable = null;
            bool bResult = false;
            mappingId = string.Empty;
            try
            {
                if (mapping == null)
                {
                    return bResult;
                }

                xTable = CHaLiveDataSrv.OpenLiveDataTable("PATNMAPPINGS");
                if (xTable == null)
                {
                    //Error - table cannot be opened
                    return bResult;
                }

                // Prepare record for insert/update
                HnRecord record = new HnRecord();
                // A mapping with an Id that SeekRecord finds is updated in place. An empty Id, or
                // an Id not in the table, makes a new row with a new key, so the caller's Id is
                // not reused for new rows.
                bool isNew = false;

                // Try to find existing record by ID
                if (!string.IsNullOrEmpty(mapping.Id) && xTable.SeekRecord(mapping.Id, record))
                {
                    // Existing record found - get its ID
                    mappingId = CHaStrHandle.StrTrim(record.Item(1).Value);
                }
                else
                {
                    // Create new record
                    isNew = true;
                    // BlankRecord gives a fresh record to fill before AppendRecord.
                    xTable.BlankRecord(record);

                    // Generate new ID
                    string newId = Guid.NewGuid().ToString().Replace("-", "").ToUpper();
                    // The key is a GUID with dashes removed and in upper case, 32 hex characters,
                    // which fits the GUID-width ID field. Field 1 is ID, the first column
                    // CreatePatternMappingTable adds.
                    record.Item(1).Value = newId;
                    mappingId = newId;
                }

                // Set the field values
                int iFld = record.FindField("CLOUD_PATN");
                // FindField gives a positive index for a present field; a missing column is
                // skipped rather than failing the save.
                if (iFld > 0)
                {
                    // Info360Pattern and GarsaLorPattern are dereferenced without null checks, so
                    // both must be set; ValidatePatternMapping checks this before a save.
                    record.Item(iFld).Value = mapping.Info360Pattern.Id;
                }

                iFld = record.FindField("LOCAL_PATN");
                if (iFld > 0)
                {
                    record.Item(iFld).Value = mapping.GarsaLorPattern.Id;
                }

                // Save the record
                if (isNew)
                {
                    // New rows are appended and found ones updated, and the table's return value
                    // becomes the method result.
                    bResult = xTable.AppendRecord(record, true);
                }
                else
                {
                    bResult = xTable.UpdateRecord(record);
                }

                return bResult;
            }
            catch (System.Exception EE_2)
            {
                throw EE_2;
            }
            finally
            {
                if (xTable != null)
                {
                    xTable.Reset();
                }
                xTable = null;
            }
        }

        /// <summary>
        /// Removes the PATNMAPPINGS row whose key is mapping.Id. Returns true when no row matches
        /// as well, so true means only that no exception was thrown. Exceptions are rethrown after
        /// the table is reset.
        /// </summary>
        public bool DeletePatternMapping(CHaPatternMapping mapping)
        {
            XDBTable? xTable = null;
            try
            {
                xTable = CHaLiveDataSrv.OpenLiveDataTable("PATNMAPPINGS");

                HnRecord record = new HnRecord();

                // Find and delete the record
                if (xTable.SeekRecord(mapping.Id, record))
                {
                    // Runs only when SeekRecord found the mapping's row.
                    xTable.DeleteRec(1);
                }

                return true;
            }
            catch (System.Exception EE_2)
            {
                throw EE_2;
            }
            finally
            {
                if (xTable != null)
                {
                    xTable.Reset();
                }
                xTable = null;
            }
        }

        /// <summary>
        /// Inserts or updates the cached settings of one cloud pattern in INFO360PATNS. Unlike
        /// mapping rows, the row key is the cloud pattern id itself, so saving the same pattern
        /// twice updates one row. Returns false for an unopened table or an empty id.
        /// </summary>
        public bool UpdateInfo360PatternInfo(CHaInfo360Pattern info360Pattern, out string patternId)
        {
            XDBTable? xTable = null;
            bool bResult = false;
            patternId = string.Empty;

            try
            {
                xTable = CHaLiveDataSrv.OpenLiveDataTable("INFO360PATNS");
                if (xTable == null)
                {
                    //Error - table cannot be opened
                    return bResult;
                }

                // Without an id the row could not be found again, so nothing is saved.
                if (string.IsNullOrEmpty(info360Pattern.Id))
                {
                    return bResult;
                }

                //Prepare record for insert/update

                HnRecord record = new HnRecord();
                // In both branches patternId becomes the cloud id; only isNew differs, choosing
                // append or update below.
                bool isNew = false;

                // Try to find existing record by ID
                if (!xTable.SeekRecord(info360Pattern.Id, record))
                {
                    // Create new record
                    xTable.BlankRecord(record);
                    // The new row's first field, ID, takes the cloud id as its key.
                    record.Item(1).Value = info360Pattern.Id;
                    patternId = info360Pattern.Id;
                    isNew = true;
                }
                else
                {
                    patternId = info360Pattern.Id;
                }

                // Set the field values
                int iFld = record.FindField("NAME");
                if (iFld > 0)
                {
                    record.Item(iFld).Value = info360Pattern.Name;
                }

                iFld = record.FindField("DURATION");
                if (iFld > 0)
                {
                    record.Item(iFld).Value = info360Pattern.Duration;
                }

                iFld = record.FindField("UNIT");
                if (iFld > 0)
                {
                    record.Item(iFld).Value = info360Pattern.Unit;
                }

                iFld = record.FindField("NORMALIZE");
                if (iFld > 0)
                {
                    // The three flags are stored as booleans. ReadInfo360Pattern reads them back
                    // as true only when the field text is "TRUE" in any case.
                    record.Item(iFld).Value = info360Pattern.IsNormalized;
                }

                iFld = record.FindField("USESENSOR");
                if (iFld > 0)
                {
                    record.Item(iFld).Value = info360Pattern.UseSensorAsPattern;
                }

                iFld = record.FindField("SCALEDMD");
                if (iFld > 0)
                {
                    record.Item(iFld).Value = info360Pattern.ScaleDemand;
                }

                iFld = record.FindField("SENSORS");
                if (iFld > 0)
                {
                    record.Item(iFld).Value = info360Pattern.Sensors;
                }

                // Save the record
                if (isNew)
                {
                    // New rows are appended and found ones updated, and the table's result is
                    // returned.
                    bResult = xTable.AppendRecord(record, true);
                }
                else
                {
                    bResult = xTable.UpdateRecord(record);
                }

                return bResult;
            }
            catch (System.Exception EE_2)
            {
                throw EE_2;
            }
            finally
            {
                if (xTable != null)
                {
                    xTable.Reset();
                }
                xTable = null;
            }
        }


        /// <summary>
        /// Rebuilds every stored mapping by reading PATNMAPPINGS and looking up both sides. Returns
        /// an empty list when any of the three tables fails to open.
        /// </summary>
        public IList<CHaPatternMapping> GetPatternMappings()
        {
            IList<CHaPatternMapping> mappingList = new List<CHaPatternMapping>();
            XDBTable? xTable1 = null;
            XDBTable? xTable2 = null;
            XDBTable? xTable3 = null;

            try
            {
                xTable1 = CHaLiveDataSrv.OpenLiveDataTable("PATNMAPPINGS");
                if (xTable1 == null)
                {
                    // Table open failed
                    return mappingList;
                }

                xTable2 = CHaLiveDataSrv.OpenLiveDataTable("INFO360PATNS");
                if (xTable2 == null)
                {
                    // Table open failed
                    return mappingList;
                }

                // The local side is looked up in the project pattern list, the same table
                // GetGarsaLorPatterns reads.
                xTable3 = CHaXDBSrv.Instance.OpenTableEx((Int32)XDBPrjFlag.PRJXDB_PATNLIST);
                if (xTable3 == null)
                {
                    // Table open failed
                    return mappingList;
                }

                int iFld = -1;
                HnRecord record = new HnRecord();

                // All PATNMAPPINGS rows are walked with RecTop and RecSkip. Rows that fail to
                // fetch or have no ID field are left out.
                if (xTable1.RecTop(1))
                {
                    do
                    {
                        if (xTable1.FetchRecord(record, true))
                        {
                            iFld = record.FindField("ID");
                            if (iFld > 0)
                            {
                                var mapping = new CHaPatternMapping
                                {
                                    Id = CHaStrHandle.StrTrim(record.Item(iFld).Value)
                                };

                                string Info360Id = string.Empty;
                                string GarsaLorId = string.Empty;

                                iFld = record.FindField("CLOUD_PATN");
                                if (iFld > 0)
                                {
                                    Info360Id = CHaStrHandle.StrTrim(record.Item(iFld).Value);

                                    XDBTable? xTableInfo360 = xTable2;
                                    HnRecord recordInfo360Pattern = new HnRecord();
                                    // A cloud id missing from INFO360PATNS leaves Info360Pattern
                                    // as the mapping object sets it on construction.
                                    if (xTableInfo360.SeekRecord(Info360Id, recordInfo360Pattern))
                                    {
                                        mapping.Info360Pattern = ReadInfo360Pattern(recordInfo360Pattern);
                                    }
                                }
                                iFld = record.FindField("LOCAL_PATN");
                                if (iFld > 0)
                                {
                                    GarsaLorId = CHaStrHandle.StrTrim(record.Item(iFld).Value);

                                    XDBTable? xTableGarsaLor = xTable3;
                                    HnRecord recordGarsaLorPattern = new HnRecord();
                                    // A local pattern id that is no longer in the project list
                                    // likewise leaves GarsaLorPattern unset.
                                    if (xTableGarsaLor.SeekRecord(GarsaLorId, recordGarsaLorPattern))
                                    {
                                        mapping.GarsaLorPattern = ReadGarsaLorPattern(recordGarsaLorPattern);
                                    }
                                }

                                // The mapping is added even when one or both lookups failed, so
                                // callers may see mappings with missing sides.
                                mappingList.Add(mapping);
                            }
                        }
                    } while (xTable1.RecSkip(1, 1));
                }

                return mappingList;
            }
            catch (System.Exception EE_2)
            {
                throw EE_2;
            }
            finally
            {
                // All three tables are reset here, including on an early return or an exception.
                if (xTable1 != null)
                {
                    xTable1.Reset();
                }
                xTable1 = null;
                if(xTable2 != null)
                {
                    xTable2.Reset();
                }
                xTable2 = null;
                if(xTable3 != null)
                {
                    xTable3.Reset();
                }
                xTable3 = null;
            }
        }

        /// <summary>
        /// Load Info360 pattern data from the API.
        /// </summary>
        public async Task<IList<CHaPatternData>> LoadInfo360PatternData(CHaInfo360Pattern pattern)
        {
            // Returns an index/value series for one cloud pattern. With UseSensorAsPattern it
            // reads the sensor's time series over the active SCADA event; otherwise it reads the
            // stored pattern factors. Both branches can scale values by their mean. Throws when
            // the Live Data Service is missing.
            CHaLiveDataSrv? liveDataSrv = (CHaLiveDataSrv?)CHaSrvMgr.Instance.GetSrv("Live Data Service");
            if (liveDataSrv == null)
                throw new Exception("Live Data Adapter module not loaded.");

            // Not logged in, or no connection info, gives null rather than an empty list.
            if (liveDataSrv.CheckLogin() != ZentaRio.HaLiveDataSrv.Utils.Info360LoginStatus.LoggedIn)
                return null;

            var connInfo = liveDataSrv.GetLoginSrv().ConnInfo;
            if (connInfo == null)
                return null;
            // 1. Get all pattern data and compute the average for normalization
            List<CHaPatternData> patternDatas = new List<CHaPatternData>();

            // The sensor path needs the pattern's sensor list, its time type and the active event
            // window; the demand path needs only the pattern id.
            if (pattern.UseSensorAsPattern)
            {
                //Get patterns used by sensor
                var responseSensorTask = await CHaHttpHelper.GetAsync($"{connInfo.PatternUrl}/pattern/{pattern.Id}");
                if (responseSensorTask is JObject responseSensor)
                {
                    // A pattern with no sensors gives an empty list.
                    var sensorArray = responseSensor?["sensors"]?.Children().ToList();
                    if (sensorArray == null || sensorArray.Count == 0)
                        return patternDatas;

                    //Find virtual sensor
                    string targetSensorId = string.Empty;
                    // Picks the first sensor whose channelType is "virtual", compared in lower
                    // case. When none matches, targetSensorId stays empty and the series request
                    // is still sent with an empty sensor id.
                    foreach (var s in sensorArray)
                    {
                        if (s?["channelType"]?.ToString().ToLower() == "virtual")
                        {
                            if (s?["channelType"] != null && string.IsNullOrEmpty(targetSensorId))
                            {
                                var sensorId = s?["sensorId"]?.ToString();
                                targetSensorId = sensorId;
                                break;
                            }
                        }
                    }

                    // The pattern's "type" becomes the series resolution; a missing type gives
                    // null, which ParseTimeSeriesResolution maps to "HOURLY".
                    var timeUnit = responseSensor?.Value<string>("type");
                    var tsResolution = ParseTimeSeriesResolution(timeUnit);

                    DateTime start;
                    DateTime end;
                    try
                    {
                        // The time window comes from the SCADA event whose name is stored under
                        // the LDA Active SCADA Event option. An empty name or an unknown event
                        // warns in the status bar and returns an empty list.
                        var sEvent = ZentaRio.Common.HxDll.DataBagGetString(ZentaRio.Common.BagKey.BagKeyDefs.GENERAL_BAG, "SCADA Options", "LDA Active SCADA Event", "");
                        if (string.IsNullOrEmpty(sEvent))
                        {
                            CMsgSrv.SysMsg("There is no active event! Please set one in SCADA Event Manager", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.StatusBar, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
                            return patternDatas;
                        }
                        var evtSrv = new CHaSCADAEventSrv();
                        var eventItem = evtSrv.GetEventItemByName(sEvent);
                        if (eventItem == null)
                        {
                            CMsgSrv.SysMsg("There is no active event! Please set one in SCADA Event Manager", CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.StatusBar, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
                            return patternDatas;
                        }

                        //Get Tanent and Timezone
                        liveDataSrv.GetSensors(null);
                        // Tenant info is read after GetSensors(null), and its timezone entry
                        // decides whether the event times are converted.
                        var tenantInfo = liveDataSrv.GetTenantInfo();
                        TimeSpan curTSOffset = TimeSpan.Zero;

                        start = eventItem.StartTime;
                        end = eventItem.EndTime;
                        // With a non-blank tenant timezone, start and end are converted from that
                        // IANA zone to UTC. Otherwise the event times are used as stored.
                        if (tenantInfo.ContainsKey("timezone") && !string.IsNullOrWhiteSpace(tenantInfo["timezone"]))
                        {
                            start = liveDataSrv.ConvertTimeFromIANA(start, tenantInfo["timezone"], TimeZoneInfo.Utc, out curTSOffset);
                            end = liveDataSrv.ConvertTimeFromIANA(end, tenantInfo["timezone"], TimeZoneInfo.Utc, out curTSOffset);
                        }

                    }
                    catch (Exception ex)
                    {
                        // Any failure while reading the event or converting times is reported and
                        // gives an empty list.
                        CMsgSrv.SysMsg("The time information of patternp is incorrect." + ex.Message, CHaMsgInfo.MsgType.Bad, CHaMsgInfo.MsgPlace.StatusBar, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
                        return patternDatas;
                    }

                    // DateTimeOffset takes the DateTime's Kind, so a UTC value keeps a zero offset
                    // while a Local or Unspecified one takes the machine's local offset before
                    // conversion to Unix milliseconds.
                    var startTime = new DateTimeOffset(start);
                    var startTimeUnixMs = startTime.ToUnixTimeMilliseconds();

                    var endTime = new DateTimeOffset(end);
                    var endTimeUnixMs = endTime.ToUnixTimeMilliseconds();


                    string requestUrl = connInfo.SensorDataUrl + "/v2/series/time?type=data";

                    // The body asks for one source at the chosen resolution, at most 10000 points
                    // counted from the start, over the event's millisecond range. The sensor id is
                    // placed into the JSON text as it is.
                    string body = @"{""sources"":[{""sensorId"":""" + targetSensorId + @""",""resolution"":""" + tsResolution + @"""}]," +
                                  @"""limit"":{""from"":""start"",""amount"":10000}," +
                                  @"""timeSelection"":{""type"":""range"",""start"":" + startTimeUnixMs + @",""end"":" + endTimeUnixMs + @"}}";

                    var resctrltask = await CHaHttpHelper.PostAsync(requestUrl, null, body);
                    if (resctrltask is JObject restrobj)
                    {
                        // The response keys its entries by "sensorId,resolution", for example
                        // "S1,15-MINUTE", so both parts must match the request.
                        var seriesKey = targetSensorId + "," + tsResolution;
                        // Navigate: entries -> {sensorId,resolution} -> data[] -> [timestamp, value]
                        if (restrobj != null &&
                            restrobj["entries"] != null &&
                            restrobj["entries"][seriesKey] != null)
                        {
                            JArray? dataArray = (JArray?)restrobj["entries"][seriesKey]["data"];
                            double sum = 0;
                            // Calculate the average for normalization
                            for (int i = 0; i < dataArray?.Count; i++)
                            {
                                // Element 1 of each [timestamp, value] pair is the value, rounded
                                // to six decimals. Index is the point's position from 0, not a
                                // sequence from the server.
                                var value = Math.Round(((JArray)dataArray[i])[1].ToObject<double>(), 6);
                                sum += value;
                                var item = new CHaPatternData { Index = i, Value = value, PatternType = "Info360" };
                                patternDatas.Add(item);
                            }

                            // sum becomes the mean value; with values 2, 4 and 6 it is 12 / 3 = 4.
                            sum = sum / dataArray.Count();
                            // Normalizing divides each value by the mean, so 2, 4, 6 become 0.5,
                            // 1, 1.5 and the series averages 1.
                            if (pattern.IsNormalized)
                            {
                                foreach (var item in patternDatas)
                                {
                                    item.Value = item.Value / sum;
                                }
                            }
                        }
                    }

                    // Clearing the id here does not change the result; the list is returned at the
                    // end.
                    targetSensorId = null;

                }
                else
                {
                    return patternDatas;
                }
            }
            else
            {
                //Get patterns data about demand pattern
                var responsePatternTask = await CHaHttpHelper.GetAsync($"{connInfo.PatternUrl}/pattern/patternData?q=patternId:{pattern.Id}");
                // A response that is not a JSON object falls through and returns the still-empty
                // list.
                if (responsePatternTask is JObject responsePattrn)
                {
                    var patternData = responsePattrn?["patterns"]?.Children().ToList();
                    if (patternData == null || patternData.Count == 0)
                        return patternDatas;

                    // Only the first matching pattern is used. A missing patternData key gives
                    // null, while an empty pattern list gave an empty list above.
                    var patternDataValue = patternData?[0]?["patternData"]?.Children().ToList();
                    if (patternDataValue == null)
                        return null;
                    double sum = 0;
                    foreach (var item in patternDataValue)
                    {
                        sum += CHaStrHandle.Obj2Dbl(item?["value"]);
                        // Here Index comes from each item's "sequence" field, unlike the
                        // position-based index of the sensor path.
                        var patternItem = new CHaPatternData { Index = CHaStrHandle.Obj2Int(item?["sequence"]), Value = CHaStrHandle.Obj2Dbl(item?["value"]), PatternType = "Info360" };
                        patternDatas.Add(patternItem);
                    }
                    // Same mean-based scaling as the sensor path; the flag decides whether it is
                    // applied.
                    sum = sum / patternDataValue.Count();
                    //  normalize the pattern data based on their factors, this step is same for any pattern
                    if (pattern.IsNormalized)
                    {
                        foreach (var item in patternDatas)
                        {
                            item.Value = item.Value / sum;
                        }
                    }
                }
            }
            return patternDatas;
        }

        /// <summary>
        /// Load GarsaLor pattern data from the database.
        /// </summary>
        public IList<CHaPatternData> LoadGarsaLorPatternData(CHaGarsaLorPattern pattern)
        {
            // Reads one local pattern's factors from the project multi-pattern table as SEQ/FACTOR
            // pairs. An unopened table gives an empty list; missing SEQ or FACTOR columns, or any
            // exception, give null, the exception after a message in the command area.
            List<CHaPatternData> patternDatas = new List<CHaPatternData>();
            XDBTable? xTable = null;

            try
            {
                xTable = CHaXDBSrv.Instance.OpenTableEx((Int32)XDBPrjFlag.PRJXDB_MULTPATNSETS);
                if (xTable == null)
                {
                    return patternDatas;
                }

                string sFind = string.Empty;

                HnRecord record = new HnRecord();

                HnRecSet sortRecord = new HnRecSet();
                // The filter matches rows whose ID equals the pattern id, with the id placed into
                // the quoted filter text as it is; matches go into sortRecord sorted by ID.
                sFind = "ID = '" + pattern.Id + "'";
                int lRecNum = xTable.Query(sFind, "ID", sortRecord, 1, true);

                int iSeqFld = xTable.FindField("SEQ");
                int iFactorFld = xTable.FindField("FACTOR");
                
                if (iSeqFld <= 0 || iFactorFld <= 0) { return null; }

                // The result set is read from 1 through the count Query returned, so zero matches
                // give an empty list.
                for (int i = 1; i <= lRecNum; i++)
                {
                    record = sortRecord.Item(i);
                    CHaPatternData pat = new CHaPatternData()
                    {
                        Index = CHaStrHandle.Obj2Int(record.Item(iSeqFld).Value),
                        Value = CHaStrHandle.Obj2Dbl(record.Item(iFactorFld).Value),
                        PatternType = "GarsaLor"
                    };
                    patternDatas.Add(pat);
                }           
                return patternDatas;
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("Fetch GarsaLor pattern data failed.\r\n" + ex.Message, CHaMsgInfo.MsgType.Bad, CHaMsgInfo.MsgPlace.CmdArea, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
                return null;
            }
            finally
            {
                if (xTable != null)
                {
                    xTable.Reset();
                }
                xTable = null;
            }
        }

        /// <summary>
        /// Decides whether a mapping may be saved: both sides must be present with non-empty ids. A
        /// new mapping, one whose Id is null, is also refused when its local pattern is already
        /// mapped.
        /// </summary>
        public bool ValidatePatternMapping(CHaPatternMapping mapping)
        {
            bool bResult = false;

            if (mapping == null)
            {
                return bResult;
            }

            if (mapping.Info360Pattern == null || string.IsNullOrEmpty(mapping.Info360Pattern.Id))
            {
                return bResult;
            }

            if (mapping.GarsaLorPattern == null || string.IsNullOrEmpty(mapping.GarsaLorPattern.Id))
            {
                return bResult;
            }

            //Check duplicate
            var existingMappings = GetPatternMappings();
            // Local ids are compared in upper case, so "ab1" and "AB1" count as the same pattern.
            // Every stored mapping's GarsaLorPattern is read here, including ones that
            // GetPatternMappings could not look up.
            bool mapDup = existingMappings.Where(m => m.GarsaLorPattern.Id.ToUpper() == mapping.GarsaLorPattern.Id.ToUpper()).Count() > 0;
            // Only a null Id counts as new; an empty-string Id skips the duplicate check, as does
            // editing an existing mapping.
            if (mapping.Id == null && mapDup)
            {
                return bResult;
            }

            bResult = true;
            return bResult;
        }


        /// <summary>
        /// Turns a pattern unit name into a step in minutes, ignoring case. For example
        /// "thirty_minutes_hourly" upper-cases to THIRTY_MINUTES_HOURLY and gives 30; an unknown
        /// name gives 60. unitString must not be null because ToUpper is called on it.
        /// </summary>
        public int ParsePatternTimeStep(string unitString)
        {
            // Convert pattern unit string to minutes
            int timeStepMinutes = 60; // default

            switch (unitString.ToUpper())
            {
                case "FIFTEEN_MINUTES":
                case "FIFTEEN_MINUTES_HOURLY":
                    timeStepMinutes = 15;
                    break;
                case "THIRTY_MINUTES":
                case "THIRTY_MINUTES_HOURLY":
                    timeStepMinutes = 30;
                    break;
                case "HOURLY":
                    timeStepMinutes = 60;
                    break;
                case "DAY_OF_MONTH":
                    timeStepMinutes = 1440; // 24 hours
                    break;
                default:
                    timeStepMinutes = 60;
                    break;
            }

            return timeStepMinutes;
        }

        /// <summary>
        /// Maps a pattern type to the resolution name sent to the series API. Unlike
        /// ParsePatternTimeStep the match is case-sensitive, so "hourly" or a null type falls
        /// through to "HOURLY", and lower-case "fifteen_minutes" also gives "HOURLY".
        /// </summary>
        public string ParseTimeSeriesResolution(string patternType)
        {
            // Convert pattern type string to time series resolution
            string timeSeriesResolution = "HOURLY";

            switch (patternType)
            {
                case "FIFTEEN_MINUTES":
                case "FIFTEEN_MINUTES_HOURLY":
                    timeSeriesResolution = "15-MINUTE";
                    break;
                case "THIRTY_MINUTES":
                case "THIRTY_MINUTES_HOURLY":
                    timeSeriesResolution = "30-MINUTE";
                    break;
                case "WEEKDAY_HOURLY":
                case "WEEKEND_HOURLY":
                case "HOURLY":
                    timeSeriesResolution = "HOURLY";
                    break;
                case "DAY_OF_MONTH":
                    timeSeriesResolution = "DAILY";
                    break;
                case "WEEKLY":
                    timeSeriesResolution = "WEEKLY";
                    break;
                case "MONTHLY":
                    timeSeriesResolution = "MONTHLY";
                    break;
            }

            return timeSeriesResolution;
        }

        #endregion

        #region Helper Methods
        /// <summary>
        /// Builds a cloud pattern from an INFO360PATNS record, setting only the properties whose
        /// columns exist. A flag becomes true only when its trimmed text is "TRUE" in any case; any
        /// other text gives false.
        /// </summary>
        private CHaInfo360Pattern ReadInfo360Pattern(HnRecord record)
        {
            var pattern = new CHaInfo360Pattern();

            int fieldIndex = record.FindField("ID");
            if (fieldIndex > 0)
            {
                pattern.Id = CHaStrHandle.StrTrim(record.Item(fieldIndex).Value);
            }
            fieldIndex = record.FindField("NAME");
            if (fieldIndex > 0)
            {
                pattern.Name = CHaStrHandle.StrTrim(record.Item(fieldIndex).Value);
            }
            fieldIndex = record.FindField("DURATION");
            if (fieldIndex > 0)
            {
                pattern.Duration = CHaStrHandle.StrTrim(record.Item(fieldIndex).Value);
            }
            fieldIndex = record.FindField("UNIT");
            if (fieldIndex > 0)
            {
                pattern.Unit = CHaStrHandle.StrTrim(record.Item(fieldIndex).Value);
            }
            fieldIndex = record.FindField("NORMALIZE");
            if (fieldIndex > 0)
            {
                pattern.IsNormalized = CHaStrHandle.StrTrim(record.Item(fieldIndex).Value).ToUpper() == "TRUE" ? true : false;
            }
            fieldIndex = record.FindField("USESENSOR");
            if (fieldIndex > 0)
            {
                pattern.UseSensorAsPattern = CHaStrHandle.StrTrim(record.Item(fieldIndex).Value).ToUpper() == "TRUE" ? true : false;
            }
            fieldIndex = record.FindField("SCALEDMD");
            if (fieldIndex > 0)
            {
                pattern.ScaleDemand = CHaStrHandle.StrTrim(record.Item(fieldIndex).Value).ToUpper() == "TRUE" ? true : false;
            }
            fieldIndex = record.FindField("SENSORS");
            if (fieldIndex > 0)
            {
                pattern.Sensors = CHaStrHandle.StrTrim(record.Item(fieldIndex).Value);
            }

            return pattern;
        }

        /// <summary>
        /// Builds a local pattern from a project pattern-list record. Unlike ReadInfo360Pattern it
        /// does not check the FindField results, so records passed in must have both ID and
        /// DESCRIPT fields.
        /// </summary>
        private CHaGarsaLorPattern ReadGarsaLorPattern(HnRecord record)
        {
            int iRecInd = record.FindField("ID");
            int iNameInd = record.FindField("DESCRIPT");

            return new CHaGarsaLorPattern()
            {
                Id = CHaStrHandle.StrTrim(record.Item(iRecInd).Value),
                Description = CHaStrHandle.StrTrim(record.Item(iNameInd).Value)
            };
        }
        #endregion
    }
}
