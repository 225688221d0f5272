namespace ZenlaLix.Enum
{
	/// <summary>
	/// Who asked the app to exit.
	/// </summary>
	public enum ExitRequester
	{
		User,
		MapCommunication,
		Unknown,
		// Names the IoT apps (071, 087) use.
		BIXBY,
		ExitPopup,
		HomeRequested,
		MapOnPause,
		PrivacyNotice,
		REQUESTER_AWARENESS,
		REQUESTER_COMMON,
		REQUESTER_LOCAL_PANEL,
		SettingsReset,
		MapComminicationOnly = MapCommunication
	}
}
