/*
 * Static helpers send HTTP GET, POST and DELETE requests to a complete URL and turn the body of a
 * 200 response into a Json.NET token. Each method creates its own HttpClient, sets an optional
 * Bearer token and any extra default headers, sends the request, and disposes the client
 * afterwards. GET and POST each come in a synchronous form that blocks on .Result and an
 * asynchronous form. The POST overloads that take a dictionary first build a JSON string with
 * ParseContents, then pass it to the string overloads. GET and POST return null when the status is
 * not 200, when the body is empty, or when sending or parsing fails, while DeleteAsync lets its
 * exceptions reach the caller.
 */
using Obvebex.HaSrvReg;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Obvebex.Common.Core
{
    /// <summary>
    /// Http请求，url传完整的、带参数的地址
    /// </summary>
    public class CHaHttpUtlBase : CHaBase
    {
        ///<summary>get请求同步表示</summary>
        public static JToken GetSync(string url, string authorizationToken = null, IDictionary<string, string> headers = null)
        {
            // jToken stays null unless a 200 response with a non-empty body parses, and every exit
            // path returns it.
            JToken jToken = null;
            // A new client is created for each call and disposed at the end of this using block.
            using (HttpClient httpClient = new HttpClient())
            {
                if (!string.IsNullOrEmpty(authorizationToken))
                {
                    // The header is sent as "Authorization: Bearer <token>". A null or empty token
                    // means no Authorization header is set.
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authorizationToken);
                }
                if (headers != null)
                {

                    // Headers are added outside the try block, so an invalid header name or value
                    // throws to the caller instead of producing null.
                    foreach (string item in headers.Keys)
                    {
                        httpClient.DefaultRequestHeaders.Add(item, headers[item]);
                    }
                }
                // From here on, any exception is caught and turned into a null result, including a
                // malformed URL, a network failure or invalid JSON.
                try
                {
                    Uri uri = new Uri(url);
                    using (HttpRequestMessage reqMsg = new HttpRequestMessage(HttpMethod.Get, uri))
                    {
                        // .Result blocks the calling thread until the response arrives. A failure
                        // surfaces as an AggregateException, which the catch below also handles.
                        using (HttpResponseMessage resMsg = httpClient.SendAsync(reqMsg).Result)
                        {
                            // Only exactly 200 is treated as success. Other success codes such as
                            // 201 or 204 fall through to a null result, just like errors do.
                            if (resMsg.StatusCode == HttpStatusCode.OK)
                            {
                                //获取返回的数据
                                HttpContent httpContent = resMsg.Content;
                                //获取内容
                                using (StreamReader read = new StreamReader(httpContent.ReadAsStreamAsync().Result))
                                {
                                    string result = read.ReadToEnd();
                                    // An empty body returns null instead of reaching JToken.Parse,
                                    // which would throw on an empty string.
                                    if (string.IsNullOrEmpty(result))
                                    {
                                        return jToken;
                                    }
                                    // JToken.Parse accepts any JSON value, so the result may be an
                                    // object, an array or a primitive such as 42. Callers must
                                    // check its type.
                                    jToken = JToken.Parse(result);
                                    return jToken;

                                }
                            }
                        }
                    }

                    return jToken;
                }
                catch (Exception)
                {
                    return jToken;
                }
                
            }
        }

        ///<summary>get请求异步表示</summary>
        public static async Task<JToken> GetAsync(string url, string authorizationToken = null, IDictionary<string, string> headers = null)
        {
            JToken result = null;
            using (HttpClient client = new HttpClient())
            {
                if (!string.IsNullOrEmpty(authorizationToken))
                {
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authorizationToken);
                }
                if (headers != null)
                {

                    foreach (string item in headers.Keys)
                    {
                        client.DefaultRequestHeaders.Add(item, headers[item]);
                    }
                }
                try
                {
                    Uri uri = new Uri(url);

                    using (HttpResponseMessage response
                        // 异步执行，响应header就返回，后续header之后的字节通过异步返回流来读取(服务器写入http返回流是边写边传，因此不用当写完之后才能发送给客户端)
                        = await client.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false))
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            // Although only the headers were awaited above, this call still reads
                            // the whole remaining body into one string before parsing.
                            string resultMsg = await response.Content.ReadAsStringAsync();
                            if (string.IsNullOrEmpty(resultMsg))
                            {
                                return result;
                            }
                            result = JToken.Parse(resultMsg);
                            return result;

                        }

                        return result;
                    }
                }
                catch (Exception)
                {
                    return result;
                }
                

            }
        }


        ///<summary>post请求，同步表示</summary>
        public static JToken PostSync(string url, string authorizationToken = null, IDictionary<string, string> headers = null, IDictionary<string, object> contentsDict = null, string contentType = "application/json")
        {
            // ParseContents returns "" for a null dictionary and "{}" for an empty one, so both
            // cases end up sending the body "{}".
            string contentsStr = ParseContents(contentsDict);
            if (string.IsNullOrEmpty(contentsStr))
            {
                contentsStr = "{}";
            }

            // contentsStr is a string, so overload resolution picks the string-body PostSync below
            // and the call does not recurse.
            return PostSync(url, authorizationToken, headers, contentsStr, contentType);
        }

        ///<summary>post请求，同步表示</summary>
        public static JToken PostSync(string url, string authorizationToken = null, IDictionary<string, string> headers = null, string contentsStr = null, string contentType = "application/json")
        {
            JToken jToken = null;
            using (HttpClient httpClient = new HttpClient())
            {
                if (!string.IsNullOrEmpty(authorizationToken))
                {
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authorizationToken);
                }
                if (headers != null)
                {
                    foreach (string item in headers.Keys)
                    {
                        httpClient.DefaultRequestHeaders.Add(item, headers[item]);
                    }
                }
                try
                {
                    Uri uri = new Uri(url);

                    // The body is encoded as UTF-8 and sent with the given media type, which
                    // defaults to application/json.
                    var content = new StringContent(contentsStr, Encoding.UTF8, contentType);
                    // The content is attached to the request message, and disposing the message
                    // also disposes the content.
                    using (HttpRequestMessage reqMsg = new HttpRequestMessage(HttpMethod.Post, uri) { Content = content })//发送 POST 请求 
                    {
                        using (HttpResponseMessage resMsg = httpClient.SendAsync(reqMsg).Result)
                        {
                            if (resMsg.StatusCode == HttpStatusCode.OK)
                            {
                                //获取返回的数据
                                HttpContent httpContent = resMsg.Content;
                                //获取内容
                                using (StreamReader read = new StreamReader(httpContent.ReadAsStreamAsync().Result))
                                {
                                    string result = read.ReadToEnd();
                                    if (string.IsNullOrEmpty(result))
                                    {
                                        return jToken;
                                    }
                                    jToken = JToken.Parse(result);
                                    return jToken;

                                }
                            }
                            // Any status other than 200 ends here with the null jToken.
                            return jToken;
                        }

                    }
                }
                catch (Exception)
                {
                    return jToken;
                }
                
            }
        }

        ///<summary>post请求，异步再表示</summary>
        public static async Task<JToken> PostAsync(string url, string authorizationToken = null, IDictionary<string, string> headers = null, IDictionary<string, object> contentsDict = null, string contentType = "application/json")
        {
            string contentsStr = ParseContents(contentsDict);
            if (string.IsNullOrEmpty(contentsStr))
            {
                contentsStr = "{}";
            }

            // As in the synchronous version, the string argument selects the string-body overload.
            return await PostAsync(url, authorizationToken, headers,contentsStr , contentType);
        }

        ///<summary>post请求，异步再表示</summary>
        public static async Task<JToken> PostAsync(string url, string authorizationToken = null, IDictionary<string, string> headers = null, string contentsStr = null, string contentType = "application/json")
        {
            JToken result = null;
            using (HttpClient client = new HttpClient())
            {
                if (!string.IsNullOrEmpty(authorizationToken))
                {
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authorizationToken);
                }
                if (headers != null)
                {

                    foreach (string item in headers.Keys)
                    {
                        client.DefaultRequestHeaders.Add(item, headers[item]);
                    }
                }
                try
                {
                    Uri uri = new Uri(url);
                    // Unlike PostSync, this content is passed straight to client.PostAsync and is
                    // not wrapped in a request message.
                    HttpContent content = new StringContent(contentsStr, Encoding.UTF8, contentType);

                    using (HttpResponseMessage response = await client.PostAsync(uri, content))
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            string resultMsg = await response.Content.ReadAsStringAsync();

                            
                            if (string.IsNullOrEmpty(resultMsg))
                            {
                                return result;
                            }
                            result = JToken.Parse(resultMsg);
                            return result;

                        }
                        return result;
                    }
                }
                catch (Exception)
                {
                    return result;
                }
                
            }
        }


        //根据传入的参数获取post所需数据体
        private static string ParseContents(IDictionary<string, object> contentsDict)
        {
            // A null dictionary yields "". The public POST overloads replace it with "{}", and a
            // nested null is never passed here.
            if (contentsDict == null)
            {
                return "";
            }
            // The JSON object is built by hand: each supported entry is appended as "key":value
            // followed by a comma, and the last comma is trimmed at the end.
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("{");
            foreach (string key in contentsDict.Keys)
            {
                object obj = contentsDict[key];
                // bool.ToString() gives "True" or "False", so the value is lowercased to the JSON
                // literals true and false.
                if (obj is bool objBool)
                {
                    stringBuilder.Append($"\"{key}\":{objBool.ToString().ToLowerInvariant()},");
                }
                else if (obj is string objStr)
                {
                    // JsonConvert.ToString adds the surrounding quotes and escapes the text, so
                    // a"b becomes "a\"b".
                    stringBuilder.Append($"\"{key}\":{JsonConvert.ToString(objStr)},");
                }
                else if (obj is int objInt)
                {
                    stringBuilder.Append($"\"{key}\":{objInt},");
                }
                else if (obj is long objLong)
                {
                    stringBuilder.Append($"\"{key}\":{objLong},");
                }
                else if (obj is double objDbl)
                {
                    // The invariant culture keeps '.' as the decimal separator, so 1.5 is written
                    // as 1.5 and not as 1,5 on machines with a comma-decimal culture.
                    stringBuilder.Append($"\"{key}\":{objDbl.ToString(CultureInfo.InvariantCulture)},");
                }
                else if (obj is float objFlt)
                {
                    stringBuilder.Append($"\"{key}\":{objFlt.ToString(CultureInfo.InvariantCulture)},");
                }
                else if (obj is IDictionary<string, object> objDict)
                {
                    // A nested dictionary is handled recursively and becomes a nested JSON object,
                    // for example {"outer":{"inner":1}}.
                    stringBuilder.Append($"\"{key}\":{ParseContents(objDict)},");
                }
                else
                {
                    // Any other value type, including null, decimal, short and arrays, is skipped
                    // without error, so its key is left out of the body.
                    continue;
                }
            }
            // A length above 1 means at least one entry was written, so the trailing comma is
            // removed. For example, {"a":1, becomes {"a":1 and then {"a":1}, while an empty or
            // fully skipped dictionary stays "{" and becomes "{}".
            if (stringBuilder.Length > 1)
            {
                stringBuilder.Remove(stringBuilder.Length - 1, 1);
            }
            stringBuilder.Append("}");

            return stringBuilder.ToString();
        }

        /// <summary>delete请求异步表示
        /// 成功时返回成功标识
        /// </summary>
        public static async Task<JObject> DeleteAsync(string url, string token,  IDictionary<string, string> headers)
        {
            // This client is not in a using block. The outer finally disposes it on every path.
            var client = new HttpClient();

            HttpResponseMessage response;
            // This try has no catch, so unlike GET and POST, header errors, network failures and
            // parse errors all propagate to the caller.
            try
            {
               
                if (!string.IsNullOrEmpty(token))
                {
                    
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
                }
                if (headers != null)
                {

                    foreach (string item in headers.Keys)
                    {
                        
                        client.DefaultRequestHeaders.Add(item, headers[item]);
                    }
                }

                // The URL is passed as a string, and HttpClient turns it into a Uri itself.
                response = await client.DeleteAsync(url);
                try
                {
                    // Only 200 returns a parsed body. A 204 No Content response, or any error
                    // status, returns null.
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        string resultMsg = await response.Content.ReadAsStringAsync();

                        if (string.IsNullOrEmpty(resultMsg))
                        {
                            return null;
                        }
                        // JObject.Parse requires the body to be a JSON object. An array or
                        // primitive body throws, and the exception propagates.
                        var result = JObject.Parse(resultMsg);

                        return result;
                    }
                    // Non-200 responses return null. The inner finally disposes the response
                    // before the outer finally disposes the client.
                    return null;
                }
                finally
                {
                    ((IDisposable)response).Dispose();
                }
            }
            finally
            {
                ((IDisposable)client).Dispose();
            }
        }

    }
}
