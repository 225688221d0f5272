/*
 * Runs a hidden sidebar service component that sends source-menu visibility settings to a service
 * and deletes a hotel settings cache file when a config value resets. The constructor starts the
 * clone message port. It then sends the visibility settings at once, or registers to be told when
 * that service is ready, in which case OnServiceReady sends them later. Run registers for changes
 * to the first-screen-reset config value, and OnExit stops the port and removes that registration.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.Applications.Messages;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.Tv.App.CoBA.Components.HomeSideBar.CloneService;

namespace Tizen.Tv.App.CoBA.Components.HomeSideBar.SideBarService
{
    public class CompSideBarService : Component, IServiceReady, IConfigIntListener
    {
        public static readonly string CLASS_ID = "s/htv.sidebar.service";
        /// <summary>
        /// One name serves as both the service checked for readiness and the command invoked with
        /// the visibility map, so the constructor path and the OnServiceReady path reach the same
        /// service.
        /// </summary>
        private static readonly string SOURCE_MENU_VISIBILITY_CMD = "change_source_menu_visibility";

        private CloneMessagePortHandler messagePortHandler;

        public CompSideBarService(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.InfoC("CompSideBarService");
            Visible = false;
            // Only one element is created, and CurrentElement is pointed at it after the
            // visibility setup has finished.
            Elements = new[]
            {
                new SideBarServiceElement(this)
            };
            messagePortHandler = new CloneMessagePortHandler();
            messagePortHandler.StartCloneMessagePort();

            // If the service is not ready yet, this object becomes the listener, and the update
            // waits until OnServiceReady arrives with this same command.
            if (Singleton<ServiceManager>.GetInstance().IsServiceReady(SOURCE_MENU_VISIBILITY_CMD))
            {
                UpdateSourceMenuVisibility();
            }
            else
            {
                object ret = Singleton<ServiceManager>.GetInstance().RegisterServiceReady(SOURCE_MENU_VISIBILITY_CMD, this);
            }

            CurrentElement = Elements[0];
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            // Registration happens here, not in the constructor, so config changes are only
            // observed once the component is running.
            RegisterUpdateHandler();
        }

        public override void OnExit()
        {
            FSLogger.InfoC("OnExit");
            base.OnExit();
            // Stops the port that the constructor started.
            messagePortHandler.StopCloneMessagePort();
            UnregisterUpdateHandler();
        }
        public static Component Alloc(Component parent, string instanceId)
        {
            FSLogger.InfoC("Alloc");
            return new CompSideBarService(parent, instanceId);
        }
        private void RegisterUpdateHandler()
        {
            FSLogger.InfoC("RegisterUpdateHandler");
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.I_HOTEL_FIRST_SCREEN_RESET, this);
        }

        private void UnregisterUpdateHandler()
        {
            FSLogger.InfoC("UnregisterUpdateHandler");
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.I_HOTEL_FIRST_SCREEN_RESET, this);
        }

        /// <summary>
        /// Only the first-screen-reset key is registered here, so any other key that arrives is
        /// treated as an error and throws.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.InfoC("key: %s1, changedValue : %d1", changedValue, 9999999L, 9999999L, 9999999L, 9999999L, key.ToString());
            switch (key)
            {
                case FSConfigAdapter.IntKey.I_HOTEL_FIRST_SCREEN_RESET:
                    OnFirstScreenReset(key, changedValue);
                    break;

                default:
                    throw new Exception($"Unknown key:{key}");
            }
        }

        private static void OnFirstScreenReset(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.InfoC("OnFirstScreenReset: %d1", changedValue);
            // Only a value of 0 clears the cache. Any other value, for example 1, is just logged.
            if (changedValue == 0)
            {
                DeleteSettingsCache();
            }
        }

        private static void DeleteSettingsCache()
        {
            FSLogger.InfoC("DeleteSettingsCache");
            try
            {
                string settingCachePath = "/home/owner/apps_rw/com.quavilor.tv.home.sidebar/shared/data/.hotelSettingLayerCache";

                // The existence check skips deletion when there is no cache. Any failure during
                // the check or the delete is logged and swallowed, so this config callback does
                // not throw from here.
                if (File.Exists(settingCachePath))
                {
                    File.Delete(settingCachePath);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        public void OnServiceReady(string command)
        {
            FSLogger.InfoC("OnServiceReady: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, command);
            // Ready notifications for other commands are ignored.
            if (command == SOURCE_MENU_VISIBILITY_CMD)
            {
                UpdateSourceMenuVisibility();
            }
        }

        private static void UpdateSourceMenuVisibility()
        {
            FSLogger.InfoC("UpdateSourceMenuVisibility");
            Dictionary<string, string> menuStatus = new Dictionary<string, string>();
            // UniversalRemote is switched off on every call. The other entries are added only when
            // app download is disallowed.
            menuStatus.Add("UniversalRemote", "Off");

            bool isAppsDownloadable = false;
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.B_APP_DOWNLOAD_ALLOWED, out isAppsDownloadable);
            FSLogger.InfoC("isAppsDownloadable: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, isAppsDownloadable.ToString());

            // When app download is disallowed, the map sent carries four Off entries. When it is
            // allowed, the map holds only the UniversalRemote entry.
            if (!isAppsDownloadable)
            {
                FSLogger.DebugC("App Downloadable is off. Apps tile would not be displayed in System view.");
                menuStatus.Add("Edit", "Off");
                menuStatus.Add("AddToHome", "Off");
                menuStatus.Add("SetUpTV", "Off");
            }

            Singleton<ServiceManager>.GetInstance().InvokeService(SOURCE_MENU_VISIBILITY_CMD, menuStatus);
        }
    }
}
