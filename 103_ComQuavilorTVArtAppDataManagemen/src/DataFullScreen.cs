/*
 * Reads, validates and stores what the TV shows full screen: a single artwork or a category
 * slideshow, plus the slideshow interval, a rollback entry, a preview request and a content entry
 * for uneditable mode. Each record is a SaveFullScreen or RequestFullScreen, serialized to JSON in
 * a preference key and parsed back on read. Readers follow the same path: parse the stored entry,
 * check it against files on disk, the database and purchase or login state, and drop back to a
 * default artwork chosen by lifestyle type and model capability when a check fails. Writers blank
 * MasterKeyID and Path before saving, and the readers fill them in again from Config paths. An
 * empty string in the fullscreen key counts as nothing saved.
 */
using System;
using System.Collections.Generic;
using ArtAppTextResources;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class DataFullScreen
    {
        #region Singleton
        /// <summary>
        /// Created once, eagerly; GetValidFullScreenInfo reads through this instance rather than
        /// the current one.
        /// </summary>
        public static DataFullScreen Instance { get; } = new DataFullScreen();
        #endregion
        #region constants

        /// <summary>
        /// Time units; Hour and Day match entries in CommonDurationDatas (3600 and 86400), and
        /// 604800 is seven Days.
        /// </summary>
        private const int Minute = 60;
        private const int Hour = 3600;
        private const int Day = 86400;

        /// <summary>
        /// Default slideshow interval for models that are not 8G flash frames;
        /// GetSlidshowDurationDatas also puts it at the front of the allowed list on those models.
        /// </summary>
        private const int Default16GInterval = 180;
        /// <summary>
        /// Default for 8G flash frames; it is already in CommonDurationDatas, so the default always
        /// passes IsValidSlideshowDurationValue.
        /// </summary>
        private const int Default8GInterval = 900;
        /// <summary>
        /// Intervals allowed on every model. Callers only ever get a copy, so this list itself is
        /// never changed.
        /// </summary>
        private readonly List<int> CommonDurationDatas = new List<int> {900, 3600, 43200, 86400, 604800};

        #endregion

        #region constructor

        internal DataFullScreen()
        {
        }

        #endregion

        #region internal method

        #region Preference info

        internal bool SetSlideShowType(SlideShowType type)
        {
            ArtLog.I.Invoke($"type: {type}");

            // Stored as the enum name, which GetSlideShowType parses back with Enum.TryParse.
            return PreferenceUtil.SetPreference(PreferenceKeyDefine.ArtSlideShowType, type.ToString());
        }

        internal void GetSlideShowType(out SlideShowType type)
        {
            PreferenceUtil.GetPreference(PreferenceKeyDefine.ArtSlideShowType, out var typeInfo);
            // A missing, empty or unknown stored name falls back to Normal.
            if (!Enum.TryParse(typeInfo, out type))
            {
                type = SlideShowType.Normal;
            }

            ArtLog.E.Invoke($"{typeInfo} {type}");
        }

        internal bool SetSlideShowInterval(int interval)
        {
            ArtLog.I.Invoke($"interval: {interval}");

            return PreferenceUtil.SetPreference(PreferenceKeyDefine.ArtSlideShowInterval, interval.ToString());
        }

        internal void GetSlideShowInterval(out int interval)
        {
            // The fallback for this model. It is in the allowed list, so it also survives the
            // check further down.
            var defaultInterval = Config.IsFrame8GFlash ? Default8GInterval : Default16GInterval;
            interval = defaultInterval;

            // A positive test value in vconf wins over everything and returns at once, so it is
            // not checked against the allowed durations.
            if (VconfKeyUtil.GetVconfInt("db/art-app/slideshow_test_interval", out var testInterval) && testInterval > 0)
            {
                ArtLog.I.Invoke($"testInterval: {testInterval}");
                interval = testInterval;
                return;
            }

            // If no preference is stored, interval keeps the model default set above.
            if (PreferenceUtil.GetPreference(PreferenceKeyDefine.ArtSlideShowInterval, out var settingValue))
            {
                NumericUtil.TryParse(settingValue, out interval);
            }

            // Any value not in the allowed list is replaced. Example: a stored 180 is kept on a
            // 16G model, where the list begins with 180, but becomes 900 on an 8G model.
            if (interval <= 0 || !IsValidSlideshowDurationValue(interval))
            {
                interval = defaultInterval;
            }

            ArtLog.I.Invoke($"interval: {interval}");
        }

        internal void GetSlidshowDurationDatas(out List<int> durations)
        {
            // Builds a fresh copy each call, so callers can change the result without touching
            // CommonDurationDatas.
            durations = new List<int>(CommonDurationDatas);
            ArtLog.I.Invoke($"Config.IsFrame8GFlash: {Config.IsFrame8GFlash}");
            if (!Config.IsFrame8GFlash)
            {
                // On models that are not 8G the result is [180, 900, 3600, 43200, 86400, 604800];
                // on 8G models 180 is left out.
                durations.Insert(0, Default16GInterval);
            }
        }

        /// <summary>
        /// True only for an exact match in the model's duration list, which is rebuilt on every
        /// call.
        /// </summary>
        internal bool IsValidSlideshowDurationValue(int settingValue)
        {
            GetSlidshowDurationDatas(out var durations);
            if (!durations.Contains(settingValue))
            {
                ArtLog.E.Invoke($"Invalid setting time : {settingValue}");
                return false;
            }

            return true;
        }

        internal bool ResetFullScreenInfo(string deletedFullscreenContentID, string deletedFullscreenCategoryID = null)
        {
            // Clears the current fullscreen: deletes the stored image, blanks the saved info,
            // drops the deleted items from recent, and then notifies either the UI or mobile
            // listeners.
            ArtLog.I.Invoke($"================  detete fullscreen file : {Config.Path.Fullscreen} ,  {Config.Path.FullScreenInfo}");

            StorageControl.Instance.DeleteFile(Config.Path.Fullscreen);
            // FullScreen with null content fails the validity test in SetFullScreenInfo, so an
            // empty string is stored, and readers then fall back to the default.
            var result =
                SetFullScreenInfo(SaveFullScreenType.FullScreen, null, null, 0, PanelInfo.CurrentRotation);
            // Either ID may be null; the category ID is null unless the caller passes one.
            DataRecent.Instance.DeleteRecentItemByCategoryID(deletedFullscreenCategoryID);
            DataRecent.Instance.DeleteRecentItemByContentID(deletedFullscreenContentID);

            Singleton<HomeDataManager>.GetInstance()
                .RequestUpdateFrameRecentContent();

            // While the fullscreen UI is showing, an in-app event carries the deleted IDs.
            // Otherwise a broadcast announces the default fullscreen image with no matte.
            if (AppUIStatus.FullScreen == ArtScreenAPI.GetUIStatus())
            {
                ArtLog.E.Invoke($"SendEvent[DeletedFullscreen] CategoryID({deletedFullscreenCategoryID}), ContentID({deletedFullscreenContentID})");

                var eventInfo = new DataEventMessage();
                eventInfo.AddItem("categoryID", deletedFullscreenCategoryID);
                eventInfo.AddItem("contentID", deletedFullscreenContentID);
                DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.DeletedFullscreen, eventInfo));
            }
            else
            {
                IoTServerControl.Instance.SendBroadcast(MobileBroadcastEvent.GetBroadcastImageSelected(Config.Path.DefaultFullscreen, "none", MatteControl.defaultMatteType, "No"));
            }

            return result;
        }

        internal void CancelSlideshow()
        {
            // GetSaveFullScreenInfo may return the default info. On Frame models that default is a
            // slideshow, so this can also turn the default slideshow into a single image.
            GetSaveFullScreenInfo(out var info, out var isDefault);
            if (info?.IsSlideShowType() == true)
            {
                ArtLog.I.Invoke(
                    $"================ SetFullScreenInfo  : {SaveFullScreenType.FullScreen}, {info.Category?.CategoryID}");
                // Saves the same category and content as a single image. A zero time with
                // FullScreen type does not pick up the old slideshow time.
                SetFullScreenInfo(SaveFullScreenType.FullScreen, info.Category, info.Content, 0, info.RotationInfo);
            }
        }

        /// <summary>
        /// Picks the default artwork. Frame models get a built-in slideshow item that needs no
        /// database; other lifestyles look up a fixed content item, chosen by model capability.
        /// </summary>
        internal bool GetDefaultFullScreenInfo(out Content content, out Category category, out SaveFullScreenType type)
        {
            content = null;
            category = null;
            type = SaveFullScreenType.FullScreen;

            // On Frame this always succeeds, because GetDefaultFrameFullscreen builds the content
            // and category in memory.
            if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.Frame)
            {
                type = SaveFullScreenType.SlideShow;
                GetDefaultFrameFullscreen(out content, out category);
                return true;
            }

            try
            {
                var isGetDefaultFullscreen = false;

                // Without a usable database no lookup is tried, and the method returns false after
                // logging.
                var isExecutable = DBControl.Instance.IsExecutable();
                if (isExecutable)
                {
                    // The branches are checked in order, so a Serif model never reaches the
                    // ambient checks, and the Luxo branch is only reached by models that support
                    // ambient lite.
                    if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.Serif)
                    {
                        isGetDefaultFullscreen = DBControl.Instance.GetContentItem(out content, "3201812017568");
                    }
                    else if (!SystemInfoUtil.IsAmbientLiteSupport)
                    {
                        isGetDefaultFullscreen = DBControl.Instance.GetContentItem(out content, "3201807016696");
                    }
                    else if (SystemInfoUtil.IsAmbientLuxoSupport)
                    {
                        // This branch looks up the item by source storage and source ID rather
                        // than by content ID.
                        isGetDefaultFullscreen =
                            DBControl.Instance.GetContentItemBySourceStorageAndSourceID(out content, "FTV", "2021_LUXO_Butterfly");
                    }
                    else if (!SystemInfoUtil.IsSupportOcfTvThing)
                    {
                        isGetDefaultFullscreen = DBControl.Instance.GetContentItem(out content, "3202208028275");
                    }
                    else
                    {
                        isGetDefaultFullscreen = DBControl.Instance.GetContentItem(out content, "3201909019150");
                    }
                }

                // Success needs a found content item. The category can still come back null from
                // GetDefaultCategory and true is returned anyway.
                if (isGetDefaultFullscreen && content != null)
                {
                    DataCategory.Instance.GetDefaultCategory(out category, content.ContentID, false);
                    ArtLog.E.Invoke($"[{content.ContentID}][{category?.CategoryID}] {category?.CategoryType}");
                    return true;
                }

                ArtLog.E.Invoke($"GetDefaultFullScreenContent ({isGetDefaultFullscreen}) : " +
                                $"IsInitialized({DataManager.Instance.IsInitialized}), dbIsExecutable({isExecutable}) ");
            }
            catch (Exception e)
            {
                ArtLog.E.Invoke(e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Wraps the default artwork in a SaveFullScreen with zero slideshow time and the current
        /// rotation. isDefaultContent is set to true even when no default can be found.
        /// </summary>
        private bool GetDefaultFullScreen(out SaveFullScreen info, out bool isDefaultContent)
        {
            isDefaultContent = true;

            if (GetDefaultFullScreenInfo(out var content, out var category, out var type))
            {
                info = new SaveFullScreen(type, category, content, 0, PanelInfo.CurrentRotation);

                var defaultfullscreen = LifestyleCapability.Instance.IsDisneyCollaborationSupported() ?
                    Config.Path.DisneyDefaultFullscreenComposedPortrait : Config.Path.DefaultFullscreenComposedPortrait;
                // In Landscape or PortraitReverse the prebuilt composed portrait image is shown;
                // in the other rotations the content's own image path is used.
                info.Path = info.RotationInfo == PanelInfo.RotationState.Landscape
                                || info.RotationInfo == PanelInfo.RotationState.PortraitReverse ? defaultfullscreen : content.ImagePath;

                ArtLog.E.Invoke($"isDefaultContent true:{PanelInfo.CurrentRotation},{info.RotationInfo},{info.Path},{content}");
                return true;
            }

            info = null;
            return false;
        }

        internal bool GetDefaultFrameFullscreen(out Content content, out Category category)
        {
            // The collaboration artwork is used only when the capability is on and all three of
            // its files exist. A missing file falls back to the standard built-in artwork.
            if (LifestyleCapability.Instance.IsDisneyCollaborationSupported() &&
                System.IO.File.Exists(Config.Path.DisneyDefaultFullscreen) &&
                System.IO.File.Exists(Config.Path.DisneyDefaultSmallThumbnail) &&
                System.IO.File.Exists(Config.Path.DisneyDefaultFullscreenComposedPortrait))
            {
                content = new Content
                {
                    ContentID = DisneyDefaultFullScreenContentID,
                    ArtistName = Resources.TV_SID_ARTSTORE_CDAPR_CATEGORY_WALT_DISNEY_ANIMATION_STUDIOS,
                    Title = Resources.TV_SID_ARTSTORE_CDAPR_TITLE_THE_PRINCE_AND_THE_PAUPER,
                    ImagePath = Config.Path.DisneyDefaultFullscreen,
                    SmallThumbnailPath = Config.Path.DisneyDefaultSmallThumbnail,
                    MatteType = "none",
                    PortraitMatteType = MatteControl.defaultMatteType,
                    MasterKeyID = SecurityDefine.MasterKeyID,
                    ContentKey = SecurityDefine.DisneyDefaultContentKey,
                    ContentType = ContentDefine.ContentType.Preinstall
                };
            }
            else
            {
                content = new Content
                {
                    ContentID = DefaultFullScreenContentID,
                    ArtistName = Resources.TV_SID_FRAME_DAVID_BURDENY,
                    Title = Resources.TV_SID_FRAME_SALTERN_STUDY_19_GREAT_SALT_LAKE_UT_2015,
                    ImagePath = Config.Path.DefaultFullscreen,
                    SmallThumbnailPath = Config.Path.DefaultSmallThumbnail,
                    MatteType = "none",
                    PortraitMatteType = MatteControl.defaultMatteType,
                    MasterKeyID = SecurityDefine.MasterKeyID,
                    ContentKey = SecurityDefine.DefaultContentKey,
                    ContentType = ContentDefine.ContentType.Preinstall
                };
            }

            // A made-up category whose ID and type are both DefaultFullScreenCategoryID.
            // HasPermissionFullScreen always allows a slideshow of this category.
            category = new Category();
            category.CategoryID = DefaultFullScreenCategoryID;
            category.CategoryOrder = 1;
            category.CategoryType = DefaultFullScreenCategoryID;
            category.Description = "";
            category.DynamicType = "free_collection";
            category.EnglishName = "Default Artworks";
            category.LanguageCode = "";
            category.LinkID = "";
            category.CategoryName = Resources.TV_SID_HOMELS_CCSEP_DEFAULT_ARTWORKS;
            category.NameType = "SID";
            category.NumOfContent = 0;
            category.ParentID = "NONE";
            category.ServerUpdated = false;
            category.SubCategoryType = ServerDefine.SubCategoryType.Normal;
            category.URL = "";
            category.CategoryVersion = "1970-01-01 00:00:00";

            // Always returns true, because both outputs are built in memory.
            ArtLog.E.Invoke($"[{content.ContentID}][{category?.CategoryID}] {category?.CategoryType}");
            return true;
        }

        /// <summary>
        /// Reads the saved fullscreen JSON. Info can stay set to the parsed object even when false
        /// is returned, for example when the image file is missing, so callers must check the
        /// result before using info.
        /// </summary>
        public bool GetPreferenceFullScreenInfo(out SaveFullScreen info)
        {
            info = null;
            try
            {
                PreferenceUtil.GetPreference(PreferenceKeyDefine.ArtFullScreenData, out string result);
                if (!string.IsNullOrEmpty(result))
                {
                    ArtLog.E.Invoke($"GetFullScreenInfo : {result}");
                    info = JsonConvert.DeserializeObject<SaveFullScreen>(result);
                    if (info == null)
                    {
                        ArtLog.E.Invoke("info is null");
                        return false;
                    }

                    // Ambient content has no stored image, so it is accepted without the file
                    // check, and its Path and MasterKeyID keep the blank values they were saved
                    // with.
                    if (info.Content?.IsAmbientContentType() == true)
                    {
                        ArtLog.I.Invoke("Ambient content");
                        return true;
                    }

                    // Path was blanked when saved; here it points back to the fixed fullscreen
                    // file, and only if that file exists.
                    if (System.IO.File.Exists(Config.Path.Fullscreen))
                    {
                        info.MasterKeyID = SecurityDefine.MasterKeyID;
                        info.Path = Config.Path.Fullscreen;
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.E.Invoke(e.ToString());
            }

            return false;
        }

        /// <summary>
        /// Same as GetSaveFullScreenInfo, but CheckFullScreenValidation may then swap the result
        /// for the default. Success needs a non-empty content ID, so a default that fails to load
        /// gives false.
        /// </summary>
        public bool GetValidFullScreenInfo(out SaveFullScreen info, out bool isDefault)
        {
            Instance.GetSaveFullScreenInfo(out info, out isDefault);
            CheckFullScreenValidation(ref info);
            if (info != null && info.Content != null && !string.IsNullOrEmpty(info.Content.ContentID))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the saved rollback entry only if its content ID is still in the content data.
        /// Any other case, including a parse exception, returns the default artwork instead.
        /// </summary>
        public bool GetRollbackScreenInfo(out SaveFullScreen info, out bool isDefault)
        {
            try
            {
                PreferenceUtil.GetPreference(PreferenceKeyDefine.ArtRollbackContentData, out string result);
                ArtLog.E.Invoke($"value : {result}");
                if (!string.IsNullOrEmpty(result))
                {
                    // SetRollbackScreenInfo saved Path as an empty string, so the info returned
                    // here has an empty Path.
                    info = JsonConvert.DeserializeObject<SaveFullScreen>(result);
                    if (!string.IsNullOrEmpty(info?.Content?.ContentID))
                    {
                        if (DataContent.Instance.GetContentItem(out var _, info.Content.ContentID))
                        {
                            isDefault = false;
                            return true;
                        }
                    }

                    ArtLog.E.Invoke($"Rollback content({info?.Content?.ContentID}) doesn't exist in DB.");
                }
            }
            catch (Exception e)
            {
                ArtLog.E.Invoke(e.ToString());
            }

            // Reached on every failure; isDefault is then set by GetDefaultFullScreen.
            return GetDefaultFullScreen(out info, out isDefault);
        }

        internal bool GetTlogContent(out Content content)
        {
            // Takes the first content item with the "tlog" attribute, or null if there is none.
            // The result is always true, so callers must test content.
            DBControl.Instance.GetContentsByAttribute(out var contentList, "tlog");
            content = (contentList.Count > 0) ? contentList[0] : null;

            ArtLog.E.Invoke($"Tlog Content is : {content?.ContentID}, app id : {content?.AppID}");

            return true;
        }

        /// <summary>
        /// Picks content in this order: tlog content on models that support it, then the stored
        /// uneditable-mode entry, then the general lookup for the lifestyle. isDefault stays false
        /// unless that last lookup sets it.
        /// </summary>
        public bool GetFullScreenInfoAtUnEditableMode(out SaveFullScreen info, out bool isDefault)
        {
            bool result = false;

            try
            {
                isDefault = false;
                // GetTlogContent always returns true, so the content itself decides whether this
                // branch is taken on tlog-capable models.
                if (SystemInfoUtil.IsTlogSupport && GetTlogContent(out Content tlogContent) && tlogContent != null)
                {
                    // Tlog content gets no category and empty key and path fields.
                    info = new SaveFullScreen(SaveFullScreenType.FullScreen, null, tlogContent, 0, PanelInfo.CurrentRotation)
                    {
                        MasterKeyID = string.Empty,
                        Path = string.Empty
                    };
                    return true;
                }

                // The uneditable entry is not checked against files or the database; non-null
                // content is enough.
                if (GetPreferenceFullScreenInfoAtUnEditableMode(out info))
                {
                    if (info?.Content != null)
                    {
                        return true;
                    }
                }

                ArtLog.E.Invoke($"content id : {info?.Content?.ContentID}, type :{info?.Content?.ContentType} ");
            }
            catch (Exception e)
            {
                ArtLog.E.Invoke($"failed to load! {e}");
            }

            // Reached after a failure or an exception. Frame models use the saved fullscreen;
            // other lifestyles use the rollback entry.
            if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.Frame)
            {
                result = DataAPI.GetFullScreenInfo(out info, out isDefault);
            }
            else
            {
                result = DataAPI.GetRollbackScreenInfo(out info, out isDefault);
            }

            return result;
        }

        /// <summary>
        /// Returns the saved fullscreen if it parses, its file or ambient type checks out, and the
        /// content passes the permission check. Otherwise it returns the default, with isDefault
        /// true.
        /// </summary>
        public bool GetSaveFullScreenInfo(out SaveFullScreen info, out bool isDefault)
        {
            try
            {
                isDefault = false;
                if (GetPreferenceFullScreenInfo(out info))
                {
                    // The null check guards HasPermissionFullScreen, which reads content members
                    // without testing for null.
                    if (info.Content != null && HasPermissionFullScreen(info.Content, info.Category, info.IsSlideShowType()))
                    {
                        return true;
                    }
                    
                    ArtLog.E.Invoke($"content id : {info.Content?.ContentID}, type :{info.Content?.ContentType} ");
                }

                return GetDefaultFullScreen(out info, out isDefault);
            }
            catch (Exception e)
            {
                ArtLog.E.Invoke($"failed to load! {e}");
                return GetDefaultFullScreen(out info, out isDefault);
            }
        }

        /// <summary>
        /// Checks info in place and replaces it with the default when it no longer holds. Null
        /// info, or a data manager not yet initialized, leaves info as it is.
        /// </summary>
        public void CheckFullScreenValidation(ref SaveFullScreen info)
        {
            if (info == null)
            {
                ArtLog.I.Invoke("info is null");
                return;
            }

            try
            {
                ArtLog.E.Invoke($"IsInitialized: {DataManager.Instance.IsInitialized}");
                if (!DataManager.Instance.IsInitialized)
                {

                    ArtLog.I.Invoke("IsInitialized is false");
                    return;
                }

                // Every failed check throws, so all failures end in the single fallback inside
                // catch.
                if (info.IsSlideShowType())
                {
                    if (info.Category == null)
                    {
                        throw new Exception("SlideShow info category null");
                    }

                    // The category must still exist and have content. Its fresh database copy
                    // replaces the stored one.
                    if (!DataCategory.Instance.GetCategoryItem(out var category, info.Category.CategoryID) ||
                        category == null || category.NumOfContent == 0)
                    {
                        throw new Exception("SlideShow GetCategoryItem error");
                    }

                    info.Category = category;

                    // A slideshow keeps its stored content only if that content still exists;
                    // otherwise the category's representative content takes its place. Slideshows
                    // get no image-file check.
                    if (info.Content == null || string.IsNullOrEmpty(info.Content.ContentID) ||
                        !DBControl.Instance.GetContentItem(out _, info.Content.ContentID))
                    {
                        if (!string.IsNullOrEmpty(category.RepresentativeContentID)
                            && DBControl.Instance.GetContentItem(out var content, category.RepresentativeContentID)
                        ) {
                            info.Content = content;
                        } else {
                            throw new Exception("SlideShow invalid Content");
                        }
                    }
                }
                else
                {
                    // Ambient content passes without any file or database check.
                    if (info.Content?.IsAmbientContentType() == true)
                    {
                        ArtLog.I.Invoke(" ambient content app");
                        return;
                    }
                    else if (string.IsNullOrEmpty(info.Content?.ContentID) ||
                        info.Content?.ContentID == "-1" ||
                        !System.IO.File.Exists(info.Path) ||
                        !DBControl.Instance.GetContentItem(out var content, info.Content.ContentID) ||
                        content == null)
                    {
                        throw new Exception("invalid content");
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.E.Invoke(e.ToString());
                // The result is ignored; if the default lookup fails, content is null and the path
                // below is left null for rotations that use the content's image.
                GetDefaultFullScreenInfo(out var content, out var category, out var type);
                // Builds the same default info as GetDefaultFullScreen, even when the default
                // lookup failed.
                info = new SaveFullScreen(type, category, content, 0, PanelInfo.CurrentRotation);

                var defaultfullscreen = LifestyleCapability.Instance.IsDisneyCollaborationSupported() ?
                    Config.Path.DisneyDefaultFullscreenComposedPortrait : Config.Path.DefaultFullscreenComposedPortrait;
                info.Path = info.RotationInfo == PanelInfo.RotationState.Landscape
                                || info.RotationInfo == PanelInfo.RotationState.PortraitReverse ?
                                defaultfullscreen : content?.ImagePath;
            }
        }

        /// <summary>
        /// Converts the default artwork into a request from the UI, with an empty path. When no
        /// default is found, the output is null and the result is false.
        /// </summary>
        public bool GetDefaultRequestFullscreen(out RequestFullScreen fullscreenInfo)
        {
            var result = GetDefaultFullScreenInfo(out var content, out var category, out var type);
            fullscreenInfo = result ? new RequestFullScreen(category, content,
                FullScreenRequester.UI, ConvertFullScreeType(type), string.Empty, null, -1) : null;

            ArtLog.I.Invoke($"{content?.ContentID}/{category?.ContentID}/{fullscreenInfo?.Type}");

            return result;
        }

        /// <summary>
        /// Saves the fullscreen choice as JSON with blank key and path fields. A slideshow needs a
        /// category and a single image needs content; any other mix stores an empty string, which
        /// clears the saved choice.
        /// </summary>
        internal bool SetFullScreenInfo(SaveFullScreenType type, Category category, Content content, long slideShowSettingTime,
            PanelInfo.RotationState rotationState)
        {
            try
            {
                ArtLog.E.Invoke($"1. ArtFullScreenType({type}), CategoryID({category?.CategoryID}), ContentID({content?.ContentID}), slideShowSettingTime({slideShowSettingTime}), rotationState({rotationState})");

                var info = string.Empty;
                if ((type == SaveFullScreenType.SlideShow && category != null) ||
                    (type == SaveFullScreenType.FullScreen && content != null))
                {
                    // Ambient content skips the slideshow-time carry-over. On
                    // ambient-slideshow-only models it is always saved as a slideshow.
                    if (content?.IsAmbientContentType() == true)
                    {
                        if (SystemInfoUtil.IsAmbientSlideShowOnlySupport)
                        {
                            type = SaveFullScreenType.SlideShow;
                        }
                    }
                    else if (slideShowSettingTime == 0)
                    {
                        // A zero time when the same category's slideshow is saved again keeps the
                        // old start time. Example: the saved slideshow of category A has time
                        // 1000; saving A again with 0 stores 1000, while saving category B stores
                        // 0.
                        GetPreferenceFullScreenInfo(out var previousInfo);
                        ArtLog.I.Invoke(
                            $"2. previousInfo.Type:{previousInfo?.Type}, type: {type}/ previousInfo.Category.CategoryID:{previousInfo?.Category?.CategoryID}, category.CategoryID: {category?.CategoryID}");

                        if (previousInfo != null && previousInfo.Type == SaveFullScreenType.SlideShow &&
                            type == SaveFullScreenType.SlideShow)
                        {
                            // category cannot be null here, because a SlideShow type only passes
                            // the validity test above with a category.
                            if (previousInfo.Category?.CategoryID == category.CategoryID)
                            {
                                slideShowSettingTime = previousInfo.SlideShowSetTime;
                                ArtLog.I.Invoke(
                                    $"3. Update previous SlideShowSetTime:{previousInfo.SlideShowSetTime}");
                            }
                        }
                    }

                    var fullScreenInfo = new SaveFullScreen(type, category, content, slideShowSettingTime,
                        rotationState)
                    {
                        MasterKeyID = string.Empty,
                        Path = string.Empty
                    };

                    info = JsonConvert.SerializeObject(fullScreenInfo);
                }

                ArtLog.E.Invoke(info ?? "");

                // Also runs on the invalid-input path, so the stored entry is overwritten with an
                // empty string.
                return PreferenceUtil.SetPreference(PreferenceKeyDefine.ArtFullScreenData, info);
            }
            catch (Exception e)
            {
                ArtLog.E.Invoke($"{e}");
                return false;
            }

        }

        /// <summary>
        /// Saves the rollback entry with no validity test. Path is blank, which
        /// GetRollbackScreenInfo does not fill in.
        /// </summary>
        internal bool SetRollbackScreenInfo(SaveFullScreenType type, Category category, Content content,
            long slideShowSettingTime, PanelInfo.RotationState rotationState)
        {
            var info = string.Empty;
            var fullScreenInfo = new SaveFullScreen(type, category, content, slideShowSettingTime, rotationState)
            {
                MasterKeyID = string.Empty,
                Path = string.Empty
            };
            info = JsonConvert.SerializeObject(fullScreenInfo);
            return PreferenceUtil.SetPreference(PreferenceKeyDefine.ArtRollbackContentData, info);
        }

        internal bool SetPreviewFullScreenInfo(RequestFullScreen fullScreenInfo)
        {
            ArtLog.E.Invoke($"{fullScreenInfo}");

            // Stored as given; GetPreviewFullScreenInfo only accepts it while the preview image
            // file exists.
            var info = JsonConvert.SerializeObject(fullScreenInfo);

            return PreferenceUtil.SetPreference(PreferenceKeyDefine.ArtPreviewFullScreenData, info);
        }

        /// <summary>
        /// Stamps the saved fullscreen with the current Unix time in seconds. Nothing is written
        /// when nothing is saved or the JSON parses to null; exceptions are logged and dropped.
        /// </summary>
        internal void UpdateFullScreenSlideShowSetTime()
        {
            try
            {
                ArtLog.I.Invoke("+");
                PreferenceUtil.GetPreference(PreferenceKeyDefine.ArtFullScreenData, out var result);
                if (!string.IsNullOrEmpty(result))
                {
                    var info = JsonConvert.DeserializeObject<SaveFullScreen>(result);
                    if (info != null)
                    {
                        var time = DateTimeOffset.Now.ToUnixTimeSeconds();
                        info.SlideShowSetTime = time;
                        ArtLog.E.Invoke($"UpdateSlideShowSetTime({time})");

                        var fullScreenInfo = JsonConvert.SerializeObject(info);

                        PreferenceUtil.SetPreference(PreferenceKeyDefine.ArtFullScreenData, fullScreenInfo);
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.E.Invoke(e.ToString());
            }
        }

        /// <summary>
        /// Needs both the stored request and the preview image file, and the parsed request must
        /// have content. Every failure, including an exception, ends with null info and false.
        /// </summary>
        internal bool GetPreviewFullScreenInfo(out RequestFullScreen info)
        {
            try
            {
                PreferenceUtil.GetPreference(PreferenceKeyDefine.ArtPreviewFullScreenData, out var result);
                if (!string.IsNullOrEmpty(result) && System.IO.File.Exists(Config.Path.FullscreenPreview))
                {
                    ArtLog.E.Invoke($"GetPreviewFullScreenInfo : {result}");
                    info = JsonConvert.DeserializeObject<RequestFullScreen>(result);
                    if (info != null && info.Content != null)
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.E.Invoke(e.ToString());
            }

            info = null;
            return false;
        }

        /// <summary>
        /// Turns the current choice into a UI request. Frame models use the validated saved
        /// fullscreen; other lifestyles use the rollback entry, whose Path is empty.
        /// </summary>
        internal bool GetLatestRequestFullScreenInfo(out RequestFullScreen fullScreenInfo)
        {
            fullScreenInfo = null;

            SaveFullScreen saveFullScreen = null;

            if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.Frame)
            {
                if (!GetValidFullScreenInfo(out saveFullScreen, out _) || saveFullScreen == null)
                {
                    ArtLog.E.Invoke("Failed to get fullscreen info");
                    return false;
                }
            }
            else
            {
                if (!GetRollbackScreenInfo(out saveFullScreen, out _) || saveFullScreen == null)
                {
                    ArtLog.E.Invoke("Failed to get fullscreen info");

                    return false;
                }
            }

            // The request type follows IsSlideShowType on the saved info, rather than mapping the
            // stored Type field through ConvertFullScreeType.
            var fullScreenType = saveFullScreen.IsSlideShowType() ? RequestFullScreenType.SlideShow : RequestFullScreenType.Full;
            fullScreenInfo = new RequestFullScreen(saveFullScreen.Category, saveFullScreen.Content,
                FullScreenRequester.UI, fullScreenType, saveFullScreen.Path, null, -1);

            return true;
        }

        /// <summary>
        /// Only parses the stored uneditable-mode entry; files, database and permissions are not
        /// checked.
        /// </summary>
        internal bool GetPreferenceFullScreenInfoAtUnEditableMode(out SaveFullScreen info)
        {
            info = null;
            try
            {
                PreferenceUtil.GetPreference(PreferenceKeyDefine.UnEditableModeContent, out string result);
                if (!string.IsNullOrEmpty(result))
                {
                    ArtLog.E.Invoke($"GetFullScreenInfo : {result}");
                    info = JsonConvert.DeserializeObject<SaveFullScreen>(result);
                    if (info == null)
                    {
                        ArtLog.E.Invoke("info is null");
                        return false;
                    }

                    return true;
                }
            }
            catch (Exception e)
            {
                ArtLog.E.Invoke(e.ToString());
            }
            ArtLog.E.Invoke("Fail to get UneditableMode Content");
            return false;
        }

        #endregion

        #endregion

        #region private method

        /// <summary>
        /// Any value other than FullScreen or SlideShow maps to None.
        /// </summary>
        private RequestFullScreenType ConvertFullScreeType(SaveFullScreenType type)
        {
            switch (type)
            {
                case SaveFullScreenType.FullScreen:
                    return RequestFullScreenType.Full;
                case SaveFullScreenType.SlideShow:
                    return RequestFullScreenType.SlideShow;
                default:
                    return RequestFullScreenType.None;
            }
        }

        /// <summary>
        /// Decides whether saved content may be shown. Non-Frame lifestyles always may. On Frame,
        /// the checks run in order and the first match decides. content must not be null.
        /// </summary>
        public bool HasPermissionFullScreen(Content content, Category category, bool IsSlideShowType)
        {
            if (SystemInfoUtil.LifeStyleType != LifeStyleTypes.Frame)
            {
                return true;
            }

            // Ambient content depends only on SSO login.
            if (content.IsAmbientContentType())
            {
                return DataAPI.IsSSOLogin();
            }

            var isFreeTrialPeriod = DataAutoFreeTrial.Instance.IsAutoFreeTrialStatus();
            // Personal photos, the two built-in default artworks, and any content during the
            // automatic free trial are always allowed.
            if ((content.IsMyPhotoContentType() ||
                content.ContentID == DefaultFullScreenContentID ||
                content.ContentID == DisneyDefaultFullScreenContentID) || isFreeTrialPeriod)
            {
                ArtLog.E.Invoke($"(true)[{content.ContentID}][{content.ContentType}], FreeTrialPeriod({isFreeTrialPeriod}), BillingType({content.GetBillingType()}), NeedPurchase({content.IsNeedPurchase()})");
                return true;
            }

            /* check default category slideshow */
            if (IsSlideShowType && category != null && category.CategoryID == DefaultFullScreenCategoryID)
            {
                return true;
            }

            // When logged out, only FREE content in shop mode is allowed.
            if (!SSOControl.Instance.IsSSOLoginStatus())
            {
                ArtLog.I.Invoke("sso logout return false");

                if (content.GetBillingType() == "FREE" && VconfKeyUtil.GetShopMode())
                {
                    return true;
                }

                ArtLog.E.Invoke($"(false)[{content.ContentID}][{content.ContentType}], FreeTrialPeriod({isFreeTrialPeriod}), BillingType({content.GetBillingType()}), NeedPurchase({content.IsNeedPurchase()})");
                return false;
            }

            DataManager.Instance.GetSubscribeStatus(out var isSubscribe);
            // When logged in, only unsubscribed PAID content that still needs purchase is blocked,
            // and LimitedExhibition content is allowed even then.
            if (!isSubscribe && content.GetBillingType() == "PAID" && content.IsNeedPurchase())
            {
                if (content.ContentType == ContentDefine.ContentType.LimitedExhibition)
                {
                    return true;
                }
                ArtLog.E.Invoke($"(false)[{content.ContentID}][{content.ContentType}], SubscribeStatus({isSubscribe}), FreeTrialPeriod({isFreeTrialPeriod}), BillingType({content.GetBillingType()}), NeedPurchase({content.IsNeedPurchase()})");
                return false;
            }

            return true;
        }

        #endregion

        #region const
        /// <summary>
        /// IDs of the built-in default artworks and category; HasPermissionFullScreen always allows
        /// content with either ID.
        /// </summary>
        internal static readonly string DefaultFullScreenContentID = "SAM-F0103";
        internal static readonly string DisneyDefaultFullScreenContentID = "SAM-SD00090";
        internal static readonly string DefaultFullScreenCategoryID = "DEFAULT_CATEGORY";
        #endregion
    }
}
