/*
 * Ways a device view can be drawn: 3D map, 2D map, list or none.
 */
namespace ZenlaLix.Enum
{
	public enum DeviceComponentType
	{
		Map3D,
		Map2D,
		DeviceList,
		None
	}
}
