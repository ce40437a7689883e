/*
 * Sends authenticated HTTP requests and returns the JSON reply. Each request method first calls
 * CheckConnection. That call needs a confirmed login, takes the connection info held by the
 * CHaLiveDataSrv singleton and sets x-tenant-id from its HubId. Unless told not to, it also
 * rewrites the URL to the login's regional domain. The request then goes to CHaHttpUtlBase with
 * that connection's access token. The WithRegion methods take the domain from a caller-supplied
 * region key instead, call the plain method with region parsing off, and write a "region" field
 * into the reply. Null comes back when the login check fails or when the lower layer returns null.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Obvebex.Common.Core;
using ZentaRio.HaLiveDataSrv.Models;
using ZentaRio.HaLiveDataSrv.Utils;
using Newtonsoft.Json.Linq;

namespace ZentaRio.HaLiveDataSrv.Services.Helper;

public class CHaHttpHelper
{
    /// <summary>
    /// Returns null, with url and headers untouched, unless CheckLogin(true) reports LoggedIn.
    /// Because both are ref, callers go on with the rewritten URL and with a headers dictionary
    /// that is created when null; a dictionary passed in by the caller is changed in place.
    /// </summary>
    protected static CHaLiveDataInfo360ConnectionInfo CheckConnection(
        ref string url,
        ref IDictionary<string, string> headers,
        bool parseRegion = true
    )
    {
        if (CHaLiveDataSrv.Instance.CheckLogin(true) != Info360LoginStatus.LoggedIn)
        {
            return null;
        }

        // ConnInfo may be null here; the null-conditional below then skips the header, and callers
        // treat the null return as not logged in, so no request is sent.
        CHaLiveDataInfo360ConnectionInfo connInfo = CHaLiveDataSrv.Instance.GetLoginSrv().ConnInfo;

        // 直接添加hubId到头部
        if (headers == null)
        {
            headers = new Dictionary<string, string>();
        }

        // Without a HubId the caller's own x-tenant-id is kept; with one, it replaces any value
        // the caller set.
        if (connInfo?.HubId != null)
        {
            if (!headers.ContainsKey("x-tenant-id"))
            {
                headers.Add("x-tenant-id", connInfo.HubId);
            }
            else
            {
                headers["x-tenant-id"] = connInfo.HubId;
            }
        }

        // The WithRegion methods pass false, so for a region key missing from the table the URL
        // stays as given instead of taking the login's region.
        if (parseRegion)
        {
            url = ParseRegionUrl(url, connInfo);
        }

        return connInfo;
    }


    public static JToken GetSync(
        string url,
        IDictionary<string, string> headers = null,
        bool parseRegion = true
    )
    {
        CHaLiveDataInfo360ConnectionInfo connInfo = CheckConnection(ref url, ref headers, parseRegion);
        if (connInfo == null)
        {
            return null;
        }

        return CHaHttpUtlBase.GetSync(url, connInfo.AccessToken, headers);
    }

    // GetSyncWithRegion
    public static JToken GetSyncWithRegion(
        string url,
        IDictionary<string, string> headers,
        string regionId
    )
    {
        // Only a non-empty key found in REGION_INFORMATION rewrites the URL, using element [1] of
        // its entry as the domain; any other key leaves the URL unchanged.
        if (!string.IsNullOrEmpty(regionId) && LiveDataConsts.REGION_INFORMATION.ContainsKey(regionId))
        {
            url = ParseRegionUrl(url, LiveDataConsts.REGION_INFORMATION[regionId][1]);
        }

        JToken res = GetSync(url, headers, false);
        if (res == null)
        {
            return res;
        }

        // 默认regionId已经存在，直接赋值于region字段
        if (!string.IsNullOrEmpty(regionId) && LiveDataConsts.REGION_INFORMATION.ContainsKey(regionId))
        {
            // A known key is echoed back as given; the else branch writes the fixed "us-west-2"
            // value for an empty or unknown key.
            res["region"] = regionId;
        }
        else
        {
            res["region"] = "us-west-2";
        }

        return res;
    }

    public static async Task<JToken> GetAsync(
        string url,
        IDictionary<string, string> headers = null,
        bool parseRegion = true
    )
    {
        CHaLiveDataInfo360ConnectionInfo connInfo = CheckConnection(ref url, ref headers, parseRegion);
        if (connInfo == null)
        {
            return null;
        }

        return await CHaHttpUtlBase.GetAsync(url, connInfo.AccessToken, headers);
    }

    public static async Task<JToken> GetAsyncWithRegion(
        string url,
        IDictionary<string, string> headers,
        string regionId
    )
    {
        // Same steps as GetSyncWithRegion, awaited: rewrite by key, request with region parsing
        // off, then label the reply.
        if (!string.IsNullOrEmpty(regionId) && LiveDataConsts.REGION_INFORMATION.ContainsKey(regionId))
        {
            url = ParseRegionUrl(url, LiveDataConsts.REGION_INFORMATION[regionId][1]);
        }

        JToken res = await GetAsync(url, headers, false);
        if (res == null)
        {
            return res;
        }

        // 默认regionId已经存在，直接赋值于region字段
        if (!string.IsNullOrEmpty(regionId) && LiveDataConsts.REGION_INFORMATION.ContainsKey(regionId))
        {
            res["region"] = regionId;
        }
        else
        {
            res["region"] = "us-west-2";
        }

        return res;
    }

    public static JToken PostSync(
        string url,
        IDictionary<string, string> headers = null,
        IDictionary<string, object> contentsDict = null,
        bool parseRegion = true
    )
    {
        CHaLiveDataInfo360ConnectionInfo connInfo = CheckConnection(ref url, ref headers, parseRegion);
        if (connInfo == null)
        {
            return null;
        }

        return CHaHttpUtlBase.PostSync(url, connInfo.AccessToken, headers, contentsDict, "application/json");
    }

    /// <summary>
    /// Same as the dictionary overload, but the body is already a JSON string. Since both overloads
    /// take an optional body, a call that omits it or passes a bare null must name or cast the
    /// argument.
    /// </summary>
    public static JToken PostSync(
        string url,
        IDictionary<string, string> headers = null,
        string contentsStr = null,
        bool parseRegion = true
    )
    {
        CHaLiveDataInfo360ConnectionInfo connInfo = CheckConnection(ref url, ref headers, parseRegion);
        if (connInfo == null)
        {
            return null;
        }

        return CHaHttpUtlBase.PostSync(url, connInfo.AccessToken, headers, contentsStr, "application/json");
    }

    public static JToken PostSyncWithRegion(
        string url,
        IDictionary<string, string> headers,
        IDictionary<string, object> contentsDict,
        string regionId
    )
    {
        // The key decides both the domain and the region label, as in GetSyncWithRegion; the body
        // dictionary is passed on unchanged.
        if (!string.IsNullOrEmpty(regionId) && LiveDataConsts.REGION_INFORMATION.ContainsKey(regionId))
        {
            url = ParseRegionUrl(url, LiveDataConsts.REGION_INFORMATION[regionId][1]);
        }

        JToken res = PostSync(url, headers, contentsDict, false);
        if (res == null)
        {
            return res;
        }

        if (!string.IsNullOrEmpty(regionId) && LiveDataConsts.REGION_INFORMATION.ContainsKey(regionId))
        {
            res["region"] = regionId;
        }
        else
        {
            res["region"] = "us-west-2";
        }

        return res;
    }

    public static async Task<JToken> PostAsync(
        string url,
        IDictionary<string, string> headers = null,
        IDictionary<string, object> contentsDict = null,
        bool parseRegion = true
    )
    {
        CHaLiveDataInfo360ConnectionInfo connInfo = CheckConnection(ref url, ref headers, parseRegion);
        if (connInfo == null)
        {
            return null;
        }

        return await CHaHttpUtlBase.PostAsync(url, connInfo.AccessToken, headers, contentsDict, "application/json");
    }

    public static async Task<JToken> PostAsync(
        string url,
        IDictionary<string, string> headers = null,
        string contentsStr = null,
        bool parseRegion = true
    )
    {
        CHaLiveDataInfo360ConnectionInfo connInfo = CheckConnection(ref url, ref headers, parseRegion);
        if (connInfo == null)
        {
            return null;
        }

        return await CHaHttpUtlBase.PostAsync(url, connInfo.AccessToken, headers, contentsStr, "application/json");
    }

    public static async Task<JToken> PostAsyncWithRegion(
        string url,
        IDictionary<string, string> headers,
        IDictionary<string, object> contentsDict,
        string regionId = "us-west-2"
    )
    {
        // Unlike the other WithRegion methods, a null key becomes "us-west-2" and is then looked
        // up, so omitting the region rewrites the URL to that entry's domain when the table has
        // it; an empty string is looked up as it is.
        regionId ??= "us-west-2";
        if (LiveDataConsts.REGION_INFORMATION.ContainsKey(regionId))
        {
            url = ParseRegionUrl(url, LiveDataConsts.REGION_INFORMATION[regionId][1]);
        }

        JToken res = await PostAsync(url, headers, contentsDict, false);
        if (res == null)
        {
            return res;
        }

        if (LiveDataConsts.REGION_INFORMATION.ContainsKey(regionId))
        {
            res["region"] = regionId;
        }
        else
        {
            res["region"] = "us-west-2";
        }

        return res;
    }

    /// <summary>
    /// Same pre-check as the other methods, but the reply is typed as a JObject.
    /// </summary>
    public static async Task<JObject> DeleteAsync(
        string url,
        IDictionary<string, string> headers = null,
        bool parseRegion = true
    )
    {
        CHaLiveDataInfo360ConnectionInfo connInfo = CheckConnection(ref url, ref headers, parseRegion);
        if (connInfo == null)
        {
            return null;
        }

        return await CHaHttpUtlBase.DeleteAsync(url, connInfo.AccessToken, headers);
    }

    /**
     * 解析Url
     */
    public static string ParseRegionUrl(string url, CHaLiveDataInfo360ConnectionInfo conn = null)
    {
        // Without an explicit connection, the login service's current one is used. The URL comes
        // back unchanged when there is none, when Stage is null or "dev" or "qa" in any case, or
        // when Region is null or its lowercased form is not a table key, so table keys must be
        // lowercase to match.
        conn ??= CHaLiveDataSrv.Instance.GetLoginSrv().ConnInfo;
        if (conn == null)
        {
            return url;
        }

        if (conn.Stage == null || conn.Stage.ToLower().Equals("dev") || conn.Stage.ToLower().Equals("qa"))
        {
            return url;
        }

        if (conn.Region == null)
        {
            return url;
        }

        if (!LiveDataConsts.REGION_INFORMATION.ContainsKey(conn.Region.ToLower()))
        {
            return url;
        }

        string domain = LiveDataConsts.REGION_INFORMATION[conn.Region.ToLower()][1];
        return ParseRegionUrl(url, domain);
    }

    public static string ParseRegionUrl(string url, string regionDomain)
    {
        if (string.IsNullOrEmpty(regionDomain))
        {
            return url;
        }

        return url.Replace(".info360", "." + regionDomain);
    }
}
