/*
 * Uploads a local file to a given URL with an HTTP PUT as a JPEG body and returns the server's
 * reply as text. The constructor checks that the file exists and creates the request once.
 * GetResultAsync then streams the file into that request, adds the shared settings and a longer
 * timeout, and awaits the reply through the HttpRequestExtension helpers. Each instance drives one
 * request.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Com.Quavilor.TV.CLServerConnection.Internal;
using Tizen;

namespace Com.Quavilor.TV.CLServerConnection
{
    public class CLBlueLineImageUpload
    {
        string filePath;
        string uploadUrl;
        HttpWebRequest req;
		
        public CLBlueLineImageUpload(string uploadUrl, string filePath)
        {
            Log.Error(Define.LOG_TAG, ("url : " + uploadUrl + " path : " + filePath));
            if ( !System.IO.File.Exists(filePath) )
            {
                throw new System.IO.FileNotFoundException();
            }

            this.uploadUrl = uploadUrl;
            this.filePath = filePath;
            this.req = (HttpWebRequest)HttpWebRequest.Create(uploadUrl);
        }

        public async Task<string> GetResultAsync()
        {
            Log.Error(Define.LOG_TAG, ("start upload!"));
            try {
            using (new PerformanceTimer("GetResultAsync " + this.filePath))
            {
                // The file must be set before ApplyCLSettings, because SetFile switches the method
                // to PUT and the common headers only force JSON content headers on methods other
                // than POST and PUT.
                this.req.SetFile(filePath);

                this.req.ApplyCLSettings();
                // This must come after ApplyCLSettings, which sets the 30000 ms default; the
                // upload gets 200000 ms (200 s) instead.
                req.Timeout = 200000;

                foreach (var x in this.req.Headers.AllKeys)
                {
                    Log.Info(Define.LOG_TAG, " r header " + x);
                }
                string result = await this.req.GetResponseStringAsync().ConfigureAwait(false);
                Log.Info(Define.LOG_TAG, "result : " + result);

                return result;
            }
            } catch ( Exception e ) {
                Log.Error(Define.LOG_TAG, e.ToString());
                // The bare rethrow keeps the original exception type, such as
                // TokenInvalidException, for the caller.
                throw;
            }
        }
    }
}
