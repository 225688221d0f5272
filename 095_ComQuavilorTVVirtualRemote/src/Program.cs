/*
 * Boots the virtual remote on the CoBA framework and logs its lifecycle callbacks. Main sets up
 * components on the ComponentManager, sets the package black list, initializes CoBA with the
 * static init data, installs the show-status handler and then starts CoBA. Product feature flags
 * read from system info decide when the first screen lists its child item. On freestyle or smart
 * monitor products the shared load flag is set at startup. Elsewhere the first OnResume asks the
 * first screen, through the RootReload service, to set the flag and reload its children. Most
 * other lifecycle callbacks only write a log entry.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using System.Net.Sockets;
using System.Globalization;
using Newtonsoft.Json.Linq;
using Tizen.TV.System;
using Config = Tizen.TV.System.Config;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

namespace Com.Quavilor.TV.VirtualRemote
{
  /// <summary>
  /// The BPI entry point; the instance CoBA works with is the one created inside initData and
  /// handed over as bpiMain.
  /// </summary>
  class Program : BPIMain, IConfigStrListener
  {
    /// <summary>
    /// Fixed at true and never reassigned, so CheckShowStatus answers false on every call.
    /// </summary>
    private static readonly bool preloading = true;
    private static readonly string[] Args = new string[]{};
    /// <summary>
    /// Startup settings given to CoBA.Initialize in Main; building it also creates the Program
    /// instance passed as bpiMain.
    /// </summary>
    private static readonly CoBAInitData initData = new CoBAInitData()
    {
      packageName = "com.quavilor.tv.virtual-remote",
      packageOwnerEmail = "package.owner@mail.example",
      presentationDllName = "VRView.dll",
      presentationPackageName = "com.quavilor.tv.coba.vrview",
      resourcePackageName = "com.quavilor.tv.coba.vrview",
      logTag = "VIRTUAL_REMOTE",
      fileLogPath = "/run/user/5001/virtualremote_log.txt",
      bpiMain = new Program()
    };

    public string Title => "VIRTUAL_REMOTE";

    /// <summary>
    /// Set after the first RootReload request so later resumes don't ask for another reload; it is
    /// per instance, not static.
    /// </summary>
    private bool IsLoaded = false;
    
    public Program()
    {
      
    }

    public void OnAppControlReceived(AppControlEventArgs e)
    {
      FSLogger.ErrorC("[PERFORMANCE_TEST] OnAppControlReceive", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "OnAppControlReceived", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.virtual-remote-1.0.4/Main/Main.cs", 25);
    }

    public void OnCreate()
    {
      FSLogger.ErrorC("OnCreate", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "OnCreate", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.virtual-remote-1.0.4/Main/Main.cs", 30);
      
    }

    public void OnHide()
    {
      FSLogger.ErrorC("OnHide", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "OnHide", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.virtual-remote-1.0.4/Main/Main.cs", 35);
    }

    public void OnLocaleChanged(string changedLocale)
    {
      // Logs the locale that came in next to CultureInfo.CurrentCulture, which fill the %s1 and
      // %s2 placeholders in that order.
      FSLogger.ErrorC("changedLocale : %s1, / Current Culture %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, changedLocale, CultureInfo.CurrentCulture.ToString(), null, null, null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "OnLocaleChanged", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.virtual-remote-1.0.4/Main/Main.cs", 39);
    }

    public void OnLowMemory()
    {
      FSLogger.ErrorC("OnLowMemory", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "OnLowMemory", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.virtual-remote-1.0.4/Main/Main.cs", 44);
    }

    public void OnPause()
    {
      FSLogger.ErrorC("OnPause", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "OnPause", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.virtual-remote-1.0.4/Main/Main.cs", 49);
    }

    public void OnResume()
    {
      // Only products that are neither freestyle nor smart monitor need this. For example, a plain
      // TV resuming for the first time reloads, and a second resume skips it because IsLoaded is
      // already true. On the other two product types BuildConfiguration has already set the load
      // flag.
      if (!IsFreestyle() && !IsSmartMonitor() && !IsLoaded)
      {
        FSLogger.ErrorC("Load all nodes!!", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "OnResume", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.virtual-remote-1.0.4/Main/Main.cs", 56);
        // RootReload is the command VirtualRemoteFirstScreen registers in its constructor; its
        // handler sets VirtualRemoteLoadMgr.IsNeedLoad and reloads the first screen's children.
        Singleton<ServiceManager>.GetInstance().InvokeService("RootReload", null, null);
        IsLoaded = true;
      }
    }

    public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
    {
      FSLogger.ErrorC("OnChange", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "OnChange", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.virtual-remote-1.0.4/Main/Main.cs", 64);
      throw new Exception(string.Format("Unknown key:{0}", key));
    }

    public void OnShow()
    {
      FSLogger.ErrorC("OnShow", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "OnShow", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.virtual-remote-1.0.4/Main/Main.cs", 74);
    }

    public void OnTerminate()
    {
      FSLogger.ErrorC("OnTerminate", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "OnTerminate", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.virtual-remote-1.0.4/Main/Main.cs", 79);
    }

    /// <summary>
    /// Component setup and the black list are applied to the ComponentManager before
    /// CoBA.Initialize, and the show-status handler is installed before CoBA.Start receives the
    /// process arguments.
    /// </summary>
    private static void Main(string[] args)
    {
      FSLogger.ErrorC("[PERFORMANCE_TEST] Main START", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "Main", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.virtual-remote-1.0.4/Main/Main.cs", 96);

      BuildConfiguration();
      SetCompList();

      CoBA.Initialize(initData);

      BPIFactory.GetInstance().SetCheckShowStatusHandler(CheckShowStatus);

      CoBA.Start(args);

      FSLogger.ErrorC("[PERFORMANCE_TEST] Main END", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "Main", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.virtual-remote-1.0.4/Main/Main.cs", 102);
    }

    /// <summary>
    /// Decides the load flag before the first screen is built and registers its factory under the
    /// class id "s/firstscreen", so ComponentManager can create it through Alloc.
    /// </summary>
    private static void BuildConfiguration()
    {
      FSLogger.ErrorC("[PERFORMANCE_TEST] BuildConfiguration START", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "BuildConfiguration", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.virtual-remote-1.0.4/Main/Main.cs", 107);
      // Either flag is enough. For example, a smart monitor sets IsNeedLoad here, so the first
      // screen's cache lists the setting item from the start. Elsewhere the flag stays false until
      // OnResume triggers RootReload.
      if (IsFreestyle() || IsSmartMonitor())
      {
        VirtualRemoteLoadMgr.IsNeedLoad = true;
      }
      var componentManager = Singleton<ComponentManager>.GetInstance();
      componentManager.AddComponent(VirtualRemoteFirstScreen.CLASS_ID, VirtualRemoteFirstScreen.Alloc);

      FSLogger.ErrorC("[PERFORMANCE_TEST]: BuildConfiguration END", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "BuildConfiguration", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.virtual-remote-1.0.4/Main/Main.cs", 115);
    }

    /// <summary>
    /// Builds a new list on each call and hands it to ComponentManager as its black list of package
    /// names.
    /// </summary>
    private static void SetCompList()
    {
      var blackList = new List<string>
      {
        "com.quavilor.tv.coba.smartthings",
        "com.quavilor.tv.coba.mvicon",
        "com.quavilor.tv.coba.mviotcamera",
        "com.quavilor.tv.coba.privacychoice",
        "org.tizen.art-app",
        "com.quavilor.tv.coba.apps",
        "com.quavilor.tv.coba.adagent",
        "com.quavilor.tv.coba.decor",
        "com.quavilor.tv.coba.art",
        "com.quavilor.tv.coba.mvsound",
        "com.quavilor.tv.coba.setting.devicemanager",
        "com.quavilor.tv.coba.quaviloraccount",
        "com.quavilor.tv.coba.aodview",
        "com.quavilor.tv.coba.ambientcontentart",
        "com.quavilor.tv.coba.dhcategory",
        "com.quavilor.tv.coba.msview",
        "org.tizen.ambientapp",
        "com.quavilor.tv.coba.ambientcontentabout",
        "com.quavilor.tv.coba.soundmirroring",
        "com.quavilor.tv.coba.ambienttv",
        "com.quavilor.tv.coba.home",
        "com.quavilor.tv.coba.healthview",
        "com.quavilor.tv.coba.clock",
        "com.quavilor.tv.coba.mvscreensize",
        "com.quavilor.tv.coba.remoteguide",
        "com.quavilor.tv.coba.mvpictureinpicture",
        "com.quavilor.tv.coba.ambientcontentroutine",
        "com.quavilor.tv.coba.mvcontents",
        "com.quavilor.tv.coba.photo",
        "com.quavilor.tv.coba.edenview",
        "com.quavilor.tv.coba.remoteworkspace",
        "com.quavilor.tv.coba.mobilebff",
        "com.quavilor.tv.ContentsBrowser",
        "com.quavilor.tv.coba.ambientcontentapp",
        "com.quavilor.tv.coba.multiscreen",
        "com.quavilor.tv.coba.mvmobile",
        "com.quavilor.tv.coba.home-notification",
        "com.quavilor.tv.digitalbutler-app",
        "com.quavilor.tv.coba.ambient",
        "com.quavilor.tv.coba.livetv",
        "com.quavilor.tv.coba.search",
        "com.quavilor.tv.coba.specialedition",
        "com.quavilor.tv.coba.poster",
        "com.quavilor.tv.coba.source",
        "com.quavilor.tv.coba.usbcam",
        "com.quavilor.tv.coba.cinemagraph",
        "com.quavilor.tv.coba.vrview",
        "com.quavilor.tv.coba.ambientsetting",
        "com.quavilor.tv.coba.socialchat",
        "com.quavilor.tv.sybezo",
        "com.quavilor.tv.gamehome",
        "com.quavilor.tv.coba.pconscreen",
        "com.quavilor.ep.hotelfs",
        "tv6pbVMQFF",
        "com.quavilor.tv.coba.privacy_app",
        "com.quavilor.tv.social-chat-app",
        "com.quavilor.tv.CNMedia",
        "com.quavilor.tv.social-chat-service"
      };
      // The hotel package joins the list only when the B2B feature flag is off. On a B2B TV it is
      // left out of the list.
      if (!IsB2BSupport())
      {
        blackList.Add("com.quavilor.ep.coba.hotel");
      }
      Singleton<ComponentManager>.GetInstance().SetBlackList(blackList);
    }

    /// <summary>
    /// Registered in Main as the BPI show-status handler; with preloading fixed at true it logs
    /// "TRUE" and returns false.
    /// </summary>
    private static bool CheckShowStatus()
    {
      FSLogger.ErrorC("preloading: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, preloading ? "TRUE" : "FALSE", null, null, null, null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "CheckShowStatus", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.virtual-remote-1.0.4/Main/Main.cs", 192);
      if (preloading)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Reads one custom boolean feature key from system info and logs it. The value is read again
    /// on every call, not cached.
    /// </summary>
    public static bool IsB2BSupport()
    {
      bool value = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/ep.eden_for_b2btv.support");
      FSLogger.Info(String.Format("isB2B : {0}", value), "IsB2BSupport", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.virtual-remote-1.0.4/Main/Main.cs", 206);
      return value;
    }

    /// <summary>
    /// Read twice per process: once in BuildConfiguration and again in each OnResume that still has
    /// IsLoaded false.
    /// </summary>
    public static bool IsFreestyle()
    {
      bool value = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/luxo.lighthome_support");
      FSLogger.Info(String.Format("isFreestyle : {0}", value), "IsFreestyle", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.virtual-remote-1.0.4/Main/Main.cs", 213);
      return value;
    }

    /// <summary>
    /// Same pattern as IsFreestyle. Either this flag or the freestyle flag being true sets the load
    /// flag at startup and skips the reload in OnResume.
    /// </summary>
    public static bool IsSmartMonitor()
    {
      bool value = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support");
      FSLogger.Info(String.Format("isSmartMonitor : {0}", value), "IsSmartMonitor", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.virtual-remote-1.0.4/Main/Main.cs", 220);
      return value;
    }
  }
}
