/*
 * Answers questions about TV input sources and what is on screen now, drawing on a source list
 * that is fetched once from SourceManager and then cached in the instance. IsSourceChanged checks
 * a saved item against the supported external inputs and compares its icon URL with the icon paths
 * in the list. When they differ, it stores the matching entry, so UpdateSourceInfo can only be
 * called after a check that returned true. GetCurrentSourceInfo asks the TV service for the active
 * source and fills a CurrentSourceInfo with the name and icon helpers. That result is also cached
 * for the life of the instance, and a failure falls back to a Dtv description.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using MSView.Common;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.SourceList;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.ScreenOnScreen.MMOSaveData;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.System;

namespace MSView.Controls.SourceInfo
{
    using SourceInfo = Tizen.TV.Service.CoBA.Core.Manager.SourceInfo;

    internal class ExtSourceInfoHandler
    {
        /// <summary>
        /// IsSupporetedSource matches these names with exact, case-sensitive equality, so "hdmi1"
        /// is rejected even though FindChange later parses the name without regard to case.
        /// </summary>
        private static readonly List<string> supportedSourceList = new List<string>()
        {
            "HDMI1",
            "HDMI2",
            "HDMI3",
            "HDMI4",
            "HDMI5",
            "HDMI6",
            "AV1",
            "COMP1",
            "DisplayPort",
            "USB_C"
        };

        /// <summary>
        /// Null means the list has not been fetched yet or the last fetch failed. Once it is set,
        /// it is never refreshed for this instance.
        /// </summary>
        private List<SourceInfo> sourceList = null;
        /// <summary>
        /// FindChange sets this and clears it at the start of every call, so after a check that
        /// found no change, UpdateSourceInfo throws.
        /// </summary>
        private SourceInfo foundInfo = null;
        private string sourceType = null;
        /// <summary>
        /// Once filled, GetCurrentSourceInfo hands back this same object, so a later source switch
        /// is not seen by this instance.
        /// </summary>
        private CurrentSourceInfo currentSourceInfo = null;

        /// <summary>
        /// This is the index into MVConfig.TvViewerList, and GetCurrentSourceInfo passes it as a
        /// ushort to CreateSourceControl.
        /// </summary>
        private int tvViewerID = 0;

        public ExtSourceInfoHandler(string appID)
        {
            if (MVConfig.TvViewerList.Contains(appID))
            {
                tvViewerID = MVConfig.TvViewerList.IndexOf(appID);
            }
            else
            {
                // An appID that is not in the viewer list takes the index of the default tv-viewer
                // entry.
                tvViewerID = MVConfig.TvViewerList.IndexOf("org.tizen.tv-viewer");
            }

            FSLogger.Error(string.Format("sourceType : {0} sourceEnumType :{1} ", appID, tvViewerID));
        }

        ~ExtSourceInfoHandler()
        {
            sourceList = null;
            foundInfo = null;
            currentSourceInfo = null;
        }

        /// <summary>
        /// The checks run in a fixed order: supported input, then the cached list, then the icon
        /// comparison. The result is true only when a matching entry exists and none of its icon
        /// paths equals the saved icon URL.
        /// </summary>
        public bool IsSourceChanged(MMOSaveItem info)
        {
            if (IsSupporetedSource(info) == false)
            {
                FSLogger.Error("Not Supporeted Source: [" + info.appid + "|" + info.sourcetype + "]");
                return false;
            }
            if (GetLatestSourceList() == false)
            {
                FSLogger.Error("Cannot get the latset SourceList");
                return false;
            }

            return FindChange(info);
        }

        private bool FindChange(MMOSaveItem info)
        {
            foundInfo = null;
            // Nothing in this call chain catches the exception that Enum.Parse throws when
            // sourcetype is not a Source name, so it reaches the caller of IsSourceChanged.
            Source sourceType = (Source)Enum.Parse(typeof(Source), info.sourcetype, true);
            var items = sourceList.Where(item => ((Source)item.SourceType == sourceType));
            if (items == null || items.Count() == 0)
            {
                FSLogger.Error(string.Format("Cannot find : {0}", sourceType));
                return false;
            }

            //Compare the latest Icon adn MMO Save Icon path 
            if (items.Any(source => source.IconPath == info.iconurl || source.LauncherFocusedIconPath == info.iconurl) == true)
            {
                FSLogger.Error(string.Format("No Change : {0}", sourceType));
                return false;
            }

            // When several entries share the source type, only the first one supplies the new
            // icon.
            foundInfo = items.First();

            return true;
        }

        private bool GetLatestSourceList()
        {
            // A cached list short-circuits the fetch, while a null list makes every call try
            // again.
            if (sourceList != null)
            {
                return true;
            }

            try
            {
                Dictionary<string, SourceInfo> currentSourceInfoList;
                // If the out dictionary comes back null, .Values throws, the catch logs it, and
                // sourceList stays null, so the method returns false.
                SourceManager.GetInstance().GetCurrentSourceInfoList(out currentSourceInfoList);
                sourceList = currentSourceInfoList.Values.ToList();
            }
            catch (Exception ex)
            {
                FSLogger.Error("Exception: " + ex.Message);
            }

            return sourceList != null;
        }

        private bool IsSupporetedSource(MMOSaveItem info)
        {
            if (MVConfig.TvViewerList.Contains(info.appid) == false)
            {
                return false;
            }

            return supportedSourceList.Any(sourceType => sourceType == info.sourcetype);
        }

        /// <summary>
        /// Only IconPath is copied into iconurl; the launcher icon path is not written back.
        /// </summary>
        public void UpdateSourceInfo(ref MMOSaveItem info)
        {
            if (foundInfo == null)
            {
                throw new InvalidOperationException("IsSourceChanged must be called before this!!!");
            }
            FSLogger.Error("Old:[" + info.iconurl + "] New:[" + foundInfo.IconPath + "]");
            info.iconurl = foundInfo.IconPath;
        }

        public string GetSourceName(string type)
        {
            string name = string.Empty;
            // TVPLUS is not an entry in the source list, so its name comes from the text
            // resources.
            if (type == @"TVPLUS")
            {
                name = MSView.TextResource.TextResource.Resources.TV_SID_QUAVILOR_TV_PLUS;
            }
            else
            {
                // The return value is ignored, so if fetching failed, sourceList is null and no
                // entry is found.
                GetLatestSourceList();
                // The enum name of each entry is compared with type, ignoring case, and the first
                // match wins.
                var sourceInfo = sourceList?.Where(source => source.SourceType.ToString().ToUpperInvariant() == type.ToUpperInvariant()).FirstOrDefault();
                {
                    // The user-edited name comes first, then the detected name, then the type
                    // string. For example, a missing entry for "HDMI2" gives the name "HDMI2".
                    if (sourceInfo?.EditName?.Length > 0)
                    {
                        name = sourceInfo.EditName;
                    }
                    else if (sourceInfo?.DetectedName?.Length > 0)
                    {
                        name = sourceInfo.DetectedName;
                    }
                    else
                    {
                        name = type;
                    }
                }
            }
            FSLogger.Error("[" + type + "|" + name + "]");
            return name;
        }

        public string GetSourceIconPath(string type)
        {
            string iconPath = string.Empty;
            if (type == @"TVPLUS")
            {
                iconPath = ResourceUtility.GetResourcePath("com.quavilor.tv.coba.source", "SOURCE/source_icon_device_quavilortvplus.svg");
            }
            else
            {
                GetLatestSourceList();
                var sourceInfo = sourceList?.Where(source => source.SourceType.ToString().ToUpperInvariant() == type.ToUpperInvariant()).FirstOrDefault();
                if (sourceInfo != null)
                {
                    // An empty or null IconPath gives "", so this method never returns null.
                    iconPath = sourceInfo.IconPath?.Length > 0 ? sourceInfo.IconPath : "";
                }
            }
            FSLogger.Error("[" + type + "|" + iconPath + "]");
            return iconPath;
        }

        public string GetSourceLauncherIconPath(string type)
        {
            string iconPath = string.Empty;
            if (type == @"TVPLUS")
            {
                iconPath = ResourceUtility.GetResourcePath("com.quavilor.tv.coba.source", "SOURCE/source_icon_device_quavilortvplus.svg");
            }
            else
            {
                GetLatestSourceList();
                var sourceInfo = sourceList?.Where(source => source.SourceType.ToString().ToUpperInvariant() == type.ToUpperInvariant()).FirstOrDefault();
                if (sourceInfo != null)
                {
                    // An empty launcher-focused icon falls back to IconPath, which is passed on as
                    // is.
                    iconPath = sourceInfo.LauncherFocusedIconPath?.Length > 0 ? sourceInfo.LauncherFocusedIconPath : sourceInfo.IconPath;
                }
            }
            FSLogger.Error("[" + type + "|" + iconPath + "]");
            return iconPath;
        }

        public bool GetCurrentSourceInfo(out CurrentSourceInfo current)
        {
            // Even the Dtv fallback built after a failure is served again here without asking the
            // service.
            if (currentSourceInfo != null)
            {
                FSLogger.Error("return previous info : " + currentSourceInfo.ToString());
                current = currentSourceInfo;
                return true;
            }

            using (CheckTime ct = new CheckTime("GetCurrentSourceInfo"))
            {
                try
                {
                    // The object is created before the service calls, so the catch block normally
                    // finds it and reuses any fields already set.
                    currentSourceInfo = new CurrentSourceInfo();

                    // This holds -1 until the service writes the real source through the ref
                    // argument.
                    Source src = (Source)(-1);
                    int ret = 0;

                    using (var sourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.Default, (ushort)tvViewerID))
                    {
                        ret = sourceControl.GetCurrentSourceInfo(ref src);
                    }

                    FSLogger.Error(string.Format("GetCurrentSourceInfo source : {0}", src));
                    // Only a return value of 1 counts as success. Any other value goes to the Dtv
                    // fallback in the catch block.
                    if (ret != 1)
                    {
                        throw new InvalidOperationException(string.Format("Cannot get current source type from GetCurrentSourceInfo!!! result : {0}", ret));
                    }

                    // For Dtv, the channel type separates TV Plus from broadcast. If serviceData
                    // is null, Type stays empty, so the lookups below find no entry and Name and
                    // the icon paths end up empty.
                    if (src == Source.Dtv)
                    {
                        using (var serviceData = Singleton<TVServiceManager>.GetInstance().GetCurrentServiceData(Profile.Default))
                        {
                            if (serviceData != null)
                            {
                                // "TVPLUS" is the exact string that the name and icon helpers test
                                // for.
                                currentSourceInfo.Type = serviceData.GetChannelType() == ChannelType.Tvplus ? "TVPLUS" : Source.Dtv.ToString();
                                currentSourceInfo.Major = serviceData.GetMajor().ToString();
                                currentSourceInfo.Minor = serviceData.GetMinor().ToString();
                                currentSourceInfo.ServiceID = serviceData.GetServiceId().ToString();
                            }
                        }
                    }
                    else
                    {
                        currentSourceInfo.Type = src.ToString();
                    }

                    currentSourceInfo.Name = GetSourceName(currentSourceInfo.Type);
                    currentSourceInfo.IconPath = GetSourceIconPath(currentSourceInfo.Type);
                    currentSourceInfo.LauncherIconPath = GetSourceLauncherIconPath(currentSourceInfo.Type);

                    FSLogger.Error("Current source from TVS => " + currentSourceInfo.ToString());
                }
                catch (Exception ex)
                {
                    // The fallback overwrites Type, Name and both icons, but Major, Minor and
                    // ServiceID keep whatever was set before the failure.
                    if (currentSourceInfo == null)
                    {
                        currentSourceInfo = new CurrentSourceInfo();
                    }

                    currentSourceInfo.Type = Source.Dtv.ToString();
                    currentSourceInfo.Name = GetSourceName(currentSourceInfo.Type);
                    currentSourceInfo.IconPath = GetSourceIconPath(currentSourceInfo.Type);
                    currentSourceInfo.LauncherIconPath = GetSourceLauncherIconPath(currentSourceInfo.Type);

                    FSLogger.Error("Exception: " + ex.Message);
                }
            }

            // By this point the object is always non-null, so the method returns true.
            current = currentSourceInfo;
            return currentSourceInfo != null;
        }

        public Source GetCurrentSourceType()
        {
            FSLogger.Error(string.Format("GetCurrentSourceType : [{0}]", TVSLastSourceHandler.SourceType));
            // The current source type is read from the shared TVSLastSourceHandler state and is
            // not queried from the service here.
            return TVSLastSourceHandler.SourceType;
        }

        /// <summary>
        /// Dvi and Dvi2 also count as HDMI here, while Hdmi5 and other inputs do not.
        /// </summary>
        public bool IsHDMISource(Source source)
        {
            switch(source)
            {
                case Source.Hdmi1:
                case Source.Hdmi2:
                case Source.Hdmi3:
                case Source.Hdmi4:
                case Source.Dvi:
                case Source.Dvi2:
                    return true;
                default:
                    return false;
            }
        }

        public static Source GetMledMultiviewLastFocusedSource()
        {
            string tempSource = string.Empty;
            try
            {
                tempSource = Vconf.GetString("memory/mledmultiview/last_focused_source");
                // A missing, empty or unknown vconf value makes Parse throw, and the catch sends
                // the call to the last-source fallback below.
                Source source = (Source)Enum.Parse(typeof(Source), tempSource, true);
                FSLogger.Error(string.Format("[{0}] : [{1}|{2}]", "memory/mledmultiview/last_focused_source", tempSource, source));

                // Only Dtv and the HDMI/DVI inputs are passed through. Any other parsed source
                // falls back to the last source type.
                switch (source)
                {
                    //VIEWER
                    case Source.Dtv:
                    //EXT
                    case Source.Hdmi1:
                    case Source.Hdmi2:
                    case Source.Hdmi3:
                    case Source.Hdmi4:
                    case Source.Dvi:
                    case Source.Dvi2:
                        return source;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error(tempSource + " --> Exception: " + ex.Message);
            }

            return TVSLastSourceHandler.SourceType;
        }

        public bool IsPCorConsole(string type)
        {
            // If the list is null or type has no match, sourceInfo is null and the dereference
            // below throws. The catch then turns that into a false result.
            GetLatestSourceList();
            try
            {
                SourceInfo sourceInfo = sourceList.Where(source => source.SourceType.ToString().ToUpperInvariant() == type.ToUpperInvariant()).FirstOrDefault();

                int deviceType;
                SourceList.GetSourceDeviceType((int)sourceInfo.SourceType, out deviceType, (int)sourceInfo.MbrActivityIndex);

                switch (deviceType)
                {
                    // Only device type codes 7 and 9 return true; any other code, or any failure,
                    // returns false.
                    case 7:
                    case 9:
                        FSLogger.Error(string.Format("Current Source(Game or PC): [{0}]", deviceType));
                        return true;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error("Exception: " + ex.Message);
            }

            return false;
        }
    }
}
