/*
 * Launches full art from a deep link. Invoke reads the ids, requester and group tag, packs
 * "mobileResponse" and "userData" into a dictionary, and hands everything to LaunchFullScreen.
 * With ids, that method resolves the content and category and starts them. Without ids, it uses
 * the current UI status to either restart the latest content or exit. Any lookup failure exits
 * with DefaultFocus instead of showing partial content.
 */
using System.Collections.Generic;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.Applications;
using Tizen.TV.System.Screen;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class FullScreenHandler : LaunchModeHandlerBase
    {
        public override void Invoke(ReceivedAppControl receivedAppControl, MainControl mainControl)
        {
            // The KPI tag is set before the null check, so a launch from this caller is tagged
            // "power" even when it returns early.
            if (receivedAppControl.CallerApplicationId == "tvctx-manager")
            {
                KPILog.Instance.EV902_CONTENT_PLAY.ActionInfo = "power";
            }

            ArtLog.I();
            if (receivedAppControl.ExtraData == null)
            {
                ArtLog.I("ReceivedAppControl.ExtraData is null");
                return;
            }

            receivedAppControl.ExtraData.TryGet("contentid", out string contentID);
            receivedAppControl.ExtraData.TryGet("categoryid", out string categoryID);
            receivedAppControl.ExtraData.TryGet("requester", out string requester);
            receivedAppControl.ExtraData.TryGet("group_tag", out string tag);
            if (!string.IsNullOrEmpty(tag))
            {
                KPILogUtil.SetDeepLinkGroupTag(tag);
            }

            Dictionary<string, string> extraData = null;
            if (receivedAppControl.ExtraData.TryGet("mobileResponse", out string mobileMsg))
            {
                extraData = new Dictionary<string, string>
                {
                    {"mobileResponse", mobileMsg}
                };
            }

            // The dictionary is created on first need, so extraData stays null when neither
            // "mobileResponse" nor "userData" is present.
            if (receivedAppControl.ExtraData.TryGet("userData", out string receiver))
            {
                if (extraData == null)
                {
                    extraData = new Dictionary<string, string>();
                }
                extraData.Add("userData", receiver);
            }

            ConvertRequesterTypeFromStringToEnum(requester, out var eRequester);
            LaunchFullScreen(contentID, categoryID, eRequester, extraData, mainControl);
        }

        private void LaunchFullScreen(string contentID, string categoryID, FullScreenRequester requester, Dictionary<string, string> extraData, MainControl mainControl)
        {
            ArtLog.I();
            AppUIStatus uiStatus = DataAPI.GetUIStatus();

            if (string.IsNullOrEmpty(contentID) == false || string.IsNullOrEmpty(categoryID) == false)
            {
                ArtLog.E($"content {contentID} / category {categoryID} / requester : {requester}");
                if (DataAPI.GetContentItem(out Content content, contentID) == false)
                {
                    ArtLog.E("failed to GetContentItem : " + contentID);
                    // Content missing from the content DB but listed among wallpapers triggers one
                    // blueline DB refresh and retry; if the retry fails, or the id is not a
                    // wallpaper, the app exits.
                    if (DataAPI.GetWallpapers()?.Exists(item => item.ID == contentID) == true)
                    {
                        DataAPI.UpdateBluelineContentDB();
                        if (DataAPI.GetContentItem(out content, contentID) == false)
                        {
                            MainControlUtil.Exit(ScreenManagerAmbientappTerminateReason.RequestedByAnotherApp, ExitType.DefaultFocus);
                            return;
                        }
                    }
                    else
                    {
                        MainControlUtil.Exit(ScreenManagerAmbientappTerminateReason.RequestedByAnotherApp, ExitType.DefaultFocus);
                        return;
                    }
                }

                Category category = null;
                // Ambient content sent without a category id takes its default category; for all
                // other content the category id must resolve or the app exits.
                if (content.IsAmbientContentType() == true && string.IsNullOrEmpty(categoryID))
                {
                    DataAPI.GetDefaultCategory(out category, contentID);
                }
                else if (DataAPI.GetCategoryItem(out category, categoryID) == false)
                {
                    ArtLog.E("failed to GetCategoryItem : " + categoryID);
                    MainControlUtil.Exit(ScreenManagerAmbientappTerminateReason.RequestedByAnotherApp, ExitType.DefaultFocus);
                    return;
                }

                RequestFullScreen fullscreen = new RequestFullScreen(category, content, requester, RequestFullScreenType.GoArtMode, string.Empty, extraData);
                mainControl.StartWithLaunchContent(new EntranceInfo(EntranceType.FullArt, null, content, null), fullscreen);
            }
            else
            {
                // With no ids, only the FullArt status restarts the latest content. Navigation and
                // Slideshow exit with ForceLowerWindow, and any other status is only logged.
                if (uiStatus == AppUIStatus.FullArt)
                {
                    mainControl.StartWithLaunchLatestContent(new EntranceInfo(EntranceType.FullArt, null, null, null), requester, extraData);
                }
                else if (uiStatus == AppUIStatus.Navigation || uiStatus == AppUIStatus.Slideshow)
                {
                    // Navigation, voting, eventplus에서 delink 올 경우 content정보 없이 올 수도 있다.(현재 voting)
                    MainControlUtil.Exit(ScreenManagerAmbientappTerminateReason.RequestedByAnotherApp, ExitType.ForceLowerWindow);
                }
                else
                {
                    ArtLog.E($"impossible status {uiStatus}");
                }
            }
        }
    }
}
