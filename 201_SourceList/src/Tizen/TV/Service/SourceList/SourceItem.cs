using System;
using System.Text.Json;
using System.Text.Json.Serialization;

///<summary>
/// Provides how to use the Tizen TV Service source list APIs.
///</summary>
namespace Tizen.TV.Service.SourceList
{
    /// <summary>
    /// The SourceItem class containing SourceType, EditName, Detected Name, IconPath, UniqueKey, ConnectionState, PowerState and MbrActivityIndex
    /// </summary>
    /// <since_tizen> 8 </since_tizen>
    public class SourceItem
    {
        /// <summary>
        /// The SourceItem constructor
        /// </summary>
        public SourceItem(int sourceType, string editName, string detectedName, string iconPath, string uniqueKey, bool connectionState, int powerState, int mbrActivityIndex)
        {
            // With this public constructor the launcher icon paths stay null and settingMethod
            // stays 0.
            this.sourceType = sourceType;
            this.editName = editName;
            this.detectedName = detectedName;
            this.iconPath = iconPath;
            this.uniqueKey = uniqueKey;
            this.connectionState = connectionState;
            this.powerState = powerState;
            this.mbrActivityIndex = mbrActivityIndex;
        }

        /// <summary>
        /// With this constructor settingMethod stays 0.
        /// </summary>
        internal SourceItem(int sourceType, string editName, string detectedName, string iconPath, string uniqueKey, bool connectionState, int powerState, int mbrActivityIndex, string launcherFocusedIconPath, string launcherUnfocusedIconPath)
        {
            this.sourceType = sourceType;
            this.editName = editName;
            this.detectedName = detectedName;
            this.iconPath = iconPath;
            this.uniqueKey = uniqueKey;
            this.connectionState = connectionState;
            this.powerState = powerState;
            this.mbrActivityIndex = mbrActivityIndex;
            this.launcherFocusedIconPath = launcherFocusedIconPath;
            this.launcherUnfocusedIconPath = launcherUnfocusedIconPath;
        }

        /// <summary>
        /// SourceItemConverter.Read uses this constructor. Here settingMethod comes before the two
        /// launcher paths, which is not the order of the other internal overload.
        /// </summary>
        internal SourceItem(int sourceType, string editName, string detectedName, string iconPath, string uniqueKey, bool connectionState, int powerState, int mbrActivityIndex, int settingMethod, string launcherFocusedIconPath, string launcherUnfocusedIconPath)
        {
            this.sourceType = sourceType;
            this.editName = editName;
            this.detectedName = detectedName;
            this.iconPath = iconPath;
            this.uniqueKey = uniqueKey;
            this.connectionState = connectionState;
            this.powerState = powerState;
            this.mbrActivityIndex = mbrActivityIndex;
            this.launcherFocusedIconPath = launcherFocusedIconPath;
            this.launcherUnfocusedIconPath = launcherUnfocusedIconPath;
            this.settingMethod = settingMethod;
        }

        /// <summary>
        /// Gets the source type of each source.
        /// </summary>
        /// <remarks>
        /// If the source is a multi-instance source, the camera key input of the remote control will be sent to the pipe function of Multi-I.
        /// </remarks>
        /// <since_tizen> 8 </since_tizen>
        public int sourceType { get; }

        /// <summary>
        /// Gets the name of the source after edit.
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public string editName { get; set; }

        /// <summary>
        /// Gets the detected name after edit.
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public string detectedName { get; set; }

        /// <summary>
        /// Gets the absolute path of the icon image resource file.
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public string iconPath { get; }

        /// <summary>
        /// Gets an identifier to identify if it is the same source even TV restarted.
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public string uniqueKey { get; }

        /// <summary>
        /// Gets a state of whether a video signal is detected on the source or not.
        /// </summary>
        /// <remarks>
        /// In the case of sources such as RF, AV and Component, the video source state is changed to true when a video signal is detected. But in the case of HDMI and DVI, the status changes depending on HPD (Hot Plug Detect).
        /// </remarks>
        /// <since_tizen> 8 </since_tizen>
        public bool connectionState { get; }

        /// <summary>
        /// Gets a power state of the device connected to the HDMI and DVI port.
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public int powerState { get; }

        /// <summary>
        /// Gets an index representing the multiple instance.
        /// </summary>
        /// <remarks>
        /// In the case of a multi-instance source, each instance has a different mbrActivityIndex.
        /// </remarks>
        /// <since_tizen> 8 </since_tizen>
        public int mbrActivityIndex { get; }

