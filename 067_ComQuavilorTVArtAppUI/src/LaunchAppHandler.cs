/*
 * Handles an app-control launch that names its target with a "type" and a "data" extra. The type
 * string is looked up in a table of handler classes, and the matching class is created by
 * reflection and given the data. A promotion-tile selection command is then sent to the data
 * layer. Targets are the browser, the photo player, a promotion app, a category grid (also used
 * for artists) and the membership screen. Missing extras, unknown types and exceptions are only
 * logged.
 */
using System;
using System.Collections.Generic;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.Applications;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class LaunchAppHandler : LaunchModeHandlerBase
    {
        /// <summary>
        /// Strategy for one target kind, where data is the raw "data" extra. Subclasses need a
        /// parameterless constructor because they are created with Activator.CreateInstance.
        /// </summary>
        private abstract class EdenViewTypeHandler
        {
            public abstract void Invoke(MainControl mainControl, string data);
        }

        private class WebBrowserTypeHandler : EdenViewTypeHandler
        {
            public override void Invoke(MainControl mainControl, string data)
            {
                ExApplicationControl.LaunchBrowser(data);
            }
        }

        private class ImageTypeHandler : EdenViewTypeHandler
        {
            public override void Invoke(MainControl mainControl, string data)
            {
                ExApplicationControl.LaunchPhotoPlayer(data);
            }
        }

        private class AppDeeplinkTypeHandler : EdenViewTypeHandler
        {
            public override void Invoke(MainControl mainControl, string data)
            {
                ExApplicationControl.LaunchPromotionApp(data);
            }
        }

        private class CategoryTypeHandler : EdenViewTypeHandler
        {
            public override void Invoke(MainControl mainControl, string data)
            {
                // An unknown category id launches nothing, but the promotion-tile command is still
                // sent afterwards.
                if (DataAPI.GetCategoryItem(out Category category, data))
                {
                    mainControl.StartWithLaunchBrowser(new EntranceInfo(EntranceType.Grid, category, null, null));
                }
            }
        }

        private class MembershipTypeHandler : EdenViewTypeHandler
        {
            public override void Invoke(MainControl mainControl, string data)
            {
                mainControl.StartWithLaunchMembership();
            }
        }

        /// <summary>
        /// Keys use the default case-sensitive string comparison. ArtistType shares the category
        /// handler, so its data is looked up as a category id.
        /// </summary>
        private readonly Dictionary<string, Type> edenViewTypeToHandler = new Dictionary<string, Type>
        {
            ["WebBrowserType"] = typeof(WebBrowserTypeHandler),
            ["ImageType"] = typeof(ImageTypeHandler),
            ["AppDeeplinkType"] = typeof(AppDeeplinkTypeHandler),
            ["CategoryType"] = typeof(CategoryTypeHandler),
            ["ArtistType"] = typeof(CategoryTypeHandler),
            ["MembershipType"] = typeof(MembershipTypeHandler),
        };

        public override void Invoke(ReceivedAppControl receivedAppControl, MainControl mainControl)
        {
            // Both start empty, so when ExtraData is null they stay empty and the check below
            // rejects the call.
            string type = string.Empty, data = string.Empty;
            receivedAppControl.ExtraData?.TryGet("type", out type);
            receivedAppControl.ExtraData?.TryGet("data", out data);

            if (string.IsNullOrEmpty(type) || string.IsNullOrEmpty(data))
            {
                ArtLog.E("no type or data");
                return;
            }
            ArtLog.I("type:" + type + ", data: " + data);

            if (edenViewTypeToHandler.TryGetValue(type, out Type handlerType))
            {
                try
                {
                    (Activator.CreateInstance(handlerType) as EdenViewTypeHandler)?.Invoke(mainControl, data);
                    // Sent only after the handler returns without throwing; an exception skips it
                    // and is logged.
                    CommandTask.QuickRequestCommand(DataAPI.DataCommand,
                            new DataSelectPromotionTileCommand(true));
                }
                catch (Exception e)
                {
                    ArtLog.E(e.ToString());
                }
            }
            else
            {
                ArtLog.E("invalid type!");
            }
        }
    }
}
