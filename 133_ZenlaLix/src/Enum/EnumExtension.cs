/*
 * Converts raw strings, integers and platform enums into the app's own enums, and turns some enums
 * back into integers. Each lookup is a switch whose default arm returns a fallback, such as
 * Unknown, Default, Invalid, InActive, Logout or -1, so unmatched input gets a value instead of an
 * exception. String matches are exact and case-sensitive, and a null string falls to the default
 * arm. The methods keep no state and can be called in any order.
 */
using System;
using ZenlaLix.Enum.Things;
using Tizen.TV.Service.Sso;
using Tizen.TV.GarvaVel;
using Tizen.TV.System;

namespace ZenlaLix.Enum
{
    /// <summary>
    /// EnumExtension class
    /// </summary>
    public static class EnumExtension
    {
        /// <summary>
        /// Only the exact text "smartthings-service" is recognised; other casing, extra whitespace
        /// or null gives UnknownService.
        /// </summary>
        public static DeviceService GetDeviceService(this string name)
        {
            switch (name)
            {
                case "smartthings-service":
                    return DeviceService.SmartThingsService;
                default:
                    return DeviceService.UnknownService;
            }
        }
        /// <summary>
        /// Get active state by integer value.
        /// </summary>
        /// <param name="state"></param>
        /// <returns>ActiveState</returns>
        public static ActiveState GetActiveState(this int state)
        {
            // Only 1 counts as active; 0, 2, negative values and every other integer give
            // InActive.
            switch (state)
            {
                case 1:
                    return ActiveState.Active;
                default:
                    return ActiveState.InActive;
            }
        }

        /// <summary>
        /// Get CloudDeviceStatus by integer value.
        /// </summary>
        /// <param name="state"></param>
        /// <returns>CloudDeviceStatus</returns>
        public static CloudDeviceStatus GetCloudDeviceStatus(this int state)
        {
            // Codes 0, 1 and 2 map to Connected, Disconnected and InActive, while 3 or -1 gives
            // UnKnown. This overload and the DeviceCloudState one below produce the same members,
            // so one status type comes out of either source.
            switch (state)
            {
                case 0:
                    return CloudDeviceStatus.Connected;
                case 1:
                    return CloudDeviceStatus.Disconnected;
                case 2:
                    return CloudDeviceStatus.InActive;
                default:
                    return CloudDeviceStatus.UnKnown;
            }
        }

        /// <summary>
        /// Translates the platform cloud-state enum member by member, e.g.
        /// DeviceCloudState.Inactive becomes CloudDeviceStatus.InActive; any other member gives
        /// UnKnown.
        /// </summary>
        public static CloudDeviceStatus GetCloudDeviceStatus(this DeviceCloudState state)
        {
            switch (state)
            {
                case DeviceCloudState.Connected:
                    return CloudDeviceStatus.Connected;
                case DeviceCloudState.Disconnected:
                    return CloudDeviceStatus.Disconnected;
                case DeviceCloudState.Inactive:
                    return CloudDeviceStatus.InActive;
                default:
                    return CloudDeviceStatus.UnKnown;
            }
        }
        /// <summary>
        /// Get DeviceControlType by string value.
        /// </summary>
        /// <param name="name"></param>
        /// <returns>DeviceControlType</returns>
        public static DeviceControlType GetDeviceControlType(this string name)
        {
            // The empty string is its own case and maps to Empty, while null and unmatched names
            // such as "pushbutton" (wrong case) fall to UnknownType.
            switch (name)
            {
                case "":
                    return DeviceControlType.Empty;
                case "StandbyPowerSwitch":
                    return DeviceControlType.StandbyPowerSwitch;
                case "OffPowerSwitch":
                    return DeviceControlType.OffPowerSwitch;
                case "ToggleSwitch":
                    return DeviceControlType.ToggleSwitch;
                case "PlayPause":
                    return DeviceControlType.PlayPause;
                case "PlayStop":
                    return DeviceControlType.PlayStop;
                case "PushButton":
                    return DeviceControlType.PushButton;
                default:
                    return DeviceControlType.UnknownType;
            }
        }