        /// <summary>
        /// The two launcher paths and settingMethod are set only through the internal constructors.
        /// </summary>
        public string launcherFocusedIconPath { get; }

        public string launcherUnfocusedIconPath { get; }

        public int settingMethod { get; }
    }
    /// <summary>
    /// Reads and writes one SourceItem as a flat JSON object. Read does not depend on property
    /// order, and Write emits every property, so Read can take back what Write produced.
    /// </summary>
    internal class SourceItemConverter : JsonConverter<SourceItem>
    {
        public override SourceItem Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // The converter must start on the item's opening brace. Anything else in that place,
            // such as a number or a nested array, is a JsonException.
            if (reader.TokenType != JsonTokenType.StartObject)
            {
                throw new JsonException("Failed to read. reader.TokenType is not StartObject");
            }

            // These are the values for properties missing from the JSON: empty strings, 0, false,
            // and -2 for mbrActivityIndex. The -2 matches the default mbrActivityIndex argument of
            // the SourceList methods.
            int sourceType = 0;
            string editName = "";
            string detectedName = "";
            string iconPath = "";
            string uniqueKey = "";
            bool connectionState = false;
            int powerState = 0;
            int mbrActivityIndex = -2;
            string launcherFocusedIconPath = "";
            string launcherUnfocusedIconPath = "";
            int settingMethod = 0;

            // The loop stops on this item's closing brace and leaves the reader there, as a
            // JsonConverter must, so the list reader goes on with the next item.
            while (reader.Read())
            {
                if (reader.TokenType == JsonTokenType.EndObject)
                {
                    break;
                }

                if (reader.TokenType == JsonTokenType.PropertyName)
                {
                    string attribute = reader.GetString();
                    // Moves from the property name onto its value.
                    reader.Read();

                    // Names are matched case-sensitively, and other names leave every field
                    // unchanged. When a name appears twice, the later value overwrites the earlier
                    // one.
                    switch (attribute)
                    {
                        case "sourceType":
                            // GetInt32 throws when the value is not a number or does not fit in an
                            // int. GetString throws on non-strings and returns null for a JSON
                            // null, and that null replaces the empty default.
                            sourceType = reader.GetInt32();
                            break;
                        case "editName":
                            editName = reader.GetString();
                            break;
                        case "detectedName":
                            detectedName = reader.GetString();
                            break;
                        case "iconPath":
                            iconPath = reader.GetString();
                            break;
                        case "uniqueKey":
                            uniqueKey = reader.GetString();
                            break;
                        case "connectionState":
                            connectionState = reader.GetBoolean();
                            break;
                        case "powerState":
                            powerState = reader.GetInt32();
                            break;
                        case "mbrActivityIndex":
                            mbrActivityIndex = reader.GetInt32();
                            break;
                        case "launcherFocusedIconPath":
                            launcherFocusedIconPath = reader.GetString();
                            break;
                        case "launcherUnfocusedIconPath":
                            launcherUnfocusedIconPath = reader.GetString();
                            break;
                        case "settingMethod":
                            settingMethod = reader.GetInt32();
                            break;
                    }
                }
            }

            SourceItem sourceItem = new SourceItem(sourceType, editName, detectedName, iconPath, uniqueKey, connectionState, powerState, mbrActivityIndex, settingMethod, launcherFocusedIconPath, launcherUnfocusedIconPath);
            return sourceItem;
        }

        /// <summary>
        /// Null strings are written as JSON null. The output order differs from the constructor's
        /// order, which does not matter to Read.
        /// </summary>
        public override void Write(Utf8JsonWriter writer, SourceItem sourceItem, JsonSerializerOptions options)
        {
            writer.WriteStartObject();
            writer.WriteNumber("sourceType", sourceItem.sourceType);
            writer.WriteString("editName", sourceItem.editName);
            writer.WriteString("detectedName", sourceItem.detectedName);
            writer.WriteString("iconPath", sourceItem.iconPath);
            writer.WriteString("uniqueKey", sourceItem.uniqueKey);
            writer.WriteBoolean("connectionState", sourceItem.connectionState);
            writer.WriteNumber("powerState", sourceItem.powerState);
            writer.WriteNumber("mbrActivityIndex", sourceItem.mbrActivityIndex);
            writer.WriteNumber("settingMethod", sourceItem.settingMethod);
            writer.WriteString("launcherFocusedIconPath", sourceItem.launcherFocusedIconPath);
            writer.WriteString("launcherUnfocusedIconPath", sourceItem.launcherUnfocusedIconPath);
            writer.WriteEndObject();
        }
    }
}
