namespace ZenlaLix.Enum
{
	/// <summary>
	/// Fixed UI elements of the main view.
	/// </summary>
	public enum ConstViewItem
	{
		LocationDropBox,
		AddDeviceButton,
		AccountButton,
		SettingButton,
		FavoritesTab,
		DevicesTab,
		LifeTab,
		AutomationsTab
	}
}