        /// <summary>
        /// Integer form of the same lookup: 0 to 6 follow the order of the string cases, so 3 gives
        /// ToggleSwitch and 7 or -1 gives UnknownType.
        /// </summary>
        public static DeviceControlType GetDeviceControlType(this int type)
        {
            switch (type)
            {
                case 0:
                    return DeviceControlType.Empty;
                case 1:
                    return DeviceControlType.StandbyPowerSwitch;
                case 2:
                    return DeviceControlType.OffPowerSwitch;
                case 3:
                    return DeviceControlType.ToggleSwitch;
                case 4:
                    return DeviceControlType.PlayPause;
                case 5:
                    return DeviceControlType.PlayStop;
                case 6:
                    return DeviceControlType.PushButton;
                default:
                    return DeviceControlType.UnknownType;
            }
        }
        /// <summary>
        /// Get DeviceType by integer value.
        /// </summary>
        /// <param name="type"></param>
        /// <returns>DeviceType</returns>
        public static DeviceType GetDeviceType(this int type)
        {
            // 0 to 3 map to Default, Hub, Camera and Refrigerator. Anything else gives Unknown,
            // which is a separate member from Default.
            switch (type)
            {
                case 0:
                    return DeviceType.Default;
                case 1:
                    return DeviceType.Hub;
                case 2:
                    return DeviceType.Camera;
                case 3:
                    return DeviceType.Refrigerator;
                default:
                    return DeviceType.Unknown;
            }
        }

        /// <summary>
        /// Get device state by string value.
        /// </summary>
        /// <param name="state"></param>
        /// <returns>ActionState</returns>
        public static ActionState GetActionState(this string state)
        {
            // Matching is exact on lowercase text, and "play_pause" keeps its underscore. "Active"
            // with a capital letter gives Unknown.
            switch (state)
            {
                case "active":
                    return ActionState.Active;
                case "inactive":
                    return ActionState.InActive;
                case "ready":
                    return ActionState.Ready;
                case "pause":
                    return ActionState.Pause;
                case "run":
                    return ActionState.Run;
                case "play_pause":
                    return ActionState.PlayPause;
                default:
                    return ActionState.Unknown;
            }
        }

        /// <summary>
        /// Get KeyCommand by sting value.
        /// </summary>
        /// <param name="key"></param>
        /// <returns>KeyCommand</returns>
        public static KeyCommand GetKeyCommand(this string key)
        {
            // Key names are matched exactly: "Return" is reported as Click and "XF86Back" as
            // BackPress, so a lowercase "return" gives Invalid.
            switch (key)
            {
                case "Up":
                    return KeyCommand.Up;
                case "Down":
                    return KeyCommand.Down;
                case "Left":
                    return KeyCommand.Left;
                case "Right":
                    return KeyCommand.Right;
                case "Return":
                    return KeyCommand.Click;
                case "XF86Back":
                    return KeyCommand.BackPress;
                default:
                    return KeyCommand.Invalid;
            }
        }

