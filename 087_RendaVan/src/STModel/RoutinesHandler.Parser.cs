/*
 * Turns the JSON of each server routine into a Routine with an ordered list of preconditions and
 * postconditions, each with an icon path. Convert parses the top-level fields and hands the
 * "actions" array to ParseActions. ParseActions and ParseAction recurse through nested action
 * types: "if" actions add preconditions through ParseCondition, and leaf actions add
 * postconditions. Sleep actions and lead-time conditions push Lazy placeholder entries, which the
 * CheckLazy passes remove once parsing is done. Device icons come from GetOrCreateIconPath, which
 * looks up the device through GetDeviceById and downloads the on or off image under a per-device
 * file name.
 */
using Newtonsoft.Json.Linq;
using RendaVan.Common;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Tizen.Applications;
using Tizen.TV.GarvaVel;

namespace RendaVan.STModel
{
    internal sealed partial class RoutinesHandler
    {
        /// <summary>
        /// Folder of the bundled routine SVGs, under the application's resource directory.
        /// </summary>
        private static readonly string preloadPath = $"{Application.Current.DirectoryInfo.Resource}/image_internal/routine";
        /// <summary>
        /// Fixed icon for each precondition type that does not use a device image. Unknown maps to
        /// an empty path, so an unrecognised metric still gets an entry instead of a missing key.
        /// Lazy has no entry, and no code path looks it up.
        /// </summary>
        private readonly Dictionary<PreconditionType, string> preconditionIcons = new Dictionary<PreconditionType, string>()
        {
            { PreconditionType.Time, $"{preloadPath}/atm_time_of_day.svg" },
            { PreconditionType.DeviceState, $"{preloadPath}/st_card_routine_device_missing.svg" },
            { PreconditionType.MemberLocationArrive, $"{preloadPath}/atm_member_location_arrive.svg" },
            { PreconditionType.MemberLocationLeave, $"{preloadPath}/atm_member_location_leave.svg" },
            { PreconditionType.LocationMode, $"{preloadPath}/atm_location_mode.svg" },
            { PreconditionType.Weather, $"{preloadPath}/atm_weather_changed.svg" },
            { PreconditionType.Temperature, $"{preloadPath}/atm_weather_temp.svg" },
            { PreconditionType.Humidity, $"{preloadPath}/atm_weather_humid.svg" },
            { PreconditionType.FineDust, $"{preloadPath}/atm_weather_fine_dust.svg" },
            { PreconditionType.UltraFineDust, $"{preloadPath}/atm_weather_ultra_fine_dust.svg" },
            { PreconditionType.Security, $"{preloadPath}/atm_security_mode.svg" },
            { PreconditionType.Unknown, string.Empty },
        };
        /// <summary>
        /// Fixed icon for each postcondition type. Only device-backed entries use
        /// GetOrCreateIconPath instead. Lazy has no entry, because ParseSleepAction sets no icon.
        /// </summary>
        private readonly Dictionary<PostconditionType, string> postconditionIcons = new Dictionary<PostconditionType, string>()
        {
            { PostconditionType.DeviceState, $"{preloadPath}/st_card_routine_device_missing.svg" },
            { PostconditionType.NotificationPush, $"{preloadPath}/atm_notify_push.svg" },
            { PostconditionType.NotificationAudio, $"{preloadPath}/atm_notify_audio.svg" },
            { PostconditionType.NotificationMembers, $"{preloadPath}/atm_notify_members.svg" },
            { PostconditionType.NotificationSMS, $"{preloadPath}/atm_notify_sms.svg" },
            { PostconditionType.LocationMode, $"{preloadPath}/atm_location_mode.svg" },
            { PostconditionType.Scene, $"{preloadPath}/atm_run_a_scene.svg" },
            { PostconditionType.Security, $"{preloadPath}/atm_security_mode.svg" },
            { PostconditionType.Unknown, string.Empty },
        };

