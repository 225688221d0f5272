/*
 * Tracks a hotel home app and a hotel content provider app, told apart by their store ids, and
 * keeps their home-screen launcher tiles and preview database in step with data files on disk.
 * Initialize wires config listeners for app install and uninstall, preview content-status
 * listeners for four ids, and a FileSystemWatcher on the content provider's icon folder;
 * Deinitialize removes them again. Install and uninstall events seed default preview data, add the
 * provider tile or wipe cached files, while content updates and icon-file renames flow into
 * SetLauncherIcon, which writes icon paths to the preview store and rewrites the tile's UIJson. A
 * nested timer polls for a content-service ready marker before restoring cloned preview data, and
 * SetFocusToHomeApp moves focus to a home app unless the last app control said otherwise.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
// Tizen.Applications has a DirectoryInfo too: the folders here are System.IO's.
using DirectoryInfo = System.IO.DirectoryInfo;
using System.Security;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.UIFW.UIConfig;
using Tizen.Tv.App.FirstScreen.Hotel.Common;

namespace Tizen.Tv.App.FirstScreen.Hotel
{
  internal class HotelHomeAppManager : SynchronizationContext, IConfigStrListener, IContentStatusListener
  {
    /// <summary>
    /// Name of the marker file the nested timer looks for; its presence is taken to mean the
    /// content service is ready.
    /// </summary>
    private static readonly string WM_CONTENTSERVICE_READY = ".contentservice_ready";
    /// <summary>
    /// Holds the restore timer created by UpdatePreviewDBForHotelHomeCloning; a later call replaces
    /// the reference.
    /// </summary>
    private HotelHomeAppManager.UpdateHotelHomePreviewDBTimer hotelHomeTimer = (HotelHomeAppManager.UpdateHotelHomePreviewDBTimer) null;
    private static readonly HotelHomeAppManager instance = new HotelHomeAppManager();
    private static PreviewManager pm;
    private static FileSystemWatcher fileSystemWatcher;
    /// <summary>
    /// Last launcher components seen for each app, recorded by SetLauncherIcon(Component); until
    /// one is recorded, icon updates for that app are dropped.
    /// </summary>
    private static Component launcherComponentHotelHome = (Component) null;
    private static Component launcherComponentHotelContentProvider = (Component) null;
    /// <summary>
    /// Store ids of the installed native and solution home apps, set or cleared by UpdateHomeAppId;
    /// empty means none, and SetFocus then returns false for that slot.
    /// </summary>
    private static string homeNativeAppId = string.Empty;
    private static string homeSolutionAppId = string.Empty;
    /// <summary>
    /// Together with isFirstShow this decides whether SetFocusToHomeApp acts: the first call always
    /// does, and later calls skip once after an app control with an unlisted entry point.
    /// </summary>
    private bool isHotelHomeFocusable = true;
    private bool isFirstShow = true;
    /// <summary>
    /// Context captured in Initialize; OnRenamed uses it so icon updates run on that thread, not on
    /// the watcher's thread.
    /// </summary>
    private SynchronizationContext syncContext;

    public static HotelHomeAppManager GetInstance()
    {
      return HotelHomeAppManager.instance;
    }

    public void Initialize()
    {
      FSLogger.Debug("HotelHomeAppManager.Initialize()");
      // Runs before pm is created, which is fine because the restore path uses only static members
      // and its own timer.
      this.UpdatePreviewDBForHotelHomeCloning(true);
      FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.APP_INSTALL, this);
      FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.APP_UNINSTALL, this);
      HotelHomeAppManager.pm = new PreviewManager();
      // Both ids of each pair are registered; OnUpdate folds either one back to a single store id.
      HotelHomeAppManager.pm.RegisterContentStatusListener(this, "3201712015336");
      HotelHomeAppManager.pm.RegisterContentStatusListener(this, "3201907018737");
      HotelHomeAppManager.pm.RegisterContentStatusListener(this, "i0xI7jUvCY");
      HotelHomeAppManager.pm.RegisterContentStatusListener(this, "9xSbkdoT4B");
      Util.CreateDirectory(Constants.SHARED_DIRECTORY);
      // Captured before the watcher is created on the next line, so a rename event never finds
      // syncContext null.
      this.syncContext = SynchronizationContext.Current;
      this.RegisterContentProviderAppIconUpdateEventHandler();
    }

    public void Deinitialize()
    {
      FSLogger.Debug("HotelHomeAppManager.Deinitialize()");
      FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.APP_INSTALL, this);
      FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.APP_UNINSTALL, this);
      HotelHomeAppManager.pm.UnregisterContentStatusListener(this, "3201712015336");
      HotelHomeAppManager.pm.UnregisterContentStatusListener(this, "3201907018737");
      HotelHomeAppManager.pm.UnregisterContentStatusListener(this, "i0xI7jUvCY");
      HotelHomeAppManager.pm.UnregisterContentStatusListener(this, "9xSbkdoT4B");
      this.UnregisterContentProviderAppIconUpdateEventHandler();
    }

    /// <summary>
    /// Exact, case-sensitive match; a null storedId throws.
    /// </summary>
    public static bool IsHotelHomeApp(string storedId)
    {
      if (!storedId.Equals("3201712015336"))
        return false;
      FSLogger.Debug("IsHotelHomeApp : true");
      return true;
    }

    public static bool IsHotelContentProviderApp(string storedId)
    {
      if (!storedId.Equals("3201907018737"))
        return false;
      FSLogger.Debug("IsHotelContentProviderApp : true");
      return true;
    }

    public static bool IsSupportLauncherIconSetting(string storedId)
    {
      if (!HotelHomeAppManager.IsHotelHomeApp(storedId) && !HotelHomeAppManager.IsHotelContentProviderApp(storedId))
        return false;
      FSLogger.Debug("The App supports launcher icon setting.");
      return true;
    }

    /// <summary>
    /// Throws if UIJson is not valid JSON; gives false when there is no extra_data object or its
    /// info_enabled is false.
    /// </summary>
    public static bool IsInformationButtonEnabled(Element element)
    {
      FSLogger.Debug("element.UIJson : " + element.UIJson);
      JObject jobject1 = JObject.Parse(element.UIJson);
      JObject jobject2 = jobject1.Value<JObject>("extra_data");
      if (jobject2 == null)
        return false;
      bool flag = jobject2.Value<bool>("info_enabled");
      FSLogger.Debug(string.Format("info_enabled : {0}", (object) flag));
      if (!flag)
        return false;
      FSLogger.Debug("Information button is enabled.");
      return true;
    }

    /// <summary>
    /// Only the first 15 characters of the service-type metadata are compared, so
    /// "enterprise.home.native" and "enterprise.home.solution" both give true; a value shorter than
    /// 15 characters makes Substring throw, and the catch turns that into false.
    /// </summary>
    public static bool IsEnterpriseHomeService(string instanceID)
    {
      using (CheckTime checkTime = new CheckTime("CheckServiceType/" + instanceID, nameof (IsEnterpriseHomeService), "/home/abuild/rpmbuild/BUILD/com.quavilor.ep.hotelfs-4.0.0/ExternalMain/ExternalMain/Hotel/HotelHomeAppManager.cs", 134))
      {
        Tizen.Applications.ApplicationInfo applicationInfo = (Tizen.Applications.ApplicationInfo) null;
        try
        {
          applicationInfo = Singleton<WebAppCommon>.GetInstance().GetInstalledApplicationByStoreId(instanceID);
          checkTime.Check(141);
          if (applicationInfo == null || applicationInfo.Metadata == null)
          {
            FSLogger.Debug("info or info.Metadata of '" + instanceID + "' is null.");
            return false;
          }
          if (applicationInfo.Metadata.ContainsKey(Constants.SERVICE_TYPE))
          {
            string str = applicationInfo.Metadata[Constants.SERVICE_TYPE];
            FSLogger.Debug("value:" + str);
            string serviceType = str.Substring(0, 15);
            if (serviceType == "enterprise.home")
              return true;
            return false;
          }
        }
        catch (Exception ex)
        {
          FSLogger.Error("InstanceID:" + instanceID + ", ERROR:" + ex.Message);
          return false;
        }
        finally
        {
          // The finally disposes the info on every path, including the early returns inside the
          // try.
          applicationInfo?.Dispose();
        }
        // Reached when the metadata has no service-type key.
        return false;
      }
    }

    /// <summary>
    /// Does nothing unless the cloning flag file exists. On initialize it also requires the home
    /// app to be installed, and otherwise returns early, leaving the flag in place so the install
    /// event can retry later; called from that install event, the check is skipped.
    /// </summary>
    private void UpdatePreviewDBForHotelHomeCloning(bool isOnInitialize = false)
    {
      FileInfo fileInfo1 = new FileInfo(Constants.HOME_APP_DATA_DIRECTORY + Constants.HOME_APP_CLONING_FLAG_FILE);
      if (!fileInfo1.Exists)
        return;
      FSLogger.Info("CloningFlagFile is exist.");
      if (isOnInitialize)
      {
        Tizen.Applications.ApplicationInfo applicationInfo = (Tizen.Applications.ApplicationInfo) null;
        try
        {
          applicationInfo = Singleton<WebAppCommon>.GetInstance().GetInstalledApplicationByStoreId("3201712015336");
          if (applicationInfo == null)
          {
            FSLogger.Info("Cannot udate HotelHome PreviewDB. HotelHome app is not installed yet!!");
            return;
          }
        }
        catch (Exception ex)
        {
          FSLogger.Error("InstanceID:3201712015336, ERROR:" + ex.Message);
          return;
        }
        finally
        {
          applicationInfo?.Dispose();
        }
      }
      if (new FileInfo(Constants.HOME_APP_DATA_DIRECTORY + Constants.HOME_APP_DATA_FILE).Exists)
      {
        FSLogger.Info("Update HotelHome PreviewDB");
        // The timer is only started when the preview data file exists; 1000 is the interval handed
        // to the platform timer.
        this.hotelHomeTimer = new HotelHomeAppManager.UpdateHotelHomePreviewDBTimer(1000U);
      }
      else
        FSLogger.Info("HotelHome previewData file is not exist.");
    }

    /// <summary>
    /// Unknown keys throw; Initialize registers only APP_INSTALL and APP_UNINSTALL.
    /// </summary>
    public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
    {
      switch (key)
      {
        case FSConfigAdapter.StrKey.APP_INSTALL:
          this.OnAppInstallChange(changedValue);
          break;
        case FSConfigAdapter.StrKey.APP_UNINSTALL:
          this.OnAppUnInstallChange(changedValue);
          break;
        default:
          throw new Exception(string.Format("Unknown key:{0}", (object) key));
      }
    }

    /// <summary>
    /// For the home app, restores cloned data first, then seeds defaults only if the image folder
    /// is missing. For the content provider, adds its tile and starts watching its icon folder.
    /// </summary>
    private void OnAppInstallChange(string storeId)
    {
      FSLogger.Debug("changedValue:" + storeId);
      if (HotelHomeAppManager.IsHotelHomeApp(storeId))
      {
        this.UpdatePreviewDBForHotelHomeCloning();
        this.InitializeDefaultData();
      }
      else
      {
        if (!HotelHomeAppManager.IsHotelContentProviderApp(storeId))
          return;
        this.AddToHomeByStoreId(storeId, (string) null, false);
        this.RegisterContentProviderAppIconUpdateEventHandler();
      }
    }

    /// <summary>
    /// Returns false if the component is already on Home or anything throws. When
    /// FSWebApp.AddToHome fails, no preview fields are written, yet the component is still inserted
    /// and true returned.
    /// </summary>
    internal bool AddToHomeByStoreId(string storeId, string previous, bool isFixedPosition)
    {
      try
      {
        FSLogger.Debug("AddToHomeByStoreId :" + storeId);
        string id = Component.ComponentID("d/webapp", storeId);
        AppListManager appListManager = new AppListManager((IChangeApp) null);
        if (appListManager.CheckComponent(id))
        {
          FSLogger.Debug(storeId + " is already added to Home.");
          return false;
        }
        if (FSWebApp.AddToHome(storeId, out string title, out string focusedIcon, out string unFocusedIcon, out string _))
        {
          PreviewManager instance = PreviewManager.GetInstance();
          // Of these six writes, only the last passes true as its final argument.
          instance.Set(storeId, "focused_icon", focusedIcon, false);
          instance.Set(storeId, "unfocused_icon", unFocusedIcon, false);
          instance.Set(storeId, "stored_id", storeId, false);
          instance.Set(storeId, "type", "WebAppLauncher", false);
          FSLogger.Debug("This is LYNK Cloud app -> auto insert component");
          instance.Set(storeId, "title", title, false);
          instance.Set(storeId, "fixed_position", isFixedPosition.ToString(), true);
        }
        else
          FSLogger.Debug("Unanble to get " + storeId + "'s WAS related details");
        appListManager.InsertComponent(previous, id, isFixedPosition, (object) null);
        return true;
      }
      catch (Exception ex)
      {
        FSLogger.Error(ex);
        return false;
      }
    }

    /// <summary>
    /// Errors while deleting are logged and swallowed, so the uninstall handling never throws for
    /// file problems.
    /// </summary>
    private void OnAppUnInstallChange(string storeId)
    {
      FSLogger.Debug("changedValue:" + storeId);
      if (HotelHomeAppManager.IsHotelHomeApp(storeId))
      {
        try
        {
          DirectoryInfo directoryInfo = new DirectoryInfo(Constants.HOME_APP_DATA_DIRECTORY);
          FSLogger.Debug("Delete HotelHome cache.");
          if (directoryInfo.Exists)
          {
            // GetFiles returns only files directly in the folder, so subfolders such as the
            // provider's icon folder survive this loop.
            foreach (FileInfo file in directoryInfo.GetFiles())
            {
              FSLogger.Debug("Delete file : " + file.FullName);
              file.Delete();
            }
          }
          directoryInfo = new DirectoryInfo(Constants.HOME_APP_IMAGE_DATA_DIRECTORY);
          if (directoryInfo.Exists)
          {
            directoryInfo.Delete(true);
            FSLogger.Debug("Delete files in " + directoryInfo.FullName + ".");
          }
        }
        catch (Exception ex)
        {
          FSLogger.Exception(ex);
        }
      }
      else
      {
        if (!HotelHomeAppManager.IsHotelContentProviderApp(storeId))
          return;
        // The watcher is stopped before its folder is removed recursively.
        this.UnregisterContentProviderAppIconUpdateEventHandler();
        try
        {
          DirectoryInfo directoryInfo = new DirectoryInfo(Constants.HOME_APP_DATA_DIRECTORY + "9xSbkdoT4B/");
          FSLogger.Debug("Delete HotelContentProviderApp cache.");
          if (!directoryInfo.Exists)
            return;
          directoryInfo.Delete(true);
          FSLogger.Debug("Delete files in " + directoryInfo.FullName + ".");
        }
        catch (Exception ex)
        {
          FSLogger.Exception(ex);
        }
      }
    }

    /// <summary>
    /// Either id of a pair maps to the same store id; for example an update for "9xSbkdoT4B"
    /// refreshes the icon of "3201907018737". Any other id is ignored.
    /// </summary>
    public void OnUpdate(string id)
    {
      FSLogger.Debug("HotelHomeAppManager OnUpdate : " + id);
      string storedId;
      switch (id)
      {
        case "3201712015336":
        case "i0xI7jUvCY":
          storedId = "3201712015336";
          break;
        case "3201907018737":
        case "9xSbkdoT4B":
          storedId = "3201907018737";
          break;
        default:
          return;
      }
      HotelHomeAppManager.SetLauncherIcon(storedId);
    }

    private static Component GetLauncherComponent(string storedId)
    {
      if (storedId == "3201712015336")
        return HotelHomeAppManager.launcherComponentHotelHome;
      return storedId == "3201907018737" ? HotelHomeAppManager.launcherComponentHotelContentProvider : (Component) null;
    }

    /// <summary>
    /// Needs a launcher component recorded earlier. Writes both icon paths, saves and updates the
    /// preview store, then reads the values back and passes those, not the computed paths, into the
    /// tile's UIJson.
    /// </summary>
    private static void SetLauncherIcon(string storedId)
    {
      Component componentHotelContentProvider = HotelHomeAppManager.GetLauncherComponent(storedId);
      if (componentHotelContentProvider == null)
      {
        FSLogger.Debug("launcherComponent for " + storedId + " is null.");
      }
      else
      {
        string focusedIcon = string.Empty;
        string unFocusedIcon = string.Empty;
        if (!HotelHomeAppManager.GetLauncherIconPath(storedId, ref focusedIcon, ref unFocusedIcon))
          return;
        HotelHomeAppManager.pm.Set(storedId, "focused_icon", focusedIcon, true);
        HotelHomeAppManager.pm.Set(storedId, "unfocused_icon", unFocusedIcon, true);
        HotelHomeAppManager.pm.Save();
        HotelHomeAppManager.pm.Update(storedId);
        string stored1 = string.Empty;
        string stored2 = string.Empty;
        HotelHomeAppManager.pm.Get(storedId, "focused_icon", ref stored1);
        HotelHomeAppManager.pm.Get(storedId, "unfocused_icon", ref stored2);
        FSLogger.Debug(storedId + " focused_icon : " + stored1);
        FSLogger.Debug(storedId + " unfocused_icon : " + stored2);
        HotelHomeAppManager.UpdateUIJsonForLauncherIcon(componentHotelContentProvider, stored1, stored2);
      }
    }

    /// <summary>
    /// Records the component as the launcher component for its app, replacing any earlier one, and
    /// refreshes its icon at once; components of other apps are ignored.
    /// </summary>
    public static void SetLauncherIcon(Component currentComponent)
    {
      FSLogger.Debug("SetHotelHomeLauncherIcon");
      string instanceId = currentComponent.InstanceID;
      switch (instanceId)
      {
        case "3201712015336":
          HotelHomeAppManager.launcherComponentHotelHome = currentComponent;
          break;
        case "3201907018737":
          HotelHomeAppManager.launcherComponentHotelContentProvider = currentComponent;
          break;
        default:
          FSLogger.Debug(instanceId + " is not Hotel App.");
          return;
      }
      HotelHomeAppManager.SetLauncherIcon(instanceId);
    }

    /// <summary>
    /// Reads only the first line of the data file under path and passes it to Util.UpdatePreviewDB.
    /// A missing file still counts as success, so the timer then deletes the cloning flag; read
    /// errors or a failed update give false.
    /// </summary>
    public static bool UpdatePreviewData(string path)
    {
      string path1 = path + Constants.HOME_APP_DATA_FILE;
      FSLogger.Debug("UpdatePreviewData : " + path1);
      try
      {
        FileInfo fileInfo = new FileInfo(path1);
        if (fileInfo.Exists)
        {
          using (FileStream fileStream = fileInfo.Open(FileMode.Open))
          {
            using (StreamReader streamReader = new StreamReader(fileStream))
            {
              string data = streamReader.ReadLine();
              FSLogger.Debug("Restored PreviewData of Home App : " + data);
              if (!Util.UpdatePreviewDB(data))
                return false;
            }
          }
        }
        else
          FSLogger.Info("Set Preview DB result : file not exist");
      }
      catch (Exception ex)
      {
        FSLogger.Exception(ex);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Returns the full path of the first .png whose name starts with the prefix, in GetFiles
    /// order, which is not sorted. The extension test is case-sensitive, so ".PNG" files are
    /// skipped. Empty string when nothing matches or the folder is missing.
    /// </summary>
    private static string GetLauncherIconFileName(string directory)
    {
      string str = string.Empty;
      DirectoryInfo directoryInfo = new DirectoryInfo(directory);
      FSLogger.Debug(nameof (GetLauncherIconFileName));
      if (directoryInfo.Exists)
      {
        foreach (FileInfo file in directoryInfo.GetFiles())
        {
          FSLogger.Debug("Check file : " + file.Name);
          if (file.Extension == ".png" && file.Name.StartsWith(Constants.HOME_APP_LAUNCHER_IMAGE_PREFIX))
          {
            str = file.FullName;
            FSLogger.Debug("Launcher Icon file : " + str);
            return str;
          }
        }
      }
      else
        FSLogger.Debug("The directory is not exist. : " + directory);
      return str;
    }

    /// <summary>
    /// Prefers a custom launcher image and uses it for both states. For the provider, an empty name
    /// from GetLauncherIconFileName fails File.Exists and falls through to the app's focused and
    /// unfocused WAS icons, and then false comes back unless both files exist. The refs may already
    /// hold values when false is returned.
    /// </summary>
    private static bool GetLauncherIconPath(
      string storedId,
      ref string focusedIcon,
      ref string unFocusedIcon)
    {
      string str;
      switch (storedId)
      {
        case "3201712015336":
          str = Constants.HOME_APP_DATA_DIRECTORY + Constants.HOME_APP_LAUNCHER_IMAGE;
          break;
        case "3201907018737":
          str = HotelHomeAppManager.GetLauncherIconFileName(Constants.HOME_APP_DATA_DIRECTORY + "9xSbkdoT4B/");
          break;
        default:
          FSLogger.Debug(storedId + " is not for HotelHome App or Hotel Content Provider APP.");
          return false;
      }
      if (File.Exists(str))
      {
        FSLogger.Debug("launcher.png is exist. : " + str);
        focusedIcon = str;
        unFocusedIcon = str;
      }
      else
      {
        FSLogger.Debug("launcher.png is not exist. Set default image.");
        DownloadableApp appInfoByStoreIdOrAppId = FSWebApp.GetAppInfoByStoreIdOrAppId(storedId);
        if (appInfoByStoreIdOrAppId == null)
        {
          FSLogger.Debug("Hotel app is not exits. : " + storedId);
          return false;
        }
        focusedIcon = FSWebApp.GetWasIcon(appInfoByStoreIdOrAppId, FSWebApp.WasIconType.FOCUSED);
        unFocusedIcon = FSWebApp.GetWasIcon(appInfoByStoreIdOrAppId, FSWebApp.WasIconType.UNFOCUSED);
        if (!File.Exists(focusedIcon) || !File.Exists(unFocusedIcon))
        {
          FSLogger.Debug("WasLauncher icon is not available!");
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Round-trips UIJson through WebAppElementData, so only the members that class declares
    /// survive reserialization; UpdateAll then applies the new JSON.
    /// </summary>
    private static void UpdateUIJsonForLauncherIcon(
      Component launcherComponent,
      string focusedIcon,
      string unFocusedIcon)
    {
      if (launcherComponent == null || launcherComponent.CurrentElement == null)
      {
        FSLogger.Debug("Cannot get current element.");
      }
      else
      {
        HotelHomeAppManager.WebAppElementData elementData = JsonConvert.DeserializeObject<HotelHomeAppManager.WebAppElementData>(launcherComponent.CurrentElement.UIJson);
        if (elementData == null)
        {
          FSLogger.Debug("elementData is null.");
        }
        else
        {
          elementData.focused_icon = focusedIcon;
          elementData.unfocused_icon = unFocusedIcon;
          FSLogger.Debug("Update UIJson.");
          launcherComponent.CurrentElement.UIJson = JsonConvert.SerializeObject(elementData);
          FSLogger.Debug("UpdateAll Component.");
          launcherComponent.UpdateAll();
        }
      }
    }

    /// <summary>
    /// Exact matches on the service type; other values leave both ids unchanged. With isNeedToSet
    /// false the matching slot is cleared whatever id it held, so removing any native home app
    /// empties homeNativeAppId.
    /// </summary>
    public static void UpdateHomeAppId(bool isNeedToSet, string instanceID)
    {
      using (CheckTime checkTime = new CheckTime(string.Format("UpdateHomeAppId : {0}, {1}", (object) isNeedToSet, (object) instanceID), nameof (UpdateHomeAppId), "/home/abuild/rpmbuild/BUILD/com.quavilor.ep.hotelfs-4.0.0/ExternalMain/ExternalMain/Hotel/HotelHomeAppManager.cs", 653))
      {
        Tizen.Applications.ApplicationInfo applicationInfo = (Tizen.Applications.ApplicationInfo) null;
        try
        {
          applicationInfo = Singleton<WebAppCommon>.GetInstance().GetInstalledApplicationByStoreId(instanceID);
          checkTime.Check(660);
          if (applicationInfo == null || applicationInfo.Metadata == null)
          {
            FSLogger.Debug("info or info.Metadata of '" + instanceID + "' is null.");
            return;
          }
          if (applicationInfo.Metadata.ContainsKey(Constants.SERVICE_TYPE))
          {
            string key = applicationInfo.Metadata[Constants.SERVICE_TYPE];
            FSLogger.Debug("value:" + key);
            switch (key)
            {
              case "enterprise.home.native":
                if (isNeedToSet)
                {
                  HotelHomeAppManager.homeNativeAppId = instanceID;
                  FSLogger.Debug("Set homeNativeAppId : " + instanceID);
                  break;
                }
                HotelHomeAppManager.homeNativeAppId = string.Empty;
                FSLogger.Debug("Set homeNativeAppId : Empty");
                break;
              case "enterprise.home.solution":
                if (isNeedToSet)
                {
                  HotelHomeAppManager.homeSolutionAppId = instanceID;
                  FSLogger.Debug("Set homeSolutionAppId : " + instanceID);
                  break;
                }
                HotelHomeAppManager.homeSolutionAppId = string.Empty;
                FSLogger.Debug("Set homeSolutionAppId : Empty");
                break;
            }
          }
        }
        catch (Exception ex)
        {
          FSLogger.Error("InstanceID:" + instanceID + ", ERROR:" + ex.Message);
        }
        finally
        {
          applicationInfo?.Dispose();
        }
      }
    }

    /// <summary>
    /// The suppression lasts one call because it resets isHotelHomeFocusable to true. The solution
    /// app is tried before the native one.
    /// </summary>
    public bool SetFocusToHomeApp()
    {
      FSLogger.Debug(nameof (SetFocusToHomeApp));
      if (!this.isFirstShow && !this.isHotelHomeFocusable)
      {
        FSLogger.Debug("SetFocusToHomeApp - needFocusToHotelHome : false");
        this.isHotelHomeFocusable = true;
        return false;
      }
      this.isFirstShow = false;
      using (new CheckTime(nameof (SetFocusToHomeApp), nameof (SetFocusToHomeApp), "/home/abuild/rpmbuild/BUILD/com.quavilor.ep.hotelfs-4.0.0/ExternalMain/ExternalMain/Hotel/HotelHomeAppManager.cs", 728))
      {
        if (this.SetFocus(HotelHomeAppManager.homeSolutionAppId))
        {
          FSLogger.Debug("Change Focus To HotelHome Solution App.");
          return true;
        }
        if (this.SetFocus(HotelHomeAppManager.homeNativeAppId))
        {
          FSLogger.Debug("Change Focus To HotelHome Native App.");
          return true;
        }
      }
      FSLogger.Debug("Cannot change to any HotelHome App.");
      return false;
    }

    /// <summary>
    /// Looks up components by the "d/webapp@" prefix plus the id and focuses the node of the first
    /// one found; a blank id or no match gives false.
    /// </summary>
    private bool SetFocus(string appId)
    {
      using (new CheckTime("SetFocus : " + appId, nameof (SetFocus), "/home/abuild/rpmbuild/BUILD/com.quavilor.ep.hotelfs-4.0.0/ExternalMain/ExternalMain/Hotel/HotelHomeAppManager.cs", 750))
      {
        FSLogger.Debug("HotelHomeAppManager.SetFocus() : " + appId);
        if (string.IsNullOrWhiteSpace(appId))
          return false;
        AppListManager appListManager = new AppListManager((IChangeApp) null);
        List<Component> components = new List<Component>();
        appListManager.GetComponents("d/webapp@" + appId, ref components);
        if (components.Count <= 0)
          return false;
        FSLogger.Debug("Change Focus : " + components[0].ID);
        BPIFactory.GetInstance().SetFocus(components[0].Node);
        return true;
      }
    }

    public void OnAppControlReceived(AppControlEventArgs e)
    {
      this.isHotelHomeFocusable = this.CheckFocusable(e);
    }

    /// <summary>
    /// No app control, no control data or no entry_point key counts as focusable. Otherwise only
    /// the three entry points in IsEntryPointAvailable do, so "smarthub_key" gives true and any
    /// other value false.
    /// </summary>
    private bool CheckFocusable(AppControlEventArgs appControl = null)
    {
      using (new CheckTime(nameof (CheckFocusable), "CheckFocusable", "/home/abuild/rpmbuild/BUILD/com.quavilor.ep.hotelfs-4.0.0/ExternalMain/ExternalMain/Hotel/HotelHomeAppManager.cs", 781))
      {
        if (appControl == null || appControl.control == null || !appControl.control.ContainsKey("entry_point"))
          return true;
        string entryPoint = appControl.control["entry_point"];
        FSLogger.Debug("CheckFocusable - entry_point : " + entryPoint);
        return this.IsEntryPointAvailable(entryPoint);
      }
    }

    private bool IsEntryPointAvailable(string entryPoint)
    {
      if (entryPoint != "smarthub_key" && entryPoint != "booting" && entryPoint != "cold_booting")
        return false;
      return true;
    }

    /// <summary>
    /// The image folder acts as the done marker: once it exists, defaults are not seeded again.
    /// </summary>
    private void InitializeDefaultData()
    {
      DirectoryInfo directoryInfo = new DirectoryInfo(Constants.HOME_APP_DATA_DIRECTORY + "image/");
      if (directoryInfo.Exists)
      {
        FSLogger.Debug("Already Initialized.");
      }
      else
      {
        FSLogger.Debug("Initialize default data.");
        this.CopyPreviewImages();
        Util.UpdatePreviewDB(this.GetDefaultPreviewData());
      }
    }

    /// <summary>
    /// Copies the bundled banner background into the image folder under the same file name.
    /// </summary>
    private void CopyPreviewImages()
    {
      string directory = Constants.HOME_APP_DATA_DIRECTORY + "image/";
      Util.CopyFile(ResourceUtility.GetResourcePath("com.quavilor.ep.hotelfs", Tizen.Tv.App.FirstScreen.Hotel.Common.Constants.APPPREVIEW_BANNER_BG), directory + Tizen.Tv.App.FirstScreen.Hotel.Common.Constants.APPPREVIEW_BANNER_BG);
    }

    /// <summary>
    /// Builds one section holding one tile. action_data and extra are serialized first, so they
    /// appear as JSON string values inside the outer JSON rather than as nested objects.
    /// </summary>
    private string GetDefaultPreviewData()
    {
      Extra extra = new Extra()
      {
        image_ratio = "16by9",
        type = "HotelHomeViews",
        info_enabled = false,
        logo_enabled = false,
        logo_url = string.Empty,
        welcome_text = string.Empty
      };
      ActionData actionData = new ActionData() { mode = "client", informationList = new string[0] };
      Tiles tiles = new Tiles()
      {
        is_playable = false,
        image_url = string.Empty,
        type = "HotelHomeViews",
        action_data = JsonConvert.SerializeObject(actionData),
        extra = JsonConvert.SerializeObject(extra)
      };
      Sections sections = new Sections()
      {
        tiles = new Tiles[1] { tiles }
      };
      PreviewData previewData = new PreviewData()
      {
        sections = new Sections[1] { sections }
      };
      string defaultPreviewData = JsonConvert.SerializeObject(previewData);
      FSLogger.Debug("GetDefaultPreviewData - " + defaultPreviewData);
      return defaultPreviewData;
    }

    /// <summary>
    /// Does nothing unless the provider app is installed. The folder is created first because
    /// FileSystemWatcher throws for a path that does not exist. Only renames of files matching
    /// launcher_*.png raise events here; creating such a file directly does not.
    /// </summary>
    private void RegisterContentProviderAppIconUpdateEventHandler()
    {
      Tizen.Applications.ApplicationInfo applicationInfo = (Tizen.Applications.ApplicationInfo) null;
      try
      {
        applicationInfo = Singleton<WebAppCommon>.GetInstance().GetInstalledApplicationByStoreId("3201907018737");
        if (applicationInfo == null)
        {
          FSLogger.Info("The app is not installed yet!");
          return;
        }
      }
      catch (Exception ex)
      {
        FSLogger.Error("InstanceID:3201907018737, ERROR:" + ex.Message);
        return;
      }
      finally
      {
        applicationInfo?.Dispose();
      }
      string path = Constants.HOME_APP_DATA_DIRECTORY + "9xSbkdoT4B/";
      FSLogger.Debug("RegisterContentProviderAppIconUpdateEventHandler - path : " + path);
      Util.CreateDirectory(path);
      HotelHomeAppManager.fileSystemWatcher = new FileSystemWatcher(path);
      HotelHomeAppManager.fileSystemWatcher.NotifyFilter = NotifyFilters.FileName;
      HotelHomeAppManager.fileSystemWatcher.Filter = "launcher_*.png";
      HotelHomeAppManager.fileSystemWatcher.Renamed += new RenamedEventHandler(this.OnRenamed);
      HotelHomeAppManager.fileSystemWatcher.EnableRaisingEvents = true;
      HotelHomeAppManager.fileSystemWatcher.IncludeSubdirectories = false;
    }

    /// <summary>
    /// Works when no watcher exists, since Dispose is called through the null-conditional operator.
    /// </summary>
    private void UnregisterContentProviderAppIconUpdateEventHandler()
    {
      FSLogger.Debug(nameof (UnregisterContentProviderAppIconUpdateEventHandler));
      HotelHomeAppManager.fileSystemWatcher?.Dispose();
      HotelHomeAppManager.fileSystemWatcher = (FileSystemWatcher) null;
    }

    /// <summary>
    /// Raised on a watcher thread; Send blocks it until the icon update has run on the captured
    /// context. The renamed path is only logged, because GetLauncherIconFileName rescans the
    /// folder.
    /// </summary>
    private void OnRenamed(object source, RenamedEventArgs e)
    {
      FSLogger.Debug("FileSystemWatcher OnRenamed - File: " + e.OldFullPath + " renamed to " + e.FullPath);
      this.syncContext.Send(new SendOrPostCallback(this.SetLauncherIcon), "3201907018737");
    }

    /// <summary>
    /// Adapter with the SendOrPostCallback shape for OnRenamed.
    /// </summary>
    private void SetLauncherIcon(object state)
    {
      FSLogger.Debug("SetLauncherIcon : " + (string) state);
      HotelHomeAppManager.SetLauncherIcon((string) state);
    }

    /// <summary>
    /// Polls until the ready marker exists, then restores preview data from the data file; it gives
    /// up once count passes 60.
    /// </summary>
    private class UpdateHotelHomePreviewDBTimer : Tizen.TV.Service.CoBA.BPI.Library.ITimer
    {
      private Tizen.TV.Service.CoBA.BPI.Library.CSTimer timer = (Tizen.TV.Service.CoBA.BPI.Library.CSTimer) null;
      private int count = 0;

      public UpdateHotelHomePreviewDBTimer(uint time)
      {
        this.timer = BPIFactory.GetInstance().GetLibrary().GetTimer(time);
        this.timer.SetHandler(this);
        this.timer.Start(".ctor", "/home/abuild/rpmbuild/BUILD/com.quavilor.ep.hotelfs-4.0.0/ExternalMain/ExternalMain/Hotel/HotelHomeAppManager.cs", 187);
        FSLogger.Debug("UpdateHotelHomePreviewDBTimer - start");
      }

      /// <summary>
      /// Only logs when the timer object is collected.
      /// </summary>
      ~UpdateHotelHomePreviewDBTimer()
      {
        FSLogger.Debug("UpdateHotelHomePreviewDBTimer - destructed");
      }

      /// <summary>
      /// count rises only on ticks that do not finish, so the tick that sees count 61 gives up,
      /// allowing 61 attempts in total. After a successful restore the cloning flag is deleted, so
      /// the next Initialize skips restoring. A missing marker or a failed restore just counts and
      /// returns true.
      /// </summary>
      public bool OnTimer()
      {
        FSLogger.Info("UpdateHotelHomePreviewDBTimer - OnTimer");
        if (this.count > 60)
        {
          FSLogger.Error("UpdateHotelHomePreviewDBTimer - OnTimer, TimeOut!! Update PreviewDB Fail.");
          this.timer.Stop(true);
          this.timer.Delete();
          this.timer = (Tizen.TV.Service.CoBA.BPI.Library.CSTimer) null;
          return false;
        }
        // The marker is checked on every tick, so a restore is never tried before it appears.
        if (new FileInfo("/run/user/5001/" + HotelHomeAppManager.WM_CONTENTSERVICE_READY).Exists)
        {
          int num = HotelHomeAppManager.UpdatePreviewData(Constants.HOME_APP_DATA_DIRECTORY) ? 1 : 0;
          FSLogger.Info(string.Format("UpdateHotelHomePreviewDBTimer - OnTimer, result : {0}", (object) (num != 0)));
          if (num != 0)
          {
            try
            {
              new FileInfo(Constants.HOME_APP_DATA_DIRECTORY + Constants.HOME_APP_CLONING_FLAG_FILE).Delete();
              FSLogger.Info("hotelhome cloning flag is deleted");
            }
            catch (Exception ex)
            {
              FSLogger.Exception(ex);
            }
            this.timer.Stop(true);
            this.timer.Delete();
            this.timer = (Tizen.TV.Service.CoBA.BPI.Library.CSTimer) null;
            return false;
          }
        }
        ++this.count;
        return true;
      }
    }

    /// <summary>
    /// Field names match the UIJson keys exactly; renaming one changes the JSON it reads and
    /// writes.
    /// </summary>
    private class WebAppElementData
    {
      public string stored_id = (string) null;
      public string title = (string) null;
      public string focused_icon = (string) null;
      public string unfocused_icon = (string) null;
      public string type = (string) null;
      public bool fixed_position = false;
      public HotelHomeAppManager.WebAppElementExtensionData extension = new HotelHomeAppManager.WebAppElementExtensionData();
    }

    /// <summary>
    /// Serialized as the extension object of WebAppElementData.
    /// </summary>
    private class WebAppElementExtensionData
    {
      public bool is_lock = false;
      public bool dim = false;
      public int percent = 0;
      public string progress_image = string.Empty;
    }
  }
}
