/*
 * Supplies the cache and element pieces for a top banner band. TopBannerList names one child
 * class; TopBannerElement and TopBannerLayerElement write layout JSON into UIJson;
 * TopBannerLayerCache picks the tile class the layer holds. Heights and style depend on
 * ResourcePConScreen.workMode. In work mode without an account login, they also depend on
 * enforced-login support, enforced-login state and disclaimer agreement from SystemConfigUtil.
 * When all those conditions hold, the taller "topbanner02" style and the setup item are used.
 */
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.Tv.App.CoBA.Components.PConScreen;

namespace Tizen.Tv.App.CoBA.Components
{
    public class TopBannerList : ComponentCache
    {
        private string InstanceId { get; set; }

        public TopBannerList(Component component) : base(component)
        {
            FSLogger.Info("[dev] TopBannerList created");
            InstanceId = component.InstanceID;
        }

        /// <summary>
        /// Always returns true with exactly one item, TopBannerLayer.CLASS_ID, whatever the state.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            FSLogger.Info("[dev] TopBannerList getitems");
            items = new[] { TopBannerLayer.CLASS_ID };
            return true;
        }
    }

    public class TopBannerElement : Element
    {
        private string PreviewId { get; set; }

        public TopBannerElement(Entity parent) : base(parent)
        {
            FSLogger.Info("[dev] TopBannerElement created");

            PreviewId = parent.InstanceID;
        }

        /// <summary>
        /// Rebuilds the banner's layout JSON on each call, starting from the work-mode defaults of
        /// height 52 and portrait height 38.
        /// </summary>
        public override void Update()
        {
            FSLogger.Info("[dev] update created");

            JObject json = new JObject()
            {
                { "title", "" },
            };

            JObject extension = new JObject()
            {
                {"group_divider", false},
                 {"layer_height", 52},
                {"layer_colorchip", "CC_BG200"},
                {"content_height", 52},
                {"title_height", 0},
                {"title_color_chip", "CC_Basic180"},
                {"title_font_size", 28},
                {"title_type", "none"},
                {"layer_focus_type", "lastposition"},
                {"description_type", "off" },
                {"focused_scale", 1.0f },
                {"selected_scale", 1.0f },
                 {"portrait_layer_height", 38},
                {"portrait_content_height", 38},
                {"scroll_type", "top"},
                {"scroll_offset", 0},
                {"list_top_padding", 0},
                {"item_gap", 0},
                {"layer_type", "topbanner"},
                {"layer_style", "none"},
            };

            
            // Outside work mode, all four heights become 46, so landscape and portrait match.
            if(!ResourcePConScreen.workMode)
            {
                extension["layer_height"] = 46;
                extension["content_height"] = 46;
                extension["portrait_layer_height"] = 46;
                extension["portrait_content_height"] = 46;
            }

            // These four checks are the same ones TopBannerLayerCache uses to choose the setup
            // item. In that case the landscape heights grow to 56 and the style becomes
            // "topbanner02". The portrait heights stay at 38.
            if(ResourcePConScreen.workMode && !ResourcePConScreen.isAccountLogin)
            {
                if(SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.DidSupportEnforceLogin))
                {
                    if(SystemConfigUtil.Instance.IsEnforceLogin())
                    {
                        if(!SystemConfigUtil.Instance.IsDefaultdisclaimeragree())
                        {
                            extension["layer_height"] = 56;
                            extension["content_height"] = 56;
                            extension["layer_style"] = "topbanner02";
                        }
                    }
                }
            }

            json.Add("extension", extension);
            UIJson = json.ToString();
            FSLogger.Info("[dev] update json is " + json.ToString());
        }
    }

    public class TopBannerLayerElement : Element
    {
        public TopBannerLayerElement(Entity parent) : base(parent)
        {
            FSLogger.Info("[dev] TopBannerLayerElement created");
        }

        /// <summary>
        /// Content height is 52 in work mode and 46 otherwise. In work mode, layer_style is always
        /// "topbanner02", regardless of login or disclaimer state, unlike TopBannerElement.
        /// </summary>
        public override void Update()
        {
            FSLogger.Info("[dev] TopBannerLayerElement update");

            JObject json = new JObject()
            {
                { "title", "" },
            };

            JObject extension = new JObject()
            {
                {"content_height", 52},
            };

            if(!ResourcePConScreen.workMode)
            {
                extension["content_height"] = 46;
            } else
            {
                extension["layer_style"] = "topbanner02";
            }


            json.Add("extension", extension);
            UIJson = json.ToString();
        }
    }

    public class TopBannerLayerCache : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            FSLogger.Info("[dev] TopBannerLayerElement getitems");
            // The && chain short-circuits, so SystemConfigUtil is only queried in work mode
            // without an account login. The setup item is chosen only when enforced login is
            // supported, enabled and the disclaimer is not yet agreed. Every other case gets
            // TopBannerTile.CLASS_ID.
            if(ResourcePConScreen.workMode && !ResourcePConScreen.isAccountLogin
                && SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.DidSupportEnforceLogin)
                && SystemConfigUtil.Instance.IsEnforceLogin()
                && !SystemConfigUtil.Instance.IsDefaultdisclaimeragree())
            {
                items = new[] { "d/topbanner.setup" };
            }
            else
            {
                items = new[] { TopBannerTile.CLASS_ID };
            }
            FSLogger.Info("[dev] TopBannerLayerCache items");
            return true;
        }
    }
}
