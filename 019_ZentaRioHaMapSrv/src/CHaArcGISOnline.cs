/*
 * Connects the application to ArcGIS Online. It signs a user in, lists the organisation's feature
 * services that contain both an SW_Junction and an SW_Pipe layer, and later pushes model output
 * values into the matching layers of the chosen service. The settings (token, service name,
 * service URL and an auto-update flag) travel in ArcGISOnlineInfo and are written to and read from
 * the "General" section of the application data bag. PopulateSCADAServices fills a ListView and
 * the info object, while UpdateSCADARunToArcGISOnline reads the stored settings, switches output,
 * then starts a thread that runs UpdateArcGISOnline, with the static fields m_sToken, m_sURL and
 * m_bUpdating carrying state to that thread and between runs. Each REST call is a form POST
 * through a WebClient, and each JSON reply is checked for an error object before being parsed into
 * one of the nested wrapper classes.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Text;
using System.Windows.Forms;
using Obvebex.Common.Core;
using Newtonsoft.Json;
using System.Collections.Specialized;
using System.Net;
using System.IO;
using ZentaRio.Common;
using ZentaRio.HaServices;
using Obvebex.Common;
using Obvebex.DataAccess;

using System.Threading.Tasks;
using Obvebex.HaTools;

using System.Runtime.InteropServices;


namespace ZentaRio.HaMapSrv
{
    public class CHaArcGISOnline
    {
        #region fields
        /// <summary>
        /// Settings object that PopulateSCADAServices fills from the sign-in and the first listed
        /// service, and that SaveArcGISOnlineInfo and ReadArcGISOnlineInfo move to and from the
        /// data bag.
        /// </summary>
        public class ArcGISOnlineInfo
        {
            public string m_sArcGISOnlineToken { get; set; }
            public string m_sArcGISOnlineServiceName { get; set; }
            public string m_sArcGISOnlineURL { get; set; }
            /// <summary>
            /// When true, UpdateSCADARunToArcGISOnline switches output and starts an upload; when
            /// false it does nothing.
            /// </summary>
            public bool m_bArcGISOnlineAutoUpdate { get; set; }
        }
        #endregion

        #region Json wrap class

        /// <summary>
        /// Each reply is first parsed into this type; Json.NET matches property names without
        /// regard to case, so a JSON "error" object fills Error, and a reply without one leaves
        /// Error null.
        /// </summary>
        class Error_Wrapper { public Error Error { get; set; } }
           
        class Error
        {
            /// <summary>
            /// Callers treat a reply as failed only when Code is non-zero and Message is non-empty;
            /// a zero code or blank message lets the same JSON be parsed as a normal result.
            /// </summary>
            public int Code { get; set; }
            public string Message { get; set; }
            public string[] Details { get; set; }
        }
        /// <summary>
        /// Reply of the generateToken request; only Token is read, and Expires and SSL are parsed
        /// but not used in this code.
        /// </summary>
        class GenerateTokenResult
        {
            public string Token { get; set; }
            public long Expires { get; set; }
            public bool SSL { get; set; }
        }
        /// <summary>
        /// Reply of accounts/self; OrgID builds the search query, while Email and Role are only
        /// written to the message log.
        /// </summary>
        class UserInfo_Wrapper { public UserInfo User { get; set; }}
        class UserInfo
        {
            public string Email { get; set; }
            public string OrgID { get; set; }
            public string Role { get; set; }
        }

        /// <summary>
        /// One page of search results; Total is not read, and paging instead looks at how many
        /// entries Results holds.
        /// </summary>
        class ServicesResult
        {
            public int Total { get; set; }
            public ServicesResultItem[] Results { get; set; }
        }
        /// <summary>
        /// Type is compared with "Feature Service", URL is posted to for the layer list, and Name
        /// becomes the text of the list row.
        /// </summary>
        class ServicesResultItem
        {
            public string ID { get; set; }
            public string Owner { get; set; }
            public string Name { get; set; }
            public string Title { get; set; }
            public string Type { get; set; }
            public string Description { get; set; }
            public string[] Tags { get; set; }
            public string URL { get; set; }
        }

        /// <summary>
        /// Layer list of a feature service; names are matched exactly against the SW_ layer names,
        /// and ID is the index placed in per-layer query and updateFeatures URLs.
        /// </summary>
        class Layer_Wrapper { public LayerInfo[] Layers { get; set; } }
        class LayerInfo
        {
            public int ID { get; set; }
            public string Name { get; set; }
        }

        /// <summary>
        /// Reply of a layer query; the lower-case features property and the Attributes property
        /// both bind because Json.NET matches names regardless of case.
        /// </summary>
        class FeatureWraper{ public FeatureInfo[] features { get; set; }}
        class FeatureInfo { public AttributeInfo Attributes { get; set; } }
        class AttributeInfo
        {
            /// <summary>
            /// OBJECTID is sent back unchanged in the update so the service knows which feature to
            /// change, and ID is the key looked up in the output table.
            /// </summary>
            public int OBJECTID { get; set; }
            public string ID { get; set; }
        }

        /// <summary>
        /// Serialised as {"description":"Output Time: &lt;time&gt;"} and sent as the
        /// updateDefinition value of the service.
        /// </summary>
        class AGLServiceDescription
        {
            public string description { get; set; }
        }

        /// <summary>
        /// Serialised with its lower-case property name, so a list of these becomes
        /// [{"attributes":{"OBJECTID":7,"FLOW":12.5}}], the shape passed as the features value of
        /// updateFeatures.
        /// </summary>
        class Feature
        {
            public Dictionary<string, object> attributes { get; set; }
        }
        #endregion
        /// <summary>
        /// Writes the four settings under fixed keys of the "General" section; ReadArcGISOnlineInfo
        /// reads the same keys, so renaming a key here needs the same change there.
        /// </summary>
        public static void SaveArcGISOnlineInfo(ArcGISOnlineInfo pAGOInfo)
        {
            HxDll.Hx_DataBagSaveString((int)DataBagID.AppDataBagID, "General", "AGO Token",
                    pAGOInfo.m_sArcGISOnlineToken);
            HxDll.Hx_DataBagSaveString((int)DataBagID.AppDataBagID, "General", "AGO ServiceName",
                pAGOInfo.m_sArcGISOnlineServiceName);
            HxDll.Hx_DataBagSaveString((int)DataBagID.AppDataBagID, "General", "AGO URL",
                pAGOInfo.m_sArcGISOnlineURL);
            HxDll.Hx_DataBagSaveBool((int)DataBagID.AppDataBagID, "General", "AGO AutoUpdate",
                pAGOInfo.m_bArcGISOnlineAutoUpdate);
        }
        public static ArcGISOnlineInfo ReadArcGISOnlineInfo()
        {
            // Reads the keys that SaveArcGISOnlineInfo writes, passing "" for each string and
            // false for the flag as the final argument of each read.
            return new ArcGISOnlineInfo()
            {
                m_sArcGISOnlineToken = HxDll.DataBagGetString((int)DataBagID.AppDataBagID,
                "General", "AGO Token", ""),
                m_sArcGISOnlineServiceName = HxDll.DataBagGetString((int)DataBagID.AppDataBagID,
                "General", "AGO ServiceName", ""),
                m_sArcGISOnlineURL = HxDll.DataBagGetString((int)DataBagID.AppDataBagID,
                "General", "AGO URL", ""),
                m_bArcGISOnlineAutoUpdate = HxDll.Hx_DataBagGetBool((int)DataBagID.AppDataBagID,
                "General", "AGO AutoUpdate", false)
            };           
        }

        /// <summary>
        /// Signs in, fills lv_services with qualifying feature services and, when any are found,
        /// selects the first and copies the token, its name and its URL into pArcGISOnline; the
        /// info object is not saved here. Each failure is reported through CMsgSrv and ends the
        /// method without throwing to the caller.
        /// </summary>
        public static void PopulateSCADAServices(string userName, string password, ArcGISOnlineInfo pArcGISOnline, ListView lv_services)
        {
            // Both credentials must be non-empty before any request is sent.
            if (string.IsNullOrEmpty(userName) ||
                string.IsNullOrEmpty(password))
            {
                CMsgSrv.SysMsg(Properties.Resources.STR_User_name_or_password_cannot_be_empty_);
                return;
            }
            try
            {
                using (var client = new WebClient())
                {
                    CMsgSrv.SysMsg(Properties.Resources.STR_SENDING_USER_NAME_PASSWORD_TO);
                    var values = new NameValueCollection();
                    values.Add("username", userName);
                    values.Add("password", password);
                    // The token request carries this referer value, and expiration is sent as the
                    // literal given.
                    values.Add("referer", "localhost");
                    values.Add("expiration", "21600");
                    values.Add("f", "json");

                    // Credentials are form-posted to generateToken; UploadValues throws on HTTP or
                    // network failures, which the catch below reports.
                    var response = client.UploadValues("https://www.arcgis.com/sharing/rest/generateToken", "POST", values);
                    string result_json = Encoding.UTF8.GetString(response);

                    // If the error object is missing or incomplete, the same JSON is parsed as a
                    // token reply.
                    Error_Wrapper err = JsonConvert.DeserializeObject<Error_Wrapper>(result_json);
                    if(err != null)
                    {
                        if (err.Error != null &&
                            err.Error.Code != 0 &&
                            !string.IsNullOrEmpty(err.Error.Message))
                        {
                            CMsgSrv.SysMsg("Error: " + err.Error.Message);
                            return;
                        }
                    }
                    string user_token = null;
                    // If the reply carries no token, user_token stays null and is still passed to
                    // the following requests.
                    GenerateTokenResult tokenResult = JsonConvert.DeserializeObject<GenerateTokenResult>(result_json);
                    if (tokenResult != null)
                    {
                        user_token = tokenResult.Token;
                        CMsgSrv.SysMsg("New token generated.");
                    }

                    CMsgSrv.SysMsg("Getting user information...");
                    values = new NameValueCollection();
                    values.Add("token", user_token);
                    values.Add("f", "json");
                    response = client.UploadValues("https://www.arcgis.com/sharing/rest/accounts/self", "POST", values);
                    result_json = Encoding.UTF8.GetString(response);

                    err = JsonConvert.DeserializeObject<Error_Wrapper>(result_json);
                    if (err != null)
                    {
                        if (err.Error != null &&
                            err.Error.Code != 0 &&
                            !string.IsNullOrEmpty(err.Error.Message))
                        {
                            CMsgSrv.SysMsg("Error: " + err.Error.Message);
                            return;
                        }
                    }
                    string orgID = null;
                    // orgID stays null when the reply has no user object, and the search query
                    // then becomes "orgid:" with nothing after it.
                    UserInfo_Wrapper userInfo = JsonConvert.DeserializeObject<UserInfo_Wrapper>(result_json);
                    if (userInfo != null)
                    {
                        if (userInfo.User != null)
                        {
                            orgID = userInfo.User.OrgID;
                            CMsgSrv.SysMsg(string.Format("User Info: Email - {0} Role - {1}",
                                userInfo.User.Email, userInfo.User.Role));                           
                        }
                    }

                    CMsgSrv.SysMsg("Getting service list...");
                    // The first page starts at index 0; a null result means the search reply
                    // carried an error.
                    ServicesResult servicesResult = GetServiceResults(client, user_token, orgID, 0);
                    if (servicesResult == null)
                    {
                        CMsgSrv.SysMsg("No ArcGIS Online services are found from this ArcGIS Online account.");
                        return;
                    }

                    // The list is cleared only after the first page arrives, so a failed sign-in
                    // or search leaves the previous rows in place.
                    lv_services.Items.Clear();
                    PopulateArcGISOnlineServices(client, servicesResult, user_token, lv_services); 
                    int i = 0;
                    // A full page of 100 means more may follow: after a first page of 100, i=1
                    // requests start 101 and i=2 requests start 201. The loop ends when a page
                    // holds fewer than 100 entries or the request reports an error.
                    while(servicesResult!= null && servicesResult.Results.Length == 100)
                    {
                        i++;
                        servicesResult = GetServiceResults(client, user_token, orgID, i * 100 + 1);
                        if(servicesResult!= null && servicesResult.Results.Length>0)
                        {
                            PopulateArcGISOnlineServices(client, servicesResult, user_token, lv_services);
                        }  
                    }

                    // The first row is selected so the info object names a listed service; any
                    // later selection by the user is not read here.
                    if(lv_services.Items.Count>0)
                    {
                        lv_services.Items[0].Selected = true;
                        pArcGISOnline.m_sArcGISOnlineToken = user_token;
                        // Column 0 holds the service name and sub-item 1 the URL, as added by
                        // PopulateArcGISOnlineServices.
                        pArcGISOnline.m_sArcGISOnlineServiceName = lv_services.SelectedItems[0].Text;
                        pArcGISOnline.m_sArcGISOnlineURL = lv_services.SelectedItems[0].SubItems[1].Text;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including network failures from UploadValues, is reported as text
                // and ends the run.
                CMsgSrv.SysMsg(ex.ToString());
                return;
            }
        }

        /// <summary>
        /// Posts one page request to the search endpoint and returns the parsed page, or null when
        /// the reply carries an error.
        /// </summary>
        private static ServicesResult GetServiceResults(WebClient client, string user_token, string orgID, int nStartIndex)
        {
            var values = new NameValueCollection();
            values.Add("token", user_token);
            values.Add("num", "100");
            values.Add("start", Convert.ToString(nStartIndex));
            values.Add("sortField", "numViews");
            values.Add("sortOrder", "desc");
            // Limits results to the given organisation, 100 per page from nStartIndex, sorted by
            // view count, highest first.
            values.Add("q", "orgid:" + orgID);
            values.Add("f", "json");
            var response = client.UploadValues("https://www.arcgis.com/sharing/rest/search", "POST", values);
            string result_json = Encoding.UTF8.GetString(response);

            Error_Wrapper err = JsonConvert.DeserializeObject<Error_Wrapper>(result_json);
            if (err != null)
            {
                if (err.Error != null &&
                    err.Error.Code != 0 &&
                    !string.IsNullOrEmpty(err.Error.Message))
                {
                    CMsgSrv.SysMsg("Error: " + err.Error.Message);
                    return null;
                }
            }

            return JsonConvert.DeserializeObject<ServicesResult>(result_json);
        }

        /// <summary>
        /// For each Feature Service item with a URL, asks the service for its layer list and adds a
        /// row (name, URL) to lv_services once both SW_Junction and SW_Pipe have been seen. Other
        /// item types are skipped, and an error reply for one service is logged while the loop
        /// moves on to the next.
        /// </summary>
        private static void PopulateArcGISOnlineServices(WebClient client, ServicesResult servicesResult, string user_token, ListView lv_services)
        {
            foreach (ServicesResultItem serviceItem in servicesResult.Results)
            {
                string serviceURL = serviceItem.URL;
                if (!String.IsNullOrEmpty(serviceURL) &&
                    serviceItem.Type == "Feature Service")
                {
                    var values = new NameValueCollection();
                    values.Add("token", user_token);
                    values.Add("f", "json");
                    var response = client.UploadValues(serviceURL, "POST", values);
                    string result_json = Encoding.UTF8.GetString(response);

                    Error_Wrapper err = JsonConvert.DeserializeObject<Error_Wrapper>(result_json);
                    if (err != null &&
                        err.Error != null &&
                        err.Error.Code != 0 &&
                        !string.IsNullOrEmpty(err.Error.Message))
                    {
                        CMsgSrv.SysMsg("Error: " + err.Error.Message);
                    }
                    else
                    {
                        Layer_Wrapper layers = JsonConvert.DeserializeObject<Layer_Wrapper>(result_json);
                        if(layers!= null &&
                            layers.Layers!= null &&
                            layers.Layers.Length>0)
                        {
                            bool ExactMatch_Layer1 = false;
                            bool ExactMatch_Layer2 = false;
                            foreach (LayerInfo li in layers.Layers)
                            {                                    
                                // Matching is exact and case-sensitive; other layer names leave
                                // both flags unchanged.
                                if (li.Name.Equals("SW_Junction"))
                                {
                                    ExactMatch_Layer1 = true;
                                }
                                else if (li.Name.Equals("SW_Pipe"))
                                {
                                    ExactMatch_Layer2 = true;
                                }
                                // Checked after each layer, so the row is added as soon as the
                                // second of the two names appears; break stops the same service
                                // being added twice.
                                if(ExactMatch_Layer1 && ExactMatch_Layer2)
                                {
                                    ListViewItem item = new ListViewItem(serviceItem.Name);
                                    item.SubItems.AddRange(new string[] { serviceItem.URL });
                                    lv_services.Items.Add(item);
                                    CMsgSrv.SysMsg(Properties.Resources.STR_SCADAWATCH_ARCGIS_ONLINE_SERVICE + serviceItem.Name + ".");
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Declared async void, so the caller regains control at the first await and cannot wait
        /// for the switch or the upload.
        /// </summary>
        public static async void UpdateSCADARunToArcGISOnline()
        {
            ArcGISOnlineInfo pAGOInfo = CHaArcGISOnline.ReadArcGISOnlineInfo();
            // Nothing happens unless the stored auto-update flag is true.
            if (pAGOInfo != null && pAGOInfo.m_bArcGISOnlineAutoUpdate)
            {
                // This call is awaited, so the upload thread starts only after the output
                // source has switched.
                try
                {
                    await SwitchToSCADAOutput();
                }
                catch (Exception ex)
                {
                    CMsgSrv.SysMsg(ex.ToString());
                    return;
                }

                // The upload uses the stored token and URL, not whatever a list view currently
                // shows.
                UpdateArcGISOnlineInSeperateThread(pAGOInfo.m_sArcGISOnlineToken,
                                        pAGOInfo.m_sArcGISOnlineURL);
            }
        }
        /// <summary>
        /// Does nothing when the map service instance is missing or SCADA output is already the
        /// active output index. Otherwise it fetches the SCADA output tag from native code and,
        /// when the tag is non-empty, selects it in the output source combo box.
        /// </summary>
        private static async Task SwitchToSCADAOutput()
        {
            CHaMapSrv oMapSrv = CHaMapSrv.Instance;
            if (oMapSrv == null) return;
            if (oMapSrv.OutputSrv.m_nActiveOutputIndex == (int)EOutputType.E_SCADAOUTPUT)
                return;

            IntPtr ptr = HxDll.Hx_OutputTag((int)EOutputType.E_SCADAOUTPUT);
            // The native call returns a pointer to an ANSI string, which is copied into a managed
            // string here.
            string sOutputTag = Marshal.PtrToStringAnsi(ptr);
            if (sOutputTag.Length > 0)
            {
                CHaControl oControl = new CHaControl();

                // Joined feature tables are cleared and the display reset before the combo
                // selection changes, and only when such tables exist.
                if (await CHaFeatureTblSrv.HasJoinedTables() == true)
                {
                    await CHaFeatureTblSrv.ClearJoinTables();
                    await oMapSrv.ResetDisplay();
                }
                oControl.SelectComboItem(CHaOutputControl.Instance.cmbOutputSrc,
                    sOutputTag, 0);
            }
        }

        /// <summary>
        /// The worker thread gets its inputs through these statics because ThreadStart takes no
        /// arguments; each call overwrites them before starting its thread.
        /// </summary>
        private static string m_sToken = "";
        private static string m_sURL = "";
        /// <summary>
        /// Returns at once; the upload runs on a new thread, which is a foreground thread by
        /// default and so keeps the process alive until it ends.
        /// </summary>
        public static void UpdateArcGISOnlineInSeperateThread(string sToken, string sURL)
        {           
            m_sToken = sToken;
            m_sURL = sURL;

            System.Threading.Thread mThread;
                                     
            mThread = new System.Threading.Thread(new System.Threading.ThreadStart(UpdateAGOThread));
            mThread.Start();
        }
        private static void UpdateAGOThread()
        {
            UpdateArcGISOnline(m_sToken, m_sURL);
        }

        /// <summary>
        /// Set while an upload runs so that another UpdateArcGISOnline call returns at once; it is
        /// cleared on the layer-index failure, in the catch block and after the final message.
        /// </summary>
        private static bool m_bUpdating = false;
        /// <summary>
        /// Runs on the worker thread. It finds the service's layer indexes, then for each layer
        /// slot reads the matching output table, queries the layer's OBJECTID and ID values and
        /// posts the output values of matched features. Finally it writes the output time into the
        /// service description and the time annotation feature, logging each reply to a per-project
        /// file.
        /// </summary>
        private static void UpdateArcGISOnline(string sToken, string sURL)
        {
            try
            {
                // Is Map running in Output mode?
                if(!CHaMapSrv.Instance.OutputOK())
                {
                    return;
                }

                // Checked only after the output check, so a call while output is not available
                // returns without touching the flag.
                if (m_bUpdating) return;

                using (var client = new WebClient())
                {
                    m_bUpdating = true;
                    NameValueCollection values = new NameValueCollection();
                    values = new NameValueCollection();
                    values.Add("token", sToken);
                    values.Add("f", "json");

                    byte[] response;
                    string result_json;

                    // One slot per layer name in GetOnlineLayerIndex (junction, tank, reservoir,
                    // pump, valve, pipe); -1 means the layer is not on the service, and the slot
                    // is skipped.
                    int[] nLayerIndex = new int[] { -1, -1, -1, -1, -1, -1 };
                    int nTimeAnnotationIndex = -1;

                    // Get layer indexes
                    if (!GetOnlineLayerIndex(client, sURL, sToken, ref nLayerIndex, ref nTimeAnnotationIndex))
                    {
                        // A false result comes only from an error reply; a service with none of
                        // the layers returns true and leaves every slot at -1.
                        CMsgSrv.SysMsg(Properties.Resources.STR_COULD_NOT_FIND_GARSALOR_LAYERS_ON);
                        m_bUpdating = false;
                        return;
                    }

                    // Create log file and write log into file for debug
                    CHaWinAPI api = new CHaWinAPI();
                    // Deleting and recreating gives each run an empty log, and Close releases the
                    // stream that File.Create opens.
                    string sLogFile = CHaPrjSrv.Instance.Key + "_AGOLog.txt";
                    if (api.FileExists(sLogFile))
                    {
                        System.IO.File.Delete(sLogFile);
                    }
                    System.IO.File.Create(sLogFile).Close();                   

                    // i walks the slots of nLayerIndex up to the value of E_LEGENDLAYER.
                    for (int i = 0; i <= (int)EHaLayer.E_LEGENDLAYER; i++)
                    {
                        if (nLayerIndex[i] < 0)
                            continue;

                        // OK time to collect data and upload to Agol
                        CMsgSrv.SysMsg("Updating " + CHaModelSrv.Instance.ElmType2LayerName(i) + " output to ArcGIS Online...");
                        api.LogMsg("Preparing data for " + CHaModelSrv.Instance.ElmType2LayerName(i)+"...", sLogFile);
                        string[] FieldName = null;
                        Dictionary<string, int> sWhCode = new Dictionary<string, int>();
                        int nTableID = -1;
                        // Each slot chooses the output fields to send and the output table to
                        // read; slot 2, filled from SW_Reservoir, is skipped entirely.
                        switch (i)
                        {
                            case 2:
                                continue;
                            case 0:
                                FieldName = new string[] { "DEMAND", "HEAD", "PRESSURE" };
                                nTableID = 54;
                                break;
                            case 1:
                                FieldName = new string[] { "TANK_FLOW", "HEAD", "PERCENT", "LEVEL" };
                                nTableID = 55;
                                break;
                            case 3:
                                FieldName = new string[] { "FLOW", "HEAD_GAIN", "UP_PRESS" };
                                nTableID = 58;
                                break;
                            case 4:
                                FieldName = new string[] { "FLOW", "VELOCITY", "HEADLOSS", "UP_PRESS", "DOWN_PRESS" };
                                nTableID = 59;
                                break;
                            case 5:
                                FieldName = new string[] { "FLOW", "VELOCITY", "HEADLOSS", "HL1000" };
                                nTableID = 57;
                                break;
                        }
                        bool bFieldOK = false;
                        // Open output table
                        XDBTable tbl = CHaXDBSrv.Instance.OpenTableEx(nTableID, -999, -999);
                        // sWhCode maps each field name found in the table to its position; only
                        // positive positions count, and a slot with none of its fields sends no
                        // query.
                        if (tbl != null)
                        {
                            foreach (string fieldName in FieldName)
                            {
                                int nfield = tbl.FindField(fieldName);
                                if (nfield > 0)
                                {
                                    sWhCode.Add(fieldName, nfield);
                                    bFieldOK = true;
                                }
                            }
                            if (bFieldOK)
                            {
                                api.LogMsg("Querying "+ CHaModelSrv.Instance.ElmType2LayerName(i) + Properties.Resources.STR_RECORDS_FROM_ARCGIS_ONLINE, sLogFile);
                                values = new NameValueCollection();
                                values.Add("f", "json");
                                values.Add("token", sToken);
                                // where 1=1 asks for all features of the layer, returning only
                                // OBJECTID and ID and no geometry.
                                values.Add("where", "1=1");
                                values.Add("returnGeometry", "false");
                                values.Add("outFields", "OBJECTID,ID");
                                // The URL is the service URL plus the layer index, so a junction
                                // layer with ID 0 is queried at <service>/0/query.
                                response = client.UploadValues(sURL + "/" + nLayerIndex[i].ToString() + "/query", "POST", values);
                                result_json = Encoding.UTF8.GetString(response);
                                api.LogMsg(result_json, sLogFile);
                                Error_Wrapper err = JsonConvert.DeserializeObject<Error_Wrapper>(result_json);
                                if (err != null &&
                                    err.Error != null &&
                                    err.Error.Code != 0 &&
                                    !string.IsNullOrEmpty(err.Error.Message))
                                {
                                    CMsgSrv.SysMsg("Error: " + err.Error.Message);
                                    api.LogMsg(err.Error.Message, sLogFile);
                                }
                                else
                                {
                                    FeatureWraper result = JsonConvert.DeserializeObject<FeatureWraper>(result_json);
                                    List<Feature> featureList = new List<Feature>();

                                    HnField pField = new HnField();

                                    if (result != null)
                                    {
                                        foreach (FeatureInfo fi in result.features)
                                        {
                                            string id = fi.Attributes.ID;

                                            // Only features for which RecSeek on the output table
                                            // returns true get an update, and FetchField then
                                            // reads each mapped field from that table.
                                            if (tbl.RecSeek(id, 1))
                                            {
                                                // update model result to feature attributes                                               
                                                Feature updatedFeature = new Feature();
                                                updatedFeature.attributes = new Dictionary<string, object>();
                                                updatedFeature.attributes.Add("OBJECTID", fi.Attributes.OBJECTID); // will be needed for updating.

                                                foreach (KeyValuePair<string, int> pairs in sWhCode)
                                                {
                                                    tbl.FetchField(pairs.Value, pField, false);
                                                    
                                                    updatedFeature.attributes.Add(pairs.Key, Convert.ToDouble(pField.Value));
                                                }
                                                featureList.Add(updatedFeature);
                                            }
                                        }
                                    }
                                    // The table is reset and released once its values are
                                    // collected, before the upload request.
                                    if (tbl != null)
                                        tbl.Reset();
                                    tbl = null;


                                    api.LogMsg("Updating " + CHaModelSrv.Instance.ElmType2LayerName(i) + " output to ArcGIS Online...", sLogFile);
                                    // No updateFeatures request is sent when no feature matched a
                                    // table record.
                                    if (featureList.Count > 0)
                                    {
                                        values = new NameValueCollection();
                                        values.Add("f", "json");
                                        values.Add("token", sToken);
                                        string jsonFeatures = Newtonsoft.Json.JsonConvert.SerializeObject(featureList);
                                        values.Add("features", jsonFeatures);
                                        response = client.UploadValues(sURL + "/" + nLayerIndex[i].ToString() + "/updateFeatures", "POST", values);
                                        result_json = Encoding.UTF8.GetString(response);
                                        api.LogMsg(result_json, sLogFile);
                                    }
                                }

                            }
                        }
                    }

                    // Time Annotation
                    string key = ZentaRio.Common.HxDll.DataBagGetString((int)DataBagID.AppDataBagID,
                        "General", "SCADA TIME", "9:00");
                    // The stored SCADA time string, read with "9:00" as the fallback argument,
                    // becomes the output time text; an empty string skips both the description and
                    // the annotation updates.
                    if (!string.IsNullOrEmpty(key))
                    {
                        // update the service description with the output time
                        values = new NameValueCollection();
                        values.Add("f", "json");
                        values.Add("token", sToken);

                        string updateDefinition = JsonConvert.SerializeObject(new AGLServiceDescription() { description = "Output Time: " + key });
                        values.Add("updateDefinition", updateDefinition);

                        string admin_sURL = sURL;
                        // The definition update goes to the admin form of the URL, so
                        // .../arcgis/rest/services/Net/FeatureServer becomes
                        // .../arcgis/rest/admin/services/Net/FeatureServer; a URL without "/rest/"
                        // is left unchanged.
                        admin_sURL = sURL.Replace("/rest/", "/rest/admin/");

                        response = client.UploadValues(admin_sURL + "/updateDefinition", "POST", values);
                        result_json = Encoding.UTF8.GetString(response);
                        api.LogMsg(result_json, sLogFile);


                        // Update Time Annotation
                        if (nTimeAnnotationIndex > -1)
                        {
                            // Only the feature with OBJECTID 1 in the annotation layer gets the
                            // time, in its TIME_TAG field.
                            values = new NameValueCollection();
                            values.Add("f", "json");
                            values.Add("token", sToken);
                            List<Feature> featureList = new List<Feature>();
                            Feature updatedFeature = new Feature();
                            updatedFeature.attributes = new Dictionary<string, object>();
                            updatedFeature.attributes.Add("OBJECTID", 1); 
                            updatedFeature.attributes.Add("TIME_TAG", key);
                            featureList.Add(updatedFeature);
                            string jsonFeatures = Newtonsoft.Json.JsonConvert.SerializeObject(featureList);
                            values.Add("features", jsonFeatures);
                            response = client.UploadValues(sURL + "/" + nTimeAnnotationIndex.ToString() + "/updateFeatures", "POST", values);
                            result_json = Encoding.UTF8.GetString(response);
                            api.LogMsg(result_json, sLogFile);
                        }
                    }
                    CMsgSrv.SysMsg(Properties.Resources.STR_THE_UPDATING_LOG_HAS_BEEN_SAVED_TO + sLogFile);
                }
            }
            catch (Exception ex)
            {
                // An exception anywhere stops the remaining layers and the time updates; the
                // completion message below is still written.
                CMsgSrv.SysMsg(ex.ToString());
                m_bUpdating = false;
            }

            // Reached after normal completion and after a caught exception, but not after the
            // early returns inside the try block.
            CMsgSrv.SysMsg("ArcGIS Online updating is complete.");
            m_bUpdating = false;
        }



        /// <summary>
        /// Gets layer indexes for all possible layers of GarsaLor SWC.
        /// </summary>
        /// <param name="client"></param>
        /// <param name="sURL"></param>
        /// <param name="user_token"></param>
        /// <returns></returns>
        private static bool GetOnlineLayerIndex(WebClient client, string sURL, 
            string user_token, ref int[] nLayerIndex, ref int nTimeAnnotationIndex)
        {
            // Posting to the bare service URL returns the service's JSON description, whose layers
            // array gives the names and IDs.
            string request = sURL;
            var values = new NameValueCollection();
            values.Add("token", user_token);
            values.Add("f", "json");
            var response = client.UploadValues(request, "POST", values);
            string result_json = Encoding.UTF8.GetString(response);

            Error_Wrapper err = JsonConvert.DeserializeObject<Error_Wrapper>(result_json);
            if (err != null)
            {
                if (err.Error != null &&
                    err.Error.Code != 0 &&
                    !string.IsNullOrEmpty(err.Error.Message))
                {
                    CMsgSrv.SysMsg("Error: " + err.Error.Message);
                    return false;
                }
            }

            // Get layer index for ADP layers
            Layer_Wrapper layers = JsonConvert.DeserializeObject<Layer_Wrapper>(result_json);
            // Slots whose names are not found keep their -1, and when a name appears twice the
            // later layer's ID wins.
            if (layers != null &&
                layers.Layers != null &&
                layers.Layers.Length > 0)
            {
                foreach (LayerInfo li in layers.Layers)
                {
                    // For example, layers SW_Junction with ID 0 and SW_Pipe with ID 3 leave
                    // nLayerIndex as {0,-1,-1,-1,-1,3}.
                    switch (li.Name)
                    {
                        case "SW_Junction":
                            nLayerIndex[0] = li.ID;
                            break;
                        case "SW_Tank":
                            nLayerIndex[1] = li.ID;
                            break;
                        case "SW_Reservoir":
                            nLayerIndex[2] = li.ID;
                            break;
                        case "SW_Pump":
                            nLayerIndex[3] = li.ID;
                            break;
                        case "SW_Valve":
                            nLayerIndex[4] = li.ID;
                            break;
                        case "SW_Pipe":
                            nLayerIndex[5] = li.ID;
                            break;
                        case "SW_Annotation":
                            nTimeAnnotationIndex = li.ID;
                            break;
                    }
                }
            }
            // Returns true whenever the reply has no error object, even when no layer name
            // matched.
            return true;
        }
    }
}
