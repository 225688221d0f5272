/*
 * Keeps one multiview state record (mode, off and focused app ids, and high and low quality screen
 * indices), serializes it to JSON and publishes it through Notifier under the vconf key
 * "memory/multiscreen/info". The constructor reads the quality setting once and caches the two
 * screen indices, which SetMode later copies into the record. SetInfoVconfOn and SetInfoVconfOff
 * are the write paths. ClearInfoVconf reads the published value back and writes an off record only
 * when that value is not already off. Launch data is held separately and searched for a TV viewer
 * entry.
 */
using System;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;
using MSView.Models.Multiview;
using MSView.Models.VirtualScreeen;
using MSView.Controls.Layout;
using MSView.Controls.Screen;
using MSView.Common;
using Tizen.TV.ScreenOnScreen.MVLaunchData;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.ScreenOnScreen.VirtualScreen;

namespace MSView.Controls.Common
{
    class MVInfoController : Singleton<MVInfoController>
    {
        private Info info = null;
        private MVLaunchData launchData = null;

        public LaunchInfo LaunchInfo { get; private set; } = new LaunchInfo();

        private string highQuality = null;
        private string lowQuality = null;

        private Notifier notifier = null;

        private MVInfoController() : base()
        {
            FSLogger.Info();
            info = new Info();
            launchData = new MVLaunchData();
            notifier = Singleton<Notifier>.GetInstance();
            UpdateScreenQualityInfo();
        }

        public void Initialize()
        {

        }

        public void Terminate()
        {
            // Only LaunchInfo is reset here; the state record and the launch data keep their
            // values.
            LaunchInfo.Clear();
        }

        private void UpdateScreenQualityInfo()
        {
            // Starts at 1 and falls back to 1 when the config read throws. Quality 1 maps high to
            // VS1 and low to VS2, and quality 2 swaps them.
            int quality = 1;
            try
            {
                quality = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/multiview.view_composition");
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to get FMS_MULTIVIEW_QUALITY. " + e.Message);
                quality = 1;
            }
            FSLogger.Error("FMS_MULTIVIEW_QUALITY. " + String.Format("{0}", quality));
            if (quality == 1)
            {
                highQuality = Singleton<VirtualScreenMap>.GetInstance().VirtualScreenIndex(EnumVSName.VS1.ToString()).ToString();
                lowQuality = Singleton<VirtualScreenMap>.GetInstance().VirtualScreenIndex(EnumVSName.VS2.ToString()).ToString();
            }
            else if (quality == 2)
            {
                highQuality = Singleton<VirtualScreenMap>.GetInstance().VirtualScreenIndex(EnumVSName.VS2.ToString()).ToString();
                lowQuality = Singleton<VirtualScreenMap>.GetInstance().VirtualScreenIndex(EnumVSName.VS1.ToString()).ToString();
            }
        }

        public void SetOffAppId(string appid)
        {
            info.off_appid = appid;
        }

        public string GetOffAppId()
        {
            return info.off_appid;
        }

        public void SetMode(MultiViewMode mode)
        {
            info.mode = mode.ToString();
            // When off, both quality fields become empty strings, so the published JSON carries no
            // screen indices.
            info.HighQuality = mode == MultiViewMode.on ? highQuality : "";
            info.LowQuality = mode == MultiViewMode.on ? lowQuality : "";
            // Turning on erases any stored off and focused app ids.
            if (mode == MultiViewMode.on)
            {
                info.off_appid = "";
                info.focused_appid = "";
            }
        }

        public MultiViewMode GetMode()
        {
            // Any mode string other than "on", including null, reads as off.
            return (info.mode == MultiViewMode.on.ToString()) ? MultiViewMode.on : MultiViewMode.off;
        }

        public void SetMVLaunchData(MVLaunchData data)
        {
            FSLogger.Error("SetMVSetupAppLaunchData " + data.ToString());
            this.launchData = data;
        }

        public MVLaunchData GetMVLaunchData()
        {
            return this.launchData;
        }

        public MVLaunchAppInfo GetTVViewerItemInMVLaunchData()
        {
            // Returns the first entry, in list order, whose app_id is in MVConfig.TvViewerList, or
            // null if none matches.
            foreach (MVLaunchAppInfo appInfo in this.launchData.app_list)
            {
                if (MVConfig.TvViewerList.Contains(appInfo.app_id))
                {
                    return appInfo;
                }
            }
            return null;
        }

        public void ClearInfoVconf()
        {
            if (IsInfoVconfOn())
            {
                SetInfoVconfOff();
            }
        }

        public void SetInfoVconfOn()
        {
            MVLogger.Error(MVLogger.MVScenario.MM);
            SetMode(MultiViewMode.on);
            Save();
        }

        public void SetInfoVconfOff()
        {
            MVLogger.Error(MVLogger.MVScenario.MM);
            SetMode(MultiViewMode.off);
            // Must run after SetMode(off). SetMode(on) would blank focused_appid, but off leaves
            // it alone, so the id recorded here is published with the off state.
            SetFocusedAppID();
            Save();
        }

        private void SetFocusedAppID()
        {
            MSView.Models.VirtualScreeen.VSInfo.VSTopInfo info = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(Singleton<FocusControl>.GetInstance().GetCurrentFocus());
            // If no top app is found, focused_appid keeps whatever value it held before.
            if (info != null && info.CurTopApp != null)
            {
                this.info.focused_appid = info.CurTopApp.AppID;
            }
            else FSLogger.Error("Fail to get TopAppInfo");
        }

        private Boolean IsInfoVconfOn()
        {
            String multiscreenInfo = null;
            multiscreenInfo = Tizen.TV.System.Vconf.GetString("memory/multiscreen/info");
            FSLogger.Error("multiscreenInfo : " + multiscreenInfo);
            Info multiScreenInfo = JsonConvert.DeserializeObject<Info>(multiscreenInfo);
            // Only a missing record or a mode equal to "off" counts as off; any other mode string,
            // such as "on", makes ClearInfoVconf write the off state.
            if (multiScreenInfo == null || multiScreenInfo.mode == MultiViewMode.off.ToString())
            {
                return false;
            }

            return true;
        }

        private void Save()
        {
            // HighQuality or LowQuality is null when the quality value read in
            // UpdateScreenQualityInfo is neither 1 nor 2.
            FSLogger.Error("Save => multiview mode :" + info.mode.ToString() + " HighQuality " + info.HighQuality + "  LowQuality " + info.LowQuality);
            // Every save publishes the whole record with NotiType.ALL.
            string data = JsonConvert.SerializeObject(info);
            notifier.Send("memory/multiscreen/info", data, Notifier.NotiType.ALL);
        }
    }
}
