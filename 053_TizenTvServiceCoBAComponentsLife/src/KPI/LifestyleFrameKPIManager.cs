/*
 * Turns focus and press events from lifestyle home components into frame KPI records, and builds
 * the KPI log entries for art home entry and exit, dynamic thumbnail and Display All selection,
 * and settings changes. On art-type products the singleton registers itself with
 * ComponentObserver. OnCompPostCondition then hands each focus or press event to FSParallelThread,
 * where HandleFocusedEvent or HandleSelectedEvent chooses a record class from the element's
 * runtime type, reads tile or section data by the parent's instance id, fills in the group title
 * and position, and calls SendKPI. Focus handling shares previousGroupTag with FrameKPIEvent903
 * and ResetPreviousGroupTag, so a group-change record goes out before a focus record only when the
 * focused group differs from the last one reported. Each public Send method fills a KPIData
 * category and event name, lets the matching Set method build a braced desc string, and passes the
 * result to KPIFSLogger.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.LifestyleHome.Util;
using Tizen.TV.System.Screen;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle.KPI
{
    /// <summary>
    /// The constructor is private, so the single instance comes only through Singleton; as an
    /// IComponentListener it receives component events from ComponentObserver once subscribed.
    /// </summary>
    internal class LifestyleFrameKPIManager : Singleton<LifestyleFrameKPIManager>, IComponentListener
    {
        /// <summary>
        /// Used as both the group tag and the group title of every dynamic thumbnail record, so all
        /// dynamic tiles count as one group for the group-change check.
        /// </summary>
        public const string DynamicThumbGroupTag = "DynamicThumbnail";
        /// <summary>
        /// Last group tag reported through FrameKPIEvent903. Empty means nothing has been reported
        /// yet. It is read and written by the handler tasks started in OnCompPostCondition.
        /// </summary>
        private string previousGroupTag = string.Empty;

        /// <summary>
        /// Subscribes only when the product's LifeStyleType is ART. On other types no component
        /// events arrive, but the public Send and Set methods still work when they are called
        /// directly.
        /// </summary>
        private LifestyleFrameKPIManager()
        {
            if (Singleton<ProductUtil>.GetInstance().LifeStyleType == LifeStyleTypes.ART)
            {
                Singleton<ComponentObserver>.GetInstance().SubscribeListener(this);
            }
        }

        /// <summary>
        /// Mirrors the constructor: the product type is checked again, and the listener is
        /// unsubscribed only in the same ART case.
        /// </summary>
        ~LifestyleFrameKPIManager()
        {
            if (Singleton<ProductUtil>.GetInstance().LifeStyleType == LifeStyleTypes.ART)
            {
                Singleton<ComponentObserver>.GetInstance().UnsubscribeListener(this);
            }
        }

        /// <summary>
        /// Notifications are ignored; KPI records come only from post-condition events.
        /// </summary>
        public void OnCompNotify(CompNotifyType notifyType, object obj)
        {
        }

        /// <summary>
        /// Does no work and returns false for every event type and object.
        /// </summary>
        public bool OnCompPreCondition(CompEventType eventType, object obj)
        {
            return false;
        }

        public void OnCompPostCondition(CompEventType eventType, object obj)
        {
            try
            {
                // Only got-focus and pressed events are handled; every other event type passes
                // through without producing a KPI record.
                if (eventType == CompEventType.COMP_EVENT_COMP_GOT_FOCUS)
                {
                    // The handler runs on a task from FSParallelThread, so this call returns
                    // before any data lookup or sending happens. The lambda returns null because
                    // the task has no result to report. The surrounding try covers only the
                    // scheduling; errors inside the handler are caught by the handler's own try.
                    FSParallelThread.Task(o =>
                    {
                        HandleFocusedEvent(obj);
                        return null;
                    });
                }
                else if (eventType == CompEventType.COMP_EVENT_COMP_PRESSED)
                {
                    // Same hand-off as the focus branch, but to the press handler, which never
                    // touches previousGroupTag.
                    FSParallelThread.Task(o =>
                    {
                        HandleSelectedEvent(obj);
                        return null;
                    });
                }
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC($"{ex.Message}");
            }
        }

        /// <summary>
        /// Sends the group-change record (event 903) using the position, tag and title of the
        /// record that is about to be sent, then stores that tag. Later focuses in the same group
        /// skip it. It accepts any FrameKPIEventData, so both the 900 and the 905 focus records
        /// feed it.
        /// </summary>
        public void FrameKPIEvent903(FrameKPIEventData frameKPIEventData)
        {
            FrameKPIEvent903Data frameKPIEvent903Data = new FrameKPIEvent903Data
            {
                group_pos = frameKPIEventData.group_pos,
                group_tag = frameKPIEventData.group_tag,
                group_title = frameKPIEventData.group_title
            };
            frameKPIEvent903Data.SendKPI();
            // The tag is stored only after SendKPI returns. If sending throws, the tag stays
            // unchanged, and the next focus in that group sends the 903 again.
            previousGroupTag = frameKPIEventData.group_tag;
        }

        /// <summary>
        /// The first matching type branch wins. An element type that matches no branch sends
        /// nothing and leaves previousGroupTag as it is. The try ensures that a failure in any
        /// lookup is logged rather than escaping the task.
        /// </summary>
        private void HandleFocusedEvent(object obj)
        {
            try
            {
                // The as cast gives null for a non-Element. Every branch dereferences
                // element.Parent, so a null element throws, and the catch at the end logs it.
                Element element = obj as Element;
                FSLogger.ErrorC($"HandleFocusEvent [{obj.ToString()}]");
                // Preview tiles report a 900 record keyed by the tile's entity_id.
                if (obj is CompLifestyleContentPreviewElement || obj is CompLifestyleArtPreviewElement)
                {
                    // The parent component's instance id is the key under which
                    // LifestyleHomeDataManager holds the tile data.
                    string instanceId = element.Parent.InstanceID;
                    var itemInfo = Singleton<LifestyleHomeDataManager>.GetInstance()?.Data(instanceId);
                    HomeUITile itemInfoData = itemInfo?.Data as HomeUITile;
                    // Missing data, or data that is not a HomeUITile, is logged. The method then
                    // returns before any record is built, so previousGroupTag is not changed.
                    if (itemInfoData == null)
                    {
                        FSLogger.ErrorC($"tile[{instanceId}] is not exist in itemMap!");
                        return;
                    }

                    FrameKPIEvent900Data frameKPIEventData = new FrameKPIEvent900Data();
                    frameKPIEventData.entity_id = itemInfoData.frame_tile_info?.entity_id;
                    frameKPIEventData.group_tag = itemInfoData.frame_tile_info?.group_tag;
                    frameKPIEventData.group_title = GetGroupTitle(element);
                    frameKPIEventData.group_pos = GetGroupPosition(element);
                    // Worked case: with the previous tag "A", focusing a tile in group "B" sends a
                    // 903 for "B" and then the 900. A second tile in "B" sends only the 900.
                    if (frameKPIEventData.group_tag != previousGroupTag)
                    {
                        FrameKPIEvent903(frameKPIEventData);
                    }
                    frameKPIEventData.SendKPI();
                }
                else if (obj is CompLifestyleFolderElement || obj is CompLifestyleArtistAllElement ||
                             obj is CompLifestyleComplimentaryElement ||
                             obj is CompLifestyleMyPageElement || obj is CompLifestylePopularElement ||
                             obj is CompLifestyleMyAlbumElement)
                {
                    string instanceId = element.Parent.InstanceID;
                    var itemInfo = Singleton<LifestyleHomeDataManager>.GetInstance()?.Data(instanceId);
                    HomeUITile itemInfoData = itemInfo?.Data as HomeUITile;
                    if (itemInfoData == null)
                    {
                        FSLogger.ErrorC($"tile[{instanceId}] is not exist in itemMap!");
                        return;
                    }

                    // These folder-like tiles report a 905 record keyed by entity_title instead of
                    // entity_id. The group-change logic is the same as for previews.
                    FrameKPIEvent905Data frameKPIEventData = new FrameKPIEvent905Data();
                    frameKPIEventData.entity_title = itemInfoData.frame_tile_info?.entity_title;
                    frameKPIEventData.group_tag = itemInfoData.frame_tile_info?.group_tag;
                    frameKPIEventData.group_title = GetGroupTitle(element);
                    frameKPIEventData.group_pos = GetGroupPosition(element);
                    if (frameKPIEventData.group_tag != previousGroupTag)
                    {
                        FrameKPIEvent903(frameKPIEventData);
                    }
                    frameKPIEventData.SendKPI();
                }
                else if (obj is CompLifestyleDynamicThumbTileElement)
                {
                    // Dynamic thumbnail data comes from LifestyleHomeDynamicThumbManager instead
                    // of the home data manager. If there is no tile info, nothing is sent and
                    // nothing is logged.
                    string instanceId = element.Parent.InstanceID;
                    DynamicThumbItem dynamicThumbTileInfo = Singleton<LifestyleHomeDynamicThumbManager>.GetInstance().GetTileInfo(instanceId);
                    if (dynamicThumbTileInfo != null)
                    {
                        FrameKPIEventData frameKPIEventData = null;
                        // For focus, GetKPIType returns the 900 type only for "artwork". For
                        // example, "artwork" yields a 900 with entity_id set to link_info, while
                        // "video" yields a 905 with entity_title set to main_text.
                        if (GetKPIType(dynamicThumbTileInfo, CompEventType.COMP_EVENT_COMP_GOT_FOCUS) == typeof(FrameKPIEvent905Data))
                        {
                            frameKPIEventData = new FrameKPIEvent905Data();
                            (frameKPIEventData as FrameKPIEvent905Data).entity_title = dynamicThumbTileInfo.main_text;
                        }
                        else
                        {
                            frameKPIEventData = new FrameKPIEvent900Data();
                            (frameKPIEventData as FrameKPIEvent900Data).entity_id = dynamicThumbTileInfo.link_info;
                        }
                        // Because this tag is constant, moving focus from one dynamic tile to
                        // another sends the 903 only once.
                        frameKPIEventData.group_tag = DynamicThumbGroupTag;
                        frameKPIEventData.group_title = DynamicThumbGroupTag;
                        frameKPIEventData.group_pos = GetGroupPosition(element);
                        if (frameKPIEventData.group_tag != previousGroupTag)
                        {
                            FrameKPIEvent903(frameKPIEventData);
                        }
                        frameKPIEventData.SendKPI();
                    }
                }
                else if (obj is CompLifestyleDisplayAllElement)
                {
                    // Display All reads a HomeUISection rather than a tile. The record's title is
                    // the fixed text "Display All", and its group tag is the section id.
                    string instanceId = element.Parent.InstanceID;
                    var itemInfo = Singleton<LifestyleHomeDataManager>.GetInstance()?.Data(instanceId);
                    HomeUISection itemInfoData = itemInfo?.Data as HomeUISection;
                    if (itemInfoData != null)
                    {
                        FrameKPIEvent905Data frameKPIEventData = new FrameKPIEvent905Data();
                        frameKPIEventData.entity_title = "Display All";
                        frameKPIEventData.group_tag = itemInfoData.section_id;
                        // english_title is preferred; title is used when english_title is null or
                        // empty.
                        frameKPIEventData.group_title = !string.IsNullOrEmpty(itemInfoData.english_title) ?
                                        itemInfoData.english_title : itemInfoData.title;
                        frameKPIEventData.group_pos = GetGroupPosition(element);
                        if (frameKPIEventData.group_tag != previousGroupTag)
                        {
                            FrameKPIEvent903(frameKPIEventData);
                        }
                        frameKPIEventData.SendKPI();
                    }
                }
                else if (obj is CompLifestyleBannerTileElement || obj is CompLifestyleHomeElement ||
                    obj is SettingSleepAfterElement || obj is SettingOffTimerFrameElement ||
                    obj is SettingMotionDetectorElement || obj is SettingNightModeElement)
                {
                    // Focusing a banner, home or settings element clears the recorded group. The
                    // next focus in any group, even the group that was last reported, then sends a
                    // fresh 903.
                    ResetPreviousGroupTag();
                }
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC($"{ex.Message}");
            }
        }

        /// <summary>
        /// Dispatches the same way as the focus handler but produces press records (901 or 906) and
        /// never sends a 903. Settings, dynamic thumbnail and Display All presses also send a
        /// separate KPIFSLogger event.
        /// </summary>
        private void HandleSelectedEvent(object obj)
        {
            try
            {
                Element element = obj as Element;
                FSLogger.ErrorC($"HandleSelectedEvent [{obj.ToString()}]");
                if (obj is CompLifestyleContentPreviewElement || obj is CompLifestyleArtPreviewElement)
                {
                    string instanceId = element.Parent.InstanceID;
                    var itemInfo = Singleton<LifestyleHomeDataManager>.GetInstance()?.Data(instanceId);
                    HomeUITile itemInfoData = itemInfo?.Data as HomeUITile;
                    if (itemInfoData == null)
                    {
                        FSLogger.ErrorC($"tile[{instanceId}] is not exist in itemMap!");
                        return;
                    }
                    // action_info is "Page:" followed by the deep link command; when
                    // deep_link_info is null, the interpolation yields just "Page:".
                    FrameKPIEvent901Data frameKPIEventData = new FrameKPIEvent901Data
                    {
                        group_tag = itemInfoData.frame_tile_info?.group_tag,
                        entity_id = itemInfoData.frame_tile_info?.entity_id,
                        action_info = $"Page:{itemInfoData.deep_link_info?.deep_link_command}",
                        group_title = GetGroupTitle(element),
                        group_pos = GetGroupPosition(element)
                    };
                    frameKPIEventData.SendKPI();
                }
                else if (obj is CompLifestyleFolderElement || obj is CompLifestyleArtistAllElement ||
                             obj is CompLifestyleComplimentaryElement ||
                             obj is CompLifestyleMyPageElement || obj is CompLifestylePopularElement ||
                             obj is CompLifestyleMyAlbumElement)
                {
                    string instanceId = element.Parent.InstanceID;
                    var itemInfo = Singleton<LifestyleHomeDataManager>.GetInstance()?.Data(instanceId);
                    HomeUITile itemInfoData = itemInfo?.Data as HomeUITile;
                    if (itemInfoData == null)
                    {
                        FSLogger.ErrorC($"tile[{instanceId}] is not exist in itemMap!");
                        return;
                    }
                    // Same action_info rule as the preview branch. content_type is the fixed text
                    // "sub category".
                    FrameKPIEvent906Data frameKPIEventData = new FrameKPIEvent906Data
                    {
                        group_tag = itemInfoData.frame_tile_info?.group_tag,
                        entity_title = itemInfoData.frame_tile_info?.entity_title,
                        action_info = $"Page:{itemInfoData.deep_link_info?.deep_link_command}",
                        group_title = GetGroupTitle(element),
                        group_pos = GetGroupPosition(element),
                        content_type = "sub category"
                    };
                    frameKPIEventData.SendKPI();
                }
                else if (obj is SettingMotionDetectorElement || obj is SettingNightModeElement ||
                    obj is SettingSleepAfterElement || obj is SettingWhatIsElement)
                {
                    KPIData data = new KPIData();
                    data.category = "EV006";
                    data.eventName = "OPTIONS";
                    string selectedButton = string.Empty;
                    string valueString = string.Empty;
                    // The option's position is the element's index among its parent's children,
                    // found by copying them into a List to use IndexOf. It is -1 if the element is
                    // not among them. That index is passed to the matching resource's OptionValue.
                    int childIndex = new List<Element>(element.Parent.Elements).IndexOf(element);
                    if (obj is SettingMotionDetectorElement)
                    {
                        selectedButton = "Motion Detector";
                        valueString = ResourceMotionDetector.OptionValue(childIndex);
                    }
                    else if (obj is SettingNightModeElement)
                    {
                        selectedButton = "Night Mode";
                        valueString = ResourceSettingNightMode.OptionValue(childIndex);
                    }
                    else if (obj is SettingSleepAfterElement)
                    {
                        selectedButton = "Sleep After";
                        valueString = ResourceSettingSleepAfter.OptionValue(childIndex);
                    }
                    else if (obj is SettingWhatIsElement)
                    {
                        // The what-is element has a fixed label and value, with no index lookup.
                        selectedButton = "FTE";
                        valueString = "What is Art";
                    }
                    // Fills desc with button, membership, value and app version, and sends under
                    // EV006/OPTIONS.
                    SetSelectArtOptionData(data, selectedButton, valueString);
                    KPIFSLogger.GetInstance().SendEvent(data);
                }
                else if (obj is CompLifestyleDynamicThumbTileElement)
                {
                    string instanceId = element.Parent.InstanceID;
                    DynamicThumbItem dynamicThumbTileInfo = Singleton<LifestyleHomeDynamicThumbManager>.GetInstance().GetTileInfo(instanceId);
                    if (dynamicThumbTileInfo != null)
                    {
                        // The DYNAMIC_THUMBNAIL event goes first, with the raw tile type and
                        // link_info, before the frame record is built.
                        SendDynamicThumbSelectKPIData(dynamicThumbTileInfo.type, dynamicThumbTileInfo.link_info);
                        FrameKPIEventData frameKPIEventData = null;
                        // For a press, "artwork" gives a 901 with entity_id set to link_info.
                        // Every other type gives a 906 with main_text as title and the tile type
                        // as content_type. Both records take action_info from GetActionInfo.
                        if (GetKPIType(dynamicThumbTileInfo, CompEventType.COMP_EVENT_COMP_PRESSED) == typeof(FrameKPIEvent906Data))
                        {
                            frameKPIEventData = new FrameKPIEvent906Data();
                            (frameKPIEventData as FrameKPIEvent906Data).entity_title = dynamicThumbTileInfo.main_text;
                            (frameKPIEventData as FrameKPIEvent906Data).action_info = GetActionInfo(dynamicThumbTileInfo);
                            (frameKPIEventData as FrameKPIEvent906Data).content_type = dynamicThumbTileInfo.type;
                        }
                        else
                        {
                            frameKPIEventData = new FrameKPIEvent901Data();
                            (frameKPIEventData as FrameKPIEvent901Data).entity_id = dynamicThumbTileInfo.link_info;
                            (frameKPIEventData as FrameKPIEvent901Data).action_info = GetActionInfo(dynamicThumbTileInfo);
                        }
                        frameKPIEventData.group_tag = DynamicThumbGroupTag;
                        frameKPIEventData.group_title = DynamicThumbGroupTag;
                        frameKPIEventData.group_pos = GetGroupPosition(element);
                        frameKPIEventData.SendKPI();
                    }
                }
                else if (obj is CompLifestyleDisplayAllElement)
                {
                    string instanceId = element.Parent.InstanceID;
                    var itemInfo = Singleton<LifestyleHomeDataManager>.GetInstance()?.Data(instanceId);
                    HomeUISection itemInfoData = itemInfo?.Data as HomeUISection;
                    if (itemInfoData != null)
                    {
                        // The HOME_DISPLAY_ALL event is sent first with the section id. The frame
                        // record that follows uses the fixed action "Page:slideshow".
                        SendDisplayAllSelectKPIData(itemInfoData.section_id);
                        FrameKPIEvent906Data frameKPIEventData = new FrameKPIEvent906Data
                        {
                            group_tag = itemInfoData.section_id,
                            entity_title = "Display All",
                            action_info = $"Page:slideshow",
                            group_title = !string.IsNullOrEmpty(itemInfoData.english_title) ?
                                        itemInfoData.english_title : itemInfoData.title,
                            group_pos = GetGroupPosition(element),
                            content_type = "sub category"
                        };
                        frameKPIEventData.SendKPI();
                    }
                }
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC($"{ex.Message}");
            }
        }

        /// <summary>
        /// The group title is the title of the layer that holds the element's component. Lookup
        /// order is the resource title, then the section's english_title, then the section's title.
        /// It returns empty when there is no layer id or when an exception occurs. It can return
        /// null when the resource has no title and no section data exists.
        /// </summary>
        private string GetGroupTitle(Element element)
        {
            try
            {
                // The layer is the element's grandparent. If the parent is not a Component, or it
                // has no parent, the id is null and the result is empty.
                string layerInstanceId = (element.Parent as Component)?.Parent?.InstanceID;
                string res = string.Empty;

                if (!string.IsNullOrEmpty(layerInstanceId))
                {
                    res = ResourceLifestyleLayer.Title(layerInstanceId);

                    if (string.IsNullOrEmpty(res))
                    {
                        res = (Singleton<LifestyleHomeDataManager>.GetInstance().Data(layerInstanceId)?.Data as HomeUISection)?.english_title;
                    }
                    if (string.IsNullOrEmpty(res))
                    {
                        res = (Singleton<LifestyleHomeDataManager>.GetInstance().Data(layerInstanceId)?.Data as HomeUISection)?.title;
                    }
                }
                return res;
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC($"{ex.Message}");
                return string.Empty;
            }
        }

        /// <summary>
        /// Builds "index/total" text for the row that holds the element. The row is the element's
        /// great-grandparent, and the layer is the row's parent. Example: a layer with children
        /// rowA, rowB, rowC, none of them excluded, gives "2/3" when focusing inside rowB.
        /// </summary>
        private string GetGroupPosition(Element element)
        {
            // Both values are nullable because ChildAll()?. can produce null. A null interpolates
            // as empty, so a null child list yields "/". Their zero starting values give "0/0"
            // when the row or layer is missing.
            int? all = 0, res = 0;
            try
            {
                Component rowComp = (element.Parent as Component)?.Parent?.Parent;
                Component layerComp = rowComp?.Parent;
                if (rowComp != null && layerComp != null)
                {
                    // The count leaves out the setting launcher, the "s/welrolor.bottom" component
                    // and the mediator.
                    all = layerComp.ChildAll()?.FindAll(comp =>
                    (comp as Entity).ClassID != SettingLauncher.CLASS_ID
                    && (comp as Entity).ClassID != "s/welrolor.bottom"
                    && (comp as Entity).ClassID != CompLifestyleMediator.CLASS_ID)?.Count;
                    // FindIndex is zero-based, hence the +1. The index is taken over all children,
                    // including those the count leaves out. A row that is not found gives -1 + 1 =
                    // 0.
                    res = layerComp.ChildAll()?.FindIndex(x => x == rowComp) + 1;
                }
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC($"{ex.Message}");
            }

            // After a caught exception, whatever values were assigned before the failure are
            // reported.
            return $"{res}/{all}";
        }

        /// <summary>
        /// Also called by the focus handler for banner, home and settings elements, so the next
        /// group focus re-sends the 903.
        /// </summary>
        public void ResetPreviousGroupTag()
        {
            previousGroupTag = string.Empty;
        }

        /// <summary>
        /// Maps the trimmed tile type to an action string. The artist playlist maps to
        /// SlideShowArtist, the other two playlist types map to SlideShow, and both curation groups
        /// map to Grid. "app" gives "Deeplink:" plus the app id, which is empty when launch_info is
        /// null. An unknown type is logged and gives an empty string.
        /// </summary>
        private string GetActionInfo(DynamicThumbItem tileInfo)
        {
            switch (tileInfo.type.Trim())
            {
                case "featured_playlist":
                case "featured_personal_playlist":
                case "featured_artist_playlist":
                    // Inside the shared playlist case, this separates the artist playlist from the
                    // two other playlist types.
                    if (tileInfo.type.Trim() == "featured_artist_playlist")
                    {
                        return $"Page:{DeepLinkParam.Command.SlideShowArtist}";
                    }
                    else
                    {
                        return $"Page:{DeepLinkParam.Command.SlideShow}";
                    }
                case "artist_featured_curation":
                    return $"Page:{DeepLinkParam.Command.Grid}";
                case "artwork":
                    return $"Page:{DeepLinkParam.Command.FullScreen}";
                case "promo_web":
                    return "Deeplink:WebBrowser";
                case "subctg_featured_curation":
                case "personal_subctg_featured_curation":
                    return $"Page:{DeepLinkParam.Command.Grid}";
                case "video":
                    return "Page:video";
                case "promo_img":
                    return "Deeplink:ImagePlayer";
                case "app":
                    return $"Deeplink:{tileInfo.launch_info?.app_id}";
                default:
                    FSLogger.ErrorC($"the type [{tileInfo.type}] is not supported");
                    return string.Empty;
            }
        }

        /// <summary>
        /// Chooses the frame record class for a dynamic tile. Only "artwork" maps to 900 (focus) or
        /// 901 (press). The listed types and any unknown type all map to 905 (focus) or 906
        /// (press).
        /// </summary>
        private Type GetKPIType(DynamicThumbItem tileInfo, CompEventType eventType)
        {
            switch (tileInfo.type.Trim())
            {
                case "app":
                case "video":
                case "promo_web":
                case "promo_img":
                case "featured_playlist":
                case "featured_artist_playlist":
                case "artist_featured_curation":
                case "subctg_featured_curation":
                case "featured_personal_playlist":
                case "personal_subctg_featured_curation":
                    if (eventType == CompEventType.COMP_EVENT_COMP_PRESSED)
                    {
                        return typeof(FrameKPIEvent906Data);
                    }
                    else
                    {
                        return typeof(FrameKPIEvent905Data);
                    }
                case "artwork":
                    if (eventType == CompEventType.COMP_EVENT_COMP_PRESSED)
                    {
                        return typeof(FrameKPIEvent901Data);
                    }
                    else
                    {
                        return typeof(FrameKPIEvent900Data);
                    }
                default:
                    if (eventType == CompEventType.COMP_EVENT_COMP_PRESSED)
                    {
                        return typeof(FrameKPIEvent906Data);
                    }
                    else
                    {
                        return typeof(FrameKPIEvent905Data);
                    }
            }
        }

        /// <summary>
        /// Sends a KPI event when the art home screen is loaded.
        /// </summary>
        /// <example>
        /// KPI(FSLog) Event key : ENTER_HOME
        /// </example>
        public void SendArtEnterHomeKPIData()
        {
            // Each Send method follows the same order: set category and event name, let the Set
            // method build desc, then send through KPIFSLogger.
            KPIData data = new KPIData();
            data.category = "PG001";
            data.eventName = "ENTER_HOME";
            SetEnterArtHomeData(data);
            KPIFSLogger.GetInstance().SendEvent(data);
        }

        /// <summary>
        /// Sends a KPI event when the art home screen is unloaded.
        /// </summary>
        /// <param name="duration">(mandatory)App uptime until Home screen is displayed.</param>
        /// <example>
        /// KPI(FSLog) Event key : HOME_OUT
        /// </example>
        public void SendArtHomeOutKPIData(double duration)
        {
            KPIData data = new KPIData();
            data.category = "EV003";
            data.eventName = "HOME_OUT";
            SetArtHomeOutData(data, duration);
            KPIFSLogger.GetInstance().SendEvent(data);
        }

        /// <summary>
        /// Sends a KPI event when the dynamic thumb tile element is selected.
        /// </summary>
        /// <param name="tileType">(mandatory)Type of Tile.e.g. Video, App, Promo-web, and Artwork</param>
        /// <param name="tileID">(optional)Content ID.e.g. For Video TileType, VideoID</param>
        /// <example>
        /// KPI(FSLog) Event key : DYNAMIC_THUMBNAIL
        /// </example>
        public void SendDynamicThumbSelectKPIData(string tileType, string tileID)
        {
            KPIData data = new KPIData();
            data.category = "EV005";
            data.eventName = "DYNAMIC_THUMBNAIL";
            SetDynamicThumbSelectData(data, tileType, tileID);
            KPIFSLogger.GetInstance().SendEvent(data);
        }

        /// <summary>
        /// Sends a KPI event when the display all element is selected.
        /// </summary>
        /// <param name="subCategory">(mandatory)Sub Category Id e.g. ms, pr, ac,.</param>
        /// <example>
        /// KPI(FSLog) Event key : HOME_DISPLAY_ALL
        /// </example>
        public void SendDisplayAllSelectKPIData(string subCategory)
        {
            KPIData data = new KPIData();
            data.category = "EV010";
            data.eventName = "HOME_DISPLAY_ALL";
            SetDisplayAllSelectData(data, subCategory);
            KPIFSLogger.GetInstance().SendEvent(data);
        }

        /// <summary>
        /// Sends a KPI event when the sleep timer element is selected.
        /// </summary>
        /// <param name="timer">Selected Value.</param>
        /// <example>
        /// KPI(FSLog) Event key : SETTING_SLEEPAFTER
        /// </example>
        public void SendArtSleepAfterKPIData(ScreenManagerMotionSensorSettingValue timer)
        {
            KPIData data = new KPIData();
            data.category = "EV022";
            data.eventName = "SETTING_SLEEPAFTER";
            SetArtSleepAfterData(data, timer);
            KPIFSLogger.GetInstance().SendEvent(data);
        }

        /// <summary>
        /// Sends a KPI event when the motion dectector button is selected.
        /// </summary>
        /// <param name="motionOnOff">Motion Detector On/Off Value e.g. on/off.</param>
        /// <param name="motionValue">Motion Detector Setted Value.</param>
        /// <example>
        /// KPI(FSLog) Event key : SETTING_MOTIONDETECT
        /// </example>
        public void SendMotionDedectorKPIData(string motionOnOff, int motionValue)
        {
            KPIData data = new KPIData();
            data.category = "EV023";
            data.eventName = "SETTING_MOTIONDETECT";
            SetArtMotionDetectorData(data, motionOnOff, motionValue);
            KPIFSLogger.GetInstance().SendEvent(data);
        }

        /// <summary>
        /// Sends a KPI event when the night mode button is selected.
        /// </summary>
        /// <param name="nightValue">Night Mode Setted Value</param>
        /// <example>
        /// KPI(FSLog) Event key : SETTING_NIGHTMODE
        /// </example>
        public void SendNightModeKPIData(bool nightValue)
        {
            KPIData data = new KPIData();
            data.category = "EV024";
            data.eventName = "SETTING_NIGHTMODE";
            SetArtNightModeData(data, nightValue);
            KPIFSLogger.GetInstance().SendEvent(data);
        }

        /// <summary>
        /// Set data when the art home screen is loaded.
        /// </summary>
        /// <param name="data">KpiData</param>
        public void SetEnterArtHomeData(KPIData data)
        {
            // desc is built by joining Combine pieces in the order written, so reordering these
            // lines changes the logged text.
            data.desc = KPIData.Combine("mem_status", Singleton<MemberShipStateManager>.GetInstance().MemberShipStatus)
                 + KPIData.Combine("rot", KPIUtil.RotateState)
                 + KPIData.Combine("appver", KPIUtil.ArtEcoAppsVersion);
            // Cuts at the last ';', dropping the final separator and anything after it, then wraps
            // the result in braces. If the joined text has no ';', LastIndexOf gives -1 and
            // Substring throws.
            data.desc = data.desc.Substring(0, data.desc.LastIndexOf(';'));
            data.desc = "{" + data.desc + "}";
        }

        /// <summary>
        /// Set data when the art home screen is unloaded.
        /// </summary>
        /// <param name="data">KpiData</param>
        /// <param name="duration">(mandatory)App uptime until Home screen is displayed.</param>
        public void SetArtHomeOutData(KPIData data, double duration)
        {
            // duration comes first and is converted with double.ToString(), which formats by the
            // current culture.
            data.desc = KPIData.Combine("duration", duration.ToString())
                + KPIData.Combine("mem_status", Singleton<MemberShipStateManager>.GetInstance().MemberShipStatus)
                + KPIData.Combine("rot", KPIUtil.RotateState)
                + KPIData.Combine("appver", KPIUtil.ArtEcoAppsVersion);
            data.desc = data.desc.Substring(0, data.desc.LastIndexOf(';'));
            data.desc = "{" + data.desc + "}";
        }

        /// <summary>
        /// Set data when the dynamic thumb tile element is selected.
        /// </summary>
        /// <param name="data">KpiData</param>
        /// <param name="tileType">(mandatory)Type of Tile.e.g. Video, App, Promo-web, and Artwork</param>
        /// <param name="tileID">(optional)Content ID.e.g. For Video TileType, VideoID</param>
        public void SetDynamicThumbSelectData(KPIData data, string tileType, string tileID)
        {
            // The tile type and id lead the text, followed by membership status and app version.
            // There is no rotation field here, unlike the home enter and exit records.
            data.desc = KPIData.Combine("Tile_type", tileType)
                + KPIData.Combine("Tile_ID", tileID)
                + KPIData.Combine("mem_status", Singleton<MemberShipStateManager>.GetInstance().MemberShipStatus)
                + KPIData.Combine("appver", KPIUtil.ArtEcoAppsVersion);
            data.desc = data.desc.Substring(0, data.desc.LastIndexOf(';'));
            data.desc = "{" + data.desc + "}";
        }

        /// <summary>
        /// Set data when the display all element is selected.
        /// </summary>
        /// <param name="data">KpiData</param>
        /// <param name="subCategory">(mandatory)Sub Category Id e.g. ms, pr, ac,</param>
        public void SetDisplayAllSelectData(KPIData data, string subCategory)
        {
            // The sub-category id leads, followed by membership status and app version.
            data.desc = KPIData.Combine("sub_category", subCategory)
                + KPIData.Combine("mem_status", Singleton<MemberShipStateManager>.GetInstance().MemberShipStatus)
                + KPIData.Combine("appver", KPIUtil.ArtEcoAppsVersion);
            data.desc = data.desc.Substring(0, data.desc.LastIndexOf(';'));
            data.desc = "{" + data.desc + "}";
        }

        /// <summary>
        /// Set data when any setting button is selected.
        /// </summary>
        /// <param name="data">KpiData</param>
        /// <param name="optionName">(mandatory)Selected Option Name.</param>
        /// <param name="optionValue">Selected Option Value.</param>
        public void SetSelectArtOptionData(KPIData data, string optionName, string optionValue)
        {
            // The option value sits between membership status and app version in the output.
            data.desc = KPIData.Combine("selected_button", optionName)
         + KPIData.Combine("mem_status", Singleton<MemberShipStateManager>.GetInstance().MemberShipStatus)
         + KPIData.Combine("value", optionValue)
         + KPIData.Combine("appver", KPIUtil.ArtEcoAppsVersion);
            data.desc = data.desc.Substring(0, data.desc.LastIndexOf(';'));
            data.desc = "{" + data.desc + "}";
        }

        /// <summary>
        /// Set data when the sleep timer element is selected.
        /// </summary>
        /// <param name="data">KpiData</param>
        /// <param name="timer">Selected Value.</param>
        public void SetArtSleepAfterData(KPIData data, ScreenManagerMotionSensorSettingValue timer)
        {
            string access = string.Empty;
            // Only the Remote entry of DicAccessDevice is looked up, so access reports that entry
            // for every sleep-after record.
            KPIUtil.DicAccessDevice.TryGetValue(KPIUtil.AccessDeviceTypes.Remote, out access);
            // The sleep text comes from KPIUtil.GetTimerString, and the sensor field is always
            // "Y".
            data.desc = KPIData.Combine("access", access)
                + KPIData.Combine("sleep", KPIUtil.GetTimerString(timer))
                + KPIData.Combine("sensor", "Y")
                + KPIData.Combine("appver", KPIUtil.ArtEcoAppsVersion);
            data.desc = data.desc.Substring(0, data.desc.LastIndexOf(';'));
            data.desc = "{" + data.desc + "}";
        }

        /// <summary>
        /// Set data when the motion dectector button is selected.
        /// </summary>
        /// <param name="data">KpiData</param>
        /// <param name="motionOnOff">Motion Detector On/Off Value e.g. on/off</param>
        /// <param name="motionValue">Motion Detector Setted Value</param>
        public void SetArtMotionDetectorData(KPIData data, string motionOnOff, int motionValue)
        {
            string access = string.Empty;
            KPIUtil.DicAccessDevice.TryGetValue(KPIUtil.AccessDeviceTypes.Remote, out access);
            string valuestring = string.Empty;
            // motionValue is mapped through DicMotionValue, so the record carries the mapped text
            // and not the raw number.
            KPIUtil.DicMotionValue.TryGetValue(motionValue, out valuestring);
            data.desc = KPIData.Combine("access", access)
                + KPIData.Combine("motion", motionOnOff)
                + KPIData.Combine("motion_value", valuestring)
                + KPIData.Combine("appver", KPIUtil.ArtEcoAppsVersion);
            data.desc = data.desc.Substring(0, data.desc.LastIndexOf(';'));
            data.desc = "{" + data.desc + "}";
        }

        /// <summary>
        /// Set data when the night mode element is selected.
        /// </summary>
        /// <param name="data">KpiData</param>
        /// <param name="nightValue">Night Mode Setted Value</param>
        public void SetArtNightModeData(KPIData data, bool nightValue)
        {
            string access = string.Empty;
            KPIUtil.DicAccessDevice.TryGetValue(KPIUtil.AccessDeviceTypes.Remote, out access);
            // Access again comes from the Remote entry; the bool is written as "on" or "off".
            data.desc = KPIData.Combine("access", access)
                + KPIData.Combine("night", nightValue ? "on" : "off")
                + KPIData.Combine("appver", KPIUtil.ArtEcoAppsVersion);
            data.desc = data.desc.Substring(0, data.desc.LastIndexOf(';'));
            data.desc = "{" + data.desc + "}";
        }
    }
}
