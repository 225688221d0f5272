namespace ZenlaLix.Enum
{
	/// <summary>
	/// Where an option list is shown.
	/// </summary>
	public enum OptionListViewType
	{
		DeviceCardView,
		MapView
	}
}
