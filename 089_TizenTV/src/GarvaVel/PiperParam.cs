/*
 * Describes the JSON form of a Piper record: PiperParam carries Category, Action, Description and
 * a Metadata object, and each PiperMetadata subclass supplies the fields for one kind of record.
 * Every JsonProperty key equals its property name, so renaming a property in C# leaves the JSON
 * keys unchanged. Each subclass's ToString joins its own fields as "Name:value" pairs separated by
 * commas.
 */
using Newtonsoft.Json;
using System;

namespace Tizen.TV.GarvaVel
{
    public class PiperParam
    {
        [JsonProperty("Category")]
        public PiperCategory Category { get; set; }

        [JsonProperty("Action")]
        public PiperAction Action { get; set; }

        [JsonProperty("Description")]
        public string Description { get; set; }

        /// <summary>
        /// Declared as the empty base type; with Newtonsoft's default settings, serialization
        /// writes the members of whichever subclass instance is assigned here.
        /// </summary>
        [JsonProperty("Metadata")]
        public PiperMetadata Metadata { get; set; }
    }

    /// <summary>
    /// Has no members of its own and only serves as the common type for the metadata subclasses
    /// below.
    /// </summary>
    public class PiperMetadata
    {
    }

    public class LaunchMetadata : PiperMetadata
    {
        [JsonProperty("SourceApp")]
        public string SourceApp { get; set; }

        [JsonProperty("Os")]
        public string Os { get; set; }

        [JsonProperty("DeviceType")]
        public string DeviceType { get; set; }

        /// <summary>
        /// Concatenation turns a null field into an empty string, so SourceApp "a", Os null and
        /// DeviceType "b" give "SourceApp:a, Os:, DeviceType:b".
        /// </summary>
        public override string ToString()
        {
            return "SourceApp:" + SourceApp + ", Os:" + Os + ", DeviceType:" + DeviceType;
        }
    }

    public class DeviceControlMetadata : PiperMetadata
    {
        [JsonProperty("ControlPath")]
        public string ControlPath { get; set; }

        [JsonProperty("DeviceId")]
        public string DeviceId { get; set; }

        [JsonProperty("DeviceType")]
        public string DeviceType { get; set; }

        public override string ToString()
        {
            return "ControlPath:" + ControlPath + ", DeviceId:" + DeviceId + ", DeviceType:" + DeviceType;
        }
    }

    public class RecommendationMetadata : PiperMetadata
    {
        [JsonProperty("CardName")]
        public string CardName { get; set; }

        public override string ToString()
        {
            return "CardName:" + CardName;
        }
    }

    public class PresetMetadata : PiperMetadata
    {
        [JsonProperty("Preset")]
        public string Preset { get; set; }

        [JsonProperty("SceneId")]
        public string SceneId { get; set; }

        public override string ToString()
        {
            return "Preset:" + Preset + ", SceneId:" + SceneId;
        }
    }

    /// <summary>
    /// Has the most fields of the subclasses; Result and every other value are strings, not enums
    /// or booleans.
    /// </summary>
    public class OnboardingDoneMetadata : PiperMetadata
    {
        [JsonProperty("Os")]
        public string Os { get; set; }

        [JsonProperty("Type")]
        public string Type { get; set; }

        [JsonProperty("MnId")]
        public string MnId { get; set; }

        [JsonProperty("SetupId")]
        public string SetupId { get; set; }

        [JsonProperty("Name")]
        public string Name { get; set; }

        [JsonProperty("Protocol")]
        public string Protocol { get; set; }

        [JsonProperty("Result")]
        public string Result { get; set; }

        [JsonProperty("DeviceId")]
        public string DeviceId { get; set; }

        public override string ToString()
        {
            return "Os:" + Os + ", Type:" + Type + ", MnId:" + MnId + ", SetupId:" + SetupId + ", Name:" + Name + ", Protocol:" + Protocol + ", Result:" + Result + ", DeviceId:" + DeviceId;
        }
    }

    public class DeviceViewMetadata : PiperMetadata
    {
        /// <summary>
        /// Both timestamps are plain strings, so any format check or comparison is up to the code
        /// that fills or reads them.
        /// </summary>
        [JsonProperty("InTimeStamp")]
        public string InTimeStamp { get; set; }

        [JsonProperty("OutTimeStamp")]
        public string OutTimeStamp { get; set; }

        [JsonProperty("View")]
        public string View { get; set; }

        public override string ToString()
        {
            return "InTimeStamp:" + InTimeStamp + ", OutTimeStamp:" + OutTimeStamp + ", View:" + View;
        }
    }

    public class NotificationMetadata : PiperMetadata
    {
        [JsonProperty("TimeStamp")]
        public string TimeStamp { get; set; }

        /// <summary>
        /// Type and DeviceId reuse key names from other subclasses; each subclass serializes as its
        /// own object, so the shared keys do not clash.
        /// </summary>
        [JsonProperty("Type")]
        public string Type { get; set; }

        [JsonProperty("DeviceId")]
        public string DeviceId { get; set; }

        [JsonProperty("Id")]
        public string Id { get; set; }

        public override string ToString()
        {
            return "TimeStamp:" + TimeStamp + ", Type:" + Type + ", DeviceId:" + DeviceId + ", Id:" + Id;
        }
    }
}
