/*
 * Builds and sends one user-activity event for a PiperParam. Each subclass casts Param.Metadata
 * with "as" to its own metadata type, passes the result to ExceptionUtil.IfParamNullThrow, and
 * packs chosen fields into a JSON string under PiperMetaKey names. SendAsync puts that JSON beside
 * the category, action and description in a SendActiveUserEventParam, awaits Requester and reads
 * back a boolean result. Count is state shared between CountUp and the device-control and
 * recommendation metadata, so calling CountUp before SendAsync changes what those two items send.
 */
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    internal abstract class PiperItem
    {
        protected PiperParam Param { get; set; }
        /// <summary>
        /// Starts at 1 for the first occurrence, and only CountUp can raise it because the setter
        /// is private.
        /// </summary>
        protected int Count { get; private set; } = 1;

        public PiperItem(PiperParam param)
        {
            this.Param = param;
        }

        /// <summary>
        /// Nothing in this class resets Count, so each call adds to the total that later goes out
        /// in the metadata.
        /// </summary>
        public void CountUp()
        {
            Count++;
            Logger.Info($"[piper][{this.GetType().Name} count: {Count}] {this}");
        }

        protected abstract string GetMetadataJson();

        /// <summary>
        /// GetMetadataJson runs before the request is built, so a metadata object of the wrong type
        /// reaches the null check before anything is sent.
        /// </summary>
        public async Task<bool> SendAsync()
        {
            string metadata = GetMetadataJson();
            Logger.Info($"Category:{Param.Category}, Action:{Param.Action}, Description:{Param.Description}, Metadata:{metadata}");
            // Category and Action are enums and are passed as their underlying int values.
            SendActiveUserEventParam param = new SendActiveUserEventParam(
                (int)Param.Category, (int)Param.Action, Param.Description, metadata);
            PropertyList res = await Requester.RequestAsync(param);
            // A ref argument must be definitely assigned, so result starts as false before
            // ReadProperty fills it.
            bool result = false;
            res.ReadProperty(PropertyKey.Result, ref result);
            Logger.Info($"SendAsync() done. Result: {result}");
            return result;
        }

        public override string ToString()
        {
            // Param.Metadata is formatted with its own ToString here, not as the JSON from
            // GetMetadataJson, so the CountUp log shows the metadata object's text.
            return $"{Param.Category}, {Param.Action}, {Param.Description}, {Param.Metadata}";
        }
    }

    internal class LaunchItem : PiperItem
    {
        public LaunchItem(PiperParam param) : base(param)
        {
        }

        protected override string GetMetadataJson()
        {
            // A metadata object of any other type gives null here, which is then handed to the
            // null check.
            LaunchMetadata data = Param.Metadata as LaunchMetadata;
            ExceptionUtil.IfParamNullThrow(data);
            return new JObject
            {
                { PiperMetaKey.SourceApp, data.SourceApp },
                { PiperMetaKey.Os, data.Os },
                { PiperMetaKey.DeviceType, data.DeviceType }
            }.ToString();
        }

        public override string ToString()
        {
            return base.ToString();
        }
    }

    internal class DeviceControlItem : PiperItem
    {
        public DeviceControlItem(PiperParam param) : base(param)
        {
        }

        protected override string GetMetadataJson()
        {
            DeviceControlMetadata data = Param.Metadata as DeviceControlMetadata;
            ExceptionUtil.IfParamNullThrow(data);
            // Count goes out as device_count; after two CountUp calls it is 3.
            return new JObject
            {
                { PiperMetaKey.ControlPath, data.ControlPath },
                { PiperMetaKey.DeviceCount, Count },
                { PiperMetaKey.DeviceId, data.DeviceId },
                { PiperMetaKey.DeviceType, data.DeviceType }
            }.ToString();
        }

        public override string ToString()
        {
            return base.ToString();
        }
    }

    internal class RecommendationItem : PiperItem
    {
        public RecommendationItem(PiperParam param) : base(param)
        {
        }

        protected override string GetMetadataJson()
        {
            RecommendationMetadata data = Param.Metadata as RecommendationMetadata;
            ExceptionUtil.IfParamNullThrow(data);
            // Count goes out as count, so it reflects how many times this card was counted,
            // starting from 1.
            return new JObject
            {
                { PiperMetaKey.RecommendationCardName, data.CardName },
                { PiperMetaKey.Count, Count }
            }.ToString();
        }

        public override string ToString()
        {
            return base.ToString();
        }
    }

    internal class PresetItem : PiperItem
    {
        public PresetItem(PiperParam param) : base(param)
        {
        }

        protected override string GetMetadataJson()
        {
            PresetMetadata data = Param.Metadata as PresetMetadata;
            ExceptionUtil.IfParamNullThrow(data);
            return new JObject
            {
                { PiperMetaKey.Preset, data.Preset },
                { PiperMetaKey.SceneId, data.SceneId }
            }.ToString();
        }

        public override string ToString()
        {
            return base.ToString();
        }
    }

    internal class OnboardingDoneItem : PiperItem
    {
        public OnboardingDoneItem(PiperParam param) : base(param)
        {
        }

        protected override string GetMetadataJson()
        {
            OnboardingDoneMetadata data = Param.Metadata as OnboardingDoneMetadata;
            ExceptionUtil.IfParamNullThrow(data);
            // Onboarding metadata copies eight fields one to one, and its Type and DeviceId share
            // key names with the notification item.
            return new JObject
            {
                { PiperMetaKey.Os, data.Os },
                { PiperMetaKey.Type, data.Type },
                { PiperMetaKey.MnId, data.MnId },
                { PiperMetaKey.SetupId, data.SetupId },
                { PiperMetaKey.Name, data.Name },
                { PiperMetaKey.Protocol, data.Protocol },
                { PiperMetaKey.Result, data.Result },
                { PiperMetaKey.DeviceId, data.DeviceId }
            }.ToString();
        }

        public override string ToString()
        {
            return base.ToString();
        }
    }

    internal class DeviceViewItem : PiperItem
    {
        public DeviceViewItem(PiperParam param) : base(param)
        {
        }

        protected override string GetMetadataJson()
        {
            DeviceViewMetadata data = Param.Metadata as DeviceViewMetadata;
            ExceptionUtil.IfParamNullThrow(data);
            // The in and out timestamps are copied as they are, with no duration worked out from
            // them.
            return new JObject
            {
                { PiperMetaKey.InTimeStamp, data.InTimeStamp },
                { PiperMetaKey.OutTimeStamp, data.OutTimeStamp },
                { PiperMetaKey.View, data.View }
            }.ToString();
        }

        public override string ToString()
        {
            return base.ToString();
        }
    }

    internal class NotificationItem : PiperItem
    {
        public NotificationItem(PiperParam param) : base(param)
        {
        }

        protected override string GetMetadataJson()
        {
            NotificationMetadata data = Param.Metadata as NotificationMetadata;
            ExceptionUtil.IfParamNullThrow(data);
            // These keys give no count, so repeated notifications are not folded into one total
            // through Count.
            return new JObject
            {
                { PiperMetaKey.TimeStamp, data.TimeStamp },
                { PiperMetaKey.Type, data.Type },
                { PiperMetaKey.DeviceId, data.DeviceId }
            }.ToString();
        }

        public override string ToString()
        {
            return base.ToString();
        }
    }
};
