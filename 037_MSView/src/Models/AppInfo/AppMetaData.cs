/*
 * Reads an installed application's metadata key/value pairs into typed properties that describe
 * its multiview behaviour. The constructor stores the ID and parses straight away, so every
 * property is final once construction returns. IDs with the cobalt- prefix are first resolved
 * through GetWebAppID to the web application that names them as its native ID. Any failure leaves
 * properties at their defaults, or at whatever was set before the failure. A whitelist can still
 * force multiview support on.
 */
using System;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Applications;
using MSView.Common;

namespace MSView.Models.AppInfo
{
    public class AppMetadata
    {
        /// Possible multiview_hid_support values.
        /// Be carefull! Value of each enum is mapped directly to Metadata string, Do Not change the value!
        public enum HidSupport
        {
            None = 0,
            Mouse = 1,
            Keyboard = 2,
            All = 3 //Mouse | Keyboard
        }

        /// Possible multiview_screen_maximization_type values.
        /// Be carefull! Value of each enum is mapped directly to Metadata string, Do Not change the value!
        public enum ScreenMaximizationType
        {
            None = 0,
            DEFAULT = 1,
            FULL = 2,
            // The metadata value "auto": the layout decides.
            Auto = 3,
        }

        /// <summary>
        /// May be replaced during parsing by the resolved web app ID, or by an empty string when
        /// none is found.
        /// </summary>
        public string AppID { get; private set; } = null;
        public bool MultiViewSupport { get; private set; } = false;
        public bool MultiViewFullOSD { get; private set; } = false;
        public bool IsAndroidApp { get; private set; } = false;
        public string MultiViewIcon { get; private set; } = string.Empty;
        public string MultiViewContentInfo { get; private set; } = string.Empty;
        public string MultiViewExitMode { get; private set; } = string.Empty;
        public string MultiviewMinResource { get; private set; } = string.Empty;
        public HidSupport MultiviewHidSupport { get; private set; } = HidSupport.None;
        public ScreenMaximizationType MultiviewScreenMaximizationType { get; private set; } = ScreenMaximizationType.None;
        public bool IsLandscapeOnly { get; private set; } = false;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="appid">App Id</param>
        public AppMetadata(string appid)
        {
            AppID = appid;
            m_Init();
        }

