/*
 * Handles the Info360 cloud project connection. Login and logout go to the live-data login
 * service, and the map service's token timer is refreshed after each successful call. The project
 * list is fetched from the cloud, or built as a single entry from tenant info for auth0 logins,
 * and cached as settings.json in the project output folder; LoadProjectList reads that cache back
 * through ReadProject. GetActiveProject resolves one project and its entitlements with two POST
 * calls. SwitchActiveProject copies the chosen project into ConnInfo and saves it encrypted.
 * ConnInfo is never stored here: every access reads the login service's current object, so changes
 * made through it are visible to everything else that uses that service.
 */
using DevExpress.Mvvm.Native;
using DevExpress.XtraEditors;
using DevExpress.XtraExport;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Interfaces;
using Obvebex.DataAccess;
using Microsoft.VisualBasic;
using ModelContextProtocol.Client;
using ModelContextProtocol.Protocol;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using static Obvebex.Common.CHaMsgInfo;
using static Obvebex.Common.Core.CHaPrjSrv;
using Point = System.Drawing.Point;

using ZentaRio.HaLiveDataSrv;
using ZentaRio.HaLiveDataSrv.Services.Info360;
using static ZentaRio.HaLiveDataSrv.Utils.LiveDataConsts;
using ZentaRio.HaLiveDataSrv.Models;
using ZentaRio.HaLiveDataSrv.Models.CPA;
using ZentaRio.HaLiveDataSrv.Utils;
using ZentaRio.HaLiveDataSrv.Services.Helper;

namespace ZentaRio.HaMapSrv
{
    public class CHaInfo360ProjectManager
    {
        /// <summary>
        /// Both the Instance getter and the public constructor assign this field, so constructing
        /// another instance replaces the one Instance returns.
        /// </summary>
        private static CHaInfo360ProjectManager? _singleton = null;
        private const int HNMSG_SWCPKG_ID_TOKEN = 33069;
        private const int HNMSG_SWCPKG_ID_CONNECT = 33070;
        private const int HNMSG_SWCPKG_ID_DISCONNECT = 33071;

        /// <summary>
        /// Creates the manager on first access; afterwards it returns whatever was last stored in
        /// _singleton.
        /// </summary>
        public static CHaInfo360ProjectManager Instance
        {
            get
            {
                if (_singleton == null)
                {
                    _singleton = new CHaInfo360ProjectManager();
                }
                return _singleton;
            }
        }

        public CHaInfo360ProjectManager()
        {
            _singleton = this;
        }

        /// <summary>
        /// Fetched from the login service on every read rather than cached, so it can be null
        /// before a login and reflects any object later assigned by UpdateInfo360ConnectionFile.
        /// </summary>
        public CHaLiveDataInfo360ConnectionInfo? ConnInfo
        {
            get
            {
                return CHaLiveDataSrv.Instance.GetLoginSrv().ConnInfo;
            }
        }

        /// <summary>
        /// The token timer is refreshed only when the login service reports success; a failed login
        /// leaves the timer as it was.
        /// </summary>
        public bool Login()
        {
            bool bSuccess = CHaLiveDataSrv.Instance.GetLoginSrv().Login();
            if (bSuccess)
            {
                CHaMapSrv.Instance.RefreshTokenTimer();
            }
            return bSuccess;
        }

        public bool Logout()
        {
            bool bSuccess = CHaLiveDataSrv.Instance.GetLoginSrv().Logout();
            if (bSuccess)
            {
                // Stop the timer.
                CHaMapSrv.Instance.RefreshTokenTimer();
            }
            return bSuccess;
        }

