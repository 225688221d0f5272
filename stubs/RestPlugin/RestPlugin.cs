// Stand-in for the REST plug-in of the TV's SAF common plug-in package (RestPlugin.dll): the
// content server that its callers reach through it cannot be had. It answers each request from a
// file that the run's settings name for the request's path (the URL up to '?'):
//   restplugin.<path>=<file>   e.g. restplugin.welrolor/service/v3/home=/data/home.json
// The answer handed to the callback is the plug-in's response text:
//   {"id": <request id>, "status": "200", "headers": {}, "data": <the file's JSON>}
// A path with no file gets status 404 and data {"rsp":{"stat":"fail"}}. Each request prints
// `rest: <METHOD> <url>` (and `rest: body <body>` when a body was set).
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Tizen.TV.Service.RestPlugin
{
    public class RestPlugin
    {
        static int lastId;

        string body;

        public void Init()
        {
        }

        public void SetTimeout(int timeout, int retry)
        {
        }

        public void SetBody(string body)
        {
            this.body = body;
        }

        public void SetHeader(string key, string value)
        {
        }

        /// <summary>Sends the request; the callback (sender, response text) runs on another thread. Returns the request id.</summary>
        public string SendRequestAsync(string url, string type, Delegate callback)
        {
            string id = Interlocked.Increment(ref lastId).ToString();
            StubHost.Host.Print("rest", type + " " + url);
            if (!string.IsNullOrEmpty(body))
            {
                StubHost.Host.Print("rest", "body " + body);
            }
            string path = url.Split('?')[0];
            string file = StubHost.Host.Setting("restplugin." + path);
            string response = !string.IsNullOrEmpty(file) && File.Exists(file)
                ? "{\"id\":\"" + id + "\",\"status\":\"200\",\"headers\":{},\"data\":" + File.ReadAllText(file) + "}"
                : "{\"id\":\"" + id + "\",\"status\":\"404\",\"headers\":{},\"data\":{\"rsp\":{\"stat\":\"fail\"}}}";
            Task.Run(() =>
            {
                // The reply comes after the caller has kept the request id.
                Thread.Sleep(100);
                callback?.DynamicInvoke(this, response);
            });
            return id;
        }
    }
}
