using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ZenlaLix.Enum
{
	/// <summary>
	/// Serialized by name. The prefix groups members by transport: BT, BLE, WiFi, Source or IR.
	/// </summary>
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
		IRRobotVacuumCleaner
	}
}
