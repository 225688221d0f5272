/*
 * Names the fixed items of the main view: the header controls and the tabs.
 */
namespace ZenlaLix.Enum
{
	public enum ConstViewItem
	{
		LocationDropBox,
		AddDeviceButton,
		AccountButton,
		SettingButton,
		FavoritesTab,
		DevicesTab,
		LifeTab,
		AutomationsTab,
		// Names the IoT apps (071, 087) use.
		DevicesTabSearch,
		KEYHANDLER,
		NO_ITEM_CARD,
		TabLayout1,
		/// <summary>
		/// Each alias shares the value of the member it names, so AddDevice equals AddDeviceButton
		/// and a switch can list only one of them.
		/// </summary>
		AddDevice = AddDeviceButton,
		DropDown = LocationDropBox,
		HeaderSSettings = SettingButton,
		Setting = SettingButton,
		Sso = AccountButton
	}
}
