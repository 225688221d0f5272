using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using static Interop.SourceAPI;
using System.Text.Json;
using System.Text.Json.Serialization;

///<summary>
/// Provides how to use the Tizen TV Service source list APIs.
///</summary>
namespace Tizen.TV.Service.SourceList
{
    /// <summary>
    /// The USBData class containing the information of USB device
    /// </summary>
    /// <since_tizen> 8 </since_tizen>
    public class USBData
    {
        /// <summary>
        /// The USBData constructor without volumename
        /// </summary>
        [Obsolete("USBData constructor without volumename is deprecated, please use new constructor instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public USBData(string calledApp, string deviceType, string deviceName, string vendorName, string devicePath)
        {
            // With this constructor volumeName stays null.
            this.calledApp = calledApp;
            this.deviceType = deviceType;
            this.deviceName = deviceName;
            this.vendorName = vendorName;
            this.devicePath = devicePath;
        }

        /// <summary>
        /// The USBData constructor
        /// </summary>
        public USBData(string calledApp, string deviceType, string deviceName, string vendorName, string volumeName, string devicePath)
        {
            this.calledApp = calledApp;
            this.deviceType = deviceType;
            this.deviceName = deviceName;
            this.vendorName = vendorName;
            this.volumeName = volumeName;
            this.devicePath = devicePath;
        }

        /// <summary>
        /// Gets the name of the multimedia player on the TV.
        /// In the case of image, music and video, this value is the application name on the TV.
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public string calledApp { get; }

        /// <summary>
        /// Gets the type of the USB device.
        /// In the case of image, music and video, this value does not indicates the file type but the type of USB.
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public string deviceType { get; }

        /// <summary>
        /// Gets the name of the connected USB device.
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public string deviceName { get; }

        /// <summary>
        /// Gets the manufacturer of the connected USB device.
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public string vendorName { get; }

        /// <summary>
        /// Gets the volume name of the connected USB device.
        /// </summary>
        /// <since_tizen> 10 </since_tizen>
        public string volumeName { get; }

        /// <summary>
        /// Gets the mount path of the connected USB device.
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public string devicePath { get; }
    }
    /// <summary>
    /// Reads and writes one USBData as a flat JSON object. Read accepts properties in any order,
    /// and Write emits all six, so its output can be read back.
    /// </summary>
    internal class USBDataConverter : JsonConverter<USBData>
    {
        public override USBData Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // Only a JSON object may stand for a USBData; anything else is a JsonException. A
            // literal null never reaches Read, because the serializer returns null for it.
            if (reader.TokenType != JsonTokenType.StartObject)
            {
                throw new JsonException("Failed to read. reader.TokenType is not StartObject");
            }

            // Properties missing from the reply stay empty strings, so an omitted volumeName is ""
            // rather than null.
            string calledApp = "";
            string deviceType = "";
            string deviceName = "";
            string vendorName = "";
            string volumeName = "";
            string devicePath = "";

            // The loop ends on the object's closing brace and leaves the reader there, as a
            // JsonConverter must.
            while (reader.Read())
            {
                if (reader.TokenType == JsonTokenType.EndObject)
                {
                    break;
                }

                if (reader.TokenType == JsonTokenType.PropertyName)
                {
                    string attribute = reader.GetString();
                    // Advances from the property name onto its value.
                    reader.Read();

                    // Names are matched case-sensitively, and other names leave every field
                    // unchanged. A repeated name keeps its last value.
                    switch (attribute)
                    {
                        case "calledApp":
                            // GetString throws when the value is not a string and returns null for
                            // a JSON null, and that null replaces the empty default.
                            calledApp = reader.GetString();
                            break;
                        case "deviceType":
                            deviceType = reader.GetString();
                            break;
                        case "deviceName":
                            deviceName = reader.GetString();
                            break;
                        case "vendorName":
                            vendorName = reader.GetString();
                            break;
                        case "volumeName":
                            volumeName = reader.GetString();
                            break;
                        case "devicePath":
                            devicePath = reader.GetString();
                            break;
                    }
                }
            }

            USBData usbData = new USBData(calledApp, deviceType, deviceName, vendorName, volumeName, devicePath);
            return usbData;
        }

        /// <summary>
        /// Null properties, such as volumeName from the older constructor, are written as JSON
        /// null.
        /// </summary>
        public override void Write(Utf8JsonWriter writer, USBData usbData, JsonSerializerOptions options)
        {
            writer.WriteStartObject();
            writer.WriteString("calledApp", usbData.calledApp);
            writer.WriteString("deviceType", usbData.deviceType);
            writer.WriteString("deviceName", usbData.deviceName);
            writer.WriteString("vendorName", usbData.vendorName);
            writer.WriteString("volumeName", usbData.volumeName);
            writer.WriteString("devicePath", usbData.devicePath);
            writer.WriteEndObject();
        }
    }
}
