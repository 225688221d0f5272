/*
 * Builds the option-button lists for a content grid: a text-button list for remove mode and an
 * icon-button row for the normal grid. GetDefaultOption decides which icon buttons apply from the
 * category type, DataAPI's partner info, the saved full-screen state and the current source list.
 * It hands every button the same select and focus handlers through CreateIconButton.
 * IsSupportSlideShow combines account state with a per-item check. IsCurrentSlideShowCategory
 * compares the saved full-screen category with the given one, so a running slideshow is offered as
 * Resume Play rather than Display All. Each call reads its inputs fresh from DataAPI and system
 * services.
 */
using System;
using System.Collections.Generic;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.TV.Service.SourceList;
using ArtAppTextResources;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// This class provide option data for grid view.
    /// </summary>
    class GridOptionData
    {
        static readonly int second = 1;
        static readonly int minute = 60 * second;  // 60
        static readonly int hour = 60 * minute;  // 3600
        static readonly int day = 24 * hour;      // 86400

        /// <summary>
        /// Returns two or three text buttons in a fixed order: Select All or Deselect All first,
        /// chosen by optionMode, then Delete Selected and Cancel. Any other mode value yields only
        /// the last two. All of them share the one select handler.
        /// </summary>
        internal List<OptionButton> GetRemoveOptions(GridOptionMode optionMode, OptionButton.OptionButtonSelectHandler handler)
        {
            List<OptionButton> options = new List<OptionButton>();

            if (optionMode == GridOptionMode.RemoveSelectAll)
            {
                options.Add(new OptionButton() { DisplayName = TextResourceHelper.GetText(TextTypes.SelectAll), Action = OptionAction.GridSelectAll, KPIName = "SelectAll", SelectHandler = handler });
            }
            else if (optionMode == GridOptionMode.RemoveDeselectAll)
            {
                options.Add(new OptionButton() { DisplayName = TextResourceHelper.GetText(TextTypes.DeselectAll), Action = OptionAction.GridDeselectAll, KPIName = "DeselectAll", SelectHandler = handler });
            }

            options.Add(new OptionButton() { DisplayName = TextResourceHelper.GetText(TextTypes.DeleteSelected), Action = OptionAction.GridDelete, KPIName = "DeleteSelected", SelectHandler = handler });
            options.Add(new OptionButton() { DisplayName = TextResourceHelper.GetText(TextTypes.Cancel), Action = OptionAction.GridCancel, KPIName = "Cancel", SelectHandler = handler });
            return options;
        }

        /// <summary>
        /// Works in two stages: the category type decides whether account state permits a
        /// slideshow, and then at least one entry of contentList must resolve through DataAPI and
        /// report IsSupportSlideShow. Example: a C_FAVORITE category with SSO login, whose items
        /// all fail GetContentItem, returns false. A null or empty list returns false even for
        /// C_MYPHOTOS.
        /// </summary>
        bool IsSupportSlideShow(Category category, List<string> contentList)
        {
            if (category == null)
            {
                ArtLog.E("category is null");
                return false;
            }

            bool supportSlideShow = false;

            // Read once up front, because each of the first three branches accepts an automatic
            // free trial.
            bool autoFreeTrial = DataAPI.IsAutoFreeTrialStatus();

            // Branch order matters. A C_STORE_CATEGORY with the FreeCollection dynamic type is
            // caught here and is also allowed in shop mode, so it never reaches the subscription
            // branch. A category whose dynamic type is Exhibition is caught by the next branch and
            // needs only SSO login or the trial.
            if ((category.CategoryType == "C_SAM_CATEGORY") || 
                ((category.CategoryType == "C_STORE_CATEGORY") && (((ContentCategory)category).DynamicType == ServerDefine.DynamicType.FreeCollection)))
            {
                supportSlideShow = autoFreeTrial || DataAPI.IsSSOLogin() || VconfKeyUtil.GetShopMode();
            }
            else if ((category.CategoryType == "C_FAVORITE") || (category.CategoryType == "C_PURCHASED") || (((ContentCategory)category).DynamicType == ServerDefine.DynamicType.Exhibition))
            {
                supportSlideShow = autoFreeTrial || DataAPI.IsSSOLogin();
            }
            else if ((category.CategoryType == "C_STORE_CATEGORY") || (category.CategoryType == "C_STORE_ARTIST"))
            {
                // Store categories and artists need an active subscription or the automatic free
                // trial.
                DataAPI.GetSubscribeStatus(out bool subscribeStatus);
                supportSlideShow = autoFreeTrial || subscribeStatus;
            }
            else if (category.CategoryType == "C_MYPHOTOS")
            {
                supportSlideShow = true;
            }


            // A category type that matches no branch leaves the flag false, so the content check
            // is skipped.
            if (supportSlideShow)
            {
                /* check content status */
                if (contentList != null && contentList.Count > 0)
                {
                    bool isValidateContent = false;
                    // Stops at the first item that DataAPI can find and that supports slideshow.
                    // Items it cannot find are passed over rather than failing the check.
                    for (int contentIndex = 0; contentIndex < contentList.Count; contentIndex++)
                    {
                        if (DataAPI.GetContentItem(out var contentInfo, contentList[contentIndex]))
                        {
                            if (contentInfo.IsSupportSlideshow())
                            {
                                isValidateContent = true;
                                break;
                            }
                        }
                    }
                    ArtLog.I($"isValidateContent = {isValidateContent}");
                    supportSlideShow = isValidateContent;
                }
                else
                {
                    ArtLog.E("contentList is null or empty");
                    supportSlideShow = false;
                }
            }

            ArtLog.E($"supportSlideShow: {supportSlideShow}, CategoryID: {category.CategoryID}, CategoryType: {category.CategoryType}, DynamicType:{category.DynamicType}");
            return supportSlideShow;
        }

        /// <summary>
        /// Builds the icon row in a fixed order: More Info, then Resume Play or Display All, then
        /// Delete, then Import. Returns null, not an empty list, when category is null. Example: a
        /// C_MYPHOTOS category that is the saved slideshow category, with one playable item, a
        /// source of type 53 and no partner info, gets Resume Play, Delete and Import.
        /// </summary>
        internal List<OptionButton> GetDefaultOption(Category category, List<string> contentList, OptionButton.OptionButtonSelectHandler handler, OptionButton.OptionButtonFocusGainedHandler focusGainedHandler, OptionButton.OptionButtonFocusLostHandler focusLostHandler)
        {
            if (category == null)
            {
                ArtLog.Exception(new Exception($"category is null"));
                return null;
            }
            List<OptionButton> options = new List<OptionButton>();

            // Fetched here for logging and for the null test that gates Resume Play.
            // IsCurrentSlideShowCategory reads the same info again on its own.
            DataAPI.GetFullScreenInfo(out var fullScreen);
            ArtLog.I($"fullScreen.Type:{fullScreen?.Type}, fullScreen.Category.CategoryID:{fullScreen?.Category?.CategoryID}, category?.CategoryID:{category?.CategoryID}");

            // More Info depends only on the boolean result; partnerInfo itself is not used further
            // here.
            bool isTopPartnerInfoDisplay = DataAPI.GetPartnerInfo(out var partnerInfo, category);

            ///check moreinfo 
            if (isTopPartnerInfoDisplay)
            {
                options.Add(CreateIconButton(GridIconButtonType.MoreInfo, handler, focusGainedHandler, focusLostHandler));
            }

            /// check displayAll and resumePlay
            if (fullScreen != null && IsCurrentSlideShowCategory(category) && IsSupportSlideShow(category, contentList))
            {
                // Resume Play and Display All exclude each other. Resume Play is chosen when the
                // saved full-screen state is a slideshow of this same category, otherwise Display
                // All when a slideshow is possible. When the first condition fails on its last
                // term, the else-if evaluates IsSupportSlideShow a second time.
                options.Add(CreateIconButton(GridIconButtonType.ResumePlay, handler, focusGainedHandler, focusLostHandler));
            }
            else if (IsSupportSlideShow(category, contentList))
            {
                options.Add(CreateIconButton(GridIconButtonType.DisplayAll, handler, focusGainedHandler, focusLostHandler));
            }

            /// add remove button
            if(category.CategoryType == "C_FAVORITE" || category.CategoryType == "C_MYPHOTOS")
            {
				// Only C_FAVORITE and C_MYPHOTOS categories get the Delete icon.
				options.Add(CreateIconButton(GridIconButtonType.Delete, handler, focusGainedHandler, focusLostHandler));
            }

            ///check import button
            if (category.CategoryType == "C_MYPHOTOS")
            {
                // The import button is added only if some source entry has sourceType 53. A null
                // or empty list adds nothing.
                Tizen.TV.Service.SourceList.SourceList.GetSourceList(out List<SourceItem> sourceList);
                if (sourceList != null && sourceList.Count > 0)
                {
                    bool IsUSBConnected = sourceList.Exists(item => item.sourceType == 53);
                    if (IsUSBConnected)
                    {
                        ArtLog.E("add usb");
                        options.Add(CreateIconButton(GridIconButtonType.ImportFromStorageDevice, handler, focusGainedHandler, focusLostHandler));
                    }
                }
            }

            return options;
        }

        /// <summary>
        /// Keys for CreateIconButton, each of which maps to one label, action, icon and KPIName.
        /// </summary>
        private enum GridIconButtonType
        {
            DisplayAll,
            ResumePlay,
            MoreInfo,
            Delete,
            ImportFromStorageDevice
        }

        /// <summary>
        /// Every button shares the three handlers and has AutoPlayTTS off, and the switch then
        /// fills in its label, action, icon path and KPIName. Display All and Resume Play both
        /// carry SaveFullScreenType.SlideShow in ExtraData. An unexpected type is logged, and a
        /// button is still returned with those fields left unset.
        /// </summary>
        private OptionButton CreateIconButton(GridIconButtonType type, OptionButton.OptionButtonSelectHandler handler, OptionButton.OptionButtonFocusGainedHandler focusGainedHandler, OptionButton.OptionButtonFocusLostHandler focusLostHandler)
        {
            OptionButton iconButton = new OptionButton();
            iconButton.SelectHandler = handler;
            iconButton.FocusGainedHandler = focusGainedHandler;
            iconButton.FocusLostHandler = focusLostHandler;
            iconButton.AutoPlayTTS = false;

            switch (type)
            {
                case GridIconButtonType.DisplayAll:
                    iconButton.DisplayName = TextResourceHelper.GetText(TextTypes.DisplayAll);
                    iconButton.Action = OptionAction.GridStartSlideShow;
                    iconButton.ExtraData = SaveFullScreenType.SlideShow;           // full screen type
                    iconButton.IconPath = UIUtil.GetResourcePath("lifestyle_i_display_all.svg");
                    iconButton.KPIName = "SlideShow";
                    break;
                case GridIconButtonType.ResumePlay:
                    iconButton.DisplayName = TextResourceHelper.GetText(TextTypes.ResumePlay);
                    iconButton.Action = OptionAction.GridResumeSlideShow;            // Resume SlideShow same with StartSlideshow action
                    iconButton.IconPath = UIUtil.GetResourcePath("lifestyle_i_resume.svg");
                    iconButton.ExtraData = SaveFullScreenType.SlideShow;           // full screen type
                    iconButton.KPIName = "ResumeSlideShow";
                    break;
                case GridIconButtonType.MoreInfo:
                    iconButton.DisplayName = TextResourceHelper.GetText(TextTypes.MoreInfo);
                    iconButton.Action = OptionAction.GridMoreInfo;
                    iconButton.IconPath = UIUtil.GetResourcePath("lifestyle_i_more_info.svg");
                    iconButton.KPIName = "MoreInfo";
                    break;
                case GridIconButtonType.Delete:
                    iconButton.DisplayName = TextResourceHelper.GetText(TextTypes.Delete);
                    iconButton.Action = OptionAction.GridShowDeleteOption;
                    iconButton.IconPath = UIUtil.GetResourcePath("lifestyle_i_delete.svg");
                    iconButton.KPIName = "Delete";
                    break;
                case GridIconButtonType.ImportFromStorageDevice:
                    iconButton.DisplayName = TextResourceHelper.GetText(TextTypes.ImportFromStorageDevice);
                    iconButton.Action = OptionAction.GridImportFromUSB;
                    iconButton.IconPath = UIUtil.GetResourcePath("lifestyle_i_usb_import.svg");
                    iconButton.KPIName = "ImportFromStorageDevice";
                    break;
                default:
                    ArtLog.Exception(new Exception("Invalid icon button type!!"));
                    break;
            }

            return iconButton;
        }

        /// <summary>
        /// True only when the full-screen info can be read, is not null, names the same CategoryID
        /// and is a slideshow type. category must be non-null, because its CategoryID is read
        /// without a check.
        /// </summary>
        internal bool IsCurrentSlideShowCategory(Category category)
        {
            bool isCurrentSlideShowCategory = false;

            /// get current info
            if (DataAPI.GetFullScreenInfo(out SaveFullScreen saveFullScreen) == false)
            {
                ArtLog.E("fail to get fullscreen info");
                return false;
            }
            if(saveFullScreen == null)
            {
                ArtLog.E($"saveFullScreen is null");
                return false;
            }

            // A saved state without a category yields a null ID here instead of throwing.
            if (saveFullScreen.Category?.CategoryID == category.CategoryID &&
                     saveFullScreen.IsSlideShowType() == true)
            {
                isCurrentSlideShowCategory = true;
            }
            return isCurrentSlideShowCategory;
        }
    }
}
