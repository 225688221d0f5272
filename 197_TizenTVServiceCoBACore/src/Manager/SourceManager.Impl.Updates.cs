/*
 * Reads provider settings from JSON config strings, reacts to power-state changes, builds source
 * IDs, and starts source-list and current-source updates on event or parallel threads. When power
 * becomes Active it refreshes the source list and the current source and starts a flag-setting
 * thread. Any other state clears the readiness flags and hands a snapshot of the previous source
 * map to SourceListHelper. Current-source requests are gated by retryOnCurrentSourceEventQueue: a
 * request is sent only while that queue is empty. USB mount changes become synthetic source-list
 * events.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Tizen.TV.Service.CoBA.Common;

using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
  public sealed partial class SourceManager : IConfigStrListener, FSPowerManager.IListener
  {
    /// <summary>
    /// Returns true only when the banner setting parses as JSON and its strProSetting field is
    /// exactly "Yes". The strings "No" and "" return false before any parsing, and a parse failure
    /// is logged and returns false.
    /// </summary>
    bool _HasProviderSetting()
    {
        string msoConfig;
        FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.strKeyBANNER40Settings, out msoConfig);
        FSLogger.InfoC("ontv support setting : %s1", msoConfig);

        if(msoConfig == "No" || msoConfig == "" )
        {
            return false;
        }

        try
        {
            FSLogger.InfoC("ontv support ");
            JObject obj = JObject.Parse(msoConfig);
            // The null-conditional turns a missing key into null, which is not "Yes". The
            // comparison is case-sensitive, so {"strProSetting":"yes"} yields false.
            string supportMso = obj["strProSetting"]?.ToString();
            if(supportMso != "Yes")
            {
                return false;
            }
            FSLogger.InfoC("ontv support ");
        }
        catch (Exception e)
        {
            FSLogger.Exception(e);
            return false;
        }
        FSLogger.InfoC("ontv support setting end");

        return true;
    }

     /// <summary>
     /// The config holds JSON inside JSON: str_additional_info_with_json_format under "config" is
     /// itself a JSON string, so it is parsed a second time. Missing keys raise exceptions that the
     /// catch turns into false with Undefined.
     /// </summary>
     bool _GetProviderSourceType(out SourceType sourceType)
    {
        string msoConfig;
        FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.strKeyBANNER50MSO, out msoConfig);
        if(msoConfig == null || msoConfig.Length == 0)
        {
            FSLogger.ErrorC("mso config is unset!!!");
            sourceType = Common.SourceType.Undefined;
            return false;
        }
        FSLogger.InfoC("mso config : %s1", msoConfig);
        try
        {
            //            {"config":{"str_is_oem":"0","str_additional_info_with_json_format":"{\"strLineUpID\":\"CHN:UpdateMe\",\"strTvSource\":\"TV\",\"strPostCodeType\":\"ZIP\",\"strPostCode\":\"\"}"}}
            JObject obj = JObject.Parse(msoConfig);
            JObject additionalInfoObj = JObject.Parse(obj["config"]["str_additional_info_with_json_format"].ToString());
            if(additionalInfoObj == null)
            {
                throw new Exception("Invalid additionalInfoObj");
            }
            string lineupID = additionalInfoObj["strLineUpID"].ToString();
            // An empty lineup ID rejects the whole config even when strTvSource is valid; the
            // throw leads to the catch, which returns false.
            if(String.IsNullOrEmpty(lineupID))
            {
                throw new Exception("Invalid strLineUpID");
            }
            string strTvSource = additionalInfoObj["strTvSource"].ToString();
            FSLogger.InfoC("Provider Source:[%s1]", strTvSource);
            // "AV" and "COMP" map to the first input of each kind. An unlisted value such as
            // "HDMI9" gives Undefined, but the method still returns true, so callers must check
            // the type as well as the result.
            switch(strTvSource)
            {
                case "TV":
                    sourceType = Common.SourceType.TV;
                    break;
                case "HDMI1":
                    sourceType = Common.SourceType.HDMI1;
                    break;
                case "HDMI2":
                    sourceType = Common.SourceType.HDMI2;
                    break;
                case "HDMI3":
                    sourceType = Common.SourceType.HDMI3;
                    break;
                case "HDMI4":
                    sourceType = Common.SourceType.HDMI4;
                    break;
                case "HDMI5":
                    sourceType = Common.SourceType.HDMI5;
                    break;
                case "HDMI6":
                    sourceType = Common.SourceType.HDMI6;
                    break;
                case "HDMI7":
                    sourceType = Common.SourceType.HDMI7;
                    break;
                case "HDMI8":
                    sourceType = Common.SourceType.HDMI8;
                    break;
                case "AV":
                    sourceType = Common.SourceType.AV1;
                    break;
                case "COMP":
                    sourceType = Common.SourceType.COMP1;
                    break;
                default:
                    sourceType = Common.SourceType.Undefined;
                    break;
            }
            return true;
        }
        catch(Exception e)
        {
            FSLogger.Error(e);
            sourceType = Common.SourceType.Undefined;
            return false;
        }
    }

    void FSPowerManager.IListener.OnPowerChange(FSPowerManager.State current, FSPowerManager.State previous)
    {
      if(current == FSPowerManager.State.Active)
      {
        FSLogger.InfoC("Power State changed to ON");
          // The list refresh runs on a parallel task, so the current-source update below does not
          // wait for it to finish.
          _TryToUpdateSourceList();
        _TryToUpdateCurrentSource();
        (new Thread(() => FlagSettingThread(Delay.Delay5Sec, Delay.Delay90Sec))).Start();
      }
      else
      {
        // Clearing these flags marks preload and source updates as not ready while the set is off.
        myContentsPreloadReady = false;
        sourceUpdateReady = false;
        Dictionary<string, SourceInfo> previousSourceDict = new Dictionary<string, SourceInfo>();
        lock(sourceInfoLock)
        {
          // The map is copied under sourceInfoLock so the cached list is built from the copy
          // outside the lock.
          previousSourceDict = new Dictionary<string, SourceInfo>(previousSourceInfoList);
        }
        SourceListHelper.BuildCachedMountedList(previousSourceDict);
      }
    }

    private bool IsPowerOn()
    {
      //SourceManager가 not yet Ready이면, Booting Procedure를 타는 것이므로, Booting Time을 줄이기 위해 확인을 생략한다.
      if(readyForUse != ReadyForUse.Done)
      {
        FSLogger.ErrorC("SourceManager State: [%s1] ==> Skip IsPowerOn()",
                        FSLogger.GetEnumName(readyForUse));
        return true;
      }
      // A null powerManager counts as powered on; only a known non-Active state returns false.
      if(powerManager != null && powerManager.PowerState() != FSPowerManager.State.Active) return false;

      return true;
    }

    /// <summary>
    /// The ID is the enum name of the type plus a suffix. Network and USB types add "/" +
    /// UniqueKey, so a USB UniqueKey of "/opt/media/USBDriveAMass Storage Device" gives
    /// "USB//opt/media/USBDriveAMass Storage Device". Wired inputs add the activity index: HDMI1
    /// with index 2 gives "HDMI1/2". A null argument throws before the try, while other failures
    /// are logged and return null.
    /// </summary>
    private String _GenerateSourceID(SourceInfo sourceInfo)
    {
      if (sourceInfo == null) throw new NullReferenceException("sourceInfo is null");
      try
      {
        String sourceID = sourceInfo.SourceType.ToString();
        switch(sourceInfo.SourceType)
        {
          case Common.SourceType.USB:
          case Common.SourceType.PTP:
          case Common.SourceType.DLNA:
          case Common.SourceType.RVU:
          case Common.SourceType.WIDI:
          {
            sourceID += "/" + sourceInfo.UniqueKey;
            break;
          }
          case Common.SourceType.AV1:
          case Common.SourceType.AV2:
          case Common.SourceType.AV3:
          case Common.SourceType.COMP1:
          case Common.SourceType.COMP2:
          case Common.SourceType.COMP3:
          case Common.SourceType.HDMI1:
          case Common.SourceType.HDMI2:
          case Common.SourceType.HDMI3:
          case Common.SourceType.HDMI4:
          case Common.SourceType.HDMI5:
          case Common.SourceType.HDMI6:
          case Common.SourceType.HDMI7:
          case Common.SourceType.HDMI8:
          {
            // A negative index leaves only the type name, for example "HDMI1".
            if((int)sourceInfo.MbrActivityIndex >= 0) sourceID += "/" + Convert.ToInt32(sourceInfo.MbrActivityIndex).ToString();
            break;
          }
          default:
          {
            break;
          }
        }
		    FSLogger.DebugC("SourceID : %s1", sourceID);
        return sourceID;
      } catch(Exception e) {
        FSLogger.ErrorC("Error : %s1", e.Message);
        return null;
      }
    }

    private void _TryToUpdateCurrentSource()
    {
      FSLogger.DebugC("_TryToUpdateCurrentSource");
      // One timestamp is captured and reused for the queue entry and both events, so the retry
      // handler receives the same value the queue holds.
      var _ = new { currentTime = FSLogger.CurrentTime() };

      bool IsSend = false;
      lock(retryOnCurrentSourceEventQueue)
      {
        // A new request is sent only while the queue is empty; otherwise this call is dropped.
        if(retryOnCurrentSourceEventQueue.Count < 1)
        {
          retryOnCurrentSourceEventQueue.Enqueue(_.currentTime);
          IsSend = true;
          FSLogger.ErrorC("DO _TryToUpdateCurrentSource:%d1", _.currentTime);
        }
        else
        {
          FSLogger.ErrorC("SKIP _TryToUpdateCurrentSource");
        }
      }
      if(IsSend)
      {
        // Both events use High priority. The first switches current-source handling onto the main
        // thread with a User event. The second runs the retry handler with the same timestamp.
        FSEventManager.Send(
          OnCurrentSourceEventForMainThreadSwitching,
          new FSEventManager.Object(GetInstance(),
          CurrentSourceEventType.User, null, _.currentTime),
          FSEventManager.Priority.High);

        FSEventManager.Send(delegate
        {
          S_Handler_OnRetryCurrentSourceEvent(_.currentTime);
        }
        , new FSEventManager.Object(null), FSEventManager.Priority.High);
      }
    }

    private void _TryToUpdateSourceList(bool force = false)
    {
      FSLogger.DebugC("_TryToUpdateSourceList");
      // No update is started once the manager reports it has finished.
      if (CheckSourceManagerIsFinished())
      {
          FSLogger.ErrorC("Finished => Do Not Start Update Source List");
          return;
      }

      FSParallelThread.Task(delegate(object o)
      {
        try
        {
          // The force flag travels inside the event object. Exceptions are logged on the task and
          // never reach the caller.
          OnSourceChangeEvent(
            new FSEventManager.Object(this,
            SourceChangeEventType.SourceList, null, force));
        } catch(Exception e){FSLogger.Exception(e);}
        return null;
      }, null);
    }

    private void _ChangeSource(String sourceID, Tuple<String, String> resourceInfo = null)
    {
      FSLogger.DebugC("ChangeSource called!!!");
      // A null ID throws before the wait below, so it fails at once instead of blocking.
      if(sourceID == null) throw new NullReferenceException("sourceID is null");

      // Blocks until the manager reaches ReadyForUse.Done.
      WaitForReady(ReadyForUse.Done);

      try
      {
        String curSourceType = "";

        lock(sourceInfoLock)
        {
          // An ID missing from previousSourceInfoList throws KeyNotFoundException, which the catch
          // logs.
          curSourceType = previousSourceInfoList[sourceID].SourceType.ToString();
        }

        // Secret Mode로 전환 시, Source Type이 같아도 서버에서 Tune/Resource Event를 주지 않는경우가 있어, 강제로 한번더 Retry수행
        // Target Check : SourceType이 같지만, SourceID가 바뀌는 경우는 Target Source 임
        // SourceID가 같으면, 서버에서 Change Action을 주지 않으므로 _TryToUpdateCurrentSource()는 의미없음
        if(lastSentCurrentSourceID != sourceID && sourceID.Contains(curSourceType))
        {
          // Example: last sent "HDMI1/2", requested "HDMI1/3" with stored type HDMI1, so the IDs
          // differ, the type name is contained in the new ID, and a current-source update is sent.
          FSLogger.ErrorC("SourceID changed (%s1 -> %s2) but Source Type is same ---> _TryToUpdateCurrentSource",
                          lastSentCurrentSourceID, sourceID);

          _TryToUpdateCurrentSource();
        }
      }
      catch(Exception e)
      {
        FSLogger.ErrorC("[%s1] - Source Change Error : %s2", sourceID, e.Message);
      }
    }

    /// <summary>
    /// Maps five source categories to device types. None and any other value give
    /// DeviceType.Undefined.
    /// </summary>
    private DeviceType ConvertSourceCategoryToDeviceType(SourceCategory sourceCategory)
    {
      DeviceType deviceType = DeviceType.Undefined;

      switch(sourceCategory)
      {
        case Manager.SourceCategory.CABLE_BOX:    { deviceType = DeviceType.CableSTB;  break; }
        case Manager.SourceCategory.GAME_CONSOLE: { deviceType = DeviceType.Game;      break; }
        case Manager.SourceCategory.PC:           { deviceType = DeviceType.PC;        break; }
        case Manager.SourceCategory.DISC_PLAYER:  { deviceType = DeviceType.DVD;       break; }
        case Manager.SourceCategory.HOME_THEATER: { deviceType = DeviceType.HTS;       break; }
        case Manager.SourceCategory.None:
        default:
        {
          break;
        }
      }
      FSLogger.DebugC("SourceCategory:[%s1] ----> DeviceType:[%s2]",
                      FSLogger.GetEnumName(sourceCategory), FSLogger.GetEnumName(deviceType));
      return deviceType;
    }

    void UsbListChanged(Boolean connected, List<String> usbList)
    {
      FSLogger.DebugC("UsbListChanged called!!!");
      // Each mount path gets its own args and its own task. Every SourceInfo has the same
      // UniqueKey and key, and only UsbDevicePath differs.
      foreach(var usb in usbList)
      {
        String log = "%s1[%d1] mount path: %s2";
        // IndexOf returns the first match, so a path listed twice logs the same index both times.
        FSLogger.DebugC(log, usbList.IndexOf(usb), connected?"Connected":"Disconnected", usb);

        // generate sourceInfoList
        SourceListChangedEventArgs args = new SourceListChangedEventArgs();
        SourceInfo info = new SourceInfo()
        {
          SourceType = Common.SourceType.USB,
          EditName = "Mass Storage Device",
          DetectedName = "",
          IconPath = "",
          LauncherFocusedIconPath = "",
          LauncherUnfocusedIconPath = "",
          UniqueKey = "/opt/media/USBDriveAMass Storage Device",
          ConnectionState = false,
          PowerState = SourcePowerState.Unknown,
          MbrActivityIndex = SourceMbrActivityIndex.Invalid,
          UsbCalledApp = "Source",
          UsbDeviceType = "USB",
          UsbDeviceName = "Mass Storage Device",
          UsbVendorName = "USB",
          UsbVolumeName = "Test",
          UsbDevicePath = usb
        };
        // The key follows the _GenerateSourceID form "USB" + "/" + UniqueKey. The
        // null-conditionals skip the add when a list is null.
        args.sourceInfoList?.Add("USB//opt/media/USBDriveAMass Storage Device", info);
        if(connected)
        {
          args.addedList?.Add("USB//opt/media/USBDriveAMass Storage Device");
        }
        else
        {
          args.removedList?.Add("USB//opt/media/USBDriveAMass Storage Device");
        }

        // The event type is USBTest, and the connected flag decides only whether the key goes to
        // addedList or removedList.
        FSParallelThread.Task(delegate(object o)
        {
          try
          {
            OnSourceChangeEvent(
              new FSEventManager.Object(this,
              SourceChangeEventType.USBTest, args));
          } catch(Exception e){FSLogger.Exception(e);}
          return null;
        }, null);
      }
    }
  }
}
