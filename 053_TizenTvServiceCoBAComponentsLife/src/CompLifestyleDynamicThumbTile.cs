/*
 * Renders dynamic thumbnail tiles and routes their selection to the right launcher. The element's
 * Update and the component's OnSelected both fetch the tile by instance ID from the dynamic-thumb
 * manager, so rendering and selection act on whatever that manager currently holds. Update hides
 * the tile when the lookup fails and shows it again otherwise. OnSelected switches on the trimmed
 * tile type and launches the art app, browser, photo player or a promotion app, with sign-in or
 * membership prompts where the external data manager blocks access.
 */
using Tizen.TV.Service.CoBA.BPI;
using static Tizen.TV.Service.CoBA.BPI.MessageBox.Button;
using Tizen.TV.Service.CoBA.BPI.TV;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;
using Tizen.TV.Service.Sso;
using Tizen.TV.Service.LifestyleHome.Util;
using CoBAArtUtility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using CoBA.Util;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    [ClassDescription("LifestyleHome Dynamicthumb Tile Component is associated with instanceId")]
    class CompLifestyleDynamicThumbTileElement : Element
    {
        public CompLifestyleDynamicThumbTileElement(Entity parent, string childId) : base(parent, childId)
        {
        }

        public override void Update()
        {
            FSLogger.DebugC("CompLifestyleDynamicThumbTileElement   InstanceID : %s1", Parent.InstanceID);
            // The lookup runs on each update, so a tile whose data disappears is hidden on the
            // next update and shown again once data returns.
            DynamicThumbItem itemInfo = Singleton<LifestyleHomeDynamicThumbManager>.GetInstance().GetTileInfo(Parent.InstanceID);

            if (itemInfo == null)
            {
                Parent.Visible = false;
                return;
            }

            Parent.Visible = true;
            UIJson = ResourceDynamicThumb.Data(itemInfo.main_text, itemInfo.sub_text, itemInfo.thumb_url,
                itemInfo.layout, itemInfo.focus_url, null, itemInfo.count, itemInfo.type).ToString();
        }
    }

    [ClassDescription("LifestyleHome Dynamicthumb Tile Component is associated with instanceId")]
    class CompLifestyleDynamicThumbTile : Component
    {
        public static readonly string CLASS_ID = "d/art.category.dynamicthumb.layer.tile";

        public CompLifestyleDynamicThumbTile(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // Unlike the frame item components, the element receives the instance ID as its child
            // ID.
            Elements = new Element[] { new CompLifestyleDynamicThumbTileElement(this, instanceId) };
            CurrentElement = Elements[0];
        }

        static public Component Alloc(Component parent, string instanceId)
        {
            return new CompLifestyleDynamicThumbTile(parent, instanceId);
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            DynamicThumbItem itemInfo = Singleton<LifestyleHomeDynamicThumbManager>.GetInstance().GetTileInfo(InstanceID);
            // A tile without a type cannot be routed, so selection is ignored; this lookup is
            // fresh, not the one Update used.
            if (itemInfo == null || itemInfo.type == null)
            {
                return;
            }

            // Leading or trailing whitespace in the type is ignored for matching, but the default
            // case logs the untrimmed value.
            switch (itemInfo.type.Trim())
            {
                case "featured_playlist":
                case "featured_personal_playlist":
                case "featured_artist_playlist":
                    // All three playlist types share one path; only the artist playlist swaps in
                    // the artist slideshow command. For example, " featured_artist_playlist" with
                    // a leading space still matches after trimming and gets SlideShowArtist.
                    string command = DeepLinkParam.Command.SlideShow;

                    if (itemInfo.type.Trim() == "featured_artist_playlist")
                    {
                        command = DeepLinkParam.Command.SlideShowArtist;
                    }

                    bool showSSOPopup;
                    // Link info plays the role the section ID plays for the display-all tile; when
                    // slideshow is disabled, showSSOPopup picks the sign-in prompt over the
                    // membership prompt.
                    if (Singleton<LifestyleHomeArtExternalDataManager>.GetInstance().IsSlideShowEnable(itemInfo.link_info, itemInfo.dynamic_type, out showSSOPopup))
                    {
                        // The last argument names the launch source as DynamicThumbnail, the same
                        // label used by every art-app, membership and video launch in this switch.
                        Singleton<DeepLinkControl>.GetInstance().LaunchArtApp(command, DeepLinkParam.ContentType.None, itemInfo.link_info, "", "", "DynamicThumbnail");
                    }
                    else
                    {
                        if (showSSOPopup)
                        {
                            MessageBoxWidget.Instance.ShowMessageBox(MessageBoxGUIUtil.GetSsoSigninConfirmMessageDisplayAllAttribute(
                                    new ButtonSelectHandler(() =>
                                    {
                                        Tizen.TV.Service.Sso.Sso.ShowAccountView(TVCommonUtil.FirstScreenType,
                                         delegate (IntPtr userData, int result, int state)
                                         {
                                             FSLogger.DebugC("The sso callback Invoke , result : %d1 , state : %d2", result, state);
                                         }
                                        );
                                    })
                                )
                            );
                        }
                        else
                        {
                            MessageBoxWidget.Instance.ShowMessageBox(MessageBoxGUIUtil.GetMembershipForwardMessageAttribute(new ButtonSelectHandler(() =>
                                {
                                    Singleton<DeepLinkControl>.GetInstance().LaunchArtApp(DeepLinkParam.Command.Membership,
                                        DeepLinkParam.ContentType.None, DeepLinkParam.Id.None, "", "", "DynamicThumbnail");
                                })
                            ));
                        }
                    }

                    break;

                case "artist_featured_curation":
                    // Opens the art app grid for the artist content identified by link_info.
                    Singleton<DeepLinkControl>.GetInstance().LaunchArtApp(DeepLinkParam.Command.Grid, DeepLinkParam.ContentType.ArtArtist, itemInfo.link_info, "", "", "DynamicThumbnail");

                    break;

                case "artwork":
                    // Artwork has no slideshow check; only whether sign-in is enforced decides
                    // between the full-screen launch and the sign-in prompt.
                    if (false == Singleton<LifestyleHomeArtExternalDataManager>.GetInstance().IsSSOPopupEnforce())
                    {
                        // extra_info?.id passes null when the tile carries no extra info, instead
                        // of throwing.
                        Singleton<DeepLinkControl>.GetInstance().LaunchArtApp(DeepLinkParam.Command.FullScreen, DeepLinkParam.ContentType.Art, itemInfo.link_info, itemInfo.extra_info?.id, "", "DynamicThumbnail");
                    }
                    else
                    {
                        MessageBoxWidget.Instance.ShowMessageBox(MessageBoxGUIUtil.GetSsoSigninConfirmMessageDisplayAllAttribute(
                        new ButtonSelectHandler(() =>
                        {
                            Tizen.TV.Service.Sso.Sso.ShowAccountView(TVCommonUtil.FirstScreenType,
                             delegate (IntPtr userData, int result, int state)
                             {
                                 FSLogger.DebugC("The sso callback Invoke , result : %d1 , state : %d2", result, state);
                             }
                            );
                        })));
                    }

                    break;

                case "promo_web":
                    // Web promos open link_info directly in the browser, with no sign-in check.
                    Singleton<DeepLinkControl>.GetInstance().LaunchBrowser(itemInfo.link_info);

                    break;

                case "subctg_featured_curation":
                case "personal_subctg_featured_curation":
                    // Both curation types open the same sub-category grid; the personal variant is
                    // not treated differently here.
                    Singleton<DeepLinkControl>.GetInstance().LaunchArtApp(DeepLinkParam.Command.Grid, DeepLinkParam.ContentType.ArtSubCategory, itemInfo.link_info, "", "", "DynamicThumbnail");

                    break;

                case "video":
                    // A null launch_app_info or extra_info is passed on as a JSON null, because
                    // JObject.FromObject throws on null.
                    JObject extra_info = new JObject
                    {
                        ["main_text"] = itemInfo.main_text ?? "",
                        ["launch_app_info"] = itemInfo.launch_app_info != null ? (JToken)JObject.FromObject(itemInfo.launch_app_info) : JValue.CreateNull(),
                        ["extra_info"] = itemInfo.extra_info != null ? (JToken)JObject.FromObject(itemInfo.extra_info) : JValue.CreateNull(),
                    };
                    // The untrimmed type string is used as the command here. The serialized
                    // extra_info object goes in the slot that the artwork case fills with an item
                    // ID.
                    Singleton<DeepLinkControl>.GetInstance().LaunchArtApp(itemInfo.type, DeepLinkParam.ContentType.VideoUrl, itemInfo.link_info, extra_info.ToString(), "", "DynamicThumbnail");

                    break;

                case "promo_img":
                    // Image promos hand link_info to the photo player with no sign-in check.
                    Singleton<DeepLinkControl>.GetInstance().LaunchPhotoPlayer(itemInfo.link_info);

                    break;

                case "app":
                    // A null launch_info passes a null app ID and the JSON text "null" from
                    // JsonConvert.
                    Singleton<DeepLinkControl>.GetInstance().LaunchPromotionApp(itemInfo.launch_info?.app_id, JsonConvert.SerializeObject(itemInfo.launch_info));

                    break;

                default:
                    // Unknown types are logged and otherwise ignored, so selecting them does
                    // nothing.
                    FSLogger.ErrorC("the type [%s1] is not supported", itemInfo.type);

                    break;
            }
        }
    }
}
