/*
 * Converts multi-view layout data between three shapes: a server's preset response into preset
 * layout data, a preset layout item into launch data for the multiview app, and launch data into
 * saved layout data. The server conversion picks each layout's style from its count of sources and
 * whether one of them is a mobile screen. It also maps each source to an app id, sub id and icon.
 * Preset items become apps placed at successive screen positions, and launch data is read back
 * position by position from Screen1 to Screen5.
 */
using System;
using System.Collections.Generic;
using System.Web;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.ScreenOnScreen.MMOSaveData;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.ScreenOnScreen.MVLaunchData
{
    public static class MVDataConverter
    {
        public static class FromMVPresetLayoutData
        {
            /// <summary>
            /// Each item takes the next screen position, starting at Screen1. The position advances
            /// before a WATCHING item is skipped, so that item leaves its position empty: items
            /// [APP, WATCHING, SOURCE] land at Screen1 and Screen3.
            /// </summary>
            public static MVLaunchData ToLaunchData(MVPresetLayoutItemData data)
            {
                FSLogger.Error("MVDataConverter FromMVPresetLayoutData ToLaunchData");

                MVLaunchData retData = new MVLaunchData("PRESET", data.style);
                // The even four-screen style with a mobile screen is sent under the string
                // "FourScreen_LandScape_None_None" instead of its enum name.
                if(data.style == MMOStyle.FourScreen_Portrait_None_None)
                {
                    FSLogger.Error("Change 4Screen Even with Mobile type to FourScreen_LandScape_None_None");
                    retData.style = "FourScreen_LandScape_None_None";
                }
                MVScreenPosition pos = MVScreenPosition.Screen1;
                foreach (var preset in data.itemDataList)
                {
                    MVScreenPosition tmpPos = pos;
                    pos++;

                    var launchInfo = new MVLaunchAppInfo(tmpPos, preset.AppId);
                    if (preset.ItemType == MVPresetItemType.SOURCE)
                    {
                        // A source tile carries its app id and source type in source_info.
                        launchInfo.source_info.app_id = preset.AppId;
                        launchInfo.source_info.change_source = preset.AppSubId;
                    }
                    else if(preset.ItemType == MVPresetItemType.MOBILE && preset.AppSubId == "MOBILE_CAM")
                    {
                        // A mobile item with the sub id "MOBILE_CAM" is launched through a
                        // deeplink naming the camera app.
                        launchInfo.deeplink = "{\"appLaunch\":\"" + MVLaunchConfig.GALAXY_CAMERA_APPID + "\"}";
                    }
                    else if(preset.ItemType == MVPresetItemType.APP && !string.IsNullOrEmpty(preset.DeepLinkKeyword))
                    {
                        // The keyword is URL-encoded, so "live news" becomes "#?q=live+news".
                        launchInfo.deeplink = "#?q=" + HttpUtility.UrlEncode(preset.DeepLinkKeyword);
                    }
                    else if(preset.ItemType == MVPresetItemType.WATCHING)
                    {
                        continue;
                    }
                    retData.AddCustomApp(launchInfo);
                }
                return retData;
            }
        }
        public static class FromMVLaunchData
        {
            /// <summary>
            /// Both parses share one try block, so a style name that fails to parse in either field
            /// sets both styles to NONE.
            /// </summary>
            public static MMOSaveData.MMOSaveData ToMMOSaveData(MVLaunchData data)
            {
                FSLogger.Error("MVDataConverter FromMVLaunchData ToMMOSaveData");

                var retData = new MMOSaveData.MMOSaveData();
                retData.name = string.Empty;
                try
                {
                    retData.style = (MMOStyle)Enum.Parse(typeof(MMOStyle), data.style);
                    retData.mledStyle = (MLEDStyle)Enum.Parse(typeof(MLEDStyle), data.mledStyle);
                }
                catch
                {
                    retData.style = MMOStyle.NONE;
                    retData.mledStyle = MLEDStyle.NONE;
                }

                // Looks up Screen1 through Screen5 in order and adds an item only for positions
                // that have an app, so gaps close up: apps at Screen1 and Screen3 become the first
                // and second entries of applist. Where a position is listed more than once, Find
                // takes the first entry.
                var pos = MVScreenPosition.Screen1;
                while (true)
                {
                    FSLogger.Error(string.Format("check app info in {0}", pos));
                    var targetAppInfo = data.app_list.Find(x => x.zone_pos == pos);
                    if ( targetAppInfo != null)
                    {
                        var newItem = new MMOSaveItem();
                        // When the app id is a key of STOREID_TABLE, the mapped value becomes
                        // appid and the original id is kept as storeid. Otherwise appid is the id
                        // as given and storeid is left unset.
                        if(MVLaunchConfig.STOREID_TABLE.TryGetValue(targetAppInfo.app_id, out string storeid))
                        {
                            newItem.appid = storeid;
                            newItem.storeid = targetAppInfo.app_id;
                        }
                        else
                        {
                            newItem.appid = targetAppInfo.app_id;
                        }
                        newItem.sourcetype = targetAppInfo.source_info.change_source;
                        retData.applist.Add(newItem);
                    }

                    if(pos == MVScreenPosition.Screen5)
                    {
                        break;
                    }
                    pos++;
                }
                return retData;
            }
        }
        internal static class FromMVPresetServerResponse
        {
            /// <summary>
            /// Refreshes the source list first, so SOURCE items are resolved against the current
            /// sources; layouts keep the server's order.
            /// </summary>
            internal static MVPresetLayoutData ToPresetLayoutData(MVPresetServerResponse serverResponse)
            {
                MVSourceList.UpdateSourceList();
                MVPresetLayoutData retData = new MVPresetLayoutData();
                retData.Title = serverResponse.title;
                retData.GuideText = serverResponse.guide;
                serverResponse.layouts.ForEach(layout =>
                {
                    retData.MVPresetLayoutItems.Add(ConvertToMVPresetLayoutItems(layout));
                });
                return retData;
            }

            private static MVPresetLayoutItemData ConvertToMVPresetLayoutItems(MVPresetServerResponseLayout layout)
            {
                MVPresetLayoutItemData retData = new MVPresetLayoutItemData();
                retData.ItemGuideText = layout.description;
                retData.LayoutId = layout.layoutId;
                retData.style = GetStyle(layout);
                retData.itemDataList.AddRange(layout.sources.ConvertAll(source =>
                {
                    MVPresetLayoutItem tmpData = new MVPresetLayoutItem();
                    // An id that matches no member name leaves ItemType at its default, APP, so
                    // such a source is converted as an app.
                    Enum.TryParse<MVPresetItemType>(source.id, out tmpData.ItemType);
                    switch (tmpData.ItemType)
                    {
                        case MVPresetItemType.APP:
                            tmpData.AppId = source.detail.id;
                            tmpData.AppTitle = source.detail.title;
                            // The resolution part of the icon URL is replaced with the 72 size.
                            tmpData.AppIconUrl = source.detail.icon.Replace(MVLaunchConfig.ICON_RESOLUTION, MVLaunchConfig.ICON_SIZE_72);
                            // The keyword is kept only when the server marks the app as deeplink
                            // capable. Otherwise it is empty and ToLaunchData adds no deeplink.
                            tmpData.DeepLinkKeyword = source.detail.deeplink ? source.detail.keyword : string.Empty;
                            break;
                        case MVPresetItemType.CAMERA:
                            tmpData.AppId = MVLaunchConfig.USB_CAM_APPID;
                            tmpData.AppIconUrl = source.detail.icon.Replace(MVLaunchConfig.ICON_RESOLUTION, MVLaunchConfig.ICON_SIZE_72);
                            break;
                        case MVPresetItemType.MOBILE:
                            tmpData.AppId = MVLaunchConfig.SCREEN_MIRRORING_APPID;
                            tmpData.AppSubId = source.detail.id;
                            tmpData.AppIconUrl = source.detail.icon.Replace(MVLaunchConfig.ICON_RESOLUTION, MVLaunchConfig.ICON_SIZE_72);
                            break;
                        case MVPresetItemType.SOURCE:
                            // A source found in the list supplies the app id, source type and
                            // icon. An unknown source falls back to the TV viewer app with no sub
                            // id, and an empty icon falls back to the server's icon.
                            MVSourceListData targetData = MVSourceList.GetSource(source.detail.id);
                            if(targetData != null)
                            {
                                tmpData.AppId = targetData.AppID;
                                tmpData.AppSubId = targetData.SourceType;
                                tmpData.AppIconUrl = targetData.IconUrl;
                            }
                            else
                            {
                                tmpData.AppId = MVLaunchConfig.TV_VIEWER_APPID;
                            }
                            if (string.IsNullOrEmpty(tmpData.AppIconUrl))
                            {
                                tmpData.AppIconUrl = source.detail.icon.Replace(MVLaunchConfig.ICON_RESOLUTION, MVLaunchConfig.ICON_SIZE_72);
                            }
                            break;
                        case MVPresetItemType.WATCHING:
                            tmpData.AppIconUrl = source.detail.icon.Replace(MVLaunchConfig.ICON_RESOLUTION, MVLaunchConfig.ICON_SIZE_72);
                            break;
                    }

                    FSLogger.Error("Item:" + tmpData.AppId + ":" + tmpData.AppSubId + ":" + tmpData.AppTitle);
                    return tmpData;
                }));
                return retData;
            }

            /// <summary>
            /// Two, three or four sources choose between a mobile (portrait) style and a plain one,
            /// and four also choose between equal screens and one large screen. Five sources give
            /// the five-screen style, and any other count gives NONE. Four sources with one MOBILE
            /// and equalScreen set give FourScreen_Portrait_None_None, which ToLaunchData then
            /// renames.
            /// </summary>
            private static MMOStyle GetStyle(MVPresetServerResponseLayout layout)
            {
                if (layout.sources.Count == 2)
                {
                    // A source counts as mobile only when its id is exactly "MOBILE".
                    return layout.sources.Exists(s => s.id == MVPresetItemType.MOBILE.ToString()) ?  MMOStyle.PAM_SL : MMOStyle.CPAP_MM;
                }
                else if(layout.sources.Count == 3)
                {
                    return layout.sources.Exists(s => s.id == MVPresetItemType.MOBILE.ToString()) ?  MMOStyle.ThreeScreen_Portrait_Large_None : MMOStyle.ThreeScreen_None_Large_None;
                }
                else if(layout.sources.Count == 4)
                {
                    return layout.sources.Exists(s => s.id == MVPresetItemType.MOBILE.ToString()) ?
                    (layout.equalScreen?  MMOStyle.FourScreen_Portrait_None_None : MMOStyle.FourScreen_Portrait_Large_None) :
                    (layout.equalScreen ? MMOStyle.FourScreen_None_None_None : MMOStyle.FourScreen_None_Large_None);
                }
                else if(layout.sources.Count == 5)
                {
                    return MMOStyle.FiveScreen_None_None_None;
                }
                return MMOStyle.NONE;
            }
        }
    }
}
