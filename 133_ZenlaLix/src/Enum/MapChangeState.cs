/*
 * Kinds of change that make the map redraw; CREATED is the same value as RedrawAll.
 */
namespace ZenlaLix.Enum
{
	public enum MapChangeState
	{
		RedrawAll,
		UpdatedDevicePosition,
		UpdatedDeviceIcon,
		RemovedDevice,
		AddedDevice,
		UpdatedDeviceState,
		UpdatedDeviceLifeInformation,
		UpdatedFavorites,
		ClearScreen,
		JustDrawMap,
		RedrawAllDevices,
		// Names the IoT apps (071, 087) use.
		UpdatedDeviceStatus,
		UpdatedMapImage,
		CREATED = RedrawAll
	}
}
