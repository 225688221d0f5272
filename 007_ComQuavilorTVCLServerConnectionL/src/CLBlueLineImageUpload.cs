/*
 * Uploads one local file as a JPEG PUT request to a given URL and returns the server's response
 * text. The constructor checks that the file exists and creates the request. GetResultAsync then
 * writes the file body, adds the shared headers and timeout, and awaits the response. Because the
 * request is created only once, each instance serves one upload.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Tizen;
using Com.Quavilor.TV.CLServerConnectionLCC.Internal;
using System.IO;

namespace Com.Quavilor.TV.CLServerConnectionLCC
{
    public class CLBlueLineImageUpload
    {
        private string filePath;
        private string uploadUrl;

        private HttpWebRequest req;

        public CLBlueLineImageUpload(string uploadUrl, string filePath)
        {
            Log.Error(Define.LOG_TAG, "url : " + uploadUrl + " path : " + filePath);
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException();
            }

            this.uploadUrl = uploadUrl;
            this.filePath = filePath;
            req = (HttpWebRequest)WebRequest.Create(uploadUrl);
        }

        public async Task<string> GetResultAsync()
        {
            Log.Error(Define.LOG_TAG, "start upload!");
            try
            {
                using (new PerformanceTimer("GetResultAsync " + filePath))
                {
                    // SetFile must run first: it sets the method to PUT, which keeps
                    // ApplyCommonHeaders from adding a JSON Content-Type and a zero
                    // Content-Length.
                    req.SetFile(filePath);
                    req.ApplyCLSettings();
                    // Must follow ApplyCLSettings, which sets 30000 ms; this replaces it with
                    // 200000 ms, or 200 s.
                    req.Timeout = 200000;

                    foreach (var key in req.Headers.AllKeys)
                    {
                        Log.Info(Define.LOG_TAG, " r header " + key);
                    }
                    var result = await req.GetResponseStringAsync().ConfigureAwait(false);
                    Log.Info(Define.LOG_TAG, "result : " + result);

                    return result;
                }
            }
            catch (Exception e)
            {
                Log.Error(Define.LOG_TAG, e.ToString());
                throw;
            }
        }
    }
}