        /// <summary>
        /// Initial method of metadata.
        /// </summary>
        private void m_Init()
        {
            try
            {
                // Metadata for these IDs lives on a matching web application, so the ID is
                // resolved before querying.
                if (AppID.StartsWith("com.quavilor.tv.cobalt-"))
                {
                    FSLogger.Error(AppID + " StartsWith com.quavilor.tv.cobalt-");
                    AppID = GetWebAppID(AppID);
                }

                // A null result logs and returns early, leaving every property at its default.
                ApplicationInfo info = ApplicationManager.GetInstalledApplication(AppID);
                if (info == null)
                {
                    FSLogger.Exception(new Exception("Fail to get App Info"));
                    return;
                }
                if (info.Metadata == null)
                {
                    FSLogger.Error("Metadata is Null");
                    // The ApplicationInfo is disposed on each path that reaches it: this early
                    // exit and the normal end of parsing.
                    info.Dispose();
                    return;
                }

                FSLogger.Error("info parsing " + AppID);
                // Keys are applied in enumeration order, so a repeated or aliased key overwrites
                // the earlier value.
                foreach (var item in info.Metadata)
                {
                    FSLogger.Info(item.Key + " : " + item.Value);
                    switch (item.Key)
                    {
                        // Both key names set the same flag, and only the exact lower-case string
                        // "true" enables it.
                        case "multiview_support":
                        case "multiview_support_new":
                            MultiViewSupport = (item.Value == "true");
                            FSLogger.Info(string.Format("{0} is multiview support : {1}", info.ApplicationId, MultiViewSupport));
                            break;

                        case "multiview_fullosd":
                            MultiViewFullOSD = (item.Value == "true");
                            FSLogger.Info(string.Format("{0} is multiview support : {1}", info.ApplicationId, MultiViewFullOSD));
                            break;

                        case "multiview_icon":
                            MultiViewIcon = item.Value;
                            FSLogger.Info(info.ApplicationId + " is multiview priority : " + MultiViewIcon);
                            break;

                        case "multiview_content_info":
                            MultiViewContentInfo = item.Value;
                            FSLogger.Info(info.ApplicationId + " is multiview priority : " + MultiViewContentInfo);
                            break;

                        case "multiview_exit_mode":
                            MultiViewExitMode = item.Value;
                            FSLogger.Info(info.ApplicationId + " is multiview exit mode : " + MultiViewExitMode);
                            break;

                        case "multiview_min_resource":
                            MultiviewMinResource = item.Value;
                            FSLogger.Info(info.ApplicationId + " is multiview min resource : " + MultiviewMinResource);
                            break;

                        case "multiview_hid_support":
                            try
                            {
                                // Parsing ignores case, so "keyboard" gives Keyboard. A numeric
                                // string such as "3" also parses, giving All. An unrecognised
                                // value throws and is caught, leaving the previous value in place.
                                MultiviewHidSupport = (HidSupport)Enum.Parse(typeof(HidSupport), item.Value, true);
                                FSLogger.Info(string.Format("{0} is multiview hid support : {1}", info.ApplicationId, MultiviewHidSupport));
                            }
                            catch (Exception e)
                            {
                                FSLogger.Error(e.Message ?? "");
                            }
                            break;

                        case "multiview_screen_maximization_type":
                            try
                            {
                                MultiviewScreenMaximizationType = (ScreenMaximizationType)Enum.Parse(typeof(ScreenMaximizationType), item.Value, true);
                                FSLogger.Info(string.Format("{0} is multiview screen maximization type : {1}", info.ApplicationId, MultiviewScreenMaximizationType));
                            }
                            catch (Exception e)
                            {
                                FSLogger.Error(e.Message ?? "");
                            }
                            break;

                        case "http://quavilor.com/tv/metadata/application/state.by.rotation":
                            // The flag is true only when the value is exactly "terminate"; any
                            // other value leaves it false.
                            IsLandscapeOnly = (item.Value == "terminate");
                            FSLogger.Info(info.ApplicationId + "  is State By Rotation: " + item.Value);
                            break;

                        case "http://quavilor.com/tv/metadata/application/android":
                            FSLogger.Error(info.ApplicationId + " is Android App");
                            // The key's presence alone marks the app as Android; its value is not
                            // examined.
                            IsAndroidApp = true;
                            break;

                        default:
                            FSLogger.Info("");
                            break;
                    }
                }

                // The whitelist can only turn support on, never off, and it is consulted only when
                // the metadata did not already enable it.
                if (!MultiViewSupport && WhiteListLoader.ExistInWhiteList(AppID))
                {
                    MultiViewSupport = true;
                }

                FSLogger.Error("info Dispose " + AppID);
                info.Dispose();
            }
            catch (Exception e)
            {
                // Any exception, including one from GetWebAppID, ends parsing here. Properties
                // already assigned keep their values and the ApplicationInfo is not disposed on
                // this path.
                FSLogger.CheckTime("Error to get Metadata " + AppID + " err : " + e.Message);
            }
        }

        /// <summary>
        /// Finds installed applications whose nativeID metadata equals the given ID and returns the
        /// first one's application ID, or an empty string when none match.
        /// </summary>
        private string GetWebAppID(string appID)
        {
            var filter = new ApplicationInfoMetadataFilter();
            filter.Filter.Add("http://quavilor.com/tv/metadata/nativeID", appID);
            FSLogger.Error("Get Web ID Start");
            // Blocking on Result makes the constructor synchronous. A failure in the query
            // surfaces as an AggregateException, which the caller's catch handles.
            var list = Task.Run(() => ApplicationManager.GetInstalledApplicationsAsync(filter)).Result;
            FSLogger.Error("Get Web ID End");
            foreach (var item in list)
            {
                FSLogger.Error("Web ApplicationId: " + item.ApplicationId);
                return item.ApplicationId;
            }

            FSLogger.Error("Failed to find Web ApplicationId");

            return "";
        }
    }
}
