/*
 * Provides the SmartThings calls, each mapped onto one request. The method builds a
 * request-parameter object from its arguments, awaits Requester.RequestAsync, and reads named
 * values out of the returned PropertyList. Those values then fill a result object. Each value is
 * read by ref into a local preset to false, 0 or an empty string, and that preset is what the
 * caller sees whenever ReadProperty does not assign it. Nothing is kept between calls, so they can
 * be made in any order. Private helpers build and parse the payloads: blocked device IDs as a JSON
 * array string, and the Wi-Fi locker setting as an object with one integer "enabled" key.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    internal class StService : IStService, IService
    {
        /// <summary>
        /// This is a constant name exposed through IService; every instance reports the same value.
        /// </summary>
        public string ServiceName
        {
            get => ServiceNames.SmartThings;
        }

        private readonly uint reqTimeoutSec = 10;

        public StService()
        {
            Logger.Info("StService()");
        }

        /// <summary>
        /// This service has no scanning. The call logs an error, does not use timeoutSec, and
        /// returns immediately.
        /// </summary>
        public void StartScan(uint timeoutSec)
        {
            DetailLogger.Error("Not Supported");
            return;
        }
        /// <summary>
        /// Only logs an error and returns, matching StartScan; there is never a scan to stop.
        /// </summary>
        public void StopScan()
        {
            DetailLogger.Error("Not Supported");
            return;
        }

        public async Task<GetDeviceIconResult> GetDeviceIconsInfoAsync()
        {
            Logger.Info("GetDeviceIconsInfoAsync() called");

            // The reply is read for the icon JSON alone, with no Result check. A failed request
            // still returns a result, whose IconInfoJson is empty if nothing was assigned.
            RequestParam param = new GetDeviceIconInfoParam("");
            PropertyList propertyList = await Requester.RequestAsync(param);

            string iconInfoJson = String.Empty;
            propertyList.ReadProperty(PropertyKey.DeviceIconInfo, ref iconInfoJson);

            Logger.Info("request done. iconInfoJson: " + iconInfoJson);

            GetDeviceIconResult result = new GetDeviceIconResult();
            result.IconInfoJson = iconInfoJson;
            return result;
        }

        public async Task<GetSceneIconResult> GetSceneIconsInfoAsync()
        {
            Logger.Info("GetSceneIconsInfoAsync() called");

            GetSceneIconInfoParam param = new GetSceneIconInfoParam();
            // The Result flag and the scene icon JSON are read separately. The JSON is returned
            // alongside the flag even when the flag is false.
            PropertyList propertyList = await Requester.RequestAsync(param);

            bool getSceneIconsInfoResult = false;
            propertyList.ReadProperty(PropertyKey.Result, ref getSceneIconsInfoResult);

            String iconInfoJson = String.Empty;
            propertyList.ReadProperty(PropertyKey.SceneIconInfo, ref iconInfoJson);

            Logger.Info($"request done. IsSuccess: {getSceneIconsInfoResult}, iconInfoJson: {iconInfoJson}");

            return new GetSceneIconResult(getSceneIconsInfoResult, iconInfoJson);
        }
        
        public async Task<ApiResult> SendActiveUserEventAsync(int category, int action, string label, string metadata)
        {
            Logger.Info($"category:{category} action:{action}, label:{label}, metadata:{metadata}");

            SendActiveUserEventParam param = new SendActiveUserEventParam(category, action, label, metadata);

            PropertyList resultPropertyList = await Requester.RequestAsync(param);

            bool result = false;
            resultPropertyList.ReadProperty(PropertyKey.Result, ref result);

            Logger.Info($"SendActiveUserEventAsync() done. Result: {result}");

            // FailedReason.NoReason is used whether Result is true or false. Callers can tell only
            // success from failure, not the cause.
            return new ApiResult(result, FailedReason.NoReason);
        }

        /// <summary>
        /// This is the only synchronous call here, and it does not go through Requester. The event
        /// is handed to PiperLogger.Instance, and the result of AddEvent is returned as is.
        /// </summary>
        public bool SendPiperEvent(PiperParam  param)
        {
            return PiperLogger.Instance.AddEvent(param);
        }

        public async Task<SetNotificationResult> SetNotificationAsync(string pushProvider, string pushRegId, 
                                                      string pushAppId, string locale)
        {
            Logger.Info("SetNotificationAsync() pushProvider: " + pushProvider
                        + ", pushRegId: " + pushRegId + ", pushAppId: "+ pushAppId + ", locale: " + locale);

            // The four push-registration strings are sent together in one request. Only the Result
            // flag comes back, stored as IsSuccess.
            SetNotificationParam param = new SetNotificationParam(pushProvider, pushRegId, pushAppId, locale);

            PropertyList resultPropertyList = await Requester.RequestAsync(param);

            bool setNotiResult = false;
            resultPropertyList.ReadProperty(PropertyKey.Result, ref setNotiResult);

            SetNotificationResult result = new SetNotificationResult();
            result.IsSuccess = setNotiResult;
            return result;
        }

        public async Task<SetNotificationStatusResult> SetNotificationStatusAsync(List<string> blockDeviceIds)
        {
            Logger.Info("SetNotificationStatusAsync()");

            SetNotificationStatusParam param = new SetNotificationStatusParam();

            // The IDs are serialized before the request. An empty list turns into an empty string
            // rather than "[]", and a null list throws on its Count check before anything is sent.
            param.BlockDeviceIdsJson = convertListToBlockDeviceIdsJson(blockDeviceIds);

            PropertyList resultPropertyList = await Requester.RequestAsync(param);

            bool setNotiStatusResult = false;
            resultPropertyList.ReadProperty(PropertyKey.Result, ref setNotiStatusResult);

            SetNotificationStatusResult result = new SetNotificationStatusResult();
            result.IsSuccess = setNotiStatusResult;
            return result;
        }
        
        public async Task<GetNotificationStatusResult> GetNotificationStatusAsync()
        {
            Logger.Info("GetNotificationStatusAsync()");

            GetNotificationStatusParam param = new GetNotificationStatusParam();

            PropertyList resultPropertyList = await Requester.RequestAsync(param);

            bool getNotiStatusResult = false;
            resultPropertyList.ReadProperty(PropertyKey.Result, ref getNotiStatusResult);

            String blockDeviceIdsJson = String.Empty;
            resultPropertyList.ReadProperty(PropertyKey.BlockDeviceIds, ref blockDeviceIdsJson);

            GetNotificationStatusResult result = new GetNotificationStatusResult();
            result.IsSuccess = getNotiStatusResult;
            // The JSON is parsed after the reply arrives. Malformed text faults the task with the
            // parser's exception regardless of the Result flag, while an empty string yields an
            // empty list.
            result.BlockDeviceIds = convertBlockDeviceIdsJsonToList(blockDeviceIdsJson);
            return result;
        }
        
        public async Task<GetWifiUserSettingResult> GetWifiLockerUserSettingAsync()
        {
            Logger.Info("GetWifiLockerUserSettingAsync()");

            GetWifiLockerUserSettingParam param = new GetWifiLockerUserSettingParam();

            PropertyList resultPropertyList = await Requester.RequestAsync(param);

            bool getWifiLockerUserSettingResult = false;
            resultPropertyList.ReadProperty(PropertyKey.Result, ref getWifiLockerUserSettingResult);

            int enabled = 0;
            resultPropertyList.ReadProperty(PropertyKey.WifiLockerUserSettingEnabled, ref enabled);

            Logger.Info($"GetWifiLockerUserSettingAsync() done result:{getWifiLockerUserSettingResult}, enabled:{enabled}");
            // The integer is cast to WifiLockerUserSettingType unchecked, so a value with no
            // matching member comes through unchanged. It stays 0 if the property was not read.
            return new GetWifiUserSettingResult(getWifiLockerUserSettingResult, (WifiLockerUserSettingType) enabled);
        }

        public async Task<ApiResult> SetWifiLockerUserSettingAsync(WifiLockerUserSettingType type)
        {
            Logger.Info($"SetWifiLockerUserSettingAsync() type : {type}");

            // The type is serialized before the request is built. For example, integer value 1
            // becomes the indented JSON text {"enabled": 1}, and only this string is passed to the
            // param object.
            string request = convertTypeToRequestJson(type);
            
            SetWifiLockerUserSettingParam param = new SetWifiLockerUserSettingParam(request);

            PropertyList resultPropertyList = await Requester.RequestAsync(param);

            bool result = false;
            resultPropertyList.ReadProperty(PropertyKey.Result, ref result);

            Logger.Info($"SetWifiLockerUserSettingAsync() done result:{result}");
            return new ApiResult(result, FailedReason.NoReason);
        }

        public async Task<LocksmithKeyValueResult> CreateLocksmithKeyValueAsync(string key, string value)
        {
            // This log line writes the key in plain text.
            Logger.Info("CreateLocksmithKeyValueAsync() key : " + key);

            // The four Locksmith calls share one reply pattern: the Result flag plus
            // LocksmithInfoJson. That JSON is handed back as unparsed text.
            CreateLocksmithKeyValueParam param = new CreateLocksmithKeyValueParam(key, value);

            PropertyList resultPropertyList = await Requester.RequestAsync(param);

            bool result = false;
            resultPropertyList.ReadProperty(PropertyKey.Result, ref result);

            string locksmithInfoJson = String.Empty;
            resultPropertyList.ReadProperty(PropertyKey.LocksmithInfoJson, ref locksmithInfoJson);

            Logger.Info($"CreateLocksmithKeyValueAsync() done result:{result}, jsonData:{locksmithInfoJson}");
        
            return new LocksmithKeyValueResult(result, locksmithInfoJson);
        }
        
        public async Task<LocksmithKeyValueResult> GetLocksmithKeyValueAsync(string key)
        {
            Logger.Info("GetLocksmithKeyValueAsync() key : " + key);

            // Sends only the key; the reply is read exactly as in the create call.
            GetLocksmithKeyValueParam param = new GetLocksmithKeyValueParam(key);

            PropertyList resultPropertyList = await Requester.RequestAsync(param);

            bool result = false;
            resultPropertyList.ReadProperty(PropertyKey.Result, ref result);

            string locksmithInfoJson = String.Empty;
            resultPropertyList.ReadProperty(PropertyKey.LocksmithInfoJson, ref locksmithInfoJson);

            Logger.Info($"GetLocksmithKeyValueAsync() done result:{result}, jsonData:{locksmithInfoJson}");

            return new LocksmithKeyValueResult(result, locksmithInfoJson);
        }

        public async Task<LocksmithKeyValueResult> UpdateLocksmithKeyValueAsync(string key, string value)
        {
            Logger.Info("UpdateLocksmithKeyValueAsync() key : " + key);

            // Sends both key and value like the create call; only the request type differs.
            UpdateLocksmithKeyValueParam param = new UpdateLocksmithKeyValueParam(key, value);

            PropertyList resultPropertyList = await Requester.RequestAsync(param);

            bool result = false;
            resultPropertyList.ReadProperty(PropertyKey.Result, ref result);

            string locksmithInfoJson = String.Empty;
            resultPropertyList.ReadProperty(PropertyKey.LocksmithInfoJson, ref locksmithInfoJson);

            Logger.Info($"UpdateLocksmithKeyValueAsync() done result:{result}, jsonData:{locksmithInfoJson}");
        
            return new LocksmithKeyValueResult(result, locksmithInfoJson);
        }
         
        public async Task<LocksmithKeyValueResult> DeleteLocksmithKeyValueAsync(string key)
        {
            Logger.Info("DeleteLocksmithKeyValueAsync() key : " + key);

            // Sends only the key, yet still reads LocksmithInfoJson from the reply like the other
            // three calls.
            DeleteLocksmithKeyValueParam param = new DeleteLocksmithKeyValueParam(key);

            PropertyList resultPropertyList = await Requester.RequestAsync(param);

            bool result = false;
            resultPropertyList.ReadProperty(PropertyKey.Result, ref result);

            string locksmithInfoJson = String.Empty;
            resultPropertyList.ReadProperty(PropertyKey.LocksmithInfoJson, ref locksmithInfoJson);

            Logger.Info($"DeleteLocksmithKeyValueAsync() done result:{result}, jsonData:{locksmithInfoJson}");
        
            return new LocksmithKeyValueResult(result, locksmithInfoJson);
        }
         
        public async Task<SetServerEnvResult> SetServerEnvAsync(ServerEnv IotCloud, ServerEnv UiMeta)
        {
            Logger.Info($"SetServerEnv. IotCloud:{IotCloud}, UiMeta:{UiMeta}");

            // Both environment values are sent in one request. The Result flag, logged as
            // IsChanged, is all that is returned.
            SetServerEnvParam param = new SetServerEnvParam(IotCloud, UiMeta);
            PropertyList resultPropertyList = await Requester.RequestAsync(param);

            bool result = false;
            resultPropertyList.ReadProperty(PropertyKey.Result, ref result);

            Logger.Info($"SetServerEnvAsync() done. IsChanged:{result}");
            return new SetServerEnvResult(result);
        }

        /// <summary>
        /// Produces JSON array text from the IDs in list order, duplicates included, with
        /// JArray.ToString placing one element per line. An empty list returns an empty string, not
        /// "[]".
        /// </summary>
        private string convertListToBlockDeviceIdsJson(List<string> blockDeviceIds)
        {
            if(blockDeviceIds.Count == 0)
            {
                Logger.Info("block device id is empty");
                return String.Empty;
            }

            JArray array = new JArray();

            foreach(var id in blockDeviceIds)
            {
                array.Add(id);
            }
           
            Logger.Info("blockDeviceIdsJson: " + array.ToString());
            return array.ToString();
        }

        /// <summary>
        /// Does the reverse of the list conversion. Only an exactly empty string skips parsing, and
        /// anything else must be a JSON array or JArray.Parse throws. Each element's ToString is
        /// stored, so ["a"] yields a without quotes, and a number element 5 yields "5".
        /// </summary>
        private List<string> convertBlockDeviceIdsJsonToList(string blockDeviceIdsJson)
        {
            List<string>  result = new List<string>();

            if (blockDeviceIdsJson == String.Empty)
            {
                return result;
            }

            JArray blockDeviceIdArray = JArray.Parse(blockDeviceIdsJson);

            foreach (var id in blockDeviceIdArray)
            {
                result.Add(id.ToString());
                Logger.Info("block deviceId: " + id.ToString());
            }
           
            return result;
        }
        /// <summary>
        /// Builds an object holding only the enum's integer value. JObject.ToString returns
        /// indented text, which is both logged and sent.
        /// </summary>
        private string convertTypeToRequestJson(WifiLockerUserSettingType type)
        {
            JObject jsonObj = new JObject();

            jsonObj["enabled"] = (int) type;
           
            Logger.Info("request Json: " + jsonObj.ToString());
            return jsonObj.ToString();
        }
    }
}