        /// <summary>
        /// Maps one project JSON object onto a CHaCPAProject. The shown code never returns null:
        /// when parsing throws, the error is logged and the partly filled project is returned.
        /// Entitlements always start empty here and are only filled by GetActiveProject.
        /// </summary>
        public virtual CHaCPAProject? ReadProject(JToken projJObj)
        {
            CHaCPAProject? project = new CHaCPAProject();
            try
            {
                project.Id = projJObj["id"]?.ToString();
                project.Name = projJObj["name"]?.ToString();
                project.hubId = projJObj["hubUrn"]?.ToString();
                string? sAccRegion = projJObj["hubRegion"]?.ToString();
                // Falls back to "us-west-2" when hubRegion is missing or empty, is not a key in
                // ACC_REGION_MAPPING, or maps to an empty value.
                project.Region = !string.IsNullOrEmpty(sAccRegion) && ACC_REGION_MAPPING.TryGetValue(sAccRegion, out var acc_reg) && !string.IsNullOrEmpty(acc_reg) ? acc_reg : "us-west-2";
                // Actual license assigned to this project in this account by the Manager/Admin
                // "fullpaid": Full license, "limited": Trial
                project.AccessLevel = projJObj["accessLevel"]?.ToString();
                project.Entitlements = new List<string>();
                string? hubName = projJObj["hubName"]?.ToString();
                // With Name "Plant" and hubName "North" this gives "Plant (North)". Without a hub
                // name it gives "Plant " with a trailing space. The region prefix below can then
                // turn it into "<first region entry> - Plant (North)".
                project.Description = project.Name + " " + (!string.IsNullOrWhiteSpace(hubName) ? $"({hubName})" : "");
                if (project.Region != null && REGION_INFORMATION.ContainsKey(project.Region))
                {
                    project.Description = REGION_INFORMATION[project.Region].FirstOrDefault() + " - " + project.Description;
                }
                // Get the roles
                var roles = new List<string>();
                // A missing or non-array "roles" value yields an empty list, and roles without a
                // name are dropped.
                if (projJObj["roles"] is JArray)
                {
                    var rolesArray = projJObj["roles"] as JArray;
                    for (int i = 0; rolesArray != null && i < rolesArray.Count; i++)
                    {
                        string? role = rolesArray[i]?["name"]?.ToString();
                        if (!string.IsNullOrEmpty(role))
                        {
                            roles.Add(role);
                        }
                    }
                }
                project.Roles = roles;
                // Get USER products if any assigned to this user.
                project.UserProducts = new List<CPAProductAuth>();
                if (projJObj["userProducts"] is JArray)
                {
                    var userProductsArray = projJObj["userProducts"] as JArray;
                    for (int i = 0; userProductsArray != null && i < userProductsArray.Count; i++)
                    {
                        CPAProductAuth userProduct = new CPAProductAuth();
                        userProduct.Name = userProductsArray?[i]?["name"]?.ToString();
                        userProduct.Url = userProductsArray?[i]?["url"]?.ToString();
                        // The access value is lowercased before matching, so "Administrator" also
                        // matches. A missing access value short-circuits to null and falls to
                        // None, as does any unknown string.
                        var currentAccessLevel = userProductsArray?[i]?["access"]?.ToString().ToLower();
                        userProduct.AccessLevel = currentAccessLevel switch
                        {
                            "member" => CPAAccessLevel.Member,
                            "administrator" => CPAAccessLevel.Administrator,
                            _ => CPAAccessLevel.None,
                        };
                        project.UserProducts.Add(userProduct);
                    }
                }
            }
            catch
            {
                // The project built so far is still returned after this log call, so callers may
                // receive an object with only some fields set.
                Obvebex.Common.Core.CMsgSrv.SysMsg($"Cannot parse project: {projJObj}", MsgType.Critical, MsgPlace.Log, MsgBoxStyle.ApplicationModal, false, true);
            }
            return project;
        }

        /// <summary>
        /// Returns an empty array, without touching the cache file, when the user is not logged in,
        /// ConnInfo is null, or the access token or auth URL is blank. Otherwise the list it
        /// returns is also written to settings.json.
        /// </summary>
        public async Task<JArray?> RefreshProjectList()
        {
            JArray? projList = new JArray();
            // Get the projects from cloud.
            if (CHaLiveDataSrv.Instance.CheckLogin(false) != Info360LoginStatus.LoggedIn)
            {
                return projList;
            }
            if (ConnInfo == null)
            {
                return projList;
            }
            if (string.IsNullOrWhiteSpace(ConnInfo.AccessToken) || string.IsNullOrWhiteSpace(ConnInfo.AuthUrl))
            {
                return projList;
            }
            // For auth0 logins no request is made: one entry is built from tenant info with a
            // fixed region and two fixed entitlement codes. If tenant info lacks any of the three
            // keys, the list stays empty and that empty list is still written to the cache below.
            if (ConnInfo.Login.ToLower().Equals("auth0"))
            {
                var tenantInfo = CHaLiveDataSrv.Instance.GetTenantInfo();
                if (tenantInfo != null && tenantInfo.ContainsKey("organizationName") && tenantInfo.ContainsKey("teamId") && tenantInfo.ContainsKey("organization"))
                {
                    var tempJobj = new JObject();
                    tempJobj["description"] = tenantInfo["organizationName"];
                    tempJobj["id"] = tenantInfo["teamId"];
                    tempJobj["organizationId"] = tenantInfo["organization"];
                    tempJobj["region"] = "us-west-2";
                    var tempJarr = new JArray();
                    tempJarr.Add("INNCS");
                    tempJarr.Add("I360IU");
                    tempJobj["entitlements"] = tempJarr;
                    projList.Add(tempJobj);
                }
            }
            else
            {
                string projectsUrl = $"{ConnInfo.UserManagementUrl}/projects";
                IDictionary<string, object> body = new Dictionary<string, object>
                    {
                        { "includeProducts", true },
                    };
                // The user-management request always uses the "us-west-2" region, whatever region
                // the projects are in.
                var response = await CHaHttpHelper.PostAsyncWithRegion(projectsUrl, null, body, "us-west-2");
                // Can become null if the response lacks projectsByUser.results; an empty
                // array is then returned and the cache file is left untouched.
                projList = (response as JObject)?["projectsByUser"]?["results"] as JArray;
                if (projList == null)
                {
                    return new JArray();
                }
            }
            // The old file is deleted before writing, so the cache holds only the latest list.
            var savedFilePath = CHaPrjSrv.GetPrjKey() + ".OUT\\Info360\\" + "settings.json";
            if (File.Exists(savedFilePath))
            {
                File.Delete(savedFilePath);
            }
            JObject rss = new JObject();
            // Wrapped under "projects" because LoadProjectList reads that key back.
            rss["projects"] = JArray.FromObject(projList);
            File.WriteAllText(savedFilePath, rss.ToString());

            return projList;
        }

