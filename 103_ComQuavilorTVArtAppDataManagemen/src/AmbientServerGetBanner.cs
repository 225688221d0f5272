/*
 * Parses the banner reply JSON into AmbientBanner objects appended to BannerInfoList. The
 * constructor sets the endpoint and default parameters for the base class's request, and ParseData
 * runs on the reply. A status other than ok fails the whole parse, while a missing banners array
 * counts as success with no banners.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// The ambient home's banners from the ambient store server (ServerSyncAmbientCommand keeps
    /// them as the HomeBanner raw data). Each banner of the reply becomes an AmbientBanner in the
    /// server's order; a banner that cannot be read is skipped.
    /// </summary>
    internal class AmbientServerGetBanner : ServerSyncBase
    {
        /// <summary>
        /// Appended to and never cleared here, so parsing twice into one instance doubles the list.
        /// </summary>
        public List<AmbientBanner> BannerInfoList { get; } = new List<AmbientBanner>();

        public AmbientServerGetBanner()
        {
            API = "/ciel/ambient/v1/store/banner";
            Param = GetAmbientDefaultParam();
        }

        public override bool ParseData(JObject jo)
        {
            ArtLog.E(RawData ?? "");
            try
            {
                // A missing rsp or stat node throws here, and the outer catch turns that into
                // false.
                string stat = jo["rsp"]["stat"].ToString();
                if (stat != "ok")
                {
                    throw new Exception($"stat is not ok : {stat}");
                }

                var banners = jo["rsp"]["banners"] as JArray;
                if (banners == null)
                {
                    return true;
                }

                int order = 0;
                foreach (var item in banners)
                {
                    try
                    {
                        // Fields come from item_detail when it is present, otherwise from the
                        // banner object itself; ID and order always come from the outer object.
                        var detail = item["item_detail"] ?? item;
                        var action = detail["action"];
                        var url = detail["item_url"];
                        BannerInfoList.Add(new AmbientBanner(
                            item["item_id"]?.ToString(),
                            item["item_order"]?.ToObject<int>() ?? order,
                            detail["banner_type"]?.ToString(),
                            detail["item_name"]?.ToString(),
                            detail["item_sub_name"]?.ToString(),
                            detail["item_description"]?.ToString(),
                            detail["button_label"]?.ToString(),
                            action?["command"]?.ToString(),
                            action?["content_type"]?.ToString(),
                            action?["id"]?.ToString(),
                            action?["mode"]?.ToString(),
                            url?["tv_thumbnail"]?.ToString(),
                            url?["tv_thumbnail_rtl"]?.ToString(),
                            url?["qr_code"]?.ToString()));
                    }
                    catch (Exception e)
                    {
                        ArtLog.E(e.ToString());
                    }
                    // order advances for skipped banners too, so the fallback order is the
                    // banner's position in the reply: the third entry gets 2 even if the second
                    // failed.
                    order++;
                }
                return true;
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }
        }
    }
}
