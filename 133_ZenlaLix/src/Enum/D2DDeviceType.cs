/*
 * Device-to-device types, grouped by link: Bluetooth, BLE, Wi-Fi, source inputs and IR, serialized
 * by name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ZenlaLix.Enum
{
	[JsonConverter(typeof(StringEnumConverter))]
	public enum D2DDeviceType
	{
		Default,
		BTPhone,
		BTHeadPhone,
		BTSpeaker,
		BTKeyboard,
		BTMouse,
		BTGamePad,
		BLEAndroid,
		BLEIOS,
		WiFiFloorAirConditioner,
		WiFiRoomAirConditioner,
		WiFiSystemAirConditioner,
		WiFiAirPurifier,
		WiFiRobotCleaner,
		SourceUSB,
		SourceHDMI,
		SourceHDMISpeaker,
		IRAirConditioner,
		IRFan,
		IRAirPurifier,
		IRHumidifier,
		IRRobotVacuumCleaner,
		// Names the IoT apps (071, 087) use.
		D2D_DEVICE_TYPE_HEADSET,
		D2D_DEVICE_TYPE_HEARING_AID,
		D2D_DEVICE_TYPE_MOBILE_PHONE,
		D2D_DEVICE_TYPE_OTHER,
		D2D_DEVICE_TYPE_REMOTE_CONTROLLER,
		D2D_DEVICE_TYPE_UNKNOWN,
		/// <summary>
		/// HDMISPEAKER and SPEAKER reuse the values of SourceHDMISpeaker and BTSpeaker, so JSON
		/// with either name reads back as the same value.
		/// </summary>
		HDMISPEAKER = SourceHDMISpeaker,
		SPEAKER = BTSpeaker
	}
}
