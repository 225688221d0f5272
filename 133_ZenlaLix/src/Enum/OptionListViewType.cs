namespace ZenlaLix.Enum
{
	/// <summary>
	/// Where an option list is shown.
	/// </summary>
	public enum OptionListViewType
	{
		DeviceCardView,
		MapView,
		// Names the IoT apps (071, 087) use.
		Group,
		MenuTile,
		Popup,
		Standard,
		DeviceCard = DeviceCardView,
		Map3DTopView = MapView
	}
}
