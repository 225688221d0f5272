/*
 * Turns usage events into JSON metadata and sends them as active-user events. PiperItemFactory
 * picks one PiperItem subclass per PiperAction. Each subclass casts Param.Metadata to its own
 * metadata type and builds a JObject from the field names in PiperMetaKey. PiperItemKeyFactory
 * gives DeviceControl and Recommendation events a string key, so a caller can merge repeats into
 * one stored item and raise its Count. Only those two item types write Count into their metadata.
 * SendAsync is shared by all items: it calls the subclass's GetMetadataJson, passes category,
 * action, description and JSON to Requester and returns the Result property it gets back.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// JSON field names written into item metadata. The same names are reused across item types,
    /// for example os, device_id and type.
    /// </summary>
    internal class PiperMetaKey
    {
        #region key

        public static string SourceApp = "source_app";
        public static string Os = "os";
        public static string DeviceType = "device_type";
        public static string ControlPath = "control_path";
        public static string DeviceCount = "device_count";
        public static string DeviceId = "device_id";
        public static string RecommendationCardName = "recommendation_card_name";
        public static string Count = "count";
        public static string Preset = "preset";
        public static string SceneId = "scene_id";
        public static string Type = "type";
        public static string MnId = "mnid";
        public static string SetupId = "setupid";
        public static string Name = "name";
        public static string Protocol = "protocol";
        public static string Result = "result";
        public static string InTimeStamp = "in_timestamp";
        public static string OutTimeStamp = "out_timestamp";
        public static string View = "view";
        public static string TimeStamp = "timestamp";
        public static string Id = "id";

        #endregion key
    }

    /// <summary>
    /// Empty base that only groups the key classes; it carries no members.
    /// </summary>
    internal class PiperItemKey
    {
    }

    internal class DeviceControlKey : PiperItemKey
    {
        public string ControlPath { get; set; }
        public string DeviceId { get; set; }
        public string DeviceType { get; set; }

        /// <summary>
        /// Stores the three fields that together identify one device-control event for counting.
        /// </summary>
        public DeviceControlKey(string path, string id, string type)
        {
            ControlPath = path;
            DeviceId = id;
            DeviceType = type;
        }


        /// <summary>
        /// All three fields must match. With null or another type, every input?. read yields null,
        /// so the result is true only when all three of this key's fields are null too.
        /// </summary>
        public override bool Equals(object obj)
        {
            var input = obj as DeviceControlKey;
            return (ControlPath == input?.ControlPath)
                   && (DeviceId == input?.DeviceId)
                   && (DeviceType == input?.DeviceType);
        }

        /// <summary>
        /// This string is the dictionary key used for counting. For example, path "p", id "d" and
        /// type "t" give "p,d,t", and any event with those same three values maps to that key.
        /// </summary>
        public override string ToString() => $"{ControlPath},{DeviceId},{DeviceType}";
    }

    internal class RecommendationKey : PiperItemKey
    {
        public string RecommendationCardName { get; set; }

        public RecommendationKey(string name)
        {
            RecommendationCardName = name;
        }

        public override bool Equals(object obj)
        {
            var input = obj as RecommendationKey;
            return (RecommendationCardName == input?.RecommendationCardName);
        }

        /// <summary>
        /// A null card name becomes "", the same key string GetItemKey returns for non-countable
        /// actions.
        /// </summary>
        public override string ToString() => $"{RecommendationCardName ?? ""}";
    }

    internal class PiperItemFactory
    {
        /// <summary>
        /// Returns null for any action not listed, so callers get no item for unmapped actions.
        /// </summary>
        public static PiperItem Create(PiperParam param)
        {
            switch (param.Action)
            {
                case PiperAction.GeneralLaunch:
                    return new LaunchItem(param);
                case PiperAction.DeviceControl:
                    return new DeviceControlItem(param);

                case PiperAction.Recommendation:
                    return new RecommendationItem(param);

                case PiperAction.Preset:
                    return new PresetItem(param);

                case PiperAction.OnboardingDone:
                    return new OnboardingDoneItem(param);

                case PiperAction.DeviceView:
                    return new DeviceViewItem(param);

                case PiperAction.Notification:
                    return new NotificationItem(param);

                default:
                    return null;
            }
        }
    }

    internal class PiperItemKeyFactory
    {
        /// <summary>
        /// Only DeviceControl and Recommendation produce a real key. Every other action gets
        /// string.Empty.
        /// </summary>
        public static string GetItemKey(PiperParam param)
        {
            switch (param.Action)
            {
                case PiperAction.DeviceControl:
                    return GetDeviceControlKey(param);

                case PiperAction.Recommendation:
                    return GetRecommendationKey(param);

                default:
                    return string.Empty;
            }
        }

        private static string GetDeviceControlKey(PiperParam param)
        {
            // The as-cast gives null when Metadata is another type, and that null is handed to
            // ExceptionUtil.IfParamNullThrow before any field is read.
            DeviceControlMetadata deviceMetadata = param.Metadata as DeviceControlMetadata;
            ExceptionUtil.IfParamNullThrow(deviceMetadata);
            var deviceKey = new DeviceControlKey
                (
                deviceMetadata.ControlPath
                , deviceMetadata.DeviceId
                , deviceMetadata.DeviceType
                );
            return deviceKey?.ToString();
        }

        private static string GetRecommendationKey(PiperParam param)
        {
            // Unlike the device-control path there is no null check here. Metadata of another type
            // leaves recoData null, the card name null and the key "".
            var recoData = param.Metadata as RecommendationMetadata;
            var recKey = new RecommendationKey
                (
                recoData?.CardName
                );
            return recKey?.ToString();
        }
    }

    internal abstract class PiperItem
    {
        /// <summary>
        /// Each subclass casts Param.Metadata to its own metadata type and serializes the fields
        /// its action needs.
        /// </summary>
        protected abstract string GetMetadataJson();

        protected PiperParam Param { get; set; }
        /// <summary>
        /// Starts at 1 for the first event. Only CountUp changes it, because the setter is private.
        /// </summary>
        protected int Count { get; private set; } = 1;

        public PiperItem(PiperParam param)
        {
            Param = param;
        }

        /// <summary>
        /// The pre-increment inside the log both raises Count and prints the new value. A second
        /// identical event logs "count: 2".
        /// </summary>
        public void CountUp()
        {
            Logger.Info($"[piper][{GetType().Name} count: {++Count}] {this}");
        }

        /// <summary>
        /// Metadata is built before the request, so a metadata type mismatch in a subclass throws
        /// before anything is sent.
        /// </summary>
        public async Task<bool> SendAsync()
        {
            string metadataJson = GetMetadataJson();
            Logger.Info($"Category:{Param.Category}, Action:{Param.Action}, Description:{Param.Description}, Metadata:{metadataJson}");
            // Category and Action go over as their integer enum values, not their names.
            var reqParam = new SendActiveUserEventParam(
                            (int)Param.Category,
                            (int)Param.Action,
                            Param.Description,
                            metadataJson);

            var resultPropertyList = await Requester.RequestAsync(reqParam);
            // result starts as false, and the method returns whatever ReadProperty leaves in it.
            bool result = false;
            resultPropertyList.ReadProperty(PropertyKey.Result, ref result);
            Logger.Info($"SendAsync() done. Result: {result}");
            return result;
        }

        public override string ToString() => $"{Param.Category}, {Param.Action}, {Param.Description}, {Param.Metadata}";
    }

    internal class LaunchItem : PiperItem
    {
        public LaunchItem(PiperParam param) : base(param)
        {
        }

        /// <summary>
        /// Only source app, OS and device type are sent; this item has no count field.
        /// </summary>
        protected override string GetMetadataJson()
        {
            LaunchMetadata launchData = Param.Metadata as LaunchMetadata;
            ExceptionUtil.IfParamNullThrow(launchData);
            var json = new JObject
            {
                { PiperMetaKey.SourceApp, launchData.SourceApp },
                { PiperMetaKey.Os, launchData.Os },
                { PiperMetaKey.DeviceType, launchData.DeviceType },
            };
            return json.ToString();
        }

        public override string ToString() => base.ToString();
    }

    internal class DeviceControlItem : PiperItem
    {
        public DeviceControlItem(PiperParam param) : base(param)
        {
        }

        protected override string GetMetadataJson()
        {
            DeviceControlMetadata deviceMetadata = Param.Metadata as DeviceControlMetadata;
            ExceptionUtil.IfParamNullThrow(deviceMetadata);
            // Count is written as device_count. After three merged events with the same key, a
            // single send reports 3.
            var json = new JObject
            {
                { PiperMetaKey.ControlPath, deviceMetadata.ControlPath },
                { PiperMetaKey.DeviceCount, Count },
                { PiperMetaKey.DeviceId, deviceMetadata.DeviceId },
                { PiperMetaKey.DeviceType, deviceMetadata.DeviceType },
            };
            return json.ToString();
        }

        public override string ToString() => base.ToString();
    }

    internal class RecommendationItem : PiperItem
    {
        public RecommendationItem(PiperParam param) : base(param)
        {
        }

        protected override string GetMetadataJson()
        {
            RecommendationMetadata recoReadonly = Param.Metadata as RecommendationMetadata;
            ExceptionUtil.IfParamNullThrow(recoReadonly);
            // The card name and the merged Count, under the plain "count" field, are the whole
            // payload.
            var json = new JObject
            {
                { PiperMetaKey.RecommendationCardName, recoReadonly.CardName },
                { PiperMetaKey.Count, Count },
            };
            return json.ToString();
        }

        public override string ToString() => base.ToString();
    }

    internal class PresetItem : PiperItem
    {
        public PresetItem(PiperParam param) : base(param)
        {
        }

        protected override string GetMetadataJson()
        {
            PresetMetadata presetData = Param.Metadata as PresetMetadata;
            ExceptionUtil.IfParamNullThrow(presetData);
            // Sends the preset and its scene id once per event; presets are not merged.
            var json = new JObject
            {
                { PiperMetaKey.Preset, presetData.Preset },
                { PiperMetaKey.SceneId, presetData.SceneId },
            };
            return json.ToString();
        }


        public override string ToString() => base.ToString();
    }

    internal class OnboardingDoneItem : PiperItem
    {
        public OnboardingDoneItem(PiperParam param) : base(param)
        {
        }

        protected override string GetMetadataJson()
        {
            OnboardingDoneMetadata doneData = Param.Metadata as OnboardingDoneMetadata;
            ExceptionUtil.IfParamNullThrow(doneData);
            // Copies eight onboarding result fields one-to-one into the payload, with no count.
            var json = new JObject
            {
                { PiperMetaKey.Os, doneData.Os },
                { PiperMetaKey.Type, doneData.Type },
                { PiperMetaKey.MnId, doneData.MnId },
                { PiperMetaKey.SetupId, doneData.SetupId },
                { PiperMetaKey.Name, doneData.Name },
                { PiperMetaKey.Protocol, doneData.Protocol },
                { PiperMetaKey.Result, doneData.Result },
                { PiperMetaKey.DeviceId, doneData.DeviceId },
            };
            return json.ToString();
        }


        public override string ToString() => base.ToString();
    }

    internal class DeviceViewItem : PiperItem
    {
        public DeviceViewItem(PiperParam param) : base(param)
        {
        }

        protected override string GetMetadataJson()
        {
            DeviceViewMetadata viewData = Param.Metadata as DeviceViewMetadata;
            ExceptionUtil.IfParamNullThrow(viewData);
            // Both timestamps and the view go out as given; nothing here checks their order or
            // format.
            var json = new JObject
            {
                { PiperMetaKey.InTimeStamp, viewData.InTimeStamp },
                { PiperMetaKey.OutTimeStamp, viewData.OutTimeStamp },
                { PiperMetaKey.View, viewData.View },
            };
            return json.ToString();
        }

        public override string ToString() => base.ToString();
    }

    internal class NotificationItem : PiperItem
    {
        public NotificationItem(PiperParam param) : base(param)
        {
        }

        protected override string GetMetadataJson()
        {
            NotificationMetadata noti = Param.Metadata as NotificationMetadata;
            ExceptionUtil.IfParamNullThrow(noti);
            // Each notification is sent as its own item with its timestamp, type and device id.
            var json = new JObject
            {
                { PiperMetaKey.TimeStamp, noti.TimeStamp },
                { PiperMetaKey.Type, noti.Type },
                { PiperMetaKey.DeviceId, noti.DeviceId },
            };
            return json.ToString();
        }

        public override string ToString() => base.ToString();
    }
}
