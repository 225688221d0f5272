/*
 * Defines the result objects that service requests hand back. Most carry an IsSuccess flag plus a
 * payload, often a raw JSON string left for the caller to parse, and several hold only strings
 * with no success flag at all. Types built through a constructor with get-only properties cannot
 * change after creation, while those with public setters are filled field by field and can be
 * altered by any holder.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Tizen.TV.GarvaVel
{
    public class ApiResult
    {
        /// <summary>
        /// Reason defaults to FailedReason.NoReason, so a success result needs only new
        /// ApiResult(true), and a failure passes its reason as the second argument.
        /// </summary>
        public ApiResult(bool isSuccess, FailedReason reason = FailedReason.NoReason)
        {
            IsSuccess = isSuccess;
            Reason = reason;
        }

        public bool IsSuccess { get; }
        public FailedReason Reason { get; }
    }

    /// <summary>
    /// Has no constructor, so every property starts at false or null until set; LastUpdatedDate is
    /// kept as a string, not parsed.
    /// </summary>
    public class FavoriteMigrationStatusResult
    {
        public bool Result { get; set; }
        public bool IsMigrated { get; set; }
        public string LocationId { get; set; }
        public string LastUpdatedDate { get; set; }
        public string DeviceModel { get; set; }
    }

    /// <summary>
    /// Pairs the flag with raw JSON data; both stay settable after construction.
    /// </summary>
    public class CreateModeResult
    {
        public CreateModeResult(bool isSuccess, string jsonData)
        {
            IsSuccess = isSuccess;
            JsonData = jsonData;
        }

        public bool IsSuccess { get; set; }
        public string JsonData { get; set; }
    }

    /// <summary>
    /// Neither this class nor GetDeviceIconResult carries a success flag, so a null or empty JSON
    /// string is the only sign in the object of a missing result.
    /// </summary>
    public class GetHubInfoResult
    {
        public string HubInfoJson { get; set; }
    }

    public class GetDeviceIconResult
    {
        public string IconInfoJson { get; set; }
    }

    public class GetSceneIconResult
    {
        public GetSceneIconResult(bool isSuccess, string iconInfoJson)
        {
            IsSuccess = isSuccess;
            IconInfoJson = iconInfoJson;
        }

        public bool IsSuccess { get; set; }
        public string IconInfoJson { get; set; }
    }

    /// <summary>
    /// StreamingUrl and AccessToken are separate strings; this class does not combine the token
    /// into the URL.
    /// </summary>
    public class GetCameraStreamingUrlResult
    {
        public string StreamingUrl { get; set; }
        public string AccessToken { get; set; }
    }

    /// <summary>
    /// Datetime is a string with no parsing, so its format is whatever the code filling it
    /// supplies.
    /// </summary>
    public class GetRefrigeratorInnerviewUrlResult
    {
        public bool IsSuccess { get; set; }
        public string InnerviewUrl { get; set; }
        public string Datetime { get; set; }
    }

    public class HubDeviceDiscoveryResult
    {
        public bool IsSuccess { get; set; }
        public string HubId { get; set; }
    }

    public class CameraNotificationResult
    {
        public bool IsSuccess { get; set; }
        public string DeviceId { get; set; }
        public CameraNotiType NotiType { get; set; }
    }

    public class SetNotificationResult
    {
        public bool IsSuccess { get; set; }
    }

    /// <summary>
    /// All five values are set once in the constructor and have no setters, so the object cannot be
    /// changed after it is built.
    /// </summary>
    public class GetNotificationResult
    {
        public GetNotificationResult(bool isSuccess, string pushProvider, string pushRegId, string pushAppId, string locale)
        {
            IsSuccess  = isSuccess;
            PushProvider = pushProvider;
            PushRegId = pushRegId;
            PushAppId = pushAppId;
            Locale = locale;
        }

        public bool IsSuccess { get; }
        public string PushProvider { get; }
        public string PushRegId { get; }
        public string PushAppId { get; }
        public string Locale { get; }
    }

    public class SetNotificationStatusResult
    {
        public bool IsSuccess { get; set; }
    }

    public class GetNotificationStatusResult
    {
        public bool IsSuccess { get; set; }
        /// <summary>
        /// Stays null, not an empty list, when IsSuccess is set without assigning the list.
        /// </summary>
        public List<string> BlockDeviceIds { get; set; }
    }

    public class GetEnergyInfoResult
    {
        public bool IsSuccess { get; set; }
        public string InstalledAppId { get; set; }
        public string EnergyInfoJson { get; set; }
    }

    /// <summary>
    /// GetInfoResult, GetCapabilityStatusResult and ExecuteCommandResult share the same flag, id
    /// string and JSON layout but are separate types, so one cannot be passed where another is
    /// expected.
    /// </summary>
    public class GetInfoResult
    {
        public GetInfoResult(bool isSuccess, string installedAppId, string jsonData)
        {
            IsSuccess = isSuccess;
            InstalledAppId = installedAppId;
            JsonData = jsonData;
        }

        public bool IsSuccess { get; set; }
        public string InstalledAppId { get; set; }
        public string JsonData { get; set; }
    }

    public class OnboardingResult
    {
        public OnboardingResult(OnboardingType type, bool isSuccess)
        {
            OnboardingType = type;
            IsSuccess = isSuccess;
        }

        public OnboardingType OnboardingType { get; }

        public bool IsSuccess { get; }
    }

    public class IrOnboardingResult : OnboardingResult
    {
        /// <summary>
        /// Passes type and isSuccess to OnboardingResult, which keeps them read-only, then stores
        /// the codeset and device id.
        /// </summary>
        public IrOnboardingResult(OnboardingType type, bool isSuccess, string codeset, string deviceId) : base(type, isSuccess)
        {
            Codeset = codeset;
            DeviceId = deviceId;
        }
        public string Codeset { get; }

        public string DeviceId { get; }

        /// <summary>
        /// Null Codeset or DeviceId print as empty, e.g. "{IsSuccess:False,
        /// OnboardingType:&lt;type&gt;, Codeset:, DeviceId:}".
        /// </summary>
        public override string ToString()
        {
            return $"{{IsSuccess:{IsSuccess}, OnboardingType:{OnboardingType}, Codeset:{Codeset}, DeviceId:{DeviceId}}}";
        }
    }

    public class GetWifiUserSettingResult
    {
        public GetWifiUserSettingResult(bool isSuccess, WifiLockerUserSettingType type)
        {
            IsSuccess = isSuccess;
            Type = type;
        }

        public bool IsSuccess { get; set; }

        public WifiLockerUserSettingType Type { get; set; }
    }

    public class GetCapabilityStatusResult
    {
        public GetCapabilityStatusResult(bool isSuccess, string deviceId, string jsonData)
        {
            IsSuccess = isSuccess;
            DeviceId = deviceId;
            JsonData = jsonData;
        }

        public bool IsSuccess { get; set; }
        public string DeviceId { get; set; }
        public string JsonData { get; set; }
    }

    public class ExecuteCommandResult
    {
        public ExecuteCommandResult(bool isSuccess, string deviceId, string jsonData)
        {
            IsSuccess = isSuccess;
            DeviceId = deviceId;
            JsonData = jsonData;
        }

        public bool IsSuccess { get; set; }
        public string DeviceId { get; set; }
        public string JsonData { get; set; }
    }

    public class LocksmithKeyValueResult
    {
        public LocksmithKeyValueResult(bool isSuccess, string jsonData)
        {
            IsSuccess = isSuccess;
            JsonData = jsonData;
        }

        public bool IsSuccess { get; set; }
        public string JsonData { get; set; }
    }

    /// <summary>
    /// Reports only whether the environment changed, with no success flag, so false does not tell a
    /// failure apart from no change.
    /// </summary>
    public class SetServerEnvResult
    {
        public SetServerEnvResult(bool isChanged)
        {
            IsChanged = isChanged;
        }

        public bool IsChanged { get; }
    }

    /// <summary>
    /// Holds the token and uid as immutable strings; AccessTokenUidReadyArgs carries the same pair
    /// in event form.
    /// </summary>
    public class GetAccessTokenUidResult
    {
        public GetAccessTokenUidResult(string accessToken, string uid)
        {
            AccessToken = accessToken;
            Uid = uid;
        }

        public string AccessToken { get; }
        public string Uid { get; }
    }
}