        /// <summary>
        /// Returns null instead of throwing when anything fails. That includes a routine that ends
        /// up with no preconditions or no postconditions after the lazy cleanup, so callers only
        /// need a null check.
        /// </summary>
        private Routine Convert(IRoutine stRoutine)
        {
            try
            {
                var root = JObject.Parse(stRoutine.JsonData);
                var jArray = root.Value<JArray>("actions");
                // Enabled is true only when "status" is exactly "Enabled". Any other value,
                // including different casing, gives false.
                var routine = new Routine()
                {
                    LocationId = root.Value<string>("ownerId"),
                    RoutineId = root.Value<string>("id"),

                    Name = root.Value<string>("name"),
                    Enabled = root.Value<string>("status").Equals("Enabled"),
                    UpdatedTime = root.Value<string>("dateUpdated")
                };
                Logger.Info($"Routine : {routine.Name}({routine.RoutineId})");
                // Parsing must come before the two lazy passes, because those passes work on the
                // lists that ParseActions fills. The empty checks must come after them, since
                // removing placeholders can empty a list.
                ParseActions(jArray, ref routine);
                CheckLazyPreconditions(ref routine);
                CheckLazyPostconditions(ref routine);

                if (routine.Preconditions.IsNullOrEmpty()) { throw new Exception("Preconditions is empty."); }
                if (routine.Postconditions.IsNullOrEmpty()) { throw new Exception("Postconditions is empty."); }

                return routine;
            }
            catch (Exception error)
            {
                Logger.Error("Parse failed.");
                Logger.Error($"Message : {error.Message}");
                Logger.Error($"Source : {error.Source}");
                Logger.Error($"Stack : {error.StackTrace}");
                JObject root;
                // Parses the JSON again only to log it. If that also fails, the raw text is logged
                // instead and null is returned.
                try { root = JObject.Parse(stRoutine?.JsonData); }
                catch (Exception) { Logger.Error($"routine json (unparsable) : {stRoutine?.JsonData}"); return null; }
                // Logs the indented JSON one line at a time through a reader over its UTF-8 bytes,
                // so each line is a separate log entry.
                using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(root.ToString(Newtonsoft.Json.Formatting.Indented))))
                using (var reader = new StreamReader(stream))
                {
                    Logger.Error("routine json : ");
                    var temp = string.Empty;
                    do
                    {
                        temp = reader.ReadLine();
                        Logger.Error(temp);
                    } while (temp != null);
                }
                return null;
            }
        }

        private void ParseActions(JArray jArray, ref Routine routine)
        {
            foreach (var jAction in jArray)
            {
                ParseAction(jAction, ref routine);
            }
        }
        /// <summary>
        /// Each action names its kind in "type", and its body sits under a property with that same
        /// name. For example, a type value of T is read from jAction[T].
        /// </summary>
        private void ParseAction(JToken jAction, ref Routine routine)
        {
            var type = jAction.Value<string>("type");
            switch (type.GetRoutineAction())
            {
                case RoutineAction.If: ParseIfAction(jAction[type], ref routine); break;
                case RoutineAction.Every: ParseEveryAction(jAction[type], ref routine); break;
                case RoutineAction.Group: ParseGroupAction(jAction[type], ref routine); break;
                case RoutineAction.Command: ParseCommandAction(jAction[type], ref routine); break;
                case RoutineAction.Location: ParseLocationAction(jAction[type], ref routine); break;
                case RoutineAction.Scene: ParseSceneAction(jAction[type], ref routine); break;
                case RoutineAction.Sleep: ParseSleepAction(jAction[type], ref routine); break;
                case RoutineAction.Notification: ParseNotificationAction(jAction[type], ref routine); break;

                // A compound action only wraps a nested "actions" array, which is parsed in place.
                // It adds no condition of its own.
                case RoutineAction.COMPOUND:
                    var jActions = jAction[type].Value<JArray>("actions");
                    ParseActions(jActions, ref routine);
                    break;
                // These action kinds are skipped on purpose. They add nothing and log nothing,
                // unlike unknown kinds in the default branch.
                case RoutineAction.OIC_ACTION:
                case RoutineAction.WEBHOOK:
                case RoutineAction.CLOUD_FUNCTION:
                    break;
                default:
                    Logger.Error($"Type({type}) is not supported.");
                    Logger.Error($"Token : {jAction.ToString(Newtonsoft.Json.Formatting.Indented)}");
                    break;
            }
        }
        /// <summary>
        /// Like actions, a condition's body sits under the key that equals its "type" value. Every
        /// time-like kind shares ParseEqualsCondition, because all of them are read as a left and
        /// right operand pair.
        /// </summary>
        private void ParseCondition(JToken jToken, ref Routine routine)
        {
            var type = jToken.Value<string>("type");
            switch (type.GetRoutineCondition())
            {
                case RoutineCondition.Equals:
                case RoutineCondition.TIME_EQUALS:
                case RoutineCondition.LAST_TIMESTAMP_RANGE:
                case RoutineCondition.SCHEDULE:
                case RoutineCondition.TIME:
                    ParseEqualsCondition(jToken[type], ref routine); break;

                case RoutineCondition.Remains:
                    ParseRemainsCondition(jToken[type], ref routine);
                    break;
                case RoutineCondition.OneAppLeadTime:
                    ParseOneAppLeadTime(jToken[type], ref routine);
                    break;
                // These named kinds are grouped with default. They are logged as unsupported and
                // add no precondition.
                case RoutineCondition.AUTOMATC_ALERT:
                case RoutineCondition.HISTORY:
                case RoutineCondition.IS_RELATED_ALARM_ENABLED:
                case RoutineCondition.SIMPLE:
                case RoutineCondition.UNPACK_PART_ID:
                case RoutineCondition.Between:
                case RoutineCondition.DYNAMIC_TIME:
                case RoutineCondition.LITE_TIME:
                default:
                    Logger.Error($"Type({type}) is not supported.");
                    Logger.Error($"Token : {jToken.ToString(Newtonsoft.Json.Formatting.Indented)}");
                    break;
            }
        }
        private void ParseThen(JArray jActions, ref Routine routine)
        {
            ParseActions(jActions, ref routine);
        }
        /// <summary>
        /// Uses only the first device and the first command. The icon shows the device's off image
        /// when the command is "off", and its on image for any other command.
        /// </summary>
        private void ParseCommandAction(JToken jAction, ref Routine routine)
        {
            var deviceId = jAction.Value<JArray>("devices")[0].ToString();
            var command = jAction.Value<JArray>("commands")[0].Value<string>("command");
            routine.PushPostcondition(new Postcondition()
            {
                RoutineId = routine.RoutineId,
                Type = PostconditionType.DeviceState,
                Id = deviceId,
                State = command,
                IconPath = GetOrCreateIconPath(deviceId, command.Equals("off")),
            });
        }
        /// <summary>
        /// Handles an "and" or "or" by parsing each array element as a separate condition, so both
        /// produce a flat list of preconditions. For "equals" or "remains", the if token itself is
        /// the condition. Any other type adds no precondition. The "then" branch is always parsed
        /// afterwards, so its postconditions follow the preconditions.
        /// </summary>
        private void ParseIfAction(JToken jToken, ref Routine routine)
        {
            var type = jToken.Value<string>("type");
            if (type.Equals("and"))
            {
                var args = jToken.Value<JArray>(type);
                foreach (var needToProceed in args)
                {
                    ParseCondition(needToProceed, ref routine);
                }
            }
            else if (type.Equals("or"))
            {
                var ands = jToken.Value<JArray>(type);
                foreach (var and in ands)
                {
                    ParseCondition(and, ref routine);
                }
            }
            else if (type.Equals("equals") || type.Equals("remains"))
            {
                ParseCondition(jToken, ref routine);
            }
            ParseThen(jToken.Value<JArray>("then"), ref routine);
        }
        /// <summary>
        /// Inserts a Time precondition at the front of the list, so a schedule shows first even if
        /// other conditions were parsed earlier. The nested actions are then parsed normally.
        /// </summary>
        private void ParseEveryAction(JToken jToken, ref Routine routine)
        {
            routine.PushPreconditionAtFirst(new Precondition()
            {
                RoutineId = routine.RoutineId,
                Type = PreconditionType.Time,
                IconPath = preconditionIcons[PreconditionType.Time],
            });
            var jActions = jToken.Value<JArray>("actions");
            ParseActions(jActions, ref routine);
        }
        private void ParseGroupAction(JToken jAction, ref Routine routine)
        {
            var jActions = jAction.Value<JArray>("actions");
            ParseActions(jActions, ref routine);
        }
        /// <summary>
        /// Defaults to a location mode change. A "security" property on the body switches it to a
        /// security postcondition with that icon.
        /// </summary>
        private void ParseLocationAction(JToken jAction, ref Routine routine)
        {
            var postcondition = new Postcondition()
            {
                RoutineId = routine.RoutineId,
                Type = PostconditionType.LocationMode,
                IconPath = postconditionIcons[PostconditionType.LocationMode],
            };
            if (jAction["security"] != null)
            {
                postcondition.Type = PostconditionType.Security;
                postcondition.IconPath = postconditionIcons[PostconditionType.Security];
            }
            routine.PushPostcondition(postcondition);
        }
        private void ParseSceneAction(JToken jAction, ref Routine routine)
        {
            var postcondition = new Postcondition()
            {
                RoutineId = routine.RoutineId,
                Type = PostconditionType.Scene,
                IconPath = postconditionIcons[PostconditionType.Scene],
            };
            routine.PushPostcondition(postcondition);
        }
        /// <summary>
        /// Pushes a Lazy marker with Id "Lazy" and no icon. CheckLazyPostconditions removes it
        /// later and uses its position to drop a repeated device action.
        /// </summary>
        private void ParseSleepAction(JToken jAction, ref Routine routine)
        {
            var postcondition = new Postcondition()
            {
                RoutineId = routine.RoutineId,
                Type = PostconditionType.Lazy,
                Id = "Lazy",
                // NO ICON :(
            };
            routine.PushPostcondition(postcondition);
        }
        /// <summary>
        /// The first matching key wins, checked in this order: push, audio, members, sms, custom. A
        /// postcondition is pushed even when nothing matches, in which case it is Unknown with an
        /// empty icon path.
        /// </summary>
        private void ParseNotificationAction(JToken jAction, ref Routine routine)
        {
            Logger.Debug($"action : {jAction.ToString(Newtonsoft.Json.Formatting.Indented)}");
            var iconPath = string.Empty;
            var type = PostconditionType.Unknown;

            if (jAction["push"] != null)
            {
                iconPath = postconditionIcons[PostconditionType.NotificationPush];
                type = PostconditionType.NotificationPush;
            }
            else if (jAction["audio"] != null)
            {
                iconPath = postconditionIcons[PostconditionType.NotificationAudio];
                type = PostconditionType.NotificationAudio;
            }
            else if (jAction["members"] != null)
            {
                iconPath = postconditionIcons[PostconditionType.NotificationMembers];
                type = PostconditionType.NotificationMembers;
            }
            else if (jAction["sms"] != null)
            {
                iconPath = postconditionIcons[PostconditionType.NotificationSMS];
                type = PostconditionType.NotificationSMS;
            }
            else if (jAction["custom"] != null && jAction["custom"]["recipientType"] != null)
            {
                var deviceId = jAction["custom"]["message"].Value<string>("x.org.iotivity.ns.providerid");
                var device = GetDeviceById(deviceId);

                Logger.Info($"deviceId : {deviceId}");
                if (device != null)
                {
                    var url = GetOrCreateIconPath(deviceId, false);
                    type = PostconditionType.DeviceState;
                    iconPath = url;
                }
                else
                {
                    Logger.Error($"device({deviceId}) is not in collection, can't parse them.");
                }
            }

            var postcondition = new Postcondition()
            {
                RoutineId = routine.RoutineId,
                Type = type,
                IconPath = iconPath,
            };
            routine.PushPostcondition(postcondition);
        }

        /// <summary>
        /// The left operand decides the precondition Type, plus an Id for devices. The right
        /// operand supplies State. The icon is chosen last from both: a device image for
        /// DeviceState, the fixed table for everything else.
        /// </summary>
        private void ParseEqualsCondition(JToken jCondition, ref Routine routine)
        {
            var precondition = new Precondition()
            {
                RoutineId = routine.RoutineId,
            };
            var left = jCondition["left"];
            var right = jCondition["right"];
            var lType = left.Value<string>("type");
            var rType = right.Value<string>("type");

            // Attribute and capability fall back to empty strings, so the string comparisons below
            // do not fail when the left body lacks them.
            var attribute = left[lType]?.Value<string>("attribute") ?? string.Empty;
            var capability = left[lType]?.Value<string>("capability") ?? string.Empty;
            switch (lType.GetRoutineOperand())
            {
                case RoutineOperand.Device:
                case RoutineOperand.DURATION_FOR_DEVICE:
                    precondition.Type = PreconditionType.Time; break;
                // A presence sensor becomes member arrive when the right value is "present", and
                // member leave for any other value. Any other attribute is a plain device state
                // keyed by the first device id.
                case RoutineOperand.ITEM_IN_ARRAY:
                    precondition.Type = PreconditionType.DeviceState;
                    if (attribute.Equals("presence") && capability.Equals("presenceSensor"))
                    {
                        if (right.Value<string>(rType).Equals("present"))
                        {
                            precondition.Type = PreconditionType.MemberLocationArrive;
                        }
                        else
                        {
                            precondition.Type = PreconditionType.MemberLocationLeave;
                        }
                    }
                    else
                    {
                        precondition.Id = (left[lType].Value<JArray>("devices")[0]).ToString();
                    }
                    break;
                case RoutineOperand.DYNAMIC_METRIC_VALUE:
                    // Maps a location metric attribute to its precondition type. Both the raw and
                    // the index forms of dust map to the same type. Any unlisted attribute becomes
                    // Unknown, which has an empty icon.
                    precondition.Type = attribute switch
                    {
                        "Mode" => PreconditionType.LocationMode,
                        "Weather" => PreconditionType.Weather,
                        "TemperatureC" => PreconditionType.Temperature,
                        "Humidity" => PreconditionType.Humidity,
                        "FineDust" => PreconditionType.FineDust,
                        "FineDustIndex" => PreconditionType.FineDust,
                        "UltraFineDust" => PreconditionType.UltraFineDust,
                        "UltraFineDustIndex" => PreconditionType.UltraFineDust,
                        "Security" => PreconditionType.Security,
                        _ => PreconditionType.Unknown
                    };
                    break;

                case RoutineOperand.LOGICALLY_OPERATOR:
                case RoutineOperand.LATEST_HISTORY_TIMESTAMP:
                    break;
                default:
                    Logger.Error($"Type({lType}) is not supported.");
                    Logger.Error($"Token : {left.ToString(Newtonsoft.Json.Formatting.Indented)}");
                    break;
            }
            switch (rType.GetRoutineOperand())
            {
                // A string right operand holds an "operands" array. Only the first element is
                // used, and its value is read from under its own type key.
                case RoutineOperand.String:
                    var strings = right[rType].Value<JArray>("operands");
                    var strType = strings[0].Value<string>("type");
                    precondition.State = strings[0].Value<string>(strType);
                    break;
                case RoutineOperand.NUMBER:
                case RoutineOperand.Time:
                case RoutineOperand.Boolean:
                case RoutineOperand.Integer:
                case RoutineOperand.DAY_OF_WEEK:
                    // Scalar right operands store their value directly under the type key. A
                    // missing value becomes an empty string.
                    precondition.State = right.Value<string>(rType) ?? string.Empty;
                    break;
                default:
                    Logger.Error($"Type({rType}) is not supported.");
                    Logger.Error($"Token : {right.ToString(Newtonsoft.Json.Formatting.Indented)}");
                    break;
            }

            // For DeviceState, an "off" State shows the inactive device image, and any other State
            // shows the active one.
            if (precondition.Type != PreconditionType.DeviceState)
            {
                precondition.IconPath = preconditionIcons[precondition.Type];
            }
            else
            {
                precondition.IconPath = GetOrCreateIconPath(precondition.Id, precondition.State.Equals("off"));
            }
            routine.PushPrecondition(precondition);
        }
        /// <summary>
        /// Only a "remains" that wraps an "equals" yields a precondition. Any other content is
        /// logged and adds nothing.
        /// </summary>
        private void ParseRemainsCondition(JToken jCondition, ref Routine routine)
        {
            if (jCondition["equals"] != null)
            {
                ParseEqualsCondition(jCondition["equals"], ref routine);
            }
            else
            {
                Logger.Error($"Condition is not contains 'equals' condition.");
                Logger.Error($"remains json : {jCondition.ToString(Newtonsoft.Json.Formatting.Indented)}");
            }
        }
        /// <summary>
        /// Pushes a Lazy precondition with no icon. CheckLazyPreconditions removes it after
        /// parsing.
        /// </summary>
        private void ParseOneAppLeadTime(JToken jCondition, ref Routine routine)
        {
            var precondition = new Precondition()
            {
                RoutineId = routine.RoutineId,
                Type = PreconditionType.Lazy,
                Id = "Lazy",
                // NO ICON

            };
            routine.PushPrecondition(precondition);
        }

        /// <summary>
        /// Collects the indexes of Lazy entries, then removes them. AddFirst keeps the list in
        /// descending order, so earlier indexes stay valid while later ones are removed. For
        /// example, Lazy entries at 1 and 3 are removed as 3 and then 1.
        /// </summary>
        private void CheckLazyPreconditions(ref Routine routine)
        {
            var preconditions = routine.Preconditions;
            var removeTargets = new LinkedList<int>();
            for (var index = 0; index < preconditions.Count; ++index)
            {
                if (preconditions[index].Type == PreconditionType.Lazy)
                {
                    removeTargets.AddFirst(index);
                    index++;
                }
            }
            removeTargets.ForEach(preconditions.RemoveAt);
        }
        /// <summary>
        /// Removes each Lazy marker. When the entries on both sides of it share an Id, the
        /// following entry is removed too. For example, [on d1, Lazy, off d1] collects 1 then 2,
        /// removes 2 then 1, and leaves [on d1].
        /// </summary>
        private void CheckLazyPostconditions(ref Routine routine)
        {
            var postconditions = routine.Postconditions;
            var removeTargets = new LinkedList<int>();
            for (var index = 0; index < postconditions.Count; ++index)
            {
                if (postconditions[index].Type == PostconditionType.Lazy)
                {
                    removeTargets.AddFirst(index);
                    var prevIndex = index - 1;
                    var nextIndex = index + 1;
                    var isInPostconditionsRangeOfPrevIndex = prevIndex >= 0 && prevIndex < postconditions.Count;
                    var isInPostconditionsRangeOfNextIndex = nextIndex >= 0 && nextIndex < postconditions.Count;
                    if (isInPostconditionsRangeOfPrevIndex && isInPostconditionsRangeOfNextIndex &&
                        postconditions[prevIndex].Id.Equals(postconditions[nextIndex].Id))
                    {
                        Logger.Debug("next condition is same to prev condition. Need to delete.");
                        Logger.Debug($"prev : {postconditions[prevIndex]}");
                        Logger.Debug($"next : {postconditions[nextIndex]})");
                        removeTargets.AddFirst(nextIndex);
                    }
                }
            }
            removeTargets.ForEach(postconditions.RemoveAt);
        }

        /// <summary>
        /// A device that GetDeviceById does not know gets the generic device-missing icon.
        /// Otherwise the on or off URL is passed to ResourceProvider.DownloadRoutineIcon under the
        /// name "deviceId-state", for example "d1-off", even when that URL is empty.
        /// </summary>
        private string GetOrCreateIconPath(string deviceId, bool isDeviceOff)
        {
            var device = GetDeviceById(deviceId);
            if (device == null)
            {
                Logger.Error($"There is no device for deviceId({deviceId}).");
                return preconditionIcons[PreconditionType.DeviceState];
            }
            var state = string.Empty;
            if (isDeviceOff)
            {
                state = "off";
            }
            else
            {
                state = "on";
            }
            // State is always "on" or "off" here, so the empty default only completes the switch.
            var sourceUrl = state switch
            {
                "on" => device.Icon.ActivatedUrl,
                "off" => device.Icon.InactivatedUrl,
                _ => string.Empty
            };
            if (sourceUrl.IsNullOrEmpty())
            {
                Logger.Info("Device url is empty. Device : " + Newtonsoft.Json.JsonConvert.SerializeObject(device));
                Logger.Info($"ActivatedUrl : {device.Icon.ActivatedUrl}");
                Logger.Info($"InactivatedUrl : {device.Icon.InactivatedUrl}");
            }
            var fileName = $"{deviceId}-{state}";
            var path = ResourceProvider.DownloadRoutineIcon(sourceUrl, fileName);
            return path;
        }
    }
}
