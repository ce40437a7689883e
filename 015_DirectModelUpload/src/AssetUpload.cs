/*
 * Uploads one CSV results file and a JSON column mapping to a web service in three HTTP steps,
 * which UploadAllFiles drives. ParseInputParameters must run first. It fills InputParameters from
 * exactly seven arguments and decrypts the login file into Info360LoginInfo. Every later request
 * reads that object for the bearer token, the x-tenant-id header and an optional region.
 * UploadAllFiles builds a body from the JSON metadata file and POSTs it to get uploadUrl and
 * uploadId. It then PUTs the CSV bytes to uploadUrl and POSTs a column mapping tagged with
 * uploadId to the first URL.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DirectModelUpload
{
    /// <summary>
    /// Concrete DirectUpload for a single pipe file; InputParameters, Info360LoginInfo, logger,
    /// IsCanceled and parseRequestUrl all come from the base class.
    /// </summary>
    public class AssetUpload : DirectUpload
    {
        #region public method
        /// <summary>
        /// Returns null without sending anything when the login data has no AccessToken key or when
        /// AccessToken or HubId is null; otherwise POSTs reqBody as JSON and parses the whole
        /// response text as one JObject, from which UploadAllFiles reads uploadUrl and uploadId.
        /// Info360LoginInfo itself must already be set by ParseInputParameters.
        /// </summary>
        public override async Task<JObject> AcquirePresignedUrl(string url, JObject reqBody)
        {
            if (!Info360LoginInfo.ContainsKey("AccessToken")
                || Info360LoginInfo["AccessToken"] == null
                || Info360LoginInfo["HubId"] == null) return null;
            try
            {
                // Region stays empty when absent or null, and parseRequestUrl then returns the URL
                // unchanged.
                string region = string.Empty;
                if (Info360LoginInfo.ContainsKey("Region") && Info360LoginInfo["Region"] != null)
                {
                    region = Info360LoginInfo["Region"].ToString();
                }
                url = parseRequestUrl(url, region);
                HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
                req.Method = "POST";
                req.ContentType = "application/json";
                // Both headers come from the decrypted login JSON, with HubId sent as the tenant
                // id.
                req.Headers["Authorization"] = "Bearer " + Info360LoginInfo["AccessToken"].ToString();
                req.Headers["x-tenant-id"] = Info360LoginInfo["HubId"].ToString();
                var body = reqBody.ToString();
                var reqBodyEncode = Encoding.Default.GetBytes(body);
                // ContentLength must equal the number of bytes written below, so it is taken from
                // the encoded array rather than from the string length.
                req.ContentLength = reqBodyEncode.Length;

                using (var reqStream = await req.GetRequestStreamAsync())
                {
                    await reqStream.WriteAsync(reqBodyEncode, 0, reqBodyEncode.Length);
                }

                // For an HTTP error status HttpWebRequest throws WebException here, so this method
                // only ever returns a parsed body or null.
                using (var response = await req.GetResponseAsync() as HttpWebResponse)
                {
                    using (var reader = new StreamReader(response.GetResponseStream()))
                    {
                        return JObject.Parse(reader.ReadToEnd());
                    }
                }
            }
            catch (Exception e)
            {
                // Failures go up to UploadAllFiles, which does not catch them, and from there to
                // frmMain.UploadFiles, which shows the message.
                throw e;
            }
        }

        /// <summary>
        /// Gives the denominator of the " (1/1)" progress text in UploadAllFiles; only the CSV is
        /// counted, not the mapping POST.
        /// </summary>
        public override int GetTotalUploadFileCount()
        {
            return 1;
        }

        /// <summary>
        /// Returns null for a null dictionary or when the file named by jsonFileName does not
        /// exist. Otherwise it reads that file and nests its top-level object under
        /// simulationMetaData; the cast throws if the top-level value is not an object. csvFileName
        /// should be a bare name: "results.csv" gives fileName "results.csv" and userFriendlyName
        /// "results".
        /// </summary>
        public override JObject ParseBodyForPresignedRequest(IDictionary<string, object> infoDict)
        {
            if (infoDict == null) return null;

            if (!File.Exists(infoDict["jsonFileName"].ToString())) return null;

            JObject meta_jo = null;
            using (StreamReader file = File.OpenText(infoDict["jsonFileName"].ToString()))
            using (JsonTextReader reader = new JsonTextReader(file))
            {
                meta_jo = (JObject)JToken.ReadFrom(reader);
            }

            return new JObject(
                new JProperty("type", "simulation"),
                new JProperty("fileName", infoDict["csvFileName"].ToString()),
                new JProperty("userFriendlyName", Path.GetFileNameWithoutExtension(infoDict["csvFileName"].ToString())),
                new JProperty("userDataType", "garsalor"),
                new JProperty("relatedAssetType", "pipe"),
                new JProperty("fileType", "text/csv"),
                new JProperty("simulationMetaData", meta_jo));
        }

        /// <summary>
        /// The seven positional arguments are, in order: output CSV, output JSON, encrypted login
        /// file, stage, login, asset ID field and unit file. Any other count returns at once and
        /// leaves InputParameters and Info360LoginInfo unset.
        /// </summary>
        public override void ParseInputParameters(string[] input)
        {
            if(input.Length != 7)
                return; //no input parameters
            JObject inputParameters= new JObject();
            inputParameters.Add(new JProperty("localOutputCsv", input[0]));
            inputParameters.Add(new JProperty("localOutputJson", input[1]));
            inputParameters.Add(new JProperty("info360LoginFile", input[2]));
            inputParameters.Add(new JProperty("stage", input[3]));
            inputParameters.Add(new JProperty("login", input[4]));
            inputParameters.Add(new JProperty("assetIDField", input[5]));
            inputParameters.Add(new JProperty("unitFile", input[6]));

            this.InputParameters = inputParameters;
            // The log path is the CSV's folder plus a trailing backslash, e.g. C:\out\a.csv gives
            // C:\out\.
            var pathName = Path.GetDirectoryName(this.InputParameters["localOutputCsv"].ToString()) + @"\";
            NLog.LogManager.Configuration.Variables["LogPath"] = pathName;

            string info360LoginFile = this.InputParameters["info360LoginFile"].ToString();
            // get login information
            if (!string.IsNullOrEmpty(info360LoginFile) && File.Exists(info360LoginFile))
            {
                // Decrypted with DPAPI for the current Windows user and no entropy, so the file
                // must have been encrypted by the same user. The plaintext must be one JSON
                // object; AccessToken, HubId and Region are the keys read later.
                byte[] outBlob = CHaCryptographySrv.DecryptDataFromFile(null, System.Security.Cryptography.DataProtectionScope.CurrentUser, info360LoginFile);
                string sLoginOut = Encoding.Default.GetString(outBlob);
                this.Info360LoginInfo = JObject.Parse(sLoginOut);
            }
        }

        /// <summary>
        /// Returns false before any network call when the CSV, JSON or login file is missing. It
        /// also returns false when no presigned response comes back, or when the run was canceled
        /// by then. Otherwise it returns true after the mapping POST, even if the CSV PUT failed.
        /// Exceptions from the HTTP helpers are not caught here.
        /// </summary>
        public override async Task<bool> UploadAllFiles()
        {

            #region Get login information
            var csvFileName = this.InputParameters["localOutputCsv"].ToString();
            var jsonFileName = this.InputParameters["localOutputJson"].ToString();
            if (!File.Exists(csvFileName) || !File.Exists(jsonFileName)) return false;

            var info360LoginFile = this.InputParameters["info360LoginFile"].ToString();
            if (!File.Exists(info360LoginFile)) return false;
            #endregion

            int totalFileCnt = this.GetTotalUploadFileCount();
            int uploadedFilesCnt = 0;
            int currentFileIndex = 1;

            UpdateMessage("Uploading start............................");
            // With one file and index 1 this yields " (1/1)".
            string progressStr = " (" + currentFileIndex.ToString() + @"/" + totalFileCnt.ToString() + ")";
            UpdateMessage("Uploading pipe criticality file" + progressStr + "............................");
            //get presigned URL for upload
            CHaLiveDataInfo360ConnectionInfo connectionInfo;
            // Settings are looked up by login + "_" + stage, so login "a" with stage "b" uses key
            // "a_b"; the presigned request goes to that entry's InterAssetUrl with "/upload"
            // appended.
            connectionInfo = LiveDataConsts.INFO360_LOGIN_INFORMATION[this.InputParameters["login"].ToString() + "_" + this.InputParameters["stage"].ToString()];
            var url = connectionInfo.InterAssetUrl + "/upload";
            // The CSV entry is cut to its bare name because it becomes the fileName field, while
            // the JSON entry keeps its full path because ParseBodyForPresignedRequest opens it
            // from disk.
            var infoDict = new Dictionary<string, object>
            {
                { "csvFileName", Path.GetFileName(csvFileName) },
                { "jsonFileName", jsonFileName },
                { "userName", "" },
                { "uploadedDate", DateTime.Now.ToUniversalTime() }
            };
            var reqBody = ParseBodyForPresignedRequest(infoDict);
            var reqResult = await AcquirePresignedUrl(url, reqBody);
            if (reqResult == null)
            {
                UpdateMessage(@"Failed to get upload url!");
                return false;
            }
            // Cancellation is checked only here, between getting the URL and sending the file;
            // once the PUT starts, the run continues to the end.
            if (IsCanceled)
            {
                UpdateMessage("Upload canceled");
                return false;
            }

            //upload simulation file to presigned url
            if (!await UploadFile(reqResult["uploadUrl"].ToString(), csvFileName, "text/csv"))
            {
                // A failed PUT is reported but does not stop the mapping step, and
                // uploadedFilesCnt stays 0, so the final dialog reads "0 files have been uploaded
                // successfully!".
                UpdateMessage(@"Failed to upload pipe criticality file!");
            }
            else
            {
                UpdateMessage(@"Pipe criticality file" + progressStr + " upload finished.");
                uploadedFilesCnt++;
            }
            currentFileIndex++;
            //upload mappoing configure file
            UpdateMessage("Upload mapping information............................");
            // The mapping goes to the same /upload URL and is linked to the file by the uploadId
            // from the presigned response; UploadAllFiles returns true whatever this returns,
            // unless it throws.
            await this.UploadFieldMapping(url, reqResult["uploadId"].ToString(), this.InputParameters["assetIDField"].ToString(), this.InputParameters["unitFile"].ToString());
            UpdateMessage("Upload finished!\r\n==========================================================================================================");

            // The dialog is modal, so UploadAllFiles does not finish, and frmMain does not exit,
            // until the user closes it.
            MessageBox.Show(uploadedFilesCnt.ToString() + @" files have been uploaded successfully!", @"GarsaLor Pro");
            return true;
        }

        /// <summary>
        /// Returns false when the path is empty or the file is missing; otherwise PUTs the file's
        /// bytes with the given content type. Unlike the two POSTs, it sends only x-tenant-id and
        /// no Authorization header.
        /// </summary>
        public override async Task<bool> UploadFile(string url, string file, string contentType)
        {
            try
            {
                if (string.IsNullOrEmpty(file) || !File.Exists(file)) return false;
                string region = string.Empty;
                if (Info360LoginInfo.ContainsKey("Region") && Info360LoginInfo["Region"] != null)
                {
                    region = Info360LoginInfo["Region"].ToString();
                }
                url = parseRequestUrl(url, region);
                HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
                req.Method = "PUT";
                req.ContentType = contentType;
                req.Headers["x-tenant-id"] = Info360LoginInfo["HubId"].ToString();

                using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // ContentLength must be set to the file length before the request stream is
                    // opened. The buffer holds the whole file, so the loop usually copies it in
                    // one pass; a zero-byte file writes nothing.
                    var buffLength = fs.Length;
                    req.ContentLength = buffLength;
                    int readBytes = 0;
                    var reqBytes = new byte[buffLength];
                    using (var reqStream = await req.GetRequestStreamAsync())
                    {
                        while ((readBytes = fs.Read(reqBytes, 0, reqBytes.Length)) != 0)
                        {
                            await reqStream.WriteAsync(reqBytes, 0, readBytes);
                        }
                    }
                    using (var response = await req.GetResponseAsync() as HttpWebResponse)
                    {
                        var reader = new StreamReader(response.GetResponseStream());
                        // Only status 200 counts as success, because the status name must equal
                        // "OK"; e.g. 201 Created returns false.
                        return response.StatusCode.ToString() == "OK" ? true : false;
                    }
                }

            }
            catch (Exception e)
            {
                throw e;
            }
        }
        #endregion
        #region private method
        /// <summary>
        /// Builds a mapping that gives each CSV column a data type, display name, incoming unit and
        /// system unit category, then POSTs it with the bearer token and tenant header. The
        /// response must be JSON, since it is parsed before the status is checked, and only HTTP
        /// 200 returns true.
        /// </summary>
        public async Task<bool> UploadFieldMapping(string url, string uploadId, string assetIDField = "", string unitFile = "")
        {
            try
            {
                string region = string.Empty;
                if (Info360LoginInfo.ContainsKey("Region") && Info360LoginInfo["Region"] != null)
                {
                    region = Info360LoginInfo["Region"].ToString();
                }
                #region load unit file and parseRequestUrl
                // Default incoming units keyed by the column names used in the body below; every
                // key the body reads must stay here, or the lookup throws KeyNotFoundException.
                var unitDic = new Dictionary<string, string>()
                {
                    { "diameter", "inch" },
                    { "length", "foot" },
                    { "roughness", "" },
                    { "max_flow", "ft3/s" },
                    { "min_flow", "ft3/s" },
                    { "avg_flow", "ft3/s" },
                    { "max_velocity", "ft/s" },
                    { "min_velocity", "ft/s" },
                    { "avg_velocity", "ft/s" },
                    { "max_headloss", "foot" },
                    { "min_headloss", "foot" },
                    { "avg_headloss", "foot" },
                    { "max_pressure", "psi" },
                    { "min_pressure", "psi" },
                    { "avg_pressure", "psi" },
                    { "max_quality", "" },
                    { "min_quality", "" },
                    { "avg_quality", "" }
                };
                // A missing unit file keeps the defaults. Otherwise the root must be an object
                // with a "fields" array, and each element having both name and unit overrides that
                // unit. For example, {"fields":[{"name":"length","unit":"m"}]} sends "m" as the
                // length incoming_unit. Other shapes are skipped silently, and names outside the
                // fixed column list are stored but never sent.
                if (File.Exists(unitFile))
                {
                    using (StreamReader file = File.OpenText(unitFile))
                    using (JsonReader reader = new JsonTextReader(file))
                    {
                        if (JToken.ReadFrom(reader) is JObject unitObj && unitObj.ContainsKey("fields") && unitObj["fields"] != null && unitObj["fields"] is JArray fieldArray)
                        {
                            for (int i = 0; i < fieldArray.Count; i++)
                            {
                                if (fieldArray[i] is JObject fieldObj && fieldObj.ContainsKey("name") && fieldObj.ContainsKey("unit"))
                                {
                                    unitDic[fieldObj["name"].ToString()] = fieldObj["unit"].ToString();
                                }
                            }
                        }
                    }
                }
                url = parseRequestUrl(url, region);
                #endregion
                HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
                req.Method = "POST";
                req.ContentType = "application/json";
                req.Headers["Authorization"] = "Bearer " + Info360LoginInfo["AccessToken"].ToString();
                req.Headers["x-tenant-id"] = Info360LoginInfo["HubId"].ToString();

                string assetIDStr = string.Empty;
                // Without an asset ID field the mapping declares a plain id column that is not a
                // primary key. Otherwise the given name is the key and the display_name and is
                // marked primary, e.g. "pipe_id" gives "pipe_id":{...,"primary_key":true}. Its
                // trailing comma lets it come before diameter.
                if (string.IsNullOrEmpty(assetIDField))
                {
                    assetIDStr = "\"id\":{\"data_type\":\"string\",\"display_name\":\"id\",\"incoming_unit\":\"\",\"system_unit_name\":\"\",\"primary_key\":false},";
                }
                else
                {
                    assetIDStr = @"""" + assetIDField + @""":{""data_type"":""string"",""display_name"":""" + assetIDField + @""",""incoming_unit"":"""",""system_unit_name"":"""",""primary_key"":true},";
                }
                // Built by concatenation, so every entry but the last (avg_quality) must end with
                // a comma, and the closing " }}" closes both the mapping and the outer object.
                // Diameter and roughness are declared integer, all other columns float.
                // Categories: diameter Length; length and headloss LengthLong; flow Flow; velocity
                // Velocity; pressure Pressure; roughness and quality none.
                string reqBody = @"{""type"":""simulation"",""userFriendlyName"":""garsalor"",""uploadId"":""" + uploadId + @""",""mapping"":{" + assetIDStr +
@"""diameter"":{""data_type"":""integer"",""display_name"":""diameter"",""incoming_unit"":""" + unitDic["diameter"] + @""",""system_unit_name"":""Length"",""primary_key"":false}," +
@"""length"":{""data_type"":""float"",""display_name"":""length"",""incoming_unit"":""" + unitDic["length"] + @""",""system_unit_name"":""LengthLong"",""primary_key"":false}," +
@"""roughness"":{""data_type"":""integer"",""display_name"":""roughness"",""incoming_unit"":""" + unitDic["roughness"] + @""",""system_unit_name"":"""",""primary_key"":false}," +

@"""max_flow"":{""data_type"":""float"",""display_name"":""max_flow"",""incoming_unit"":""" + unitDic["max_flow"] + @""",""system_unit_name"":""Flow"",""primary_key"":false}," +
@"""min_flow"":{""data_type"":""float"",""display_name"":""min_flow"",""incoming_unit"":""" + unitDic["min_flow"] + @""",""system_unit_name"":""Flow"",""primary_key"":false}," +
@"""avg_flow"":{""data_type"":""float"",""display_name"":""avg_flow"",""incoming_unit"":""" + unitDic["avg_flow"] + @""",""system_unit_name"":""Flow"",""primary_key"":false}," +

@"""max_velocity"":{""data_type"":""float"",""display_name"":""max_velocity"",""incoming_unit"":""" + unitDic["max_velocity"] + @""",""system_unit_name"":""Velocity"",""primary_key"":false}," +
@"""min_velocity"":{""data_type"":""float"",""display_name"":""min_velocity"",""incoming_unit"":""" + unitDic["min_velocity"] + @""",""system_unit_name"":""Velocity"",""primary_key"":false}," +
@"""avg_velocity"":{""data_type"":""float"",""display_name"":""avg_velocity"",""incoming_unit"":""" + unitDic["avg_velocity"] + @""",""system_unit_name"":""Velocity"",""primary_key"":false}," +

@"""max_headloss"":{""data_type"":""float"",""display_name"":""max_headloss"",""incoming_unit"":""" + unitDic["max_headloss"] + @""",""system_unit_name"":""LengthLong"",""primary_key"":false}," +
@"""min_headloss"":{""data_type"":""float"",""display_name"":""min_headloss"",""incoming_unit"":""" + unitDic["min_headloss"] + @""",""system_unit_name"":""LengthLong"",""primary_key"":false}," +
@"""avg_headloss"":{""data_type"":""float"",""display_name"":""avg_headloss"",""incoming_unit"":""" + unitDic["avg_headloss"] + @""",""system_unit_name"":""LengthLong"",""primary_key"":false}," +

@"""max_pressure"":{""data_type"":""float"",""display_name"":""max_pressure"",""incoming_unit"":""" + unitDic["max_pressure"] + @""",""system_unit_name"":""Pressure"",""primary_key"":false}," +
@"""min_pressure"":{""data_type"":""float"",""display_name"":""min_pressure"",""incoming_unit"":""" + unitDic["min_pressure"] + @""",""system_unit_name"":""Pressure"",""primary_key"":false}," +
@"""avg_pressure"":{""data_type"":""float"",""display_name"":""avg_pressure"",""incoming_unit"":""" + unitDic["avg_pressure"] + @""",""system_unit_name"":""Pressure"",""primary_key"":false}," +
@"""max_quality"":{""data_type"":""float"",""display_name"":""max_quality"",""incoming_unit"":""" + unitDic["max_quality"] + @""",""system_unit_name"":"""",""primary_key"":false}," +
@"""min_quality"":{""data_type"":""float"",""display_name"":""min_quality"",""incoming_unit"":""" + unitDic["min_quality"] + @""",""system_unit_name"":"""",""primary_key"":false}," +
@"""avg_quality"":{""data_type"":""float"",""display_name"":""avg_quality"",""incoming_unit"":""" + unitDic["avg_quality"] + @""",""system_unit_name"":"""",""primary_key"":false} }}";

                var reqBodyEncode = Encoding.Default.GetBytes(reqBody);
                req.ContentLength = reqBodyEncode.Length;

                using (var reqStream = await req.GetRequestStreamAsync())
                {
                    await reqStream.WriteAsync(reqBodyEncode, 0, reqBodyEncode.Length);
                }

                using (var response = await req.GetResponseAsync() as HttpWebResponse)
                {
                    using (var reader = new StreamReader(response.GetResponseStream()))
                    {
                        var result = JObject.Parse(reader.ReadToEnd());
                        if (response.StatusCode.ToString() == "OK")
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        #region UpdateMessage
        /// <summary>
        /// Each progress line goes to the NLog logger and, when a listener is attached, to
        /// ShowProgressMessageHandler with CRLF appended; frmMain appends it to its log box.
        /// </summary>
        private void UpdateMessage(string message)
        {
            logger.Info(message);
            ShowProgressMessageHandler?.Invoke(message + "\r\n");
        }
        #endregion
        #endregion
    }
}
