/*
 * Singleton that links the lifestyle home service to system change sources and turns those changes
 * into art app wake-ups or update commands. StartTask registers vconf callbacks, with
 * launcher-list tracking on non-Frame products and membership state on Frame. It also subscribes
 * to menu language and package name config changes. A background task waits for the content
 * service ready file and then listens on the content DB. EndTask removes the registrations made by
 * the product-specific branch and the two config subscriptions. currentLang caches the last menu
 * language seen so that OnChange reacts only to real changes.
 */
#define LOG_TAG
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ContentService;
using Tizen.TV.System;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle.Data
{
    class LifestyleHomeAgentTaskManager : Singleton<LifestyleHomeAgentTaskManager>, IConfigStrListener
    {
        private const string WM_CONTENTSERVICE_READY = ".contentservice_ready";

        /// <summary>
        /// Created in StartTask before the background listen task is queued, so
        /// StartListenContentDB always finds it set.
        /// </summary>
        private ContentDBEvent contentDBEvent = null;
        /// <summary>
        /// Seeded in StartTask from the current config value, so an OnChange carrying that same
        /// language sends no wake-up.
        /// </summary>
        private string currentLang = "";

        private LifestyleHomeAgentTaskManager() { }

        public void StartTask()
        {
            // Frame products skip third-party launcher tracking and instead initialise and
            // register membership state. All other products load the 3rdPartyList now and reload
            // it whenever the launcher list vconf key changes.
            if (Singleton<ProductUtil>.GetInstance().LifeStyleType != Tizen.TV.Service.LifestyleHome.Util.LifeStyleTypes.Frame)
            {
                UpdateThirdPartyApps();
                Vconf.NotifyKeyChanged(CommonVconfKeys.LIFESTYLE_LAUNCHER_LIST, AppLauncherListUpdatedCallback, IntPtr.Zero);
            }
            else
            {
				Singleton<MemberShipStateManager>.GetInstance().InitMembeshipState();
                Singleton<MemberShipStateManager>.GetInstance().RigsterMemberShipStateEvent();
            }

            // Registered for every product type; NotifyArtAppUpdatedCallback acts only on an
            // FTELaunched DataType.
            Vconf.NotifyKeyChanged(CommonVconfKeys.LIFESTYLE_HOME_DATA_UPDATE, NotifyArtAppUpdatedCallback, IntPtr.Zero);

            // Reads the language before registering for MENU_LANGUAGE changes, so currentLang is
            // set before the first OnChange arrives.
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.MENU_LANGUAGE, out string strvalue);
                currentLang = strvalue;
            // The handler is attached here, but events arrive only after Listen succeeds on the
            // background thread.
            this.contentDBEvent = new ContentDBEvent();
            this.contentDBEvent.EventReceived += ContentDBEventReceived;

            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.MENU_LANGUAGE, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.PACKAGE_NAME, this);

            // Runs StartListenContentDB off the caller's thread because it can block for about 31
            // seconds of polling plus up to 3 seconds of listen retries.
            FSParallelThread.Task(o =>
            {
                this.StartListenContentDB();
                return null;
            }, null, false, 5000);
        }

        public void EndTask()
        {
            // Uses the same product check as StartTask so it removes what that branch registered.
            if (Singleton<ProductUtil>.GetInstance().LifeStyleType != Tizen.TV.Service.LifestyleHome.Util.LifeStyleTypes.Frame)
            {
                Vconf.IgnoreKeyChanged(CommonVconfKeys.LIFESTYLE_LAUNCHER_LIST, AppLauncherListUpdatedCallback);
            }
            else
            {
                Singleton<MemberShipStateManager>.GetInstance().UnrigsterMemberShipStateEvent();
            }
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.MENU_LANGUAGE, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.PACKAGE_NAME, this);
        }

        private void StartListenContentDB()
        {
            int retryCheckFileCount = 0;
            const int RETRY_FILE_MAX = 30;
            const int CHECK_TIME = 1000;

            // Polls once a second for the ready file under /run/user/5001. The loop ends when the
            // file exists or, without it, after 31 sleeps (retryCheckFileCount reaches 31, which
            // exceeds RETRY_FILE_MAX of 30). Listening is attempted either way.
            while (true)
            {
                FSLogger.ErrorC("........................");
                FileInfo fileInfo = new FileInfo("/run/user/5001/" + WM_CONTENTSERVICE_READY);
                if (fileInfo.Exists || retryCheckFileCount > RETRY_FILE_MAX)
                {
                    break;
                }
                retryCheckFileCount++;
                Thread.Sleep(CHECK_TIME);
            }

            // Makes up to three Listen attempts one second apart. After the third failure the
            // method returns without further action and no content DB events will arrive.
            int retryCount = 3;
            while (retryCount > 0)
            {
                try
                {
                    contentDBEvent.Listen();
                    FSLogger.DebugC("Success Listen function");
                    break;
                }
                catch (Exception e)
                {
                    FSLogger.DebugC("Can't listen : %s1 / %d1", d1: retryCount, s1: e.Message);
                    Thread.Sleep(1000);
                    retryCount -= 1;
                }
            }
        }

        private void ContentDBEventReceived(object sender, ContentDBEventArgs e)
        {
            try
            {
                FSLogger.ErrorC("[3rdParty] ContentDBEventReceived PackageName : %s1!", s1: e.PackageName);

                // The art app is woken only when CommonUtil.UpdateThirdPartyApp returns true for
                // the package. The wake-up is queued through FSEventManager rather than run on
                // this callback's thread.
                if (CommonUtil.UpdateThirdPartyApp(e.PackageName))
                {
                    FSEventManager.Send<FSEventManager.Object>(o =>
                    {
                        Singleton<DeepLinkControl>.GetInstance().WakeUpArtApp("NFTAppDataUpdate", "true");
                    });
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed so they do not propagate back into the
                // ContentDBEvent caller.
                FSLogger.ErrorC("ContentDBEventReceived  %s1", s1: ex.Message);
            }
        }

        private void UpdateThirdPartyApps()
        {
            try
            {
                // Expects a JSON object holding a 3rdPartyList array, for example
                // {"3rdPartyList":["a","b"]} gives ["a","b"]. A missing key or a parse error
                // throws, is only logged, and RegisterThirdPartyApp is not called.
                JObject launcherListValue = JObject.Parse(Vconf.GetString(CommonVconfKeys.LIFESTYLE_LAUNCHER_LIST));
                JArray launcherList = (JArray)launcherListValue["3rdPartyList"];

                List<string> launcherAppIdList = new List<string>();
                foreach (var item in launcherList)
                {
                    launcherAppIdList.Add(item.ToString());
                }

                CommonUtil.RegisterThirdPartyApp(launcherAppIdList);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
            }
        }


        private void AppLauncherListUpdatedCallback(IntPtr node, IntPtr userData)
        {
            UpdateThirdPartyApps();
        }

        private void NotifyArtAppUpdatedCallback(IntPtr node, IntPtr userData)
        {
            try
            {
                // Reads the changed key's string from the native node pointer and parses it as
                // JSON. The update command is invoked only if that service is already ready;
                // otherwise the FTELaunched event is dropped.
                VconfKeyNode pKeynode = Marshal.PtrToStructure<VconfKeyNode>(node);
                JObject jobject = JObject.Parse(Vconf.KeynodeGetStr(ref pKeynode));
                string DataType = (string)jobject["DataType"];
                if (DataType == LifestyleHomeDataManager.UpdateReason.FTELaunched)
                {
                    FSLogger.ErrorC("######### FTELaunched");
                    if (Singleton<ServiceManager>.GetInstance().IsServiceReady("LifestyleHomeUpdateCommand"))
                    {
                        Dictionary<string, string> order = new Dictionary<string, string>();
                        order.Add("DataUpdateEvent", "FTELaunched");
                        Singleton<ServiceManager>.GetInstance().InvokeService("LifestyleHomeUpdateCommand", order, null);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
            }
        }

        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            if (key == FSConfigAdapter.StrKey.MENU_LANGUAGE)
            {
                // Compares against the cached value, so repeated notifications of the same
                // language send no wake-up.
                if (currentLang != changedValue)
                {
                    currentLang = changedValue;

                    FSEventManager.Send<FSEventManager.Object>(o =>
                    {
                        FSLogger.ErrorC("Lifestyle E: Menu Language Changed Value >> %s1", s1: changedValue);
                        Singleton<DeepLinkControl>.GetInstance().WakeUpArtApp("languageChanged", "true");
                    });
                }
            }
            else if (key == FSConfigAdapter.StrKey.PACKAGE_NAME)
            {
                // Only package names that CommonUtil identifies as third-party store ids cause the
                // NFTAppUninstallEvent wake-up; all others are ignored.
                if (CommonUtil.IsThirdPartyStoreID(changedValue))
                {
                    FSEventManager.Send<FSEventManager.Object>(o =>
                    {
                        FSLogger.ErrorC("[3rdParty] Lifestyle E:AppUnInstall >> %s1", s1: changedValue);
                        Singleton<DeepLinkControl>.GetInstance().WakeUpArtApp("NFTAppUninstallEvent", "true");
                    });

                }
            }
        }

    }
}
