/*
 * Keeps the SmartThings device and scene cards shown in the preview, in two lists that are empty
 * after Init and null before it. Add methods append items, skipping duplicates and stopping at the
 * card limit. Update methods refresh items in place. Lookups by preview id serve the click
 * handlers and ResourceManager. GetDeviceListIDs merges both lists into component ids ordered by
 * use count. Changes are pushed to compDB, which reloads all cards when order or membership
 * changes and only refreshes states otherwise.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.SmartThingsPreview.DeviceManager;
using SmartThingsPreview.Enum;
using Tizen.TV.Service.CoBA.Core;
using System.Linq;
namespace Tizen.Tv.App.CoBA.Components.SmartThingsPreview {
  public sealed class MostUsedManager : Singleton<MostUsedManager> {

    /// <summary>
    /// Device cards; null until Init runs, so Init must come before any add, update or lookup
    /// except GetTotalCount.
    /// </summary>
    private List<STDeviceItem> deviceList;
    /// <summary>
    /// Scene cards, kept apart from devices but counted together against Globals.MAX_CARDS_COUNT.
    /// </summary>
    private List<STSceneItem> sceneList;


    /// <summary>
    /// Receives the reload and state-refresh calls; it is set only in Init.
    /// </summary>
    public CompLauncherLayer compDB;


    //description: Singleton class constructor
    private MostUsedManager () {
      PreviewLogger.Info ("RegisteredDevicesManager const.");
    }

    public void Init (CompLauncherLayer cDB) {
      PreviewLogger.Entry ();
      // Init replaces both lists, so calling it again drops every card already added.
      sceneList = new List<STSceneItem>();
      deviceList = new List<STDeviceItem>();
      compDB = cDB;
    }


    //description: Function to reload the cards after a list change
    public void OnDeviceListUpdate () {
      compDB.reloadChildren();
    }

    //description: Function to handle device cloud state updation
    public void OnDeviceStateUpdate () {
    compDB.updateDevStates ();
    }
    /// <summary>
    /// Devices and scenes are merged into (useCount, component id) pairs so both kinds can be
    /// ranked in one order.
    /// </summary>
    public string[] GetDeviceListIDs(){
       try{
       List<KeyValuePair<int, string>> cardInfoList = new List<KeyValuePair<int, string>>();
            if (deviceList == null)
            {
                PreviewLogger.Error("deviceList is null");
            }
            else
            {
                for (var devItr = 0; devItr < deviceList.Count; devItr++)
                {
                    var itemID = deviceList[devItr].prevID.ToString();
                    cardInfoList.Add(new KeyValuePair<int, string>(
                      deviceList[devItr].useCount,
                      Component.ComponentID(CompSTDevice.CLASS_ID, itemID)));
                }
            }
            if (sceneList == null)
            {
                PreviewLogger.Error("sceneList is null");
            }
            else
            {
                for (var devItr = 0; devItr < sceneList.Count; devItr++)
                {
                    var itemID = sceneList[devItr].prevID.ToString();
                    cardInfoList.Add(new KeyValuePair<int, string>(
                        sceneList[devItr].useCount,
                        Component.ComponentID(CompSTScene.CLASS_ID, itemID )));
                }
            }
      // OrderByDescending is a stable sort, so ties keep insertion order, devices before scenes.
      // For example, a device with 3 uses and a scene with 5 give the scene id first.
      cardInfoList = cardInfoList.OrderByDescending(x => x.Key).ToList();
			var cardIdsArray = new string[cardInfoList.Count];
			var cardIdsDataIndex = 0;
			for (var devItr = 0; devItr < cardInfoList.Count; devItr++)
			{
				cardIdsArray[cardIdsDataIndex++] = cardInfoList[devItr].Value;
			}
       return cardIdsArray;
      }
      catch (Exception ex)
      {
           PreviewLogger.Error("exception coming: " + ex.Message);
           // Callers get null rather than an exception if building the ids fails.
           return null;
      }
    }
    public void AddSTDevice(string roomName, string deviceID, string deviceName, string iconUrl, DeviceCloudState cloudState,
      string stateText, string controlType, string subDeviceType,int useCount, int activeState, bool runningState) {
      PreviewLogger.Entry ();

      bool condition = false;

      // A repeated deviceID is only logged; the existing item is not updated here, which
      // UpdateSTDevice does.
      if (IsDevicePresent(deviceID))
      {
        PreviewLogger.Error("Device already exists");
        condition = true;
      }

      if (!condition)
      {
        // The limit counts devices and scenes together; once the total reaches it, new cards are
        // dropped silently.
        if(GetTotalCount() == Globals.MAX_CARDS_COUNT)
        {
           PreviewLogger.Info("Cards max count reached");
           return;
        }

        STDeviceItem devicePreviewItem = new STDeviceItem(roomName, deviceID, deviceName,iconUrl, useCount, cloudState, stateText, controlType, subDeviceType, activeState, runningState, Globals.instanceID);
        // The current instance id goes into the new item and is advanced so the next device or
        // scene gets a different value.
        Globals.instanceID++;
        deviceList.Add(devicePreviewItem);
        PreviewLogger.Info($"ST device count is:- {deviceList.Count}");

	//if iconUrl is null or empty then get the iconPath from the device manager
        if(string.IsNullOrEmpty(iconUrl))
        {
        // The fallback lookup runs after the item is added, because UpdateDeviceIcon finds the
        // item by deviceID in the list.
        string iconPath = DeviceManager.GetDeviceManager.GetDeviceIcon(deviceID);
        PreviewLogger.Info("deviceID is: " + deviceID +  " and iconUrl is: " + iconPath);
        UpdateDeviceIcon(deviceID, iconPath);
        }
      }
      PreviewLogger.Exit ();
    }

    public void AddSTScene(string sceneID, string sceneName, int useCount, string iconId) {
      PreviewLogger.Entry ();
      bool condition = false;

      if (IsScenePresent(sceneID))
      {
        PreviewLogger.Error("Scene already exists");
        condition = true;
      }

      if (!condition)
      {
        if(GetTotalCount() == Globals.MAX_CARDS_COUNT)
        {
         PreviewLogger.Info("Cards max count reached");
         return;
        }

        STSceneItem scenePreviewItem = new STSceneItem(sceneID, sceneName, useCount, iconId, Globals.instanceID);
        Globals.instanceID++;
        sceneList.Add(scenePreviewItem);
        PreviewLogger.Info($"ST scene count is:- {sceneList.Count}");
        // The two-argument UpdateSTScene overload sets this URL on every scene sharing the iconId,
        // not only the new one.
        string iconUrl = DeviceManager.GetDeviceManager.GetModeIcon(iconId);
        PreviewLogger.Info("iconId is " + iconId + " and iconUrl is: " + iconUrl);
        UpdateSTScene(iconId, iconUrl);


      }
      PreviewLogger.Exit ();
    }

    public void UpdateDeviceIcon(string deviceId, string iconUrl) {
      PreviewLogger.Entry ();
        // Only the first device with this id is changed; an unknown id is ignored.
        int deviceIndex = deviceList.FindIndex(device => device.deviceID == deviceId);
        if (deviceIndex >= 0) {
        PreviewLogger.Info($"Updating Icon {deviceIndex}");
        deviceList[deviceIndex].iconUrl = iconUrl;
        }

    }
    /// <summary>
    /// All scenes with a matching iconId get the URL, since several scenes can share one icon.
    /// </summary>
    public void UpdateSTScene(string iconId, string iconUrl) {
      PreviewLogger.Info("iconId : " + iconId + "  and iconUrl : " + iconUrl);
      for (int devIndex = 0; devIndex < sceneList.Count; devIndex++) {
        if (sceneList[devIndex].iconId == iconId) {
          sceneList[devIndex].iconUrl = iconUrl;
        }
      }
    }

    //description: Function to get deviceItem data by prevId
    public STDeviceItem GetSTDeviceItemData(string previewId) {
      PreviewLogger.Entry ();

      int prevID = 0;
      // The digit string is turned into an int by hand, for example "42" gives 4*10+2 = 42, which
      // is then matched against prevID.
      for (int i = 0; i < previewId.Length; i++) {
        prevID = (prevID * 10) + (previewId[i] - '0');
      }
      // Null is returned when no device has that prevID.
      int devIndex = deviceList.FindIndex(device => device.prevID == prevID);

      if (devIndex >= 0) {
        return deviceList[devIndex];
      }

      return null;
    }

    //description: Function to get sceneItem data by prevId
    public STSceneItem GetSTSceneItemData(string previewId) {
      PreviewLogger.Entry ();

      int prevID = 0;
      for (int i = 0; i < previewId.Length; i++) {
        prevID = (prevID * 10) + (previewId[i] - '0');
      }
      int sceneIndex = sceneList.FindIndex(scene => scene.prevID == prevID);
      if (sceneIndex >= 0) {
        return sceneList[sceneIndex];
      }

      return null;
    }

    //description: Function to send device action data to API
    public void STDeviceOnClickHandler(string instanceId) {
      PreviewLogger.Entry ();
      STDeviceItem deviceItem = GetSTDeviceItemData(instanceId);

      // The action is sent by deviceID, so an item without one is only logged.
      if (deviceItem != null && deviceItem.deviceID.IsNullOrEmpty() == false) {
        DeviceManager.GetDeviceManager.DeviceMainActionRequestAsync(deviceItem.deviceID);
      } else {
        PreviewLogger.Error("deviceItem is null or deviceId is null");
      }
    }

    //description: Function to execute the clicked scene
    public void STSceneOnClickHandler(string instanceId) {
      PreviewLogger.Entry ();
      STSceneItem sceneItem = GetSTSceneItemData(instanceId);

      // Scenes run through the automation request keyed by sceneID rather than by preview id.
      if (sceneItem != null && sceneItem.sceneID.IsNullOrEmpty() == false) {
        DeviceManager.GetDeviceManager.AutomationMainActionRequestAsync(sceneItem.sceneID);
      } else {
        PreviewLogger.Error("sceneItem is null or sceneId is null");
      }
    }

    //description: Function to handle SSO and update preview
    public void HandleSSOEvent (bool ssoLoginValue, string account) {
      PreviewLogger.Info($"ssoLoginValue :- {ssoLoginValue}, currentLoginId :- {Globals.currentLoginId}, account {account}");
      // Every login event, in or out, clears both lists and the stored login id and reloads the
      // now empty cards before the new account is handled.
      deviceList.Clear();
      sceneList.Clear();
      Globals.currentLoginId = "";
      OnDeviceListUpdate();
      // On login the account is stored as the current login id; on logout it stays empty.
      if (ssoLoginValue) {
        if (string.IsNullOrEmpty(Globals.currentLoginId)) {
          Globals.currentLoginId = account;
        } else if (Globals.currentLoginId != account) {
          deviceList.Clear();
          sceneList.Clear();
          Globals.currentLoginId = account;
          OnDeviceListUpdate();
        }
      }

      PreviewLogger.Exit ();
    }

    //description: Function to handle device status updation after device registration
    public void UpdateSTDevice(string roomName, string deviceID, string deviceName, DeviceCloudState cloudState, string stateText,
     string controlType, string subDeviceType, int useCount, int activeState, bool runningState ) {
      PreviewLogger.Entry ();

      bool isUpdateList = false;
      // Only an already registered device is updated; unknown ids do nothing, not even a state
      // refresh.
      int devIndex = deviceList.FindIndex(device => device.deviceID == deviceID);
      if (devIndex >= 0) {
        deviceList[devIndex].roomName = roomName;
        deviceList[devIndex].deviceName = deviceName;
        deviceList[devIndex].cloudState = cloudState;
        // A changed use count can change card order in GetDeviceListIDs, so it triggers a full
        // reload on top of the state refresh.
        if(deviceList[devIndex].useCount != useCount)
        {
         isUpdateList = true;
        }
        deviceList[devIndex].useCount = useCount;
        deviceList[devIndex].stateText = stateText;
        deviceList[devIndex].controlType = controlType;
        deviceList[devIndex].subDeviceType = subDeviceType;
        deviceList[devIndex].activeState = activeState;
        deviceList[devIndex].runningState = runningState;
        OnDeviceStateUpdate();
      }
      if(isUpdateList)
      {
        OnDeviceListUpdate();
      }
      PreviewLogger.Exit ();
    }

    //description: Function to handle scene status updation after Scene registration
    public void UpdateSTScene(string sceneID, string sceneName, int useCount) {
      PreviewLogger.Entry ();
      bool isUpdateList = false;
      // Same pattern as UpdateSTDevice: the name and use count are set, and a use-count change
      // triggers a full reload.
      int sceneIndex = sceneList.FindIndex(scene => scene.sceneID == sceneID);
      if (sceneIndex >= 0) {
        sceneList[sceneIndex].sceneName = sceneName;
        if(sceneList[sceneIndex].useCount != useCount)
        {
            isUpdateList = true;
       }
       sceneList[sceneIndex].useCount = useCount;
       OnDeviceStateUpdate();
     }
     if(isUpdateList)
     {
      OnDeviceListUpdate();
     }
    PreviewLogger.Exit ();
  }

    //description: Function to remove respective device or mode from registed list
    public void RemoveRegisteredDevice(string id) {
      PreviewLogger.Info("ID of device or mode is " + id);
      try {
        // The id is removed from both lists, so either a device or a scene id works. No reload is
        // triggered here.
        deviceList.RemoveAll(r => r.deviceID == id);
        sceneList.RemoveAll(r => r.sceneID == id);
      } catch (Exception e) {
        PreviewLogger.Error("Exception is: " + e.Message);
      }
    }

    //description: Function to check given device exist or not
    public bool IsDevicePresent(string id) {
      return (deviceList.Exists(device => device.deviceID == id));
    }

    //description: Function to check given scene exist or not
    public bool IsScenePresent(string id) {
      return (sceneList.Exists(item => item.sceneID == id));
    }
    //description: Function to get total cards count
    public int GetTotalCount() {
      // Null lists count as zero, so this is usable before Init.
      return (((deviceList != null) ? deviceList.Count : 0) +
                 ((sceneList != null) ? sceneList.Count : 0));
    }

    //description: Function to update or mark wheter any one of scene actions has failed
    public void UpdateSceneResult(string sceneID, bool value)
    {
      PreviewLogger.Entry();
      int sceneIndex = sceneList.FindIndex(scene => scene.sceneID == sceneID);
      if (sceneIndex >= 0) {
                if (value)
                {
                  // The marker text records the outcome of the last run: "success" when value is
                  // true, "fail" otherwise.
                  sceneList[sceneIndex].marker = "success";
                }
                else
                {
                sceneList[sceneIndex].marker = "fail";
                }
                // result is flipped on each call whatever value is, so two calls bring it back.
                // ResourceManager sends it as the scene card's runningState.
                sceneList[sceneIndex].result = !(sceneList[sceneIndex].result);
                OnDeviceStateUpdate();
      }
    }

  }
}
