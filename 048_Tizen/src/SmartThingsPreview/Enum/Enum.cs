/*
 * Declares the shared preview enums: service event kinds, item kinds, and two enums whose JSON
 * form is the member name rather than the number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace SmartThingsPreview.Enum
{
  public enum EventType
  {
    /// <summary>
    /// At -1, outside the zero-based run, so default(EventType) is ST_SERVICE_READY, not
    /// NOT_DEFINED.
    /// </summary>
    NOT_DEFINED = -1,
    ST_SERVICE_READY = 0,
    ST_SERVICE_NOT_READY,
    DEVICE_LIST_READY_ON_BOOT,
    DEVICE_LIST_UPDATE_EVENT
  };

  public enum ItemType
  {
    STDevice = 0,
    Scene
  };

  [JsonConverter(typeof(StringEnumConverter))]
  public enum DeviceControlType
  {
    Empty = 0,
    StandbyPowerSwitch = 1,
    OffPowerSwitch = 2,
    ToggleSwitch = 3,
    PlayPause = 4,
    PlayStop = 5,
    PushButton = 6,
    UnknownType = 7,
  }

  [JsonConverter(typeof(StringEnumConverter))]
  public enum DeviceCloudState
  {
    Connected = 0,
    Disconnected = 1,
    Inactive = 2,
    Unknown = 3,
  }
}
