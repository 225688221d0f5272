/*
 * Requests the recommended app-launcher list and turns it into AmbientLauncherItem objects in
 * LauncherList. AppRecommenedLauncherObject mirrors the response JSON so Json.NET can fill it.
 * ParseData then copies each app_launcher entry's ID, order, name, type and icon_r value into a
 * flat item.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;
using Tizen.TV.Network.Curl;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Json.NET matches these fields to JSON keys by name, so renaming one means it is no longer
    /// filled from the response.
    /// </summary>
    class AppRecommenedLauncherObject
    {
        public Rsp rsp;

        public class Rsp
        {
            public string stat;
            public RecommnedList recommended;

            public class RecommnedList
            {
                public LauncherItem[] app_launcher;

                public class LauncherItem
                {
                    public string item_id;
                    public int item_order;
                    public string item_type;
                    public ItemDetail item_detail;

                    public class ItemDetail
                    {
                        public string item_name;
                        public ItemUrl item_url;
                        public ItemLastModified tem_url_last_modified;

                        public class ItemUrl
                        {
                            public string icon_r;
                        }

                        public class ItemLastModified
                        {
                            public string icon_r;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Flat launcher entry; Item_Thumbnail holds the icon_r value taken from the response.
    /// </summary>
    public class AmbientLauncherItem
    {
        public string Item_ID { get; set; }
        public int Item_Order { get; set; }
        public string Item_Name { get; set; }
        public string Item_Type { get; set; }
        public string Item_Thumbnail { get; set; }

        public AmbientLauncherItem(string id, int order, string name, string type, string iconpath)
        {
            Item_ID = id;
            Item_Order = order;
            Item_Name = name;
            Item_Type = type;
            Item_Thumbnail = iconpath;
        }
    }

    class AmbientServerGetRecommendedList : ServerSyncBase
    {
        public List<AmbientLauncherItem> LauncherList { get; private set; } = new List<AmbientLauncherItem>();

        /// <summary>
        /// Same parameters as the my-routine request, plus type set to app_launcher.
        /// </summary>
        public AmbientServerGetRecommendedList()
        {
            API = "/ciel/ambient/v2/config/recommended";
            CacheKey = API + DotCacheKey;
            Param = GetAmbientDefaultParam();
            CurlManager.GetInfoLinkFirmcodeout(out StringBuilder infoLink, out StringBuilder firmcodeout);
            CurlManager.GetDUIDValue(out StringBuilder DUID, out StringBuilder platformId);
            Param.Add("mode", GetAmbientServerConfigString());
            Param.Add("firmcode", firmcodeout.ToString());
            Param.Add("platformid", platformId.ToString());
            Param.Add("type", "app_launcher");
        }

        /// <summary>
        /// Deserializes RawData, the raw response string from the base class, rather than using jo.
        /// LauncherList is cleared first, so it reflects only this response, and a missing
        /// app_launcher array returns false with an empty list. An entry without item_detail or
        /// item_url throws; the method then returns false but keeps the entries added before it.
        /// </summary>
        public override bool ParseData(JObject jo)
        {
            LauncherList.Clear();
            try
            {
                AppRecommenedLauncherObject recommended = JsonConvert.DeserializeObject<AppRecommenedLauncherObject>(RawData);
                if (recommended?.rsp?.recommended?.app_launcher == null)
                {
                    ArtLog.E("There is no app launcher list in response.");
                    return false;
                }

                foreach (var item in recommended.rsp.recommended.app_launcher)
                {
                    var newItem = new AmbientLauncherItem(item.item_id, item.item_order, item.item_detail.item_name, item.item_type, item.item_detail.item_url.icon_r);
                    ArtLog.E("Launcher Item : [" + newItem.Item_ID + "]  [" + newItem.Item_Name + "]");
                    LauncherList.Add(newItem);
                }

                return true;
            }
            catch (Exception e)
            {
                ArtLog.E(e.StackTrace);
                return false;
            }
        }
    }
}
