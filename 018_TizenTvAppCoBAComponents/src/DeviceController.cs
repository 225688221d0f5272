/*
 * Routes device-list work on the TV to the controllers that own each device kind: DEX devices,
 * remote PCs, easy-connection PCs, sources and web apps. Callers set up the source list once
 * through InitSourceList and bring up the DEX and easy-connection services with InitPostDevice.
 * Discovery is then bracketed by StartFindDevice and StopFindDevice, which share easyConnTask, and
 * DeInit tears those services down. In work mode, a launch-work-key callback parses a JSON value
 * and adds the named source or web app to DeviceDataManager. Removal and launch requests are
 * dispatched on DeviceData.deviceType.
 */
using System;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.Tv.App.CoBA.Components.PConScreen;

namespace Tizen.Tv.App.CoBA.Components {
  public class DeviceController {

    /// <summary>
    /// Once true, InitSourceList returns false without registering anything again.
    /// </summary>
    public static bool isSourceListInited = false;
    /// <summary>
    /// Filled by RdmInit through its out parameter in InitPostDevice, and zero until then.
    /// </summary>
    public static int pRrdmHandler = 0;

    /// <summary>
    /// Unregisters the source listener only in work mode, matching InitSourceList, which registers
    /// it only in that mode.
    /// </summary>
    public static void DeInit(IPSSourceChanged listener) {
      if (ResourcePConScreen.workMode == true) {
        Singleton<PSSourceListManager>.GetInstance().UnregisterrSourceListChangedListener(listener);
      }

      DexController.Instance.TimDestroyService();
      DexController.Instance.RdmDeinit();
      EasyConnectionController.Deinit();
    }

    public static bool InitSourceList(IPSSourceChanged comp) {
      // Set on every call, before the once-only guard, so repeat calls also leave source-only
      // updates switched on.
      DeviceDataManager.isOnlySourceDataUpdate = true;

      if (isSourceListInited) {
        FSLogger.Debug("isSourceListInited is true, skiped");
        return false;
      }
      isSourceListInited = true;
      FSLogger.Debug("InitSourceList!!");

      if (ResourcePConScreen.workMode == true) {
        // Source and web app list changes both report to the same DeviceDataManager.RemoveItem.
        SourceListUtil.Instance.SetSourceListChangedCallback(DeviceDataManager.RemoveItem);
        WebappListUtil.Instance.SetWebAppListChangedCallback(DeviceDataManager.RemoveItem);
        FSLogger.Debug("RegisterSourceListChangedListener");
        Singleton<PSSourceListManager>.GetInstance().RegisterSourceListChangedListener(comp);
        SetLaunchWorkspaceCallback();
      }
      return true;
    }

    /// <summary>
    /// Runs taskFunction on the thread pool and calls callback only after it finishes. An exception
    /// from taskFunction surfaces at the await and skips callback.
    /// </summary>
    public static async Task InitDeviceListAsync(Action taskFunction, Action callback) {
      FSLogger.Debug("[yyj]Start InitDeviceListAsync");
      await Task.Run(() => {
        taskFunction();
      });
      FSLogger.Debug("[yyj]End InitDeviceListAsync");
      callback();
    }

    public static void InitPostDevice(Component comp, RDMController.RdmUtilStatusCb ChangeRdmStatCallback, EasyConnectionController.PCFoundCb EasyConnectionPCFoundCb, EasyConnectionController.PCConnectErrorCb EasyConnectionErrorCb) {
      DexController.Instance.RdmInit(ChangeRdmStatCallback, IntPtr.Zero, out pRrdmHandler);
      DexController.Instance.TimCreateService(new DexController.CleanDexAddressDelegate(DeviceDataManager.CleanDexAddress),
                                            new DexController.UpdateDexDataDelegate(DeviceDataManager.UpdateDexData));
      DexController.Instance.SetTimUtilDeviceFoundCb(comp);
      EasyConnectionController.Init(EasyConnectionPCFoundCb, EasyConnectionErrorCb);
    }

    private static Task easyConnTask;
    public static void StartFindDevice() {
      FSLogger.Debug("StartAdv StartScan");
      // Both guards return whenever the default disclaimer is not agreed, so no advertising or
      // scanning starts. The first guard covers the work-mode, logged-out, companion-screen,
      // enforced-login case without logging.
      if (ResourcePConScreen.workMode == true && !ResourcePConScreen.isAccountLogin &&
        SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.FN_SUPPORT_COMPANION_SCREEN) && SystemConfigUtil.Instance.IsEnforceLogin() && !SystemConfigUtil.Instance.IsDefaultdisclaimeragree()) {
        return;
      } else if (!SystemConfigUtil.Instance.IsDefaultdisclaimeragree()) {
        FSLogger.Debug("disclaimeragree is false");
        return;
      }

      DexController.Instance.StartAdv();
      DexController.Instance.StartScanTimer();
      // Kept in a field so StopFindDevice can chain the PC search stop onto this task.
      easyConnTask = new Task(() => { EasyConnectionController.StartFindPCAsync(); });
      easyConnTask.Start();
    }

    public static void StopFindDevice() {
      if (ResourcePConScreen.workMode == true && !ResourcePConScreen.isAccountLogin &&
        SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.FN_SUPPORT_COMPANION_SCREEN) && SystemConfigUtil.Instance.IsEnforceLogin() && !SystemConfigUtil.Instance.IsDefaultdisclaimeragree()) {
        return;
      } else if (!SystemConfigUtil.Instance.IsDefaultdisclaimeragree()) {
        FSLogger.Debug("disclaimeragree is false");
        return;
      }

