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
		// Names the IoT apps (071, 087) use. The dashboard's exit manager ends the app for a common
		// request, and for a local panel or awareness request only in the mode that asked for it;
		// the app's own exit requests (Bixby, the exit popup, Home, a pause in Multiview, the
		// privacy notice, a settings reset, the phone leaving the map) are common requests.
		REQUESTER_AWARENESS,
		REQUESTER_COMMON,
		REQUESTER_LOCAL_PANEL,
		BIXBY = REQUESTER_COMMON,
		ExitPopup = REQUESTER_COMMON,
		HomeRequested = REQUESTER_COMMON,
		MapOnPause = REQUESTER_COMMON,
		PrivacyNotice = REQUESTER_COMMON,
		SettingsReset = REQUESTER_COMMON,
		MapComminicationOnly = REQUESTER_COMMON
	}
}
