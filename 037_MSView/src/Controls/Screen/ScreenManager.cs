/*
 * Keeps, for each virtual screen name, what kind of content that screen shows and, for mirrored
 * content, whether it comes from a phone or a PC. It also translates between screen names, numeric
 * screen IDs, layout positions and resource IDs. Every translation reads the layout models from
 * MVLayoutUIFactory.ScreenViewDataManager, and this class stores no position data of its own. The
 * two dictionaries are seeded with Invalid entries at construction and by ClearContentType, then
 * written by the SetZoneContentType and SetMobileScreenContentType overloads. Position-based
 * overloads first map the position to a screen name, so both dictionaries are keyed only by
 * EnumVSName.
 */
using System.Collections.Generic;
using MSView.Common;
using MSView.Models.Screen;
using MSView.Models.MVLayout;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using MSView.Controls.AppInfo;
using Tizen.TV.Service.CoBA.Common;
using MSView.Models.AppInfo;
using MSView.Controls.Common;
using MSView.Controls.VirtualScreen;
using MSView.Views.MVLayout;

namespace MSView.Controls.Screen
{
    using Screen = MSView.Models.Screen.Screen;

    class ScreenManager : Tizen.TV.Service.CoBA.Common.Singleton<ScreenManager>
    {
        /// <summary>
        /// Content kind per screen name. Reads use the indexer, so a name that was never seeded or
        /// set throws KeyNotFoundException. Guarded by locking on the dictionary itself.
        /// </summary>
        Dictionary<EnumVSName, Screen.ScreenContentType> contentTypeDic = new Dictionary<EnumVSName, Screen.ScreenContentType>();
        /// <summary>
        /// Phone-or-PC detail per screen name, only meaningful while the same name's content type
        /// is Mobile. Guarded by locking on itself.
        /// </summary>
        Dictionary<EnumVSName, Screen.MobileDetailType> mobileDetailTypeDic = new Dictionary<EnumVSName, Screen.MobileDetailType>();

        private ScreenManager()
        {
            Initialize();
        }

        private void Initialize()
        {
            FSLogger.Info("Initialize");
            InitializeContentTypeDic();
        }

