/*
 * The preview icon component, whose class id is Globals.ICON_ID. It owns one preview element. For
 * any instance that is not the home one, it registers a vconf change callback on the home app list
 * key; each change re-reads the list, shows or hides the element's add-to-home item, and redraws
 * through UpdateItem. Selection follows the same path as the add-device home icon: two message
 * checks, a KPI select, then a launch chosen by foreground state. LaunchPluginViewerApp starts the
 * plugin app separately with a launch command.
 */
using System.Runtime;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.System.Vconf;
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.System.Config;

namespace Tizen.Tv.App.CoBA.Components.SmartThingsPreview
{
  public class CompSmartThingsPreviewStarter: Component
  {
        /// <summary>
        /// Kept with its concrete type so the vconf callback can call UpdateMenuItems on it.
        /// </summary>
        private CompSmartThingsPreviewElement thisElement;
        /// <summary>
        /// Used only in log lines.
        /// </summary>
        private string currentInstanceId;
        public CompSmartThingsPreviewStarter(Component parent,string instanceId) : base(parent, Globals.ICON_ID, instanceId)
        {
          PreviewLogger.Entry();
          // Built before the callback is registered, so a change notification never finds
          // thisElement unset.
          thisElement = new CompSmartThingsPreviewElement(this);
          Elements = new Element[] {thisElement};
          CurrentElement = Elements[0];
          currentInstanceId = instanceId;
          PreviewLogger.Info("InstanceID is:- "+instanceId);

          // The home instance skips registration, which matches its element having no menu to
          // update.
          if (instanceId != Globals.homeID) {
              // A nonzero return counts as failure; it is only logged, and the component still
              // works without live menu updates.
              if(NotifyKeyChanged(Globals.homeAppListVconf, OnVconfCallBack, global::System.IntPtr.Zero) != 0)
              {
                PreviewLogger.Error("NotifyKeyChanged failed");
              }
          }
        }

        /// <summary>
        /// Ignores node and userData and re-reads the key. For example, a list containing ICON_ID
        /// leads to UpdateMenuItems(true), which removes the item if it is shown; a list without it
        /// adds the item back.
        /// </summary>
        public void OnVconfCallBack(global::System.IntPtr node, global::System.IntPtr userData) {
            PreviewLogger.Info("InstanceID is:- " +currentInstanceId);
            string appList = GetString(Globals.homeAppListVconf);
            PreviewLogger.Info("Vconf value is: " + appList);
            if(appList.Contains(Globals.ICON_ID))
            {

              PreviewLogger.Info("ST app presnt");
              thisElement.UpdateMenuItems(true);
            } else
            {
              PreviewLogger.Info("ST app not presnt");
              thisElement.UpdateMenuItems(false);
            }
            // Redraws after the menu change so the new menu appears.
            UpdateItem();
        }

        public static Component Alloc(Component parent,string instanceId) {
            PreviewLogger.Entry();
            return new CompSmartThingsPreviewStarter(parent,instanceId);
        }

        /// <summary>
        /// Launches the plugin app with a bundle holding one entry, cmd_type set to launch.
        /// </summary>
        public void LaunchPluginViewerApp()
        {
          PreviewLogger.Entry();
          var bundle = new Dictionary<string, string>();
          bundle.Add("cmd_type", "launch");
          AppLauncher.LaunchApp(Globals.PLUGIN_APP_ID, bundle, false);
          PreviewLogger.Exit();
        }

        public override void OnSelected(Element element) 
        {
          PreviewLogger.Info("InstanceID is:- " +currentInstanceId);
          PreviewLogger.Entry();
          base.OnSelected(element);


          // A true result ends selection before the network check, KPI reporting or any launch.
          if (Message.Show(Message.Type.DigitalButlerPluginSuccess, Tizen.TV.Service.CoBA.Common.DB.PACKAGE_NAME, true))
          {
            PreviewLogger.Info("DB: DisclaimerWarning return");
            return;
          }
          PreviewLogger.Info("DB: SmartHub OK");
          // Like the first check, a true result returns early.
          if (Message.Show(Message.Type.NetworkDisable, Tizen.TV.Service.CoBA.Common.DB.PACKAGE_NAME, true))
          {
            PreviewLogger.Debug("DB: NetworkDisable return");
            return;
          }
          PreviewLogger.Info("DB: Network OK");
          // Only selections that pass both checks are reported.
          KPIManager.SendSelect(this);

          var bundle = new Dictionary<string, string>();
          // Three cases: UI app in front (relaunch with a multiview or foreground event), client
          // app in front (nothing), otherwise a fresh launch.
          if(Globals.IsUIAppRunningInForeground())
          {
             if(Globals.IsMultiviewOn())
             {
               bundle.Add("event_type", "Preview_Multiview_Close");
               AppLauncher.LaunchApp(Globals.FULL_APP_ID, bundle, false);
               PreviewLogger.Info("DB: "+Globals.FULL_APP_ID+ " launched mutlview closed");
             } else
             {   
               bundle.Add("event_type", "APP_FG_CASE");
               AppLauncher.LaunchApp(Globals.FULL_APP_ID, bundle, false);
               PreviewLogger.Info("DB: full app running already");
             }
          } else if (Globals.IsClientAppRunningInForeground())
          { 
            // The select has still been reported, although nothing is launched.
            PreviewLogger.Info("DB: Do Nothing");
          } else
          {
            // Only the two region values tested below change the title; every other value gets the
            // default.
            string region = system_info.GetString(SystemInfoKeye.RegionIso3166Alpha2);
            global::System.Collections.Generic.Dictionary<string, string> bundleData = new global::System.Collections.Generic.Dictionary<string, string>();
            if(region == "EA_CHINA" || region == "CHI_DTV")
            {
              bundleData.Add("Title", "Quavilor Connect");
            } else
            {
              bundleData.Add("Title", "SmartThings");
            }
            // The splash setting goes with every fresh launch, whatever the region.
            bundleData.Add("__K_SPLASH_SCREEN", "LA_UI_DEFAULT");
            AppLauncher.LaunchApp(Globals.FULL_APP_ID, bundleData, false);
            PreviewLogger.Info("DB: "+Globals.FULL_APP_ID+" launch app done");
          }
        }

        public override void OnFocused(Element element)
        {
          PreviewLogger.Entry();
          base.OnFocused(element);
        }

        public override void OnUnfocused(Element element)
        {
          PreviewLogger.Entry();
          base.OnUnfocused(element);
        }

        /// <summary>
        /// The accelerator and content strings match the add-device home icon's, so both report the
        /// same way.
        /// </summary>
        public override string AcceleratorSectionInfo() {
          return "Icon Add Device";
        }

        public override string AcceleratorType() {
          return "Add Device";
        }

        public override string AcceleratorInfo() {
          return "device(Add DeviceIcon)";
        }

        public override string ContentType() {
          return "Digital Butler(AddDeviceIcon)";
        }

        public override string ContentInfo() {
          return "com.quavilor.tv.digitalbutler-app";
        }
    }
}