      // Stops in the reverse order of StartFindDevice: scan timer first, then advertising.
      DexController.Instance.StopScanTimer();
      DexController.Instance.StopAdv();

      try {
        // The stop runs after the search task ends and is skipped if that task was cancelled or
        // faulted. If StartFindDevice never created the task, easyConnTask is null and the
        // resulting exception is logged below.
        Task stopTask = easyConnTask.ContinueWith(
                (arg) => {
          EasyConnectionController.StopFindPCAsync();
        },
                TaskContinuationOptions.ExecuteSynchronously |
                TaskContinuationOptions.NotOnCanceled |
                TaskContinuationOptions.NotOnFaulted
                );
      }
      catch (Exception e) {
        FSLogger.Error("[yyj]Error OnPaused Task easy connection " + e.ToString());
      }
    }


    /// <summary>
    /// Each kind is removed through its own identifier: DEX by p2pMac, remote PC by profileId, and
    /// easy connection by pcID. Sources and apps use the dictionary key itself, and other kinds are
    /// ignored.
    /// </summary>
    public static void RequestRemoveDeviceToController(string key, DeviceData data) {
      switch (data.deviceType) {
      case DEVICE_TYPE.DEVICE_TYPE_DEX:
        DexController.Instance.RdmRemoveDexID(data.p2pMac);
        break;
      case DEVICE_TYPE.DEVICE_TYPE_REMOTEPC:
        RemotePCController.RemovePCItem(data.profileId);
        break;
      case DEVICE_TYPE.DEVICE_TYPE_EASY_CONNECTION:
        EasyConnectionController.RemovePCItem(data.pcID);
        break;
      case DEVICE_TYPE.DEVICE_TYPE_SOURCE:
        SourceListUtil.Instance.RemovePcSourceIdVconf(key);
        break;
      case DEVICE_TYPE.DEVICE_TYPE_APP:
        WebappListUtil.Instance.RemoveWebAppIdVconf(key);
        break;
      default:
        break;
      }
    }

    /// <summary>
    /// Returns false only when the key is unknown or the owning controller reports failure.
    /// Sources, apps and any other kind return true with no action here.
    /// </summary>
    public static bool StartDevice(string key) {
      FSLogger.Debug("key : " + key);
      DeviceData deviceData = DeviceDataManager.GetDictionaryData(key);
      if (deviceData == null) {
        FSLogger.Error(string.Format("Device data is null, please check Device data : {0}", deviceData));
        return false;
      }
      switch (deviceData.deviceType) {
      case DEVICE_TYPE.DEVICE_TYPE_DEX:
        return DexController.Instance.ConnectDexDevice(deviceData);
      case DEVICE_TYPE.DEVICE_TYPE_REMOTEPC:
        return RemotePCController.StartRemotePC(deviceData.remotePCType, deviceData.profileId);
      case DEVICE_TYPE.DEVICE_TYPE_EASY_CONNECTION:
        return EasyConnectionController.StartEasyConnectionPC(deviceData.pcID);
      default:
        return true;
      }
    }


    public static void SetLaunchWorkspaceCallback() {
      // The callback ignores its arguments and reads the current launch work key value itself.
      SystemConfigUtil.Instance.SetLaunchWorkKeyCallback((node, ud) => {
        FSLogger.Info("Set SetLaunchWorkspaceCallback -yh1");
        string value;
        SystemConfigUtil.Instance.GetVconfLaunchWorkKey(out value);
        if (value != null) {
          // Expects a JSON object with "type" and "launcher_id". For example,
          // {"type":"source","launcher_id":"S1"} goes to CheckSourceCompID with "S1", and any
          // other type is handled as a web app.
          Newtonsoft.Json.Linq.JObject json = Newtonsoft.Json.Linq.JObject.Parse(value);
          if (json["type"].ToString() == "source") {
            FSLogger.Info("LaunchWorkKey(source) : " + json["launcher_id"]);
            CheckSourceCompID(json["launcher_id"].ToString());
          }
          else {
            FSLogger.Debug("LaunchWorkKey(webapp) : " + json["launcher_id"] + " -yh1");
            CheckAddAppInfo(json["launcher_id"].ToString());
          }
        }
      }, IntPtr.Zero);
    }

    public static void CheckSourceCompID(string value) {
      if (ResourcePConScreen.workMode == true) {
        FSLogger.Debug(">>CheckSourceCompID : value = " + value + " -yh1");
        // Recorded before the add so AddSourceItem can reset it to "" if the source data update
        // fails.
        AppControlUtil.addedSourceID = value;
        AddSourceItem(value);
      }
    }

    public static void AddSourceItem(string srcCompId) {
      FSLogger.Debug("AddSourceItem : srcComponent = " + srcCompId);
      if (DeviceDataManager.UpdateSourceData(srcCompId) == false) {
        FSLogger.Error("UpdateSourceData failed, return false");
        AppControlUtil.addedSourceID = "";
        return;
      }
      // The source ID is persisted only after DeviceDataManager accepts it, and then the source
      // list is refreshed.
      SourceListUtil.Instance.SetPcSourceIdVconf(srcCompId);
      Singleton<PSSourceListManager>.GetInstance().UpdateSourceList(true, true);
    }

    public static void CheckAddAppInfo(string storeId) {
      if (ResourcePConScreen.workMode == true) {
        // Uses the segment after the first '@', so "x@y" gives "y"; an ID without '@' has no such
        // segment.
        string[] strArr = storeId.Split('@');
        string key;
        // Device data is updated only when this check succeeds and supplies the key.
        if (WebappListUtil.Instance.CheckAddAppInfo(strArr[1], out key)) {
          DeviceDataManager.UpdateAppData(key);
        }
      }
    }

  }
}