        /// <summary>
        /// Returns null when there is no database service, no Info360 output folder or no
        /// settings.json. Otherwise each cached entry becomes a project through ReadProject.
        /// ReadProject reads keys such as id, name, hubUrn and hubRegion, so the description,
        /// region and entitlements keys written for auth0 entries are not read back.
        /// </summary>
        public List<CHaCPAProject>? LoadProjectList()
        {
            if (Obvebex.Common.Core.CHaXDBSrv.GetDBSrv() == null)
            {
                return null;
            }
            var outputLoc = GetPrjKey() + ".OUT\\Info360\\";
            if (!Directory.Exists(outputLoc))
            {
                // For this reference type, default is null, the same as the other early exits.
                return default;
            }
            var savedFilePath = outputLoc + "settings.json";
            if (!File.Exists(savedFilePath))
            {
                return null;
            }

            using (StreamReader sr = new StreamReader(savedFilePath))
            using (JsonTextReader jsonTextReader = new JsonTextReader(sr))
            {
                JObject? jsonValues = JToken.ReadFrom(jsonTextReader) as JObject;
                var projList = jsonValues?["projects"] as JArray;
                // A file without a "projects" array yields null rather than an empty list.
                return projList?.Select(prj => ReadProject(prj)).ToList();
            }
        }

        /// <summary>
        /// Uses projId when given, otherwise ConnInfo.Id. It queries user management filtered by
        /// that project URN and keeps the first result, then asks the context endpoint for licenses
        /// in the project's own region. The success flag is true only when tenant info is
        /// available, but the project is returned even when the flag is false.
        /// </summary>
        public async Task<(CHaCPAProject? data, bool success)> GetActiveProject(string? projId)
        {
            if (ConnInfo == null)
            {
                return (null, false);
            }
            string? configProjectId;
            CHaCPAProject? activeProject;
            if (!string.IsNullOrEmpty(projId))
            {
                configProjectId = projId;
            } else
            {
                configProjectId = ConnInfo?.Id;
            }
            if (string.IsNullOrEmpty(configProjectId))
            {
                return (null, false);
            }
            string projectsUrl = $"{ConnInfo.UserManagementUrl}/projects";
            IDictionary<string, object> body = new Dictionary<string, object>
            {
                { "includeProducts", true },
                { 
                    "filterInput", new Dictionary<string, object>
                    {
                        { "projectUrn", configProjectId }
                    }
                },
            };
            var response = await CHaHttpHelper.PostAsyncWithRegion(projectsUrl, null, body, "us-west-2");
            JObject? resObj = response as JObject;
            JArray? projList = resObj?["projectsByUser"]?["results"] as JArray;
            if (projList == null || projList.Count <= 0)
            {
                return (null, false);
            }
            activeProject = ReadProject(projList[0]);
            if (activeProject == null)
            {
                return (null, false);
            }
            // Get the entitlements from context.
            string contextUrl = $"{ConnInfo.AuthUrl}/autodesk/user/v2/context";
            body = new Dictionary<string, object>
                {
                    { "projectId", configProjectId },
                    { "hubId", activeProject?.hubId ?? string.Empty },
                    { "allowBYOL", true },
                    { "allowUnlicensedAccess", true },
                    { "mappingOnly", false }
                };
            // HubId is cleared before the context request and is not set again in this method;
            // SwitchActiveProject assigns it later.
            ConnInfo.HubId = null;
            // The region comes from ReadProject, which defaults it to "us-west-2".
            response = await CHaHttpHelper.PostAsyncWithRegion(contextUrl, null, body, activeProject?.Region);
            resObj = response as JObject;
            activeProject.OrganizationId = resObj?["organizationId"]?.ToString();
            activeProject.Entitlements = new List<string>();
            var currentLicenses = resObj?["currentTeamLicenses"] as JArray;
            if (currentLicenses != null)
            {
                for (int i = 0; i < currentLicenses.Count; i++)
                {
                    var entitlement = currentLicenses[i]?["fid"]?.ToString();
                    if (!string.IsNullOrEmpty(entitlement))
                    {
                        // Entitlement IDs are uppercased, and current-team licenses come first. If
                        // "abc" is listed under current and "ABC" under other, only one "ABC" is
                        // kept.
                        activeProject.Entitlements.Add(entitlement.ToUpper());
                    }
                }
            }
            var otherLicenses = resObj?["otherTeamLicenses"] as JArray;
            if (otherLicenses != null)
            {
                for (int i = 0; i < otherLicenses.Count; i++)
                {
                    var entitlement = otherLicenses[i]?["fid"]?.ToString();
                    if (!string.IsNullOrEmpty(entitlement) && !activeProject.Entitlements.Contains(entitlement.ToUpper()))
                    {
                        activeProject.Entitlements.Add(entitlement.ToUpper());
                    }
                }
            }
            if (CHaLiveDataSrv.Instance.GetTenantInfo() != null)
            {
                return (activeProject, true);
            }
            return (activeProject, false);
        }

