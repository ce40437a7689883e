/*
 * Defines the shared state and call order for an upload run. A subclass fills InputParameters and
 * Info360LoginInfo in ParseInputParameters, then UploadAllFiles requests a presigned URL and
 * uploads. IsCanceled is a plain flag that CancelUpload sets and subclasses poll.
 */
using NLog;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DirectModelUpload
{
    public abstract class DirectUpload
    {
        protected static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        #region property
        public Action<string> ShowProgressMessageHandler;
        public bool IsCanceled { get; set; }
        #endregion
        #region public method
        public void CancelUpload()
        {
            IsCanceled = true;
        }
        public JObject InputParameters { get; set; }
        public JObject Info360LoginInfo { get; set; }

        public abstract void ParseInputParameters(string[] input);
        public abstract JObject ParseBodyForPresignedRequest(IDictionary<string, object> infoDict);
        public abstract Task<JObject> AcquirePresignedUrl(string url, JObject reqBody);
        public abstract Task<bool> UploadFile(string url, string file, string contentType);
        public abstract Task<bool> UploadAllFiles();
        public abstract int GetTotalUploadFileCount();

        public string parseRequestUrl(string url, string region = null)
        {
            if (string.IsNullOrEmpty(region)) return url;

            if (!LiveDataConsts.REGION_INFORMATION.ContainsKey(region)) return url;

            string regionString = LiveDataConsts.REGION_INFORMATION[region][1];

            url = url.Replace(@".info360",@"."+ regionString);
            return url;
        }
        #endregion

    }
}
