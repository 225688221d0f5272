/*
 * A component layer that starts SmartThings preview loading when constructed and shuts the device
 * manager down on exit. The constructor resets the notification count vconf and initializes the
 * MostUsedManager singleton with this layer. It then installs a single non-focusable element and a
 * ComponentControl backed by a CompLauncherLayerList. Finally it calls StartLoading. StartLoading
 * deletes the most-used database files when the stored reset counts differ from the current ones,
 * then initializes the device manager once. Reload and device-state refreshes are passed to
 * FSEventManager at low priority rather than run inline.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.SmartThingsPreview
{
    public class CompLauncherLayer : Component
    {
        /// <summary>
        /// The list that supplies child IDs, assigned inside the ComponentControl construction in
        /// the constructor.
        /// </summary>
        private CompLauncherLayerList layerList = null;
        /// <summary>
        /// Set to true just before InitDeviceManager runs, so repeated StartLoading calls on the
        /// same instance skip a second initialization.
        /// </summary>
        private bool DevManagerInitStatus = false;
        /// <summary>
        /// Constructor of layer
        /// </summary>
        /// <param name="parent">componetn parent</param>
        /// <param name="instanceId">instance id of layer</param>
        public CompLauncherLayer(Component parent, string instanceId) :
            base(parent, Globals.CARDS_ID, instanceId)
        {
            PreviewLogger.Entry();
            Tizen.TV.System.Vconf.SetInt(Globals.DBNotiCountVconf, 0);//set notification count 0
            // MostUsedManager is initialized before the control and list are created, because the
            // list reads its device IDs from this singleton.
            Singleton<MostUsedManager>.GetInstance().Init(this);
            Elements = new Element[]
            {
                new CompLauncherLayerElement(this),
            };
            // The only element is the first entry, so it becomes the current element.
            CurrentElement = this.Elements[0];
            m_control = new ComponentControl(this, layerList = new CompLauncherLayerList());
            // Loading runs last, after the elements and control exist.
            StartLoading();
        }

        /// <summary>
        /// To create and return a component for comp scene layer
        /// </summary>
        /// <param name="parent">The parent component</param>
        /// <param name="instanceId">Instance ID</param>
        /// <returns>New component</returns>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLauncherLayer(parent, instanceId);
        }

        /// <summary>
        /// Called when this component is focused
        /// </summary>
        /// <param name="element">The element to be focused</param>
        public override void OnFocused(Element element)
        {
            PreviewLogger.Entry();
            base.OnFocused(element);
        }

        /// <summary>
        /// Called when main screen termiates
        /// </summary>
        public override void OnExit()
        {
            PreviewLogger.Entry();
            // The device manager is deinitialized before the base exit handling, undoing the
            // InitDeviceManager call in StartLoading.
            Tizen.TV.SmartThingsPreview.DeviceManager.DeviceManager.GetDeviceManager.DeInitDeviceManager(); // deinit devicemanager
            base.OnExit();
            PreviewLogger.Exit();
        }

        /// <summary>
        /// Called when this component is unfocused
        /// </summary>
        /// <param name="element">The element to be unfocused</param>
        public override void OnUnfocused(Element element)
        {
            PreviewLogger.Entry();
            base.OnUnfocused(element);
        }

        /// <summary>
        /// Reload children including some databases in a component.
        /// </summary>
        public void reloadChildren()
        {
            // The reload is sent as a LOW priority event with a label; the delegate ignores its
            // argument and null is passed as the object.
            FSEventManager.Send(delegate (FSEventManager.Object oo) { base.ReloadChild(); }, null, FSEventManager.Priority.LOW, "reloadChildren");
        }

        /// <summary>
        /// Update the status of the devices
        /// </summary>
        public void updateDevStates()
        {
            // Same pattern as reloadChildren, but it calls base.UpdateAll to refresh device
            // states.
            FSEventManager.Send(delegate (FSEventManager.Object oo) { base.UpdateAll(); }, null, FSEventManager.Priority.LOW, "updateDevStates");
        }

        /// <summary>
        /// Start to load SmartThings DB and start login
        /// </summary>
        private void StartLoading()
        {
            bool resetFlag = IsTargetReset();

            // After a factory or service reset, both the database file and its journal are
            // removed, so stale most-used data is not reloaded.
            if (resetFlag == true)
            {
                PreviewLogger.Info("need to reset data");
                //In case of factory reset : delete the DB files.
                CompDigitalButlerPreview.Database.MostUsedDBManager.GetDBManager.RemoveDBFile(Globals.dbPath);
                CompDigitalButlerPreview.Database.MostUsedDBManager.GetDBManager.RemoveDBFile(Globals.dbJournalPath);
            }
            PreviewLogger.Info(string.Format("DB:start Loading DevManagerInitStatus {0}", DevManagerInitStatus));
            if (DevManagerInitStatus == true)
            {
                PreviewLogger.Info("DB:DevManagerInitStatus Already Ready");
            }
            else
            {
                DevManagerInitStatus = true;
                PreviewLogger.Info("DB:start loading plugins");
                Tizen.TV.SmartThingsPreview.DeviceManager.DeviceManager.GetDeviceManager.InitDeviceManager();
            }
            PreviewLogger.Exit();
        }

        /// <summary>
        /// Compares the stored reset counts with the current ones and returns true only when the
        /// file exists and differs. The file is rewritten in that case, so the next call returns
        /// false.
        /// </summary>
        private bool IsTargetReset()
        {
            PreviewLogger.Entry();
            string sConfigPath = "/opt/usr/home/owner/share/reset_config";
            // The two counts are concatenated as text, e.g. factory count 1 and service count 0
            // give "10".
            string resetCount = $"{Globals.GetFactoryResetCount()}{Globals.GetServiceResetCount()}";

            //  check if reset_config file exist. 
            if (File.Exists(sConfigPath) == false)
            {
                PreviewLogger.Info("reset_config doesn't exist. Create new config.");
                File.WriteAllText(sConfigPath, resetCount);
                return false;
            }

            string resetConfig = File.ReadAllText(sConfigPath);
            // Example: file holds "10" and current counts are still 1 and 0, so there is no reset;
            // if the service count became 1, "11" differs and the method returns true.
            if (resetConfig.Equals(resetCount) == true)
            {
                PreviewLogger.Info("reset_config is same.");
                return false;
            }

            PreviewLogger.Info("reset count in config : " + resetConfig);
            PreviewLogger.Info("reset count in vconf : " + resetCount);
            File.WriteAllText(sConfigPath, resetCount);
            return true;
        }

        private void STAppTerminated(object sender, Tizen.Applications.ApplicationTerminatedEventArgs arg)
        {
            PreviewLogger.Entry();
            // The null-conditional access means a null argument or context just compares null with
            // the app ID and does nothing.
            if (Globals.SMARTTHINGS_APP_ID == arg?.ApplicationRunningContext?.ApplicationId)
            {
                PreviewLogger.Error(Globals.SMARTTHINGS_APP_ID + " terminated, now terminating " + Globals.PLUGIN_APP_ID);
                TerminatePluginViewerApp();
            }
            PreviewLogger.Exit();
        }

        private void TerminatePluginViewerApp()
        {
            PreviewLogger.Entry();
            // A terminate command is only sent if the plugin app is running.
            if (Globals.IsUIAppRunning(Globals.PLUGIN_APP_ID) == true)
            {
                PreviewLogger.Error(Globals.PLUGIN_APP_ID + " is running terminating it");
                Dictionary<string, string> extraDataDic = new Dictionary<string, string>();
                extraDataDic.Add("cmd_type", "terminate");
                // Termination is requested by launching the plugin app with cmd_type=terminate as
                // extra data, rather than by killing it directly.
                AppLauncher.LaunchApp(Globals.PLUGIN_APP_ID, extraDataDic, false);
            }
            PreviewLogger.Exit();
        }
    }
}
