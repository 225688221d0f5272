/*
 * An add-device home icon component with one element that renders the home icon JSON. Selection
 * first passes two message checks, then reports the select to KPIManager. It then picks a launch
 * path from what is in the foreground. If the UI app is in front, the full app is relaunched with
 * an event type that depends on multiview. If the client app is in front, nothing happens.
 * Otherwise the full app is launched with a region-dependent title and splash setting.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Config;
using System.Collections.Generic;
using System;

namespace Tizen.Tv.App.CoBA.Components.SmartThingsPreview
{
  public class CompSmartHome: Component
  {
        /// <summary>
        /// Unlike the tiles, the class id is a fixed literal and not a public constant.
        /// </summary>
        public CompSmartHome(Component parent,string instanceId) : base(parent, "s/ST.home.comp", instanceId)
        {
          PreviewLogger.Entry();
          Elements = new Element[] {new CompSmartHomeElement(this)};
          CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent,string instanceId) {
            PreviewLogger.Entry();
            return new CompSmartHome(parent,instanceId);
        }

        public override void OnSelected(Element element) 
        {
          PreviewLogger.Entry();
          base.OnSelected(element);

          // When Message.Show returns true, selection stops here, before KPI reporting and before
          // any launch.
          if (Message.Show(Message.Type.DigitalButlerPluginSuccess, Tizen.TV.Service.CoBA.Common.DB.PACKAGE_NAME, true))
          {
            PreviewLogger.Info("DB: DisclaimerWarning return");
            return;
          }
          PreviewLogger.Info("DB: SmartHub OK");
          // The second check runs only once the first has returned false; a true result again ends
          // selection early.
          if (Message.Show(Message.Type.NetworkDisable, Tizen.TV.Service.CoBA.Common.DB.PACKAGE_NAME, true))
          {
            PreviewLogger.Debug("DB: NetworkDisable return");
            return;
          }
          PreviewLogger.Info("DB: Network OK");
            
          // Reached only after both checks pass, so a blocked selection is never reported.
          KPIManager.SendSelect(this);
          var bundle = new Dictionary<string, string>();

          // Foreground checks run in order: UI app first, then client app, then the launch
          // fallback.
          if(Globals.IsUIAppRunningInForeground())
          {
             if(Globals.IsMultiviewOn())
             {
               // With multiview on, the full app is relaunched with an event telling it to close
               // the multiview preview.
               bundle.Add("event_type", "Preview_Multiview_Close");
               AppLauncher.LaunchApp(Globals.FULL_APP_ID, bundle, false);
               PreviewLogger.Info("DB: "+Globals.FULL_APP_ID+ " launched mutlview closed");
             } else
             {   
               // The UI app is already in front without multiview, so the relaunch only carries
               // the foreground event type.
               bundle.Add("event_type", "APP_FG_CASE");
               AppLauncher.LaunchApp(Globals.FULL_APP_ID, bundle, false);
               PreviewLogger.Info("DB: full app running already");
             }
          } else if (Globals.IsClientAppRunningInForeground())
          { 
            // The KPI select has already been sent even though nothing is launched.
            PreviewLogger.Info("DB: Do Nothing");
          } else
          {
            // The region string picks the title: the two values tested below get one title, and
            // any other value, null included, gets the other.
            string region = system_info.GetString(SystemInfoKeye.RegionIso3166Alpha2);
            global::System.Collections.Generic.Dictionary<string, string> bundleData = new global::System.Collections.Generic.Dictionary<string, string>();
            if(region == "EA_CHINA" || region == "CHI_DTV")
            {
              bundleData.Add("Title", "Quavilor Connect");
            } else
            {
              bundleData.Add("Title", "SmartThings");
            }
            // The splash key is added for every region; the event_type bundle above is not used on
            // this path.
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

  /// <summary>
  /// The home icon element has no instance id; each Update takes the home icon JSON from a new
  /// ResourceManager.
  /// </summary>
  public class CompSmartHomeElement: Element
  {
    public CompSmartHomeElement(Entity parent) : base(parent) {
        PreviewLogger.Entry();
    }

    public override void Update() {
        UIJson = UIData();
    }

    private string UIData() {
        ResourceManager resourceMgr = new ResourceManager();
        return resourceMgr.GetHomeIconJson();
    }
  }
}
