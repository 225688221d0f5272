/*
 * Produces the UI JSON for a web-app row: a title, type "WebAppLauncher" and a list-style
 * extension. The title and app name are read from a PreviewManager keyed by the store ID. If
 * either is empty, both are looked up from the installed app's info and written back, so later
 * updates read them from the store.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    class WebAppRowElement : Element
    {
        string storeId;
        string title;
        public WebAppRowElement(Entity parent, string stored_id, string json=null) : base(parent,json)
        {
            storeId = stored_id;
        }
        ~WebAppRowElement()
        {
        }
        public override void Update()
        {
            using (new CheckTime("CT:Update:" + Parent.ID))
            {
                FSLogger.DebugC("UIJson:%s1", UIJson);

                try
                {
                    var pm = new PreviewManager();
                    // title is a field, so a value found by an earlier Update stays in place if
                    // this Get leaves it unchanged.
                    pm.Get(storeId, "title", ref title);
                    string appName = "";
                    pm.Get(storeId, "appName", ref appName);

                    if (String.IsNullOrEmpty(title) || String.IsNullOrEmpty(appName))
                    {
                        // A single app lookup serves both missing values; if no app is found, null
                        // is stored and used as the title.
                        var app = Common.FSWebApp.GetAppInfoByStoreIdOrAppId(storeId);
                        if (String.IsNullOrEmpty(title))
                        {
                            pm.Set(storeId, "title", app?.Title, true);
                            title = app?.Title;
                        }

                        if (String.IsNullOrEmpty(appName))
                        {
                            // appName is filled from the app's Title as well.
                            pm.Set(storeId, "appName", app?.Title, true);
                        }
                    }
                    // The do/while(false) block runs exactly once.
                    do {
                        JObject data = new JObject();
                        data.Add("title", title);
                        data.Add("type", "WebAppLauncher");

                        {
                            JObject jo_extension = new JObject();
                            jo_extension.Add("layer_style", "webappline01");
                            jo_extension.Add("layer_type", "list");
                            data.Add("extension", jo_extension);
                        }
                        UIJson = data.ToString();
                    } while (false);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        /// <summary>
        /// Returns null until Update has resolved a title.
        /// </summary>
        public string WebAppTitle()
        {
            return title;
        }
    }
}
