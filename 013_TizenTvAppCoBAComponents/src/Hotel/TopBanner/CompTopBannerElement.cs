/*
 * Builds this element's UI JSON from an empty title plus an extension naming the top banner layer,
 * whose style depends on the parent banner's type.
 */
using Newtonsoft.Json.Linq;
using System;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Hotel.TopBanner
{
    public class CompTopBannerElement : Element
    {
        public CompTopBannerElement(Entity parent, String json = null) : base(parent, json)
        {
        }
        public override void Update()
        {
            JObject titleInfo = new JObject
            {
                { "title", "" }
            };
            string layerStyle = "topbanner01";
            // A parent that is null or not a CompTopBanner makes this comparison false, so
            // topbanner01 stays.
            if ((this.Parent as CompTopBanner)?.TopBannerType == TopBannerType.Setup)
            {
                layerStyle = "topbanner02";
            }
            JObject extenstioninfo = new JObject
            {
                { "layer_type", "topbanner" },
                { "layer_style", layerStyle }
            };
            titleInfo.Add("extension", extenstioninfo);
            // Each call replaces UIJson outright rather than merging into it.
            UIJson = titleInfo.ToString();
        }
    }
}