        /// <summary>
        /// Returns silently unless the user is logged in, the project has a non-blank Id and the
        /// login type is "forge". Fields are copied into the shared ConnInfo object, which is then
        /// saved.
        /// </summary>
        public void SwitchActiveProject(CHaCPAProject? project)
        {
            if (CHaLiveDataSrv.Instance.CheckLogin(false) != Info360LoginStatus.LoggedIn)
            {
                return;
            }
            if (project == null)
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(project.Id))
            {
                return;
            }
            if (ConnInfo == null || !ConnInfo.Login.ToLower().Equals("forge"))
            {
                return;
            }
            ConnInfo.Id = project.Id;
            ConnInfo.HubId = project.OrganizationId; // NOTE: This is really UserManagment org id. This is used for tenant info. Everything else needs hubid.

            // An empty project region falls back to "us-west-2", matching the default in
            // ReadProject.
            ConnInfo.Region = string.IsNullOrEmpty(project.Region) ? "us-west-2" : project.Region;
            ConnInfo.Username = project?.Description;
            ConnInfo.Entitlements = project?.Entitlements;
            ConnInfo.AccessLevel = project?.AccessLevel;
            ConnInfo.Roles = project?.Roles;
            ConnInfo.UserProducts = project.UserProducts;
            UpdateInfo360ConnectionFile(ConnInfo);
        }

        /// <summary>
        /// Saves the connection as encrypted info360conn.dat, creating the output folder first if
        /// needed. A readable info360conn.json is rewritten only when Stage is exactly "dev"
        /// (case-sensitive). Finally the object is handed to the login service.
        /// </summary>
        public void UpdateInfo360ConnectionFile(CHaLiveDataInfo360ConnectionInfo connInfo)
        {
            var outputLoc = GetPrjKey() + $".OUT\\Info360";
            // Create project folder if it doesn't exist. Always overwrite.
            if (!Directory.Exists(outputLoc))
            {
                Directory.CreateDirectory(outputLoc);
            }
            var cfgFile = outputLoc + "\\info360conn.json";
            // Deleting first means a plain JSON copy left from an earlier "dev" stage does not
            // survive a save in any other stage.
            if (File.Exists(cfgFile))
            {
                File.Delete(cfgFile);
            }
            string json = JsonConvert.SerializeObject(connInfo);
            var savedFilePath = outputLoc + "\\info360conn.dat";
            CHaCryptographySrv.EncryptStringDataToFile(json, savedFilePath);
            if (connInfo.Stage.Equals("dev"))
            {
                using (StreamWriter file = File.CreateText(cfgFile))
                {
                    JsonSerializer serializer = new JsonSerializer();
                    serializer.Serialize(file, connInfo);
                }
            }
            // Assigned last, so the ConnInfo getter returns this object from here on.
            CHaLiveDataSrv.Instance.GetLoginSrv().ConnInfo = connInfo;
        }
    }
}
