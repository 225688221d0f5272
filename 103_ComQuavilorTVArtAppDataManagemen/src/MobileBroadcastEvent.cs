/*
 * Builds the JSON strings the TV pushes to connected mobile clients when its state changes. Each
 * method fills a Newtonsoft JObject whose "event" field names the change and returns
 * JObject.ToString(), which Newtonsoft writes indented. Most methods copy their string arguments
 * straight into fields, so values such as sizes or flags travel as JSON strings; two read state
 * instead, DataContent for the recently-set list and PanelInfo for rotation. The two list methods
 * embed their JSON array as a string field rather than a nested array, so receivers must parse
 * that field a second time.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using Tizen.TV.Multimedia.ContentService;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Holds only static builders and no fields, so every call produces an independent string.
    /// </summary>
    internal class MobileBroadcastEvent
    {
        /// <summary>
        /// The status text is passed through unchanged; nothing here checks it against a set of
        /// allowed values.
        /// </summary>
        public static string GetBroadcastArtModeChanged(string status)
        {
            var data = new JObject()
            {
                ["event"] = "art_mode_changed",
                ["status"] = status
            };

            return data.ToString();
        }

        public static string GetBroadcastImageAdded(string contentID, string categoryID, string matteID, string portraitMatteID, string width, string height)
        {
            // width and height are strings, so a width of 1920 is sent as "1920" rather than as a
            // number.
            var data = new JObject()
            {
                ["event"] = "image_added",
                ["content_id"] = contentID,
                ["category_id"] = categoryID,
                ["matte_id"] = matteID,
                ["portrait_matte_id"] = portraitMatteID,
                ["width"] = width,
                ["height"] = height
            };

            return data.ToString();
        }

        public static string GetBroadcastImageSelected(string contentID, string matteID, string portraitMatteID, string IsShown)
        {
            // The IsShown parameter fills is_shown, also as a string.
            var data = new JObject()
            {
                ["event"] = "image_selected",
                ["content_id"] = contentID,
                ["matte_id"] = matteID,
                ["portrait_matte_id"] = portraitMatteID,
                ["is_shown"] = IsShown
            };

            return data.ToString();
        }
        public static string GetBroadcastImageDeleted(string contentID)
        {
            var data = new JObject()
            {
                ["event"] = "image_deleted",
                ["content_id"] = contentID
            };

            return data.ToString();
        }

        // matte id, portrait matte id
        public static string GetBroadcastMatteChanged(string contentID, string matteID, string portraitMatteID)
        {
            // Both matte ids are sent together so a client can update landscape and portrait
            // framing from one event.
            var data = new JObject()
            {
                ["event"] = "matte_changed",
                ["content_id"] = contentID,
                ["matte_id"] = matteID,
                ["portrait_matte_id"] = portraitMatteID
            };

            return data.ToString();
        }

        public static string GetBroadcastBuyCheckoutFinished(string contentID, string status)
        {
            var data = new JObject()
            {
                ["event"] = "buy_checkout_finished",
                ["content_id"] = contentID,
                ["status"] = status
            };

            return data.ToString();
        }

        public static string GetBroadcastPreviewStarted()
        {
            // Fixed payload with only the event field; preview_stopped below follows the same
            // shape.
            var data = new JObject()
            {
                ["event"] = "preview_started"
            };

            return data.ToString();
        }

        public static string GetBroadcastPreviewStopped()
        {
            var data = new JObject()
            {
                ["event"] = "preview_stopped"
            };

            return data.ToString();
        }

        public static string GetBroadcastSubscriptionCheckoutFinished(string subscriptionID, string status)
        {
            // Carries the subscription id and status exactly as given, both as strings.
            var data = new JObject()
            {
                ["event"] = "subscription_checkout_finished",
                ["subscription_id"] = subscriptionID,
                ["status"] = status
            };

            return data.ToString();
        }

        public static string GetdBroadcastSubscriptionChanged(string isSubscribed)
        {
            // is_subscribed is a string, not a JSON boolean.
            var data = new JObject()
            {
                ["event"] = "subscription_changed",
                ["is_subscribed"] = isSubscribed
            };

            return data.ToString();
        }
        public static string GetBroadcastSsoLoginStatusChanged(string isLoggedIn)
        {
            // is_logged_in is likewise a string value.
            var data = new JObject()
            {
                ["event"] = "sso_login_status_changed",
                ["is_logged_in"] = isLoggedIn
            };

            return data.ToString();
        }
        public static string GetBroadcastGoToStandby()
        {
            var data = new JObject()
            {
                ["event"] = "go_to_standby"
            };
            return data.ToString();
        }

        public static string GetBroadcastWakeup()
        {
            var data = new JObject()
            {
                ["event"] = "wakeup"
            };
            return data.ToString();
        }

        /// <summary>
        /// Reads the content ids of category "MY-C0008" from DataContent. If the lookup fails or
        /// yields no ids, string.Empty is returned instead of an event.
        /// </summary>
        public static string GetBroadcastRecentlySetUpdated()
        {
            List<string> contentIdList;
            // The && short-circuit means contentIdList is only read when GetContentList returned
            // true.
            if (DataContent.Instance.GetContentList(out contentIdList, "MY-C0008") &&
                contentIdList.Count > 0)
            {
                JArray contentIdJsonArray = new JArray();
                // Example: ids A and B give an array of {"content_id":"A"} and {"content_id":"B"},
                // one object per id in list order.
                foreach (var contentId in contentIdList)
                {
                    JObject contentIdJson = new JObject()
                    {
                        ["content_id"] = contentId
                    };

                    contentIdJsonArray.Add(contentIdJson);
                }

                var data = new JObject()
                {
                    ["event"] = "recently_set_updated",
                    ["recently_set_list"] = contentIdJsonArray.ToString()
                };

                return data.ToString();
            }

            return string.Empty;
        }

        public static string GetBroadcastFavoriteChanged(string contentID, string status)
        {
            var data = new JObject()
            {
                ["event"] = "favorite_changed",
                ["content_id"] = contentID,
                ["status"] = status
            };

            return data.ToString();
        }

        public static string GetBroadcastSlideshowImageChanged(string contentID, string type)
        {
            // The content id goes into current_content_id, not content_id as in the other events.
            var data = new JObject()
            {
                ["event"] = "slideshow_image_changed",
                ["current_content_id"] = contentID,
                ["type"] = type
            };

            return data.ToString();
        }

        public static string GetBroadcastSlideshowChanged(string interval, string categoryID, string subCategoryID, string type)
        {
            var data = new JObject()
            {
                ["event"] = "slideshow_changed",
                ["value"] = interval,
                ["category_id"] = categoryID,
                ["sub_category_id"] = subCategoryID,
                ["type"] = type
            };
            return data.ToString();
        }

        public static string GetBroadcastPurchasedInformationUpdated()
        {
            var data = new JObject()
            {
                ["event"] = "purchased_information_updated"
            };

            return data.ToString();
        }

        public static string GetBroadcastRotationChanged()
        {
            // Landscape and PortraitReverse map to 2; every other rotation state keeps 1. Unlike
            // the other builders, this value is a JSON number, not a string.
            int currentStatus = 1;

            if (PanelInfo.CurrentRotation == PanelInfo.RotationState.Landscape ||
                PanelInfo.CurrentRotation == PanelInfo.RotationState.PortraitReverse)
            {
                currentStatus = 2;
            }

            var data = new JObject()
            {
                ["event"] = "rotation_changed",
                ["current_rotation_status"] = currentStatus
            };

            return data.ToString();
        }

        public static string GetBroadcastAutoFreeTrialChanged(string isFreeTrialStarted)
        {
            var data = new JObject()
            {
                ["event"] = "autofreetrial_changed",
                ["auto_free_trial_current_status"] = isFreeTrialStarted
            };
            return data.ToString();
        }

        /// <summary>
        /// A null contentInfos makes the foreach throw; an empty list yields content_list "[]".
        /// </summary>
        public static string GetBroadcastImageListAdded(List<ContentInfo> contentInfos)
        {
            var data = new JObject()
            {
                ["event"] = "image_list_added",
            };

            JArray categoryJSONArray = new JArray();

            foreach (var item in contentInfos)
            {
                // Logs one line per item before building its entry.
                ArtLog.E.Invoke("ContentID: " + item.ContentID);
                // Every entry gets category "MY-C0002" whatever the item holds; the other fields
                // come from the ContentInfo.
                JObject contentJSON = new JObject()
                {
                    ["content_id"] = item.ContentID,
                    ["category_id"] = "MY-C0002",
                    ["matte_id"] = item.MatteID,
                    ["portrait_matte_id"] = item.PortraitMatteID,
                    ["width"] = item.Width,
                    ["height"] = item.Height
                };

                categoryJSONArray.Add(contentJSON);
            }

            // Added after the loop, as a string like recently_set_list.
            data["content_list"] = categoryJSONArray.ToString();

            return data.ToString();
        }

        public static string GetBroadcastImageOfListAdded(string fileName, string contentID)
        {
            // Links a file name to the content id it was stored under.
            var data = new JObject()
            {
                ["event"] = "image_of_list_added",
                ["file_name"] = fileName,
                ["content_id"] = contentID
            };
            return data.ToString();
        }
    }
}
