/*
 * Builds the JSON that describes one screen tile and stores it in UIJson. The constructor works
 * out which data category the tile belongs to ("device", "personal", "communication", "howtouse",
 * "service" or "web"). It takes the category from its argument, or refreshes every data manager
 * and probes each one with the parent's instance ID. Update calls GetUIData to fetch the tile's
 * UIdata from the manager for that category. It then assembles the JSON: a localized title, the
 * tile type, and icon paths, which vary with ResourcePConScreen.workMode and the category. When no
 * data is found in work mode and the ID starts with "ec", a placeholder JSON is written instead.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Components.PConScreen;
using Tizen.Tv.App.CoBA.Text.PConScreen;

namespace Tizen.Tv.App.CoBA.Components
{
    public class CompPConScreenTileElement : Element
    {
        private string PreviewId { get; set; }
        private string ParentinstanceId { get; set; }

        /// <summary>
        /// The tile's own ID comes from the parent's InstanceID. A non-null parentinstanceId is
        /// taken as the category without any lookup.
        /// </summary>
        public CompPConScreenTileElement(Entity parent, string parentinstanceId) : base(parent)
        {
            var previewId = parent.InstanceID;
            PreviewId = parent.InstanceID;
            if (parentinstanceId == null)
            {
                FSLogger.Error("[dev] Parent is Null");
                List<string> applist = new List<string>();
                // The same applist is passed by ref through each update call in turn.
                // DeviceDataManager is refreshed without it.
                PersonalAppsDataManager.UpdateAppList(ref applist);
                CommunicationDataManager.UpdateAppList(ref applist);
                ServiceDataManager.UpdateServiceList(ref applist, 2);
                HowtoUseManager.UpdateServiceList(ref applist);
                WebDataManager.UpdateWebList(ref applist);
                DeviceDataManager.UpdateDeviceList();

                // The probes run in this order and each match overwrites the one before it. So if
                // an ID exists in several managers, the last match wins: "web" beats "service",
                // which beats "personal", and so on. If no manager knows the ID, ParentinstanceId
                // stays null and GetUIData later returns false.
                if (DeviceDataManager.GetDictionaryData(previewId) != null) ParentinstanceId = "device";
                if (HowtoUseManager.GetDictionaryData(previewId) != null) ParentinstanceId = "howtouse";
                if (CommunicationDataManager.GetDictionaryData(previewId) != null) ParentinstanceId = "communication";
                if (PersonalAppsDataManager.GetDictionaryData(previewId) != null) ParentinstanceId = "personal";
                if (ServiceDataManager.GetDictionaryData(previewId) != null) ParentinstanceId = "service";
                if (WebDataManager.GetDictionaryData(previewId) != null) ParentinstanceId = "web";
            }
            else
                ParentinstanceId = parentinstanceId;
        }

        /// <summary>
        /// Looks up the UIdata for PreviewId in the manager named by ParentinstanceId. It returns
        /// false with null data when the category is null or the manager has no entry. Each case
        /// calls GetDictionaryData twice, once to test for null and once to read uidata.
        /// </summary>
        private bool GetUIData(out UIdata data)
        {
            if (ParentinstanceId == null)
            {
                FSLogger.Error("[dev] Parent InsID is null");
                data = null;
                return false;
            }

            switch (ParentinstanceId)
            {
                case "device":
                    {
                        if (DeviceDataManager.GetDictionaryData(PreviewId) == null)
                        {
                            data = null;
                            return false;
                        }
                        else
                            data = DeviceDataManager.GetDictionaryData(PreviewId).uidata;
                    }
                    break;
                case "personal":
                    {
                        if (PersonalAppsDataManager.GetDictionaryData(PreviewId) == null)
                        {
                            data = null;
                            return false;
                        }
                        else
                            data = PersonalAppsDataManager.GetDictionaryData(PreviewId).uidata;
                    }
                    break;
                case "communication":
                    {
                        if (CommunicationDataManager.GetDictionaryData(PreviewId) == null)
                        {
                            data = null;
                            return false;
                        }
                        else
                            data = CommunicationDataManager.GetDictionaryData(PreviewId).uidata;
                    }
                    break;
                case "howtouse":
                    {
                        if (HowtoUseManager.GetDictionaryData(PreviewId) == null)
                        {
                            data = null;
                            return false;
                        }
                        else
                            data = HowtoUseManager.GetDictionaryData(PreviewId).uidata;
                    }
                    break;
                case "service":
                    {
                        if (ServiceDataManager.GetDictionaryData(PreviewId) == null)
                        {
                            data = null;
                            return false;
                        }
                        else
                            data = ServiceDataManager.GetDictionaryData(PreviewId).uidata;
                    }
                    break;
                case "web":
                    {
                        if (WebDataManager.GetDictionaryData(PreviewId) == null)
                        {
                            data = null;
                            return false;
                        }
                        else
                            data = WebDataManager.GetDictionaryData(PreviewId).uidata;
                    }
                    break;
                // Any other category string, including "video" which Update tests for, returns
                // true with an empty new UIdata rather than failing. Update then builds JSON from
                // default field values.
                default:
                    data = new UIdata();
                    break;
            }

            return true;
        }

        /// <summary>
        /// Writes a fixed placeholder with empty strings and list_instanceId "device", so the tile
        /// has every expected key but no content. It does not read PreviewId or any manager data.
        /// </summary>
        public void ecVirtualUIData()
        {
            JObject json = new JObject()
            {
                { "title", "" },
                { "type", "" },
                { "firstCharAtDomain", "" },
                { "item_separator", false },
                { "list_instanceId", "device" },
                { "select_loading_time", 20 },
                { "focused_icon", "" },
                { "title_main", "" },
                { "extension", "" }
            };
            UIJson = json.ToString();
        }

        public override void Update()
        {
            // On failure, UIJson is only written for "ec" IDs in work mode; otherwise it keeps
            // whatever value it already had.
            if(!GetUIData(out UIdata data))
            {
                FSLogger.Error("return data is null! : " + PreviewId);
                if(ResourcePConScreen.workMode)
                {

                    // Substring(0, 2) throws ArgumentOutOfRangeException if PreviewId is shorter
                    // than two characters.
                    if(PreviewId.Substring(0, 2) == "ec")
                    {
                        FSLogger.Debug("ec-tile is virtual, create temp UIdata : " + PreviewId);
                        ecVirtualUIData();
                    }
                }
            }
            else
            {
                // The title is treated as a resource key. If the lookup yields null or an empty
                // string, the raw title is shown as-is. For example, a plain name that is not a
                // key falls back to itself.
                string text = Resources.ResourceManager.GetString(data.title, Resources.Culture);
                if (string.IsNullOrEmpty(text))
                {
                    text = data.title;
                }

                // The base type "CustomTVTile" can be replaced later, first by the work-mode
                // category rules and finally by data.tileStyle.
                JObject json = new JObject()
                {
                    { "title", text},
                    { "type", "CustomTVTile"},
                    { "firstCharAtDomain", data.firstCharAtDomain},
                    { "item_separator", data.item_separator},
                    { "list_instanceId", ParentinstanceId},
                    { "select_loading_time", 20 }
                };
                // Work-mode rules: "web" tiles also carry the bookmark count and a message.
                // "device" and "web" tiles switch to the round device tile type, and
                // "communication" and "personal" tiles to the test variant.
                if(ResourcePConScreen.workMode)
                {
                    if(ParentinstanceId.Equals("web"))
                    {
                        json["bookmarkCnt"] = BookmarkController.GetBookmarkCount();
                        json["message"] = Resources.TV_SID_SMNT_CCNOV_ORGANIZE_BOOKMARKS_FAVORITES_IN_SECONDS;
                    }

                    if(ParentinstanceId.Equals("device") || ParentinstanceId.Equals("web"))
                    {
                        json["type"] = "CustomRoundDeviceTile";
                    }

                    if(ParentinstanceId.Equals("communication") || ParentinstanceId.Equals("personal"))
                    {
                        json["type"] = "CustomRoundDeviceTileTest";
                    }
                }

                FSLogger.Debug("[data.imageBG : " + data.imageBG + "]");

                // For "video", or for "personal"/"communication" with a nonzero listType,
                // imageFocus is used unchanged as the icon path. Every other case maps it through
                // GetImageResource. An empty imageFocus always yields "".
                if (ParentinstanceId.Equals("video") || (ParentinstanceId.Equals("personal") && data.listType != 0) || (ParentinstanceId.Equals("communication") && data.listType != 0))
                {
                    json["list_instanceId"] = ParentinstanceId;
                    json["focused_icon"] = (string.IsNullOrEmpty(data.imageFocus) ? "" : data.imageFocus);
                }
                else
                {
                    json["focused_icon"] = (string.IsNullOrEmpty(data.imageFocus) ? "" : ResourcePConScreen.GetImageResource(data.imageFocus));
                }

                // A non-empty tileStyle overrides the type and skips the whole else branch. Such
                // tiles get no extension, unfocused icons or background keys.
                if (!string.IsNullOrEmpty(data.tileStyle))
                {
                    json["type"] = data.tileStyle;
                }
                else
                {
                    // textDeviceType is also a resource key with a raw fallback. If it resolves,
                    // the title is prefixed with it: "Phone" and "Kitchen" give "Phone, Kitchen",
                    // and title_main keeps "Kitchen" alone.
                    string device_type_text = Resources.ResourceManager.GetString(data.textDeviceType, Resources.Culture);
                    JObject extension = new JObject()
                    {
                        {"device_type_text", !string.IsNullOrEmpty(device_type_text) ? device_type_text : data.textDeviceType}
                    };
                    if (!string.IsNullOrEmpty(device_type_text))
                    {
                        json["title"] = device_type_text + ", " + text;
                        json["title_main"] = text;
                    }
                    json.Add("extension", extension);
                    // Same rule as for focused_icon: these cases use imageNormal as a ready path,
                    // while the rest go through GetImageResource.
                    if (ParentinstanceId.Equals("video") || (ParentinstanceId.Equals("personal") && data.listType != 0) || (ParentinstanceId.Equals("communication") && data.listType != 0))
                    {
                        json["unfocused_icon"] = (string.IsNullOrEmpty(data.imageNormal) ? "" : data.imageNormal);
                    }
                    else
                    {
                        json["unfocused_icon"] = (string.IsNullOrEmpty(data.imageNormal) ? "" : ResourcePConScreen.GetImageResource(data.imageNormal));
                    }
                    // Background selection in work mode. "personal"/"communication" with nonzero
                    // listType use imageBG unchanged for both orientations. Other "communication"
                    // tiles append ".png" to both. All remaining tiles append "_n.png" and
                    // "_vertical_n.png", so "bg" becomes "bg_n.png" and "bg_vertical_n.png".
                    // Outside work mode, imageBG goes unchanged to GetImageResource and no
                    // portrait keys are added.
                    if (ResourcePConScreen.workMode)
                    {
                        if((ParentinstanceId.Equals("personal") && data.listType != 0) || (ParentinstanceId.Equals("communication") && data.listType != 0))
                        {
                            json["unfocused_bg_icon"] = (string.IsNullOrEmpty(data.imageBG) ? "" : data.imageBG);
                            json["unfocused_bg_icon_portrait"] = (string.IsNullOrEmpty(data.imageBG) ? "" : data.imageBG);
                        }
                        else
                        {
                            if(ParentinstanceId.Equals("communication"))
                            {

                                json["unfocused_bg_icon"] = (string.IsNullOrEmpty(data.imageBG) ? "" : ResourcePConScreen.GetImageResource(data.imageBG + ".png"));
                                json["unfocused_bg_icon_portrait"] = (string.IsNullOrEmpty(data.imageBG) ? "" : ResourcePConScreen.GetImageResource(data.imageBG + ".png"));
                            }
                            else
                            {
                                json["unfocused_bg_icon"] = (string.IsNullOrEmpty(data.imageBG) ? "" : ResourcePConScreen.GetImageResource(data.imageBG + "_n.png"));
                                json["unfocused_bg_icon_portrait"] = (string.IsNullOrEmpty(data.imageBG) ? "" : ResourcePConScreen.GetImageResource(data.imageBG + "_vertical_n.png"));
                            }
                        }
                        json["focused_icon_portrait"] = (string.IsNullOrEmpty(data.imageFocus_Portrait) ? "" : ResourcePConScreen.GetImageResource(data.imageFocus_Portrait));
                    }
                    else
                        json["unfocused_bg_icon"] = (string.IsNullOrEmpty(data.imageBG) ? "" : ResourcePConScreen.GetImageResource(data.imageBG));
                }
                UIJson = json.ToString();
            }
        }
    }
}