        private void InitializeContentTypeDic()
        {
            FSLogger.Error("InitializeContentTypeDic");
            // The two locks are taken in this order, contentTypeDic then mobileDetailTypeDic, and
            // no other method here holds one while waiting for the other. Both dictionaries
            // therefore change together, and a reader never sees one cleared while the other is
            // still full.
            lock (contentTypeDic)
            {
                lock (mobileDetailTypeDic)
                {
                    // Clearing first makes this a full reset rather than a merge. Without it, the
                    // Add calls below would throw ArgumentException on keys that already exist,
                    // for example on a second ClearContentType.
                    contentTypeDic.Clear();
                    mobileDetailTypeDic.Clear();
                    // The switch sets how many names are seeded. For example, NumOfViews 5 seeds
                    // every value from VS1 to VS9, which is nine entries if the enum values are
                    // contiguous. A value of 2, or any other unlisted value, seeds VS1 to VS6.
                    switch (CommonConfig.NumOfViews)
                    {
                        case 2:
                            {
                                for (EnumVSName type = EnumVSName.VS1; type <= EnumVSName.VS6; type++)
                                {
                                    contentTypeDic.Add(type, MSView.Models.Screen.Screen.ScreenContentType.Invalid);
                                    mobileDetailTypeDic.Add(type, MSView.Models.Screen.Screen.MobileDetailType.Invalid);
                                }
                                break;
                            }
                        case 4:
                        case 5:
                            {
                                for (EnumVSName type = EnumVSName.VS1; type <= EnumVSName.VS9; type++)
                                {
                                    contentTypeDic.Add(type, MSView.Models.Screen.Screen.ScreenContentType.Invalid);
                                    mobileDetailTypeDic.Add(type, MSView.Models.Screen.Screen.MobileDetailType.Invalid);
                                }
                            }
                            break;
                        default:
                            for (EnumVSName type = EnumVSName.VS1; type <= EnumVSName.VS6; type++)
                            {
                                contentTypeDic.Add(type, MSView.Models.Screen.Screen.ScreenContentType.Invalid);
                                mobileDetailTypeDic.Add(type, MSView.Models.Screen.Screen.MobileDetailType.Invalid);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// IDs 0, 300 and 400 are fixed here and skip the layout lookup, so they resolve even when
        /// no layout model exists. Any other ID missing from the layout yields the enum's zero
        /// value.
        /// </summary>
        public EnumVSName GetVSName(int vsid)
        {
            if (vsid == 0)
                return EnumVSName.Default;
            else if (vsid == 300)
                return EnumVSName.EdenAndFullOSD;
            else if (vsid == 400)
                return EnumVSName.EdenAndFullOSD;
            else
                return MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenViewVSModelByVSID(vsid)?.VSName ?? 0;
        }

        public EnumVSName GetVSName(MVScreenPosition pos)
        {
            // The position is cast straight to the layout's ScreenInfo, so the two enums must
            // share underlying values. An unknown position gives the zero enum value.
            return MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenViewVSModel((MSView.Models.MVLayout.ScreenInfo)pos)?.VSName ?? 0;
        }

        public MVScreenPosition GetZonePosition(EnumVSName vsname)
        {
            // The model is looked up twice, once to test for null and once to read it. The
            // fallback NONE is the same sentinel that the position-based setters and getters
            // reject.
            if (MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenViewVSModel(vsname) != null)
            {
                return (MVScreenPosition)MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenViewVSModel(vsname).ScreenInfo;
            }

            return MVScreenPosition.MVSCREEN_POSITION_NONE;
        }

        public MVScreenPosition GetZonePosition(int vsid)
        {
            if (MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenViewVSModelByVSID(vsid) != null)
            {
                return (MVScreenPosition)MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenViewVSModelByVSID(vsid).ScreenInfo;
            }

            return MVScreenPosition.MVSCREEN_POSITION_NONE;
        }

        public int GetVSNum(EnumVSName vsname)
        {
            // -1 means no layout model carries this name.
            return MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenViewVSModel(vsname)?.VSID ?? -1;
        }

        public int GetVSNum(MVScreenPosition pos)
        {
            var vsName = GetVSName(pos);
            // Default is treated as "no screen here" and short-circuits to -1 instead of looking
            // up a VSID for it.
            if (vsName != EnumVSName.Default) { return GetVSNum(vsName); }
            return -1;
        }

        public int GetRscID(EnumVSName vsName)
        {
            var model = MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenViewVSModel(vsName);
            if (model != null)
            {
                return model.ResourceId;
            }
            return -1;
        }

        /// <summary>
        /// Same lookup as GetVSName(MVScreenPosition), returning the resource ID, or -1 when no
        /// model sits at that position. The log line records the whole mapping for the position.
        /// </summary>
        public int GetRscID(MVScreenPosition pos)
        {
            var model = MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenViewVSModel((MSView.Models.MVLayout.ScreenInfo)pos);
            if (model != null)
            {
                FSLogger.Info($"GetRscID pos:[{pos}] => {model.ScreenInfo}|{model.VSName}|{model.VSID}|{model.ResourceId}");
                return model.ResourceId;
            }

            return -1;
        }

        public MVScreenPosition GetScreenPositionByRscID(int rscID)
        {
            var model = MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenViewVSModelByRscID(rscID);
            return model != null ? (MVScreenPosition)model.ScreenInfo : MVScreenPosition.MVSCREEN_POSITION_NONE;
        }

        public EnumVSName GetVSNameByRscID(int rscID)
        {
            var model = MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenViewVSModelByRscID(rscID);
            return model != null ? model.VSName : EnumVSName.Default;
        }

        /// <summary>
        /// Classifies a screen by the app ID it is running. For example, "org.tizen.tv-viewer-sub2"
        /// gives Source, and an ID that the app information store reports as locked gives
        /// LockedApp.
        /// </summary>
        public void SetZoneContentType(EnumVSName key, string value)
        {
            Screen.ScreenContentType type = Screen.ScreenContentType.Invalid;

            switch (value)
            {
                case "org.tizen.tv-viewer":
                case "org.tizen.tv-viewer-sub1":
                case "org.tizen.tv-viewer-sub2":
                case "org.tizen.tv-viewer-sub3":
                case "org.tizen.tv-viewer-sub4":
                    type = Screen.ScreenContentType.Source;
                    break;
                case "com.quavilor.tv.UsbCameraApp":
                    type = Screen.ScreenContentType.UsbCam;
                    break;

                /* For example: AirPlayscreen
                    * com.quavilor.tv.airplay-app-2
                    */
                case "com.quavilor.tv.airplay-app-2":
                case "org.tizen.ScreenMirroring-app-tv":
                    type = Screen.ScreenContentType.Mobile;
                    // The mirroring case returns early because SetMobileScreenContentType stores
                    // both the Mobile content type and the detail itself. The store and log at the
                    // end of this method are skipped for these two app IDs.
                    if (GetLaunchDataMobileDetailType(key) == Screen.MobileDetailType.PC)
                    {
                        SetMobileScreenContentType(key, Screen.MobileDetailType.PC);
                    }
                    else
                    {
                        SetMobileScreenContentType(key, Screen.MobileDetailType.Mobile);
                    }
                    return;

                default:
                    // Any app ID without its own case falls here. When GetAppInformation returns
                    // null, the app is treated as an ordinary App and not as locked.
                    AppInformation appInfo =
                        Singleton<AppInformationDataManager>
                            .GetInstance().GetAppInformation(value);
                    if (appInfo != null && appInfo.IsLocked())
                    {
                        type = Screen.ScreenContentType.LockedApp;
                        break;
                    }
                    else
                    {
                        type = Screen.ScreenContentType.App;
                        break;
                    }                
            }

            // The indexer assignment adds the key if it is missing, so a name outside the seeded
            // range becomes readable after being set.
            lock (contentTypeDic)
            {
                contentTypeDic[key] = type;
            }

            FSLogger.Error(string.Format("SetZoneContentType:{0} [{1}], contenttype:{2}",
                                key, GetZonePosition(key), type));
        }

        /// <summary>
        /// Decides between PC and Mobile for a mirroring screen. A global launch argument equal to
        /// "PC" wins for every screen. Otherwise the screen's own launch parameters are checked.
        /// For example, with LaunchData "TV" and parameters {"MirroringType": "PC"}, the result is
        /// PC. Missing parameters or any other value give Mobile.
        /// </summary>
        private Screen.MobileDetailType GetLaunchDataMobileDetailType(EnumVSName vsName)
        {
            if (Singleton<MVInfoController>.GetInstance().LaunchInfo.LaunchData == "PC")
            {
                FSLogger.Error("LaunchData is PC");
                return Screen.MobileDetailType.PC;
            }

            Dictionary<string, string> param = Singleton<VirtualScreenContext>.GetInstance().GetLaunchParam(vsName);
            if (param != null &&
               param.TryGetValue("MirroringType", out string mirroringType) &&
               mirroringType == "PC")
            {
                FSLogger.Error("Launched PC by Saved or Setup");
                return Screen.MobileDetailType.PC;
            }

            return Screen.MobileDetailType.Mobile;
        }

        public void SetZoneContentType(EnumVSName vsName, MSView.Models.Screen.Screen.ScreenContentType type)
        {
            lock (contentTypeDic)
            {
                contentTypeDic[vsName] = type;
            }

            FSLogger.Error(string.Format("SetZoneContentType:{0} [{1}], contenttype:{2}",
                                vsName, GetZonePosition(vsName), type));
        }

        /// <summary>
        /// NONE is rejected up front. Any other position is mapped to a name, and a position with
        /// no layout model would store the value under the enum's zero value.
        /// </summary>
        public void SetZoneContentType(MVScreenPosition screenPos, MSView.Models.Screen.Screen.ScreenContentType type)
        {
            if (screenPos == MVScreenPosition.MVSCREEN_POSITION_NONE)
            {
                FSLogger.Error("MVScreenPosition is invalid");
                return;
            }

            lock (contentTypeDic)
            {
                // GetVSName is evaluated inside the lock, so the layout lookup runs while
                // contentTypeDic is held.
                contentTypeDic[GetVSName(screenPos)] = type;
            }

            FSLogger.Error(string.Format("SetZoneContentType:{0} [{1}], contenttype:{2}",
                GetVSName(screenPos), screenPos, type));
        }

        /// <summary>
        /// Throws KeyNotFoundException for a name that has been neither seeded nor set.
        /// </summary>
        public Screen.ScreenContentType GetContentType(EnumVSName vsName)
        {
            Screen.ScreenContentType type = Screen.ScreenContentType.Invalid;
            lock (contentTypeDic)
            {
                type = contentTypeDic[vsName];
            }
            FSLogger.Error(string.Format("GetContentType:{0} [{1}], contenttype:{2}",
                               vsName, GetZonePosition(vsName), type));
            return type;
        }

        /// <summary>
        /// NONE returns Invalid without touching the dictionary. Any other position is resolved
        /// through the layout, and a name missing from the dictionary throws.
        /// </summary>
        public Screen.ScreenContentType GetContentType(MVScreenPosition screenPos)
        {
            if (screenPos == MVScreenPosition.MVSCREEN_POSITION_NONE)
            {
                FSLogger.Error(string.Format("{0} is invalid", screenPos));
                return Screen.ScreenContentType.Invalid;
            }

            Screen.ScreenContentType type = Screen.ScreenContentType.Invalid;
            lock (contentTypeDic)
            {
                type = contentTypeDic[GetVSName(screenPos)];
            }
            FSLogger.Error(string.Format("GetContentType:{0} [{1}], contenttype:{2}",
                                GetVSName(screenPos), screenPos, type));
            return type;
        }

        /// <summary>
        /// Always marks the screen as Mobile before recording the detail. The two writes are under
        /// separate locks, so a reader can briefly see Mobile with the previous detail.
        /// </summary>
        public void SetMobileScreenContentType(EnumVSName vsName,
           Screen.MobileDetailType type = MSView.Models.Screen.Screen.MobileDetailType.Mobile)
        {
            SetZoneContentType(vsName, Screen.ScreenContentType.Mobile);

            lock (mobileDetailTypeDic)
            {
                mobileDetailTypeDic[vsName] = type;
            }

            FSLogger.Error(string.Format("SetMobileScreenContentType:{0} [{1}], mobile detail type:{2}",
                                vsName, GetZonePosition(vsName), type));
        }

        /// <summary>
        /// Same as the name overload, but a NONE position makes the inner SetZoneContentType return
        /// early while the detail is still written, under the zero enum value of GetVSName.
        /// </summary>
        public void SetMobileScreenContentType(
            MVScreenPosition screen, Screen.MobileDetailType type = Screen.MobileDetailType.Mobile)
        {
            SetZoneContentType(screen, Screen.ScreenContentType.Mobile);

            lock (mobileDetailTypeDic)
            {
                mobileDetailTypeDic[GetVSName(screen)] = type;
            }

            FSLogger.Error(string.Format("SetMobileScreenContentType:{0} [{1}], mobile detail type:{2}",
                                GetVSName(screen), screen, type));
        }

        public Screen.MobileDetailType GetMobileScreenContentType(MVScreenPosition screen)
        {
            if (screen == MVScreenPosition.MVSCREEN_POSITION_NONE)
            {
                FSLogger.Error(string.Format("{0} is invalid", screen));
                return Screen.MobileDetailType.Invalid;
            }

            // The detail is reported only while the content type is Mobile. A stale detail left
            // from earlier mirroring is hidden once the screen shows something else.
            if (GetContentType(screen) != Screen.ScreenContentType.Mobile)
            {
                FSLogger.Error(string.Format("{0} is not mobile.", screen));
                return Screen.MobileDetailType.Invalid;
            }

            Screen.MobileDetailType type = Screen.MobileDetailType.Invalid;
            lock (mobileDetailTypeDic)
            {
                type = mobileDetailTypeDic[GetVSName(screen)];
            }

            FSLogger.Error(string.Format("GetMobileScreenContentType:{0} [{1}], mobile detail type:{2}",
                                GetVSName(screen), screen, type));

            return type;
        }

        /// <summary>
        /// Resets both dictionaries to Invalid. The number of names reseeded depends on
        /// CommonConfig.NumOfViews at the time of the call, so calling this after NumOfViews
        /// changes resizes the maps.
        /// </summary>
        public void ClearContentType()
        {
            FSLogger.Error("Clear Zone ContentType");
            InitializeContentTypeDic();
        }
    }
}
