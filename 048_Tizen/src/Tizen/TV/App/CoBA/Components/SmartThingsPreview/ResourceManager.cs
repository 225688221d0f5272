/*
 * Builds the JSON payloads the preview UI shows: device and scene cards from MostUsedManager
 * items, and the app tile title and icons. Titles depend on the TV country code. Missing icon
 * files fall back to a bundled loading icon. Each method returns a serialized CardsInfo or UIData,
 * or null when the card's item cannot be found.
 */
using System;
using System.Collections.Generic;
using ResourceSmartThingsPreview;
using SmartThingsPreview.Enum;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using System.IO;
using Newtonsoft.Json;

namespace Tizen.Tv.App.CoBA.Components.SmartThingsPreview {

  public class ResourceManager {
    public string GetDeviceJson(string previewId) {
      // previewId is the digit string parsed by GetSTDeviceItemData.
      STDeviceItem devItem = Singleton<MostUsedManager>.GetInstance().GetSTDeviceItemData(previewId);
      // A missing item or a null or empty deviceID both yield true here, so the caller gets null
      // instead of a card.
      if (devItem?.deviceID?.IsNullOrEmpty() ?? true) {
        PreviewLogger.Error("devItem is null");
        return null;
      }
      CardsInfo cardInfo = new CardsInfo();
      cardInfo.type = Globals.DEVICE_VIEW_TYPE;
      cardInfo.title = devItem.deviceName;
      cardInfo.room = devItem.roomName;
      cardInfo.subtitle = devItem.stateText;
      string iconPath = devItem.iconUrl;
      cardInfo.iconImageUrl = iconPath;


      // The icon is used only if the file is on disk; otherwise the loading icon is shown until it
      // arrives.
      if(string.IsNullOrEmpty(iconPath) || !File.Exists(iconPath)) {
        //Set default icon for not downlaod cases
         cardInfo.iconImageUrl = Globals.SMARTTHINGS_APP_BASE_PATH + "/Resource/st_icon_loading_cloud.svg";
      }

      // An empty action path means the card has no action button, for example when the device is
      // disconnected.
      cardInfo.actionImageUrl = GetDeviceActiveIconPath(devItem.controlType, devItem.cloudState, devItem.subDeviceType);
      cardInfo.cloudState = devItem.cloudState;
      cardInfo.activeState = devItem.activeState;
      cardInfo.runningState = devItem.runningState;
      // The raw state text is passed through ResourceHelper before it is serialized.
      cardInfo.subtitle = ResourceSmartThingsPreview.ResourceHelper.UpdateStateText(cardInfo.subtitle);
      PreviewLogger.Info("iconImageUrl: " + iconPath +  ", subtitle: " + cardInfo.subtitle + " and actionImageUrl: " + cardInfo.actionImageUrl);
      return JsonConvert.SerializeObject(cardInfo);
    } 

    public string GetSceneJson(string previewId) {
      PreviewLogger.Entry ();
      STSceneItem sceneItem = Singleton<MostUsedManager>.GetInstance().GetSTSceneItemData(previewId);
      if (sceneItem?.sceneID?.IsNullOrEmpty() ?? true) {
        PreviewLogger.Error("sceneItem is null");
        return null;
      }
      CardsInfo cardInfo = new CardsInfo();
      cardInfo.type = Globals.SCENE_VIEW_TYPE;
      cardInfo.title = sceneItem.sceneName;
      string iconPath = sceneItem.iconUrl;
      // Scene icon URLs are kept without an extension, so ".png" is added both for the check and
      // for use: "/a/mode" is shown as "/a/mode.png" only if that file exists.
      if(string.IsNullOrEmpty(iconPath) || !File.Exists(iconPath + ".png"))
        {
         PreviewLogger.Info("Setting default icon as file doesnot exist " + iconPath + ".png" +".");
         iconPath = Globals.SMARTTHINGS_APP_BASE_PATH + "/Resource/st_icon_loading_cloud.svg";
        }
        else
        {
         iconPath += ".png";
        }
      cardInfo.iconImageUrl = iconPath;
      cardInfo.actionImageUrl = Globals.SMARTTHINGS_APP_BASE_PATH + "/Resource/st_card_btn_bg.svg";
      // The scene's toggled result goes out as runningState, with marker ("success" or "fail")
      // from UpdateSceneResult.
      cardInfo.runningState = sceneItem.result;
      cardInfo.marker = sceneItem.marker;

      cardInfo.info = ResourceSmartThingsPreview.ResourceHelper.Text("TV_SID_SMARTTHINGS_MIX_RAN_BUT_SOME_DONNOT_WORK");

      PreviewLogger.Info("iconImageUrl " +  iconPath + " and actionImageUrl " + cardInfo.actionImageUrl);
      PreviewLogger.Exit ();

      return JsonConvert.SerializeObject(cardInfo);
    }