        /// <summary>
        /// Get tab index by TabTitle
        /// </summary>
        /// <param name="state"></param>
        /// <returns>the index number of main tab.</returns>
        public static int GetTabIndex(this TabTitle state)
        {
            // Inverse of GetTabTitle for the three named tabs: Devices gives 1, and GetTabTitle(1)
            // gives Devices. Invalid and any other title give -1, so a negative result marks no
            // tab.
            switch (state)
            {
                case TabTitle.Favorites:
                    return 0;
                case TabTitle.Devices:
                    return 1;
                case TabTitle.Automations:
                    return 2;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Get tab title by index number of main tab.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public static TabTitle GetTabTitle(this int index)
        {
            // Any index outside 0 to 2 gives Invalid, including the -1 from GetTabIndex. The two
            // methods therefore round-trip for every tab they recognise.
            switch (index)
            {
                case 0:
                    return TabTitle.Favorites;
                case 1:
                    return TabTitle.Devices;
                case 2:
                    return TabTitle.Automations;
                default:
                    return TabTitle.Invalid;
            }
        }

        /// <summary>
        /// Retrieve FavoriteType from int value.
        /// </summary>
        /// <param name="type"></param>
        /// <returns>FavoriteType</returns>
        public static FavoriteType GetFavoriteType(this int type)
        {
            // 0 is a device favourite and 1 a scene; anything else gives Unknown.
            switch (type)
            {
                case 0:
                    return FavoriteType.Device;
                case 1:
                    return FavoriteType.Scene;
                default:
                    return FavoriteType.Unknown;
            }
        }

        /// <summary>
        /// Get login state from int value.
        /// </summary>
        /// <param name="state">result value</param>
        public static Sso.LoginState GetLoginState(this int state)
        {
            // 0 and every unmatched value both give Logout, so only 1 ever yields Login. An
            // unexpected code is treated as logged out, not reported as an error.
            switch (state)
            {
                case 0:
                    return Sso.LoginState.Logout;
                case 1:
                    return Sso.LoginState.Login;

                default:
                    return Sso.LoginState.Logout;
            }
        }

        /// <summary>
        /// Get VconfErrorType from int value.
        /// </summary>
        /// <param name="result">result value</param>
        public static VconfErrorType GetVconfErrorType(this int result)
        {
            // A plain cast with no switch. An integer with no named VconfErrorType member passes
            // through as an unnamed enum value, unlike the other lookups here, which fold unknown
            // input into a fallback.
            return (VconfErrorType)result;
        }

        /// <summary>
        /// Get PPType from string value.
        /// </summary>
        /// <param name="type">type value</param>
        public static PPType GetPPType(this string type)
        {
            // Only the three exact names match; null or differently cased text gives Unknown.
            switch (type)
            {
                case "PrivacyNotice":
                    return PPType.PrivacyNotice;
                case "LocationTnC":
                    return PPType.LocationTnC;
                case "CrossBorderDataTransfer":
                    return PPType.CrossBorderDataTransfer;
                default:
                    return PPType.Unknown;
            }
        }

        /// <summary>
        /// Maps platform DeviceTypes members by name to the same DeviceType members the integer
        /// overload produces, with Unknown for the rest.
        /// </summary>
        public static DeviceType GetDeviceType(this DeviceTypes type)
        {
            switch (type)
            {
                case DeviceTypes.Default:
                    return DeviceType.Default;
                case DeviceTypes.Hub:
                    return DeviceType.Hub;
                case DeviceTypes.Camera:
                    return DeviceType.Camera;
                case DeviceTypes.Refrigerator:
                    return DeviceType.Refrigerator;
                default:
                    return DeviceType.Unknown;
            }
        }

        /// <summary>
        /// USB, HDMI and HDMI speaker sources map to their own Source members. Unlisted sources
        /// give Default, not an Unknown member, as in every GetD2DDeviceType overload.
        /// </summary>
        public static D2DDeviceType GetD2DDeviceType(this SourceType type)
        {
            switch (type)
            {
                case SourceType.Usb:
                    return D2DDeviceType.SourceUSB;
                case SourceType.Hdmi:
                    return D2DDeviceType.SourceHDMI;
                case SourceType.HdmiSpeaker:
                    return D2DDeviceType.SourceHDMISpeaker;
                default:
                    return D2DDeviceType.Default;
            }
        }

        /// <summary>
        /// Only codes 12 to 16 are recognised, covering the Wi-Fi air conditioners, air purifier
        /// and robot cleaner. For example, 13 gives WiFiRoomAirConditioner, while 0 or 17 gives
        /// Default.
        /// </summary>
        public static D2DDeviceType GetD2DDeviceType(this int type)
        {
            switch (type)
            {
                case 12:
                    return D2DDeviceType.WiFiFloorAirConditioner;
                case 13:
                    return D2DDeviceType.WiFiRoomAirConditioner;
                case 14:
                    return D2DDeviceType.WiFiSystemAirConditioner;
                case 15:
                    return D2DDeviceType.WiFiAirPurifier;
                case 16:
                    return D2DDeviceType.WiFiRobotCleaner;
                default:
                    return D2DDeviceType.Default;
            }
        }

        /// <summary>
        /// BLE devices split into Android and iOS; other BleDeviceType members give Default.
        /// </summary>
        public static D2DDeviceType GetD2DDeviceType(this BleDeviceType type)
        {
            switch (type)
            {
                case BleDeviceType.Android:
                    return D2DDeviceType.BLEAndroid;
                case BleDeviceType.Ios:
                    return D2DDeviceType.BLEIOS;
                default:
                    return D2DDeviceType.Default;
            }
        }

        /// <summary>
        /// Each of the six named Bluetooth device kinds maps to its BT member, e.g. Gamepad becomes
        /// BTGamePad.
        /// </summary>
        public static D2DDeviceType GetD2DDeviceType(this BTDeviceTypes type)
        {
            switch (type)
            {
                case BTDeviceTypes.Phone:
                    return D2DDeviceType.BTPhone;
                case BTDeviceTypes.HeadPhone:
                    return D2DDeviceType.BTHeadPhone;
                case BTDeviceTypes.Speaker:
                    return D2DDeviceType.BTSpeaker;
                case BTDeviceTypes.Keyboard:
                    return D2DDeviceType.BTKeyboard;
                case BTDeviceTypes.Mouse:
                    return D2DDeviceType.BTMouse;
                case BTDeviceTypes.Gamepad:
                    return D2DDeviceType.BTGamePad;
                default:
                    return D2DDeviceType.Default;
            }
        }

        /// <summary>
        /// IR appliance kinds map to their IR members, e.g. RobotVacuumCleaner becomes
        /// IRRobotVacuumCleaner.
        /// </summary>
        public static D2DDeviceType GetD2DDeviceType(this IrDeviceType type)
        {
            switch (type)
            {
                case IrDeviceType.AirConditioner:
                    return D2DDeviceType.IRAirConditioner;
                case IrDeviceType.Fan:
                    return D2DDeviceType.IRFan;
                case IrDeviceType.AirPurifier:
                    return D2DDeviceType.IRAirPurifier;
                case IrDeviceType.Humidifier:
                    return D2DDeviceType.IRHumidifier;
                case IrDeviceType.RobotVacuumCleaner:
                    return D2DDeviceType.IRRobotVacuumCleaner;
                default:
                    return D2DDeviceType.Default;
            }
        }

        /// <summary>
        /// The Default profile maps to Default, not Unknown. The A2DP source becomes
        /// AudioA2DPSrc and the A2DP sink becomes AudioA2DPSink. Unlisted profiles
        /// give Unknown.
        /// </summary>
        public static BTProfileType GetBTProfileType(this BTProfileTypes type)
        {
            switch (type)
            {
                case BTProfileTypes.Default:
                    return BTProfileType.Default;
                case BTProfileTypes.BTConnAudioA2dpSrc:
                    return BTProfileType.AudioA2DPSrc;
                // BTConnHid maps to Hid, the fourth recognised profile.
                case BTProfileTypes.BTConnHid:
                    return BTProfileType.Hid;
                case BTProfileTypes.BTConnAudioA2dpSink:
                    return BTProfileType.AudioA2DPSink;
                default:
                    return BTProfileType.Unknown;
            }

        }

        /// <summary>
        /// The Default state maps to Default, DualPower to DualPower and DualFanSpeed to
        /// DualFanSpeed. Unlisted states give Unknown.
        /// </summary>
        public static IRControlState GetIRControlState(this IrControlState type)
        {
            switch (type)
            {
                case IrControlState.Default:
                    return IRControlState.Default;
                case IrControlState.DualPower:
                    return IRControlState.DualPower;
                case IrControlState.DualFanSpeed:
                    return IRControlState.DualFanSpeed;
                // NoWind and NoPower also map to same-named members, so only states outside these
                // five cases give Unknown.
                case IrControlState.NoWind:
                    return IRControlState.NoWind;
                case IrControlState.NoPower:
                    return IRControlState.NoPower;
                default:
                    return IRControlState.Unknown;
            }
        }

        public static PreconditionType GetPreconditionType(this int type)
        {
            // Codes 0 to 11 map in order from Time to Lazy, and 12 or any negative value gives
            // Unknown. For example, 5 gives Weather and 9 gives UltraFineDust.
            switch (type)
            {
                case 0:
                    return PreconditionType.Time;
                case 1:
                    return PreconditionType.DeviceState;
                case 2:
                    return PreconditionType.MemberLocationArrive;
                case 3:
                    return PreconditionType.MemberLocationLeave;
                case 4:
                    return PreconditionType.LocationMode;
                case 5:
                    return PreconditionType.Weather;
                case 6:
                    return PreconditionType.Temperature;
                case 7:
                    return PreconditionType.Humidity;
                case 8:
                    return PreconditionType.FineDust;
                case 9:
                    return PreconditionType.UltraFineDust;
                case 10:
                    return PreconditionType.Security;
                case 11:
                    return PreconditionType.Lazy;
                default:
                    return PreconditionType.Unknown;
            }
        }

        public static PostconditionType GetPostconditionType(this int type)
        {
            // Codes 0 to 5 map from DeviceState to Lazy. The numbering differs from the
            // precondition lookup, so 0 means DeviceState here but Time there.
            switch (type)
            {
                case 0:
                    return PostconditionType.DeviceState;
                case 1:
                    return PostconditionType.NotificationPush;
                case 2:
                    return PostconditionType.LocationMode;
                case 3:
                    return PostconditionType.Scene;
                case 4:
                    return PostconditionType.Security;
                case 5:
                    return PostconditionType.Lazy;
                default:
                    return PostconditionType.Unknown;
            }
        }

        public static LocationPermissionType GetPermissionType(this int type)
        {
            // The codes are not ordered by access level: 0 is FullAccessMember, 1 is Owner and 2
            // is LimitedAccessMember. Any other value gives Unknown.
            switch(type)
            {
                case 0:
                    return LocationPermissionType.FullAccessMember;
                case 1:
                    return LocationPermissionType.Owner;
                case 2:
                    return LocationPermissionType.LimitedAccessMember;
                default:
                    return LocationPermissionType.Unknown;
            }
        }

        /// <summary>
        /// Climate and Life Type
        /// </summary>
        /// <param name="type"></param>
        /// <returns>LifeType</returns>
        public static LifeType GetLifeType(this int type)
        {
            // 0 gives Energy, 1 HomeCare and 2 AirCare; other values give Unknown.
            switch (type)
            {
                case 0:
                    return LifeType.Energy;
                case 1:
                    return LifeType.HomeCare;
                case 2:
                    return LifeType.AirCare;
                default:
                    return LifeType.Unknown;
            }
        }

        /// <summary>
        /// InvalidParameter is reported as InvalidParameter and
        /// AlreadyExist as AlreadyExist. NoReason maps to NoReason, which
        /// is a value distinct from Unknown.
        /// </summary>
        public static ErrorCode GetErrorCode(this FailedReason reason)
        {
            switch(reason)
            {
                case FailedReason.NoReason:
                    return ErrorCode.NoReason;
                // RequestFailed and AlreadyRequested also map to same-named members; any other
                // FailedReason gives Unknown.
                case FailedReason.RequestFailed:
                    return ErrorCode.RequestFailed;
                case FailedReason.InvalidParameter:
                    return ErrorCode.InvalidParameter;
                case FailedReason.AlreadyExist:
                    return ErrorCode.AlreadyExist;
                case FailedReason.AlreadyRequested:
                    return ErrorCode.AlreadyRequested;
                default:
                    return ErrorCode.Unknown;
            }
        }

        /*
         * Get integer from enum
         */
        public static int GetInt(this DeviceControlType type)
        {
            // Each GetInt returns the enum's underlying integer directly, with no table. It
            // matches the codes the integer lookups expect only while the enum members keep those
            // numeric values. For example, GetInt(DeviceControlType.ToggleSwitch) gives 3 back to
            // GetDeviceControlType(int) only if ToggleSwitch is declared as 3.
            return (int)type;
        }

        public static int GetInt(this DeviceType type)
        {
            return (int)type;
        }

        public static int GetInt(this FavoriteType type)
        {
            return (int)type;
        }
        public static int GetInt(this LocationPermissionType type)
        {
            return (int)type;
        }
        public static int GetInt(this PreconditionType type)
        {
            return (int)type;
        }
        public static int GetInt(this PostconditionType type)
        {
            return (int)type;
        }
        public static int GetInt(this LifeType type)
        {
            return (int)type;
        }

        /// <summary>
        /// Maps lowercase routine action keywords to RoutineAction. Matching is case-sensitive, so
        /// "If" or "Sleep" gives Unknown.
        /// </summary>
        public static RoutineAction GetRoutineAction(this string type)
        {
            switch (type)
            {
                case "if":
                    return RoutineAction.If;
                case "every":
                    return RoutineAction.Every;
                case "group":
                    return RoutineAction.Group;
                case "command":
                    return RoutineAction.Command;
                case "location":
                    return RoutineAction.Location;
                case "scene":
                    return RoutineAction.Scene;
                case "sleep":
                    return RoutineAction.Sleep;
                case "notification":
                    return RoutineAction.Notification;
                case "toggle":
                    return RoutineAction.Toggle;
                case "fade":
                    return RoutineAction.Fade;
                case "circadian":
                    return RoutineAction.Circadian;
                case "limit":
                    return RoutineAction.Limit;
                default:
                    return RoutineAction.Unknown;
            }
        }

        public static RoutineCondition GetRoutineCondition(this string type)
        {
            // Operator names use camelCase, e.g. "greaterThanOrEquals" or "risesToOrAbove". A
            // different casing such as "greaterthan" gives Unknown.
            switch (type)
            {
                case "and":
                    return RoutineCondition.And;
                case "or":
                    return RoutineCondition.Or;
                case "not":
                    return RoutineCondition.Not;
                case "equals":
                    return RoutineCondition.Equals;
                case "greaterThan":
                    return RoutineCondition.GreaterThan;
                case "greaterThanOrEquals":
                    return RoutineCondition.GreaterThanOrEquals;
                case "lessThan":
                    return RoutineCondition.LessThan;
                case "lessThanOrEquals":
                    return RoutineCondition.LessThanOrEquals;
                case "oneAppLeadTime":
                    return RoutineCondition.OneAppLeadTime;
                case "was":
                    return RoutineCondition.Was;
                case "wasEqual":
                    return RoutineCondition.WasEqual;
                case "dropsBelow":
                    return RoutineCondition.DropsBelow;
                case "dropsToOrBelow":
                    return RoutineCondition.DropsToOrBelow;
                case "risesAbove":
                    return RoutineCondition.RisesAbove;
                case "risesToOrAbove":
                    return RoutineCondition.RisesToOrAbove;
                case "remainsEqual":
                    return RoutineCondition.RemainsEqual;
                case "between":
                    return RoutineCondition.Between;
                case "changes":
                    return RoutineCondition.Changes;
                case "remains":
                    return RoutineCondition.Remains;
                default:
                    return RoutineCondition.Unknown;
            }
        }

        /// <summary>
        /// Maps operand type names to RoutineOperand. Here "indexedString" keeps its own
        /// IndexedString member, and "datetime" is distinct from "date".
        /// </summary>
        public static RoutineOperand GetRoutineOperand(this string type)
        {
            switch (type)
            {
                case "array":
                    return RoutineOperand.Array;
                case "boolean":
                    return RoutineOperand.Boolean;
                case "date":
                    return RoutineOperand.Date;
                case "datetime":
                    return RoutineOperand.DateTime;
                case "decimal":
                    return RoutineOperand.Decimal;
                case "device":
                    return RoutineOperand.Device;
                case "integer":
                    return RoutineOperand.Integer;
                case "location":
                    return RoutineOperand.Location;
                case "map":
                    return RoutineOperand.Map;
                case "string":
                    return RoutineOperand.String;
                case "indexedString":
                    return RoutineOperand.IndexedString;
                case "time":
                    return RoutineOperand.Time;
                default:
                    return RoutineOperand.Unknown;
            }
        }

        public static ConditionStateUnit GetConditionStateUnit(this string type)
        {
            switch (type)
            {
                case "boolean":
                    return ConditionStateUnit.Boolean;
                case "decimal":
                    return ConditionStateUnit.Decimal;
                case "integer":
                    return ConditionStateUnit.Integer;
                case "string":
                    return ConditionStateUnit.String;
                // indexedString is folded into String, unlike in GetRoutineOperand, so "string"
                // and "indexedString" yield the same unit.
                case "indexedString":
                    return ConditionStateUnit.String;
                default:
                    return ConditionStateUnit.Unknown;
            }
        }
    }
}
