/*
 * The fields a scan result must expose; WiFiDevice implements it.
 */
using ZenlaLix.Enum;

namespace ZenlaLix.Common
{
	public interface IScanableDevice
	{
		string DeviceId { get; set; }
		string Name { get; set; }
		D2DDeviceType D2DDeviceType { get; set; }
	}
}