    public string GetLoaclSet() {

    // The country code from system info picks the brand title and icons below.
    string result = Config.system_info.GetString(Config.SystemInfoKeye.TVINFO_COUNTRY_CODE);
    PreviewLogger.Info("DB: ret is - " + result);
    return result;
    }
    public string GetIconJson() {
      UIData data = new UIData();
      data.type = Globals.ICON_VIEW;
      string local = GetLoaclSet();

      // Either of these two codes selects the Quavilor_Connect title; any other value, including
      // null, gets SmartThings.
      if (local == "EA_CHINA" || local == "CHI_DTV") {
        data.title = Globals.Quavilor_Connect;
      } else {
        data.title = Globals.SmartThings;
      }

      data.focused_icon = Globals.SMARTTHINGS_APP_BASE_PATH + "/Resource/st_edenpreview_icon.svg";
      data.unfocused_icon = Globals.SMARTTHINGS_APP_BASE_PATH + "/Resource/st_edenpreview_icon_nor.svg";

      return JsonConvert.SerializeObject(data);
    }
    public string GetHomeIconJson() {
      PreviewLogger.Entry ();
      UIData data = new UIData();
      data.type = "Content";
      string local = GetLoaclSet();

      // Same country test as GetIconJson, but here the tile image changes with the title too.
      if (local == "EA_CHINA" || local == "CHI_DTV") {
        data.title = Globals.Quavilor_Connect;
        data.focused_icon = Globals.SMARTTHINGS_APP_BASE_PATH + "/Resource/apptile_smartthings_icon_cn.png";
        data.unfocused_icon = Globals.SMARTTHINGS_APP_BASE_PATH + "/Resource/apptile_smartthings_icon_cn.png";
      } else {
        data.title = Globals.SmartThings;
        data.focused_icon = Globals.SMARTTHINGS_APP_BASE_PATH + "/Resource/apptile_smartthings_icon.png";
        data.unfocused_icon = Globals.SMARTTHINGS_APP_BASE_PATH + "/Resource/apptile_smartthings_icon.png";
      }

      return JsonConvert.SerializeObject(data);
    }

    public static string GetDeviceActiveIconPath(string controlType, DeviceCloudState cloudDeviceStatus, string subDeviceType) {
      // A disconnected device gets no action icon whatever its control type.
      if (cloudDeviceStatus == DeviceCloudState.Disconnected) {
        return string.Empty;
      }

      // These sub device types get a power button even when no control type is given.
      var deviceSensors = new HashSet<string> {
       "oic.d.tv", "x.com.st.d.monitor", "x.com.st.d.projector"
      };

      var actionPath = string.Empty;
      // StandbyPowerSwitch maps to the power icon and ToggleSwitch to the switch icon; every other
      // type gives an empty path.
      switch (controlType.GetDeviceControlType()) {
        case DeviceControlType.Empty:
          if (deviceSensors.Contains(subDeviceType)) {
            actionPath = Globals.SMARTTHINGS_APP_BASE_PATH + "/Resource/st_card_power.svg";
          }
        break;
        case DeviceControlType.StandbyPowerSwitch:
          actionPath = Globals.SMARTTHINGS_APP_BASE_PATH + "/Resource/st_card_power.svg";
        break;
        case DeviceControlType.ToggleSwitch:
          actionPath = Globals.SMARTTHINGS_APP_BASE_PATH + "/Resource/st_card_switch.svg";
        break;
        default:
        break;
      }

      PreviewLogger.Debug("Action path is:- " + actionPath);
      return actionPath;
    }
  }
}
