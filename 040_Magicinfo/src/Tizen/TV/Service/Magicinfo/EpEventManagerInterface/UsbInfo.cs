/*
 * Managed copy of a USB device's id, mount path, name and partition.
 */
namespace Tizen.TV.Service.Magicinfo.EpEventManagerInterface
{
	public struct UsbInfo
	{
		public string usbId;
		public string mountPath;
		public string displayName;
		public int partitionIndex;
	}
}
