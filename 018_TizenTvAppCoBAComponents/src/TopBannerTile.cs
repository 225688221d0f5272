/*
 * Defines the top banner tile: TopBannerTileElement produces the banner's UI JSON, and
 * TopBannerTile hosts that one element and handles its selection. Both read
 * ResourcePConScreen.workMode, which switches the banner content in Update and turns off button
 * handling in OnSelected. In TV mode, button handling depends on ResourcePConScreen.lastButtonName
 * having been set before OnSelected is called.
 */
namespace Tizen.Tv.App.CoBA.Components
{
    using Newtonsoft.Json.Linq;
    using Tizen.TV.Application.Window;
    using Tizen.TV.Service.CoBA.BPI;
    using Tizen.TV.Service.CoBA.Common;
    using Tizen.TV.Service.CoBA.Core;
    using Tizen.TV.Service.ViewPlugin.Page;
    using Tizen.Tv.App.CoBA.Components.PConScreen;


    /// <summary>
    /// TopBannerTileElement
    /// </summary>
    public class TopBannerTileElement : Element
    {
        public TopBannerTileElement(Entity parent) : base(parent, null)
        {
            FSLogger.Info("[yyj] TopBannerTileElement created");
        }

        public override void Update()
        {
            FSLogger.Info("[yyj] TopBannerTileElement update");

            // The TV banner carries only a type and an empty title.
            JObject jsonObj = new JObject
            {
                { "type", "TopBannerTV" },
                { "title", "" }
            };


            if( ResourcePConScreen.workMode)
            {
                // Work mode replaces the whole object, so no TV fields remain.
                jsonObj = new JObject
                {
                    { "type", "TopBannerWorkmode" },
                    { "title", Text.PConScreen.Resources.TV_SID_SMNT_CCNOV_ENHANCE_PRODUCTIVITY },
                    { "subtitle", Text.PConScreen.Resources.TV_SID_SMNT_CCNOV_HYPEN_QUAVILOR_DEX_VIDEO_CONFERENCING_AND_MORE }
                };

                // When the device supports this disclaimer feature, the Bluetooth keyboard and
                // mouse message takes the subtitle's place.
                if (SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.DisclaimerGlobalBT))
                {
                    jsonObj["subtitle"] = Text.PConScreen.Resources.REP_DEVICE_ODYSSEY_ARK_SID_CCMAY_CONNECT_USB_BLUETOOTH_KEAYBOARD_MOUS_MSG;
                }
                if (!SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.MiracastSink))
                {
                    // subtitle2 appears, as an empty string, only when Miracast sink is not
                    // supported.
                    jsonObj["subtitle2"] = "";
                }
            }

            FSLogger.Info("[yyj]json is " + jsonObj.ToString() );
            // UIJson is set on every update from the newly built object.
            UIJson = jsonObj.ToString();
        }
    }

    /// <summary>
    /// TopBannerTile
    /// </summary>
    public class TopBannerTile : Component
    {
        public static readonly string CLASS_ID = "d/pconscreen.topbanner.setup";

        public TopBannerTile(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Info("[yyj] TopBannerTile update");
            Elements = new Element[] {
                new TopBannerTileElement(this),
            };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new TopBannerTile(parent, instanceId);
        }

        public override void OnSelected(Element element)
        {
            FSLogger.Info("[yyj] onselected");
            if (!ResourcePConScreen.workMode)
            {
                // A background click is consumed here: the flag is cleared and the method returns
                // without dispatching a button or calling base.OnSelected.
                if (ResourcePConScreen.isTopbannerBgClick)
                {
                    ResourcePConScreen.isTopbannerBgClick = false;
                    return;
                }

                // A null or unknown button name does nothing here, but base.OnSelected still runs.
                if (ResourcePConScreen.lastButtonName != null)
                {
                    if (ResourcePConScreen.lastButtonName.Equals("BTButton"))
                    {
                        PconTvKPIManager.Instance.CollectKPILogEV002("BTListApp");
                        AppControlUtil.LaunchBTListApp();
                    }
                    else if (ResourcePConScreen.lastButtonName.Equals("AccountButton"))
                    {
                        PconTvKPIManager.Instance.CollectKPILogEV002("SSOApp");
                        // Until the default disclaimer is agreed, the terms screen is shown
                        // instead of launching the SSO app.
                        if (!SystemConfigUtil.Instance.IsDefaultdisclaimeragree())
                        {
                            TermsUtil.ShowTermsAndCondition();
                        }
                        else
                        {
                            AppControlUtil.LaunchSSOApp();
                        }
                    }
                    else if (ResourcePConScreen.lastButtonName.Equals("ExitButton"))
                    {
                        // Exit and Previous are sent as key-down events for KeyExit and KeyReturn.
                        VirtualKeyUtil.SendVirtualKey(KeyCode.KeyExit, ActionType.KeyDown);
                    }
                    else if (ResourcePConScreen.lastButtonName.Equals("PreviousButton"))
                    {
                        VirtualKeyUtil.SendVirtualKey(KeyCode.KeyReturn, ActionType.KeyDown);
                    }
                }
            }
            base.OnSelected(element);
        }
    }
}
